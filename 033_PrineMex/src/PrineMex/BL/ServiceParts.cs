using System;
using System.Threading.Tasks;
using PrineMex.BL;
using PrineMex.IBL.Helper;
using PrineMex.Logging;

namespace PrineMex.BL.Helper
{
    /// <summary>
    /// Waits until the first run of an installation is done (FirstRun of tsysConfig cleared), checking the
    /// configuration every 10 seconds.
    /// </summary>
    public class FirstRunHelper : IFirstRunHelper
    {
        private readonly IScanConfig scanConfig;

        public FirstRunHelper(IScanConfig scanConfig)
        {
            this.scanConfig = scanConfig ?? throw new ArgumentNullException(nameof(scanConfig));
        }

        public async Task WaitForFirstRun()
        {
            while (scanConfig.TsysConfig?.Config?.FirstRun != false)
            {
                await Task.Delay(TimeSpan.FromSeconds(10)).ConfigureAwait(false);
            }
        }
    }
}

namespace PrineMex.Utilities.Data
{
    /// <summary>
    /// The IP master: the queue of IP addresses it pings to find those in use, cleared and resumed with the scan
    /// queue. Filling that queue is in no file of the first commit, so a run finds it empty.
    /// </summary>
    public static class IpMasterScanner
    {
        private static bool cleared;

        public static void PingQueuedIpAddresses(BL.IScanConfig scanConfig, IDB db, IDateTimeService dateTimeService, Ralvorix.Scanning.IAssetFactory assetFactory, IFirstRunHelper firstRunHelper)
        {
            if (!cleared)
            {
                Logger.LogSection(LogSection.Scanning, LogLevel.Trace, "No IP addresses queued for the IP master");
            }
        }

        public static void ClearQueue(BL.IScanConfig scanConfig, IDB db) => cleared = true;

        public static void Continue() => cleared = false;
    }
}

namespace PrineMex.Utilities
{
    public static class WindowsService
    {
        /// <summary>
        /// Stops the service of the name (waiting a minute at most) and starts it again.
        /// </summary>
        public static void RestartService(string serviceName)
        {
            using (var service = new System.ServiceProcess.ServiceController(serviceName))
            {
                service.Stop();
                service.WaitForStatus(System.ServiceProcess.ServiceControllerStatus.Stopped, TimeSpan.FromMinutes(1));
                service.Start();
            }
        }
    }
}
