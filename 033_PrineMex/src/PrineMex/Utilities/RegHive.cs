namespace PrineMex.Utilities;

/// <summary>
/// The registry root keys as the WMI registry provider (StdRegProv) numbers them.
/// </summary>
public enum RegHive : uint
{
    HKEY_CLASSES_ROOT = 0x80000000,
    HKEY_CURRENT_USER = 0x80000001,
    HKEY_LOCAL_MACHINE = 0x80000002,
    HKEY_USERS = 0x80000003,
    HKEY_CURRENT_CONFIG = 0x80000005,
    LocalMachine = HKEY_LOCAL_MACHINE
}

public static class Regconvertor
{
    /// <summary>
    /// The hive of a root key as the registry scan's settings name it ("HKEY_CURRENT_USER" or "HKCU"); local machine
    /// when it names none.
    /// </summary>
    public static RegHive ConvertRoot(string rootKey)
    {
        switch ((rootKey ?? string.Empty).Trim().ToUpperInvariant())
        {
            case "HKEY_CLASSES_ROOT": case "HKCR": return RegHive.HKEY_CLASSES_ROOT;
            case "HKEY_CURRENT_USER": case "HKCU": return RegHive.HKEY_CURRENT_USER;
            case "HKEY_USERS": case "HKU": return RegHive.HKEY_USERS;
            case "HKEY_CURRENT_CONFIG": case "HKCC": return RegHive.HKEY_CURRENT_CONFIG;
            default: return RegHive.HKEY_LOCAL_MACHINE;
        }
    }
}
