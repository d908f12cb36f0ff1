using System;
using PrineMex.Config;
using PrineMex.IBL;
using PrineMex.IBL.Recognition;
using PrineMex.Interfaces;
using PrineMex.Utilities;
using PrineMex.Utilities.Data;
using PrineMex.Utilities.Jobs;

namespace PrineMex.Jobs
{
    /// <summary>
    /// Reloads the configuration tables whose time in tsysUpdate moved, every 30 seconds.
    /// </summary>
    public class ConfigRefreshJob : JobDefinition
    {
        private readonly ScanConfiguration scanConfig;
        private readonly IDB db;
        private readonly IDateTimeService dateTimeService;

        public ConfigRefreshJob(ScanConfiguration scanConfig, IDB db, IDateTimeService dateTimeService)
            : base(TimeSpan.FromSeconds(30))
        {
            this.scanConfig = scanConfig ?? throw new ArgumentNullException(nameof(scanConfig));
            this.db = db ?? throw new ArgumentNullException(nameof(db));
            this.dateTimeService = dateTimeService ?? throw new ArgumentNullException(nameof(dateTimeService));
        }

        public override void Execute(JobExecutionResultEventArgs e) => scanConfig.Refresh(db, dateTimeService);
    }

    /// <summary>
    /// Records this server's network interfaces again every 10 minutes, as the start does once.
    /// </summary>
    public class SyncNetworkInterfacesJob : JobDefinition
    {
        private readonly IAssetRadarManager assetRadarManager;
        private readonly IDB db;

        public SyncNetworkInterfacesJob(IAssetRadarManager assetRadarManager, IDB db)
            : base(TimeSpan.FromMinutes(10))
        {
            this.assetRadarManager = assetRadarManager ?? throw new ArgumentNullException(nameof(assetRadarManager));
            this.db = db ?? throw new ArgumentNullException(nameof(db));
        }

        public override void Execute(JobExecutionResultEventArgs e)
        {
            using (var connection = db.NewDbConnection())
            {
                db.OpenConn(connection);
                assetRadarManager.SyncInterfaces(connection, false);
            }
        }
    }

    /// <summary>
    /// Processes the scans the agents pushed, every 10 seconds, starting at startup.
    /// </summary>
    public class PushScanningJob : JobDefinition
    {
        private readonly IPushScanning pushScanning;

        public PushScanningJob(IPushScanning pushScanning)
            : base(TimeSpan.FromSeconds(10), triggerOnStartup: true)
        {
            this.pushScanning = pushScanning ?? throw new ArgumentNullException(nameof(pushScanning));
        }

        public override void Execute(JobExecutionResultEventArgs e) => pushScanning.PushIt();
    }

    /// <summary>
    /// Takes the next scan file the agents left in the fallback folder, every minute.
    /// </summary>
    public class GetScanFallBackFileJob : JobDefinition
    {
        private readonly IPushScanning pushScanning;

        public GetScanFallBackFileJob(IPushScanning pushScanning)
            : base(TimeSpan.FromMinutes(1))
        {
            this.pushScanning = pushScanning ?? throw new ArgumentNullException(nameof(pushScanning));
        }

        public override void Execute(JobExecutionResultEventArgs e) => pushScanning.GetScanFallBackFile();
    }

    /// <summary>
    /// Processes the agents' scan files taken from the fallback folder, every minute.
    /// </summary>
    public class LsFallBackJob : JobDefinition
    {
        private readonly IPushScanning pushScanning;

        public LsFallBackJob(IPushScanning pushScanning)
            : base(TimeSpan.FromMinutes(1))
        {
            this.pushScanning = pushScanning ?? throw new ArgumentNullException(nameof(pushScanning));
        }

        public override void Execute(JobExecutionResultEventArgs e) => pushScanning.ScanFallBack();
    }

    /// <summary>
    /// Cleans the database up every hour (the start cleans it once).
    /// </summary>
    public class CleanUpJob : JobDefinition
    {
        private readonly ICleanup cleanup;

        public CleanUpJob(ICleanup cleanup)
            : base(TimeSpan.FromHours(1))
        {
            this.cleanup = cleanup ?? throw new ArgumentNullException(nameof(cleanup));
        }

        public override void Execute(JobExecutionResultEventArgs e) => cleanup.CleanUp();
    }

    /// <summary>
    /// Queues the computers of the directory schedules that are due, every minute.
    /// </summary>
    public class AdsiScheduleJob : JobDefinition
    {
        private readonly IAdsiScheduleScanning adsiScheduleScanning;

        public AdsiScheduleJob(IAdsiScheduleScanning adsiScheduleScanning)
            : base(TimeSpan.FromMinutes(1))
        {
            this.adsiScheduleScanning = adsiScheduleScanning ?? throw new ArgumentNullException(nameof(adsiScheduleScanning));
        }

        public override void Execute(JobExecutionResultEventArgs e) => adsiScheduleScanning.ADSISchedule();
    }

    /// <summary>
    /// Looks up the warranties of the assets that are due, every hour.
    /// </summary>
    public class WarrantyScanJob : JobDefinition
    {
        private readonly IWarrantyScanning warrantyScanning;

        public WarrantyScanJob(IWarrantyScanning warrantyScanning)
            : base(TimeSpan.FromHours(1))
        {
            this.warrantyScanning = warrantyScanning ?? throw new ArgumentNullException(nameof(warrantyScanning));
        }

        public override void Execute(JobExecutionResultEventArgs e) => warrantyScanning.StartScanning();
    }

    /// <summary>
    /// Takes the scans the web console asked for from the scan queue, every 5 seconds, starting at startup.
    /// </summary>
    public class ScanProgressJob : JobDefinition
    {
        private readonly IScanProgress scanProgress;

        public ScanProgressJob(IScanProgress scanProgress)
            : base(TimeSpan.FromSeconds(5), triggerOnStartup: true)
        {
            this.scanProgress = scanProgress ?? throw new ArgumentNullException(nameof(scanProgress));
        }

        public override void Execute(JobExecutionResultEventArgs e) => scanProgress.ProcessScanQueue(out _);
    }
}
