using System.Data;
using PrineMex.Domain.Scanning;
using PrineMex.IBL.Linux;
using PrineMex.Linux;
using PrineMex.Utilities;

namespace PrineMex.IBL.Linux
{
    public interface ILinuxScanningManager
    {
        void SaveLinuxInfo(ScanningAsset asset, IDbConnection connection);
    }

    /// <summary>
    /// The Linux scan's client and scan in the current format that DiContainer registers: that format is in no file
    /// of the first commit and nothing calls them, so they are the thinnest types that let the container verify.
    /// </summary>
    public interface ILinuxScanningClient { }

    public interface ILinuxScanning { }
}

namespace PrineMex.BL.Linux
{
    /// <summary>
    /// Saves what a Linux scan found. The only Linux save in the first commit is LinuxScanningRepository's (of the
    /// older format), so the manager hands the asset on to it.
    /// </summary>
    public class LinuxScanningManager : ILinuxScanningManager
    {
        private readonly IDateTimeService dateTimeService;
        private readonly BL.IScanConfig scanConfig;

        public LinuxScanningManager(IDateTimeService dateTimeService, BL.IScanConfig scanConfig)
        {
            this.dateTimeService = dateTimeService;
            this.scanConfig = scanConfig;
        }

        public void SaveLinuxInfo(ScanningAsset asset, IDbConnection connection) =>
            new LinuxScanningRepository(dateTimeService).SaveLinuxInfo(asset, connection, scanConfig);
    }
}

namespace PrineMex.SA.Linux
{
    public class LinuxScanningClient : ILinuxScanningClient { }

    public class LinuxScanning : ILinuxScanning { }
}
