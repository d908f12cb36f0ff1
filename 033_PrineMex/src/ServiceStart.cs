/*
 * Starts and stops a Windows scanning service. StartSweeper sets up telemetry and runs
 * StartSweeperInternal, which reads app settings into the shared static ScanConfig, opens one
 * database connection with retries, upgrades the schema, loads license and configuration data
 * through that connection and closes it, then queues the local computer and hands a
 * setting-dependent job list to the job runner. The constructor replaces the static fields that
 * the rest of the service reads. StopService cancels the scan-info wait, aborts scanning threads
 * and resets database state, waiting at most 25 seconds. Nearly every step logs its own exceptions
 * so start continues; an unreachable database exits the process instead.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Security;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Principal;
using System.ServiceProcess;
using System.Threading;
using System.Threading.Tasks;

using PrineMex;
using PrineMex.BaseClasses;
using PrineMex.Config;
using PrineMex.Helper;
using PrineMex.Interfaces;
using PrineMex.Jobs;
using PrineMex.Threading;
using PrineMex.UpgradeActions;

using Ralvorix.FeatureToggles;
using Ralvorix.Scanning;
using PrineMex.BL.Helper;
using PrineMex.BL.Jobs;
using PrineMex.BL.Licenses.Counters;
using PrineMex.Domain;
using PrineMex.Domain.AutoUpdater;
using PrineMex.Domain.Enums;
using PrineMex.Domain.Lec;
using PrineMex.Domain.ResourceApi;
using PrineMex.Domain.Scanning;
using PrineMex.DL;
using PrineMex.DL.Infrastructure;
using PrineMex.IBL;
using PrineMex.IBL.AutoUpdater;
using PrineMex.IBL.Echo;
using PrineMex.IBL.Privacy;
using PrineMex.IBL.Recognition;
using PrineMex.IBL.ResourceApi;
using PrineMex.IDL;
using PrineMex.LECServiceAgent.BL.Jobs;
using PrineMex.LECServiceAgent.Interfaces.IBL;
using PrineMex.Logging;
using PrineMex.Utilities;
using PrineMex.Utilities.BaseClasses;
using PrineMex.Utilities.DateSources;
using PrineMex.Utilities.Exceptions;
using PrineMex.Utilities.IpAddresses;
using PrineMex.Utilities.JSON;
using PrineMex.Utilities.Jobs;
using PrineMex.Utilities.Monitoring;
using PrineMex.Utilities.Sql;
using PrineMex.Utilities.Strings;

using Rebex.Security.Cryptography;

internal sealed partial class ServiceStart : IServiceStart, IDisposable
{
    #region StaticProperties

    /// <summary>
    /// These statics are shared with the rest of the service. Each call of the instance constructor
    /// assigns all of them except _scanInfoReader, so anything read before a ServiceStart is
    /// constructed is still unset.
    /// </summary>
    public static IThreadListManager ThreadListManager;
    public static IScanProgressManager ScanProgressManager;
    /// <summary>
    /// The constructor creates a new empty queue each time, so any alerts held by an earlier
    /// instance's queue are no longer reachable through this field.
    /// </summary>
    public static ConcurrentQueue<EventAlert> EventAlerts;
    /// <summary>
    /// Keys are compared with invariant-culture case-insensitive rules, so "Acme" and "ACME" map to
    /// one cached entry.
    /// </summary>
    public static ConcurrentDictionary<string, string> VendorNameCache;
    /// <summary>
    /// Assigned near the end of StartSweeperInternal, after the local computer is queued. Its
    /// WaitForCompletion runs on a long-running task and receives the token that StopService
    /// cancels.
    /// </summary>
    private static IScanInfoReader _scanInfoReader;
    public static ScanConfiguration ScanConfig;

    #endregion StaticProperties

    #region Properties

    private readonly IActiveDirectory activeDirectory;
    private readonly IWmiScanningManager _wmiScanningManager;
    /// <summary>
    /// The IDatabaseCleanup is used once during start, through CleanupDatabase on the shared
    /// connection.
    /// </summary>
    private readonly IDatabaseCleanup init;
    private readonly IDateTimeService dateTimeService;
    private readonly ISystemConfig systemConfig;
    private readonly IEchoRelayConfigManagerFactory echoRelayConfigManagerFactory;
    private readonly IEchoGroupManager echoGroupManager;
    private readonly IAsServerManager asServerManager;
    private readonly IJobRunner jobRunner;
    private readonly IFirstRunManager firstRunManager;
    private readonly ICloudApiManager cloudApiManager;
    private readonly ICloudSyncStatusManager cloudSyncStatusManager;
    private readonly IAutoUpdateHistoryManager autoUpdatesHistoryManager;
    private readonly UpgradeActionManager upgradeActionManager;
    private readonly IAutoUpdateDownloadManager autoUpdateDownloadManager;
    private readonly IAssetFactory assetFactory;
    private readonly IPrivacyManager privacyManager;
    private readonly VerifyAndUpdateAgentVersions verifyAndUpdateAgentVersions;
    private readonly IComputerScanning computerScanning;
    private readonly ISystemConfigRepository systemConfigRepository;
    private readonly UpgradeManager upgradeManager;
    private readonly IResourceApiManager resourceApiManager;
    private readonly IInitialPushManager initialPushManager;

    /// <summary>
    /// The TimeSpan constructor takes days, hours, minutes and seconds, so 0, 0, 0, 100 is 100
    /// seconds. StartLocalDbService uses it as the longest wait for the LocalDb service to reach
    /// Running.
    /// </summary>
    private readonly TimeSpan _taskTimeout = new TimeSpan(0, 0, 0, 100);
    /// <summary>
    /// Cancelled by StopService and disposed by Dispose. Its token is handed to the scan-info
    /// reader's WaitForCompletion, so cancelling it signals that wait.
    /// </summary>
    private readonly CancellationTokenSource _httpListenerCancellationTokenSource = new CancellationTokenSource();

    #endregion Properties

    #region constructors
    /// <summary>
    /// Runs once before the type is first used. It starts a thread-pool task that only creates and
    /// disposes a DatabaseContext with its parameterless constructor. The task is not awaited and
    /// nothing reads from it, so constructing ServiceStart never waits for it.
    /// </summary>
    static ServiceStart()
    {
        Task.Factory.StartNew(() =>
        {
            using (var db = new DatabaseContext())
            {
            }
        });
    }

    /// <summary>
    /// The three DiContainer lookups fill the static fields before the arguments are checked. The
    /// statics are therefore replaced even when a null argument later makes the constructor throw
    /// ArgumentNullException. Every injected dependency is required; none may be null.
    /// </summary>
    public ServiceStart(
        IEchoRelayConfigManagerFactory echoRelayConfigManagerFactory,
        IEchoGroupManager echoGroupManager,
        IAsServerManager asServerManager,
        IActiveDirectory activeDirectory,
        IWmiScanningManager wmiScanningManager,
        IDatabaseCleanup init,
        IDateTimeService dateTimeService,
        ISystemConfig systemConfig,
        IJobRunner jobRunner,
        IFirstRunManager firstRunManager,
        ICloudApiManager cloudApiManager,
        ICloudSyncStatusManager cloudSyncStatusManager,
        IAssetFactory assetFactory,
        IAutoUpdateHistoryManager autoUpdateHistoryManager,
        UpgradeActionManager upgradeActionManager,
        IAutoUpdateDownloadManager autoUpdateDownloadManager,
        IPrivacyManager privacyManager,
        VerifyAndUpdateAgentVersions verifyAndUpdateAgentVersions,
        IComputerScanning computerScanning,
        ISystemConfigRepository systemConfigRepository,
        UpgradeManager upgradeManager,
        IResourceApiManager resourceApiManager,
        IInitialPushManager initialPushManager)
    {
        ScanConfig = DiContainer.GetInstance<ScanConfiguration>();
        ThreadListManager = DiContainer.GetInstance<IThreadListManager>();
        ScanProgressManager = DiContainer.GetInstance<IScanProgressManager>();
        EventAlerts = new ConcurrentQueue<EventAlert>();
        VendorNameCache = new ConcurrentDictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
        this.echoRelayConfigManagerFactory = echoRelayConfigManagerFactory ?? throw new ArgumentNullException(nameof(echoRelayConfigManagerFactory));
        this.echoGroupManager = echoGroupManager ?? throw new ArgumentNullException(nameof(echoGroupManager));
        this.asServerManager = asServerManager ?? throw new ArgumentNullException(nameof(asServerManager));
        this.activeDirectory = activeDirectory ?? throw new ArgumentNullException(nameof(activeDirectory));
        _wmiScanningManager = wmiScanningManager ?? throw new ArgumentNullException(nameof(wmiScanningManager));
        this.init = init ?? throw new ArgumentNullException(nameof(init));
        this.dateTimeService = dateTimeService ?? throw new ArgumentNullException(nameof(dateTimeService));
        this.systemConfig = systemConfig ?? throw new ArgumentNullException(nameof(systemConfig));
        this.jobRunner = jobRunner ?? throw new ArgumentNullException(nameof(jobRunner));
        this.firstRunManager = firstRunManager ?? throw new ArgumentNullException(nameof(firstRunManager));
        this.cloudApiManager = cloudApiManager ?? throw new ArgumentNullException(nameof(cloudApiManager));
        this.cloudSyncStatusManager = cloudSyncStatusManager ?? throw new ArgumentNullException(nameof(cloudSyncStatusManager));
        this.autoUpdatesHistoryManager = autoUpdateHistoryManager ?? throw new ArgumentNullException(nameof(autoUpdateHistoryManager));
        this.upgradeActionManager = upgradeActionManager ?? throw new ArgumentNullException(nameof(upgradeActionManager));
        this.autoUpdateDownloadManager = autoUpdateDownloadManager ?? throw new ArgumentNullException(nameof(autoUpdateDownloadManager));
        this.assetFactory = assetFactory ?? throw new ArgumentNullException(nameof(assetFactory));
        this.privacyManager = privacyManager ?? throw new ArgumentNullException(nameof(privacyManager));
        this.verifyAndUpdateAgentVersions = verifyAndUpdateAgentVersions ?? throw new ArgumentNullException(nameof(verifyAndUpdateAgentVersions));
        this.computerScanning = computerScanning ?? throw new ArgumentNullException(nameof(computerScanning));
        this.systemConfigRepository = systemConfigRepository ?? throw new ArgumentNullException(nameof(systemConfigRepository));
        this.upgradeManager = upgradeManager ?? throw new ArgumentNullException(nameof(upgradeManager));
        this.resourceApiManager = resourceApiManager ?? throw new ArgumentNullException(nameof(resourceApiManager));
        this.initialPushManager = initialPushManager ?? throw new ArgumentNullException(nameof(initialPushManager));
    }
    #endregion constructors

    #region Prinemex

    #region Start methods

    /// <summary>
    /// Telemetry is initialised only when the monitoring toggle is on, and an init failure is
    /// logged as a warning without stopping start. StartSweeperInternal runs inside
    /// Telemetry.Instance.Execute in every case. It receives a span argument that the start code
    /// treats as possibly null, hence the null-conditional tag calls later.
    /// </summary>
    public void StartSweeper()
    {
        var serviceVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();

        if (FeatureTogglesProvider.IsMonitoringEnabled)
        {
            try
            {
                Logger.LogSection(LogSection.Starting, LogLevel.Debug, "Initialize telemetry");
                Telemetry.Instance.Init(serviceVersion, MonitoringSettings.CollectorHost, MonitoringSettings.CollectorPort, MonitoringSettings.CollectorSourceName);
            }
#pragma warning disable CA1031 // We do not want this operation to fail the service
            catch (Exception ex)
#pragma warning restore CA1031
            {
                Logger.LogSection(LogSection.Starting, LogLevel.Warning, "Could not set up monitoring: " + ex.Message);
            }
        }

        Telemetry.Instance.Execute(e => StartSweeperInternal(serviceVersion, e));
    }

    /// <summary>
    /// Runs the start steps in a fixed order: settings, connection test, schema upgrade, license
    /// and configuration load, per-server setup, start summary, connection close, then scanning and
    /// jobs. A StopTriggeredException is rethrown. Any other exception is logged at Info level and
    /// skips every remaining step, so the service keeps running with whatever was already set up.
    /// </summary>
    private void StartSweeperInternal(string serviceVersion, System.Diagnostics.Activity traceSpan)
    {
#pragma warning disable CA1031 // We do not want a start service error to crash the application
        try
        {
            // Gives this thread invariant formatting, so numbers and dates written during the
            // start steps do not depend on the machine's regional settings.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;

            // These five tasks start at once and run alongside the start sequence. They are
            // awaited only at the Task.WaitAll before the local computer scan. A failure in any of
            // them therefore surfaces there as an AggregateException, reaches the outer catch and
            // skips the local scan and job start. The two TryGetValue calls only touch the vendor
            // lookups; their results are discarded.
            var tasks = new[]
            {
            Task.Factory.StartNew(() => VenderOids.TryGetValue(0, out _)),
            Task.Factory.StartNew(() => MacVendors.TryGetValue(string.Empty, out _)),
            Task.Factory.StartNew(ScanningInitializer.Initialize),
            Task.Factory.StartNew(() => FeatureTogglesProvider.LogFeatureTogglesEnabledOrDisabledByUser(x => Logger.Info(x))),
            Task.Factory.StartNew(() =>
            {
                // The documentation file is written only when the setting is exactly "1"; a
                // missing setting or any other value skips it.
                if (ConfigurationManager.AppSettings["GenerateFeatureTogglesDocumentation"] == "1")
                {
                    this.GenerateFeatureTogglesDocumentation();
                }
            })
        };

            // Must precede the database settings below. It applies the HTTPS settings, passes
            // ScanConfig to CustomConnection.CheckCustomConnectionString, reads the app-setting
            // flags, and sets ScanConfig.ThisServer and SiteId, which later steps read.
            PrepareServiceStart();

            ScanConfig.ServiceVersion = serviceVersion;

            DB.Instance.ConnectionString = ScanConfig.ConnectionString;
            DB.Instance.IsSqlServer = ScanConfig.IsSqlServer;
            var sqlConnection = new SqlConnectionStringBuilder(ScanConfig.ConnectionString);
            // True only when the data source starts with "(localdb)" in any letter case, for
            // example "(LocalDB)\MyInstance"; a server name such as "SQL01\INST" gives false.
            // After a failed attempt, TestDB reads this flag to choose between starting the
            // LocalDb service and waiting 60 seconds.
            DB.Instance.IsLocalDb = sqlConnection.DataSource.StartsWith("(localdb)", StringComparison.InvariantCultureIgnoreCase);
            Logger.LogSection(LogSection.Starting, LogLevel.Debug, "Connecting to database");
            var conn = DB.Instance.NewDbConnection(ScanConfig.ConnectionString);
            // TestDB with mode 0 makes up to three open attempts. When all of them fail, the
            // process ends right after logging through Environment.Exit(0), with exit code 0, so
            // nothing below runs.
            if (!this.TestDB(conn, 0))
            {
                Logger.Info("Service stopped");
                Environment.Exit(0);
            }

            // Closes telemetry when the privacy settings in the database forbid metrics. The call
            // is repeated after the schema upgrade, so the check runs again against the upgraded
            // database.
            this.UpdateDoNotAllowMetricsInTelemetry(conn);

            // The date-time service is reset before it is published through DateTimeServiceHelper,
            // so code that reaches it through the helper sees the reset instance.
            this.dateTimeService.Reset();
            DateTimeServiceHelper.SetInstance(this.dateTimeService);

            Logger.LogSection(LogSection.Starting, LogLevel.Debug, "Creating import folder");
            // CreateDirectory does nothing when the folder already exists, so repeated starts keep
            // the existing folder and its contents.
            Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "import"));

            Logger.LogSection(LogSection.Starting, LogLevel.Debug, "Getting local IP address");
            // Fills ScanConfig.LocalIpAddresses and the default IP range now. The handler on the
            // next line refills them whenever Windows reports an address change, and it stays
            // attached for the life of the process.
            GetLocalIpAddresses();

            NetworkChange.NetworkAddressChanged += (o, e) => GetLocalIpAddresses();
            var directory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // The path is built by plain concatenation, so with the assembly in "C:\Svc\bin" the
            // data directory is "C:\Svc\bin\..\SQLDATA", with the ".." left in. The AppDomain
            // "DataDirectory" value is what a |DataDirectory| placeholder in a connection string
            // resolves to.
            var dataDir = directory + "\\..\\SQLDATA";
            AppDomain.CurrentDomain.SetData("DataDirectory", dataDir);
            Logger.LogSection(LogSection.Starting, LogLevel.Debug, "SQL data path: " + dataDir);

            Logger.LogSection(LogSection.Starting, LogLevel.Debug, "Getting domain info");
            this.activeDirectory.GetCurrentDomainInformation(LogSection.Starting);

            this.systemConfig.Schemaversion = 800;
            this.systemConfig.LastUpdateCheck = this.dateTimeService.GetDatabaseDateTime();

            // Reads the SQL Server version and engine edition into ScanConfig. PrepareLogForStart
            // later prints SqlServerVersionFull in the start summary.
            GetSqlServerProperties(conn);

            // For a database other than SQL Server, start only logs a debug message and carries on
            // with the same steps.
            if (!ScanConfig.IsSqlServer)
            {
                Logger.DBG("Only SQL LocalDB and SQL Server databases are supported");
            }

            // The schema upgrade and table initialisation must come before the license,
            // configuration and first-run steps below, because those read the tables through
            // ScanConfig and TsysConfig.
            this.DatabaseChecksAndSchemaUpgrade(conn);

            this.UpdateDoNotAllowMetricsInTelemetry(conn);

            // The AssetState value from the system configuration becomes a default telemetry tag
            // and a tag on the start span.
            Telemetry.Instance.AddDefaultTag("InstallKey", ScanConfig.TsysConfig.Config.AssetState);
            traceSpan?.SetTag("InstallKey", ScanConfig.TsysConfig.Config.AssetState);

            var qaTriggerFail = ConfigurationManager.AppSettings["QATriggerFail"];
            // When QATriggerFail is "ScriptsOnly" or "ScriptsOnlyIncludingDevelopmentScripts",
            // start ends right after the upgrade scripts. The StopTriggeredException is rethrown
            // by the first catch below, so it leaves this method instead of being logged.
            if (qaTriggerFail != null && (qaTriggerFail == "ScriptsOnly" || qaTriggerFail == "ScriptsOnlyIncludingDevelopmentScripts"))
            {
                Logger.Info("Stop triggered by QA");
                throw new StopTriggeredException("Stop after UpgradeScripts");
            }

            // The install status is read through its own DatabaseContext on the shared connection.
            // It is passed as an int to RefreshLicense together with new DateTime(0), which equals
            // DateTime.MinValue, and the known hashes. The span tag becomes "None" when no license
            // results.
            ScanConfig.LicenseCache = ScanConfig.BuildLicenseCache();
            int installStatus;
            using (var dbContext = new DatabaseContext(conn))
            {
                installStatus = (int)this.systemConfigRepository.GetConfig(dbContext).InstallStatus;
            }

            ScanConfig.LicenseCache.RefreshLicense(new DateTime(0), conn, installStatus, LicenseHashes.GetKnownHashes());
            traceSpan?.AddTag("LicenseStatus", ScanConfig.LicenseCache.HasLicense ? ScanConfig.LicenseCache.LicenseStatus.ToString() : "None");

            // True only when the configuration exists and its FirstRun flag is false; a null
            // configuration or a true flag gives false. The value goes to
            // SyncInitialNetworkInterfaces and, together with LocalDb mode, decides below whether
            // EnsureSqlLocalDbRunsAsService is started.
            var isFirstRun = ScanConfig.TsysConfig?.Config?.FirstRun == false;

            DiRegistration.HandleInjectingOfSchemaDependantDependenciesForLegacyModules(ScanConfig, conn);

            SyncInitialNetworkInterfaces(conn, isFirstRun);

            this.upgradeActionManager.HandleUpgrade();

            // A failed import of the connection-details file is logged at debug level only, and
            // start continues.
            CheckAndImportLecConnectionDetailsFile();

            ScanConfig.UpdateInstallationMode(conn, DB.Instance);

            Logger.LogSection(LogSection.Starting, LogLevel.Debug, "Loading config");
            // Credential encryption is initialised before Refresh loads the configuration. The
            // privacy step that follows reads ScanConfig.IsNewInstall after that load.
            ScanConfig.InitCredentialEncryption(conn, DB.Instance);
            ScanConfig.Refresh(conn, DB.Instance, this.dateTimeService);
            this.privacyManager.FixWebServerTypeForSmartInstall(ScanConfig.IsNewInstall, conn);
            // First-run data is added only in OnPremise mode when FirstRun is true or unknown
            // (null configuration or flag). Any other combination only logs the two values, for
            // example "InstallationMode: LocalDb, FirstRun: True".
            if (ScanConfig.TsysConfig?.Config?.InstallationMode == InstallationMode.OnPremise
                && ScanConfig.TsysConfig?.Config?.FirstRun != false)
            {
                this.FirstRun();
            }
            else
            {
                Logger.LogSection(
                    LogSection.Starting,
                    LogLevel.Debug,
                    $"No firstrun. InstallationMode: {ScanConfig.TsysConfig?.Config?.InstallationMode}, FirstRun: {ScanConfig.TsysConfig?.Config?.FirstRun}");
            }

            this.verifyAndUpdateAgentVersions.Execute(conn);

            // StopEcho creates an Echo relay configuration and a default Echo group only when no
            // relay configuration exists yet. Its errors are logged and start continues.
            this.StopEcho(conn);

            // On a new install with the productivity-displays toggle on, extended display scanning
            // is switched on in two places: the in-memory systemConfig, and the database through
            // its own DatabaseContext.
            if (ScanConfig.IsNewInstall && FeatureTogglesProvider.IsProductivityDisplaysEnabled)
            {
                using (var dbContext = new DatabaseContext(conn))
                {
                    this.systemConfig.IsExtendedDisplayScanningEnabled = true;
                    this.systemConfigRepository.SetIsExtendedDisplayScanningEnabled(true, dbContext);
                }
            }

            ScanConfig.InitLastScannedEvents(conn, DB.Instance);
            ScanConfig.InitLastScannedUptimes(conn, DB.Instance);
            ScanConfig.InitTsysOsList(conn, DB.Instance);

            ScanConfig.ResetTotalProcessed();

            // The number of rows in tsysASServers decides whether the password step below runs.
            // The start summary also prints it as the number of scanning servers.
            var asServerCount = Utils.FixDbNull<int>(DB.Instance.ExecuteScalar(conn, "SELECT COUNT(1) FROM tsysASServers"));

            // The default-password change runs only on SQL Server with zero or one scanning
            // server; with two or more it is skipped. The connection and the connection string are
            // passed by ref, so the method may return a different connection, which every later
            // step then uses. The possibly changed string is stored back in ScanConfig.
            if (ScanConfig.IsSqlServer && (asServerCount == 0 || asServerCount == 1))
            {
                string connectionString = ScanConfig.ConnectionString;
                PasswordChanger.ChangeDefaultPassword(ref conn, ref connectionString, ScanConfig.LicenseCache, ScanConfig.TsysConfig.Config.InstallStatus, LicenseHashes.GetKnownHashes());
                ScanConfig.ConnectionString = connectionString;
            }

            // Runs for every install, whatever the server count above.
            PasswordChanger.EncryptConnectionString();

            this.init.CleanupDatabase(conn);

            this.ApplyLatestConfiguration(conn);

            // The cloud steps run only when a cloud configuration exists for this server.
            // Credentials are checked first, then journal-sync settings and installation details
            // are aligned. The first exception logs an error and skips the remaining cloud steps.
            CloudConfiguration cloudConfiguration = this.cloudApiManager.GetCloudConfiguration(ScanConfig.ThisServer);
            if (cloudConfiguration != null)
            {
                try
                {
                    this.cloudApiManager.CheckIfNewCredentialsAreAvailableAndSaveOrUpdate(cloudConfiguration);

                    this.cloudSyncStatusManager.AlignJournalSyncSettings(cloudConfiguration);

                    this.cloudSyncStatusManager.AlignInstallationDetails(cloudConfiguration);
                }
                catch (Exception ex)
                {
                    Logger.Error("Checking for new aws settings or retrieving license token upon service restart failed.", ex);
                }
            }

            // Writes the start summary to the log and to the database, using the scanning-server
            // count read above.
            this.PrepareLogForStart(asServerCount, conn);

            // The configuration is loaded a second time, after the cleanup, per-server and cloud
            // steps, so the in-memory copy reflects whatever those steps stored.
            ScanConfig.Refresh(conn, DB.Instance, this.dateTimeService);

            if (FeatureTogglesProvider.IsProductivityDisplaysEnabled)
            {
                // Stays null unless the resource API toggle is on and a resource file of type
                // ExtendedDisplay exists. CacheExtendedDisplays is called with the value either
                // way.
                ExternalResource resourceCachedDisplays = null;
                if (FeatureTogglesProvider.IsResourceApiEnabled)
                {
                    if (this.resourceApiManager.GetIdByResourceTypeIfResourceFileExist(ResourceType.ExtendedDisplay).HasValue)
                    {
                        resourceCachedDisplays = this.resourceApiManager.GetResourceFileByResourceType(ResourceType.ExtendedDisplay);
                    }
                }

                ScanConfig.CacheExtendedDisplays(resourceCachedDisplays, true, false);
                Logger.LogSection(LogSection.Starting, LogLevel.Debug, "Extended display data cached.");
            }

            // The shared connection is closed and disposed here. No step after this line uses
            // conn.
            DB.Instance.CloseConn(conn);
            conn.Dispose();

            // EnsureSqlLocalDbRunsAsService starts on a background task that is not awaited. It
            // runs only when isFirstRun is true and the installation mode is LocalDb.
            if (!isFirstRun && ScanConfig.TsysConfig.Config.InstallationMode == InstallationMode.LocalDb)
            {
                Task.Factory.StartNew(EnsureSqlLocalDbRunsAsService);
            }

            // The operating system's FIPS policy is only logged. The next block sets
            // CryptoHelper.UseFipsAlgorithmsOnly to false in every case, and an exception from
            // that setter is logged at Info level without stopping start.
            if (CryptoConfig.AllowOnlyFipsAlgorithms)
            {
                Logger.Info("FIPS compliance is enabled on this server");
            }

            try
            {
                CryptoHelper.UseFipsAlgorithmsOnly = false;
            }
            catch (Exception exception)
            {
                Logger.Info(exception, "Error during UseFipsAlgorithmsOnly in service start");
            }

            // Records the outcome of an earlier auto-update, when a result file was left behind,
            // before threads and jobs start.
            this.CheckAndCleanUpdateFolder();

            Logger.LogSection(LogSection.Starting, LogLevel.Debug, "Starting threads");
            // Waits without a timeout for the five tasks created at the top. A faulted task throws
            // here and skips the local scan and the job start.
            Task.WaitAll(tasks);

            // The local computer is queued only after the startup tasks, including
            // ScanningInitializer.Initialize, have finished.
            this.ScanLocalComputer();

            _scanInfoReader = DiContainer.GetInstance<IScanInfoReader>();
            // LongRunning hints to the default scheduler to give the blocking wait a dedicated
            // thread instead of a thread-pool thread.
            Task.Factory.StartNew(
                () => _scanInfoReader.WaitForCompletion(this._httpListenerCancellationTokenSource.Token),
                TaskCreationOptions.LongRunning);

            // Jobs are added on a separate task that is not awaited, so "Service started
            // successfully" can be logged before they are registered. GetJobs is lazy, so its
            // container lookups happen while AddJobs enumerates the sequence inside this try, and
            // their exceptions are logged at Info level too.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    this.jobRunner.AddJobs(GetJobs());
                }
                catch (Exception ex)
                {
                    Logger.Info(ex, "Error starting jobs");
                }
            });

            Logger.LogSection(LogSection.Starting, LogLevel.Debug, "Service started successfully");
        }
        catch (StopTriggeredException)
        {
            throw;
        }
#pragma warning disable CA1031 // We do not want this operation to fail the service
        catch (Exception ex)
#pragma warning restore CA1031
        {
            Logger.Info(ex, "Error during start service");
        }
    }

    /// <summary>
    /// Closes telemetry only when it was initialised and the privacy manager reports that metrics
    /// are not allowed. Nothing here reopens it, so the second call after the upgrade cannot turn
    /// telemetry back on.
    /// </summary>
    private void UpdateDoNotAllowMetricsInTelemetry(IDbConnection conn)
    {
        if (Telemetry.Instance.IsInitialized && !this.privacyManager.AllowsMetrics(conn))
        {
            Logger.LogSection(LogSection.Starting, LogLevel.Debug, "Stop telemetry: metrics are disabled by the user");
            Telemetry.Instance.Close();
        }
    }

    /// <summary>
    /// Writes FeatureTogglesProvider.GetAsJson output to FeatureToggles.json next to the executing
    /// assembly, replacing any existing file. A missing directory and any write error are both
    /// logged, so this never stops start.
    /// </summary>
    private void GenerateFeatureTogglesDocumentation()
    {
        var directoryPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        if (string.IsNullOrWhiteSpace(directoryPath))
        {
            Logger.Info(
                "Cannot save the Feature Toggles documentation file: executing assembly not found in method " +
                $"{nameof(this.GenerateFeatureTogglesDocumentation)} of class {nameof(ServiceStart)}.");
            return;
        }

        try
        {
            var featureTogglesJson = FeatureTogglesProvider.GetAsJson();
            File.WriteAllText(Path.Combine(directoryPath, "FeatureToggles.json"), featureTogglesJson);
            Logger.Info($"Saved the Feature Toggles documentation file to '{directoryPath}'.");
        }
        catch (Exception exception)
        {
            Logger.Error($"Cannot write the Feature Toggles documentation file to '{directoryPath}'.", exception);
        }
    }

    private void CheckAndCleanUpdateFolder()
    {
#pragma warning disable CA1031 // We do not want to crash the application
        try
        {
            var currentService = this.asServerManager.GetAsServerByName(ScanConfig.ThisServer);
            if (currentService == null || currentService.AutoUpdateType.Equals(AutoUpdateType.Off))
            {
                return;
            }

            var serviceLocation = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            if (serviceLocation == null)
            {
                return;
            }

            var filePath = Path.Combine(Path.Combine(serviceLocation, "update"), "autoUpdateResult.json");
            if (!File.Exists(filePath))
            {
                return;
            }

            var autoUpdateResult = JsonHelper.ReadEncryptedJsonContentFromFile(filePath);
            // The history entry is built from the file content, the server name and the local OS
            // version reported by the WMI manager.
            var autoUpdateHistory = this.autoUpdatesHistoryManager.CreateAndSaveAutoUpdateHistoryEntry(autoUpdateResult, currentService.Servername, this._wmiScanningManager.GetLocalOsVersion());

            if (autoUpdateHistory == null)
            {
                Logger.LogSection(LogSection.AutoUpdate, LogLevel.Info, "No auto-update version found to create an auto-update history entry.");
                return;
            }

            File.Delete(filePath);

            // Both flags are reset to false for every processed result. Version is added only when
            // the status is Applied, so a failed update does not change the stored version through
            // this call.
            var propertyValues = new Dictionary<string, object>
                                     {
                                         { "IsAutoUpdateTriggeredByUser", false },
                                         { "IsAutoUpdateInstalling", false },
                                     };
            if (autoUpdateHistory.Status == AutoUpdateStatus.Applied)
            {
                propertyValues.Add("Version", autoUpdateHistory.VersionInternal);
            }

            this.asServerManager.UpdateMultipleConfigProperties(ScanConfig.ThisServer, propertyValues);
            // Any status other than Applied is logged at Error level with the "failed and
            // reverted" text.
            Logger.LogSection(LogSection.AutoUpdate, autoUpdateHistory.Status == AutoUpdateStatus.Applied ? LogLevel.Info : LogLevel.Error, autoUpdateHistory.Status == AutoUpdateStatus.Applied ? "Auto-update applied successfully" : "Auto-update failed and reverted to previous version.");

            // Only RevertedVersion and FailedBackup lead to an error entry; every other status
            // returns here.
            var errorStatuses = new[] { AutoUpdateStatus.RevertedVersion, AutoUpdateStatus.FailedBackup };
            if (!errorStatuses.Contains(autoUpdateHistory.Status))
            {
                return;
            }

            // The error entry receives a new AutoUpdate carrying only the failed update's version,
            // plus the previous internal version and the installation feedback message from the
            // history entry.
            var autoUpdate = new AutoUpdate() { Version = autoUpdateHistory.Version };

            this.autoUpdateDownloadManager.CreateAndSaveAutoUpdateErrorEntry(
                autoUpdate,
                autoUpdateHistory.PreviousVersionInternal,
                $"Application of the auto-update failed: {autoUpdateHistory.InstallationFeedbackMessage}");
        }
        catch (Exception ex)
        {
            Logger.Error("Error processing the auto-update result json file", ex);
        }
#pragma warning restore CA1031
    }

    /// <summary>
    /// Builds three texts (service, database, license), writes each to the log, and stores them
    /// joined with "; " as one Start entry in the database. The DEBUG MODE marker appears only when
    /// ScanConfig.ModeDebug is set. Both time offsets come from the date-time service.
    /// </summary>
    private void PrepareLogForStart(int asServerCount, IDbConnection conn)
    {
        var timeServiceLocalDelta = this.dateTimeService.GetCurrentServiceAndUtcTimeDifference();
        var timeDatabaseLocalDelta = this.dateTimeService.GetDatabaseAndUtcTimeDifference();

        var installationMode = ScanConfig.TsysConfig.Config.InstallationMode;

        var infoText = "Started " +
                       ScanConfig.ThisServer
                       + (ScanConfig.ModeDebug ? " DEBUG MODE " : " ") + "v"
                       + ScanConfig.ServiceVersion + " "
                       + $"by {WindowsIdentity.GetCurrent().Name}, Port {ScanConfig.ListenPort}, {ScanConfig.ComputerThreads} Threads, "
                       + $"{ScanConfig.IpScanThreads} IP Threads, {asServerCount} Scanning Servers, Installation Mode: {installationMode.GetDescription()}, "
                       + "Time: UTC" + timeServiceLocalDelta.AddSignToInputValue();

        var databaseText = "Database: ";

        string licenseText = "License: " + ScanConfig.LicenseCache.License;

        if (ScanConfig.IsSqlServer)
        {
            // On SQL Server, error rows matching the repository's date condition for -1 are
            // deleted first. Edition, version, data source and used space are then appended. Any
            // exception in this block is swallowed, so databaseText keeps whatever was appended
            // before it and the rest is skipped.
            try
            {
                DB.Instance.ExecuteDelete(
                    "tsyserrors",
                    "Errorid",
                    "added < " + ScanConfig.SqlRepository.GetCurrentDateCondition(-1),
                    conn);

                var v = DB.Instance.ExecuteScalar(conn, "SELECT SERVERPROPERTY('Edition') AS [Edition]") as string;
                databaseText += SqlUtils.GetSqlServerVersion(ScanConfig.SqlServerVersionFull) + " (version: " + ScanConfig.SqlServerVersionFull + ") " + v;
                var builder = new SqlConnectionStringBuilder(ScanConfig.ConnectionString);
                databaseText += (": " + builder.DataSource);

                // FILEPROPERTY with 'SpaceUsed' counts 8 KB pages, so dividing by 128.0 gives
                // megabytes: 25600 used pages give 200 MB. The sum is then rounded to two
                // decimals, so 200.456 becomes 200.46.
                var usedSpace = Utils.FixDbNull<double>(
                DB.Instance.ExecuteScalar(
                    conn,
                    "SELECT CAST(SUM (FILEPROPERTY(name, 'SpaceUsed')/128.0) AS FLOAT) AS 'Used' FROM sys.database_files"));
                databaseText += ", " + Math.Round(usedSpace, 2) + " MB used";
            }
#pragma warning disable CA1031 // We do not want this operation to fail the service
            catch
#pragma warning restore CA1031
            {
            }
        }

        // Licensed assets are counted only when a license is present; otherwise the text holds
        // only the License value.
        if (ScanConfig.LicenseCache.HasLicense)
        {
            licenseText += ", " + new LicensedAssetCounter().Count(conn) + " licensed assets";
        }

        // The database time offset is appended outside the SQL Server block, so it appears for
        // every database type.
        databaseText += ", time: UTC" + timeDatabaseLocalDelta.AddSignToInputValue();

        Logger.Info(infoText);
        Logger.Info(this._wmiScanningManager.GetLocalOSandSPVersionAsString());

        // The .NET line is logged only when a runtime module version was found.
        var clrVersion = GetDotNetFrameWorkVersion();
        if (!string.IsNullOrEmpty(clrVersion))
        {
            Logger.Info(".NET Framework version: " + clrVersion);
        }

        Logger.Info(databaseText);
        Logger.Info(licenseText);

        DbLogging.LogToDB(ScanningErrorType.Start, infoText + "; " + databaseText + "; " + licenseText, ScanConfig.ThisServer);
    }

    private void DatabaseChecksAndSchemaUpgrade(IDbConnection conn)
    {
        if (ScanConfig.WWWHeaders)
        {
            ExtraDebugInfoEx.CreateDbFields(conn, DB.Instance);
        }

        Logger.LogSection(LogSection.Starting, LogLevel.Debug, "Updating database");
        this.upgradeManager.PerformSqlServerUpgrade(conn);
        this.upgradeManager.RunDevelopmentScripts(conn);

        Logger.LogSection(LogSection.Starting, LogLevel.Debug, "Initiating and cleaning tables");
        ScanConfig.InitDatabase(conn, DB.Instance);
        ScanConfig.TsysConfig.Update(conn);
    }

    /// <summary>
    /// A lazy iterator: each job is resolved from DiContainer only when the consumer reaches it, so
    /// settings and toggles are read at enumeration time. Every job before the first condition is
    /// always included. For each Run…Jobs setting, a missing value or "1" includes the group and
    /// any other value, such as "0", leaves it out.
    /// </summary>
    private static IEnumerable<IJobDefinition> GetJobs()
    {
        yield return DiContainer.GetInstance<IpMasterJob>();

        yield return DiContainer.GetInstance<AssetRadarJob>();
        yield return DiContainer.GetInstance<SyncNetworkInterfacesJob>();
        yield return DiContainer.GetInstance<SsdpDiscoveryJob>();

        yield return DiContainer.GetInstance<ConfigRefreshJob>();
        yield return DiContainer.GetInstance<DispatchJob>();

        yield return DiContainer.GetInstance<PushScanningJob>();
        yield return DiContainer.GetInstance<GetScanFallBackFileJob>();
        yield return DiContainer.GetInstance<LsFallBackJob>();
        yield return DiContainer.GetInstance<ActiveScanJob>();
        yield return DiContainer.GetInstance<WorkgroupScanningJob>();

        yield return DiContainer.GetInstance<ServiceStatusJob>();
        yield return DiContainer.GetInstance<RescanAssetsJob>();
        yield return DiContainer.GetInstance<CleanUpJob>();

        yield return DiContainer.GetInstance<AdsiScheduleJob>();
        yield return DiContainer.GetInstance<EventLogScheduleJob>();

        yield return DiContainer.GetInstance<UserScanningJob>();

        yield return DiContainer.GetInstance<WarrantyScanJob>();

        yield return DiContainer.GetInstance<ScanProgressJob>();

        yield return DiContainer.GetInstance<CreateDefaultPerformanceScanningTargetJob>();

        // Cloud
        yield return DiContainer.GetInstance<CloudPrerequisitesJob>();

        // Recognition
        yield return DiContainer.GetInstance<RecognitionPrerequisitesJob>();
        yield return DiContainer.GetInstance<RecognitionDispatchJob>();
        yield return DiContainer.GetInstance<RecognitionFillQueueJob>();
        yield return DiContainer.GetInstance<RecognitionNewInstallDispatchJob>();
        yield return DiContainer.GetInstance<WarrantyPrerequisitesJob>();

        yield return DiContainer.GetInstance<LdapConfigurationTestJob>();

        yield return DiContainer.GetInstance<RelayJob>();

        yield return DiContainer.GetInstance<AlignCloudInstallationDetailsJob>();
        yield return DiContainer.GetInstance<LecGetSiteInstallationsJob>();

        if (ConfigurationManager.AppSettings["RunAutoUpdateJobs"] == null || ConfigurationManager.AppSettings["RunAutoUpdateJobs"] == "1")
        {
            yield return DiContainer.GetInstance<CheckForServiceUpdatesJob>();
            yield return DiContainer.GetInstance<CheckForPendingUpdateJob>();
            yield return DiContainer.GetInstance<CheckAutoUpdateRequisitesJob>();
            yield return DiContainer.GetInstance<CheckForUserTriggersInAutoUpdatesJob>();
            yield return DiContainer.GetInstance<AutoUpdatePhoneHomeJob>();
        }

        if (ConfigurationManager.AppSettings["RunDeploymentJobs"] == null || ConfigurationManager.AppSettings["RunDeploymentJobs"] == "1")
        {
            // The deployments toggle chooses between the V2 and V1 sets of five jobs, so exactly
            // one set is yielded when deployment jobs are on.
            if (FeatureTogglesProvider.UseDeploymentsV2)
            {
                yield return DiContainer.GetInstance<DeploymentScheduleJobV2>();
                yield return DiContainer.GetInstance<DeploymentProcessJobV2>();
                yield return DiContainer.GetInstance<DeploymentDeployerJobV2>();
                yield return DiContainer.GetInstance<DeploymentWaitForDeployerJobV2>();
                yield return DiContainer.GetInstance<DeploymentScheduleStarterJobV2>();
            }
            else
            {
                yield return DiContainer.GetInstance<DeploymentScheduleJobV1>();
                yield return DiContainer.GetInstance<DeploymentProcessJobV1>();
                yield return DiContainer.GetInstance<DeploymentDeployerJobV1>();
                yield return DiContainer.GetInstance<DeploymentWaitForDeployerJobV1>();
                yield return DiContainer.GetInstance<DeploymentScheduleStarterJobV1>();
            }
        }

        if (ConfigurationManager.AppSettings["RunMailingJobs"] == null || ConfigurationManager.AppSettings["RunMailingJobs"] == "1")
        {
            yield return DiContainer.GetInstance<MailProcessingJob>();
            yield return DiContainer.GetInstance<EventLogMailingJob>();
            yield return DiContainer.GetInstance<ReportMailingJob>();
        }

        if (ConfigurationManager.AppSettings["RunPushToCloudJobs"] == null || ConfigurationManager.AppSettings["RunPushToCloudJobs"] == "1")
        {
            yield return DiContainer.GetInstance<EnablePushToCloudJob>();
            yield return DiContainer.GetInstance<ScanningQueueStatusJob>();
            yield return DiContainer.GetInstance<InstallationDataAndScanServerStatusJob>();
            yield return DiContainer.GetInstance<LecMessageHandlerJob>();
            yield return DiContainer.GetInstance<SetCloudDualModeJob>();

            // The cloud encryption job needs both the push-to-cloud setting and its own toggle.
            if (FeatureTogglesProvider.IsCloudScanningCredentialEncryptionEnabled)
            {
                yield return DiContainer.GetInstance<CloudEncryptionJob>();
            }
        }

        if (ConfigurationManager.AppSettings["RunLsAgentJobs"] == null || ConfigurationManager.AppSettings["RunLsAgentJobs"] == "1")
        {
            yield return DiContainer.GetInstance<SyncEchoConfigurationJob>();
            yield return DiContainer.GetInstance<SynchronizeEchoAssetsJob>();
        }

        if (ConfigurationManager.AppSettings["RunAzureJobs"] == null || ConfigurationManager.AppSettings["RunAzureJobs"] == "1")
        {
            yield return DiContainer.GetInstance<AzureScanningJob>();
        }

        if (ConfigurationManager.AppSettings["RunIntuneJobs"] == null || ConfigurationManager.AppSettings["RunIntuneJobs"] == "1")
        {
            yield return DiContainer.GetInstance<IntuneScanningJob>();
        }

        if (ConfigurationManager.AppSettings["RunIntuneV2Jobs"] == null || ConfigurationManager.AppSettings["RunIntuneV2Jobs"] == "1")
        {
            yield return DiContainer.GetInstance<IntuneV2ScanningJob>();
        }

        if (ConfigurationManager.AppSettings["RunOffice365Jobs"] == null || ConfigurationManager.AppSettings["RunOffice365Jobs"] == "1")
        {
            yield return DiContainer.GetInstance<Office365ScanningJob>();
        }

        if (ConfigurationManager.AppSettings["RunOffice365V2Jobs"] == null || ConfigurationManager.AppSettings["RunOffice365V2Jobs"] == "1")
        {
            yield return DiContainer.GetInstance<Office365V2ScanningJob>();
        }

        // Azure AD scanning needs the MsGraph toggle on as well as the setting being missing or
        // "1".
        if (FeatureTogglesProvider.IsMsGraphAzureAdScanningEnabled && (ConfigurationManager.AppSettings["RunAzureAdJobs"] == null || ConfigurationManager.AppSettings["RunAzureAdJobs"] == "1"))
        {
            yield return DiContainer.GetInstance<AzureAdScanningJob>();
        }

        if (ConfigurationManager.AppSettings["RunAwsJobs"] == null || ConfigurationManager.AppSettings["RunAwsJobs"] == "1")
        {
            yield return DiContainer.GetInstance<AwsScanningJob>();
        }

        if (ConfigurationManager.AppSettings["RunChromeOsJobs"] == null || ConfigurationManager.AppSettings["RunChromeOsJobs"] == "1")
        {
            yield return DiContainer.GetInstance<ChromeOsScanningJob>();
        }

        if (ConfigurationManager.AppSettings["RunSccmJobs"] == null || ConfigurationManager.AppSettings["RunSccmJobs"] == "1")
        {
            yield return DiContainer.GetInstance<SccmScanningJob>();
        }

        if (ConfigurationManager.AppSettings["RunAirWatchJobs"] == null || ConfigurationManager.AppSettings["RunAirWatchJobs"] == "1")
        {
            yield return DiContainer.GetInstance<AirWatchScanningJob>();
        }

        if (ConfigurationManager.AppSettings["RunPerformanceCounterJobs"] == null || ConfigurationManager.AppSettings["RunPerformanceCounterJobs"] == "1")
        {
            yield return DiContainer.GetInstance<PerformanceCounterScanningJob>();
        }

        if (ConfigurationManager.AppSettings["RunMetricsJobs"] == null || ConfigurationManager.AppSettings["RunMetricsJobs"] == "1")
        {
            yield return DiContainer.GetInstance<MetricsJob>();
        }

        // Notifications use a different default. With the setting missing, they run only when the
        // installation mode is not OnPremise; "1" turns them on in every mode, and any other value
        // turns them off. An OnPremise install with no setting therefore gets no NotificationsJob.
        // ScanConfig.TsysConfig.Config is read here, so it must already be loaded.
        if ((ScanConfig.TsysConfig.Config.InstallationMode != InstallationMode.OnPremise && ConfigurationManager.AppSettings["RunNotificationsJobs"] == null)
            || ConfigurationManager.AppSettings["RunNotificationsJobs"] == "1")
        {
            yield return DiContainer.GetInstance<NotificationsJob>();
        }

        if (ConfigurationManager.AppSettings["RunJsonImportJobs"] == null || ConfigurationManager.AppSettings["RunJsonImportJobs"] == "1")
        {
            yield return DiContainer.GetInstance<JsonImportJob>();
        }

        if (FeatureTogglesProvider.IsScanQueueStuckLogThreadsEnabled)
        {
            yield return DiContainer.GetInstance<LogThreadsJob>();
        }

        if (FeatureTogglesProvider.IsFingV3Enabled)
        {
            yield return DiContainer.GetInstance<UpdateDeviceCatalogDataJob>();
        }

        // ResourceApiJob is included only when both the productivity-displays toggle and the
        // resource API toggle are on.
        if (FeatureTogglesProvider.IsProductivityDisplaysEnabled)
        {
            yield return DiContainer.GetInstance<ExtendedDisplayScanningJob>();

            if (FeatureTogglesProvider.IsResourceApiEnabled)
            {
                yield return DiContainer.GetInstance<ResourceApiJob>();
            }
        }

        if (FeatureTogglesProvider.IsCatalogSoftwareEnabled)
        {
            yield return DiContainer.GetInstance<UpdateCatalogSoftwareDataJob>();
        }
    }

    /// <summary>
    /// Runs StopService inside a telemetry span, then closes telemetry after StopService has
    /// returned.
    /// </summary>
    public void StopSweeper()
    {
        Telemetry.Instance.Execute(r => StopService());
        Telemetry.Instance.Close();
    }

    /// <summary>
    /// The stop is first logged to the database under ScanningErrorType.Start. Four stop actions
    /// then run in parallel on pool tasks, and the method waits up to 25 seconds for them before
    /// returning, even if some are still running.
    /// </summary>
    public void StopService()
    {
        DbLogging.LogToDB(ScanningErrorType.Start, "Stopping service", ScanConfig.ThisServer);
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;

        if (FeatureTogglesProvider.IsScanQueueStuckLogThreadsEnabled)
        {
            // When the stuck-queue toggle is on, a thread-count logging loop is started before the
            // threads are aborted.
            ThreadLogger.StartAndLoopLogNumberOfThreadsSeparatedByTypeTask(ThreadListManager);
        }

        var abortTasks = new[]
        {
            Task.Run(() =>
            {
                try
                {
                    // Cancelling this source signals the token given to the scan-info reader's
                    // WaitForCompletion at the end of StartSweeperInternal.
                    this._httpListenerCancellationTokenSource.Cancel();
                }
                catch (Exception ex)
                {
                    Logger.LogSection(LogSection.Starting, LogLevel.Debug, "Error stopping HTTP listener thread: " + ex.Message);
                }
            }),
            Task.Run(() =>
            {
                try
                {
                    // The thread-list lock is held while aborting, so the list cannot change under
                    // the loop. An empty list returns without logging. Thread.Abort raises
                    // ThreadAbortException in each target thread. An exception from any abort ends
                    // the loop and is logged, and the remaining threads in the list are not
                    // aborted by this task.
                    lock (ThreadListManager.LockMyThreadList)
                    {
                        var numThreads = ThreadListManager.MyThreadList.Count;
                        if (numThreads <= 0)
                        {
                            return;
                        }

                        Logger.LogSection(LogSection.Scanning, LogLevel.Info, $"Stopping {numThreads} computer scanning thread(s)");
                        for (var i = 0; i <= numThreads - 1; i++)
                        {
                            ThreadListManager.MyThreadList[i].TheThread.Abort();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogSection(LogSection.Starting, LogLevel.Debug, "Error stopping computer scanning threads: " + ex.Message);
                }
            }),
            Task.Run(() =>
            {
                try
                {
                    // Same procedure as the previous task, for the IP scanning threads under their
                    // own lock.
                    lock (ThreadListManager.LockIpThreadList)
                    {
                        var numThreads = ThreadListManager.IpThreadList.Count;
                        if (numThreads <= 0)
                        {
                            return;
                        }

                        Logger.LogSection(LogSection.Scanning, LogLevel.Info, $"Stopping {numThreads} IP scanning thread(s)");
                        for (var i = 0; i <= numThreads - 1; i++)
                        {
                            ThreadListManager.IpThreadList[i].TheThread.Abort();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogSection(LogSection.Starting, LogLevel.Debug, "Error stopping IP scanning threads: " + ex.Message);
                }
            }),
            Task.Run(() =>
            {
                // Only for SQL Server. The database name comes from the current connection string
                // and is bracket-quoted with every "]" doubled, so "my]db" becomes "[my]]db]". In
                // sys.databases, user_access 1 means SINGLE_USER, so such a database is set back
                // to MULTI_USER, and a read-only one is set to READ_WRITE.
                if (DB.Instance.IsSqlServer)
                {
                    var sqlConnection = new SqlConnectionStringBuilder(DB.Instance.ConnectionString);
                    var dbName = sqlConnection.InitialCatalog;
                    var quotedDbName = "[" + (dbName ?? string.Empty).Replace("]", "]]") + "]";

                    var query = @"DECLARE @UserAcces TINYINT, @IsReadOnly BIT; 
                            SELECT @UserAcces = user_access, @IsReadOnly = is_read_only FROM sys.databases WHERE name= @dbName;
                            IF (@UserAcces = 1)
                            BEGIN	
                            ALTER DATABASE " + quotedDbName + @" SET MULTI_USER;
                            END
                            IF (@IsReadOnly = 1)
                            BEGIN
                            ALTER DATABASE " + quotedDbName + @" SET READ_WRITE WITH NO_WAIT;
                            END";

                    DB.Instance.ExecuteNonQuery(query, DB.Instance.NewDBParameter("@dbName", dbName ?? string.Empty));
                }

                // Runs for every database type and deletes this server's rows from
                // tsysCurrentScans. This task has no try/catch, so a failure within the wait
                // surfaces through Task.WaitAll as an AggregateException and is logged below.
                DB.Instance.ExecuteNonQuery(
                    "delete from tsysCurrentScans where scanserver=@scanserver",
                    DB.Instance.NewDBParameter("@scanserver", ScanConfig.ThisServer));
            })
        };

        try
        {
            // With a timeout, WaitAll returns false when time runs out instead of throwing, so a
            // slow task is neither logged nor cancelled. A faulted task throws an
            // AggregateException, which is caught here.
            Task.WaitAll(abortTasks, TimeSpan.FromSeconds(25));
        }
        catch (Exception ex)
        {
            Logger.Error("Error stopping service", ex);
        }
    }
    #endregion Start methods

    /// <summary>
    /// The machine name goes through MyStrings.Left with 15 before becoming the asset name. The
    /// unique key joins domain, name and site id with backslashes, for example "CORP\SRV01\1". When
    /// FirstRun is true or unknown, the same asset is also scanned at once through ScanOneComputer
    /// on a separate task, besides the queue entry. Errors are logged at debug level.
    /// </summary>
    private void ScanLocalComputer()
    {
        try
        {
            Logger.LogSection(LogSection.Starting, LogLevel.Debug, "Adding local computer to queue");
            var asset = this.assetFactory.Create();
            asset.AssetName = MyStrings.Left(Environment.MachineName, 15);
            asset.Domain = ScanConfig.CurrentDomain;
            asset.ScanMethod = ScanMethod.LocalComputer;
            asset.ScanMethodDescription = "Scan local Computer";
            asset.LoggedOn = this.dateTimeService.GetDatabaseDateTime();
            asset.ScannedBy = ScannedBy.ScanServer;
            asset.AssetUnique = asset.Domain + "\\" + asset.AssetName + "\\" + ScanConfig.SiteId;
            asset.ForceFullRescan = true;
            ScanProgressManager.AddComputerToQueue(asset, true);

            if (ScanConfig.TsysConfig?.Config?.FirstRun != false)
            {
                Task.Factory.StartNew(() => this.computerScanning.ScanOneComputer(new ThreadInfo { ScanningAsset = asset }));
            }
        }
#pragma warning disable CA1031 // We do not want this operation to fail the service
        catch (Exception ex)
#pragma warning restore CA1031
        {
            Logger.DBG(ex, "Error during scan local computer - enqueue");
        }
    }

    #region Local IP-adresses

    /// <summary>
    /// Rebuilds ScanConfig.LocalIpAddresses under ScanConfig.LockLocalIpAddresses. The list is
    /// cleared, then every IPv4 unicast address that has a mask is added, taken from interfaces
    /// that are Up and whose description does not contain "loopback". Only the first such address
    /// sets the default scan range and InterfaceName. The lock stops the start call and
    /// address-change calls from interleaving.
    /// </summary>
    private static void GetLocalIpAddresses()
    {
        try
        {
            var firstAddress = true;

            lock (ScanConfig.LockLocalIpAddresses)
            {
                ScanConfig.LocalIpAddresses.Clear();

                foreach (var netInterface in NetworkInterface.GetAllNetworkInterfaces())
                {
                    if (!(netInterface.OperationalStatus == OperationalStatus.Up
                          && netInterface.Description.IndexOf("loopback", StringComparison.InvariantCultureIgnoreCase) < 0))
                    {
                        continue;
                    }

                    foreach (var addr in netInterface.GetIPProperties().UnicastAddresses)
                    {
                        if (!(addr.IPv4Mask != null && addr.Address.AddressFamily == AddressFamily.InterNetwork))
                        {
                            continue;
                        }

                        var record = new IPv4AndMask
                                         {
                                             IPv4Address = addr.Address,
                                             SubnetMask = addr.IPv4Mask
                                         };

                        ScanConfig.LocalIpAddresses.Add(record);

                        if (!firstAddress)
                        {
                            continue;
                        }

                        var networkAddress = record.IPv4Address.GetNetworkAddress(record.SubnetMask);
                        var broadcastAddress = record.IPv4Address.GetBroadcastAddress(record.SubnetMask);

                        var networkAddressAsInt = networkAddress.IPAddressToNumber();
                        var broadcastAddressAsInt = broadcastAddress.IPAddressToNumber();

                        var startRange = networkAddressAsInt + 1;
                        var endRange = broadcastAddressAsInt - 1;

                        ScanConfig.StartIpRange = startRange.NumberToIPAddress();
                        ScanConfig.EndIpRange = endRange.NumberToIPAddress();

                        ScanConfig.InterfaceName = netInterface.Name;

                        // Cleared after the first recorded address, so later addresses, on this
                        // interface or others, are only added to the list. If an exception occurs
                        // partway through, the list keeps the addresses added before it.
                        firstAddress = false;
                    }
                }
            }
        }
#pragma warning disable CA1031 // We do not want this operation to fail the service
        catch (Exception ex)
#pragma warning restore CA1031
        {
            Logger.DBG(ex, "Error during get local IP addresses");
        }
    }

    #endregion Local IP-adresses

    /// <summary>
    /// Disposes the HTTP-listener cancellation source through Dispose(true), then suppresses
    /// finalization for this object.
    /// </summary>
    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }

    #region private methods

    /// <summary>
    /// Retries by recursion. Mode 0 becomes 3, and each call first recurses with mode - 1 down to
    /// 1, so attempts run as mode 1, then 2, then 3. If all fail, modes 1 and 2 each start the
    /// LocalDb service (for LocalDb) or wait 60 seconds, and mode 3 logs the error and returns
    /// false. If mode 1 opens the connection, modes 2 and 3 get true and skip their own Open. The
    /// start code passes 0.
    /// </summary>
    private bool TestDB(IDbConnection conn, int mode)
    {
        const int TotalAttempts = 3;

        if (mode == 0)
        {
            mode = TotalAttempts;
        }

        var isConnectionOpen = false;

        if (mode != 1)
        {
            isConnectionOpen = this.TestDB(conn, mode - 1);
        }

        if (!isConnectionOpen)
        {
            try
            {
                conn.Open();
                isConnectionOpen = true;
                Logger.LogSection(LogSection.Starting, LogLevel.Debug, "Connected to database");
            }
#pragma warning disable CA1031 // We do not want this operation to fail the service
            catch (Exception ex)
#pragma warning restore CA1031
            {
                Logger.LogSection(LogSection.Starting, LogLevel.Debug, ex, $"Database connection failed ({mode})");
                if (mode == TotalAttempts)
                {
                    Logger.Error("Cannot connect to database, check your config file, service will be stopped", ex);
                }
                else if (DB.Instance.IsLocalDb)
                {
                    this.StartLocalDbService();
                }
                else
                {
                    this.Wait60Seconds();
                }
            }
        }

        return isConnectionOpen;
    }

    /// <summary>
    /// Resolves IAssetRadarManager from the container and passes it the shared connection and the
    /// isFirstRun flag. Failures are logged at debug level and start continues.
    /// </summary>
    private static void SyncInitialNetworkInterfaces(IDbConnection conn, bool isFirstRun)
    {
#pragma warning disable CA1031 // We do not want this operation to fail the service
        try
        {
            DiContainer.GetInstance<IAssetRadarManager>().SyncInterfaces(conn, isFirstRun);
        }
        catch (Exception exception)
        {
            Logger.DBG(exception, "Error during first sync of initial network interfaces");
        }
#pragma warning restore CA1031
    }

    /// <summary>
    /// Returns at once when a relay configuration exists for this server. Otherwise it parses the
    /// site configuration's AssetState as a Guid and takes the first scanning server. It then
    /// creates the relay configuration and a default Echo group for that server. A non-Guid
    /// AssetState (FormatException) or an empty server list (InvalidOperationException from First)
    /// reaches the outer catch and is logged.
    /// </summary>
    private void StopEcho(IDbConnection conn)
    {
        try
        {
            var dbContext = new DatabaseContext(conn);
            try
            {
                var siteConfig = RepositoryBuilder.GetRepository<ISystemConfigRepository>().GetConfig(dbContext);

                AsServer asServer;
                using (var echoRelayConfigManager = this.echoRelayConfigManagerFactory.Create(ScanConfig.TsysAsServersCache.ThisServer, ScanConfig.CredentialEncryption))
                {
                    if (echoRelayConfigManager.GetEchoRelayConfig(dbContext) != null)
                    {
                        return;
                    }

                    var echoSiteguid = Guid.Parse(siteConfig.AssetState);

                    asServer = this.asServerManager.GetAsServers(dbContext).First();
                    echoRelayConfigManager.CreateEchoRelayConfig(echoSiteguid, asServer, dbContext);
                }

                // The group is created after the using block has disposed the relay-config
                // manager. It uses the same DatabaseContext, which the finally disposes last.
                this.echoGroupManager.CreateDefaultEchoGroup(asServer, dbContext);
            }
            finally
            {
                dbContext.Dispose();
            }
        }
        catch (Exception ex)
        {
            Logger.Error("Error init LsAgent data", ex);
        }
    }

    /// <summary>
    /// Copies the NumberOfDevicesToSetInterfaceAsUplink setting, with 4 as the fallback, onto this
    /// server's record only when the record has no value yet. An existing value is never
    /// overwritten. A null server record throws on property access, and the catch logs it.
    /// </summary>
    private void ApplyLatestConfiguration(IDbConnection connection)
    {
        try
        {
            AsServer asServer;
            var dbContext = new DatabaseContext(connection);
            try
            {
                asServer = this.asServerManager.GetAsServerByName(ScanConfig.ThisServer, dbContext);
                int? numberOfDevicesToSetInterfaceAsUplink = ConfigurationReader.GetIntSetting("NumberOfDevicesToSetInterfaceAsUplink", 4);
                if (!asServer.NumberOfDevicesToSetInterfaceAsUplink.HasValue && numberOfDevicesToSetInterfaceAsUplink != null)
                {
                    asServer.NumberOfDevicesToSetInterfaceAsUplink = numberOfDevicesToSetInterfaceAsUplink.Value;
                    asServer = this.asServerManager.UpdateAsServer(asServer, dbContext);
                }
            }
            finally
            {
                dbContext.Dispose();
            }
        }
        catch (Exception exception)
        {
            Logger.Error("Error updating database with config data", exception);
        }
    }

    /// <summary>
    /// Only the cancellation source is released, and only when called with disposing set to true.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (disposing)
        {
            this._httpListenerCancellationTokenSource?.Dispose();
        }
    }

    /// <summary>
    /// Called by TestDB after a failed LocalDb connection. A stopped RalvorixLocalDbService is
    /// started and awaited for up to 100 seconds. In any other state, or when the service is
    /// missing, the method waits 60 seconds instead before the next attempt. If the 100 seconds
    /// pass, WaitForStatus throws System.ServiceProcess.TimeoutException, which the catch logs.
    /// </summary>
    private void StartLocalDbService()
    {
        try
        {
            var localDbService =
                        ServiceController.GetServices().FirstOrDefault(x => x.ServiceName == "RalvorixLocalDbService");
            if (localDbService != null)
            {
                if (localDbService.Status == ServiceControllerStatus.Stopped)
                {
                    Logger.LogSection(LogSection.Starting, LogLevel.Debug, "Starting RalvorixLocalDbService");
                    localDbService.Start();
                    localDbService.WaitForStatus(
                        ServiceControllerStatus.Running,
                        this._taskTimeout);
                    if (localDbService.Status != ServiceControllerStatus.Running)
                    {
                        Logger.LogSection(
                            LogSection.Starting,
                            LogLevel.Debug,
                            $"RalvorixLocalDbService not running, its status is {Enum.GetName(typeof(ServiceControllerStatus), localDbService.Status)}");
                    }
                    else
                    {
                        Logger.LogSection(
                            LogSection.Starting,
                            LogLevel.Debug,
                            $"Successfully started RalvorixLocalDbService");
                    }
                }
                else
                {
                    Logger.LogSection(LogSection.Starting, LogLevel.Debug, $"RalvorixLocalDbService is in status {Enum.GetName(typeof(ServiceControllerStatus), localDbService.Status)}");
                    this.Wait60Seconds();
                }
            }
            else
            {
                Logger.LogSection(
                    LogSection.Starting,
                    LogLevel.Debug,
                    "RalvorixLocalDbService not found");
                this.Wait60Seconds();
            }
        }
#pragma warning disable CA1031 // We do not want this operation to fail the service
        catch (Exception exception)
#pragma warning restore CA1031
        {
            Logger.LogSection(LogSection.Starting, LogLevel.Error, exception);
        }
    }

    /// <summary>
    /// 60 seconds is 60000 milliseconds. During start this blocks the thread running
    /// StartSweeperInternal.
    /// </summary>
    private void Wait60Seconds()
    {
        Thread.Sleep(Convert.ToInt32(TimeSpan.FromSeconds(60).TotalMilliseconds));
    }

    /// <summary>
    /// Sets process-wide HTTPS rules on ServicePointManager. The certificate callback accepts a
    /// server certificate only when there are no SSL policy errors. The |= adds TLS 1.1 and TLS 1.2
    /// to the protocols already enabled rather than replacing them. A failure here is logged, and
    /// the configuration steps below still run.
    /// </summary>
    private static void PrepareServiceStart()
    {
        try
        {
            ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None;
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
        }
#pragma warning disable CA1031 // We do not want a start service error to crash the application
        catch (Exception ex)
#pragma warning restore CA1031
        {
            Logger.Info(ex, "Error during setting security protocol in setup scan config");
        }

        CustomConnection.CheckCustomConnectionString(ScanConfig);

        CheckFeaturesAndSetupScanConfig();
    }

    /// <summary>
    /// Each boolean flag becomes true only when its setting is exactly "1". Any other value leaves
    /// ScanConfig's current value untouched, and only an exception while reading sets it to false.
    /// The certificate thumbprint and hash algorithm are copied only when not blank. ThisServer is
    /// the machine name in lower case, so "SCAN-01" becomes "scan-01". SiteId falls back to "1"
    /// when ServerID is missing.
    /// </summary>
    private static void CheckFeaturesAndSetupScanConfig()
    {
        try
        {
            if (ConfigurationManager.AppSettings["debug"] == "1")
            {
                ScanConfig.ModeDebug = true;
            }
        }
#pragma warning disable CA1031 // We do not want this operation to fail the service
        catch
#pragma warning restore CA1031
        {
            ScanConfig.ModeDebug = false;
        }

        // The logger's debug mode follows the flag read just above, so the debug-level messages
        // that follow depend on it.
        Logger.IsInDebugMode = ScanConfig.ModeDebug;

        try
        {
            if (ConfigurationManager.AppSettings["NoGCCollect"] == "1")
            {
                ScanConfig.NoGCCollect = true;
            }
        }
#pragma warning disable CA1031 // We do not want a start service error to crash the application
        catch
#pragma warning restore CA1031
        {
            ScanConfig.NoGCCollect = false;
        }

        try
        {
            if (ConfigurationManager.AppSettings["WWW-HEADERS"] == "1")
            {
                ScanConfig.WWWHeaders = true;
            }
        }
#pragma warning disable CA1031 // We do not want this operation to fail the service
        catch
#pragma warning restore CA1031
        {
            ScanConfig.WWWHeaders = false;
        }

        try
        {
            if (ConfigurationManager.AppSettings["ShowQueueStatus"] == "1")
            {
                ScanConfig.ShowQueueStatus = true;
            }
        }
#pragma warning disable CA1031 // We do not want this operation to fail the service
        catch
#pragma warning restore CA1031
        {
            ScanConfig.ShowQueueStatus = false;
        }

        try
        {
            if (ConfigurationManager.AppSettings["DisableScanQueue"] == "1")
            {
                ScanConfig.DisableScanQueue = true;
            }
        }
#pragma warning disable CA1031 // We do not want a start service error to crash the application
        catch
#pragma warning restore CA1031
        {
            ScanConfig.DisableScanQueue = false;
        }

        try
        {
            if (ConfigurationManager.AppSettings["EnableServicePortOnHttp"] == "1")
            {
                ScanConfig.EnableServicePortOnHttp = true;
            }
        }
#pragma warning disable CA1031 // We do not want a start service error to crash the application
        catch
#pragma warning restore CA1031
        {
            ScanConfig.EnableServicePortOnHttp = false;
        }

        try
        {
            if (ConfigurationManager.AppSettings["UseCustomSSLCertificate"] == "1")
            {
                ScanConfig.UseCustomSSLCertificate = true;
            }
        }
#pragma warning disable CA1031 // We do not want a start service error to crash the application
        catch
#pragma warning restore CA1031
        {
            ScanConfig.UseCustomSSLCertificate = false;
        }

        try
        {
            if (!string.IsNullOrWhiteSpace(ConfigurationManager.AppSettings["CertificateThumbPrint"]))
            {
                ScanConfig.CertificateThumbPrint = ConfigurationManager.AppSettings["CertificateThumbPrint"];
            }
        }
#pragma warning disable CA1031 // We do not want a start service error to crash the application
        catch
#pragma warning restore CA1031
        {
            ScanConfig.CertificateThumbPrint = string.Empty;
        }

        try
        {
            if (!string.IsNullOrWhiteSpace(ConfigurationManager.AppSettings["CertificateHashAlgorithm"]))
            {
                ScanConfig.CertificateHashAlgorithm = ConfigurationManager.AppSettings["CertificateHashAlgorithm"];
            }
        }
#pragma warning disable CA1031 // We do not want a start service error to crash the application
        catch
#pragma warning restore CA1031
        {
            ScanConfig.CertificateHashAlgorithm = string.Empty;
        }

        Logger.LogSection(
            LogSection.Starting,
            LogLevel.Debug,
            "Service is " + (ScanConfig.ModeDebug ? "" : "NOT ") + "in debug mode");

        try
        {
            ScanConfig.ThisServer = Environment.MachineName.ToLowerInvariant();
        }
#pragma warning disable CA1031 // We do not want this operation to fail the service
        catch (Exception ex)
#pragma warning restore CA1031
        {
            Logger.Info(ex, "Error setting this server in scan config during process app config");
        }

        Logger.LogSection(
            LogSection.Starting,
            LogLevel.Debug,
            "Server name: " + ScanConfig.ThisServer);

        try
        {
            Logger.LogSection(
                LogSection.Starting,
                LogLevel.Debug,
                "Server has a " + (Environment.Is64BitOperatingSystem ? "64-bit" : "32-bit") + " operating system.");
        }
#pragma warning disable CA1031 // We do not want this operation to fail the service
        catch (Exception ex)
#pragma warning restore CA1031
        {
            Logger.Info(ex);
        }

        try
        {
            // WindowsXP and WindowsServer2003 are version 5.
            if (Environment.OSVersion.Version.Major > 5)
            {
                // Set to true only for major versions above 5, such as 6 or 10; this method never
                // sets it back to false.
                ScanConfig.ScanServerIsVistaOrLater = true;
            }
        }
#pragma warning disable CA1031 // We do not want this operation to fail the service
        catch (Exception ex)
#pragma warning restore CA1031
        {
            Logger.Info(ex, "Error setting scan server vista or later in process app config");
        }

        ScanConfig.SiteId = ConfigurationManager.AppSettings["ServerID"] ?? "1";
    }

    /// <summary>
    /// Imports "PrineMex.LecConnectionDetails.json" from the folder of the executing assembly
    /// through the LEC connection manager. A null folder makes Path.Combine throw, and that error,
    /// like any import error, is logged at debug level.
    /// </summary>
    private static void CheckAndImportLecConnectionDetailsFile()
    {
        try
        {
            var filePath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "PrineMex.LecConnectionDetails.json");
            DiContainer.GetInstance<ILecConnectionManager>().ImportLecConnectionDetails(filePath);
        }
#pragma warning disable CA1031 // We do not want this operation to fail the service
        catch (Exception ex)
#pragma warning restore CA1031
        {
            Logger.DBG(ex, "Error during import of " + Constants.CloudAbbreviation + " connection details");
        }
    }

    private static void GetSqlServerProperties(IDbConnection conn)
    {
        try
        {
            ScanConfig.SqlServerVersion = 0;
            if (ScanConfig.IsSqlServer)
            {
                using (var dataTable = DB.Instance.ExecuteDataset(
                    conn,
                    "SELECT SERVERPROPERTY('ProductVersion') AS [Version], SERVERPROPERTY ('EngineEdition') AS EngineEdition"))
                {
                    if (dataTable.Rows.Count > 0)
                    {
                        var version = dataTable.Rows[0][0].ToString();
                        if (!string.IsNullOrWhiteSpace(dataTable.Rows[0][0].ToString()))
                        {
                            ScanConfig.SqlServerVersionFull = version;
                            var versionSplit = version.Split('.');
                            if (versionSplit.Length > 0
                                && int.TryParse(versionSplit[0], out var majorVersion))
                            {
                                ScanConfig.SqlServerVersion = majorVersion;
                            }
                        }

                        ScanConfig.SqlServerEngine =
                            (SqlServerEngines)dataTable.Rows[0][1];
                    }
                }

                // From major version 10 upward, the CASE query returns 1 when dbo.MacList exists
                // and 0 when it does not. The table type is created only on 0, so it is created
                // once and later starts skip it.
                if (ScanConfig.SqlServerVersion >= 10
                    && (DB.Instance.ExecuteScalar(conn, "SELECT CASE WHEN TYPE_ID('dbo.MacList') IS NULL THEN 0 ELSE 1 END MacList") as int?).GetValueOrDefault() <= 0)
                {
                    DB.Instance.ExecuteNonQuery(
                        conn,
                        "CREATE TYPE [dbo].[MacList] AS TABLE([Mac] [nvarchar](300) NOT NULL PRIMARY KEY)");
                }
            }
            else
            {
                ScanConfig.SqlServerEngine = SqlServerEngines.Unsupported;
            }
        }
#pragma warning disable CA1031 // We do not want a start service error to crash the application
        catch (Exception exception)
#pragma warning restore CA1031
        {
            Logger.DBG(exception, "Error during set sql server version");
        }

        Logger.LogSection(LogSection.Starting, LogLevel.Debug, "SQL Server version: " + ScanConfig.SqlServerVersionFull);
    }

    /// <summary>
    /// Looks through the modules of running processes named "prinemex" and returns the version of
    /// the first module whose path contains "clr"; an empty string means none was found or the
    /// search failed.
    /// </summary>
    private static string GetDotNetFrameWorkVersion()
    {
        const string VersionMask = "clr";

        try
        {
            var allProcesses = Process.GetProcesses();
            // Reading Modules of another process can throw, for example without access rights, and
            // the catch then turns the result into an empty string.
            foreach (var process in allProcesses.Where(x => string.Equals(x.ProcessName, "prinemex", StringComparison.InvariantCultureIgnoreCase)))
            {
                foreach (ProcessModule module in process.Modules)
                {
                    if (module.FileName.ToLowerInvariant().Contains(VersionMask))
                    {
                        var version = module.FileVersionInfo.ProductVersion;
                        return string.IsNullOrWhiteSpace(version) ? string.Empty : version;
                    }
                }
            }
        }
#pragma warning disable CA1031 // do not want to fail the service if we cannot fins the version
        catch
#pragma warning restore CA1031
        {
            return string.Empty;
        }

        return string.Empty;
    }

    /// <summary>
    /// Repeats the caller's two checks. With first run pending in OnPremise mode,
    /// firstRunManager.Run returns message and exception pairs, which are logged at debug level. If
    /// Run throws, failMessages stays the empty list it started as, and "Added firstrun data" is
    /// still logged.
    /// </summary>
    private void FirstRun()
    {
        var isFirstRun = ScanConfig.TsysConfig?.Config?.FirstRun != false;
        if (!isFirstRun)
        {
            Logger.LogSection(LogSection.Starting, LogLevel.Debug, "Firstrun already done");
            return;
        }

        if (ScanConfig.TsysConfig?.Config?.InstallationMode == InstallationMode.OnPremise)
        {
            Logger.LogSection(LogSection.Starting, LogLevel.Debug, "Adding firstrun data");

            var failMessages = new List<Tuple<string, Exception>>();
            try
            {
                failMessages = this.firstRunManager.Run();
            }
            catch (Exception exception)
            {
                Logger.Info(exception, "Error adding firstrun data");
            }

            if (failMessages.Count > 0)
            {
                foreach (var message in failMessages)
                {
                    Logger.LogSection(LogSection.Starting, LogLevel.Debug, message.Item2, message.Item1);
                }
            }

            Logger.LogSection(LogSection.Starting, LogLevel.Debug, "Added firstrun data");
        }
    }
    #endregion private methods

    #endregion Prinemex
}
