using PrineMex.Domain.Lec.Enums;

namespace PrineMex.Domain.Lec;

/// <summary>
/// The link of this installation to the vendor's cloud, as the cloud reports it.
/// </summary>
public class CloudConfiguration
{
    public CloudConfigurationStatus Status { get; set; }
    public string SiteName { get; set; }
    public string ScanningServerName { get; set; }

    /// <summary>
    /// Whether this installation's data is synced to the site: while it is linked.
    /// </summary>
    public bool CanSyncToCloud => Status == CloudConfigurationStatus.Active;
}
