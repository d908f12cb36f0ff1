namespace PrineMex.Utilities;

/// <summary>
/// The registry root keys as the WMI registry provider (StdRegProv) numbers them.
/// </summary>
public enum RegHive : uint
{
    HKEY_LOCAL_MACHINE = 0x80000002,
    HKEY_USERS = 0x80000003,
    LocalMachine = HKEY_LOCAL_MACHINE
}
