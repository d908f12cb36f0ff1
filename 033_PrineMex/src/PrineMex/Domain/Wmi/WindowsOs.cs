namespace PrineMex.Domain.Wmi;

/// <summary>
/// A Windows version by OS code (tsysOS): its name, icon and place in lists.
/// </summary>
public class WindowsOs
{
    public string OsCode { get; set; }
    public long OsCodeNumeric { get; set; }
    public string OsName { get; set; }
    public string Image { get; set; }
    public int SortOrder { get; set; }
}

/// <summary>
/// The operating system and service pack of the machine the service runs on.
/// </summary>
public class OperatingSystemAndServicePackInfo
{
    public string OsName { get; set; }
    public string OsLanguage { get; set; }
    public string VersionString { get; set; }
    public string ServicePackVersion { get; set; }
}

/// <summary>
/// Win32_OperatingSystem's ProductType.
/// </summary>
public enum WindowType
{
    Workstation = 1
}
