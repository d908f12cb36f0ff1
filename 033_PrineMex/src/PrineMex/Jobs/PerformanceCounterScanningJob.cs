/*
 * Runs a performance counter scan about every ten seconds, after a one-time wait for first-run
 * setup, and only when a license exists, the job isn't interrupted and the current server is
 * known. The license's feature check decides the path. When it passes, a fresh database connection
 * is opened just for the scan. When it fails, a skip message is logged once and logged again only
 * after a later run has passed the check. Interrupt and Continue toggle a flag that gates the
 * scan, but not the first-run wait or the license check.
 */
using System;
using System.Data;
using PrineMex;
using PrineMex.BL;
using PrineMex.IBL;
using PrineMex.IBL.Helper;
using PrineMex.Logging;
using PrineMex.Utilities;
using PrineMex.Utilities.Data;
using PrineMex.Utilities.Jobs;
using PrineMex.Interfaces;

namespace PrineMex.Jobs
{

    public sealed class PerformanceCounterScanningJob : JobDefinition
    {
        private readonly IFirstRunHelper firstRunHelper;
        private readonly IScanConfig scanConfiguration;
        private readonly IDB db;

        /// <summary>
        /// Set by Interrupt and cleared by Continue. While it is set, each run returns before any
        /// scan or warning.
        /// </summary>
        private bool interrupt;
        private readonly IPerformanceCounterScanning performanceCounterScanning;
        /// <summary>
        /// Limits the skip message to one log line per stretch of runs that fail the feature check.
        /// It is set after logging and cleared by the next run that scans.
        /// </summary>
        private bool warnedAboutUnlimitedAssetLicenseIssue;
        private bool hasWaitedForFirstRun;

        public PerformanceCounterScanningJob(IScanConfig scanConfiguration, IDB db, IPerformanceCounterScanning performanceCounterScanning, IFirstRunHelper firstRunHelper) : base(TimeSpan.FromSeconds(10))
        {
            this.firstRunHelper = firstRunHelper ?? throw new ArgumentNullException(nameof(firstRunHelper));
            this.scanConfiguration = scanConfiguration ?? throw new ArgumentNullException("scanConfiguration");
            this.db = db ?? throw new ArgumentNullException("db");
            this.performanceCounterScanning = performanceCounterScanning ?? throw new ArgumentNullException(nameof(performanceCounterScanning));
        }

        public void Interrupt()
        {
            interrupt = true;
        }

        public void Continue()
        {
            interrupt = false;
        }

        public override void Execute(JobExecutionResultEventArgs e)
        {
            if (!hasWaitedForFirstRun)
            {
                // Blocks this job's thread synchronously, and only on the first execution. Once
                // the flag is set, later runs skip the wait even if they return early afterwards.
                firstRunHelper.WaitForFirstRun().Wait();
                hasWaitedForFirstRun = true;
            }
            if (!scanConfiguration.LicenseCache.HasLicense)
            {
                return;
            }
            if (interrupt || scanConfiguration.TsysAsServersCache.ThisServer == null)
            {
                return;
            }
            if (scanConfiguration.LicenseCache.License.HasAccessToFeatures())
            {
                warnedAboutUnlimitedAssetLicenseIssue = false;
                using (IDbConnection dbConnection = db.NewDbConnection(59, "Execute", "C:\\TeamCity\\buildAgent\\work\\b3ba9e5f7c4c8471\\Service\\Jobs\\PerformanceCounterScanningJob.cs"))
                {
                    // The connection is opened before Scan and closed after it. If Scan throws,
                    // CloseConn is skipped and only the using block's dispose runs.
                    db.OpenConn(dbConnection);
                    performanceCounterScanning.Scan(dbConnection);
                    db.CloseConn(dbConnection);
                }
                return;
            }

            if (!warnedAboutUnlimitedAssetLicenseIssue)
            {
                Logger.LogSection(
                    LogSection.PerformanceCounters,
                    LogLevel.High,
                    "Skipping PerformanceCounter Scanning due to outdated unlimited asset license.");
                warnedAboutUnlimitedAssetLicenseIssue = true;
            }
        }
    }
}
