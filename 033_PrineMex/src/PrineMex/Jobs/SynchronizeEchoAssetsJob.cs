/*
 * Every hour, and once at startup, pulls pending scans from the relay and processes them on this
 * server, provided the license has feature access. One connection, with a context built on it,
 * serves the whole run. A relay config manager is created per run for this server and its
 * credential encryption, and it is disposed in finally. The run stops early with a log line when
 * no relay config exists, when the config names another scan server, when setup is unfinished or
 * the relay is disabled, or when memory is short. Short memory also stores a notification. After
 * processing, LastDataSync is stamped from the database clock and saved.
 */
using System;
using System.Data;
using Ralvorix.EF.Toolkit;
using PrineMex;
using PrineMex.BL;
using PrineMex.BL.Echo;
using PrineMex.Domain.Echo;
using PrineMex.IBL;
using PrineMex.IBL.Echo;
using PrineMex.IBL.Helper;
using PrineMex.Logging;
using PrineMex.Utilities;
using PrineMex.Utilities.Data;
using PrineMex.Utilities.Jobs;

namespace PrineMex.Jobs
{
    public class SynchronizeEchoAssetsJob : JobDefinition
    {
        private readonly IEchoRelayConfigManagerFactory echoRelayConfigManagerFactory;
        private readonly IScanFileManager scanFileManager;
        private readonly IEchoManager echoManager;
        private readonly IDbContextFactory dbContextFactory;
        private readonly IScanConfig scanConfig;
        private readonly IDB db;
        private readonly IDateTimeService dateTimeService;
        private readonly ISystemInfoHelper systemInfoHelper;
        private readonly ILocalInstallationNotificationManager localInstallationNotificationManager;
        /// <summary>
        /// Interval in minutes. It is static because the base constructor call can't read instance
        /// fields.
        /// </summary>
        private static readonly int SynchronizeJobInterval = 60;

        public SynchronizeEchoAssetsJob(IEchoRelayConfigManagerFactory echoRelayConfigManagerFactory, IScanFileManager scanFileManager, IEchoManager echoManager, IDbContextFactory dbContextFactory, IScanConfig scanConfig, IDB db, IDateTimeService dateTimeService, ISystemInfoHelper systemInfoHelper, ILocalInstallationNotificationManager localInstallationNotificationManager)
            : base(TimeSpan.FromMinutes(SynchronizeJobInterval))
        {
            base.TriggerOnStartup = true;
            this.echoRelayConfigManagerFactory = echoRelayConfigManagerFactory ?? throw new ArgumentNullException(nameof(echoRelayConfigManagerFactory));
            this.scanFileManager = scanFileManager ?? throw new ArgumentNullException(nameof(scanFileManager));
            this.echoManager = echoManager ?? throw new ArgumentNullException(nameof(echoManager));
            this.dbContextFactory = dbContextFactory ?? throw new ArgumentNullException(nameof(dbContextFactory));
            this.scanConfig = scanConfig ?? throw new ArgumentNullException(nameof(scanConfig));
            this.db = db ?? throw new ArgumentNullException(nameof(db));
            this.dateTimeService = dateTimeService ?? throw new ArgumentNullException(nameof(dateTimeService));
            this.systemInfoHelper = systemInfoHelper ?? throw new ArgumentNullException(nameof(systemInfoHelper));
            this.localInstallationNotificationManager = localInstallationNotificationManager ?? throw new ArgumentNullException(nameof(localInstallationNotificationManager));
        }

