/*
 * Holds the scan service's shared configuration: dozens of database-backed caches, runtime
 * settings, deployment queues and lookup tables that the rest of the service reads from one
 * instance. The constructor validates its dependencies, rewrites the connection string's
 * application name and builds the caches, most of which receive this object back. At startup
 * InitDatabase repairs and seeds configuration tables, and InitCredentialEncryption picks the
 * encryption key and re-encodes stored secrets. After that, Refresh reads the single tsysupdate
 * row and hands each column's timestamp to the matching cache's Update, while exclusion checks,
 * translations and event alert definitions read the cached data between refreshes.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using Ralvorix.EF.Toolkit;
using Ralvorix.FeatureToggles;
using Ralvorix.Scanning;
using PrineMex.BL;
using PrineMex.BL.Credentials;
using PrineMex.BL.DatabaseCache;
using PrineMex.BL.Deployment;
using PrineMex.BL.Licenses;
using PrineMex.DL;
using PrineMex.DL.Infrastructure;
using PrineMex.Domain;
using PrineMex.Domain.AzureAd;
using PrineMex.Domain.Deployment;
using PrineMex.Domain.Enums;
using PrineMex.Domain.ExtendedDisplay;
using PrineMex.Domain.PerformanceCounters;
using PrineMex.Domain.ResourceApi;
using PrineMex.Domain.Scanning;
using PrineMex.Domain.ScanningTargets;
using PrineMex.IBL.DatabaseCache;
using PrineMex.IBL.Deployment;
using PrineMex.IBL.Echo;
using PrineMex.IBL.Helpdesk;
using PrineMex.IBL.Privacy;
using PrineMex.IDL;
using PrineMex.IDL.ActiveDirectory;
using PrineMex.IDL.AzureAd;
using PrineMex.IDL.PerformanceCounters;
using PrineMex.IDL.ScanningTargets;
using PrineMex.Logging;
using PrineMex.Utilities;
using PrineMex.Utilities.BaseClasses;
using PrineMex.Utilities.Caching;
using PrineMex.Utilities.Collections;
using PrineMex.Utilities.Credentials;
using PrineMex.Utilities.Data;
using PrineMex.Utilities.Encryption;
using PrineMex.Utilities.Exceptions;
using PrineMex.Utilities.IpAddresses;
using PrineMex.Utilities.IpScanning;
using PrineMex.Utilities.License;
using PrineMex.Utilities.License.Permissions;
using PrineMex.Utilities.Sql;
using PrineMex.Utilities.Strings;
using PrineMex.Utilities.Zipping;
using Microsoft.Win32;

namespace PrineMex.Config
{
    /// <summary>
    /// Fields with initializers exist before the constructor body runs, but most caches are built
    /// inside the constructor with this passed in. Members assigned after them
    /// (systemPackageManager, packageStepConditionManager, CloudEncryptionCache) are still unset
    /// while those cache constructors run, so a cache that reads them during its own construction
    /// sees null.
    /// </summary>
    public class ScanConfiguration : IScanConfig, IDataTranslator
    {
        #region TSYS config tables

        /// <summary>
        ///     TblAssetGroupsCache cache object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly TblAssetGroupsCache tblAssetGroups = new TblAssetGroupsCache();

        /// <summary>
        ///     TsysAdsiScheduleCache cache object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly TsysAdsiScheduleCache tsysAdsiSchedule;

        /// <summary>
        ///     TsysAsDomainsCache cache object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly TsysAsDomainsCache tsysAsDomainsCache;

        /// <summary>
        ///     TsysAsOUCache cache object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly TsysAsOUCache tsysAsOU;

        /// <summary>
        /// TsysAsServersCache cache object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ITsysASServersCache tsysAsServersCache;

        /// <summary>
        ///     TsysAssetGroupScanCache cache object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly TsysAssetGroupScanCache tsysAssetGroupScan;

        /// <summary>
        /// TsysAssetTypeExcludeCache cache object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ITsysAssetTypeExcludeCache tsysAssetTypeExclude;

        /// <summary>
        ///     TsysAsSitesCache cache object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly TsysAsSitesCache tsysAsSites;

        /// <summary>
        ///     TsysAsWorkgroupsCache cache object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly TsysAsWorkgroupsCache tsysAsWorkgroups;

        /// <summary>
        ///     TsysConfigCache cache object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly TsysConfigCache tsysConfig = new TsysConfigCache();

        /// <summary>
        ///     TsysCredentialsCache cache object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly TsysCredentialsCache tsysCredentials;

        /// <summary>
        ///     TsysDomainControllersCache cache object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly TsysDomainControllersCache tsysDomainControllers;

        /// <summary>
        ///     TsysDomainCredentialsCache cache object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly TsysDomainCredentialsCache tsysDomainCredentials = new TsysDomainCredentialsCache();

        /// <summary>
        /// TsysDomainExcludeCache cache object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ITsysDomainExcludeCache tsysDomainExclude;

        /// <summary>
        /// TsysDoNotScanCache cache object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ITsysDoNotScanCache tsysDoNotScan;

        /// <summary>
        ///     TsysEventAlertsCache cache object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly TsysEventAlertsCache tsysEventAlerts = new TsysEventAlertsCache();

        /// <summary>
        ///     TsysEventfilterCache cache object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly TsysEventfilterCache tsysEventfilter = new TsysEventfilterCache();

        /// <summary>
        ///     TsysEventIgnoreCache cache object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly TsysEventIgnoreCache tsysEventIgnore = new TsysEventIgnoreCache();

        /// <summary>
        ///     TsysFilesCache cache object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly TsysFilesCache tsysFiles = new TsysFilesCache();

        /// <summary>
        ///     TsysIPExclude cache object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ITsysIPExcludeCache tsysIPExclude;

        /// <summary>
        ///     TsysIPLocations cache object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly TsysIPLocationsCache tsysIPLocations = new TsysIPLocationsCache();

        /// <summary>
        ///     TsysIPRangeCredentialsCache cache object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly TsysIPRangeCredentialsCache tsysIPRangeCredentials = new TsysIPRangeCredentialsCache();

        /// <summary>
        ///     TsysIPScanRangesCache cache object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly TsysIPScanRangesCache tsysIpScanRanges;

        /// <summary>
        ///     TsysLogScheduleCache cache object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly TsysLogScheduleCache tsysLogSchedule;

        /// <summary>
        ///     TsysMacBlacklistCache cache object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly TsysMacBlacklistCache tsysMacBlacklist = new TsysMacBlacklistCache();

        /// <summary>
        ///     The mac address black list filter cache object
        ///     This cache object contains the pre compiled regex of the TsysMacBlacklistCache
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IMacAddressBlackListFilter macAddressBlackListFilter =
            new MacAddressBlackListFilter(new FileLogger(LogSection.TSysCaching), new TsysMacBlacklistCache());

        /// <summary>
        ///     TsysMailConfigCache cache object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly TsysMailConfigCache tsysMailConfig;

        /// <summary>
        ///     HtblEmailAccountsCache cache object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly HtblEmailAccountsCache htblEmailAccounts;

        /// <summary>
        ///     HtblEmailFiltersCache cache object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly HtblEmailFiltersCache htblEmailFilters = new HtblEmailFiltersCache();

        /// <summary>
        ///     TsysUserScheduleCache cache object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly TsysUserScheduleCache tsysUserSchedule;

        /// <summary>
        ///     HtblEmailTemplateCache cache object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly HtblEmailTemplateCache htblEmailTemplates = new HtblEmailTemplateCache();

        /// <summary>
        ///      HtblAgentOptionsCache cache object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly HtblAgentOptionsCache htblAgentOptions = new HtblAgentOptionsCache();

        /// <summary>
        ///     TsysManufacturerTranslationCache cache object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly TsysManufacturerTranslationCache tsysManufacturerTranslation =
            new TsysManufacturerTranslationCache();

        /// <summary>
        ///     TsysModelTranslationCache cache object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly TsysModelTranslationCache tsysModelTranslation = new TsysModelTranslationCache();

        /// <summary>
        ///     TsysOidLookupCache cache object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly TsysOidLookupCache tsysOidLookup = new TsysOidLookupCache();

        /// <summary>
        ///     TsysRegistryCache cache object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly TsysRegistryCache tsysRegistry = new TsysRegistryCache();

        /// <summary>
        ///     TsysSerialsCache cache object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly TsysSerialsCache tsysSerials = new TsysSerialsCache();

        /// <summary>
        ///     TsysSerialTranslationCache cache object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly TsysSerialTranslationCache tsysSerialTranslation = new TsysSerialTranslationCache();

        /// <summary>
        /// TsysSystemSkuTranslationCache cache object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly TsysSystemSkuTranslationCache tsysSystemSkuTranslation = new TsysSystemSkuTranslationCache();

        /// <summary>
        ///     TsysUniqueIPCredentialsCache cache object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly TsysUniqueIPCredentialsCache tsysUniqueIpCredentials = new TsysUniqueIPCredentialsCache();

        /// <summary>
        ///     TsysUniqueWindowsCredentialsCache cache object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly TsysUniqueWindowsCredentialsCache tsysUniqueWindowsCredentials =
            new TsysUniqueWindowsCredentialsCache();

        /// <summary>
        ///     TsysWaitTimeCache cache object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly TsysWaitTimeCache tsysWaitTime = new TsysWaitTimeCache();

        /// <summary>
        /// HtblFooterAttachmentsCache cache object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly HtblFooterAttachmentsCache htblFooterAttachements = new HtblFooterAttachmentsCache();

        /// <summary>
        /// TsysO365ScanningTargetCredentialCache cache object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly TsysO365ScanningTargetCredentialCache tsysO365ScanningTargetCredentials =
            new TsysO365ScanningTargetCredentialCache();

        /// <summary>
        /// TsysO365V2ScanningTargetCredentialCache cache object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly TsysO365V2ScanningTargetCredentialCache tsysO365V2ScanningTargetCredentials =
            new TsysO365V2ScanningTargetCredentialCache();

        /// <summary>
        /// Office365ScanningTargetCache cache object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Office365ScanningTargetCache office365ScanningTargetCache;

        /// <summary>
        /// Office365V2ScanningTargetCache cache object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Office365V2ScanningTargetCache office365V2ScanningTargetCache;

        /// <summary>
        /// AwsScanningTargetCache cache object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly AwsScanningRegionCache awsScanningRegions;

        /// <summary>
        /// TsysAwsScanningRegionCredentialCache cache object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly TsysAwsScanningRegionCredentialCache tsysAwsScanningRegionCredentials =
            new TsysAwsScanningRegionCredentialCache();

        /// <summary>
        /// Azure Scanning Target Cache
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly IScanningTargetCache<AzureScanningTarget> azureScanningTargetCache;

        /// <summary>
        /// Sccm scanning target cache
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly IScanningTargetCache<SccmScanningTarget> sccmScanningTargetCache;

        /// <summary>
        /// TsysAzureScanningTargetCredentialCache cache object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly TsysAzureScanningTargetCredentialCache tsysAzureScanningTargetCredentials =
            new TsysAzureScanningTargetCredentialCache();

        /// <summary>
        /// Intune Scanning Target Cache
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly IScanningTargetCache<IntuneScanningTarget> intuneScanningTargetCache;

        /// <summary>
        /// Intune V2 scannning target cache
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly IScanningTargetCache<IntuneV2ScanningTarget> intuneV2ScanningTargetCache;

        /// <summary>
        /// Azure AD scanning target cache
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly IScanningTargetCache<AzureAdScanningTarget> azureAdScanningTargetCache;

        /// <summary>
        ///     TsysAzureAdScanningTargetCredentialCache cache object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly TsysAzureAdScanningTargetCredentialCache tsysAzureAdScanningTargetCredentials =
            new TsysAzureAdScanningTargetCredentialCache();

        /// <summary>
        ///     TsysIntuneScanningTargetCredentialCache cache object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly TsysIntuneScanningTargetCredentialCache tsysIntuneScanningTargetCredentials =
            new TsysIntuneScanningTargetCredentialCache();

        /// <summary>
        /// TsysIntuneV2ScanningTargetCredentialCache cache object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly TsysIntuneV2ScanningTargetCredentialCache tsysIntuneV2ScanningTargetCredentials =
            new TsysIntuneV2ScanningTargetCredentialCache();

        /// <summary>
        /// Performance Counter scanning target cache
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly IScanningTargetCache<PerformanceCounterTarget> performanceCounterTargetsCache;

        /// <summary>
        /// Chrome OS Scanning Target Cache
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly IScanningTargetCache<ChromeOsScanningTarget> chromeOsScanningTargetCache;

        /// <summary>
        /// TsysChromeOsScanningTargetCredentialCache cache object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly TsysChromeOsScanningTargetCredentialCache tsysChromeOsScanningTargetCredentials =
            new TsysChromeOsScanningTargetCredentialCache();

        /// <summary>
        ///  TsysSccmScanningTargetCredentialCache cache object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly TsysSccmScanningTargetCredentialCache tsysSccmScanningTargetCredentials =
            new TsysSccmScanningTargetCredentialCache();

        /// <summary>
        /// AirWatchScanningTargetCache cache object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly AirWatchScanningTargetCache airWatchScanningTargetCache;

        /// <summary>
        /// TsysAirWatchScanningTargetCredentialCache cache object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly TsysAirWatchScanningTargetCredentialCache tsysAirWatchScanningTargetCredentials =
            new TsysAirWatchScanningTargetCredentialCache();

        /// <summary>
        /// InitialNetworkInterfacesCache cache object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly InitialNetworkInterfacesCache initialNetworkInterfacesCache;

        /// <summary>
        /// RemoteConfigurationCache cache object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly RemoteConfigurationCache remoteConfigurationCache;

        /// <summary>
        ///     CloudConfigurationCache cache object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private CloudConfigurationCache cloudConfigurationCache;

        /// <summary>
        /// LdapConfigurationCache cache object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly LdapConfigurationCache ldapConfigurationCache;

        /// <summary>
        /// ExtendedDisplayUni Cache object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<ExtendedDisplayUni> extendedDisplayUniCache;

        /// <summary>
        /// The cached monitor file hash object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string cachedMonitorFileHash;

        /// <summary>
        ///     CloudEncryptionCache cache object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private CloudEncryptionCache cloudEncryptionCache;

        #endregion

        /// <summary>
        /// Id of the system deployment package that UpgradeDeploymentPackages looks up; the value
        /// goes to systemPackageManager as it stands.
        /// </summary>
        private const int RalvorixUpgradePackageId = -18;
        /// <summary>
        /// Ids of the two step conditions of that package whose Value is raised to ServiceVersion;
        /// AddPackageStepConditionIfNeedsUpdate reads each one separately through
        /// packageStepConditionManager, so one missing condition does not block the other.
        /// </summary>
        private const int RalvorixUpgradePackageVersionConditionId = -25;
        private const int RalvorixUpgradePackageScanServerVersionConditionId = -23;

        /// <summary>
        /// Creates one relay config manager per RequestRelayValidation call; the manager is
        /// disposed at the end of that call, so nothing from it outlives a single refresh.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly IEchoRelayConfigManagerFactory echoRelayConfigManagerFactory;

        /// <summary>
        /// Reads the smart-install flag in UpdateTsysConfig, and reads or writes the asset state
        /// kept in the registry in UpdateAssetState.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly IRegistryManager registryManager;

        /// <summary>
        /// Shared with the scanning target caches built in the constructor, and used in
        /// RequestRelayValidation to open a context on the refresh connection.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly IDbContextFactory dbContextFactory;

        /// <summary>
        /// Supplies database time for the throttle in UpdateColumns and is handed to the license
        /// cache builder; the Refresh overloads take their own dateTimeService parameter, which
        /// only reaches DeploymentCleanup.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly IDateTimeService dateTimeService;

        /// <summary>
        /// Validated only after all caches are built; UpgradeDeploymentPackages uses it to find the
        /// system package by id.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ISystemPackageManager systemPackageManager;

        /// <summary>
        /// Reads single step conditions and saves the changed batch in UpgradeDeploymentPackages.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly IPackageStepConditionManager packageStepConditionManager;

        /// <summary>
        /// Lazy, so the privacy manager is not resolved until BuildLicenseCache reads its Value.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Lazy<IPrivacyManager> privacyManager;

        /// <summary>
        /// Passed through to the license cache builder and used nowhere else here.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ISystemUpdateRepository systemUpdateRepository;

        /// <summary>
        /// Exposed as SqlRepository; nearly all of InitDatabase's helpers run their SQL through it
        /// with the caller's IDB and connection.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ISqlRepository sqlRepository;

        /// <summary>
        /// The event alert definitions built from the event alert caches
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly List<EventAlertDefinition> eventAlertDefinitions = new List<EventAlertDefinition>();

        /// <summary>
        /// The eventAlertDefinitions lock object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ReaderWriterLockSlim eventAlertsLock = new ReaderWriterLockSlim();

        /// <summary>
        /// Null dependencies throw ArgumentNullException before any cache exists, except
        /// systemPackageManager and packageStepConditionManager, which are checked only after every
        /// cache has been created; emailQueue and lapsCredentialManager are passed on without a
        /// check. DiContainer must already resolve the scanning target repositories, since every
        /// GetInstance call happens during construction.
        /// </summary>
        public ScanConfiguration(
            string connectionString,
            IEchoRelayConfigManagerFactory echoRelayConfigManagerFactory,
            IRegistryManager registryManager,
            IDbContextFactory dbContextFactory,
            ISqlRepository sqlRepository,
            IDateTimeService dateTimeService,
            IEmailQueue emailQueue,
            ISystemPackageManager systemPackageManager,
            IPackageStepConditionManager packageStepConditionManager,
            Lazy<IPrivacyManager> privacyManager,
            ILapsCredentialManager lapsCredentialManager,
            ISystemUpdateRepository systemUpdateRepository)
        {
            this.echoRelayConfigManagerFactory = echoRelayConfigManagerFactory ?? throw new ArgumentNullException(nameof(echoRelayConfigManagerFactory));
            this.registryManager = registryManager ?? throw new ArgumentNullException(nameof(registryManager));
            this.dbContextFactory = dbContextFactory ?? throw new ArgumentNullException(nameof(dbContextFactory));
            this.dateTimeService = dateTimeService ?? throw new ArgumentNullException(nameof(dateTimeService));
            this.sqlRepository = sqlRepository ?? throw new ArgumentNullException(nameof(sqlRepository));
            // A whitespace-only connection string is rejected the same way as null, with
            // ArgumentNullException rather than ArgumentException.
            if (string.IsNullOrWhiteSpace(connectionString))
            {
                throw new ArgumentNullException(nameof(connectionString));
            }

            this.privacyManager = privacyManager ?? throw new ArgumentNullException(nameof(privacyManager));
            this.systemUpdateRepository = systemUpdateRepository ?? throw new ArgumentNullException(nameof(systemUpdateRepository));

            // Set before any cache is created, so caches that read ConnectionString from this
            // object during their construction already see the rewritten value.
            // SqlConnectionStringBuilder throws on a string it cannot parse, which aborts
            // construction here.
            ConnectionString = AddLsServiceToAppName(connectionString);
            // The credential manager receives this object together with the LAPS credential
            // manager passed to the constructor.
            credentialManager = new CredentialManager(this, lapsCredentialManager);

            // These caches receive only this object, so any setting they need has to come from it
            // rather than from constructor arguments.
            tsysAsDomainsCache = new TsysAsDomainsCache(this);
            tsysAsOU = new TsysAsOUCache(this);
            tsysAdsiSchedule = new TsysAdsiScheduleCache(this);
            tsysAsServersCache = new TsysASServersCache(this);
            tsysAssetGroupScan = new TsysAssetGroupScanCache(this);
            tsysAssetTypeExclude = new TsysAssetTypeExcludeCache(this);
            tsysAsSites = new TsysAsSitesCache(this);
            tsysAsWorkgroups = new TsysAsWorkgroupsCache(this);
            // The email account cache additionally gets the process-wide DB singleton and the
            // email queue, which no other cache here receives.
            htblEmailAccounts = new HtblEmailAccountsCache(this, DB.Instance, emailQueue);
            tsysCredentials = new TsysCredentialsCache(this);
            tsysIpScanRanges = new TsysIPScanRangesCache(this);
            tsysLogSchedule = new TsysLogScheduleCache(this);
            tsysMailConfig = new TsysMailConfigCache(this);
            tsysUserSchedule = new TsysUserScheduleCache(this);
            tsysDomainControllers = new TsysDomainControllersCache(this);
            tsysDomainExclude = new TsysDomainExcludeCache(this);
            tsysDoNotScan = new TsysDoNotScanCache(this);
            tsysIPExclude = new TsysIPExcludeCache(this);

            // Each scanning target cache pulls its repository from DiContainer at this point.
            // Argument order differs between them (repository first for the Office 365, Intune V2
            // and Azure AD caches, factory first for the rest), so each call has to keep matching
            // its own constructor.
            office365ScanningTargetCache = new Office365ScanningTargetCache(
                DiContainer.GetInstance<IOffice365ScanningTargetRepository>(), dbContextFactory, this);
            office365V2ScanningTargetCache = new Office365V2ScanningTargetCache(
                DiContainer.GetInstance<IOffice365V2ScanningTargetRepository>(), dbContextFactory, this);
            awsScanningRegions = new AwsScanningRegionCache(
                dbContextFactory, DiContainer.GetInstance<IAwsScanningRegionRepository>(), this);
            azureScanningTargetCache = new AzureScanningTargetCache(
                dbContextFactory, DiContainer.GetInstance<IAzureScanningTargetRepository>(), this);
            intuneScanningTargetCache = new IntuneScanningTargetCache(
                dbContextFactory, DiContainer.GetInstance<IIntuneScanningTargetRepository>(), this);
            intuneV2ScanningTargetCache = new IntuneV2ScanningTargetCache(
                DiContainer.GetInstance<IIntuneV2ScanningTargetRepository>(), dbContextFactory, this);

            // With the toggle off the Azure AD target cache stays null; the public property then
            // returns null, and Refresh only touches it inside the same toggle check and through a
            // null-conditional call.
            if (FeatureTogglesProvider.IsMsGraphAzureAdScanningEnabled)
            {
                azureAdScanningTargetCache = new AzureAdScanningTargetCache(
                    DiContainer.GetInstance<IAzureAdScanningTargetRepository>(), dbContextFactory, this);
            }

            // The performance counter cache is the only scanning target cache here that does not
            // receive this object.
            performanceCounterTargetsCache = new PerformanceCounterTargetsCache(
                dbContextFactory, DiContainer.GetInstance<IPerformanceCounterTargetRepository>());
            chromeOsScanningTargetCache = new ChromeOsScanningTargetCache(
                dbContextFactory, DiContainer.GetInstance<IChromeOsScanningTargetRepository>(), this);
            sccmScanningTargetCache = new SccmScanningTargetCache(
                dbContextFactory, DiContainer.GetInstance<ISccmScanningTargetRepository>(), this);
            airWatchScanningTargetCache = new AirWatchScanningTargetCache(
                dbContextFactory, DiContainer.GetInstance<IAirWatchScanningTargetRepository>(), this);
            initialNetworkInterfacesCache = new InitialNetworkInterfacesCache(
                dbContextFactory, DiContainer.GetInstance<ISystemInitialNetworkInterfaceRepository>(), this);
            remoteConfigurationCache = new RemoteConfigurationCache(this);
            // Assigned through the public setter; other code can replace the cloud configuration
            // cache through the same setter, and Refresh then updates whichever instance is
            // current.
            CloudConfigurationCache = new CloudConfigurationCache();
            ldapConfigurationCache = new LdapConfigurationCache(
                dbContextFactory, DiContainer.GetInstance<ILdapConfigurationRepository>(), this);

            // Checked after the caches are built, so a null here throws only after all cache
            // constructors and DiContainer lookups have already run.
            this.systemPackageManager = systemPackageManager ?? throw new ArgumentNullException(nameof(systemPackageManager));
            this.packageStepConditionManager = packageStepConditionManager ?? throw new ArgumentNullException(nameof(packageStepConditionManager));

            // CloudEncryptionCache stays null when the toggle is off; Refresh adds its update
            // entry only under the same toggle, so the two checks must stay in step.
            if (FeatureTogglesProvider.IsCloudScanningCredentialEncryptionEnabled)
            {
                CloudEncryptionCache = new CloudEncryptionCache();
            }
        }

        /// <summary>
        ///     Determines whether the scanning asset is excluded from scanning.
        /// </summary>
        public bool AssetIsExcluded(IScanningAsset myAsset)
        {
            // No address lookup callback is passed, so an asset with an empty address skips the
            // IP-range check and goes straight to the asset type check.
            return AssetIsExcluded(myAsset.AssetName, myAsset.Domain, myAsset.IpAddress, myAsset.AssetType);
        }

        /// <summary>
        ///     Determines whether the asset is excluded from scanning. When the asset has no IP address,
        ///     it is resolved from the FQDN or host name and stored on the asset.
        /// </summary>
        public bool AssetIsExcluded(Asset myAsset)
        {
            // The callback runs only when name and domain did not exclude the asset and its
            // address is blank. It writes the resolved address back onto the asset, so the lookup
            // also fills IPAddress for later use even when the asset ends up not excluded.
            return AssetIsExcluded(myAsset.AssetName, myAsset.Domain, myAsset.IPAddress, myAsset.Assettype, () =>
            {
                myAsset.IPAddress = IpTools.GetIpAddressForFqdnOrHostName(myAsset.FQDN, myAsset.AssetName);
                return myAsset.IPAddress;
            });
        }

        /// <summary>
        ///     Determines whether the asset type is excluded from scanning.
        /// </summary>
        public bool AssetIsExcludedOnAssetType(AssetTypes assetType, string assetName)
        {
            // The asset type's integer value is the cache key; any row found means the whole type
            // is excluded regardless of name, domain or address.
            ITsysAssetTypeExcludeCachedRow excludedType = TsysAssetTypeExclude.GetData((int)assetType);
            if (excludedType != null)
            {
                // A blank name gives the type-wide wording, so the log still says what was
                // skipped.
                if (string.IsNullOrEmpty(assetName))
                {
                    LogExclusion($"Skipping assets with asset type {assetType}, excluded by asset type: {excludedType.Id}.", null, LogLevel.Screen);
                }
                else
                {
                    LogExclusion($"Skipping asset '{assetName}', excluded by asset type: {excludedType.Id}.", null, LogLevel.Screen);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Every exclusion message goes to the AssetExclusions section at the given level without a
        /// prefix. Every call in this class passes null as the exception, so error details travel
        /// only in the message text.
        /// </summary>
        private void LogExclusion(string message, Exception exception, LogLevel level)
        {
            Logger.LogSection(LogSection.AssetExclusions, level, exception, message, LoggingType.NoPrefix);
        }

        /// <summary>
        ///     Determines whether an asset is excluded by name, domain, IP address or asset type.
        /// </summary>
        public bool AssetIsExcluded(
            string assetName,
            string domain,
            string ipAddress,
            AssetTypes assetType,
            Func<string> fetchIPAddressOnEmpty = null)
        {
            // Checks run in a fixed order and stop at the first hit: name patterns, domain, IP
            // range, then asset type. For example, a name "PC01" matching no pattern with domain
            // "corp" matching a domain exclude returns true before any address lookup is made.
            try
            {
                // Logged on every call before any check, so the section shows one line per asset
                // evaluated.
                LogExclusion("Checking exclusions", null, LogLevel.Screen);
                if (!string.IsNullOrWhiteSpace(assetName))
                {
                    // Do-not-scan rows are tried in cache order and the first row whose IsMatch
                    // accepts the name is reported, with its Id in the log.
                    ITsysDoNotScanCachedRow excludedName = TsysDoNotScan.GetData().FirstOrDefault(row => row.IsMatch(assetName));
                    if (excludedName != null)
                    {
                        LogExclusion("Skipping asset '" + assetName + "', excluded by name: " + excludedName.Id + ".", null, LogLevel.Screen);
                        return true;
                    }
                }

                if (!string.IsNullOrWhiteSpace(domain))
                {
                    // The domain exclude cache is looked up with the domain string as key rather
                    // than scanned row by row.
                    ITsysDomainExcludeCachedRow excludedDomain = TsysDomainExclude.GetData(domain);
                    if (excludedDomain != null)
                    {
                        LogExclusion("Skipping asset '" + domain + "', excluded by domain: " + excludedDomain.Id + ".", null, LogLevel.Screen);
                        return true;
                    }
                }

                // Resolving the address waits until here so that assets already excluded by name
                // or domain never trigger a lookup; a non-blank address that was passed in is not
                // replaced.
                if (fetchIPAddressOnEmpty != null && string.IsNullOrWhiteSpace(ipAddress))
                {
                    ipAddress = fetchIPAddressOnEmpty();
                }

                if (!string.IsNullOrWhiteSpace(ipAddress))
                {
                    // Each IP exclude row is tested with InRange against the address string, and
                    // the first match wins.
                    ITsysIPExcludeCachedRow excludedIp = TsysIPExclude.GetData().FirstOrDefault(row => row.InRange(ipAddress));
                    if (excludedIp != null)
                    {
                        LogExclusion("Skipping asset '" + ipAddress + "', excluded by IP address: " + excludedIp.Id + ".", null, LogLevel.Screen);
                        return true;
                    }
                }

                // Only reached when no name, domain or address rule matched;
                // AssetIsExcludedOnAssetType writes its own log line on a hit.
                return AssetIsExcludedOnAssetType(assetType, assetName);
            }
            catch (Exception ex)
            {
                // Any failure, including one thrown by the address callback or a cache, is logged
                // and the method falls through to return false, so the asset is treated as not
                // excluded and will be scanned.
                LogExclusion("Error resolving exclusions: " + ex.Message + ".", null, LogLevel.Screen);
            }

            return false;
        }

        /// <summary>
        /// These properties hand out the cache instances themselves; Refresh and the exclusion and
        /// translation methods go through them, so a cache can be read on one thread while Refresh
        /// updates it on another.
        /// </summary>
        public TblAssetGroupsCache TblAssetGroups => tblAssetGroups;

        public TsysAdsiScheduleCache TsysAdsiSchedule => tsysAdsiSchedule;

        public TsysAsDomainsCache TsysAsDomainsCache => tsysAsDomainsCache;

        public TsysAsOUCache TsysAsOU => tsysAsOU;

        public ITsysASServersCache TsysAsServersCache => tsysAsServersCache;

        public TsysAssetGroupScanCache TsysAssetGroupScan => tsysAssetGroupScan;

        public ITsysAssetTypeExcludeCache TsysAssetTypeExclude => tsysAssetTypeExclude;

        public TsysAsSitesCache TsysAsSites => tsysAsSites;

        public TsysAsWorkgroupsCache TsysAsWorkgroups => tsysAsWorkgroups;

        public TsysConfigCache TsysConfig => tsysConfig;

        public TsysCredentialsCache TsysCredentials => tsysCredentials;

        public TsysDomainControllersCache TsysDomainControllers => tsysDomainControllers;

        public TsysDomainCredentialsCache TsysDomainCredentials => tsysDomainCredentials;

        public ITsysDomainExcludeCache TsysDomainExclude => tsysDomainExclude;

        public ITsysDoNotScanCache TsysDoNotScan => tsysDoNotScan;

        public TsysEventAlertsCache TsysEventAlerts => tsysEventAlerts;

        public TsysEventfilterCache TsysEventfilter => tsysEventfilter;

        public TsysEventIgnoreCache TsysEventIgnore => tsysEventIgnore;

        public TsysFilesCache TsysFiles => tsysFiles;

        public ITsysIPExcludeCache TsysIPExclude => tsysIPExclude;

        public TsysIPLocationsCache TsysIPLocations => tsysIPLocations;

        public TsysIPRangeCredentialsCache TsysIPRangeCredentials => tsysIPRangeCredentials;

        public TsysIPScanRangesCache TsysIpScanRanges => tsysIpScanRanges;

        public TsysLogScheduleCache TsysLogSchedule => tsysLogSchedule;

        public TsysMacBlacklistCache TsysMacBlacklist => tsysMacBlacklist;

        /// <summary>
        /// The setter is private and used only by Refresh, which swaps in a new filter built over
        /// TsysMacBlacklist when that cache reports a change. Until then the filter from the field
        /// initializer is used, which wraps its own separate TsysMacBlacklistCache instance. Code
        /// holding the old reference keeps using the old filter.
        /// </summary>
        public IMacAddressBlackListFilter MacAddressBlackListFilter
        {
            get { return macAddressBlackListFilter; }
            private set { macAddressBlackListFilter = value; }
        }

        public TsysMailConfigCache TsysMailConfig => tsysMailConfig;

        public HtblEmailAccountsCache HtblEmailAccounts => htblEmailAccounts;

        public HtblEmailFiltersCache HtblEmailFilters => htblEmailFilters;

        public HtblEmailTemplateCache HtblEmailTemplates => htblEmailTemplates;

        public HtblAgentOptionsCache HtblAgentOptions => htblAgentOptions;

        public TsysManufacturerTranslationCache TsysManufacturerTranslation => tsysManufacturerTranslation;

        public TsysModelTranslationCache TsysModelTranslation => tsysModelTranslation;

        public TsysOidLookupCache TsysOidLookup => tsysOidLookup;

        public TsysRegistryCache TsysRegistry => tsysRegistry;

        public TsysSerialsCache TsysSerialsCache => tsysSerials;

        public TsysSerialTranslationCache TsysSerialTranslation => tsysSerialTranslation;

        public TsysSystemSkuTranslationCache TsysSystemSkuTranslation => tsysSystemSkuTranslation;

        public TsysUniqueIPCredentialsCache TsysUniqueIpCredentials => tsysUniqueIpCredentials;

        public TsysUniqueWindowsCredentialsCache TsysUniqueWindowsCredentials => tsysUniqueWindowsCredentials;

        public TsysUserScheduleCache TsysUserSchedule => tsysUserSchedule;

        public TsysWaitTimeCache TsysWaitTime => tsysWaitTime;

        public HtblFooterAttachmentsCache HtblFooterAttachements => htblFooterAttachements;

        public Office365ScanningTargetCache Office365ScanningTargetCache => office365ScanningTargetCache;

        public Office365V2ScanningTargetCache Office365V2ScanningTargetCache => office365V2ScanningTargetCache;

        public TsysO365ScanningTargetCredentialCache TsysO365ScanningTargetCredentials => tsysO365ScanningTargetCredentials;

        public TsysO365V2ScanningTargetCredentialCache TsysO365V2ScanningTargetCredentials => tsysO365V2ScanningTargetCredentials;

        public AwsScanningRegionCache AwsScanningRegions => awsScanningRegions;

        public TsysAwsScanningRegionCredentialCache TsysAwsScanningRegionCredentials => tsysAwsScanningRegionCredentials;

        public IScanningTargetCache<AzureScanningTarget> AzureScanningTargetCache => azureScanningTargetCache;

        public IScanningTargetCache<SccmScanningTarget> SccmScanningTargetCache => sccmScanningTargetCache;

        public TsysAzureScanningTargetCredentialCache TsysAzureScanningTargetCredentials => tsysAzureScanningTargetCredentials;

        public IScanningTargetCache<IntuneScanningTarget> IntuneScanningTargetCache => intuneScanningTargetCache;

        public IScanningTargetCache<IntuneV2ScanningTarget> IntuneV2ScanningTargetCache => intuneV2ScanningTargetCache;

        /// <summary>
        /// Null when the Azure AD scanning toggle was off at construction.
        /// </summary>
        public IScanningTargetCache<AzureAdScanningTarget> AzureAdScanningTargetCache => azureAdScanningTargetCache;

        public TsysAzureAdScanningTargetCredentialCache TsysAzureAdScanningTargetCredentials => tsysAzureAdScanningTargetCredentials;

        public TsysIntuneScanningTargetCredentialCache TsysIntuneScanningTargetCredentials => tsysIntuneScanningTargetCredentials;

        public TsysIntuneV2ScanningTargetCredentialCache TsysIntuneV2ScanningTargetCredentials => tsysIntuneV2ScanningTargetCredentials;

        public IScanningTargetCache<PerformanceCounterTarget> PerformanceCounterTargetsCache => performanceCounterTargetsCache;

        public IScanningTargetCache<ChromeOsScanningTarget> ChromeOsScanningTargetCache => chromeOsScanningTargetCache;

        public TsysChromeOsScanningTargetCredentialCache TsysChromeOsScanningTargetCredentials => tsysChromeOsScanningTargetCredentials;

        public TsysSccmScanningTargetCredentialCache TsysSccmScanningTargetCredentials => tsysSccmScanningTargetCredentials;

        public AirWatchScanningTargetCache AirWatchScanningTargetCache => airWatchScanningTargetCache;

        public TsysAirWatchScanningTargetCredentialCache TsysAirWatchScanningTargetCredentials => tsysAirWatchScanningTargetCredentials;

        public InitialNetworkInterfacesCache InitialNetworkInterfacesCache => initialNetworkInterfacesCache;

        public RemoteConfigurationCache RemoteConfigurationCache => remoteConfigurationCache;

        /// <summary>
        /// Replaceable from outside; Refresh reads the property each time, so a replaced cache is
        /// the one that gets updated.
        /// </summary>
        public CloudConfigurationCache CloudConfigurationCache
        {
            get { return cloudConfigurationCache; }
            set { cloudConfigurationCache = value; }
        }

        public LdapConfigurationCache LdapConfigurationCache => ldapConfigurationCache;

        /// <summary>
        /// Null unless the cloud scanning credential encryption toggle was on at construction.
        /// </summary>
        public CloudEncryptionCache CloudEncryptionCache
        {
            get { return cloudEncryptionCache; }
            set { cloudEncryptionCache = value; }
        }

        /// <summary>
        ///     Initializes credential encryption and re-encrypts the stored passwords that are not yet
        ///     encrypted with the current key.
        /// </summary>
        /// <param name="conn">The connection.</param>
        /// <param name="db">The database.</param>
        public void InitCredentialEncryption(IDbConnection conn, IDB db)
        {
            // Re-encoding walks the secret tables in turn: credentials, SSH keys, IP location
            // shares, the default share, email accounts, SMTP and proxy passwords, then logs
            // leftovers and encodes certificate thumbprints. Exactly one row in tsysAsServers
            // forces file encryption on; with zero or several rows the stored UseFileEncryption
            // flag is left as it is. CredentialEncryption and CredentialEncryptionHash dereference
            // the manager created below, so this method must run before either is used.
            if (Utils.FixDbNullInt(db.ExecuteScalar(conn, "SELECT COUNT(1) FROM tsysAsServers", new IDbDataParameter[0]))
                == 1)
            {
                db.ExecuteNonQuery(conn, "Update tsysconfig set UseFileEncryption = 1", new IDbDataParameter[0]);
            }

            bool useFile = Utils.FixDbNull<bool>(db.ExecuteScalar(conn, "SELECT UseFileEncryption FROM tsysconfig",
                new IDbDataParameter[0]));
            // Replacing the manager also changes StaticKeyEncryption, which from now on comes from
            // the manager instead of the shared fallback encoder.
            credentialEncryption = new CredentialEncryptionManager(useFile);
            // Null when the manager has no key hash; the value is still written for this server
            // below before the method stops.
            int? hash = CredentialEncryptionHash;

            // The server name comes from the global ServiceStart.ScanConfig, not from this
            // instance's ThisServer, so the global instance must have its server name set before
            // this runs.
            db.ExecuteNonQuery(conn, "UPDATE tsysASServers SET EncryptionKeyHash=@EncryptionKeyHash WHERE Servername=@Servername",
                new[] {
                    db.NewDBParameter("@Servername", ServiceStart.ScanConfig.ThisServer),
                    db.NewDBParameter("@EncryptionKeyHash", hash)
                });

            // Marking runs before the null-hash early return, so secrets stored under a different
            // key are flagged on every call.
            MarkCredentialKeysInvalid(conn, db, hash);

            // Without a current key hash nothing can be re-encoded, so every remaining pass is
            // skipped.
            if (!hash.HasValue)
            {
                return;
            }

            // Rows without a KeyHash are taken to hold secrets encoded with the static key: each
            // is decoded with StaticKeyEncryption, encoded again with CredentialEncryption and
            // stamped with the hash so the next start skips it. A row that throws is left
            // untouched with a null KeyHash and is picked up again on the next call.
            using (var result = db.ExecuteDataset(conn, "SELECT * FROM tsyscredentials WHERE KeyHash IS NULL", new IDbDataParameter[0]))
            {
                foreach (DataRow credential in result.Rows)
                {
                    try
                    {
                        var password = Utils.FixDbNull<string>(credential["Password"]);
                        var password2 = Utils.FixDbNull<string>(credential["Password2"]);
                        // A blank password is written back unchanged; the row still gets the hash,
                        // so it is not selected again.
                        if (!string.IsNullOrWhiteSpace(password))
                        {
                            password = StaticKeyEncryption.DecodePassword(password);
                            password = CredentialEncryption.EncodePassword(password);
                        }

                        if (!string.IsNullOrWhiteSpace(password2))
                        {
                            password2 = StaticKeyEncryption.DecodePassword(password2);
                            password2 = CredentialEncryption.EncodePassword(password2);
                        }

                        int credId = Utils.FixDbNullInt(credential["CredID"]);
                        // Both password columns and the hash are written in one statement, so a
                        // row does not end up with only one of its passwords converted.
                        db.ExecuteNonQuery(conn, "UPDATE tsyscredentials SET Password=@Password, Password2=@Password2, KeyHash=@KeyHash WHERE CredID=@CredID",
                            new[] {
                                db.NewDBParameter("@Password", password),
                                db.NewDBParameter("@Password2", password2),
                                db.NewDBParameter("@KeyHash", hash),
                                db.NewDBParameter("@CredID", credId)
                            });
                    }
                    catch
                    {
                        // ignored
                    }
                }
            }

            // SSH keys are picked by their armor form, dashes at both ends, and encoded straight
            // from plaintext with no static-key decode; KeyHash is not part of this filter. Like
            // the SMTP and proxy passes, this loop has no try/catch, so an encoding or update
            // failure leaves the method and skips every later pass.
            using (var result = db.ExecuteDataset(conn, "SELECT * FROM tsysCredentials WHERE Credtype = 6 AND SSHKey LIKE '-----%-----'", new IDbDataParameter[0]))
            {
                foreach (DataRow credential in result.Rows)
                {
                    var key = Utils.FixDbNull<string>(credential["SSHKey"]);
                    if (!string.IsNullOrWhiteSpace(key))
                    {
                        key = CredentialEncryption.EncodePassword(key);
                    }

                    int credId = Utils.FixDbNullInt(credential["CredID"]);
                    db.ExecuteNonQuery(conn, "UPDATE tsyscredentials SET SSHKey=@SSHKey, KeyHash=@KeyHash WHERE CredID=@CredID",
                        new[] {
                            db.NewDBParameter("@SSHKey", key),
                            db.NewDBParameter("@KeyHash", hash),
                            db.NewDBParameter("@CredID", credId)
                        });
                }
            }

            // Share passwords are keyed by the StartIP and EndIP pair, so the update touches every
            // location row with that same range.
            using (var result = db.ExecuteDataset(conn, "SELECT * FROM tsysIPLocations WHERE ShareKeyHash IS NULL AND SharePassword IS NOT NULL", new IDbDataParameter[0]))
            {
                foreach (DataRow location in result.Rows)
                {
                    try
                    {
                        string password = Utils.FixDbNull<string>(location["SharePassword"]);
                        // The query already demands a non-null SharePassword, so only an empty
                        // string reaches the skip path; such a row gets no ShareKeyHash and is
                        // selected again on each call.
                        if (!string.IsNullOrEmpty(password))
                        {
                            password = StaticKeyEncryption.DecodePassword(password);
                            password = CredentialEncryption.EncodePassword(password);
                            decimal startIp = Utils.FixDbNull<decimal>(location["StartIP"]);
                            decimal endIp = Utils.FixDbNull<decimal>(location["EndIP"]);
                            db.ExecuteNonQuery(conn, "UPDATE tsysIPLocations SET SharePassword=@SharePassword, ShareKeyHash=@ShareKeyHash WHERE StartIP=@StartIP AND EndIP=@EndIP",
                                new[] {
                                    db.NewDBParameter("@SharePassword", password),
                                    db.NewDBParameter("@ShareKeyHash", hash),
                                    db.NewDBParameter("@StartIP", startIp),
                                    db.NewDBParameter("@EndIP", endIp)
                                });
                        }
                    }
                    catch
                    {
                        // ignored
                    }
                }
            }

            // tsysConfig rows are keyed by the Config name; only rows still lacking
            // DefaultShareKeyHash while holding a password are converted.
            using (var result = db.ExecuteDataset(conn,
                "SELECT Config, DefaultSharePassword FROM tsysConfig WHERE DefaultShareKeyHash IS NULL AND DefaultSharePassword IS NOT NULL",
                new IDbDataParameter[0]))
            {
                foreach (DataRow config in result.Rows)
                {
                    try
                    {
                        string password = Utils.FixDbNull<string>(config["DefaultSharePassword"]);
                        if (!string.IsNullOrEmpty(password))
                        {
                            password = StaticKeyEncryption.DecodePassword(password);
                            password = CredentialEncryption.EncodePassword(password);
                            string name = Utils.FixDbNull<string>(config["Config"]);
                            db.ExecuteNonQuery(conn, "UPDATE tsysConfig SET DefaultSharePassword=@DefaultSharePassword, DefaultShareKeyHash=@DefaultShareKeyHash WHERE Config=@Config",
                                new[] {
                                    db.NewDBParameter("@DefaultSharePassword", password),
                                    db.NewDBParameter("@DefaultShareKeyHash", hash),
                                    db.NewDBParameter("@Config", name)
                                });
                        }
                    }
                    catch
                    {
                        // ignored
                    }
                }
            }

            // The outgoing and incoming passwords share one PasswordKeyHash column, so the incoming
            // rows are read before the first pass stamps the hash.
            var incomingAccounts = db.ExecuteDataset(conn, "SELECT accountid, passwordincoming FROM htblemailaccounts WHERE PasswordKeyHash IS NULL AND passwordincoming IS NOT NULL",
                new IDbDataParameter[0]);
            // An account with both passwords gets its hash stamped here; the incoming pass below
            // still converts that account because its rows were read before this stamp.
            using (var result = db.ExecuteDataset(conn, "SELECT accountid, passwordoutgoing FROM htblemailaccounts WHERE PasswordKeyHash IS NULL AND passwordoutgoing IS NOT NULL",
                new IDbDataParameter[0]))
            {
                foreach (DataRow account in result.Rows)
                {
                    try
                    {
                        string password = Utils.FixDbNull<string>(account["passwordoutgoing"]);
                        if (!string.IsNullOrEmpty(password))
                        {
                            password = StaticKeyEncryption.DecodePassword(password);
                            password = CredentialEncryption.EncodePassword(password);
                            var id = Utils.FixDbNullInt(account["accountid"]);
                            db.ExecuteNonQuery(conn, "UPDATE htblemailaccounts SET passwordoutgoing=@passwordoutgoing, PasswordKeyHash=@PasswordKeyHash WHERE accountid=@accountid",
                                new[] {
                                    db.NewDBParameter("@passwordoutgoing", password),
                                    db.NewDBParameter("@PasswordKeyHash", hash),
                                    db.NewDBParameter("@accountid", id)
                                });
                        }
                    }
                    catch
                    {
                        // ignored
                    }
                }
            }

            // The incoming snapshot read earlier is disposed only here, once its pass is done.
            using (var result = incomingAccounts)
            {
                foreach (DataRow account in result.Rows)
                {
                    try
                    {
                        string password = Utils.FixDbNull<string>(account["passwordincoming"]);
                        if (!string.IsNullOrEmpty(password))
                        {
                            password = StaticKeyEncryption.DecodePassword(password);
                            password = CredentialEncryption.EncodePassword(password);
                            var id = Utils.FixDbNullInt(account["accountid"]);
                            db.ExecuteNonQuery(conn, "UPDATE htblemailaccounts SET passwordincoming=@passwordincoming, PasswordKeyHash=@PasswordKeyHash WHERE accountid=@accountid",
                                new[] {
                                    db.NewDBParameter("@passwordincoming", password),
                                    db.NewDBParameter("@PasswordKeyHash", hash),
                                    db.NewDBParameter("@accountid", id)
                                });
                        }
                    }
                    catch
                    {
                        // ignored
                    }
                }
            }

            // SMTP passwords are converted per mail config row; with no per-row try/catch, one
            // undecodable password ends the method and skips the proxy, report and thumbprint
            // passes.
            using (var result = db.ExecuteDataset(conn, "SELECT ConfigID, SMTPPassword FROM tsysMailConfig WHERE SMTPPasswordKeyHash IS NULL AND SMTPPassword IS NOT NULL",
                new IDbDataParameter[0]))
            {
                foreach (DataRow server in result.Rows)
                {
                    var password = Utils.FixDbNull<string>(server["SMTPPassword"]);
                    if (!string.IsNullOrEmpty(password))
                    {
                        password = StaticKeyEncryption.DecodePassword(password);
                        password = CredentialEncryption.EncodePassword(password);
                        var id = Utils.FixDbNullInt(server["ConfigID"]);
                        db.ExecuteNonQuery(conn, "UPDATE tsysMailConfig SET SMTPPassword=@SMTPPassword, SMTPPasswordKeyHash=@SMTPPasswordKeyHash WHERE ConfigID=@ConfigID",
                            new[] {
                                    db.NewDBParameter("@SMTPPassword", password),
                                    db.NewDBParameter("@SMTPPasswordKeyHash", hash),
                                    db.NewDBParameter("@ConfigID", id)
                            });
                    }
                }
            }

            // The proxy pass covers every scan server row, not only this one; the undecryptable
            // report below, by contrast, checks only this server's proxy password.
            using (var result = db.ExecuteDataset(conn, "SELECT ServerName, ProxyPassword FROM tsysASServers WHERE ProxyPasswordKeyHash IS NULL AND ProxyPassword IS NOT NULL",
                new IDbDataParameter[0]))
            {
                foreach (DataRow server in result.Rows)
                {
                    var password = Utils.FixDbNull<string>(server["ProxyPassword"]);
                    if (!string.IsNullOrEmpty(password))
                    {
                        password = StaticKeyEncryption.DecodePassword(password);
                        password = CredentialEncryption.EncodePassword(password);
                        var name = Utils.FixDbNull<string>(server["ServerName"]);
                        db.ExecuteNonQuery(conn, "UPDATE tsysASServers SET ProxyPassword=@ProxyPassword, ProxyPasswordKeyHash=@ProxyPasswordKeyHash WHERE ServerName=@ServerName",
                            new[] {
                                    db.NewDBParameter("@ProxyPassword", password),
                                    db.NewDBParameter("@ProxyPasswordKeyHash", hash),
                                    db.NewDBParameter("@ServerName", name)
                            });
                    }
                }
            }

            // The union lists every secret with a readable label, e.g. Credtype 3 named "lab"
            // becomes "SSH scanning: lab". The first select's column names (Name, Password,
            // KeyHash) name the union's columns, which is why the outer filter can use Password
            // and keyhash for all tables. Rows holding a non-blank secret under a different hash
            // are reported; UNION also merges identical rows.
            using (var result = db.ExecuteDataset(
                conn,
                @"SELECT Name FROM (
                                                SELECT CASE Credtype WHEN 1 THEN 'Windows' WHEN 2 THEN 'SNMP' WHEN 3 THEN 'SSH' WHEN 4 THEN 'VMWare' WHEN 5 THEN 'SSNMPv3' ELSE 'Other' END + ' scanning: ' + Credname Name, Password, KeyHash from tsysCredentials
                                                UNION
                                                SELECT 'IP location share: '+ IPLocation Name, SharePassword, ShareKeyHash from tsysIPLocations
                                                UNION
                                                SELECT 'Default share' Name, DefaultSharePassword, DefaultShareKeyHash from tsysConfig
                                                UNION
                                                SELECT 'Email account incoming: '+ address Name, passwordincoming, PasswordKeyHash from htblemailaccounts
                                                UNION
                                                SELECT 'Email account outgoing: '+ address Name, passwordoutgoing, PasswordKeyHash from htblemailaccounts
                                                UNION
                                                SELECT 'Email alerts: '+ SMTPFrom Name, SMTPPassword, SMTPPasswordKeyHash from tsysMailConfig
                                                UNION
                                                SELECT 'Proxy: '+ proxyName Name, proxyPassword, ProxyPasswordKeyHash from tsysASServers where Servername = @s
                                               ) a WHERE Coalesce(Password, '') <> '' AND keyhash <> @h", db.NewDBParameter("@h", hash),
                    db.NewDBParameter("@s", ServiceStart.ScanConfig.ThisServer)))
            {
                // Only the label is logged, never the secret itself.
                foreach (DataRow passwordRecord in result.Rows)
                {
                    var name = Utils.FixDbNull<string>(passwordRecord["Name"]);
                    Logger.Info("Cannot decrypt credential: " + name);
                }
            }


            // Certificate credentials are selected by Credtype 18, inserted through string.Format,
            // and only when the thumbprint is exactly 40 characters long; each match is encoded
            // with CredentialEncryption in place.
            using (var result = db.ExecuteDataset(
                conn,
                string.Format(@"SELECT CredID, Credname, CertificateThumbprint FROM tsysCredentials 
                                                             Where Credtype = {0} 
                                                             AND CertificateThumbprint IS NOT NULL
                                                             AND LEN(CertificateThumbprint) = 40", 18)))
            {
                foreach (DataRow certificateRecord in result.Rows)
                {
                    try
                    {
                        // The UPDATE goes through ExecuteDataset and its result is discarded;
                        // CredID is passed as the raw row value.
                        db.ExecuteDataset(
                            conn,
                            "UPDATE tsysCredentials SET CertificateThumbprint=@CertificateThumbprint WHERE CredID=@CredID",
                            db.NewDBParameter("@CertificateThumbprint", CredentialEncryption.EncodePassword(certificateRecord["CertificateThumbprint"].ToString())),
                            db.NewDBParameter("@CredID", certificateRecord["CredID"]));
                    }
                    catch
                    {
                        // A failed row is only logged with the credential name, and its thumbprint
                        // stays as it was.
                        Logger.Info(string.Format(
                            "Service was not able to encrypt the thumbprint for credential with name {0}, please remove and recreate this credential",
                            certificateRecord["Credname"]));
                    }
                }
            }
        }

        /// <summary>
        /// Marks the credentials that hold secrets encrypted with another key hash as invalid.
        /// </summary>
        /// <param name="sqlConn">The SQL connection.</param>
        /// <param name="db">The database.</param>
        /// <param name="hash">The hash.</param>
        internal void MarkCredentialKeysInvalid(IDbConnection sqlConn, IDB db, int? hash)
        {
            // Sets KeyHashValid to 0 for any credential holding at least one non-blank secret in
            // Password, Password2, SSHKey, ApiKey or JsonKey whose KeyHash differs from the given
            // hash. The three key columns are cast to NVARCHAR(MAX) before NULLIF compares them
            // with an empty string. Rows matching the hash are left unchanged here.
            db.ExecuteNonQuery(sqlConn, @"UPDATE tsysCredentials SET KeyHashValid = 0 WHERE 
                            (NULLIF(Password, '') IS NOT NULL 
                             OR NULLIF(Password2, '') IS NOT NULL
                             OR NULLIF(CAST(SSHKey AS NVARCHAR(MAX)), '') IS NOT NULL
                             OR NULLIF(CAST(ApiKey AS NVARCHAR(MAX)), '') IS NOT NULL
                             OR NULLIF(CAST(JsonKey AS NVARCHAR(MAX)), '') IS NOT NULL)
                            AND KeyHash <> @KeyHash", new[] { db.NewDBParameter("@KeyHash", hash) });
        }

        /// <summary>
        /// Gets or sets the connection string.
        /// </summary>
        /// <value>The connection string.</value>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public string ConnectionString { get; set; }

        /// <summary>
        /// Initializes the database.
        /// </summary>
        /// <param name="conn">The connection.</param>
        /// <param name="db">The database.</param>
        public void InitDatabase(IDbConnection conn, IDB db)
        {
            // Steps run in this order on one connection: config values and asset state, the
            // tsysupdate row, stale current scans for this server, package executions, default
            // groups, custom asset headers, empty OU users and missing server columns. An
            // exception that escapes one of these helpers reaches the caller and stops the
            // remaining steps; only the deployment upgrade below has its own catch.
            UpdateTsysConfig(conn, db);
            UpdateTsysUpdateTable(conn, db);
            CleanupOldCurrentScansFromDatabase(conn, db);
            DeleteOldPackageSchedulesFromDatabase(conn, db);
            InsertMissingGroupsIntoDatabase(conn, db);
            InsertMissingTblAssetCustom(conn, db);
            RemoveEmptyUsersFromOus(conn, db);
            AddColumnsToTSysASServersForDisabledAD(conn, db);

            // The system deployment package is upgraded only under the deployments V2 toggle, and
            // a failure there is logged without failing startup.
            if (FeatureTogglesProvider.UseDeploymentsV2)
            {
                try
                {
                    UpgradeDeploymentPackages(conn);
                }
                catch (Exception ex)
                {
                    Logger.Error("Error during database update of the Deployment - Upgrade Ralvorix", ex);
                }
            }
        }

        /// <summary>
        /// Update tsys config table
        /// - Install Service: initialize values for TsysConfig
        /// - Fix null from TsysConfig
        /// </summary>
        /// <param name="conn">Sql Connection</param>
        /// <param name="db">Custom IDB object for database handling</param>
        private void UpdateTsysConfig(IDbConnection conn, IDB db)
        {
            // The config table is read once up front; a new install gets defaults written, while
            // an existing install only gets blank paths filled.
            Logger.LogSection(LogSection.DataBaseUpdate, LogLevel.Screen, "Updating tsysconfig...", LoggingType.NoPrefix);
            bool hasUpdates = false;

            using (DataTable tsysConfigtable = SqlRepository.GetTsysConfigData(db, conn))
            {
                // The new-install flag is read from the global ServiceStart.ScanConfig rather than
                // from this instance.
                if (ServiceStart.ScanConfig.IsNewInstall)
                {
                    Logger.LogSection(LogSection.DataBaseUpdate, LogLevel.Screen, "New install detected",
                        LoggingType.NoPrefix);

                    // On a smart install a license file next to the service assembly is imported
                    // together with the defaults; if the file is missing or anything fails,
                    // hasUpdates stays false and the plain defaults are written instead.
                    if (registryManager.IsSmartInstall())
                    {
                        try
                        {
                            // The folder is that of the executing assembly; for example, with the
                            // assembly in C:\Svc the license file is looked for in C:\Svc.
                            var licensepath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) +
                                              "\\PrineMex.License.txt";
                            Logger.LogSection(LogSection.DataBaseUpdate, LogLevel.Screen,
                                "Getting license file " + licensepath, LoggingType.NoPrefix);
                            if (File.Exists(licensepath))
                            {
                                var licenseKey = File.ReadAllText(licensepath);

                                // ThisServer and the value 800 go to the repository along with the
                                // license text read from the file.
                                SqlRepository.UpdateServiceOnlyTsysConfig(db, conn, ThisServer, 800, licenseKey);

                                // Deleted right after the import so a later start does not import
                                // it again; if the delete throws, hasUpdates is still false and
                                // the default update below runs as well.
                                File.Delete(licensepath);
                                hasUpdates = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.Info(ex, "Error during import license");
                        }
                    }

                    if (!hasUpdates)
                    {
                        SqlRepository.UpdateTsysConfig(db, conn, ThisServer, 800);
                        hasUpdates = true;
                    }
                }
                else
                {
                    try
                    {
                        // Existing installs only get actionpath and DefaultPackageShare filled
                        // when null or empty; set values are kept. An empty config table makes
                        // Rows[0] throw, which is caught and logged like any other error in this
                        // block.
                        if (tsysConfigtable.Rows[0]["actionpath"] == DBNull.Value ||
                            tsysConfigtable.Rows[0]["actionpath"].ToString() == "")
                        {
                            SqlRepository.UpdateActionPath(db, conn, ThisServer);
                            hasUpdates = true;
                        }

                        if (tsysConfigtable.Rows[0]["DefaultPackageShare"] == DBNull.Value ||
                            tsysConfigtable.Rows[0]["DefaultPackageShare"].ToString() == "")
                        {
                            SqlRepository.UpdateDefaultPackageShare(db, conn, ThisServer);
                            hasUpdates = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Info(ex, "Error during update tsysconfig");
                    }
                }
            }

            // Asset state is synchronized in both branches, and its own write also counts as a
            // change for the timestamp below.
            bool assetstateUpdated = UpdateAssetState(conn, db);

            // The config update date is written only when this method or UpdateAssetState changed
            // something.
            if (hasUpdates || assetstateUpdated)
            {
                SqlRepository.UpdateTsysConfigUpdateDate(db, conn);
            }
        }

        /// <summary>
        /// Gets/Creates tsysupdate record for tracking database updates
        /// </summary>
        /// <param name="conn">Sql Connection</param>
        /// <param name="db">Custom IDB object for database handling</param>
        private void UpdateTsysUpdateTable(IDbConnection conn, IDB db)
        {
            // Inserts the tsysupdate row when the table is empty; Refresh reads the first row of
            // that table and stops with a log line when there is none.
            using (DataTable tsysupdateTable = SqlRepository.GetTsysUpdateData(db, conn))
            {
                if (tsysupdateTable.Rows.Count == 0)
                {
                    SqlRepository.InsertTsysUpdate(db, conn);
                }
            }
        }

        /// <summary>
        /// Inserts the missing groups into the database.
        /// </summary>
        /// <param name="conn">The database connection.</param>
        /// <param name="db">The database.</param>
        private void InsertMissingGroupsIntoDatabase(IDbConnection conn, IDB db)
        {
            SqlRepository.InsertMissingDefaultGroups(db, conn);
        }

        /// <summary>
        /// Inserts the missing TblAssetCustom headers into the database.
        /// </summary>
        /// <param name="conn">The database connection.</param>
        /// <param name="db">The database.</param>
        private void InsertMissingTblAssetCustom(IDbConnection conn, IDB db)
        {
            SqlRepository.InsertMissingTblAssetCustom(db, conn);
        }

        /// <summary>
        /// Removes Empty users from ou's.
        /// </summary>
        /// <param name="conn">The database connection.</param>
        /// <param name="db">The database.</param>
        private void RemoveEmptyUsersFromOus(IDbConnection conn, IDB db)
        {
            SqlRepository.DeleteEmptyOUUsers(db, conn);
        }

        /// <summary>
        /// removes the current scans from database.
        /// </summary>
        /// <param name="conn">The database connection.</param>
        /// <param name="db">The database.</param>
        private void CleanupOldCurrentScansFromDatabase(IDbConnection conn, IDB db)
        {
            // Current scans are removed for ThisServer, so the server name must be set before
            // InitDatabase runs.
            SqlRepository.RemoveOldCurrentScans(db, conn, ThisServer);
        }

        /// <summary>
        /// Deletes the old packages from database.
        /// </summary>
        /// <param name="conn">The database connection.</param>
        /// <param name="db">The database.</param>
        private void DeleteOldPackageSchedulesFromDatabase(IDbConnection conn, IDB db)
        {
            // Only a server that already has its tsysAsServers row gets executions created for its
            // package schedules and its open executions updated; old executions are deleted in
            // either case. Every exception in this method is swallowed without a log line.
            try
            {
                using (var result = SqlRepository.GetTsysAsServer(db, conn, ThisServer))
                {
                    if (result.Rows.Count > 0)
                    {
                        using (var schedulesResult = SqlRepository.GetPackageScheduleIds(db, conn, ThisServer))
                        {
                            foreach (DataRow rec in schedulesResult.Rows)
                            {
                                SqlRepository.InsertPackageExecutionForPackageSchedule(db, conn, Utils.FixDbNullInt(rec["PackageScheduleID"]), ThisServer);
                            }
                        }

                        using (var executionsResult = SqlRepository.GetPackageExecutionIds(db, conn, ThisServer))
                        {
                            foreach (DataRow rec in executionsResult.Rows)
                            {
                                SqlRepository.UpdatePackageExecution(db, conn, Utils.FixDbNullInt(rec["ExecutionID"]), ThisServer);
                            }
                        }
                    }
                }

                SqlRepository.DeleteOldPackageExecutions(db, conn);

            }
            catch
            {
            }
        }

        /// <summary>
        /// Add the disabled AD tsysASServers columns, in case they are not there.
        /// </summary>
        private void AddColumnsToTSysASServersForDisabledAD(IDbConnection conn, IDB db)
        {
            // A null result from the column probe is taken to mean the disabled-AD columns are
            // absent, and they are added.
            if (SqlRepository.GetSadduserColumn(db, conn) == null)
                SqlRepository.AddMissingTSysASServersDisabledADColumns(db, conn);
        }

        /// <summary>
        ///     Checks whether the license can be found and updates the InstallationMode-column accordingly. 
        /// </summary>
        internal void UpdateInstallationMode(IDbConnection conn, IDB db)
        {
            // No cloud configuration row gives NotInstalled; a license plus an uninstall registry
            // key gives FullInstall, except that Hybrid stays Hybrid while admin login is
            // disabled; a license without the key gives Cloud. Example: old Cloud with the key
            // present becomes FullInstall and is logged; old Hybrid with the key present and admin
            // login off stays Hybrid and nothing is written.
            try
            {
                InstallationMode oldValue = SqlRepository.GetInstallationMode(db, conn);
                InstallationMode newValue = oldValue;
                bool isLicenseInDatabase = SqlRepository.GetCloudConfigurationCount(db, conn) != 0;

                if (!isLicenseInDatabase)
                {
                    newValue = InstallationMode.NotInstalled;
                }
                else if (IsSoftwareInstalled(new List<string>
                         {
                             "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\Ralvorix_is1",
                             "SOFTWARE\\WOW6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\Ralvorix_is1"
                         }))
                {
                    if (oldValue != InstallationMode.Hybrid || SqlRepository.IsAdminLoginEnabled(db, conn))
                    {
                        newValue = InstallationMode.FullInstall;
                    }
                }
                else
                {
                    newValue = InstallationMode.Cloud;
                }

                if (newValue != oldValue)
                {
                    SqlRepository.UpdateInstallationMode(db, conn, newValue);
                    // Unknown is treated as never set, so the first assignment is logged as a set
                    // rather than as a change.
                    if (oldValue != InstallationMode.Unknown)
                    {
                        Logger.Info(
                            $"Changed installation mode from {EnumHelper.GetDescription(oldValue)} to {EnumHelper.GetDescription(newValue)}");
                    }
                    else
                    {
                        Logger.Info($"Set installation mode to {EnumHelper.GetDescription(newValue)}");
                    }

                    // The config cache reloaded here is the one on the global
                    // ServiceStart.ScanConfig instance.
                    ServiceStart.ScanConfig.TsysConfig.Update(conn);
                }
            }
            catch (Exception e)
            {
                // Any registry or database failure is only logged; the stored mode stays as it was
                // unless the update itself had already succeeded.
                Logger.Info(e,"Error setting InstallationMode.");
            }
        }

        /// <summary>
        /// If the software was installed, the uninstall registry entry should still be present.
        /// </summary>
        private static bool IsSoftwareInstalled(List<string> possibleRegistryPaths)
        {
            // Both the native and the WOW6432Node uninstall paths are tried, so an install of
            // either bitness is found; the first key that opens returns true and is disposed right
            // away.
            foreach  (string registryPath in possibleRegistryPaths)
            {
                using (RegistryKey regkeyuninstall = Registry.LocalMachine.OpenSubKey(registryPath, false))
                {
                    if (regkeyuninstall != null)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Update assetstate based on registry
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="db"></param>
        private bool UpdateAssetState(IDbConnection conn, IDB db)
        {
            // Registry and database are reconciled one way each: an empty database value is filled
            // from the registry, and a set database value overwrites a differing registry value.
            // Example: registry "A" with a null database value gives database "A" and returns
            // true; registry "a" with database "A" counts as equal ignoring case and nothing is
            // written.
            bool assetstateUpdated = false;
            var registryState = registryManager.GetAssetStateFromRegistry();
            // With no registry value nothing is synchronized, even when the database holds one.
            if (string.IsNullOrEmpty(registryState))
            {
                return assetstateUpdated;
            }

            using (var result = db.ExecuteDataset(conn, "select assetstate from tsysconfig", new IDbDataParameter[0]))
            {
                if (result.Rows.Count == 0)
                {
                    return assetstateUpdated;
                }

                object assetstate = result.Rows[0]["assetstate"];
                if (assetstate == DBNull.Value || assetstate.ToString() == string.Empty)
                {
                    // The WHERE clause repeats the empty check so only a still-blank value is
                    // replaced; this overload is called without the conn argument.
                    db.ExecuteNonQuery(
                        "update tsysconfig set assetstate = @assetstate where assetstate is null or assetstate = ''",
                        new[] { db.NewDBParameter("@assetstate", registryState) });
                    assetstateUpdated = true;
                }
                else
                {
                    if (!string.Equals(assetstate.ToString(), registryState, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // Writing back to the registry does not count as a change, so on its own
                        // it does not stamp the config update date.
                        registryManager.WriteAssetStateToRegistry(assetstate.ToString());
                    }
                }
            }

            return assetstateUpdated;
        }

        /// <summary>
        /// A database context is wrapped around the caller's connection and disposed at the end.
        /// The system package must exist and still carry its system Changedby value; otherwise
        /// nothing is updated.
        /// </summary>
        internal void UpgradeDeploymentPackages(IDbConnection conn)
        {
            using (var dbContext = new DatabaseContext(conn))
            {
                var ralvorixPackage = systemPackageManager.GetSystemPackage(RalvorixUpgradePackageId, dbContext);

                if (ralvorixPackage == null)
                {
                    Logger.LogSection(LogSection.DataBaseUpdate, LogLevel.Screen, $"The deployment package with ID '{RalvorixUpgradePackageId}' is not found.", LoggingType.NoPrefix);
                    return;
                }

                // Packages whose Changedby is not Ralvorix are left alone, so user edits to the
                // package are never overwritten.
                if (!ralvorixPackage.Changedby.CaseInsensitiveEquals("Ralvorix"))
                {
                    return;
                }

                // All conditions that need raising are saved in a single call, and nothing is
                // saved when the list is empty.
                var conditionsToUpdate = GetPackageStepConditionsToUpdate(dbContext);

                if (conditionsToUpdate.Count > 0)
                {
                    packageStepConditionManager.UpdatePackageStepConditions(conditionsToUpdate, dbContext);
                }
            }
        }

        private List<PackageStepCondition> GetPackageStepConditionsToUpdate(IDbContext dbContext)
        {
            var updatedPackageStepConditions = new List<PackageStepCondition>();

            AddPackageStepConditionIfNeedsUpdate(RalvorixUpgradePackageVersionConditionId, dbContext, updatedPackageStepConditions);
            AddPackageStepConditionIfNeedsUpdate(RalvorixUpgradePackageScanServerVersionConditionId, dbContext, updatedPackageStepConditions);

            return updatedPackageStepConditions;
        }

        private void AddPackageStepConditionIfNeedsUpdate(
            int packageStepConditionId,
            IDbContext dbContext,
            List<PackageStepCondition> packageStepConditions)
        {
            // A condition is raised only when CompareVersions returns a positive value for
            // ServiceVersion against the stored Value; the Value then becomes ServiceVersion and
            // the object is queued for saving. An equal or later stored version is left alone, and
            // a missing condition is logged and skipped.
            var packageStepCondition = packageStepConditionManager.GetPackageStepCondition(packageStepConditionId, dbContext);

            if (packageStepCondition == null)
            {
                Logger.LogSection(LogSection.DataBaseUpdate, LogLevel.Screen, $"The deployment package condition step with ID '{packageStepConditionId}' is not found.", LoggingType.NoPrefix);
                return;
            }

            if (MyStrings.CompareVersions(ServiceVersion, packageStepCondition.Value) > 0)
            {
                packageStepCondition.Value = ServiceVersion;
                packageStepConditions.Add(packageStepCondition);
            }
        }

        /// <summary>
        ///     Contains all data for the whole deployment process
        /// </summary>
        public PackageDeploymentQueuesV2 PackageDeploymentQueuesV2 { get; } = new PackageDeploymentQueuesV2();

        /// <summary>
        ///     List of packages ready to be deployed
        /// </summary>
        /// <value>The deployer wait queue.</value>
        public List<KeyValuePair<long, DeploymentPackage>> DeployerWaitQueue
        {
            // The lock guards only reading and swapping the list reference; the returned list
            // itself is not synchronized, so callers that change it need their own coordination.
            get
            {
                lock (deployerWaitQueueLock)
                    return deployerWaitQueue;
            }
            set
            {
                lock (deployerWaitQueueLock)
                    deployerWaitQueue = value;
            }
        }

        /// <summary>
        ///     List of packages ready to be deployed
        /// </summary>
        /// <value>The package schedule list.</value>
        public List<DeploymentPackage> PackageScheduleList
        {
            // Backed by an instance list, like PackageProcessList and DeployerWaitQueue, unlike
            // the static deployment lists below.
            get
            {
                lock (packageScheduleListLock)
                    return packageScheduleList;
            }
            set
            {
                lock (packageScheduleListLock)
                    packageScheduleList = value;
            }
        }

        /// <summary>
        ///     List of packages in progress
        /// </summary>
        /// <value>The package process list.</value>
        public List<DeploymentPackage> PackageProcessList
        {
            get
            {
                lock (packageProcessListLock)
                    return packageProcessList;
            }
            set
            {
                lock (packageProcessListLock)
                    packageProcessList = value;
            }
        }

        /// <summary>
        ///     List of packages that are about to be deployed. (The packages get removed from the package schedule list before
        ///     this list)
        /// </summary>
        /// <value>The deployment schedule list.</value>
        public List<DeploymentPackage> DeploymentScheduleList
        {
            // The backing list is static and shared by every instance, while its lock object is
            // per instance. Refresh clears this list through the getter when a deployment change
            // arrives and deployments V2 is off.
            get
            {
                lock (deploymentScheduleListLock)
                    return deploymentScheduleList;
            }
            set
            {
                lock (deploymentScheduleListLock)
                    deploymentScheduleList = value;
            }
        }

        /// <summary>
        ///     List of packages that still need to deploy after a scan
        /// </summary>
        /// <value>The deployment after scan list.</value>
        public List<DeploymentPackage> DeploymentAfterScanList
        {
            // Also a static backing list; Refresh clears it together with DeploymentScheduleList.
            get
            {
                lock (deploymentAfterScanListLock)
                    return deploymentAfterScanList;
            }
            set
            {
                lock (deploymentAfterScanListLock)
                    deploymentAfterScanList = value;
            }
        }

        /// <summary>
        ///     List of packages to deploy as soon as possible.
        /// </summary>
        /// <value>The deployment run now list.</value>
        public List<DeploymentPackage> DeploymentRunNowList
        {
            // Static backing list, shared by all instances.
            get
            {
                lock (deploymentRunNowListLock)
                    return deploymentRunNowList;
            }
            set
            {
                lock (deploymentRunNowListLock)
                    deploymentRunNowList = value;
            }
        }

        /// <summary>
        ///     The package deployment queue, ordered by priority.
        /// </summary>
        /// <value>The deployment process priority queue.</value>
        public IHeap<long, DeploymentPackage> DeploymentProcessPriorityQueue
        {
            // The heap is a static FibonacciHeap keyed by a long priority and shared by all
            // instances; the lock covers only the reference.
            get
            {
                lock (deploymentProcessPriorityQueueLock)
                    return deploymentProcessPriorityQueue;
            }

            set
            {
                lock (deploymentProcessPriorityQueueLock)
                    deploymentProcessPriorityQueue = value;
            }
        }

        /// <summary>
        /// The afterScanDeployQueue object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static ConcurrentQueue<string> afterScanDeployQueue = new ConcurrentQueue<string>();

        /// <summary>
        /// Gets or sets the After-scan deploy queue from agent branch
        /// </summary>
        /// <value>The AfterScanDeployQueue.</value>
        public ConcurrentQueue<string> AfterScanDeployQueue
        {
            // The queue is static and itself concurrent, so enqueue and dequeue need no lock; the
            // lock only covers swapping the whole queue.
            get
            {
                lock (afterScanDeployQueueLock)
                    return afterScanDeployQueue;
            }
            set
            {
                lock (afterScanDeployQueueLock)
                    afterScanDeployQueue = value;
            }
        }

        /// <summary>
        /// Gets or sets the time of the last processed deployment change.
        /// </summary>
        public DateTime LastDeployment
        {
            // Holds the tsysupdate Deployment timestamp last processed by Refresh; a differing
            // timestamp triggers a schedule reload.
            get
            {
                lock (lastDeploymentLock)
                    return lastDeployment;
            }
            set
            {
                lock (lastDeploymentLock)
                    lastDeployment = value;
            }
        }

        /// <summary>
        /// Gets or sets the time of the last executed relay request.
        /// </summary>
        public DateTime LastRelayRequestExecution
        {
            // Holds the LsAgentConfiguration timestamp last handled by RequestRelayValidation.
            get
            {
                lock (lastRelayRequestExecutionLock)
                    return lastRelayRequestExecution;
            }
            set
            {
                lock (lastRelayRequestExecutionLock)
                    lastRelayRequestExecution = value;
            }
        }

        /// <summary>
        /// Sets the latest event log time that was received for a given asset. If the asset ID is known
        /// already, the value is only replaced by a later one.
        /// </summary>
        /// <param name="assetId"> The asset ID</param>
        /// <param name="lastEvent"> The latest log time that was received for the asset </param>
        public void SetLastScannedEvent(int assetId, DateTime lastEvent)
        {
            // Keeps the latest time per asset: with 10:00 stored, 09:00 is ignored and 11:00
            // replaces it.
            lock (lastScannedEventsCacheLock)
            {
                if (!lastScannedEventsCache.ContainsKey(assetId) || lastScannedEventsCache[assetId] < lastEvent)
                {
                    lastScannedEventsCache[assetId] = lastEvent;
                }
            }
        }

        /// <summary>
        /// Gets the latest log time that was received for a given asset from a scan.
        /// </summary>
        /// <param name="assetId"> The asset ID </param>
        /// <param name="conn"> A database connection </param>
        /// <param name="db"> A database interface </param>
        /// <returns> A nullable DateTime of a latest logtime, null if no logtime for the given ID is known </returns>
        public DateTime? GetLastScannedEvent(int assetId, IDbConnection conn, IDB db)
        {
            // Only if it wasn't yet known, get it from the database
            lock (lastScannedEventsCacheLock)
            {
                // A cached value is returned without touching the database; otherwise the newest
                // tblNtlog time is read while the lock is held, so other callers wait for that
                // query. A miss is not cached, so an asset with no log rows is queried again on
                // every call.
                if (lastScannedEventsCache.ContainsKey(assetId))
                {
                    return lastScannedEventsCache[assetId];
                }
                else
                {
                    DateTime? dbResult = Utils.FixDbNullNullableDateTime(db.ExecuteScalar(conn,
                        "SELECT MAX(TimeGenerated) FROM tblNtlog WHERE AssetID=@id",
                        new[] { db.NewDBParameter("@id", assetId) }));
                    // DateTime.MinValue is handled like a missing result, and null is returned.
                    if (dbResult.HasValue && dbResult.Value != DateTime.MinValue)
                    {
                        lastScannedEventsCache[assetId] = dbResult.Value;
                        return dbResult;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Retrieves the latest event log times for the assets of this scan server from the database.
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="db"></param>
        public void InitLastScannedEvents(IDbConnection conn, IDB db)
        {
            // Unlike SetLastScannedEvent, this overwrites entries unconditionally with the
            // database maximum for each asset of this server. A value that
            // GetSafeDateTimeFromObject maps to DateTime.MinValue is stored as it is, and
            // GetLastScannedEvent then returns it from the cache instead of null.
            using (DataTable dataTable = db.ExecuteDataset(conn,
                "SELECT ntl.AssetID, MAX(ntl.TimeGenerated) TimeGenerated FROM tblNtlog ntl INNER JOIN tblAssets a ON ntl.AssetID=a.AssetID WHERE a.Scanserver=@s GROUP BY ntl.AssetID",
                new[] { db.NewDBParameter("@s", ThisServer) }))
            {
                lock (lastScannedEventsCacheLock)
                {
                    foreach (DataRow rec in dataTable.Rows)
                    {
                        int assetId = Utils.FixDbNullInt(rec["AssetID"]);
                        lastScannedEventsCache[assetId] = GetSafeDateTimeFromObject(rec["TimeGenerated"]);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the latest uptime that was received for a given asset. If the asset ID is known
        /// already, the value is only replaced by a later one.
        /// </summary>
        /// <param name="assetId"> The asset ID </param>
        /// <param name="lastEvent"> The latest uptime that was received for the asset </param>
        public void SetLastScannedUptime(int assetId, DateTime lastEvent)
        {
            // Same latest-wins rule as SetLastScannedEvent, applied to the uptime cache.
            lock (lastScannedUptimesCacheLock)
            {
                if (!lastScannedUptimesCache.ContainsKey(assetId) || lastScannedUptimesCache[assetId] < lastEvent)
                {
                    lastScannedUptimesCache[assetId] = lastEvent;
                }
            }
        }

        /// <summary>
        /// Gets the latest uptime that was received for a given asset from a scan, or null if no value is known
        /// </summary>
        /// <param name="assetId"></param>
        /// <param name="conn"></param>
        /// <param name="db"></param>
        /// <returns> A nullable DateTime of a latest log time, null if no log time for the given ID is known </returns>
        public DateTime? GetLastScannedUptime(int assetId, IDbConnection conn, IDB db)
        {
            // Only if it wasn't yet known, get it from the database
            lock (lastScannedUptimesCacheLock)
            {
                if (lastScannedUptimesCache.ContainsKey(assetId))
                {
                    return lastScannedUptimesCache[assetId];
                }
                else
                {
                    DateTime? dbResult = Utils.FixDbNullNullableDateTime(db.ExecuteScalar(conn,
                        "SELECT MAX(EventTime) FROM tblUptime WHERE AssetID=@id",
                        new[] { db.NewDBParameter("@id", assetId) }));
                    // Only a null result counts as missing here; unlike the event lookup,
                    // DateTime.MinValue would be cached and returned.
                    if (dbResult.HasValue)
                    {
                        lastScannedUptimesCache[assetId] = dbResult.Value;
                        return dbResult;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Retrieves the latest uptimes for the assets of this scan server from the database.
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="db"></param>
        public void InitLastScannedUptimes(IDbConnection conn, IDB db)
        {
            // Loads uptime maxima for this server's assets, overwriting whatever the cache held
            // for them.
            using (DataTable dataTable = db.ExecuteDataset(conn,
                "SELECT ut.AssetID, MAX(ut.EventTime) EventTime FROM tblUptime ut INNER JOIN tblAssets a ON ut.AssetID=A.AssetID WHERE a.Scanserver=@s GROUP BY ut.AssetID",
                new[] { db.NewDBParameter("@s", ThisServer) }))
            {
                lock (lastScannedUptimesCacheLock)
                {
                    foreach (DataRow rec in dataTable.Rows)
                    {
                        int assetId = Utils.FixDbNullInt(rec["AssetID"]);
                        lastScannedUptimesCache[assetId] = GetSafeDateTimeFromObject(rec["EventTime"]);
                    }
                }
            }
        }

        /// <summary>
        /// Null or DBNull give DateTime.MinValue, a string is parsed with Convert.ToDateTime under
        /// the current culture, and anything else goes through FixDbNullDateTime. A string the
        /// current culture cannot parse throws FormatException to the caller.
        /// </summary>
        private static DateTime GetSafeDateTimeFromObject(object databaseObject)
        {
            if (databaseObject is null || databaseObject == DBNull.Value)
            {
                return DateTime.MinValue;
            }

            if (databaseObject is string dateString)
            {
                return Convert.ToDateTime(dateString);
            }

            return Utils.FixDbNullDateTime(databaseObject);
        }

        /// <summary>
        /// The lastScannedEventsCache object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ReaderWriterLockSlim lastScannedEventsCacheLock = new ReaderWriterLockSlim();
        /// <summary>
        /// Both dictionaries are touched only inside lock statements on their ReaderWriterLockSlim
        /// objects, which serve purely as monitor targets, so every read and write is exclusive.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Dictionary<int, DateTime> lastScannedEventsCache = new Dictionary<int, DateTime>();

        /// <summary>
        /// The lastScannedUptimesCache object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ReaderWriterLockSlim lastScannedUptimesCacheLock = new ReaderWriterLockSlim();
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Dictionary<int, DateTime> lastScannedUptimesCache = new Dictionary<int, DateTime>();

        /// <summary>
        /// CachedLicense cache object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ILicenseCache licenseCache;

        /// <summary>
        ///     Builds the license cache.
        /// </summary>
        /// <returns></returns>
        public ILicenseCache BuildLicenseCache()
        {
            // Builds a fresh cache but does not store it; the caller must assign it to
            // LicenseCache for IsOverAssetLimit and Refresh to use it. Reading
            // privacyManager.Value here resolves the lazy privacy manager.
            return LicenseCacheBuilder.BuildLicenseCache(StaticKeyEncryption, ThisServer, SqlRepository, dateTimeService, privacyManager.Value, systemUpdateRepository);
        }

        /// <summary>
        ///     Determines whether the scanserver has reached the asset limit for the current license
        /// </summary>
        /// <param name="connection">A database connection</param>
        /// <returns> Whether or not the scanserver has reached the asset limit </returns>
        public bool IsOverAssetLimit(IDbConnection connection)
        {
            // A null cache or license counts as not over the limit.
            return licenseCache?.License?.IsOverAssetLimit(connection) == true;
        }

        /// <summary>
        /// Gets the registry, file and serial configuration as a zipped stream.
        /// </summary>
        public MemoryStream GetMemConfigZippedStream()
        {
            // The three config dumps are each followed by a "------" line, so a reader can split
            // the unzipped text back into the registry, file and serial sections.
            return ZippingUtils.GZipStringToMemoryStream(
                TsysRegistry.CreateString() + "------\r\n" +
                TsysFiles.CreateString() + "------\r\n" +
                TsysSerialsCache.CreateString() + "------\r\n");
        }

        /// <summary>
        /// Gets or sets the cache for displays that can be sent via the extended display portion of the monitor tag
        /// </summary>
        /// <value>The ExtendedDisplayUniCache</value>
        public List<ExtendedDisplayUni> ExtendedDisplayUniCache
        {
            get { return this.extendedDisplayUniCache; }
            set { this.extendedDisplayUniCache = value; }
        }

        /// <summary>
        /// Gets or sets the cached file hash for the extended display file (local or external)
        /// </summary>
        public string CachedMonitorFileHash
        {
            get { return this.cachedMonitorFileHash; }
            set { this.cachedMonitorFileHash = value; }
        }

        /// <summary>
        ///     Refreshes the configuration caches using a new database connection.
        /// </summary>
        public void Refresh(IDB db, IDateTimeService dateTimeService)
        {
            // A new connection is opened just for this refresh and disposed afterwards; 109 is
            // passed to NewDbConnection unchanged.
            using (IDbConnection conn = DB.Instance.NewDbConnection(109))
            {
                Refresh(conn, db, dateTimeService);
            }
        }

        /// <summary>
        ///     Refreshes the configuration caches whose update time in tsysupdate has changed.
        /// </summary>
        public void Refresh(IDbConnection sqlConn, IDB db, IDateTimeService dateTimeService)
        {
            // tsysupdate keeps one timestamp column per configuration area, and each entry hands
            // its column's value to the matching cache's Update. Failures are isolated per column
            // by UpdateColumns and per cache by UpdateCaches; the outer catch logs anything else,
            // leaving caches updated so far in their new state.
            try
            {
                using (DataTable result = db.ExecuteDataset(sqlConn, "SELECT * FROM tsysupdate", new IDbDataParameter[0]))
                {
                    // Without a tsysupdate row nothing is refreshed at all.
                    if (result == null || result.Rows.Count <= 0)
                    {
                        Logger.Info("Refresh config: Cannot load data from tsysupdate");
                        return;
                    }

                    // Only the first row is read; InitDatabase makes sure one exists.
                    DataRow row = result.Rows[0];

                    // Config runs in the first batch, so the License entry later in this pass
                    // reads an InstallStatus that is already current.
                    var configColumns = new Dictionary<string, Action<DateTime?>>
                    {
                        {
                            ConfigUpdateItem.Config.ToString(), date =>
                            {
                                // The mode is captured before Update so a change can be logged;
                                // nothing is logged when Update reports no change, when there was
                                // no previous config, or when the previous mode was Unknown.
                                InstallationMode? previousMode = TsysConfig?.Config?.InstallationMode;
                                if (TsysConfig.Update(sqlConn, date) && previousMode.HasValue
                                    && previousMode != InstallationMode.Unknown
                                    && previousMode != TsysConfig.Config.InstallationMode)
                                {
                                    Logger.Info($"Changed installation mode from {EnumHelper.GetDescription(previousMode)} to {EnumHelper.GetDescription(TsysConfig.Config.InstallationMode)}");
                                }
                            }
                        },
                        { ConfigUpdateItem.IPScanRanges.ToString(), date => TsysIpScanRanges.Update(sqlConn, date) },
                        { ConfigUpdateItem.RemoteConfiguration.ToString(), date => RemoteConfigurationCache.Update(sqlConn, date) },
                        { ConfigUpdateItem.CloudConfiguration.ToString(), date => CloudConfigurationCache.Update(sqlConn, date) }
                    };

                    // Added only under the same toggle the constructor uses, because
                    // CloudEncryptionCache is null otherwise.
                    if (FeatureTogglesProvider.IsCloudScanningCredentialEncryptionEnabled)
                    {
                        configColumns.Add(ConfigUpdateItem.CloudEncryption.ToString(), date => CloudEncryptionCache.Update(sqlConn, date));
                    }

                    // A null interval means these columns are refreshed on every pass.
                    UpdateColumns(row, configColumns, null);

                    // The Credentials column drives the main credential cache and every relation
                    // cache below, which all receive the same timestamp; the main cache runs
                    // first, and its failure is logged without stopping the relation caches.
                    DateTime? credentialsUpdated = Utils.FixDbNullNullableDateTime(row[ConfigUpdateItem.Credentials.ToString()]);
                    try
                    {
                        TsysCredentials.Update(sqlConn, credentialsUpdated);
                    }
                    catch (Exception ex)
                    {
                        Logger.Info(ex, "Error while refreshing config: TsysCredentials.");
                    }

                    // Relation caches linking credentials to IP ranges and to each scanning target
                    // type; each one is updated in its own try block.
                    UpdateCaches(credentialsUpdated, sqlConn, new List<RelationsCache<int, int>>
                    {
                        TsysIPRangeCredentials,
                        TsysO365ScanningTargetCredentials,
                        TsysO365V2ScanningTargetCredentials,
                        TsysAwsScanningRegionCredentials,
                        TsysAzureScanningTargetCredentials,
                        TsysIntuneScanningTargetCredentials,
                        TsysIntuneV2ScanningTargetCredentials,
                        TsysChromeOsScanningTargetCredentials,
                        TsysSccmScanningTargetCredentials,
                        TsysAirWatchScanningTargetCredentials
                    });

                    // Azure AD credential relations are refreshed only under the same toggle that
                    // created the Azure AD target cache.
                    if (FeatureTogglesProvider.IsMsGraphAzureAdScanningEnabled)
                    {
                        UpdateCaches(credentialsUpdated, sqlConn, new List<RelationsCache<int, int>> { TsysAzureAdScanningTargetCredentials });
                    }

                    // These relation caches use case-insensitive string keys, hence the separate
                    // UpdateCaches overload.
                    UpdateCaches(credentialsUpdated, sqlConn, new List<CaseInsensitiveRelationsCache<int>>
                    {
                        TsysDomainCredentials,
                        TsysUniqueWindowsCredentials,
                        TsysUniqueIpCredentials
                    });

                    // Scan-time lookup data (wait times, files, registry, serials, ignored events)
                    // is refreshed without a throttle.
                    UpdateColumns(row, new Dictionary<string, Action<DateTime?>>
                    {
                        { ConfigUpdateItem.WaitTime.ToString(), date => TsysWaitTime.Update(sqlConn, date) },
                        { ConfigUpdateItem.Files.ToString(), date => TsysFiles.Update(sqlConn, date) },
                        { ConfigUpdateItem.Registry.ToString(), date => TsysRegistry.Update(sqlConn, date) },
                        { ConfigUpdateItem.Serials.ToString(), date => TsysSerialsCache.Update(sqlConn, date) },
                        { ConfigUpdateItem.EventIgnore.ToString(), date => TsysEventIgnore.Update(sqlConn, date) }
                    }, null);

                    // The write lock spans both cache updates and the rebuild of
                    // eventAlertDefinitions, so EventAlerts, which copies under the read lock,
                    // never sees a half-built list. The rebuild runs on every refresh, not only
                    // when the caches changed.
                    DateTime? eventAlertsUpdated = Utils.FixDbNullNullableDateTime(row[ConfigUpdateItem.EventAlerts.ToString()]);
                    eventAlertsLock.EnterWriteLock();
                    try
                    {
                        try
                        {
                            TsysEventAlerts.Update(sqlConn, eventAlertsUpdated);
                            TsysEventfilter.Update(sqlConn, eventAlertsUpdated);
                            UpdateEventAlertCollection();
                        }
                        catch (Exception ex)
                        {
                            Logger.Info(ex, "Error while refreshing config: EventAlerts.");
                        }
                    }
                    finally
                    {
                        // Released in finally so a failure inside still frees the lock for
                        // readers.
                        eventAlertsLock.ExitWriteLock();
                    }

                    // The filter is rebuilt only when this Update reports a change, from the
                    // current TsysMacBlacklist contents.
                    DateTime? macBlacklistUpdated = Utils.FixDbNullNullableDateTime(row["MacBlacklist"]);
                    if (TsysMacBlacklist.Update(sqlConn, macBlacklistUpdated))
                    {
                        MacAddressBlackListFilter = new MacAddressBlackListFilter(new FileLogger(LogSection.TSysCaching), TsysMacBlacklist);
                    }

                    // changed collects the results of the ADSI and user schedule updates; the user
                    // schedule entry reloads the ADSI-to-NetBIOS domain map when either reported a
                    // change, counting the ADSI entry only when it ran earlier in this
                    // enumeration.
                    bool changed = false;
                    UpdateColumns(row, new Dictionary<string, Action<DateTime?>>
                    {
                        { ConfigUpdateItem.MacBlacklist.ToString(), date => TsysMacBlacklist.Update(sqlConn, date) },
                        { ConfigUpdateItem.ManufacturerTranslation.ToString(), date => TsysManufacturerTranslation.Update(sqlConn, date) },
                        { ConfigUpdateItem.ModelTranslation.ToString(), date => TsysModelTranslation.Update(sqlConn, date) },
                        { ConfigUpdateItem.SerialTranslation.ToString(), date => TsysSerialTranslation.Update(sqlConn, date) },
                        { ConfigUpdateItem.SystemSkuTranslation.ToString(), date => TsysSystemSkuTranslation.Update(sqlConn, date) },
                        { ConfigUpdateItem.AsServers.ToString(), date => TsysAsServersCache.Update(sqlConn, date) },
                        { ConfigUpdateItem.AssetGroups.ToString(), date => TblAssetGroups.Update(sqlConn, date) },
                        { ConfigUpdateItem.AssetGroupScan.ToString(), date => TsysAssetGroupScan.Update(sqlConn, date) },
                        { ConfigUpdateItem.AsOU.ToString(), date => TsysAsOU.Update(sqlConn, date) },
                        { ConfigUpdateItem.AdsiSchedule.ToString(), date => changed |= TsysAdsiSchedule.Update(sqlConn, date) },
                        {
                            ConfigUpdateItem.UserSchedule.ToString(), date =>
                            {
                                // The map is read from the AD object and replaces the helper's
                                // current mapping.
                                changed |= TsysUserSchedule.Update(sqlConn, date);
                                if (changed)
                                {
                                    Helper.DomainAdsiToNetbios.SetDomainAdsiToNetbios(AD.ADObject.GetDomainAdsiToNetbios());
                                }
                            }
                        },
                        { ConfigUpdateItem.DomainExclude.ToString(), date => TsysDomainExclude.Update(sqlConn, date) },
                        { ConfigUpdateItem.IPExclude.ToString(), date => TsysIPExclude.Update(sqlConn, date) },
                        { ConfigUpdateItem.AssetTypeExclude.ToString(), date => TsysAssetTypeExclude.Update(sqlConn, date) },
                        { ConfigUpdateItem.AsWorkgroups.ToString(), date => TsysAsWorkgroups.Update(sqlConn, date) },
                        { ConfigUpdateItem.LogSchedule.ToString(), date => TsysLogSchedule.Update(sqlConn, date) },
                        { ConfigUpdateItem.OidLookup.ToString(), date => TsysOidLookup.Update(sqlConn, date) },
                        { ConfigUpdateItem.DoNotScan.ToString(), date => TsysDoNotScan.Update(sqlConn, date) },
                        { ConfigUpdateItem.DomainControllers.ToString(), date => TsysDomainControllers.Update(sqlConn, date) },
                        { ConfigUpdateItem.AsDomains.ToString(), date => TsysAsDomainsCache.Update(sqlConn, date) },
                        { ConfigUpdateItem.AsSites.ToString(), date => TsysAsSites.Update(sqlConn, date) },
                        { ConfigUpdateItem.MailConfig.ToString(), date => TsysMailConfig.Update(sqlConn, date) },
                        { ConfigUpdateItem.EmailAccounts.ToString(), date => HtblEmailAccounts.Update(sqlConn, date) },
                        { ConfigUpdateItem.EmailFilters.ToString(), date => HtblEmailFilters.Update(sqlConn, date) },
                        { ConfigUpdateItem.EmailTemplates.ToString(), date => HtblEmailTemplates.Update(sqlConn, date) },
                        { ConfigUpdateItem.AgentOptions.ToString(), date => HtblAgentOptions.Update(sqlConn, date) },
                        {
                            ConfigUpdateItem.License.ToString(), date => LicenseCache.RefreshLicense(
                                date, sqlConn, (int)TsysConfig.Config.InstallStatus, LicenseHashes.GetKnownHashes())
                        },
                        { ConfigUpdateItem.IPLocations.ToString(), date => TsysIPLocations.Update(sqlConn, date) },
                        { ConfigUpdateItem.FooterAttachments.ToString(), date => HtblFooterAttachements.Update(sqlConn, date) },
                        { ConfigUpdateItem.Office365ScanningTargets.ToString(), date => Office365ScanningTargetCache.Update(date, sqlConn) },
                        { ConfigUpdateItem.Office365V2ScanningTargets.ToString(), date => Office365V2ScanningTargetCache.Update(date, sqlConn) },
                        { ConfigUpdateItem.AwsScanningRegions.ToString(), date => AwsScanningRegions.Update(date, sqlConn) },
                        { ConfigUpdateItem.AzureScanningTargets.ToString(), date => AzureScanningTargetCache.Update(date, sqlConn) },
                        { ConfigUpdateItem.IntuneScanningTargets.ToString(), date => IntuneScanningTargetCache.Update(date, sqlConn) },
                        { ConfigUpdateItem.IntuneV2ScanningTargets.ToString(), date => IntuneV2ScanningTargetCache.Update(date, sqlConn) },
                        { ConfigUpdateItem.ChromeOsScanningTargets.ToString(), date => ChromeOsScanningTargetCache.Update(date, sqlConn) },
                        { ConfigUpdateItem.PerformanceCounterTargets.ToString(), date => PerformanceCounterTargetsCache.Update(date, sqlConn) },
                        { ConfigUpdateItem.SccmScanningTargets.ToString(), date => SccmScanningTargetCache.Update(date, sqlConn) },
                        { ConfigUpdateItem.AirWatchScanningTargets.ToString(), date => AirWatchScanningTargetCache.Update(date, sqlConn) }
                    }, null);

                    // Guarded twice, by the toggle and by the null-conditional call, since the
                    // cache exists only when the toggle was on at construction.
                    if (FeatureTogglesProvider.IsMsGraphAzureAdScanningEnabled)
                    {
                        UpdateColumns(row, new Dictionary<string, Action<DateTime?>>
                        {
                            { ConfigUpdateItem.AzureAdScanningTargets.ToString(), date => AzureAdScanningTargetCache?.Update(date, sqlConn) }
                        }, null);
                    }

                    UpdateColumns(row, new Dictionary<string, Action<DateTime?>>
                    {
                        { ConfigUpdateItem.LdapConfiguration.ToString(), date => LdapConfigurationCache.Update(sqlConn, date) }
                    }, null);

                    // The 30-second throttle: with the column at 12:00:00 and database time
                    // 12:00:20 the update is skipped, and at 12:00:31 it runs; a null column
                    // always runs.
                    UpdateColumns(row, new Dictionary<string, Action<DateTime?>>
                    {
                        { ConfigUpdateItem.InitialNetworkInterfaces.ToString(), date => InitialNetworkInterfacesCache.Update(date, sqlConn) }
                    }, 30);

                    // Relay requests are checked only when a license exists and grants feature
                    // access.
                    if (LicenseCache.HasLicense && LicenseCache.License.HasAccessToFeatures())
                    {
                        RequestRelayValidation(sqlConn, row);
                    }

                    // Schedules are reloaded only when the Deployment column is set and differs
                    // from LastDeployment. The lists are cleared, then reloaded, and only then is
                    // LastDeployment advanced, so a reload that throws is tried again on the next
                    // refresh.
                    if (LicenseCache.License.IsDeploymentAllowed())
                    {
                        string deploymentColumn = ConfigUpdateItem.Deployment.ToString();
                        if (row[deploymentColumn] != DBNull.Value &&
                            LastDeployment != Convert.ToDateTime(row[deploymentColumn]))
                        {
                            if (FeatureTogglesProvider.UseDeploymentsV2)
                            {
                                // Under V2 the lists live on PackageDeploymentQueuesV2 and are
                                // cleared under that object's own locks; otherwise the static
                                // lists behind DeploymentScheduleList and DeploymentAfterScanList
                                // are cleared.
                                lock (PackageDeploymentQueuesV2.DeploymentScheduleListLock)
                                    PackageDeploymentQueuesV2.DeploymentScheduleList.Clear();

                                lock (PackageDeploymentQueuesV2.DeploymentAfterScanListLock)
                                    PackageDeploymentQueuesV2.DeploymentAfterScanList.Clear();
                            }
                            else
                            {
                                DeploymentScheduleList.Clear();
                                DeploymentAfterScanList.Clear();
                            }

                            // This method's dateTimeService parameter, not the field, is handed on
                            // here, along with a new asset factory bound to this object.
                            DeploymentCleanup.RefreshPackageSchedules(sqlConn, db, this, dateTimeService, new BaseClasses.AssetFactory(this));
                            LastDeployment = Convert.ToDateTime(row[deploymentColumn]);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Info(ex, "Error while refreshing config");
            }
        }

        /// <summary>
        /// Cache the extended displays for use in a share
        /// </summary>
        /// <param name="file">file model which contains file to parse and file hash</param>
        /// <param name="isEncrypted"> True if the file is encrypted, false otherwise</param>
        /// <param name="logCaching">Log caching result</param>
        public void CacheExtendedDisplays(
            ExternalResource file = null,
            bool isEncrypted = true,
            bool logCaching = false)
        {
            // A new ExtendedDisplayUniCache builds the list from the given resource file, or is
            // passed null when file is null, and the result replaces the list wholesale. The hash
            // then records the source: the resource's own hash, or GetOriginalMonitorFileHash when
            // no file was given.
            var extendedDisplayUniCache = new ExtendedDisplayUniCache(this);
            ExtendedDisplayUniCache = extendedDisplayUniCache.GetExtendedDisplayUnis(file?.ResourceFile, isEncrypted);

            if (logCaching)
            {
                // The log mentions the external resource type only when a file was given.
                string resourceInfo = file != null ? $"External {file.Type} file was used." : string.Empty;
                Logger.LogSection(LogSection.Monitor, LogLevel.Screen, $"{ExtendedDisplayUniCache.Count} rows successfully loaded into extended display cache. {resourceInfo}", LoggingType.NoPrefix);
            }

            CachedMonitorFileHash = file != null ? file.ResourceFileHash : extendedDisplayUniCache.GetOriginalMonitorFileHash();
        }

        /// <summary>
        ///     Updates the Caches of a list of self updating caches, oswaitTime excluded
        /// </summary>
        private static void UpdateCaches(
            DateTime? serviceLastupdated,
            IDbConnection conn,
            List<RelationsCache<int, int>> caches)
        {
            // Each cache is updated in its own try, so one failing cache does not stop the rest;
            // the log names the failing cache type.
            foreach (RelationsCache<int, int> cache in caches)
            {
                try
                {
                    cache.Update(conn, serviceLastupdated);
                }
                catch (Exception ex)
                {
                    Logger.Info(ex, $"Error while refreshing credentials: {cache.GetType().Name}.");
                }
            }
        }

        /// <summary>
        ///     Updates the Caches of a list of self updating caches, oswaitTime excluded
        /// </summary>
        private void UpdateCaches(
            DateTime? serviceLastupdated,
            IDbConnection conn,
            List<CaseInsensitiveRelationsCache<int>> caches)
        {
            // Same per-cache isolation for the case-insensitive relation caches.
            foreach (CaseInsensitiveRelationsCache<int> cache in caches)
            {
                try
                {
                    cache.Update(conn, serviceLastupdated);
                }
                catch (Exception ex)
                {
                    Logger.Info(ex, $"Error while refreshing credentials: {cache.GetType().Name}.");
                }
            }
        }

        /// <summary>
        ///     Updates a list of dataTable columns and their respective Action.
        ///     If a scanInterval is given, a column is skipped while its last update lies within that interval.
        /// </summary>
        private void UpdateColumns(
            DataRow result,
            Dictionary<string, Action<DateTime?>> columnList,
            int? scanInterval)
        {
            // Each column is handled separately: a missing column makes the DataRow indexer throw,
            // which is logged with the column name before the next column continues. Entries run
            // in the dictionary's enumeration order.
            foreach (KeyValuePair<string, Action<DateTime?>> columnToAction in columnList)
            {
                try
                {
                    DateTime? date = Utils.FixDbNullNullableDateTime(result[columnToAction.Key]);
                    // With an interval, a column is skipped while database time is still within
                    // that many seconds after its timestamp; a null timestamp is never skipped.
                    if (scanInterval.HasValue && date.HasValue &&
                        dateTimeService.GetDatabaseDateTime() < date.Value.AddSeconds(scanInterval.Value))
                        continue;

                    columnToAction.Value(date);
                }
                catch (Exception ex)
                {
                    Logger.Info(ex, $"Error while refreshing config: {columnToAction.Key}.");
                }
            }
        }

        /// <summary>
        ///     Executes the pending relay requests when the agent configuration has changed since the last execution.
        /// </summary>
        /// <param name="sqlConn">The SQL connection.</param>
        /// <param name="result">The tsysupdate row.</param>
        private void RequestRelayValidation(IDbConnection sqlConn, DataRow result)
        {
            // Relay requests run at most once per LsAgentConfiguration timestamp: a null value, or
            // one equal to LastRelayRequestExecution, returns at once. The timestamp is recorded
            // even when this server has no relay config, so requests are not re-checked until the
            // value changes; an exception skips the recording and the next refresh tries again.
            try
            {
                DateTime? requestLicense = Utils.FixDbNullNullableDateTime(result["LsAgentConfiguration"]);

                if (!requestLicense.HasValue)
                    return;

                if (LastRelayRequestExecution == Utils.FixDbNullDateTime(result["LsAgentConfiguration"]))
                    return;

                // Both the context and the manager are disposed at the end; 561 is passed to the
                // factory unchanged, and the manager gets the server cache's ThisServer and the
                // current credential encryption.
                using (IDbContext dbContext = dbContextFactory.Create(sqlConn, 561))
                using (IEchoRelayConfigManager echoRelayConfigManager = echoRelayConfigManagerFactory.Create(TsysAsServersCache.ThisServer,
                    CredentialEncryption))
                {
                    //Check if the request is meant for this agent
                    if (echoRelayConfigManager.GetEchoRelayConfig(dbContext, ThisServer) != null)
                    {
                        echoRelayConfigManager.ExecuteRelayRequests(dbContext);
                    }

                    LastRelayRequestExecution = Utils.FixDbNullDateTime(result["LsAgentConfiguration"]);
                }
            }
            catch (Exception e)
            {
                Logger.DBG($"Could not validate request on relay: {e.Message} - {e.GetInnermostExceptionMessage()}");
            }
        }

        /// <summary>
        /// Called only from Refresh while the write lock is held, so the list can be cleared and
        /// refilled in place. Each alert gets the filters whose AlertID equals its Id, and the
        /// filter cache is scanned once per alert.
        /// </summary>
        private void UpdateEventAlertCollection()
        {
            eventAlertDefinitions.Clear();

            foreach (TsysEventAlertsCachedRow alert in TsysEventAlerts.GetData())
            {
                int id = alert.Id;
                var filters = new List<EventAlertFilter>();
                foreach (TsysEventfilterCachedRow filter in TsysEventfilter.GetData().Where(e => e.AlertID == id))
                {
                    filters.Add(new EventAlertFilter
                    {
                        Compare = filter.Compare,
                        Comparevalue = filter.CompareValue,
                        TheOperator = filter.Operator
                    });
                }

                eventAlertDefinitions.Add(new EventAlertDefinition
                {
                    ID = alert.Id,
                    Alertname = alert.AlertName,
                    MailRecipients = alert.Recipients,
                    Filters = filters
                });
            }
        }

        /// <summary>
        ///     Gets the event alerts.
        /// </summary>
        /// <value>The event alerts.</value>
        public IEnumerable<EventAlertDefinition> EventAlerts
        {
            get
            {
                try
                {
                    eventAlertsLock.EnterReadLock();
                    // Returns a copy of the list taken under the read lock; the definition objects
                    // inside are shared, not copied.
                    return new List<EventAlertDefinition>(eventAlertDefinitions);
                }
                finally
                {
                    eventAlertsLock.ExitReadLock();
                }
            }
        }

        /// <summary>
        /// The credential manager object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ICredentialManager credentialManager;

        /// <summary>
        /// Gets the credential manager.
        /// </summary>
        /// <value>The credential manager.</value>
        public ICredentialManager CredentialManager
        {
            get
            {
                return credentialManager;
            }
        }

        /// <summary>
        /// Gets the static password encoder to decode passwords from the file.
        /// </summary>
        /// <value>The static key encoder.</value>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly IPasswordEncoder staticKeyEncoder = new XTeaEncryption(true);
        /// <summary>
        /// Before InitCredentialEncryption, or when the manager has no static encoder, the shared
        /// static encoder created with true is used; afterwards the manager's encoder takes over.
        /// </summary>
        public IPasswordEncoder StaticKeyEncryption
        {
            get { return credentialEncryption?.StaticKeyEncryption ?? staticKeyEncoder; }
        }

        /// <summary>
        /// Gets the credential encryption for this service instance.
        /// </summary>
        /// <value>The Credential Encrypter.</value>
        public IPasswordEncoder CredentialEncryption => credentialEncryption.CredentialEncryption;

        /// <summary>
        /// Both this and CredentialEncryption read the manager set by InitCredentialEncryption with
        /// no fallback; the hash may be null, which InitCredentialEncryption treats as no
        /// re-encryption.
        /// </summary>
        public int? CredentialEncryptionHash => credentialEncryption.CredentialEncryptionHash;

        /// <summary>
        /// The credential Encryption object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ICredentialEncryptionManager credentialEncryption;

        /// <summary>
        /// The package deployment queue, ordered by priority.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static IHeap<long, DeploymentPackage> deploymentProcessPriorityQueue = new FibonacciHeap<long, DeploymentPackage>();

        /// <summary>
        /// The afterScanDeployQueue object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly object afterScanDeployQueueLock = new object();

        /// <summary>
        /// The deploymentProcessPriorityQueue object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly object deploymentProcessPriorityQueueLock = new object();

        /// <summary>
        /// The deploymentScheduleList object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static List<DeploymentPackage> deploymentScheduleList = new List<DeploymentPackage>();

        /// <summary>
        /// The deploymentAfterScanList object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static List<DeploymentPackage> deploymentAfterScanList = new List<DeploymentPackage>();

        /// <summary>
        /// The deploymentRunNowList object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static List<DeploymentPackage> deploymentRunNowList = new List<DeploymentPackage>();

        /// <summary>
        /// The deployerWaitQueue object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly object deployerWaitQueueLock = new object();

        /// <summary>
        /// The packageScheduleList object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly object packageScheduleListLock = new object();

        /// <summary>
        /// The packageProcessList object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly object packageProcessListLock = new object();

        /// <summary>
        /// The deploymentScheduleList object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly object deploymentScheduleListLock = new object();

        /// <summary>
        /// The deploymentAfterScanList object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly object deploymentAfterScanListLock = new object();

        /// <summary>
        /// The deploymentRunNowList object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly object deploymentRunNowListLock = new object();

        /// <summary>
        /// The lastDeployment object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DateTime lastDeployment;

        /// <summary>
        /// The lastDeployment lock object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly object lastDeploymentLock = new object();

        /// <summary>
        /// The lastRelayRequestExecution object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DateTime lastRelayRequestExecution;

        /// <summary>
        /// The lastRelayRequestExecution lock object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly object lastRelayRequestExecutionLock = new object();

        /// <summary>
        ///     Gets or sets the license cache.
        /// </summary>
        public PrineMex.Utilities.License.ILicenseCache LicenseCache
        {
            // Assigned by whoever calls BuildLicenseCache; Refresh and IsOverAssetLimit read it.
            get { return licenseCache; }
            set { licenseCache = value; }
        }

        /// <summary>
        /// The deployerWaitQueue object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<KeyValuePair<long, DeploymentPackage>> deployerWaitQueue =
            new List<KeyValuePair<long, DeploymentPackage>>();

        /// <summary>
        /// The packageScheduleList object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<DeploymentPackage> packageScheduleList = new List<DeploymentPackage>();

        /// <summary>
        /// The packageProcessList object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<DeploymentPackage> packageProcessList = new List<DeploymentPackage>();

        /// <summary>
        /// The isDomain object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool isDomain;

        /// <summary>
        /// The scanServerIsVistaOrLater object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool scanServerIsVistaOrLater;

        /// <summary>
        /// The currentDnsDomain object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string currentDnsDomain = string.Empty;

        /// <summary>
        /// The currentDnsDomainLock object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly object currentDnsDomainLock = new object();

        /// <summary>
        /// The currentDomain object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string currentDomain = string.Empty;

        /// <summary>
        /// The currentDomainLock object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly object currentDomainLock = new object();

        /// <summary>
        /// The currentUser object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string currentUser = string.Empty;

        /// <summary>
        /// The currentUserLock object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly object currentUserLock = new object();

        /// <summary>
        /// The thisServer object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string thisServer = string.Empty;

        /// <summary>
        /// The thisServerLock object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly object thisServerLock = new object();

        /// <summary>
        /// The siteId object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string siteId = string.Empty;

        /// <summary>
        /// The siteIdLock object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly object siteIdLock = new object();

        /// <summary>
        /// The localIpAddresses lock object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly object localIpAddressLock = new object();

        /// <summary>
        /// The localIpAddresses object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly List<IPv4AndMask> localIpAddresses = new List<IPv4AndMask>();

        /// <summary>
        /// The interfaceName object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string interfaceName;

        /// <summary>
        /// The startIpRange object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string startIpRange;

        /// <summary>
        /// The endIpRange object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string endIpRange;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool modeDebug;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool showQueueStatus;

        /// <summary>
        /// The disableScanQueue object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool disableScanQueue;

        /// <summary>
        /// The wWWHeaders object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool wWWHeaders;

        /// <summary>
        /// The noGCCollect object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool noGCCollect;

        /// <summary>
        /// The enableServicePortOnHttp object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool enableServicePortOnHttp;

        /// <summary>
        /// The useCustomSSLCertificate object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool useCustomSSLCertificate;

        /// <summary>
        /// The certificateThumbPrint object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string certificateThumbPrint = string.Empty;

        /// <summary>
        /// The certificateHashAlgorithm object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string certificateHashAlgorithm = string.Empty;

        /// <summary>
        /// The listen port
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int listenPort;

        /// <summary>
        /// The isSqlserver
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool isSqlserver = true;

        /// <summary>
        /// The isNewInstall object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool isNewInstall;

        /// <summary>
        /// The sqlServerVersion object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int sqlServerVersion;

        /// <summary>
        /// The sqlServerVersionFull object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string sqlServerVersionFull = string.Empty;

        /// <summary>
        /// The sqlServerEngine object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SqlServerEngines sqlServerEngine;

        /// <summary>
        /// The serviceVersionLock object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly object serviceVersionLock = new object();

        /// <summary>
        /// The serviceVersion object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string serviceVersion = string.Empty;

        /// <summary>
        /// Plain fields without locks, unlike the string properties below that guard each read and
        /// write with their own lock object.
        /// </summary>
        public bool IsDomain
        {
            get { return isDomain; }
            set { isDomain = value; }
        }

        public bool ScanServerIsVistaOrLater
        {
            get { return scanServerIsVistaOrLater; }
            set { scanServerIsVistaOrLater = value; }
        }

        public string CurrentDnsDomain
        {
            get
            {
                lock (currentDnsDomainLock)
                    return currentDnsDomain;
            }
            set
            {
                lock (currentDnsDomainLock)
                    currentDnsDomain = value;
            }
        }

        public string CurrentDomain
        {
            get
            {
                lock (currentDomainLock)
                    return currentDomain;
            }
            set
            {
                lock (currentDomainLock)
                    currentDomain = value;
            }
        }

        public string CurrentUser
        {
            get
            {
                lock (currentUserLock)
                    return currentUser;
            }
            set
            {
                lock (currentUserLock)
                    currentUser = value;
            }
        }

        /// <summary>
        /// Names this scan server in SQL filters throughout InitDatabase, Refresh and the event and
        /// uptime loaders, so it has to be set before those run.
        /// </summary>
        public string ThisServer
        {
            get
            {
                lock (thisServerLock)
                    return thisServer;
            }
            set
            {
                lock (thisServerLock)
                    thisServer = value;
            }
        }

        public string SiteId
        {
            get
            {
                lock (siteIdLock)
                    return siteId;
            }
            set
            {
                lock (siteIdLock)
                    siteId = value;
            }
        }

        /// <summary>
        /// Callers must lock on this object around any use of LocalIpAddresses; the list property
        /// returns the shared list without locking.
        /// </summary>
        public object LockLocalIpAddresses => localIpAddressLock;

        public List<IPv4AndMask> LocalIpAddresses => localIpAddresses;

        public string InterfaceName
        {
            get { return interfaceName; }
            set { interfaceName = value; }
        }

        public string StartIpRange
        {
            get { return startIpRange; }
            set { startIpRange = value; }
        }

        public string EndIpRange
        {
            get { return endIpRange; }
            set { endIpRange = value; }
        }

        public bool ModeDebug
        {
            get { return modeDebug; }
            set { modeDebug = value; }
        }

        public bool ShowQueueStatus
        {
            get { return showQueueStatus; }
            set { showQueueStatus = value; }
        }

        public bool DisableScanQueue
        {
            get { return disableScanQueue; }
            set { disableScanQueue = value; }
        }

        public bool WWWHeaders
        {
            get { return wWWHeaders; }
            set { wWWHeaders = value; }
        }

        public bool NoGCCollect
        {
            get { return noGCCollect; }
            set { noGCCollect = value; }
        }

        public bool EnableServicePortOnHttp
        {
            get { return enableServicePortOnHttp; }
            set { enableServicePortOnHttp = value; }
        }

        public bool UseCustomSSLCertificate
        {
            get { return useCustomSSLCertificate; }
            set { useCustomSSLCertificate = value; }
        }

        public string CertificateThumbPrint
        {
            get { return certificateThumbPrint; }
            set { certificateThumbPrint = value; }
        }

        public string CertificateHashAlgorithm
        {
            get { return certificateHashAlgorithm; }
            set { certificateHashAlgorithm = value; }
        }

        public int ListenPort
        {
            get { return listenPort; }
            set { listenPort = value; }
        }

        /// <summary>
        /// Defaults to true until set otherwise.
        /// </summary>
        public bool IsSqlServer
        {
            get { return isSqlserver; }
            set { isSqlserver = value; }
        }

        public bool IsNewInstall
        {
            get { return isNewInstall; }
            set { isNewInstall = value; }
        }

        public int SqlServerVersion
        {
            get { return sqlServerVersion; }
            set { sqlServerVersion = value; }
        }

        public string SqlServerVersionFull
        {
            get { return sqlServerVersionFull; }
            set { sqlServerVersionFull = value; }
        }

        public SqlServerEngines SqlServerEngine
        {
            get { return sqlServerEngine; }
            set { sqlServerEngine = value; }
        }

        public string ServiceVersion
        {
            get
            {
                lock (serviceVersionLock)
                    return serviceVersion;
            }
            set
            {
                lock (serviceVersionLock)
                    serviceVersion = value;
            }
        }

        /// <summary>
        /// The total processed
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private long totalProcessed;

        /// <summary>
        /// Increments the "Total Processed" counter
        /// </summary>
        public void IncrementTotalProcessed()
        {
            // Interlocked keeps the 64-bit counter consistent under concurrent increments and
            // resets.
            Interlocked.Increment(ref totalProcessed);
        }

        /// <summary>
        /// Resets the total processed counter.
        /// </summary>
        public void ResetTotalProcessed()
        {
            Interlocked.Exchange(ref totalProcessed, 0);
        }

        /// <summary>
        /// The TotalProcessed object
        /// </summary>
        public long TotalProcessed
        {
            get
            {
                // Interlocked.Read gives an untorn 64-bit read even in a 32-bit process.
                return Interlocked.Read(ref totalProcessed);
            }
        }

        /// <summary>
        /// The noOfComputerThreads object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int noOfComputerThreads;

        /// <summary>
        /// The noOfIpScanThreads object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int noOfIpScanThreads;

        /// <summary>
        /// The noOfMaxDeploymentThreads    object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int noOfMaxDeploymentThreads;

        /// <summary>
        /// The noOfDeploymentThreads object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int noOfDeploymentThreads;

        /// <summary>
        /// Thread counts are plain values with no lock; setters and readers share them
        /// unsynchronized.
        /// </summary>
        public int ComputerThreads
        {
            get { return noOfComputerThreads; }
            set { noOfComputerThreads = value; }
        }

        public int IpScanThreads
        {
            get { return noOfIpScanThreads; }
            set { noOfIpScanThreads = value; }
        }

        public int MaxDeploymentThreads
        {
            get { return noOfMaxDeploymentThreads; }
            set { noOfMaxDeploymentThreads = value; }
        }

        public int DeploymentThreads
        {
            get { return noOfDeploymentThreads; }
            set { noOfDeploymentThreads = value; }
        }

        /// <summary>
        /// The softwareUniTable object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Hashtable softwareUniTable = new Hashtable();

        /// <summary>
        /// The lockSoftwareUniTable object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly object lockSoftwareUniTable = new object();

        /// <summary>
        /// The shareUniTable object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Hashtable shareUniTable = new Hashtable();

        /// <summary>
        /// The lockShareUniTable object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly object lockShareUniTable = new object();

        /// <summary>
        /// The groupUniTable object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Hashtable groupUniTable = new Hashtable();

        /// <summary>
        /// The lockGroupUniTable object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly object lockGroupUniTable = new object();

        /// <summary>
        /// The bootConfigurationUniTable object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Hashtable bootConfigurationUniTable = new Hashtable();

        /// <summary>
        /// The lockBootConfigurationUniTable object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly object lockBootConfigurationUniTable = new object();

        /// <summary>
        /// The autorunUniTable object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Hashtable autorunUniTable = new Hashtable();

        /// <summary>
        /// The lockAutorunUniTable object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly object lockAutorunUniTable = new object();

        /// <summary>
        /// The autorunLocTable object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Hashtable autorunLocTable = new Hashtable();

        /// <summary>
        /// The lockAutorunLocTable object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly object lockAutorunLocTable = new object();

        /// <summary>
        /// The serviceUniTable object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Hashtable serviceUniTable = new Hashtable();

        /// <summary>
        /// The lockServiceUniTable object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly object lockServiceUniTable = new object();

        /// <summary>
        /// The nTLogFileTable object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Hashtable nTLogFileTable = new Hashtable();

        /// <summary>
        /// The lockNTLogFileTable object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly object lockNTLogFileTable = new object();

        /// <summary>
        /// The nTLogMessageTable object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Hashtable nTLogMessageTable = new Hashtable();

        /// <summary>
        /// The lockNTLogMessageTable object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly object lockNTLogMessageTable = new object();

        /// <summary>
        /// The nTLogSourceTable object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Hashtable nTLogSourceTable = new Hashtable();

        /// <summary>
        /// The lockNTLogSourceTable object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly object lockNTLogSourceTable = new object();

        /// <summary>
        /// The nTLogUserTable object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Hashtable nTLogUserTable = new Hashtable();

        /// <summary>
        /// The lockNTLogUserTable object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly object lockNTLogUserTable = new object();

        /// <summary>
        /// The qFEinstalledByTable object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Hashtable qFEinstalledByTable = new Hashtable();

        /// <summary>
        /// The lockQFEinstalledByTable object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly object lockQFEinstalledByTable = new object();

        /// <summary>
        /// The qFEtable object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Hashtable qFEtable = new Hashtable();

        /// <summary>
        /// The lockQFEtable object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly object lockQFEtable = new object();

        /// <summary>
        /// The featureUniTable object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Hashtable featureUniTable = new Hashtable();

        /// <summary>
        /// The lockFeatureUniTable object
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly object lockFeatureUniTable = new object();

        /// <summary>
        /// This object contains all the ssdp Devices
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Dictionary<string, SsdpDevice> ssdpDevices = new Dictionary<string, SsdpDevice>();

        /// <summary>
        /// lockSsdpDevices used for (multithreading) control over the ssdpDevices dictionary
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly object lockSsdpDevices = new object();

        /// <summary>
        /// Each lookup table is paired with a lock object that callers take around their own reads
        /// and writes; the tables themselves are handed out directly.
        /// </summary>
        public Hashtable SoftwareUniTable => softwareUniTable;

        public object LockSoftwareUniTable => lockSoftwareUniTable;

        public Hashtable ShareUniTable => shareUniTable;

        public object LockShareUniTable => lockShareUniTable;

        public Hashtable GroupUniTable => groupUniTable;

        public object LockGroupUniTable => lockGroupUniTable;

        public Hashtable BootConfigurationUniTable => bootConfigurationUniTable;

        public object LockBootConfigurationUniTable => lockBootConfigurationUniTable;

        public Hashtable AutorunUniTable => autorunUniTable;

        public object LockAutorunUniTable => lockAutorunUniTable;

        public Hashtable AutorunLocTable => autorunLocTable;

        public object LockAutorunLocTable => lockAutorunLocTable;

        public Hashtable ServiceUniTable => serviceUniTable;

        public object LockServiceUniTable => lockServiceUniTable;

        public Hashtable NTLogFileTable => nTLogFileTable;

        public object LockNTLogFileTable => lockNTLogFileTable;

        public Hashtable NTLogMessageTable => nTLogMessageTable;

        public object LockNTLogMessageTable => lockNTLogMessageTable;

        public Hashtable NTLogSourceTable => nTLogSourceTable;

        public object LockNTLogSourceTable => lockNTLogSourceTable;

        public Hashtable NTLogUserTable => nTLogUserTable;

        public object LockNTLogUserTable => lockNTLogUserTable;

        public Hashtable QFEinstalledByTable => qFEinstalledByTable;

        public object LockQFEinstalledByTable => lockQFEinstalledByTable;

        public Hashtable QFEtable => qFEtable;

        public object LockQFEtable => lockQFEtable;

        public Hashtable FeatureUniTable => featureUniTable;

        public object LockFeatureUniTable => lockFeatureUniTable;

        /// <summary>
        /// The setter swaps the whole dictionary; code holding the old reference keeps working on
        /// it, and LockSsdpDevices stays the same object across swaps.
        /// </summary>
        public Dictionary<string, SsdpDevice> SsdpDevices
        {
            get { return ssdpDevices; }
            set { ssdpDevices = value; }
        }

        public object LockSsdpDevices => lockSsdpDevices;

        /// <summary>
        ///     Translates the manufacturer.
        /// </summary>
        /// <param name="manufacturer">The manufacturer that should be translated into another string.</param>
        /// <returns></returns>
        public string TranslateManufacturer(string manufacturer)
        {
            // Rules are tried in cache order with case-insensitive regex matching, and the first
            // match's Name is returned; no match returns the input unchanged, and blank input
            // returns an empty string. Example: a rule with pattern "^xy" turns "XY-100" into its
            // Name. An invalid pattern throws ArgumentException out of this method.
            if (string.IsNullOrWhiteSpace(manufacturer))
                return string.Empty;

            //Do manufacturer translation
            foreach (TsysManufacturerTranslationCachedRow manTrans in TsysManufacturerTranslation.GetData())
            {
                if (!Regex.IsMatch(manufacturer, manTrans.Regex, RegexOptions.IgnoreCase)) continue;

                return manTrans.Name;
            }

            return manufacturer;
        }

        /// <summary>
        ///     Translates the model.
        /// </summary>
        /// <param name="model">The model that should be translated into another string.</param>
        /// <returns></returns>
        public string TranslateModel(string model)
        {
            // Same first-match rule as TranslateManufacturer, using the model translation rows.
            if (string.IsNullOrWhiteSpace(model))
                return string.Empty;

            foreach (TsysModelTranslationCachedRow modTrans in TsysModelTranslation.GetData())
            {
                if (!Regex.IsMatch(model, modTrans.Regex, RegexOptions.IgnoreCase)) continue;

                return modTrans.Name;
            }

            return model;
        }

        /// <summary>
        ///     Translates the serial.
        /// </summary>
        /// <param name="serial">The serial that should be translated into another string.</param>
        /// <returns></returns>
        public string TranslateSerial(string serial)
        {
            // Same first-match rule, using the serial translation rows.
            if (string.IsNullOrWhiteSpace(serial))
                return string.Empty;

            foreach (TsysSerialTranslationCachedRow sertrans in TsysSerialTranslation.GetData())
            {
                if (!Regex.IsMatch(serial, sertrans.Regex, RegexOptions.IgnoreCase)) continue;

                return sertrans.Name;
            }

            return serial;
        }

        /// <summary>
        ///     Translates the Operation system SKU.
        /// </summary>
        /// <param name="systemSku">The system SKU that should be translated into another string.</param>
        /// <returns></returns>
        public string TranslateSystemSku(string systemSku)
        {
            // Same first-match rule, using the system SKU translation rows.
            if (string.IsNullOrWhiteSpace(systemSku))
                return string.Empty;

            foreach (TsysSystemSkuTranslationCachedRow skutrans in TsysSystemSkuTranslation.GetData())
            {
                if (!Regex.IsMatch(systemSku, skutrans.Regex, RegexOptions.IgnoreCase)) continue;

                return skutrans.Name;
            }

            return systemSku;
        }

        /// <summary>
        ///     Initializes the known operating systems.
        /// </summary>
        /// <param name="conn">The sql connection.</param>
        /// <param name="db">The database</param>
        public void InitTsysOsList(IDbConnection conn, IDB db)
        {
            // Each OS code goes into the global ProcessedOsCodes with an empty value; TryAdd
            // ignores codes already present, so repeated calls add nothing twice.
            using (DataTable result = db.ExecuteDataset(conn, "select oscode from tsysos", new IDbDataParameter[0]))
            {
                foreach (DataRow row in result.Rows)
                {
                    ServiceStart.ProcessedOsCodes.TryAdd(row["oscode"].ToString(), string.Empty);
                }
            }
        }

        /// <summary>
        /// Prefixes the application name of the connection string with "LsService", unless it already starts with it.
        /// If no application name is set, 'LsService' is used. In addition, application names can not be longer than 128 chars.
        /// </summary>
        private static string AddLsServiceToAppName(string originalConnectionString)
        {
            // The builder parses and re-emits the connection string, so only the application name
            // changes in meaning, while key order and formatting of the result may differ from the
            // input.
            var connStringBuilder = new SqlConnectionStringBuilder(originalConnectionString);
            connStringBuilder.ApplicationName = GetModifiedApplicationName(connStringBuilder.ApplicationName);
            return connStringBuilder.ConnectionString;
        }

        /// <summary>
        /// Assemples the application name for a certain original application name.
        /// </summary>
        private static string GetModifiedApplicationName(string originalApplicationName)
        {
            // Examples: null or blank gives "LsService"; "Reports" gives "LsService Reports";
            // "LsServiceAgent" stays as is, since StartsWith only checks the prefix. A
            // 200-character result is cut to its first 128 characters.
            if (string.IsNullOrWhiteSpace(originalApplicationName))
            {
                return "LsService";
            }

            string newApplicationName = originalApplicationName.StartsWith("LsService")
                ? originalApplicationName
                : "LsService " + originalApplicationName;

            if (newApplicationName.Length > 128)
            {
                newApplicationName = newApplicationName.Substring(0, 128);
            }

            return newApplicationName;
        }

        public PrineMex.DL.Infrastructure.ISqlRepository SqlRepository => sqlRepository;

        /// <summary>
        /// A domain without site relations yields an empty list, logged as having no site filters;
        /// callers get a copy of the relations, and any error also yields an empty list.
        /// </summary>
        public List<string> GetAllowedSites(string netBiosDomainName)
        {
            try
            {
                CachedRelation<string, string> result = TsysAsSites.GetData(netBiosDomainName);
                if (result == null)
                {
                    Logger.LogSection(LogSection.ScanServer, LogLevel.Screen,
                        $"No site filters for domain {netBiosDomainName}", LoggingType.NoPrefix);
                    return new List<string>();
                }
                Logger.LogSection(LogSection.ScanServer, LogLevel.Screen,
                    $"Site filters for domain {netBiosDomainName}: {string.Join(", ", result.Relations)}", LoggingType.NoPrefix);

                return new List<string>(result.Relations);
            }
            catch (Exception e)
            {
                Logger.Info(e, "Error getting allowed sites during scan config");
                return new List<string>();
            }
        }
    }
}
