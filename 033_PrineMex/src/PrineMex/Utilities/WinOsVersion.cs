namespace PrineMex.Utilities;

/// <summary>
/// A Windows version as major times ten plus minor, e.g. 100 for Windows 10 and later.
/// </summary>
public enum WinOsVersion
{
    Win2000 = 50,
    WinVista = 60,
    WinServer2008r2 = 61
}
