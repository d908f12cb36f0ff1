namespace PrineMex.Domain.MsStore;

/// <summary>
/// A Microsoft Store app installed on a Windows asset, as its package names it.
/// </summary>
public class MsStoreApp
{
    public string Name { get; set; }
    public string Publisher { get; set; }
    public string Version { get; set; }
    public string PackageFamilyName { get; set; }
    public string InstallLocation { get; set; }
}
