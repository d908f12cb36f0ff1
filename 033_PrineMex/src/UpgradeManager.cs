/*
 * Brings a SQL Server database up to schema version 800 when the service starts, and separately
 * runs SQL scripts that are gated by feature toggles. PerformSqlServerUpgrade reads the stored
 * schema version and hands control to Execute. When several scan servers share the database,
 * Execute first claims an upgrade slot in TsysConfig; on an empty database it runs the base
 * scripts. UpgradeDatabase then applies the embedded numbered upgrade scripts in ascending order,
 * re-reading the stored version before each one. After each script it runs that version's C# data
 * migrations and collects announcement records, and once all scripts are done it runs the
 * follow-up actions keyed to the scripts that succeeded. Most steps share the static DB.Instance
 * and ServiceStart.ScanConfig. ValidateLicense must run only after the upgrade, and
 * RunDevelopmentScripts records every script it runs so that each one runs once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Ralvorix.EF.Toolkit;
using Ralvorix.FeatureToggles;
using PrineMex.BL;
using PrineMex.BL.DatabaseCache;
using PrineMex.BL.Mailing.Sanitizer;
using PrineMex.BL.Vmware;
using PrineMex.Domain;
using PrineMex.Domain.ActiveDirectory;
using PrineMex.Domain.Enums;
using PrineMex.Domain.Enums.LocalInstallationNotification;
using PrineMex.Domain.Lec;
using PrineMex.Domain.LocalInstallationNotifications;
using PrineMex.Domain.vCenter;
using PrineMex.DL;
using PrineMex.DL.Infrastructure;
using PrineMex.IBL;
using PrineMex.IDL;
using PrineMex.IDL.ActiveDirectory;
using PrineMex.IDL.AlertMailing;
using PrineMex.IDL.Helpdesk;
using PrineMex.IDL.Lec;
using PrineMex.LECServiceAgent.BL.Factories;
using PrineMex.LECServiceAgent.Interfaces.IBL;
using PrineMex.Logging;
using PrineMex.Syncer.Resync;
using PrineMex.Utilities;
using PrineMex.Utilities.BaseClasses;
using PrineMex.Utilities.ELinq;
using PrineMex.Utilities.Exceptions;
using PrineMex.Utilities.Hashing;
using PrineMex.Utilities.License;
using PrineMex.Utilities.Sql;
using PrineMex.Utilities.Strings;
using PrineMex;

internal sealed class UpgradeManager
{
    /// <summary>
    /// Upper bound for the numbered upgrade scripts. GetScripts takes scripts numbered above the
    /// stored version and up to this value, and PerformSqlServerUpgrade does nothing when the
    /// stored version is already at least this value. For example, a stored version of 750 selects
    /// scripts 751 through 800, as far as they exist.
    /// </summary>
    private const int TargetSchemaVersion = 800;

    private readonly IEmailAccountRepository _emailAccountRepository;
    private readonly IMailConfigRepository _mailConfigRepository;
    private readonly IScannedItemIntervalRepository _scannedItemIntervalRepository;
    private readonly IWebsiteAdGroupRepository _websiteAdGroupRepository;
    private readonly IResyncService _resyncService;
    private readonly ISyncConfigurationFactory _syncConfigurationFactory;
    private readonly IAssetRepository _assetRepository;
    private readonly ISystemConfigRepository _systemConfigRepository;
    private readonly ICloudConfigurationRepository _cloudConfigurationRepository;
    private readonly ISystemUpdateRepository _systemUpdateRepository;
    private readonly ILoginPopupRepository _loginPopupRepository;
    private readonly ILocalInstallationNotificationManager _localInstallationNotificationManager;
    private readonly IDateTimeService _dateTimeService;
    /// <summary>
    /// This injected configuration is read by StartResyncToCloud, HasAutoUpdateConfiguration and
    /// ValidateLicense. Execute, MakeNewVmAsset and UpgradeVcenterVm read the static
    /// ServiceStart.ScanConfig instead, so the two must refer to the same settings for the upgrade
    /// to behave consistently.
    /// </summary>
    protected readonly IScanConfig ScanConfig;
    protected readonly IAsServerManager AsServerManager;
    protected readonly IDbContextFactory DbContextFactory;

    /// <summary>
    /// Each dependency is checked for null here, so a missing registration throws
    /// ArgumentNullException when the manager is built rather than partway through an upgrade that
    /// has already changed the schema.
    /// </summary>
    public UpgradeManager(ILocalInstallationNotificationManager localInstallationNotificationManager, IEmailAccountRepository emailAccountRepository,
        IMailConfigRepository mailConfigRepository, IAssetRepository assetRepository, IScanConfig scanConfig, IAsServerManager asServerManager, IDbContextFactory dbContextFactory,
        IScannedItemIntervalRepository scannedItemIntervalRepository, ISystemConfigRepository systemConfigRepository,
        IWebsiteAdGroupRepository websiteAdGroupRepository, IResyncService resyncService, ISyncConfigurationFactory syncConfigurationFactory,
        ICloudConfigurationRepository cloudConfigurationRepository, ISystemUpdateRepository systemUpdateRepository,
        ILoginPopupRepository loginPopupRepository,
        IDateTimeService dateTimeService)
    {
        _localInstallationNotificationManager = localInstallationNotificationManager ?? throw new ArgumentNullException(nameof(localInstallationNotificationManager));
        _emailAccountRepository = emailAccountRepository ?? throw new ArgumentNullException(nameof(emailAccountRepository));
        _mailConfigRepository = mailConfigRepository ?? throw new ArgumentNullException(nameof(mailConfigRepository));
        _assetRepository = assetRepository ?? throw new ArgumentNullException(nameof(assetRepository));
        ScanConfig = scanConfig ?? throw new ArgumentNullException(nameof(scanConfig));
        AsServerManager = asServerManager ?? throw new ArgumentNullException(nameof(asServerManager));
        DbContextFactory = dbContextFactory ?? throw new ArgumentNullException(nameof(dbContextFactory));
        _scannedItemIntervalRepository = scannedItemIntervalRepository ?? throw new ArgumentNullException(nameof(scannedItemIntervalRepository));
        _resyncService = resyncService ?? throw new ArgumentNullException(nameof(resyncService));
        _syncConfigurationFactory = syncConfigurationFactory ?? throw new ArgumentNullException(nameof(syncConfigurationFactory));
        _cloudConfigurationRepository = cloudConfigurationRepository ?? throw new ArgumentNullException(nameof(cloudConfigurationRepository));
        _systemConfigRepository = systemConfigRepository ?? throw new ArgumentNullException(nameof(systemConfigRepository));
        _websiteAdGroupRepository = websiteAdGroupRepository ?? throw new ArgumentNullException(nameof(websiteAdGroupRepository));
        _systemUpdateRepository = systemUpdateRepository ?? throw new ArgumentNullException(nameof(systemUpdateRepository));
        _loginPopupRepository = loginPopupRepository ?? throw new ArgumentNullException(nameof(loginPopupRepository));
        _dateTimeService = dateTimeService ?? throw new ArgumentNullException(nameof(dateTimeService));
    }

    /// <summary>
    /// Entry point for the schema upgrade. It returns without doing anything for non-SQL-Server
    /// configurations, when the version cannot be read (int.MaxValue) or when the schema is already
    /// current. Otherwise it runs Execute inside a telemetry activity.
    /// </summary>
    public void PerformSqlServerUpgrade(IDbConnection conn)
    {
        if (!ServiceStart.ScanConfig.IsSqlServer) return;

        // The connection is opened here and every later step of the upgrade reuses this same
        // connection object.
        DB.Instance.OpenConnBreakingNetwork(conn);
        var schemaversion = GetCurrSchemaVersion(conn);
        // We can't upgrade this schema
        if (schemaversion == int.MaxValue) return;
        // The schema version is already the current one or higher
        if (schemaversion >= TargetSchemaVersion) return;

        // The activity handed to Execute may be null, and Execute checks for that before tagging
        // it.
        Telemetry.Instance.Execute(activity => Execute(conn, schemaversion, activity));
    }

    /// <summary>
    /// Runs the upgrade from a known stored version. It takes the cluster slot if needed, creates
    /// the base schema when version is 0, then calls UpgradeDatabase and ValidateLicense in that
    /// order. ValidateLicense still runs when UpgradeDatabase returns early, but not when the
    /// base-schema path aborts.
    /// </summary>
    private void Execute(IDbConnection conn, int version, Activity activity)
    {
        if (activity is not null)
        {
            activity.AddTag("FromSchema", version);
            activity.AddTag("ToSchema", TargetSchemaVersion);
        }

        bool needsUpgradeInClusterMode;
        var firstConnection = true;

        // The OBJECT_ID guard makes the count return 0 when tsysASServers does not exist yet, for
        // example on an empty database, so this query does not fail before the tables are created.
        var numberOfServers = Utils.FixDbNullInt(DB.Instance.ExecuteScalarBreakingNetwork(conn, @"IF (OBJECT_ID (N'tsysASServers', N'U') IS NOT NULL) SELECT COUNT(1) FROM tsysASServers ELSE SELECT 0", true));
        // Slot locking applies only when the stored schema is above 133 and more than one server
        // row exists. For example, 3 servers at version 500 gives true, while 3 servers at version
        // 0 or 1 server at version 500 gives false.
        needsUpgradeInClusterMode = version > 133 && ServiceStart.ScanConfig.IsSqlServer && numberOfServers > 1;
        if (needsUpgradeInClusterMode)
        {
            // The update succeeds only when no server holds the slot or this server already holds
            // it, so a restart of the holder can take the slot again. Zero affected rows means
            // another server is upgrading. The loop has no time limit and waits until the slot is
            // freed, which happens in the finally block of UpgradeDatabase.
            const string query = "UPDATE TsysConfig SET ServerCurrentlyUpdating=@ServerCurrentlyUpdating WHERE ServerCurrentlyUpdating IS NULL OR ServerCurrentlyUpdating=@ServerCurrentlyUpdating";
            int affectedRows;
            do
            {
                // The first claim attempt runs immediately, and every later attempt waits 5
                // seconds first.
                if (!firstConnection)
                    // in milliseconds
                    Thread.Sleep(5000);
                else
                    firstConnection = false;
                affectedRows = DB.Instance.ExecuteNonQueryBreakingNetwork(conn, query, DB.Instance.NewDBParameter("@ServerCurrentlyUpdating", ServiceStart.ScanConfig.ThisServer));
            } while (affectedRows <= 0);
        }

        // GetCurrSchemaVersion returns 0 when TsysConfig or its Schemaversion column is missing,
        // which this branch treats as a fresh database.
        if (version == 0) //we are NEW
        {
            // This flag on the shared configuration is read again right below for UpgradeDatabase
            // and ValidateLicense. For a new install it suppresses the announcement records, the
            // data moves for script 600 and the license check.
            ServiceStart.ScanConfig.IsNewInstall = true;
            // Requiring a row from DB_NAME() guards the base-schema creation. Without it the
            // method logs and returns before any scripts run or the license is validated.
            if (DB.Instance.ExecuteDataTableBreakingNetwork(conn, "SELECT DB_NAME()").Rows.Count > 0)
            {
                // Each base script has its own try block, so a failure in tables, views,
                // procedures or data is logged and the next script still runs. A resource that is
                // missing reaches ExecuteScript as null and is skipped silently.
                try
                {
                    ExecuteScript(LicenseHashes.GetResourceManager().GetObject("tables"), "Create Tables", conn);
                }
                catch (Exception e)
                {
                    Logger.Error(e.GetInnermostExceptionMessage("Error creating tables"), e);
                }

                try
                {
                    ExecuteScript(LicenseHashes.GetResourceManager().GetObject("views"), "Create Views", conn);
                }
                catch (Exception e)
                {
                    Logger.Error(e.GetInnermostExceptionMessage("Error creating views"), e);
                }

                try
                {
                    ExecuteScript(LicenseHashes.GetResourceManager().GetObject("procedures"), "Add Procedures", conn);
                }
                catch (Exception es)
                {
                    Logger.Error(es.GetInnermostExceptionMessage("Error creating procedures"), es);
                }

                try
                {
                    ExecuteScript(LicenseHashes.GetResourceManager().GetObject("populatedata"), "Populate Data", conn);
                }
                catch (Exception e)
                {
                    Logger.Error(e.GetInnermostExceptionMessage("Error populating data"), e);
                }
                // After the base scripts, upgrading starts above 20, so GetScripts selects scripts
                // numbered 21 and up. The loop in UpgradeDatabase still re-reads the real stored
                // version before each script.
                version = 20;
            }
            else
            {
                Logger.Info("Could not get the current database name. Skipping upgrade.");
                return;
            }
        }

        UpgradeDatabase(version, TargetSchemaVersion, needsUpgradeInClusterMode, conn, ServiceStart.ScanConfig.IsNewInstall);
        ValidateLicense(conn, ServiceStart.ScanConfig.IsNewInstall);
    }

    /// <summary>
    /// Applies the numbered scripts and their follow-up work. The finally block releases the
    /// cluster slot on every exit from the try, including the early returns and exceptions. The
    /// trigger recreation after it runs only when the try completes or returns normally past that
    /// point.
    /// </summary>
    private void UpgradeDatabase(int version, int newVersion, bool clusterMode, IDbConnection conn, bool isNewInstall)
    {
        try
        {
            var addedNewFeatures = new List<NewFeature>();
            // A SortedDictionary keyed by script number, so the foreach below visits scripts in
            // ascending order no matter what order the resources are listed in.
            var scripts = GetScripts(version, newVersion);
            // With no scripts the method returns here; the finally still frees the slot, but the
            // trigger recreation below is skipped.
            if (scripts.Count == 0)
            {
                Logger.Info("Could not find any upgrade script.");
                return;
            }

            //UPDATE SCHEMAS
            try
            {
                // The batch returns 1 when the schema already exists and 2 after creating it. Any
                // other value hits the default case, which returns and abandons all upgrade
                // scripts. An exception is only logged, and the upgrade then continues.
                switch (Utils.FixDbNullInt(DB.Instance.ExecuteScalarBreakingNetwork(conn,
                            @"IF EXISTS (SELECT * FROM sys.schemas WHERE name = 'ralvorixuser')
									BEGIN
									SELECT 1
									END
									ELSE
									BEGIN
									EXEC('CREATE SCHEMA ralvorixuser')
									SELECT 2
									END", false)))
                {
                    case 1:
                        Logger.Info("Schema 'ralvorixuser' already exists, skipping creation.");
                        break;
                    case 2:
                        Logger.Info("Schema 'ralvorixuser' did not exist and is created.");
                        break;
                    default:
                        Logger.Info("Could not validate schema 'ralvorixuser'.");
                        return;
                }
            }
            catch (Exception e)
            {
                Logger.Error(e.GetInnermostExceptionMessage("Unexpected Error during evaluation of ralvorixuser schema."), e);
            }

            Logger.Info("Start truncating database during upgrade.");
            // Runs before any script so that a nearly full database has room for the upgrade.
            // Failures in its size check are caught inside it, but a failing TRUNCATE or ALTER
            // there propagates out of this method after the finally runs.
            MakeFreeSpace(conn);
            Logger.Info("End truncating database during upgrade.");

            // Holds only the numbers whose script ran without throwing.
            // PostUpgradeQueriesBasedOnUpgradeScripts uses this list, so an action tied to a
            // failed script does not run.
            var upgradedScripts = new List<int>();
            foreach (var kvp in scripts)
            {
                var schemaVersion = kvp.Key;
                // The version stored in the database, not the loop position, decides whether a
                // script is skipped. For example, with a stored 400, scripts up to 400 are skipped
                // and 401 runs. If the read fails, the int.MaxValue sentinel makes every remaining
                // script skip.
                version = GetCurrSchemaVersion(conn);
                if (schemaVersion <= version)
                {
                    continue;
                }

                // Script 20 is the only one wrapped by the SchemaUpgradeSteps pre-steps, which run
                // before it, and post-steps, which run after it.
                if (schemaVersion == 20)
                {
                    SchemaUpgradeSteps.PreUpgrade_109(conn, true);
                    SchemaUpgradeSteps.PreUpgradeRecreateView_109(conn, true);
                }

                try
                {
                    // A failing script is logged and the loop moves on to the next number. Because
                    // the stored version is re-read each time, a later script may still run on top
                    // of a partly applied schema.
                    ExecuteScript(kvp.Value.GetContent(), "upgradescript" + schemaVersion, conn);
                    upgradedScripts.Add(schemaVersion);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex.GetInnermostExceptionMessage($"Error executing upgrade script {"upgradescript"}{schemaVersion}."), ex);
                }

                if (schemaVersion == 20)
                {
                    SchemaUpgradeSteps.PostUpgrade_109(conn, true);
                    SchemaUpgradeSteps.PostUpgrade_109(conn, true);
                }

                // The per-version C# migrations sit in a separate try block from the script, so
                // they run even when that version's script threw. Their own failure is logged
                // without stopping the loop.
                try
                {
                    switch (schemaVersion)
                    {
                        case 75:
                            Update75(conn);
                            break;
                        case 110:
                            Update110(conn);
                            Update110Db(conn);
                            break;
                        case 126:
                            Update126(conn);
                            break;
                        case 129:
                            if (version >= 126 || version <= 128)
                                Update129(conn);
                            break;
                        case 144:
                            Update144(conn);
                            break;
                        case 154:
                            Update154(conn);
                            break;
                        case 161:
                            Update161(conn);
                            break;
                        case 201:
                            // Script 201 adds the permissions through the role manager, using its
                            // own DatabaseContext over the shared connection; the context is
                            // disposed right after.
                            var roleManager = DiContainer.GetInstance<IRoleManager>();
                            using (var context = new DatabaseContext(conn))
                            {
                                roleManager.AddBitlockerPermissions(context);
                            }
                            break;
                    }

                    // Runs for existing installs at every script number above 229. Only some
                    // numbers return announcement records, but the iframe rewrite runs again for
                    // each such number.
                    if (!isNewInstall && schemaVersion > 229)
                    {
                        var features = CreateNewFeatures(schemaVersion, conn);
                        if (!features.IsNullOrEmpty())
                        {
                            addedNewFeatures.AddRange(features);
                        }
                        UpdateIFrameControlStateXml(conn);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(ex.GetInnermostExceptionMessage($"Error executing extra upgrade script {"upgradescript"}{schemaVersion}."), ex);
                }
            }

            // The collected announcements are saved once after all scripts. This call may block
            // and retry while the connection is closed.
            CreateNewFeatures(addedNewFeatures, conn);
            // Follow-up actions run in the order the scripts were applied.
            PostUpgradeQueriesBasedOnUpgradeScripts(upgradedScripts, isNewInstall, conn);
        }
        finally
        {
            // Frees the slot taken in Execute. The statement runs through DB.Instance's own
            // connection rather than conn, and has no server filter.
            if (clusterMode)
                DB.Instance.ExecuteNonQuery("UPDATE TsysConfig SET ServerCurrentlyUpdating=NULL");
        }

        //Recreate database triggers if needed
        try
        {
            // Triggers are recreated only when a cloud configuration row exists. This runs after
            // the slot is released, and any failure here is logged only.
            Logger.Info("Verifying whether there is already a cloud configuration.");
            var cloudConfigurationRepository = DiContainer.GetInstance<ICloudConfigurationRepository>();
            CloudConfiguration existingCloudConfiguration;
            using (var context = new DatabaseContext(377, "ExecuteUpgradeScriptsSqlServer"))
            {
                existingCloudConfiguration = cloudConfigurationRepository.FirstOrDefault(context);
            }

            if (existingCloudConfiguration == null)
            {
                Logger.Info("No cloud configuration found.");
                return;
            }

            Logger.Info("Recreating the database triggers because the Service has been upgraded.");
            var databaseSqlManager = DiContainer.GetInstance<IDatabaseSqlServerManager>();
            // Works from the connection string, not the upgrade connection.
            databaseSqlManager.CreateChangeTrackingTriggers(DB.Instance.ConnectionString);
        }
        catch (Exception e)
        {
            Logger.Error(e.GetInnermostExceptionMessage("Something went wrong during the recreate of the database triggers."), e);
        }
    }

    /// <summary>
    /// Dispatches one-time actions by the numbers of scripts applied in this run. Numbers without a
    /// case are ignored.
    /// </summary>
    private void PostUpgradeQueriesBasedOnUpgradeScripts(List<int> scriptNumbers, bool isNewInstall, IDbConnection connection)
    {
        foreach (var scriptNumber in scriptNumbers)
        {
            switch (scriptNumber)
            {
                case 550:
                    // The gmail notice is added without a duplicate check, unlike the notices for
                    // 555 and 700.
                    if (ContainsGmailConfiguration())
                    {
                        _localInstallationNotificationManager.AddAndSave(new LocalInstallationNotification
                        {
                            Criticality = Criticality.High,
                            Category = Category.Configuration,
                            Icon = "gmail.png",
                            Title = "Review your Gmail configuration after security changes by Google!",
                            KbUrl = "https://www.vendor.example/knowledgebase/gmail-configuration",
                            IsDismissable = true,
                            PermissionId = (int)PrineMex.Domain.Enums.SystemPermission.SuperAdministration
                        });
                    }
                    break;
                case 555:
                    var sqlRepository = new SqlRepository();
                    // The notice is shown only when no cloud configuration exists. The lookup at
                    // 394 keeps an identical notice from being added twice.
                    var configCount = sqlRepository.GetCloudConfigurationCount(DB.Instance, connection);

                    if (configCount == 0)
                    {
                        var notification = new LocalInstallationNotification
                        {
                            Criticality = Criticality.Medium,
                            Icon = "PLC_32x32.png",
                            Title = "OT assets in Ralvorix Cloud",
                            KbUrl = "https://www.vendor.example/knowledgebase/link-with-cloud/",
                            IsDismissable = true,
                            PermissionId = (int)PrineMex.Domain.Enums.SystemPermission.SuperAdministration,
                            Category = Category.CloudConnector,
                            Description = "Operational technology (OT) assets are exclusive to Ralvorix Cloud. Link your installation with a Cloud site and check it out!"
                        };
                        if (_localInstallationNotificationManager.GetLocalInstallationNotification(notification) == null)
                        {
                            _localInstallationNotificationManager.AddAndSave(notification);
                        }
                    }
                    break;
                // Existing installs get their disabled intervals changed and their access groups
                // moved. The cloud resync runs for new installs as well.
                case 600:
                    if (!isNewInstall)
                    {
                        UpdateDisabledScannedItemIntervals(connection);
                        MoveWindowsAccessGroupsToTable(connection);
                    }
                    StartResyncToCloud();
                    break;
                case 700:
                    // The backup notice needs both 650 and 700 in this same run. For example, an
                    // upgrade from 640 to 800 shows it, but one from 660 does not, because 650 is
                    // then not in the list.
                    var scriptExecuted = scriptNumbers.Contains(650);
                    if (scriptExecuted) ShowNotificationForBackupDisabledWarning(connection);
                    break;
            }
        }
    }

    /// <summary>
    /// Adds the notice only when this server's row has an auto-update type other than Disabled, and
    /// only if an identical notice is not already stored.
    /// </summary>
    private void ShowNotificationForBackupDisabledWarning(IDbConnection connection)
    {
        if (HasAutoUpdateConfiguration(connection) == false)
            return;

        var notification = new LocalInstallationNotification
        {
            Criticality = Criticality.Medium,
            Icon = "setup.png",
            Title = "Auto-update of scanservers no longer configurable",
            KbUrl = "https://www.vendor.example/knowledgebase/auto-update/",
            IsDismissable = true,
            PermissionId = (int)PrineMex.Domain.Enums.SystemPermission.SuperAdministration,
            Category = Category.General
        };

        if (_localInstallationNotificationManager.GetLocalInstallationNotification(notification) == null)
        {
            _localInstallationNotificationManager.AddAndSave(notification);
        }
    }

    /// <summary>
    /// Blocks on the asynchronous calls with GetAwaiter().GetResult(). It returns without syncing
    /// when there is no configuration for this server or CanSyncToCloud is false. Exceptions are
    /// not caught here.
    /// </summary>
    private void StartResyncToCloud()
    {
        var cloudConfiguration = _cloudConfigurationRepository.GetPartialCloudConfiguration(DB.Instance.ConnectionString, ScanConfig.ThisServer).GetAwaiter().GetResult();
        if (cloudConfiguration == null || !cloudConfiguration.CanSyncToCloud)
            return;

        var syncConfiguration = _syncConfigurationFactory.GetSyncConfiguration(cloudConfiguration, DB.Instance.ConnectionString);
        _resyncService.ResyncAll(syncConfiguration.ConnectionString, syncConfiguration.DateTimeInfo).GetAwaiter().GetResult();
    }

    /// <summary>
    /// Every Disabled interval becomes Deferred, and the others are left as they are. The whole
    /// list, changed or not, is saved in one call on the same context.
    /// </summary>
    private void UpdateDisabledScannedItemIntervals(IDbConnection connection)
    {
        using var context = new DatabaseContext(connection);
        var items = _scannedItemIntervalRepository.GetAll(context);

        foreach (var item in items)
        {
            if (item.Mode != ScanItemMode.Disabled)
            {
                continue;
            }
            
            item.Mode = ScanItemMode.Deferred;
        }
        _scannedItemIntervalRepository.UpdateAndSaveMultiple(items.ToList(), context);
    }

    /// <summary>
    /// Returns true when any email account's incoming or outgoing server, or any mail config's SMTP
    /// server, contains the ordinal, case-sensitive substring "gmail". The loops do not stop at the
    /// first match.
    /// </summary>
    private bool ContainsGmailConfiguration()
    {
        var result = false;

        var emailAccounts = _emailAccountRepository.GetAll().ToList();
        var mailConfigs = _mailConfigRepository.GetAll().ToList();

        foreach (var emailAccount in emailAccounts)
        {
            if (emailAccount.ServerIncoming.Contains("gmail") || emailAccount.ServerOutgoing.Contains("gmail"))
            {
                result = true;
            }
        }

        foreach (var mailConfig in mailConfigs)
        {
            if (mailConfig.SmtpServer.Contains("gmail"))
            {
                result = true;
            }
        }

        return result;
    }
    /// <summary>
    /// Reads AutoUpdateType for this server. It gives false when there is no row or the type is
    /// Disabled, and also when the query or the cast throws; the exception is logged and swallowed.
    /// </summary>
    private bool HasAutoUpdateConfiguration(IDbConnection connection)
    {
        var result = false;

        try
        {
            var query = "SELECT TOP 1 AutoUpdateType FROM tsysASServers WHERE Servername = @Servername";
            var parameter = DB.Instance.NewDBParameter("@Servername", ScanConfig.ThisServer);

            var resultSet = DB.Instance.ExecuteDataTableBreakingNetwork(connection, query, parameter);
            result = resultSet.Rows.Count > 0 && (AutoUpdateType)resultSet.Rows[0][0] != AutoUpdateType.Disabled;
        }
        catch (Exception e)
        {
            Logger.Error("Error looking up auto-update configuration", e);
        }

        return result;
    }

    /// <summary>
    /// Truncates the event log tables when an Express edition database is running out of space.
    /// </summary>
    /// <param name="connection"></param>
    private static void MakeFreeSpace(IDbConnection connection)
    {
        // tmpPreFreeSpaceQuery take advantage of https://docs.microsoft.com/en-us/sql/relational-databases/system-compatibility-views/sys-sysfilegroups-transact-sql
        const string tmpPreFreeSpaceQuery =
        @"SELECT d.engine_edition , maxsize = CASE WHEN engine_edition = 4 THEN CASE WHEN d.sversion_name LIKE '%2014%' THEN 10 WHEN d.sversion_name LIKE '%2012%' THEN 10 WHEN d.sversion_name LIKE '%2008 R2%' THEN 10 WHEN d.sversion_name LIKE '%2008%' THEN 4 WHEN d.sversion_name LIKE '%2005%' THEN 4 END ELSE -1 END FROM (SELECT sversion_name = SUBSTRING(v.ver, 0, CHARINDEX('-', v.ver) - 1) , engine_edition = SERVERPROPERTY('EngineEdition') , edition = SERVERPROPERTY('Edition') , server_name = SERVERPROPERTY('ServerName') FROM (SELECT ver = @@VERSION) v ) d";

        // Stays false when the edition check or the size check throws, so a failed check never
        // causes truncation.
        bool needsFreeSpaceForExpressEdition = false;

        try
        {
            long availableFreeSpaceInMb;
            var prereqsDataTable = DB.Instance.ExecuteDataTableBreakingNetwork(connection, tmpPreFreeSpaceQuery);

            // SERVERPROPERTY('EngineEdition') 4 is the Express edition, so this compares the value
            // as text.
            if (prereqsDataTable.Rows.Count > 0 &&
                prereqsDataTable.Rows[0]["engine_edition"].ToString() == "4") //only for express editions this makes sense
            {
                // The CASE maps a recognised version label to a size in GB, or to -1 for
                // non-Express editions. An unrecognised label yields NULL, which becomes 0 here
                // and skips the check. Multiplying by 1024 converts to MB, for example 10 GB to
                // 10240 MB.
                var expressLimit = ((prereqsDataTable.Rows[0]["maxsize"] as int? ?? default) * 1024L);

                if (expressLimit > 0)
                {
                    // size counts 8 KB pages, so dividing by 128 gives MB. Available is the
                    // allocated size minus FILEPROPERTY SpaceUsed, also in MB.
                    const string getDatabaseInfoQuery = @"SELECT name AS 'File Name' , physical_name AS 'Physical Name' , size/128 AS 'Size',size/128.0 - CAST(FILEPROPERTY(name, 'SpaceUsed') AS int)/128.0 AS 'Available'FROM sys.database_files;";
                    var resultSet = DB.Instance.ExecuteDataTableBreakingNetwork(connection, getDatabaseInfoQuery);
                    long databaseSize = 0;
                    // Adds up the used MB of every file as Size minus truncated Available. For
                    // example, a data file of 9000 with 200.7 available and a log of 500 with 450
                    // available give 8800 + 50 = 8850. Against 10240 that leaves 1390 MB, which is
                    // above 300, so nothing is truncated.
                    foreach (DataRow resultRow in resultSet.Rows) // Only 2 or 3 rows
                    {
                        databaseSize += Convert.ToInt32(resultRow["Size"].ToString());
                        databaseSize -= Convert.ToInt32(Math.Truncate((decimal)resultRow["Available"]));
                    }

                    availableFreeSpaceInMb = expressLimit - databaseSize;
                    if (availableFreeSpaceInMb <= 300)
                    {
                        needsFreeSpaceForExpressEdition = true;
                    }
                }
            }
        }
        catch (Exception ex)
        {
            Logger.Error("Error during make free space in database", ex);
        }

        // The order below matters. SQL Server refuses TRUNCATE on a table that a foreign key
        // references, so the three log tables are emptied and their constraints dropped before
        // tblNtlogMessage is truncated. The constraints are then added back.
        if (!needsFreeSpaceForExpressEdition) return;

        // These statements are outside the try block, so any failure propagates to
        // UpgradeDatabase.
        DB.Instance.ExecuteNonQueryBreakingNetwork(connection, "TRUNCATE TABLE [tblNtlog]");
        DB.Instance.ExecuteNonQueryBreakingNetwork(connection, "TRUNCATE TABLE [tblWindowsClusterLog]");
        DB.Instance.ExecuteNonQueryBreakingNetwork(connection, "TRUNCATE TABLE [tblHyperVLog]");

        DB.Instance.ExecuteNonQueryBreakingNetwork(connection, "ALTER TABLE [tblNtlog] DROP CONSTRAINT [FK_tblntlog_tblntlogmessage]");
        DB.Instance.ExecuteNonQueryBreakingNetwork(connection, "ALTER TABLE [tblWindowsClusterLog] DROP CONSTRAINT [FK_tblWindowsClusterLog_tblNtlogMessage]");
        DB.Instance.ExecuteNonQueryBreakingNetwork(connection, "ALTER TABLE [tblHyperVLog] DROP CONSTRAINT [FK_tblHyperVLog_tblNtlogMessage]");

        DB.Instance.ExecuteNonQueryBreakingNetwork(connection, "TRUNCATE TABLE tblntlogmessage");

        // WITH NOCHECK adds each key without scanning existing rows, and the following CHECK
        // CONSTRAINT turns enforcement back on for new rows.
        DB.Instance.ExecuteNonQueryBreakingNetwork(connection, "ALTER TABLE [tblNtlog] WITH NOCHECK ADD CONSTRAINT [FK_tblntlog_tblntlogmessage] FOREIGN KEY([MessageID]) REFERENCES [tblNtlogMessage] ([MessageID]) NOT FOR REPLICATION");
        DB.Instance.ExecuteNonQueryBreakingNetwork(connection, "ALTER TABLE [tblNtlog] CHECK CONSTRAINT [FK_tblntlog_tblntlogmessage]");
        DB.Instance.ExecuteNonQueryBreakingNetwork(connection, "ALTER TABLE [tblWindowsClusterLog] WITH NOCHECK ADD CONSTRAINT [FK_tblWindowsClusterLog_tblNtlogMessage] FOREIGN KEY([EventMessageId]) REFERENCES [tblNtlogMessage] ([MessageID]) NOT FOR REPLICATION");
        DB.Instance.ExecuteNonQueryBreakingNetwork(connection, "ALTER TABLE [tblWindowsClusterLog] CHECK CONSTRAINT [FK_tblWindowsClusterLog_tblNtlogMessage]");
        DB.Instance.ExecuteNonQueryBreakingNetwork(connection, "ALTER TABLE [tblHyperVLog] WITH NOCHECK ADD CONSTRAINT [FK_tblHyperVLog_tblNtlogMessage] FOREIGN KEY([EventMessageId]) REFERENCES [tblNtlogMessage] ([MessageID]) NOT FOR REPLICATION");
        DB.Instance.ExecuteNonQueryBreakingNetwork(connection, "ALTER TABLE [tblHyperVLog] CHECK CONSTRAINT [FK_tblHyperVLog_tblNtlogMessage]");
    }

    /// <summary>
    /// Returns 0 when TsysConfig or its Schemaversion column is missing, and the stored value
    /// otherwise. On an exception it returns int.MaxValue, which PerformSqlServerUpgrade treats as
    /// "do not upgrade" and which the script loop treats as "skip".
    /// </summary>
    private static int GetCurrSchemaVersion(IDbConnection connection)
    {
        int version;
        var attempts = 0;
        try
        {
            version = Utils.FixDbNullInt(DB.Instance.ExecuteScalarBreakingNetwork(connection,
                                                                                   "IF (OBJECT_ID (N'TsysConfig', N'U') IS NOT NULL AND EXISTS(SELECT 1 FROM sys.columns WHERE Name = N'Schemaversion' AND Object_ID = OBJECT_ID (N'TsysConfig', N'U'))) " +
                                                                                   "SELECT Schemaversion FROM TsysConfig " +
                                                                                   "ELSE " +
                                                                                   "SELECT 0",
                                                                                   ref attempts, true),
                                          20);
        }
        catch (Exception e)
        {
            Logger.Error(e.GetInnermostExceptionMessage("Could not get the current schema version of the database."), e);
            //can't upgrade
            version = int.MaxValue;
        }

        return version;
    }

    /// <summary>
    /// Splits the script into batches on lines that contain only GO, ignoring case and surrounding
    /// spaces, after SqlUtils.RemoveComments strips comments. Each non-empty batch is sent
    /// separately. A batch is sent only when a GO line follows it, so script content must end with
    /// GO.
    /// </summary>
    private static void ExecuteScript(object script, string name, IDbConnection conn)
    {
        if (script is null)
        {
            return;
        }

        var builder = new StringBuilder();
        Logger.Info("Starting update: " + name);
        using var reader = new StringReader(SqlUtils.RemoveComments(script.ToString()));
        for (var l = reader.ReadLine(); l != null; l = reader.ReadLine())
        {
            if (string.Equals(l.Trim(), "GO", StringComparison.InvariantCultureIgnoreCase))
            {
                // Empty batches, such as two GO lines in a row, are skipped.
                var q = builder.ToString().Trim();
                if (q.Length > 0)
                    DB.Instance.ExecuteUpgradeQueryBreakingNetwork(conn, q);
                builder.Clear();
            }
            else
            {
                builder.AppendLine(l);
            }
        }
    }

    /// <summary>
    /// Reads every resource of the current UI culture, and the parent cultures because tryParents
    /// is true. It keeps names of the form "upgradescript" plus an integer in the range (version,
    /// newVersion]. For example, version 20 and newVersion 800 select upgradescript21 through
    /// upgradescript800. Two names that parse to the same number make Add throw.
    /// </summary>
    private SortedDictionary<int, ScriptEntry> GetScripts(int version, int newVersion)
    {
        var scripts = new SortedDictionary<int, ScriptEntry>();
        var rs = LicenseHashes.GetResourceManager().GetResourceSet(CultureInfo.CurrentUICulture, true, true);
        foreach (DictionaryEntry entry in rs)
        {
            var name = entry.Key.ToString();
            if (name.StartsWith("upgradescript") &&
               int.TryParse(name.Replace("upgradescript", "").Trim(), out var versionFile) &&
               versionFile > version && versionFile <= newVersion)
            {
                scripts.Add(versionFile, new ScriptEntry(name, entry.Value));
            }
        }

        return scripts;
    }

    /// <summary>
    /// Copies each exclusion to every scan server. All rows are read into dt1 first, then each
    /// asset name's rows are deleted and re-inserted once per server with the same comment. If two
    /// rows share a name, the second pass deletes and re-inserts them with its own comment.
    /// </summary>
    private void Update75(IDbConnection conn)
    {
        var dt1 = DB.Instance.ExecuteDataTableBreakingNetwork(conn, "SELECT * FROM TsysDonotscan");
        try
        {
            foreach (DataRow r1 in dt1.Rows)
            {
                DB.Instance.ExecuteNonQuery(conn,
                                            "DELETE FROM TsysDonotscan WHERE Assetname=@Assetname",
                                            DB.Instance.NewDBParameter("@Assetname", r1["Assetname"]));

                using (var dt2 = DB.Instance.ExecuteDataTableBreakingNetwork(conn, "SELECT Servername FROM tsysASServers"))
                {
                    foreach (DataRow r2 in dt2.Rows)
                    {
                        DB.Instance.ExecuteNonQueryBreakingNetwork(conn,
                                                  "INSERT INTO TsysDonotscan (ServerName, Assetname, Comment) values (@ServerName,@Assetname,@Comment)",
                                                  DB.Instance.NewDBParameter("@ServerName", r2["ServerName"]),
                                                  DB.Instance.NewDBParameter("@Assetname", r1["Assetname"]),
                                                  DB.Instance.NewDBParameter("@Comment", r1["Comment"]));
                    }
                }
            }
        }
        finally
        {
            dt1?.Dispose();
        }
    }

    /// <summary>
    /// Writes exactly one tsysMailConfig row when any server rows exist, and none otherwise. It
    /// copies the first server that has alert reports or event alerts enabled; if no server has
    /// either, it copies the first server anyway.
    /// </summary>
    private void Update110(IDbConnection conn)
    {
        var dtMails = DB.Instance.ExecuteDataTableBreakingNetwork(conn, "SELECT * FROM tsysASServers");
        try
        {
            var sameConfig = false;
            if (dtMails.Rows.Count > 0)
            {
                foreach (DataRow r in dtMails.Rows)
                {
                    // A boolean column's ToString() gives "True", which is what this text
                    // comparison relies on.
                    if (r["SendAlertreports"].ToString() == "True" || r["SendEventAlerts"].ToString() == "True")
                    {
                        DB.Instance.ExecuteNonQueryBreakingNetwork(
                            conn,
                            @"INSERT INTO tsysMailConfig (ServerName, SMTPserver, SMTPport, SMTPFrom, SMTPFromDisplay, SMTPAuthenticate, SMTPUsername, SMTPPassword, SendAlertReports, SendEventAlerts, SMTPUseSSL) 
                                    VALUES (@ServerName,@SMTPserver, @SMTPport, @SMTPFrom, @SMTPFromDisplay, @SMTPAuthenticate, @SMTPUsername, @SMTPPassword, @SendAlertReports, @SendEventAlerts, @SMTPUseSSL)",
                            DB.Instance.NewDBParameter("@ServerName", r["ServerName"]),
                            DB.Instance.NewDBParameter("@SMTPserver", r["SMTPserver"]),
                            DB.Instance.NewDBParameter("@SMTPport", r["SMTPport"]),
                            DB.Instance.NewDBParameter("@SMTPFrom", r["SMTPFrom"]),
                            DB.Instance.NewDBParameter("@SMTPFromDisplay", r["SMTPFromDisplay"]),
                            DB.Instance.NewDBParameter("@SMTPAuthenticate", r["SMTPAuthenticate"]),
                            DB.Instance.NewDBParameter("@SMTPUsername", r["SMTPUsername"]),
                            DB.Instance.NewDBParameter("@SMTPPassword", r["SMTPPassword"]),
                            DB.Instance.NewDBParameter("@SendAlertReports", r["SendAlertReports"]),
                            DB.Instance.NewDBParameter("@SendEventAlerts", r["SendEventAlerts"]),
                            DB.Instance.NewDBParameter("@SMTPUseSSL", r["SMTPUseSSL"])
                            );
                        sameConfig = true;
                        break;
                    }
                }

                var dr = dtMails.Rows[0];
                if (!sameConfig)
                {
                    DB.Instance.ExecuteNonQueryBreakingNetwork(
                        conn,
                        @"INSERT INTO tsysMailConfig (ServerName,SMTPserver,SMTPport, SMTPFrom,SMTPFromDisplay,SMTPAuthenticate,SMTPUsername,SMTPPassword,SendAlertReports,SendEventAlerts, SMTPUseSSL) 
                                 VALUES (@ServerName,@SMTPserver, @SMTPport, @SMTPFrom, @SMTPFromDisplay, @SMTPAuthenticate, @SMTPUsername, @SMTPPassword, @SendAlertReports, @SendEventAlerts, @SMTPUseSSL)",
                        DB.Instance.NewDBParameter("@ServerName", dr["ServerName"]),
                        DB.Instance.NewDBParameter("@SMTPserver", dr["SMTPserver"]),
                        DB.Instance.NewDBParameter("@SMTPport", dr["SMTPport"]),
                        DB.Instance.NewDBParameter("@SMTPFrom", dr["SMTPFrom"]),
                        DB.Instance.NewDBParameter("@SMTPFromDisplay", dr["SMTPFromDisplay"]),
                        DB.Instance.NewDBParameter("@SMTPAuthenticate", dr["SMTPAuthenticate"]),
                        DB.Instance.NewDBParameter("@SMTPUsername", dr["SMTPUsername"]),
                        DB.Instance.NewDBParameter("@SMTPPassword", dr["SMTPPassword"]),
                        DB.Instance.NewDBParameter("@SendAlertReports", dr["SendAlertReports"]),
                        DB.Instance.NewDBParameter("@SendEventAlerts", dr["SendEventAlerts"]),
                        DB.Instance.NewDBParameter("@SMTPUseSSL", dr["SMTPUseSSL"])
                        );
                }
            }
        }
        finally
        {
            dtMails?.Dispose();
        }
    }

    /// <summary>
    /// Sets MultipleServersUseDefaultEncryptionKey to true only when at most one server row exists.
    /// For example, 1 server stores true and 3 servers store false.
    /// </summary>
    private void Update110Db(IDbConnection conn)
    {
        bool multipleServers;
        var numberOfServers = Utils.FixDbNullInt(DB.Instance.ExecuteScalarBreakingNetwork(conn, @"SELECT COUNT(1) FROM tsysASServers", true));
        multipleServers = numberOfServers > 1;
        DB.Instance.ExecuteNonQueryBreakingNetwork(conn, "UPDATE TsysConfig SET MultipleServersUseDefaultEncryptionKey = @MultipleServersUseDefaultEncryptionKey",
            DB.Instance.NewDBParameter("@MultipleServersUseDefaultEncryptionKey", !multipleServers));
    }

    /// <summary>
    /// Converts the old web role table into tsysRoles, tsysRolePermissions and tsysRoleMembers.
    /// Nothing happens unless at least one role has members. Every converted role gets the shared
    /// permission list plus its own extra IDs. Then an "Asset Management 5.x" role is created for
    /// all web users.
    /// </summary>
    private static void Update126(IDbConnection conn)
    {
        var customRoles = new[] { 19, 20, 21, 23, 24, 26, 27, 28, 29, 30, 31, 32, 33, 34, 35, 36, 37, 38, 39, 40, 41, 42, 46, 49 };

        var inheritFromScanningAndConfiguration = new[] { 1, 8 };

        var inheritFromConfigureonly = new[] { 1, 9 };

        var inheritFromDefineUserGroups = new[] { 1, 11 };

        var inheritFromDeployment = new[] { 1, 7 };

        var inheritFromDns = new[] { 1, 15 };

        var inheritFromCreateDocuments = new[] { 1, 12 };

        var inheritFromAddDocuments = new[] { 1, 13 };

        var inheritFromScanServers = new[] { 1, 2, 3, 4, 5 };

        var inheritFromGlobalTabs = new[] { 1, 14, 44 };

        var inheritFromReport = new[] { 1, 10 };

        var inheritFromScanning = new[] { 1, 2, 3, 4, 5, 6 };

        var inheritFromRole16 = new[] { 1, 17 };

        var inheritFromRole17 = new[] { 1, 16 };

        var assetManagementPermissions = new[] { 1, 47 };

        var dt1 = DB.Instance.ExecuteDataTableBreakingNetwork(conn, "SELECT AuthID, AuthMembers, AuthDescription FROM tsysWebRoles");

        var updatePhpSecurity = false;
        foreach (DataRow dataRow in dt1.Rows)
        {
            if (string.IsNullOrWhiteSpace(Utils.FixDbNull<string>(dataRow["AuthMembers"])))
                continue;

            updatePhpSecurity = true;
            break;
        }

        if (!updatePhpSecurity) return;

        // The two unauthenticated pseudo-user names are excluded, so they never become role
        // members.
        var uws = DB.Instance.ExecuteDataTableBreakingNetwork(conn, "SELECT Username FROM tsysWebUsers WHERE username <> '.\\Unauthenticated' AND username <> '..\\Unauthenticated'");

        var wus = new List<string>();
        foreach (DataRow dataRow in uws.Rows)
        {
            var username = Utils.FixDbNull<string>(dataRow["Username"]);
            if (string.IsNullOrWhiteSpace(username))
                continue;

            wus.Add(username);
        }

        foreach (DataRow dataRow in dt1.Rows)
        {
            // A role with an empty member list gets every web user as a member.
            var mems = (Utils.FixDbNull<string>(dataRow["AuthMembers"]) ?? "").Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            if (mems.Length == 0)
                mems = wus.ToArray();

            var authId = Utils.FixDbNullInt(dataRow["AuthID"]);
            var desc = Utils.FixDbNull<string>(dataRow["AuthDescription"]);

            // For example, AuthID 3 inserts the 24 shared IDs plus {1, 9}, which is 26 permission
            // rows. AuthID 1 and any ID without a case are skipped entirely.
            var permissions = new List<int>(customRoles);
            switch (authId)
            {
                case 2:
                    permissions.AddRange(inheritFromScanningAndConfiguration);
                    break;
                case 3:
                    permissions.AddRange(inheritFromConfigureonly);
                    break;
                case 4:
                    permissions.AddRange(inheritFromDefineUserGroups);
                    break;
                case 5:
                    permissions.AddRange(inheritFromDeployment);
                    break;
                case 6:
                    permissions.AddRange(inheritFromDns);
                    break;
                case 7:
                    permissions.AddRange(inheritFromCreateDocuments);
                    break;
                case 8:
                    permissions.AddRange(inheritFromAddDocuments);
                    break;
                case 9:
                    permissions.AddRange(inheritFromScanServers);
                    break;
                case 10:
                    permissions.AddRange(inheritFromGlobalTabs);
                    break;
                case 11:
                    permissions.AddRange(inheritFromReport);
                    break;
                case 12:
                    permissions.AddRange(inheritFromScanning);
                    break;
                case 16:
                    permissions.AddRange(inheritFromRole16);
                    break;
                case 17:
                    permissions.AddRange(inheritFromRole17);
                    break;
                case 1:
                    continue;
                default:
                    continue;
            }

            // Looks the role up by its description and inserts it only when it is missing, so an
            // existing name is reused.
            var roleId = DB.Instance.GetUniqueKeyBreakingNetwork(conn,
                            "SELECT * FROM tsysRoles WHERE Name=@n",
                            "INSERT INTO tsysRoles (Name) VALUES (@n)",
                            DB.Instance.NewDBParameter("@n", desc));

            foreach (var permission in permissions)
                DB.Instance.ExecuteNonQueryBreakingNetwork(conn,
                                          "INSERT INTO tsysRolePermissions (RoleID, PermissionID) VALUES (@RoleID, @PermissionID)",
                                          DB.Instance.NewDBParameter("@RoleID", roleId),
                                          DB.Instance.NewDBParameter("@PermissionID", permission));

            foreach (var mem in mems)
                if (!string.IsNullOrWhiteSpace(mem))
                    DB.Instance.ExecuteNonQueryBreakingNetwork(conn,
                                           "INSERT INTO tsysRoleMembers (RoleID, Member) VALUES (@RoleID, @Member)",
                                           DB.Instance.NewDBParameter("@RoleID", roleId),
                                           DB.Instance.NewDBParameter("@Member", mem.Trim()));
        }

        var roleId2 = DB.Instance.GetUniqueKeyBreakingNetwork(conn,
                        "SELECT * FROM tsysRoles WHERE Name=@n",
                        "INSERT INTO tsysRoles (Name) VALUES (@n)",
                        DB.Instance.NewDBParameter("@n", "Asset Management 5.x"));

        var permissions2 = new List<int>(customRoles);
        permissions2.AddRange(assetManagementPermissions);

        // The role row above is created even when there are no web users; its permissions and
        // members are added only when there are.
        if (wus.Count <= 0) return;

        foreach (var permission in permissions2)
            DB.Instance.ExecuteNonQueryBreakingNetwork(conn,
                                      "INSERT INTO tsysRolePermissions (RoleID, PermissionID) VALUES (@RoleID, @PermissionID)",
                                      DB.Instance.NewDBParameter("@RoleID", roleId2),
                                      DB.Instance.NewDBParameter("@PermissionID", permission));

        foreach (var mem in wus)
        {
            if (string.IsNullOrWhiteSpace(mem))
                continue;

            DB.Instance.ExecuteNonQueryBreakingNetwork(conn,
                                      "INSERT INTO tsysRoleMembers (RoleID, Member) VALUES (@RoleID, @Member)",
                                      DB.Instance.NewDBParameter("@RoleID", roleId2),
                                      DB.Instance.NewDBParameter("@Member", mem.Trim()));

            // Assign user to new role
            DB.Instance.ExecuteNonQueryBreakingNetwork(conn,
                                      "UPDATE htblusers SET Roleid=@Roleid WHERE name=@name",
                                      DB.Instance.NewDBParameter("@Roleid", roleId2),
                                      DB.Instance.NewDBParameter("@name", mem.Trim()));
        }
    }

    /// <summary>
    /// Moves permission IDs within three roles identified by their names; roles with any other name
    /// are untouched.
    /// </summary>
    private static void Update129(IDbConnection conn)
    {
        DB.Instance.ExecuteNonQueryBreakingNetwork(conn, @"UPDATE tsysRolePermissions SET PermissionID = 17 WHERE PermissionID = 12 AND RoleID IN (SELECT RoleID FROM tsysRoles WHERE Name = 'Deployment')");
        DB.Instance.ExecuteNonQueryBreakingNetwork(conn, @"UPDATE tsysRolePermissions SET PermissionID = 13 WHERE PermissionID = 9 AND RoleID IN (SELECT RoleID FROM tsysRoles WHERE Name = 'Add docs')");
        DB.Instance.ExecuteNonQueryBreakingNetwork(conn, @"UPDATE tsysRolePermissions SET PermissionID = 16 WHERE PermissionID = 12 AND RoleID IN (SELECT RoleID FROM tsysRoles WHERE Name = 'GlobalTabs')");
    }

    /// <summary>
    /// Rewrites every knowledge base message through HtmlSanitizer.SanitizeHtml, with one UPDATE
    /// per row, whether or not the text changes.
    /// </summary>
    private static void Update144(IDbConnection conn)
    {
        var dataTable = DB.Instance.ExecuteDataTableBreakingNetwork(conn, "SELECT kbid, message FROM htblknowledgebase");
        foreach (DataRow dr in dataTable.Rows)
        {
            DB.Instance.ExecuteNonQueryBreakingNetwork(conn,
                @"UPDATE htblknowledgebase SET message = @message WHERE kbid = @kbid",
                DB.Instance.NewDBParameter("@message", HtmlSanitizer.SanitizeHtml(dr["message"].ToString())),
                DB.Instance.NewDBParameter("@kbid", dr["kbid"]));
        }
    }

    /// <summary>
    /// Splits each account's aliases on ";", dropping empty entries, and inserts one alias row per
    /// entry with the account's display name.
    /// </summary>
    private static void Update154(IDbConnection conn)
    {
        var dt2 = DB.Instance.ExecuteDataTableBreakingNetwork(conn, "SELECT accountid, aliases, displayname FROM htblemailaccounts");
        foreach (DataRow dr in dt2.Rows)
        {
            var aliases = dr["aliases"].ToString().Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var alias in aliases)
            {
                DB.Instance.ExecuteNonQueryBreakingNetwork(conn,
                    @"INSERT htblemailaccountaliases (accountid, email, displayname) VALUES (@accountid, @email, @displayname)",
                    DB.Instance.NewDBParameter("@accountid", dr["accountid"]),
                    DB.Instance.NewDBParameter("@email", alias),
                    DB.Instance.NewDBParameter("@displayname", dr["displayname"]));
            }
        }
    }

    /// <summary>
    /// Restructures rows for assets of type 18 that have a tblVmwareInfo row whose Version does not
    /// contain "vcenter". It moves their networks and disks to host-level records, marks the info
    /// row as Datacenter and turns the guests into assets. Afterwards it upper-cases guest MAC
    /// addresses. One try block covers everything, so the first error stops all remaining work.
    /// </summary>
    private void Update161(IDbConnection conn)
    {
        try
        {
            var dtVmw = DB.Instance.ExecuteDataTableBreakingNetwork(conn, "SELECT AssetID, lastchanged, lasttried FROM tblAssets WHERE Assettype = 18");
            foreach (DataRow dr in dtVmw.Rows)
            {
                var assetId = Utils.FixDbNullInt(dr["AssetID"]);
                var dtInfo = DB.Instance.ExecuteDataTableBreakingNetwork(conn, "SELECT VmwareID, Version FROM tblVmwareInfo WHERE AssetID = @AssetID", DB.Instance.NewDBParameter("@AssetID", assetId));
                if (dtInfo.Rows.Count == 0)
                    continue;


                var version = Utils.FixDbNull<string>(dtInfo.Rows[0]["Version"]);
                if (!string.IsNullOrWhiteSpace(version) && version.ToLowerInvariant().Contains("vcenter"))
                    continue;
                var vmwareId = Utils.FixDbNullInt(dtInfo.Rows[0]["VmwareID"]);
                // Detaches the networks from the asset and attaches them to the info row's ID as
                // host networks.
                DB.Instance.ExecuteNonQueryBreakingNetwork(conn, "UPDATE tblVmwareNetwork SET AssetId = null, HostID=@HostID, NetworkType=@NetworkType WHERE AssetID=@AssetID", DB.Instance.NewDBParameter("@AssetID", assetId), DB.Instance.NewDBParameter("@NetworkType", NetworkType.VMWareHost), DB.Instance.NewDBParameter("@HostID", vmwareId));
                var drds = DB.Instance.ExecuteDataTableBreakingNetwork(conn, "SELECT DiskID FROM tblVmwareDisk WHERE AssetID = @AssetID", DB.Instance.NewDBParameter("@AssetID", assetId));
                foreach (DataRow drd in drds.Rows)
                {
                    // Creates a new datastore row for each disk, so two disks give two datastores,
                    // and moves the disk onto it.
                    var datastoreId = DB.Instance.ExecuteInsertBreakingNetwork(conn, "INSERT INTO tblVmwareDatastores(HostID, Accessible) VALUES (@HostID, 1)", DB.Instance.NewDBParameter("@HostID", vmwareId));
                    DB.Instance.ExecuteNonQueryBreakingNetwork(conn, "UPDATE tblVmwareDisk SET DatastoreID=@DatastoreID, AssetID=null WHERE DiskID=@DiskID", DB.Instance.NewDBParameter("@DatastoreID", datastoreId), DB.Instance.NewDBParameter("@DiskID", drd["DiskID"]));
                }

                DB.Instance.ExecuteNonQueryBreakingNetwork(conn, "UPDATE tblVmwareInfo SET AssetType=@AssetType WHERE VmwareID=@VmwareID", DB.Instance.NewDBParameter("@AssetType", AssetTypes.Datacenter), DB.Instance.NewDBParameter("@VmwareID", vmwareId));
                // The asset's own lastchanged and lasttried become the seen dates of any new VM
                // assets.
                UpgradeVcenterVm(Utils.FixDbNullDateTime(dr["lastchanged"]), Utils.FixDbNullDateTime(dr["lasttried"]), vmwareId, assetId, conn);
            }

            var dtGuestNetwork = DB.Instance.ExecuteDataTableBreakingNetwork(conn, "SELECT GuestNetworkID, MacAddress FROM tblVmwareGuestNetwork");
            // Returning here is the same as skipping the loop below, because no rows exist to
            // upper-case.
            if (dtGuestNetwork.Rows.Count <= 0)
                return;

            foreach (DataRow dr in dtGuestNetwork.Rows)
            {
                var mac = dr["MacAddress"].ToString();
                if (string.IsNullOrWhiteSpace(mac))
                    continue;

                DB.Instance.ExecuteNonQueryBreakingNetwork(conn, "UPDATE tblVmwareGuestNetwork SET MacAddress=@MacAddress WHERE GuestNetworkID=@GuestNetworkID",
                    DB.Instance.NewDBParameter("@MacAddress", mac.Trim().ToUpperInvariant()),
                    DB.Instance.NewDBParameter("@GuestNetworkID", dr["GuestNetworkID"]));
            }
        }
        catch (Exception ex)
        {
            Logger.Error("Error during upgrade oid vmware data: " + ex.GetInnermostExceptionMessage(), ex);
        }
    }

    /// <summary>
    /// Handles each guest of one asset. A guest with no MAC rows is deleted. A guest whose MAC
    /// matches an existing asset is linked to that asset. Otherwise a new asset is created and
    /// linked. Each guest has its own try block, so one failure is logged and the others continue.
    /// </summary>
    private void UpgradeVcenterVm(DateTime lastchanged, DateTime lasttried, int vmwareId, int assetId, IDbConnection conn)
    {
        var vmGuests = DB.Instance.ExecuteDataTableBreakingNetwork(conn, "SELECT GuestID, Name, lastchanged, Memory FROM tblVmwareGuest WHERE AssetID = @AssetID", DB.Instance.NewDBParameter("@AssetID", assetId));
        if (vmGuests.Rows.Count == 0)
            return;

        using var context = new DatabaseContext(conn);
        var assetRepository = RepositoryBuilder.GetRepository<IAssetRepository>();
        var assetGroupRepository = RepositoryBuilder.GetRepository<IAssetGroupRepository>();
        // Every new asset is added to asset group 0, which is loaded once and saved after each
        // addition.
        var assetGroup = assetGroupRepository.GetAssetGroupById(0, context);
        var assetMacAddressRepository = RepositoryBuilder.GetRepository<IAssetMacAddressRepository>();
        var vmwareGuestManager = new VmwareGuestManager(ServiceStart.ScanConfig, new TsysIPLocationsCache(), assetMacAddressRepository, assetRepository);
        foreach (DataRow vmGuestRow in vmGuests.Rows)
        {
            try
            {
                var virtualMachineMacAddresses = DB.Instance.ExecuteDataTableBreakingNetwork(conn, "SELECT MacAddress FROM tblVmwareGuestNetwork WHERE GuestID = @GuestID", DB.Instance.NewDBParameter("@GuestID", vmGuestRow["GuestID"]));
                var alreadyHandled = false;
                if (virtualMachineMacAddresses.Rows.Count > 0)
                {
                    //to find the asset it is linked with, find all assets with these mac addresses
                    var childMacParameters = CreateMacAddressParameters(virtualMachineMacAddresses);
                    var childAssets = DB.Instance.ExecuteDataTableBreakingNetwork(conn, "SELECT tblAssetMacAddress.AssetID AS AssetID, tblAssets.Assettype AS Assettype FROM tblAssetMacAddress " +
                                                                                                   "INNER JOIN tblAssets ON tblAssetMacAddress.AssetID = tblAssets.AssetID " +
                                                                                                   "WHERE tblAssetMacAddress.Mac IN (" + string.Join(", ", childMacParameters.Select(p => p.ParameterName)) + ")",
                                                                                                   childMacParameters);
                    if (childAssets.Rows.Count > 0)
                    {
                        // Only the first matching asset is used. Its Assettype is read again, and
                        // an empty value falls back to the guest type.
                        var macAssetId = Utils.FixDbNullInt(childAssets.Rows[0]["AssetID"]);
                        var assettype = DB.Instance.ExecuteDataTableBreakingNetwork(conn, "SELECT Assettype FROM tblAssets WHERE AssetID = @AssetID", DB.Instance.NewDBParameter("@AssetID", macAssetId));
                        DB.Instance.ExecuteNonQueryBreakingNetwork(
                            conn, "UPDATE tblVmwareGuest SET AssetID=@AssetID, HostID=@HostID, MacAddress=@MacAddress, AssetType=@AssetType WHERE GuestID=@GuestID",
                            DB.Instance.NewDBParameter("@AssetID", macAssetId), DB.Instance.NewDBParameter("@HostID", vmwareId),
                            DB.Instance.NewDBParameter("@MacAddress", virtualMachineMacAddresses.Rows[0]["MacAddress"].ToString().Trim().ToUpperInvariant()),
                            DB.Instance.NewDBParameter("@AssetType", string.IsNullOrEmpty(assettype.Rows[0]["Assettype"].ToString()) ? AssetTypes.VmwareGuest : assettype.Rows[0]["Assettype"]),
                            DB.Instance.NewDBParameter("@GuestID", vmGuestRow["GuestID"]));
                        alreadyHandled = true;
                    }
                }
                else
                {
                    // dead row, delete
                    alreadyHandled = true;
                    DB.Instance.ExecuteNonQueryBreakingNetwork(conn, "DELETE FROM tblVmwareGuest WHERE GuestID=@GuestID", DB.Instance.NewDBParameter("@GuestID", vmGuestRow["GuestID"]));
                }

                if (alreadyHandled)
                    continue;

                var virtualMachine = new VirtualMachine();

                var networkDevices = new List<VmwareGuestNetwork>();
                if (virtualMachineMacAddresses.Rows.Count > 0)
                {
                    // mac unique detection
                    var uniqueMacParameters = CreateMacAddressParameters(virtualMachineMacAddresses);
                    // MACs that already serve as an existing asset's AssetUnique are left out of
                    // the new asset's network devices.
                    var macIgnores = DB.Instance.ExecuteDataTableBreakingNetwork(conn,
                        "SELECT AssetUnique FROM tblAssets WHERE Mac IN (" + string.Join(", ", uniqueMacParameters.Select(p => p.ParameterName)) + ")",
                        uniqueMacParameters);
                    foreach (DataRow macRow in virtualMachineMacAddresses.Rows)
                    {
                        if (macIgnores.Rows.Count > 0 && macIgnores.AsEnumerable().Any(eac => eac.Field<string>("AssetUnique") == macRow["MacAddress"]?.ToString()))
                            continue;

                        var mac = Utils.FixDbNull<string>(macRow["MacAddress"]);
                        if (string.IsNullOrWhiteSpace(mac))
                            continue;

                        networkDevices.Add(new VmwareGuestNetwork
                        {
                            Mac = mac.ToUpperInvariant()
                        });
                        // When several MACs are accepted, the last one ends up as the machine's
                        // MAC.
                        virtualMachine.MacAddress = mac.ToUpperInvariant();
                    }
                    virtualMachine.NetworkDevices = networkDevices;
                }

                var asset = MakeNewVmAsset(vmGuestRow, assetGroup, lastchanged, lasttried, virtualMachine);
                virtualMachine.Asset = asset;
                vmwareGuestManager.UpdateVmMacAddresses(virtualMachine, context);
                assetGroupRepository.UpdateAndSave(assetGroup, context);
                //prevent next lines from stuffing the id of an existing asset into the new asset
                var newAssetId = assetRepository.AddOrUpdateAndSave(asset, context).Id;
                // Links the guest row to the new asset's ID and stores the asset's MAC, or an
                // empty string when it has none.
                DB.Instance.ExecuteNonQuery(
                    conn,
                    "UPDATE tblVmwareGuest SET AssetID=@AssetID, HostID=@HostID, MacAddress=@MacAddress, AssetType=@AssetType WHERE GuestID=@GuestID",
                    DB.Instance.NewDBParameter("@AssetID", newAssetId),
                    DB.Instance.NewDBParameter("@HostID", vmwareId),
                    DB.Instance.NewDBParameter("@MacAddress", asset.Mac ?? string.Empty),
                    DB.Instance.NewDBParameter("@AssetType", AssetTypes.VmwareGuest),
                    DB.Instance.NewDBParameter("@GuestID", vmGuestRow["GuestID"])
                );
            }
            catch (Exception ex)
            {
                Logger.Info("Upgrade - VM: " + ex.Message + " " + ex.StackTrace);
            }
        }
    }

    private static IDbDataParameter[] CreateMacAddressParameters(DataTable macAddresses)
    {
        return macAddresses.AsEnumerable()
            .Select((row, index) => DB.Instance.NewDBParameter("@Mac" + index, row.Field<string>("MacAddress") ?? string.Empty))
            .ToArray();
    }

    /// <summary>
    /// Builds a guest asset and adds it to assetGroup.Assets as a side effect. Firstseen and
    /// Lastseen both take the host's lastchanged value. AssetUnique is the upper-cased MAC, or
    /// "upgrade" plus a new GUID when there is no MAC, so every asset gets a distinct key.
    /// </summary>
    private static Asset MakeNewVmAsset(DataRow vmGuestRow, AssetGroup assetGroup, DateTime lastchanged, DateTime lasttried, VirtualMachine virtualMachine)
    {
        var asset = new Asset
        {
            Assettype = AssetTypes.VmwareGuest,
            AssetTypeLock = false,
            Scanserver = ServiceStart.ScanConfig.ThisServer,
            ServiceVersion = ServiceStart.ScanConfig.ServiceVersion,
            Lastseen = lastchanged,
            Firstseen = lastchanged,
            Lasttried = lasttried,
            AssetName = Utils.FixDbNull<string>(vmGuestRow["Name"]),
            AssetCustom = new List<AssetCustom> { new() },
            ManualMAC = false,
            Mac = virtualMachine.GetMacAddress,
            LastChanged = Utils.FixDbNullDateTime(vmGuestRow["lastchanged"]),
            LocationID = -1,
            Memory = Utils.FixDbNull<decimal>(vmGuestRow["Memory"]),
            AssetUnique = !string.IsNullOrWhiteSpace(virtualMachine.GetMacAddress) ? virtualMachine.GetMacAddress.ToUpperInvariant() : $"upgrade{Guid.NewGuid()}",
        };
        assetGroup.Assets.Add(asset);

        return asset;
    }

    /// <summary>
    /// Returns the announcement records for one script number, and an empty list for numbers
    /// without a case. The IDs are fixed, so each record is tied to its script number.
    /// </summary>
    private List<NewFeature> CreateNewFeatures(int schemaVersion, IDbConnection connection)
    {
        var features = new List<NewFeature>();

        switch (schemaVersion)
        {
            case 231:
                features.Add(new NewFeature
                {
                    Id = 1,
                    Name = "Silent Ralvorix install",
                    Icon = "Silent-Install-Icon.png",
                    Link = "https://www.vendor.example/knowledgebase/silent-install/",
                    Version = "8.0",
                    IsGated = false,
                });
                features.Add(new NewFeature
                {
                    Id = 2,
                    Name = "MIB Browser",
                    Icon = "MIB-Browser-Icon.png",
                    Link = "https://www.vendor.example/knowledgebase/mib-browser/",
                    Version = "8.0",
                    IsGated = true,
                });
                features.Add(new NewFeature
                {
                    Id = 3,
                    Name = "Asset Radar",
                    Icon = "Asset-Radar-Icon.png",
                    Link = "https://www.vendor.example/knowledgebase/asset-radar/",
                    Version = "8.0",
                    IsGated = true,
                });
                break;
            case 290:
                features.Add(new NewFeature
                {
                    Id = 4,
                    Name = "Credential-free Device Recognition",
                    Icon = "Asset-Recognition-Icon.png",
                    Link = "https://www.vendor.example/knowledgebase/credential-free-device-recognition/",
                    Version = "8.2",
                    IsGated = true,
                    PermissionId = (int)PrineMex.Domain.Enums.SystemPermission.Scanning,
                });
                break;
            case 300:
                features.Add(new NewFeature
                {
                    Id = 5,
                    Name = "Microsoft Cloud Service",
                    Icon = "MicrosoftCloudService32.png",
                    Link = "https://www.vendor.example/knowledgebase/creating-microsoft-cloud-services-application/",
                    Version = "8.3",
                    IsGated = true,
                });
                break;
            case 530:
                features.Add(new NewFeature()
                {
                    Id = 11,
                    Icon = "aws48.png",
                    Name = "Support for multiple AWS account in the same region",
                    Link = "https://www.vendor.example/knowledgebase/how-to-scan-an-aws-cloud-environment/",
                    PermissionId = (int)PrineMex.Domain.Enums.SystemPermission.SuperAdministration,
                    IsGated = false,
                    Version = "10.0.0"
                });

                features.Add(new NewFeature()
                {
                    Id = 12,
                    Icon = "Info.png",
                    Name = "Windows certificates scanning",
                    Link = "https://www.vendor.example/knowledgebase/windows-computer-certificates/",
                    PermissionId = (int)PrineMex.Domain.Enums.SystemPermission.SuperAdministration,
                    IsGated = false,
                    Version = "10.0.0"
                });

                features.Add(new NewFeature()
                {
                    Id = 13,
                    Icon = "Info.png",
                    Name = "Microsoft Store Apps scanning",
                    Link = "https://www.vendor.example/knowledgebase/microsoft-store-apps/",
                    PermissionId = (int)PrineMex.Domain.Enums.SystemPermission.SuperAdministration,
                    IsGated = false,
                    Version = "10.0.0"
                });

                features.Add(new NewFeature()
                {
                    Id = 14,
                    Icon = "services.png",
                    Name = "Windows drivers scanning",
                    Link = "https://www.youtube.com/watch?v=KXZUEx_7GTo",
                    PermissionId = (int)PrineMex.Domain.Enums.SystemPermission.SuperAdministration,
                    IsGated = false,
                    Version = "10.0.0"
                });

                features.Add(new NewFeature()
                {
                    Id = 15,
                    Icon = "linux48.png",
                    Name = "Improved Linux scanning: custom file and directory scanning, users and groups, extra software",
                    Link = "https://www.vendor.example/knowledgebase/how-to-scan-linux-computers/",
                    PermissionId = (int)PrineMex.Domain.Enums.SystemPermission.SuperAdministration,
                    IsGated = false,
                    Version = "10.0.0"
                });

                features.Add(new NewFeature()
                {
                    Id = 16,
                    Icon = "domain.gif",
                    Name = "LDAPS support for Active Directory scanning",
                    Link = "https://www.vendor.example/knowledgebase/ldaps/",
                    PermissionId = (int)PrineMex.Domain.Enums.SystemPermission.SuperAdministration,
                    IsGated = false,
                    Version = "10.0.0"
                });

                features.Add(new NewFeature()
                {
                    Id = 17,
                    Icon = "azureAd16.png",
                    Name = "Azure Active Directory(AAD) users and groups scanning",
                    Link = "https://www.vendor.example/knowledgebase/azure-active-directory/",
                    PermissionId = (int)PrineMex.Domain.Enums.SystemPermission.SuperAdministration,
                    IsGated = false,
                    Version = "10.0.0"
                });

                features.Add(new NewFeature()
                {
                    Id = 18,
                    Icon = "Info.png",
                    Name = "Extended monitor data",
                    Link = "https://content.vendor.example/EDSVideo",
                    PermissionId = (int)PrineMex.Domain.Enums.SystemPermission.SuperAdministration,
                    IsGated = false,
                    Version = "10.0.0"
                });

                features.Add(new NewFeature()
                {
                    Id = 19,
                    Icon = "Info.png",
                    Name = "Windows rename detection without MAC address",
                    Link = "https://www.vendor.example/knowledgebase/windows-rename-detection/",
                    PermissionId = (int)PrineMex.Domain.Enums.SystemPermission.SuperAdministration,
                    IsGated = false,
                    Version = "10.0.0"
                });
                break;
            case 550:
                features.Add(new NewFeature()
                {
                    Id = 20,
                    Icon = "Info.png",
                    Name = "Welcome to the new menu layout",
                    Link = "https://www.vendor.example/knowledgebase/old-new-ui/",
                    MenuLink = "configuration/WebUsers/",
                    PermissionId = (int)PrineMex.Domain.Enums.SystemPermission.SuperAdministration,
                    IsGated = false,
                    Version = "10.2.0"
                });

                // Record 21 is added only when this database query finds Windows agent assets; it
                // uses its own context on the shared connection.
                using (var context = new DatabaseContext(connection))
                {
                    if (_assetRepository.DoAnyLsAgentWindowsAssetsExist(context))
                    {
                        features.Add(new NewFeature()
                        {
                            Id = 21,
                            Icon = "LsAgent-Icon-32x32.png",
                            Name = "Control auto-update for Windows LsAgent assets",
                            Description = "Auto-update for Windows LsAgent assets can now be configured per group. Click the button below to configure their auto-update behavior.",
                            Link = string.Empty,
                            MenuLink = "Scanning/Echo/",
                            PermissionId = (int)PrineMex.Domain.Enums.SystemPermission.GroupMemberOnly,
                            IsGated = false,
                            Version = "10.2.0"
                        });
                    }
                }
                break;
            case 750:
                features.Add(new NewFeature()
                {
                    Id = 22,
                    Icon = "activedirectory.png",
                    Name = "Active Directory Local Administrative Password Solution (LAPS)",
                    Description = "Configure your AD LAPS credential.",
                    Link = "https://community.vendor.example/t5/scanning-your-network/scan-a-windows-computer-with-laps/ta-p/66295",
                    MenuLink = "Scanning/Credentials/",
                    PermissionId = (int)PrineMex.Domain.Enums.SystemPermission.Configuration,
                    IsGated = false,
                    Version = "10.4.0"
                });
                break;
        }
        return features;
    }

    /// <summary>
    /// Saves each record through a single context. While the connection is not open, it logs,
    /// sleeps five minutes and retries, with no limit on attempts. On an error while the connection
    /// is open, it logs once and stops.
    /// </summary>
    private static void CreateNewFeatures(List<NewFeature> features, IDbConnection connection)
    {
        var result = false;
        do
        {
            try
            {
                var newFeatureRepository = RepositoryBuilder.GetRepository<INewFeatureRepository>();
                using var context = new DatabaseContext(connection);
                foreach (var newFeature in features)
                {
                    newFeatureRepository.AddAndSave(newFeature, context);
                }
                result = true;
            }
            catch (Exception ex)
            {
                if (connection.State == ConnectionState.Open)
                {
                    Logger.Error(ex.GetInnermostExceptionMessage("Exception during creation of new features"), ex);
                    result = true;
                }
                else
                {
                    Logger.Error("Could not connect to the database, retrying in 5 minutes.", ex);
                    Thread.Sleep((int)TimeSpan.FromMinutes(5).TotalMilliseconds);
                }
            }
        } while (result == false);
    }

    /// <summary>
    /// Iframe controls whose URL points to the vendor's site are removed.
    /// Iframe controls that have the vendor's site as one of their URLs get that URL removed and keep the others.
    /// </summary>
    /// <param name="connection">The connection.</param>
    private void UpdateIFrameControlStateXml(IDbConnection connection)
    {
        // Loads the iframe controls, keeps those whose State mentions the vendor site, and sorts
        // each into delete or update. The changes are applied through a second context, because
        // the first one is disposed after loading.
        var webTabControlRepository = RepositoryBuilder.GetRepository<IWebTabControlRepository>();

        List<WebTabControl> iFrameControls;
        using (var context = new DatabaseContext(connection))
        {
            iFrameControls = webTabControlRepository.GetIFrameControls(context);
        }

        if (iFrameControls.IsNullOrEmpty()) return;

        iFrameControls = iFrameControls.Where(n => n.State.CaseInsensitiveContains("vendor.example")).ToList();
        if (iFrameControls.IsNullOrEmpty()) return;

        // Holds both work lists, under the keys "delete" and "update", which
        // PopulateFixRelatedToKbArticlesDictionary fills.
        var toDelete = new Dictionary<string, List<WebTabControl>>
        {
            {"delete", new List<WebTabControl>()},
            {"update", new List<WebTabControl>()}
        };

        foreach (var iFrameControl in iFrameControls)
        {
            PopulateFixRelatedToKbArticlesDictionary(toDelete, iFrameControl);
        }

        using var context2 = new DatabaseContext(connection);
        foreach (var tc in toDelete["delete"])
        {
            webTabControlRepository.RemoveIFrameControlById(tc.Id, context2);
        }

        foreach (var tc in toDelete["update"])
        {
            webTabControlRepository.UpdateIFrameControl(tc, context2);
        }
    }

    /// <summary>
    /// Replaces any URL pointing to the vendor's site with an empty string.
    /// This removes any such link and keeps the other non-empty URLs in the XML of the State property.
    /// </summary>
    /// <param name="toDelete">The dictionary containing 2 lists, lists will have the same definition.</param>
    /// <param name="webTabControl">The IFrame WebTabControl whose State XML is checked.</param>
    private void PopulateFixRelatedToKbArticlesDictionary(IReadOnlyDictionary<string, List<WebTabControl>> toDelete, WebTabControl webTabControl)
    {
        // A control is left unchanged unless its State XML has all five children: url, height,
        // title, daily and urls.
        if (webTabControl.StateAsXElement == null) return;

        var xElement = webTabControl.StateAsXElement;

        var url = xElement.Element("url")?.Value;
        var height = xElement.Element("height")?.Value;
        var title = xElement.Element("title")?.Value;
        var daily = xElement.Element("daily")?.Value;
        var urls = xElement.Element("urls")?.Value.Split(';');

        if (url == null || height == null || title == null || daily == null || urls == null) return;

        // Blanks the vendor entries in the urls array in place, so updatedUrls refers to the same
        // changed array.
        RemoveTextRelatedToKbArticle(urls);
        var updatedUrls = urls;

        // The replacement object copies only the identity and position fields. State is set only
        // on the update paths; deletion uses Id alone.
        var webTabControlForUpdate = new WebTabControl()
        {
            Id = webTabControl.Id,
            TabId = webTabControl.TabId,
            ControlId = webTabControl.ControlId,
            RowId = webTabControl.RowId,
            ColumnId = webTabControl.ColumnId
        };

        // When the main url is kept, only the list changes. For example, urls "a;<vendor>;b"
        // becomes "a;;b"; the blank entry keeps its position.
        if (!url.CaseInsensitiveContains("vendor.example"))
        {
            webTabControlForUpdate.State = GenerateXElement(url, height, title, daily, string.Join(";", updatedUrls)).ToString();
            toDelete["update"].Add(webTabControlForUpdate);
        }
        else
        {
            //Mark full control for deletion when all URLs are empty
            //Mark full control for deletion when only the URL is present
            if (updatedUrls.All(string.IsNullOrWhiteSpace) ||
               (updatedUrls.Count(u => !string.IsNullOrEmpty(u)) == 1 &&
                updatedUrls.ContainsSubstring("vendor.example")))
            {
                toDelete["delete"].Add(webTabControlForUpdate);
            }
            else //Mark control to update state with URL taken out
            {
                var updatedUrl = string.Empty;
                for (var i = 0; i < updatedUrls.Length; i++)
                {
                    if (updatedUrls[i].IsNullOrEmpty()) continue;

                    updatedUrl = updatedUrls[i];
                    updatedUrls[i] = string.Empty;
                    break;
                }

                webTabControlForUpdate.State = GenerateXElement(updatedUrl, height, title, daily, string.Join(";", updatedUrls)).ToString();
                toDelete["update"].Add(webTabControlForUpdate);
            }
        }
    }

    /// <summary>
    /// Replaces any URLs pointing to the vendor's site with an empty string
    /// </summary>
    private void RemoveTextRelatedToKbArticle(string[] urlsToCheck)
    {
        if (urlsToCheck.IsNullOrEmpty()) return;

        for (var i = 0; i < urlsToCheck.Length; i++)
        {
            if (urlsToCheck[i].CaseInsensitiveContains("vendor.example"))
            {
                urlsToCheck[i] = string.Empty;
            }
        }
    }

    /// <summary>
    /// Writes the same child names that PopulateFixRelatedToKbArticlesDictionary reads, so a
    /// rewritten State can be read back.
    /// </summary>
    private static XElement GenerateXElement(string url, string height, string title, string daily, string urls)
    {
        return new XElement("state",
                            new XElement("url", url),
                            new XElement("height", height),
                            new XElement("title", title),
                            new XElement("daily", daily),
                            new XElement("urls", urls));
    }

    /// <summary>Executes the gated development scripts whose feature toggle is enabled and that have not run yet.</summary>
    public void RunDevelopmentScripts(IDbConnection conn)
    {
        // With no enabled toggles, the folder is not read at all.
        var newfeatures = FeatureTogglesProvider.GetAllEnabledFeatureToggles();
        if (newfeatures.Count == 0)
            return;

        var baseDir = new DirectoryInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", "scripts", "Gated-Migrations"));
        if (!baseDir.Exists)
        {
            Logger.DBG($"Path to the 'Gated-Migrations' folder doesn't exist ({baseDir.FullName}).");
            return;
        }

        var gatedMigrationRepository = DiContainer.GetInstance<IGatedMigrationRepository>();
        var gatedMigrations = new List<GatedMigration>();
        // The recorded migrations are read with a short-lived context that is disposed before any
        // script runs.
        var context = new DatabaseContext(conn);
        try
        {
            var gatedMigrationsFromDatabase = gatedMigrationRepository.GetAll(context)?.ToList();
            if (!gatedMigrationsFromDatabase.IsNullOrEmpty())
            {
                gatedMigrations.AddRange(gatedMigrationsFromDatabase);
            }
        }
        finally
        {
            context.Dispose();
        }

        foreach (var script in GetListOfDevelopmentScriptsToExecute(baseDir, newfeatures, gatedMigrations))
        {
            var scriptName = script.GetName();
            try
            {
                ExecuteScript(script.GetContent(), scriptName, conn);
                Logger.Info($"Executed the development script with file name '{scriptName}'.");

                using var context2 = new DatabaseContext(conn);
                // Stores the file name without its ".sql" extension (four characters), which is
                // the form GetListOfDevelopmentScriptsToExecute compares against. A script that
                // throws is not recorded, so it is tried again on the next run.
                gatedMigrationRepository.AddAndSave(new GatedMigration { FeatureToggle = scriptName.Substring(0, scriptName.Length - 4) }, context2);
                Logger.Info($"Added the feature toggle to tsysGatedMigrations.");
            }
            catch (Exception ex)
            {
                Logger.Error(ex.GetInnermostExceptionMessage($"Error executing a development script: {scriptName}."), ex);
            }
        }
    }

    /// <summary>
    /// Process the Gated files and returns the ones that can be executed
    /// because the FeatureToggle is activated and because the file has not been executed before.
    /// </summary>
    /// <param name="baseDir">The folder containing the files.</param>
    /// <param name="newfeatures">The enabled feature toggles.</param>
    /// <param name="gatedMigrates">The gated migrations that were already executed.</param>
    /// <returns>A list containing the content of the files to be executed.</returns>
    private static IEnumerable<ScriptEntry> GetListOfDevelopmentScriptsToExecute(DirectoryInfo baseDir, IReadOnlyCollection<FeatureToggle> newfeatures, IReadOnlyCollection<GatedMigration> gatedMigrates)
    {
        var files = new List<ScriptEntry>();

        string fileName;
        foreach (var file in baseDir.GetFiles("*.sql"))
        {
            fileName = file.Name;
            var scriptName = fileName.Substring(0, fileName.Length - 4);
            try
            {
                if (!newfeatures.Any(e => e.Key.CaseInsensitiveEquals(scriptName))) continue;
                if (gatedMigrates.Any(e => e.FeatureToggle.CaseInsensitiveEquals(scriptName))) continue;

                //If the feature toggle is activated, but the file has not been executed, execute.
                Logger.Info($"Adding {fileName} to the non-executed development scripts.");
                using var reader = file.OpenText();

                files.Add(new ScriptEntry(fileName, reader.ReadToEnd()));
            }
            catch (Exception ex)
            {
                Logger.Error(ex.GetInnermostExceptionMessage($"Error executing development script: {fileName}."), ex);
                return files;
            }
        }

        return files;
    }

    /// <summary>
    /// Turns the comma-separated WebsiteAccess setting into one trimmed group row per entry, each
    /// with access enabled and stamped with the database date. An empty setting adds nothing.
    /// </summary>
    private void MoveWindowsAccessGroupsToTable(IDbConnection conn)
    {
        using var context = DbContextFactory.Create(conn);
        var websiteAccess = _systemConfigRepository.GetConfig(context).WebsiteAccess;

        if (string.IsNullOrEmpty(websiteAccess)) return;

        var websiteAccessGroups = websiteAccess.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);

        var dateTimeNowUtc = DB.Instance.GetDBDate();

        var adGroups = new List<WebsiteAdGroup>();
        foreach (var ag in websiteAccessGroups)
        {
            adGroups.Add(new WebsiteAdGroup
            {
                GroupName = ag.Trim(),
                UacIssues = false,
                WebsiteAccess = true,
                FoundDuringLastScan = false,
                LastChanged = dateTimeNowUtc
            });
        }

        _websiteAdGroupRepository.AddOrUpdateAndSave(adGroups, context);
    }

    /// <summary>
    /// Pairs a resource or file name with its content. ExecuteScript calls ToString() on the
    /// content and skips content that is null.
    /// </summary>
    public struct ScriptEntry
    {
        private readonly string _name;
        private readonly object _content;

        public ScriptEntry(string name, object content)
        {
            _name = name;
            _content = content;
        }

        public string GetName() => _name;

        public object GetContent() => _content;
    }

    /// <summary>
    /// Runs only for existing installs. It returns without changes for freeware, for expired
    /// licenses, when the expired-automation bit is already set, for validated licenses, or when
    /// the order reference matches a known hash. Otherwise it sets that bit, shifts the licensing
    /// cache item by 7, and schedules a login popup.
    /// </summary>
    private void ValidateLicense(IDbConnection connection, bool isNewInstall)
    {
        if (isNewInstall) return;

        try
        {
            using var context = DbContextFactory.Create(connection);
            var installStatus = _systemConfigRepository.GetConfig(context).InstallStatus;
            // Builds a fresh license cache before refreshing it, so the checks below read state
            // loaded from this connection.
            ScanConfig.LicenseCache = ScanConfig.BuildLicenseCache();
            ScanConfig.LicenseCache.RefreshLicense(new DateTime(), connection, (int)installStatus, LicenseHashes.GetKnownHashes());
            var license = ScanConfig.LicenseCache.License;
            if (license.Type == LicenseType.Freeware)
                return;
            if (license.Status == LicenseStatus.Expired)
                return;
            // A bitwise test, so other status bits do not matter. The bit set at 1656 makes later
            // starts return here, so the popup is created once.
            if (((int)installStatus & (int)InstallStatus.LicenseExpiredAutomation) == (int)InstallStatus.LicenseExpiredAutomation)
                return;
            if (license.Validated)
                return;
            if (Hash.LicenseHashMatch(LicenseHashes.GetKnownHashes(), ScanConfig.LicenseCache.License.OrderReference))
                return;

            _systemUpdateRepository.UpdateCacheItemsWithOffset(context, 7, SystemUpdate.Licensing);
            _systemConfigRepository.SetInstallStatus(installStatus | InstallStatus.LicenseExpiredAutomation, context);

            var utcNow = _dateTimeService.GetUtcDateTime();
            // The popup is scheduled to show 7 days after the current UTC time from the injected
            // date service.
            var loginPopup = new LoginPopup()
            {
                Title = "License validation",
                Description = "Your Ralvorix license key could not be validated. Please <a href=\"https://www.vendor.example/license-update-required/\">contact our Sales Team</a>. Ralvorix will revert back to freeware mode in 10 days.",
                PermissionId = PrineMex.Domain.Enums.SystemPermission.SuperAdministration,
                Type = LoginPopupType.Custom,
                WhenToShowUtc = utcNow.AddDays(7),
                LastChangedUtc = utcNow
            };
            _loginPopupRepository.AddAndSave(loginPopup, context);
        }
        catch (Exception ex)
        {
            Logger.Error("Error validating license.", ex);
        }
    }
}