        public override void Execute(JobExecutionResultEventArgs e)
        {
            // Returns without logging when the license lacks feature access.
            if (!scanConfig.LicenseCache.License.HasAccessToFeatures()) return;

            // The usings dispose in reverse order, so the context built over the connection is
            // released before the connection.
            using (IDbConnection mSQLConn = db.NewDbConnection(50, "Execute", "C:\\TeamCity\\buildAgent\\work\\b3ba9e5f7c4c8471\\Service\\Jobs\\SynchronizeEchoAssetsJob.cs"))
            using (var context = dbContextFactory.Create(mSQLConn, 51, "Execute", "C:\\TeamCity\\buildAgent\\work\\b3ba9e5f7c4c8471\\Service\\Jobs\\SynchronizeEchoAssetsJob.cs"))
            {
                // Any failure is logged at medium level here instead of reaching the job runner.
                // Early returns inside this block still dispose the manager, the context and the
                // connection.
                try
                {
                    Logger.LogSection(LogSection.LsAgentAssetSync, LogLevel.High, "Synchronize assets schedule triggered.");

                    EchoRelayConfig echoRelayConfig;
                    var echoRelayConfigManager = echoRelayConfigManagerFactory.Create(scanConfig.TsysAsServersCache.ThisServer, scanConfig.CredentialEncryption);
                    try
                    {
                        // The configuration is requested with a null server argument. The checks
                        // that follow decide whether it applies to this server.
                        echoRelayConfig = echoRelayConfigManager.GetEchoRelayConfig(context, null);
                        if (echoRelayConfig == null)
                        {
                            Logger.LogSection(LogSection.LsAgentAssetSync, LogLevel.High, (ServiceStart.ScanConfig.ThisServer) + " is not configured for relay access, no relay scanning server found.");
                            return;
                        }

                        // Server names are compared case-insensitively under the invariant
                        // culture, so SCAN01 and scan01 match.
                        if(!string.Equals(scanConfig.ThisServer, echoRelayConfig.ScanServer.Servername, StringComparison.InvariantCultureIgnoreCase))
                        {
                            Logger.LogSection(LogSection.LsAgentAssetSync, LogLevel.High, (ServiceStart.ScanConfig.ThisServer) + " is not configured for relay access, scanning server " + echoRelayConfig.ScanServer.Servername + " is.");
                            return;
                        }

                        // Setup counts as done only when no validation, override or disable
                        // request is pending and no override is available. If any of those four
                        // flags is set, the run takes the "Relay not enabled" branch even when
                        // Enabled is true.
                        var setupDone = !echoRelayConfig.RequestValidation && !echoRelayConfig.OverrideAvailable && !echoRelayConfig.RequestOverride && !echoRelayConfig.RequestDisable;
                        if (echoRelayConfig.Enabled && setupDone)
                        {
                            Logger.LogSection(LogSection.LsAgentAssetSync, LogLevel.High, "Requesting scans from relay...");
                            Logger.LogSection(LogSection.LsAgentAssetSync, LogLevel.High, "Checking if server has sufficient memory (500MB).");

                            // Logger.Info is passed to the helper as its log callback. The 500MB
                            // figure appears only in the log text above; the threshold is not
                            // passed from here.
                            if (!systemInfoHelper.IsEnoughMemoryAvailable(Logger.Info))
                            {
                                Logger.LogSection(LogSection.LsAgentAssetSync, LogLevel.High, "Server has insufficient memory.");
                                NotifyAndLogHighMemoryUsage();
                                return;
                            }
                            Logger.LogSection(LogSection.LsAgentAssetSync, LogLevel.High, "Server has sufficient memory.");

                            // The cast to Guid throws if RelayKey is null, which lands in the
                            // outer catch with no sync time saved. The asset-limit flag is
                            // evaluated once, on the shared connection, before processing starts.
                            // Each scan is handed to echoManager.ProcessEchoScan.
                            scanFileManager.ProcessScans((Guid)echoRelayConfig.RelayKey, scanConfig.IsOverAssetLimit(mSQLConn), echoManager.ProcessEchoScan);

                            // This line is reached only when ProcessScans returns without
                            // throwing. It uses the database's clock rather than the local one.
                            echoRelayConfig.LastDataSync = dateTimeService.GetDatabaseDateTime();
                            echoRelayConfigManager.UpdateRelayConfig(echoRelayConfig, context);
                        }
                        else
                        {
                            Logger.LogSection(LogSection.LsAgentAssetSync, LogLevel.High, "Relay not enabled.");
                        }
                    }
                    finally
                    {
                        // Runs on every exit from the inner try, including the early returns. The
                        // null-conditional covers a null result from the factory.
                        echoRelayConfigManager?.Dispose();
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogSection(LogSection.LsAgentAssetSync, LogLevel.Medium, ex);
                }
            }
        }

        /// <summary>
        /// Logs the body at info level, then stores a high-memory notification with the summary and
        /// body. It uses its own short-lived context, not the job's shared one.
        /// </summary>
        private void NotifyAndLogHighMemoryUsage()
        {
            var summary = $"Processing LsAgent scans via the Cloud relay failed on scan server {scanConfig.ThisServer}";
            var body = $"Scan server {scanConfig.ThisServer} failed to process the LsAgent scan(s) via the Cloud relay. Try to increase the memory of the scan server.";
            Logger.Info(body);
            using (var context = dbContextFactory.Create(120, "NotifyAndLogHighMemoryUsage", "C:\\TeamCity\\buildAgent\\work\\b3ba9e5f7c4c8471\\Service\\Jobs\\SynchronizeEchoAssetsJob.cs"))
            {
                localInstallationNotificationManager.AddAndSaveNonExistingHighMemoryUsageNotification(summary, body, context);
            }
        }
    }
}
