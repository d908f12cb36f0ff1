using PrineMex.Utilities;

namespace PrineMex.Domain.Registry;

/// <summary>
/// Registry values a Windows scan reads: hive, key and value name.
/// </summary>
public static class RegistryValues
{
    private const string CurrentVersion = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion";
    /// <summary>
    /// On 64-bit Windows the 32-bit registry view of this key lives under WOW6432Node.
    /// </summary>
    private const string CurrentVersionWow64 = @"SOFTWARE\WOW6432Node\Microsoft\Windows NT\CurrentVersion";

    /// <summary>
    /// SystemRoot and WinDir have no WOW64 variant and always read the native path.
    /// </summary>
    public static RegistryValue SystemRoot { get; } = new RegistryValue(RegHive.HKEY_LOCAL_MACHINE, CurrentVersion, "SystemRoot");

    public static RegistryValue WinDir { get; } =
        new RegistryValue(RegHive.HKEY_LOCAL_MACHINE, @"SYSTEM\CurrentControlSet\Control\Session Manager\Environment", "windir");

    public static RegistryValue ReleaseId(bool useWow64Key) => OfCurrentVersion(useWow64Key, "ReleaseId");

    public static RegistryValue DisplayVersion(bool useWow64Key) => OfCurrentVersion(useWow64Key, "DisplayVersion");

    /// <summary>
    /// The update build revision, a DWORD.
    /// </summary>
    public static RegistryValue Ubr(bool useWow64Key) => OfCurrentVersion(useWow64Key, "UBR");

    /// <summary>
    /// Every per-version value is under HKEY_LOCAL_MACHINE; the flag changes only the key path.
    /// </summary>
    private static RegistryValue OfCurrentVersion(bool useWow64Key, string value) =>
        new RegistryValue(RegHive.HKEY_LOCAL_MACHINE, useWow64Key ? CurrentVersionWow64 : CurrentVersion, value);
}

public class RegistryValue
{
    /// <summary>
    /// Nothing is checked, so null key or value names are stored as given.
    /// </summary>
    public RegistryValue(RegHive regHive, string key, string value)
    {
        RegHive = regHive;
        Key = key;
        Value = value;
    }

    public RegHive RegHive { get; }
    public string Key { get; }
    public string Value { get; }
}
