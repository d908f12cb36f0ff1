using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.VisualBasic.Devices;
using PrineMex.Domain;
using PrineMex.Domain.Echo;
using PrineMex.Domain.Scanning;
using PrineMex.IBL;
using PrineMex.IBL.Helper;
using PrineMex.Interfaces;
using PrineMex.Logging;
using PrineMex.Utilities.BaseClasses;
using Ralvorix.EF.Toolkit;

namespace PrineMex.BL
{
    /// <summary>
    /// The agents' scans waiting for the push scanner.
    /// </summary>
    public class PushWaitQueueManager : IPushWaitQueueManager
    {
        public Queue<LsScanInfo> PushWaitQueue { get; } = new Queue<LsScanInfo>();

        public object LockPushWaitQueue { get; } = new object();
    }

    /// <summary>
    /// Enough memory is free for a large scan file while a tenth of the machine's memory is free.
    /// </summary>
    public class SystemInfoHelper : ISystemInfoHelper
    {
        public bool IsEnoughMemoryAvailable(Action<string> log)
        {
            var info = new ComputerInfo();
            if (info.AvailablePhysicalMemory >= info.TotalPhysicalMemory / 10)
            {
                return true;
            }

            log($"Not enough memory available: {info.AvailablePhysicalMemory / 1048576} MB of {info.TotalPhysicalMemory / 1048576} MB free");
            return false;
        }
    }

    /// <summary>
    /// The custom OIDs of tsysCustomOidScanning whose asset type, manufacturer and model fit the asset (an empty
    /// one fits any): each value the device gives is written to the asset's custom field (Custom1 to Custom20 of
    /// tblAssetCustom) through the context. True when a value was read.
    /// </summary>
    public class OidManager : IOidManager
    {
        public bool Process(int assetId, AssetTypes assetType, string manufacturer, string model, int snmpVersion, SnmpProvider snmp,
            string ipAddress, bool isSqlServer, string serverName, IDbContext dbContext)
        {
            var read = false;
            var oids = DL.Infrastructure.DB.Instance.ExecuteDataset(dbContext.Connection,
                "SELECT Oid, CustomField FROM tsysCustomOidScanning WHERE (AssetType IS NULL OR AssetType = @t) " +
                "AND (ISNULL(Manufacturer, '') = '' OR Manufacturer = @m) AND (ISNULL(Model, '') = '' OR Model = @o)",
                P("@t", (int)assetType), P("@m", manufacturer ?? string.Empty), P("@o", model ?? string.Empty));
            foreach (var row in oids.Rows.Cast<DataRow>().Where(r => Convert.ToInt32(r[1]) >= 1 && Convert.ToInt32(r[1]) <= 20))
            {
                var value = snmp.Get(row[0].ToString());
                if (value == null)
                {
                    continue;
                }

                read = true;
                dbContext.Add($"UPDATE tblAssetCustom SET Custom{Convert.ToInt32(row[1])} = @v WHERE AssetID = @a", P("@v", value.ToString()), P("@a", assetId));
            }

            return read;
        }

        private static System.Data.Common.DbParameter P(string name, object value) => DL.Infrastructure.DB.Instance.NewDBParameter(name, value);
    }

    /// <summary>
    /// Stand-in: the scan files that the agents left with a relay, fetched from the relay. The relay is reached
    /// through the vendor's cloud, which cannot be reached from here: no file is fetched.
    /// </summary>
    public class ScanFileManager : IScanFileManager
    {
        public void ProcessScans(Guid relayKey, bool isOverAssetLimit, Func<byte[], Guid, DateTime, bool> processScan) =>
            Logger.LogSection(LogSection.stCloud, LogLevel.Warn, $"The relay {relayKey} cannot be reached from this installation: its scan files stay there.");
    }

    /// <summary>
    /// The history of the scans (tblScanHistory): the time of each save of a scanned asset, which the cleanup keeps
    /// for the server's ScanHistoryDays.
    /// </summary>
    public class ScanHistory : IScanHistory
    {
        public void LogScan(IScanningAsset asset, IDbConnection connection) =>
            DL.Infrastructure.DB.Instance.ExecuteNonQuery(connection, "INSERT INTO tblScanHistory (ScanTime) VALUES (GETDATE())");
    }

    /// <summary>
    /// The active scanning of the directory's computers, held while the scan queue is processed. The scanning
    /// itself is in no file of the first commit (ActiveScanJob does nothing), so there is nothing to hold.
    /// </summary>
    public class ActiveScanner : IActiveScanning
    {
        public void Interrupt()
        {
        }

        public void Continue()
        {
        }
    }
}

namespace PrineMex.BL
{
    /// <summary>
    /// At the start, what a service that did not stop cleanly left behind: this server's scans in progress
    /// (tsysCurrentScans), which the stop removes.
    /// </summary>
    public class DatabaseCleaner : IDatabaseCleanup
    {
        private readonly IScanConfig scanConfig;

        public DatabaseCleaner(IScanConfig scanConfig)
        {
            this.scanConfig = scanConfig ?? throw new ArgumentNullException(nameof(scanConfig));
        }

        public void CleanupDatabase(IDbConnection connection) =>
            DL.Infrastructure.DB.Instance.ExecuteNonQuery(connection, "DELETE FROM tsysCurrentScans WHERE scanserver = @s",
                DL.Infrastructure.DB.Instance.NewDBParameter("@s", scanConfig.ThisServer));
    }

    /// <summary>
    /// The performance counters of the Windows computers in the performance scanning targets. Reading them is
    /// not in the first commit (and would read other Windows machines over WMI): a scan logs that it reads none.
    /// </summary>
    public class PerformanceCounterScanning : IPerformanceCounterScanning
    {
        private bool interrupt;

        public void Interrupt() => interrupt = true;

        public void Continue() => interrupt = false;

        public void Scan(IDbConnection dbConnection)
        {
            if (!interrupt)
            {
                Logger.LogSection(LogSection.PerformanceCounters, LogLevel.Debug, "Reading the performance counters of other Windows computers is not available here.");
            }
        }
    }
}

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

namespace PrineMex.WarrantyScanning
{
    using Ralvorix.WarrantyScanning;

    /// <summary>
    /// The warranty lookup of a manufacturer: the first of the container's warranty scanners that is its.
    /// </summary>
    public class WarrantyScannerFactory : IWarrantyScannerFactory
    {
        private readonly IEnumerable<IWarrantyScanner> scanners;

        public WarrantyScannerFactory(IEnumerable<IWarrantyScanner> scanners)
        {
            this.scanners = scanners ?? throw new ArgumentNullException(nameof(scanners));
        }

        public IWarrantyScanner GetWarrantyScanner(WarrantyManufacturer manufacturer) => scanners.FirstOrDefault(s => s.Manufacturer == manufacturer);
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

namespace PrineMex.IBL
{
    public interface IScanFileManager
    {
        void ProcessScans(Guid relayKey, bool isOverAssetLimit, Func<byte[], Guid, DateTime, bool> processScan);
    }

    public interface IScanHistory
    {
        void LogScan(Domain.Scanning.IScanningAsset asset, IDbConnection connection);
    }
}
