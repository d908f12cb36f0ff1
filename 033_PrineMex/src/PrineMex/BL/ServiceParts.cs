using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PrineMex.BL;
using PrineMex.IBL.Helper;
using PrineMex.Logging;
using PrineMex.Utilities.BaseClasses;
using PrineMex.Utilities.IpAddresses;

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
    /// The IP master: the IP ranges of this server that are due (weekly, or recurring) have their addresses
    /// queued; it pings them, leaving out this server's IP exclusions, and hands each address that answers to
    /// the IP scan queue (RescanQueue) with the range's SSH settings. Cleared and resumed with the scan queue.
    /// </summary>
    public static class IpMasterScanner
    {
        private static volatile bool cleared;

        public static void PingQueuedIpAddresses(BL.IScanConfig scanConfig, IDB db, IDateTimeService dateTimeService, Ralvorix.Scanning.IAssetFactory assetFactory, IFirstRunHelper firstRunHelper)
        {
            //No license, no reason to search for new computers
            if (!scanConfig.LicenseCache.HasLicense)
                return;

            PingDueRanges(scanConfig, db, dateTimeService);
        }

        internal static void PingDueRanges(BL.IScanConfig scanConfig, IDB db, IDateTimeService dateTimeService)
        {
            try
            {
                if (cleared)
                    return;

                var now = dateTimeService.GetDatabaseDateTime();
                var exclusions = scanConfig.TsysIPExclude.GetData();
                var waiting = new List<IpAddressToScan>();
                foreach (var range in scanConfig.TsysIpScanRanges.GetData().Where(r => r.IsDue(now)))
                {
                    var first = ((long)range.StartIP).NumberToIPAddress();
                    var last = ((long)range.EndIP).NumberToIPAddress();
                    Logger.LogSection(LogSection.IPScan, LogLevel.Verbose, $"Queueing IP range {first} - {last}", LoggingType.Instance);
                    for (var number = (long)range.StartIP; number <= (long)range.EndIP; number++)
                    {
                        var ip = number.NumberToIPAddress();
                        if (!exclusions.Any(w => w.InRange(ip)))
                            waiting.Add(new IpAddressToScan { IPToPing = ip, PingTimeOut = range.Timeout ?? 4, NoSsh = range.NoSsh, SshPort = range.SshPort, ScanMethodDescription = $"{first} - {last}" });
                    }

                    range.LastScanned = now;
                    db.ExecuteNonQuery("UPDATE tsysIPScanRanges SET LastScanned = @time WHERE RangeID = @id", db.NewDBParameter("@time", now), db.NewDBParameter("@id", range.RangeID));
                }

                Parallel.ForEach(waiting, new ParallelOptions { MaxDegreeOfParallelism = Math.Max(scanConfig.IpScanThreads, 1) }, (ip, state) =>
                {
                    if (cleared)
                        state.Stop();
                    else if (MacAddressHelper.PingIpAddress(ip.IPToPing, ip.PingTimeOut, out _))
                        RescanQueue.QueueIpScan(ip.IPToPing, ScanMethod.Ipscan, ip.ScanMethodDescription, false, false, false, ip.NoSsh, ip.SshPort, true, false, ip.PingTimeOut, false);
                });
            }
            catch (Exception ex)
            {
                Logger.Info(ex, "Error during the IP master");
            }
        }

        /// <summary>
        /// Stops a run in progress: the addresses it has not pinged yet are dropped, and no run starts until Continue.
        /// </summary>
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
