using PrineMex.Domain.ScanningTargets;

namespace PrineMex.Domain.ScanningTargets
{
    /// <summary>
    /// A cloud service or management server that a scanning server scans (one row of its tsys...ScanningTargets
    /// table, ScanningTargetID its key); its credentials are in the table's ...Credentials relation.
    /// </summary>
    public abstract class ScanningTarget
    {
        public int ScanningTargetID { get; set; }
        public string Name { get; set; }
        public string Servername { get; set; }
        public bool Enabled { get; set; }
    }

    public class AzureScanningTarget : ScanningTarget;
    public class IntuneScanningTarget : ScanningTarget;
    public class IntuneV2ScanningTarget : ScanningTarget;
    public class ChromeOsScanningTarget : ScanningTarget;
    public class SccmScanningTarget : ScanningTarget;
    public class Office365ScanningTarget : ScanningTarget;
    public class Office365V2ScanningTarget : ScanningTarget;
    public class AirWatchScanningTarget : ScanningTarget;

    /// <summary>
    /// An Amazon Web Services region a scanning server scans (tsysAwsScanningRegions).
    /// </summary>
    public class AwsScanningRegion
    {
        public int ScanningRegionID { get; set; }
        public string Region { get; set; }
        public string Servername { get; set; }
        public bool Enabled { get; set; }
    }

    /// <summary>
    /// An asset whose performance counters are scanned, and which (tsysPerformanceCounterTargets).
    /// </summary>
    public class PerformanceCounterTarget
    {
        public int ID { get; set; }
        public int AssetID { get; set; }
        public int PerformanceMetrics { get; set; }
    }

    /// <summary>
    /// A directory server a domain is read from, and how (tsysLdapConfiguration).
    /// </summary>
    public class LdapConfiguration
    {
        public int Id { get; set; }
        public string Servername { get; set; }
        public string Domain { get; set; }
        public string DomainController { get; set; }
        public int Port { get; set; }
        public bool UseLdaps { get; set; }
    }
}

namespace PrineMex.Domain.AzureAd
{
    public class AzureAdScanningTarget : ScanningTarget;
}
