/*
 * Builds and holds the single process-wide Simple Injector container that maps the scanning,
 * manager, service-agent and repository interfaces to their implementations. Initialize runs
 * Configure, which reads the "ralvorix" connection string, makes Singleton the default lifestyle,
 * and adds explicit, delegate-based and assembly-scanned registrations. It then calls Verify, so
 * registrations are built and checked at startup rather than on first use. Callers resolve
 * services through the static GetInstance, which reads the shared static Container field. Dispose
 * tears that container down and clears the field, so GetInstance fails until Initialize runs
 * again. Failures during setup or resolution are logged and rethrown.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using Ralvorix.EF.Toolkit;
using Ralvorix.IScanning.Linux.Commands;
using Ralvorix.IScanning.Linux.Commands.Common;
using Ralvorix.IScanning.Linux.Orchestrators;
using Ralvorix.IScanning.Linux.Orchestrators.Common;
using Ralvorix.IScanning.Linux.Parsers;
using Ralvorix.IScanning.Linux.Parsers.Common;
using Ralvorix.IScanning.Linux.Validators;
using Ralvorix.IScanning.Linux.WebCalls;
using Ralvorix.IScanning.MsStore;
using Ralvorix.PassiveScanning;
using Ralvorix.PassiveScanning.Domain;
using Ralvorix.Scanning;
using Ralvorix.Scanning.Linux;
using Ralvorix.Scanning.Linux.Commands;
using Ralvorix.Scanning.Linux.Commands.Common;
using Ralvorix.Scanning.Linux.IValidators;
using Ralvorix.Scanning.Linux.Orchestrators;
using Ralvorix.Scanning.Linux.Orchestrators.Common;
using Ralvorix.Scanning.Linux.Parsers;
using Ralvorix.Scanning.Linux.Parsers.Common;
using Ralvorix.Scanning.Linux.Validators;
using Ralvorix.Scanning.Linux.WebCalls;
using Ralvorix.Scanning.Windows.AzureAd;
using Ralvorix.Scanning.Windows.CertificateScanning;
using Ralvorix.Scanning.Windows.DriverScanning;
using Ralvorix.Scanning.Windows.HyperVScanning;
using Ralvorix.Scanning.Windows.MsStore;
using Ralvorix.Scanning.Windows.Wmi;
using Ralvorix.Scanning.Windows.Wmi.Interfaces;
using PrineMex.BL;
using PrineMex.BL.ActiveDirectory;
using PrineMex.BL.AlertMailing;
using PrineMex.BL.AssetChangeLog;
using PrineMex.BL.AssetExclusion;
using PrineMex.BL.AutoUpdater;
using PrineMex.BL.Autorun;
using PrineMex.BL.AWS;
using PrineMex.BL.AzureAd;
using PrineMex.BL.Boot;
using PrineMex.BL.CatalogSoftware;
using PrineMex.BL.CertificateScanning;
using PrineMex.BL.ChromeOs;
using PrineMex.BL.Citrix;
using PrineMex.BL.Configuration;
using PrineMex.BL.Credentials;
using PrineMex.BL.DatabaseCache;
using PrineMex.BL.Deployment;
using PrineMex.BL.DriverScanning;
using PrineMex.BL.DuplicateMerging;
using PrineMex.BL.Echo;
using PrineMex.BL.ExtendedDisplay;
using PrineMex.BL.Features;
using PrineMex.BL.Groups;
using PrineMex.BL.Helpdesk;
using PrineMex.BL.Helper;
using PrineMex.BL.HTTP;
using PrineMex.BL.HyperV;
using PrineMex.BL.Intune;
using PrineMex.BL.Licenses.LicenseFactories;
using PrineMex.BL.Linux;
using PrineMex.BL.Office365;
using PrineMex.BL.QuickFixes;
using PrineMex.BL.Recognition;
using PrineMex.BL.Registry;
using PrineMex.BL.ResourceApi;
using PrineMex.BL.Services;
using PrineMex.BL.Shares;
using PrineMex.BL.SNMP;
using PrineMex.BL.Softwares;
using PrineMex.BL.UniTables;
using PrineMex.BL.Vmware;
using PrineMex.BL.WindowsCluster;
using PrineMex.DL.Infrastructure;
using PrineMex.DL.Lec;
using PrineMex.DL.Repositories;
using PrineMex.DL.Repositories.Base;
using PrineMex.DL.Toolkit;
using PrineMex.Domain;
using PrineMex.Domain.LocalInstallationNotifications;
using PrineMex.IBL;
using PrineMex.IBL.ActiveDirectory;
using PrineMex.IBL.AirWatch;
using PrineMex.IBL.AssetChangeLog;
using PrineMex.IBL.AssetExclusion;
using PrineMex.IBL.AutoUpdater;
using PrineMex.IBL.Autorun;
using PrineMex.IBL.Azure;
using PrineMex.IBL.AzureAd;
using PrineMex.IBL.Boot;
using PrineMex.IBL.CatalogSoftware;
using PrineMex.IBL.CertificateScanning;
using PrineMex.IBL.Citrix;
using PrineMex.IBL.Configuration;
using PrineMex.IBL.Credentials;
using PrineMex.IBL.Deployment;
using PrineMex.IBL.DriverScanning;
using PrineMex.IBL.DuplicateMerging;
using PrineMex.IBL.Echo;
using PrineMex.IBL.ExtendedDisplay;
using PrineMex.IBL.Features;
using PrineMex.IBL.Groups;
using PrineMex.IBL.Helpdesk;
using PrineMex.IBL.Helper;
using PrineMex.IBL.HyperV;
using PrineMex.IBL.Intune;
using PrineMex.IBL.Linux;
using PrineMex.IBL.Office365;
using PrineMex.IBL.PerformanceCounters;
using PrineMex.IBL.Privacy;
using PrineMex.IBL.QuickFixes;
using PrineMex.IBL.Recognition;
using PrineMex.IBL.ResourceApi;
using PrineMex.IBL.Services;
using PrineMex.IBL.Shares;
using PrineMex.IBL.SNMP;
using PrineMex.IBL.Softwares;
using PrineMex.IBL.UniTables;
using PrineMex.IBL.Vmware;
using PrineMex.IBL.WindowsCluster;
using PrineMex.IDL;
using PrineMex.IDL.Lec;
using PrineMex.ISA;
using PrineMex.ISA.AzureAd;
using PrineMex.ISA.CreateLicenseToken;
using PrineMex.ISA.HyperV;
using PrineMex.ISA.OAuthToken;
using PrineMex.ISA.Recognition;
using PrineMex.ISA.Vmware;
using PrineMex.LECServiceAgent.BL;
using PrineMex.LECServiceAgent.BL.Factories;
using PrineMex.LECServiceAgent.BL.Managers;
using PrineMex.LECServiceAgent.BL.MasterData;
using PrineMex.LECServiceAgent.BL.MessageHandling;
using PrineMex.LECServiceAgent.BL.MessageHandling.AssetFieldStrategy;
using PrineMex.LECServiceAgent.Interfaces.IBL;
using PrineMex.LECServiceAgent.Interfaces.IBL.Factories;
using PrineMex.LECServiceAgent.Interfaces.IBL.MasterData;
using PrineMex.LECServiceAgent.Interfaces.IBL.MessageHandling;
using PrineMex.LECServiceAgent.Interfaces.ISA;
using PrineMex.LECServiceAgent.SA;
using PrineMex.Logging;
using PrineMex.SA;
using PrineMex.SA.AirWatch;
using PrineMex.SA.AzureAd;
using PrineMex.SA.ChromeOs;
using PrineMex.SA.Citrix;
using PrineMex.SA.CreateLicenseToken;
using PrineMex.SA.Echo;
using PrineMex.SA.HyperV;
using PrineMex.SA.Laps;
using PrineMex.SA.Linux;
using PrineMex.SA.OAuthToken;
using PrineMex.SA.Recognition;
using PrineMex.SA.Vmware;
using PrineMex.SA.WindowsCluster;
using PrineMex.Syncer.Extensions;
using PrineMex.Utilities;
using PrineMex.Utilities.BaseClasses;
using PrineMex.Utilities.Credentials;
using PrineMex.Utilities.Data;
using PrineMex.Utilities.Encryption;
using PrineMex.Utilities.EventAggregator;
using PrineMex.Utilities.HttpClient;
using PrineMex.Utilities.Jobs;
using PrineMex.Utilities.License;
using PrineMex.Utilities.License.LicenseFactories;
using Ralvorix.WarrantyScanning;
using PrineMex.BaseClasses;
using PrineMex.Config;
using PrineMex.Deployment;
using PrineMex.Echo;
using PrineMex.Helper;
using PrineMex.HyperV;
using PrineMex.Interfaces;
using PrineMex.IpScanning;
using PrineMex.Queue;
using PrineMex.Recognition;
using PrineMex.Threading;
using PrineMex.UpgradeActions;
using PrineMex.WarrantyScanning;
using SimpleInjector;

namespace PrineMex
{
    /// <summary>
    /// Holds no instance state: every field and method is static, so the whole process shares one
    /// container through this type.
    /// </summary>
    public class DiContainer
    {
        /// <summary>
        /// The container shared by the whole process. It is null before Initialize and after
        /// Dispose, and each Configure call replaces it. It is hidden from debugger variable
        /// windows so that inspecting it does not expand its large registration graph.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static Container Container;
        /// <summary>
        /// Logger keyed on DiContainer. In a static field initializer the current method is the
        /// type's static constructor, and that constructor's declaring type is this class.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Must run before any GetInstance call, because GetInstance reads Container without a null
        /// check. An exception from setup reaches the caller after Configure has logged it.
        /// </summary>
        public static void Initialize()
        {
            Configure();
        }

        /// <summary>
        /// Disposing the container lets Simple Injector dispose the disposable singletons it
        /// created. The null-conditional call turns a second Dispose, or a Dispose before
        /// Initialize, into a no-op.
        /// </summary>
        public static void Dispose()
        {
            Container?.Dispose();
            // Clearing the field makes later GetInstance calls throw, so nothing is resolved from
            // a disposed container. Calling Initialize again builds a fresh container.
            Container = null;
        }

        /// <summary>
        /// The order matters in only a few places: the options must be set before the first
        /// Register call, and every registration must be added before Verify locks the container.
        /// Registrations that resolve other services do so inside delegates, so their place in the
        /// list does not matter.
        /// </summary>
        private static void Configure()
        {
            // One try block covers the whole setup, so a missing setting, a registration conflict
            // or a verification error is logged here before it propagates.
            try
            {
                // Read before the container exists and captured by the ScanConfiguration delegate
                // below. The indexer returns null when no "ralvorix" entry is configured. In that
                // case building ScanConfiguration throws during Verify, and the exception is
                // logged and rethrown.
                var connectionStringSettings = ConfigurationManager.ConnectionStrings["ralvorix"];

                // Assigns the static field directly, so GetInstance sees this container as soon as
                // it exists.
                Container = new Container();

                // Must be set before any Register call, because a registration without an explicit
                // lifestyle takes the default that is current when it is added. With Singleton,
                // every plain Register below yields one instance that all consumers share.
                Container.Options.DefaultLifestyle = Lifestyle.Singleton;
                // Lets the container build concrete classes that have no registration of their own
                // when they are requested or injected. Interfaces and abstract types still need a
                // registration, or resolution throws.
                Container.Options.ResolveUnregisteredConcreteTypes = true;

                // An instance registered this way is constructed here, while Configure runs, not
                // on first resolution. The same object is handed to every consumer of
                // ICredentialEncryptionManager.
                Container.RegisterInstance(new CredentialEncryptionManager(true) as ICredentialEncryptionManager);

                Container.Register<IManufactorProvider, ManufactorProvider>();
                Container.Register<IJobRunner, JobRunner>();
                // Under the Singleton default, the computer wait queue and the IP wait queue are
                // each a single shared object. Every component that resolves one of them therefore
                // works on the same queue contents.
                Container.Register<IComputerWaitQueue, ComputerWaitQueue>();
                Container.Register<IIpWaitQueue, IpWaitQueue>();

                Container.Register<IAssetManager, AssetManager>();
                Container.Register<IAssetGroupManager, AssetGroupManager>();
                Container.Register<IAssetFactory, AssetFactory>();
                Container.Register<IAssetMacAddressManager, AssetMacAddressManager>();
                Container.Register<IAssetUserRelationManager, AssetUserRelationManager>();

                Container.Register<IAdUserManager, AdUserManager>();
                Container.Register<IAdGroupManager, AdGroupManager>();
                Container.Register<ISoftwareManager, SoftwareManager>();
                Container.Register<IAssetCustomManager, AssetCustomManager>();
                Container.Register<IAssetErrorManager, AssetErrorManager>();
                Container.Register<IAssetTypeExcludeManager, AssetTypeExcludeManager>();
                Container.Register<IAssetExclusionReasonManager, AssetExclusionReasonManager>();

                // As a singleton, one aggregator serves the whole process, so publishers and
                // subscribers resolved from different places reach each other through the same
                // instance.
                Container.Register<IEventAggregator, EventAggregator>();
                // Created eagerly here and shared by every consumer of IDataEncryption, like the
                // credential encryption manager above.
                Container.RegisterInstance(new DataEncryption() as IDataEncryption);

                Container.Register<ITableInfoReader, TableInfoReader>();
                Container.Register<IDatabaseSqlRepository, DatabaseSqlRepository>();

                Container.Register<IDatabaseSqlServerManager, DatabaseSqlServerManager>();
                
                Container.Register<IS3ServiceAgentFactory, S3ServiceAgentFactory>();

                Container.Register<IDbContextFactory, DbContextFactory>();
                // Registers the existing static instances instead of letting the container build
                // new ones. Code that resolves IDB or ITelemetry and code that reads DB.Instance
                // or Telemetry.Instance directly therefore work on the same objects.
                Container.RegisterInstance<IDB>(DB.Instance);
                Container.RegisterInstance<ITelemetry>(Telemetry.Instance);

                Container.Register<IDynamicGroupRepository, DynamicGroupRepository>();

                Container.Register<IEchoGroupManager, EchoGroupManager>();
                Container.Register<ILsAgentConfigManager, LsAgentConfigManager>();
                Container.Register<IEchoConfigurationServiceAgentFactory, EchoConfigurationServiceAgentFactory>();
                Container.Register<IEchoRelayConfigManagerFactory, EchoRelayConfigManagerFactory>();
           
                Container.Register<IFolderConnecter, FolderConnecter>();
                Container.Register<IAssetJournalManager, AssetJournalManager>();
                Container.Register<IInitialPushManager, InitialPushManager>();
                Container.Register<IRegularSyncManager, RegularSyncManager>();
                Container.Register<IGrpcChannelFactory, GrpcChannelFactory>();
                
                Container.Register<IAsServerManager, AsServerManager>();
                Container.Register<IScanFileManager, ScanFileManager>();
                Container.Register<ICredentialScanner, SnmpAssetScanner>();
                Container.Register<IOidManager, OidManager>();
                Container.Register<IEchoManager, EchoManager>();
                Container.Register<IRegistryManager, RegistryManager>();
                Container.Register<IIpScan, IpScanner>();
                Container.Register<ICitrixScanning, CitrixScanning>();
                Container.Register<ICitrixClient, CitrixClient>();
                Container.Register<ICitrixManager, CitrixManager>();
                Container.Register<IVmwareGuestManager, VmwareGuestManager>();
                Container.Register<IEsxiManager, EsxiManager>();
                Container.Register<IVCenterManager, VCenterManager>();
                Container.Register<IVCenterClient, VCenterClient>();
                Container.Register<IVCenterV2Client, VCenterV2Client>();
                Container.Register<IServiceStart, ServiceStart>();
                Container.Register<IScanHistory, ScanHistory>();
                Container.Register<IScannedCredentialsManager, ScannedCredentialsManager>();
                Container.Register<IHypervScanning, HypervScanning>();
                Container.Register<IDateTimeService, DateTimeService>();
                Container.Register<IPassiveScanner, PassiveScanner>();
                Container.Register<IFirstRunManager, FirstRunManager>();
                Container.Register<IFirstRunHelper, FirstRunHelper>();
                Container.Register<IThreadFactory, ThreadFactory>();
                Container.Register<ISystemInfoHelper, SystemInfoHelper>();
                // A concrete class registered as itself. The explicit registration gives it the
                // Singleton default, so every consumer shares one region cache.
                Container.Register<AwsScanningRegionCache, AwsScanningRegionCache>();
                Container.Register<IScanInfoReader, ListenerService>();
                Container.Register<IVersionManager, VersionManager>();
                Container.Register<IEnterpriseServiceAgent, EnterpriseServiceAgent>();
                Container.Register<ICloudSiteInstallationsManager, CloudSiteInstallationsManager>();
                Container.Register<IChromeOsServiceAgent, ChromeOsServiceAgent>();
                Container.Register<IChromeOsManager, ChromeOsManager>();
                Container.Register<IAwsServiceAgent, AwsServiceAgent>();
                Container.Register<IAwsManager, AwsManager>();
                Container.Register<IMetricsCloudCommunicator, MetricsCloudCommunicator>();
                Container.Register<IAutoUpdateApiManager, AutoUpdateApiManager>();
                Container.Register<IAutoUpdateHistoryManager, AutoUpdateHistoryManager>();
                Container.Register<IAutoUpdateJobManager, AutoUpdateJobManager>();
                Container.Register<IAsServerAutoUpdateManager, AsServerAutoUpdateManager>();
                Container.Register<IAutoUpdateDownloadManager, AutoUpdateDownloadManager>();
                Container.Register<IPrivacyManager, PrivacyManager>();
                Container.Register<IPerformanceCountersAgent, PerformanceCountersAgent>();
                Container.Register<IPerformanceCountersManager, PerformanceCountersManager>();
                Container.Register<IResourceApiManager, ResourceApiManager>();
                Container.Register<IDriverScanningManager, DriverScanningManager>();
                Container.Register<IWmiScanner, WmiScanner>();
                Container.Register<IDriverScanner, DriverScanner>();
                Container.Register<IAzureAdScanning, AzureAdScanning>();
                Container.Register<ICertificateScanningManager, CertificateScanningManager>();
                Container.Register<ICertificateScanner, CertificateScanner>();
                Container.Register<ICertificateScanningService, CertificateScanningService>();
                Container.Register<IMsStoreScanningManager, MsStoreScanningManager>();
                Container.Register<ISccmServiceAgent, SccmServiceAgent>();
                Container.Register<ISccmScanningManager, SccmScanningManager>();
                
                Container.Register<IMemoryHelper, MemoryHelper>();
                Container.Register<IScanningBase, ConnectionErrorHandler>();
                Container.Register<IActiveDirectory, ActiveDirectory>();
                Container.Register<ILdapConnectionCreator, LdapConnectionCreator>();
                Container.Register<ILdapConnectionLogger, LdapConnectionLogger>();
                Container.Register<ILdapConnectionTester, LdapConnectionTester>();
                Container.Register<IEventLogScanning, EventLogScanning>();
                // One queue object is registered for the concrete type
                // ConcurrentQueue<EventAlert>. Every class that takes that type in its constructor
                // receives the same queue, so items added by one consumer are visible to the
                // others, and concurrent access is handled by the queue itself.
                Container.RegisterInstance(new ConcurrentQueue<EventAlert>());
                Container.Register<IActiveScanning, ActiveScanner>();
                Container.Register<ICleanup, DatabaseCleanup>();
                Container.Register<IWmiScanningManager, WmiScanningManager>();
                Container.Register<IWmiSqlServerManager, WmiSqlServerManager>();
                Container.Register<IWmiWindowsClusterNodeManager, WmiWindowsClusterNodeManager>();
                Container.Register<ISqlServerManager, SqlServerManager>();
                Container.Register<IWindowsClusterNodeManager, WindowsClusterNodeManager>();
                Container.Register<IWindowsClusterManager, WindowsClusterManager>();
                Container.Register<IWindowsClusterLogManager, WindowsClusterLogManager>();
                Container.Register<PrineMex.ISA.WindowsCluster.IWindowsClusterLogClient, WindowsClusterLogClient>();
                
                Container.Register<IHyperVGuestManager, HyperVGuestManager>();
                Container.Register<IHyperVLogManager, HyperVLogManager>();
                Container.Register<IHyperVLogClient, HyperVLogClient>();

                Container.Register<IHyperVManager, HyperVManager>();

                Container.Register<IHttpClientFactory, ProxySupportedHttpClientFactory>();
                Container.Register<IClientProxySettingsProvider, ClientProxySettingsProvider>();
                Container.Register<IInternetAccessHelper, InternetAccessHelper>();

                Container.Register<IAdComputerManager, AdComputerManager>();

                Container.Register<IThreadListManager, ThreadListManager>();
                Container.Register<ILsFallBackListManager, LsFallBackListManager>();
                Container.Register<IProcessTableManager, ProcessTableManager>();
                Container.Register<IScanProgressManager, ScanProgressManager>();
                Container.Register<IPushWaitQueueManager, PushWaitQueueManager>();

                Container.Register<IAdsiScheduleScanning, AdsiScheduleScanner>();

                Container.Register<IScanProgress, ScanProgress>();
                Container.Register<ISsdpDiscovery, SsdpDiscovery>();
                // The service and implementation names differ here and in several registrations
                // below. Consumers asking for the interface get the class named on the right, so
                // changing either side changes what every constructor taking that interface
                // receives.
                Container.Register<IAssetRecordWriter, FileVersionScanner>();
                Container.Register<IAlertMailingManager, AlertMailingManager>();
                Container.Register<IComputerScanning, ComputerScanner>();
                Container.Register<IPushScanning, PushScanner>();
                Container.Register<IPerformanceCounterScanning, PerformanceCounterScanning>();
                Container.Register<IDatabaseCleanup, DatabaseCleaner>();
                Container.Register<IAssetSaver, MonitorScanner>();
                Container.Register<IExtendedDisplayManager, ExtendedDisplayManager>();
                Container.Register<IRegistryScanning, RegistryScanner>();
                Container.Register<IScanningAssetUpdater, SoftwareScanner>();
                Container.Register<IUserScanning, UserScanner>();
                Container.Register<IWorkgroupScanning, WorkgroupScanner>();
                Container.Register<IWarrantyScannerFactory, WarrantyScannerFactory>();
                // Scans every assembly loaded in the current AppDomain at this moment and
                // registers each concrete IWarrantyScanner implementation it finds as an element
                // of one collection. Assemblies that are not yet loaded when Configure runs are
                // not scanned. Consumers receive the implementations through
                // IEnumerable<IWarrantyScanner>.
                Container.Collection.Register<IWarrantyScanner>(AppDomain.CurrentDomain.GetAssemblies());
                Container.Register<IWarrantyScanning, WarrantyScanner>();
                Container.Register<IOAuthTokenServiceAgent, OAuthTokenServiceAgent>();
                // JobExecutorFactory is mapped to both the round-trip and the status factory
                // interfaces, so the class must keep implementing both for these registrations and
                // Verify to succeed.
                Container.Register<IRoundTripJobExecutorFactory, JobExecutorFactory>();
                Container.Register<IStatusJobExecutorFactory, JobExecutorFactory>();
                Container.Register<IServiceIntegrationConfigurationFactory, ServiceIntegrationConfigurationFactory>();
                Container.Register<ISyncConfigurationFactory, SyncConfigurationFactory>();

                Container.Register<ISqlRepository, SqlRepository>();

                // Delegate registration. Under the Singleton default the lambda runs once, on the
                // first request for ScanConfiguration and at the latest during Verify. Each
                // Container.GetInstance inside it resolves at that moment, so services added
                // further down, such as IEmailQueue, ISystemPackageManager and
                // ILapsCredentialManager, are already registered by then. IPrivacyManager is
                // wrapped in Lazy, so it is resolved only when the configuration first reads
                // Value, not while ScanConfiguration is being constructed.
                Container.Register(() => new ScanConfiguration(
                    connectionStringSettings.ConnectionString,
                    Container.GetInstance<IEchoRelayConfigManagerFactory>(),
                    Container.GetInstance<IRegistryManager>(),
                    Container.GetInstance<IDbContextFactory>(),
                    Container.GetInstance<ISqlRepository>(),
                    Container.GetInstance<IDateTimeService>(),
                    Container.GetInstance<IEmailQueue>(),
                    Container.GetInstance<ISystemPackageManager>(),
                    Container.GetInstance<IPackageStepConditionManager>(),
                    new Lazy<IPrivacyManager>(() => Container.GetInstance<IPrivacyManager>()),
                    Container.GetInstance<ILapsCredentialManager>(),
                    Container.GetInstance<ISystemUpdateRepository>()

                    ));

                // IScanConfig forwards to the ScanConfiguration singleton, so resolving either
                // type yields the same object. State changed through one of them is seen through
                // the other.
                Container.Register<IScanConfig>(() => Container.GetInstance<ScanConfiguration>());

                // Reads TsysIPLocations from the shared ScanConfiguration once, because this
                // delegate registration is itself a singleton. If that property is later assigned
                // a new object, consumers of ITsysIpLocations keep the first one.
                Container.Register<ITsysIpLocations>(() => Container.GetInstance<ScanConfiguration>().TsysIPLocations);

                Container.Register<IAzureScanningManager, AzureScanningManager>();
                Container.Register<IAzureServiceAgent, AzureServiceAgent>();
                // Self-registered like the AWS region cache, so one Azure target cache instance is
                // shared by every consumer.
                Container.Register<AzureScanningTargetCache, AzureScanningTargetCache>();
                Container.Register<IIntuneManager, IntuneManager>();
                Container.Register<IIntuneAgent, IntuneAgent>();
                Container.Register<IIntuneV2Manager, IntuneV2Manager>();
                Container.Register<IIntuneV2Agent, IntuneV2Agent>();
                Container.Register<IMsCloudServiceHelper, MsCloudServiceHelper>();
                Container.Register<IOffice365Manager, Office365Manager>();
                Container.Register<IOffice365Client, Office365Client>();
                Container.Register<IOffice365V2Manager, Office365V2Manager>();
                Container.Register<IOffice365V2ScanningManager, Office365V2ScanningManager>();
                Container.Register<IOffice365V2Agent, Office365V2Agent>();
                Container.Register<IOffice365V2Client, Office365V2Client>();
                Container.Register<IAzureAdManager, AzureAdManager>();
                Container.Register<IAzureAdAgent, AzureAdAgent>();

                Container.Register<ITaskHandler, TaskHandler>();

                //Linux
                Container.Register<ILinuxScanningManager, LinuxScanningManager>();
                // The Linux registrations follow one pattern for most hardware or data areas: an
                // orchestrator, a commands class and a parser, with shared Common helpers for
                // SMBIOS and HAL output. The command validators for these areas are registered
                // further down, apart from CommonCommandsValidator just below. Each of these
                // classes is a singleton, so any state one of them keeps is shared by all its
                // callers.
                Container.Register<ILinuxScanningClient, LinuxScanningClient>();
                Container.Register<ILinuxScanning, LinuxScanning>();
                Container.Register<ICommonCommandsValidator, CommonCommandsValidator>();
                //Network Detection
                Container.Register<INetworkDetectionOrchestrator, NetworkDetectionOrchestrator>();
                Container.Register<INetworkDetectionCommands, NetworkDetectionCommands>();
                Container.Register<INetworkDetectionParser, NetworkDetectionParser>();
                //PCI Cards
                Container.Register<IPciCardOrchestrator, PciCardOrchestrator>();
                Container.Register<IPciCardCommands, PciCardCommands>();
                Container.Register<IPciCardParser, PciCardParser>();
                Container.Register<IPciCardParsersCommon, PciCardParsersCommon>();
                //Get File Info
                Container.Register<IFileInfoOrchestrator, FileInfoOrchestrator>();
                Container.Register<IFileInfoCommands, FileInfoCommands>();
                Container.Register<IFileInfoParser, FileInfoParser>();
                //Graphics Cards
                Container.Register<IGraphicsCardOrchestrator, GraphicsCardOrchestrator>();
                Container.Register<IGraphicsCardCommands, GraphicsCardCommands>();
                Container.Register<IGraphicsCardParser, GraphicsCardParser>();
                //Hard Disks
                Container.Register<IHardDiskOrchestrator, HardDiskOrchestrator>();
                Container.Register<IHardDiskCommands, HardDiskCommands>();
                Container.Register<IHardDiskParser, HardDiskParser>();
                Container.Register<IHalCommandsCommon, HalCommandsCommon>();
                Container.Register<IHalCommandParsersCommon, HalCommandParsersCommon>();
                //Optical Drives
                Container.Register<IOpticalDriveOrchestrator, OpticalDriveOrchestrator>();
                Container.Register<IOpticalDriveCommands, OpticalDriveCommands>();
                Container.Register<IOpticalDriveParser, OpticalDriveParser>();
                //Software
                Container.Register<ISoftwareOrchestrator, SoftwareOrchestrator>();
                Container.Register<ISoftwareCommands, SoftwareCommands>();
                Container.Register<ISoftwareParser, SoftwareParser>();
                //Storage Byte
                Container.Register<IVolumeOrchestrator, VolumeOrchestrator>();
                Container.Register<IVolumeCommands, VolumeCommands>();
                Container.Register<IVolumeParser, VolumeParser>();
                //Sound Cards
                Container.Register<ISoundCardOrchestrator, SoundCardOrchestrator>();
                Container.Register<ISoundCardCommands, SoundCardCommands>();
                Container.Register<ISoundCardParser, SoundCardParser>();
                //System
                Container.Register<ISystemOrchestrator, SystemOrchestrator>();
                Container.Register<ISystemCommands, SystemCommands>();
                Container.Register<ISystemWebCalls, SystemWebCalls>();
                Container.Register<ISystemParser, SystemParser>();
                //SmbiosCommon
                Container.Register<IPrtconfCommandCommon, PrtconfCommandCommon>();
                Container.Register<IMachinfoCommandCommon, MachinfoCommandCommon>();
                Container.Register<ISmbiosCommandsOrchestrator, SmbiosCommandsOrchestrator>();
                Container.Register<ISmbiosCommandsCommon, SmbiosCommandsCommon>();
                Container.Register<ISmbiosCommandsParsersCommon, SmbiosCommandsParsersCommon>();
                Container.Register<ISmbiosCommandsCommonValidator, SmbiosCommandsCommonValidator>();
                //Baseboard
                Container.Register<IBaseboardOrchestrator, BaseboardOrchestrator>();
                Container.Register<IBaseboardCommands, BaseboardCommands>();
                Container.Register<IBaseboardParser, BaseboardParser>();
                //Bios
                Container.Register<IBiosOrchestrator, BiosOrchestrator>();
                Container.Register<IBiosCommands, BiosCommands>();
                Container.Register<IBiosParser, BiosParser>();
                //Enclosure
                Container.Register<IEnclosureOrchestrator, EnclosureOrchestrator>();
                Container.Register<IEnclosureCommands, EnclosureCommands>();
                Container.Register<IEnclosureParser, EnclosureParser>();
                //Memory Controller
                Container.Register<IMemoryControllerOrchestrator, MemoryControllerOrchestrator>();
                Container.Register<IMemoryControllerCommands, MemoryControllerCommands>();
                Container.Register<IMemoryControllerParser, MemoryControllerParser>();
                //Memory Device
                Container.Register<IMemoryDeviceOrchestrator, MemoryDeviceOrchestrator>();
                Container.Register<IMemoryDeviceCommands, MemoryDeviceCommands>();
                Container.Register<IMemoryDeviceParser, MemoryDeviceParser>();
                //Memory Module
                Container.Register<IMemoryModuleOrchestrator, MemoryModuleOrchestrator>();
                Container.Register<IMemoryModuleCommands, MemoryModuleCommands>();
                Container.Register<IMemoryModuleParser, MemoryModuleParser>();
                //Processor
                Container.Register<IProcessorOrchestrator, ProcessorOrchestrator>();
                Container.Register<IProcessorCommands, ProcessorCommands>();
                Container.Register<IProcessorParser, ProcessorParser>();
                //User
                Container.Register<IUserCommands, UserCommands>();
                Container.Register<IUserParser, UserParser>();
                Container.Register<IUserOrchestrator, UserOrchestrator>();
                //Group
                Container.Register<IGroupParser, GroupParser>();
                Container.Register<IGroupCommands, GroupCommands>();
                Container.Register<IGroupOrchestrator, GroupOrchestrator>();
                //UserLogon
                Container.Register<IUserLogonParser, UserLogonParser>();
                Container.Register<IUserLogonCommands, UserLogonCommands>();
                Container.Register<IUserLogonOrchestrator, UserLogonOrchestrator>();

                //DuplicateMerging
                Container.Register<IAssetMerger, AssetMerger>();
                Container.Register<IDuplicateChecker, DuplicateChecker>();

                Container.Register<IScanLogging, ScanLogger>();
                Container.Register<IExchangeClient, ExchangeClient>();
                Container.Register<IExchangeManager, ExchangeManager>();
                Container.Register<INtlogMessageManager, NtlogMessageManager>();
                Container.Register<IRoleManager, RoleManager>();
                Container.Register<ILogging, DefaultLogging>();
                Container.Register<ISystemConfig, SystemConfig>();

                Container.Register<IAirWatchServiceAgent, AirWatchServiceAgent>();
                Container.Register<IAirWatchManager, AirWatchManager>();
                Container.Register<IEncodedLicenseInformationSource, TsysConfigLicenseInformationSource>();
                Container.Register<ILicenseInformationSource, LicenseInformationDecoder>();
                // Built by hand because the constructor also needs the machine hash, a value the
                // container cannot supply. Under the Singleton default the hash is computed once,
                // when LicenseManager is first resolved. The IScanConfig argument resolves to the
                // shared ScanConfiguration registered above.
                Container.Register(() => new LicenseManager(Container.GetInstance<ILicenseInformationSource>(), Container.GetInstance<IDateTimeService>(), Container.GetInstance<IEncodedLicenseInformationSource>(), Container.GetInstance<ISystemUpdateRepository>(), Container.GetInstance<IScanConfig>(), LicenseHashes.GetMachineHash()));
                // ILicenseManager forwards to the same LicenseManager singleton, so license state
                // is the same whichever type a consumer asks for.
                Container.Register<ILicenseManager>(() => Container.GetInstance<LicenseManager>());

                Container.Register<ILecMessageHandlerFactory, LecMessageHandlerFactory>();
                Container.Register<ILecCommandManager, LecCommandManager>();
                Container.Register<ILecConnectionManager, LecConnectionManager>();
                Container.Register<ICloudApiManager, CloudApiManager>();
                Container.Register<ICloudConfigurationManager, CloudConfigurationManager>();
                Container.Register<ICloudUnlinkingManager, CloudUnlinkingManager>();
                Container.Register<ICloudEncryptionManager, CloudEncryptionManager>();
                Container.Register<ISystemPackageScheduleManager, SystemPackageScheduleManager>();
                Container.Register<IScanningQueueStatusManager, ScanningQueueStatusManager>();
                Container.Register<IInstallationDataManager, InstallationDataManager>();
                Container.Register<ICloudSyncStatusManager, CloudSyncStatusManager>();
                Container.Register<ILecAuthenticationManager, LecAuthenticationManager>();

                Container.Register<ICatalogSoftwareFetcher, CatalogSoftwareFetcher>();
                Container.Register<ICatalogSoftwareManager, CatalogSoftwareManager>();

                Container.Register<ICloudJobStatusManager, CloudJobStatusManager>();

                Container.Register<IHelpdeskConfig, HelpdeskConfig>();
                Container.Register<IHelpdeskLogging, HelpdeskLogging>();
                Container.Register<IEmailQueue, EmailQueue>();
                Container.Register<ICreateLicenseTokenServiceAgent, CreateLicenseTokenServiceAgent>();
                Container.Register<ICreateLicenseTokenManager, CreateLicenseTokenManager>();

                Container.Register<IRecognitionDataDispatcher, RecognitionDataDispatcher>();
                Container.Register<IRecognitionApiCommunicator, RecognitionApiCommunicator>();
                Container.Register<IRecognitionManager, RecognitionManager>();
                Container.Register<IRecognitionQueueManager, RecognitionQueueManager>();
                Container.Register<IRecognitionConfigurationManager, RecognitionConfigurationManager>();
                Container.Register<INegotiatedTermsManager, NegotiatedTermsManager>();
                Container.Register<IAssetTypeMapper, AssetTypeMapper>();

                // A concrete class registered as itself, so it follows the Singleton default and
                // is shared.
                Container.Register<UpgradeActionManager, UpgradeActionManager>();
                Container.Register<IPerformUnlinkCloudInstallationWithoutDataDeletion, PerformUnlinkCloudInstallationWithoutDataDeletion>();
                Container.Register<IPrefillRecognition, PrefillRecognition>();
                Container.Register<ICheckNegotiatedTerms, CheckNegotiatedTerms>();
                Container.Register<ICreateAssetChangeLog, CreateAssetChangeLog>();
                Container.Register<IScannedAssetRecognitionManager, ScannedAssetRecognitionManager>();
                Container.Register<IAssetRadarDevicesContainer, AssetRadarDevicesContainer>();
                Container.Register<IAssetRadarManager, AssetRadarManager>();
                Container.Register<IAssetChangeTracker, AssetChangeTracker>();
                Container.Register<IIpRescanner, IpRescanner>();
                Container.Register<ILicenseTokenManager, LicenseTokenManager>();

                Container.Register<IUrlChecker, UrlChecker>();

                Container.Register<ILocalInstallationNotificationManager, LocalInstallationNotificationManager>();
                Container.Register<ILocalInstallationNotifications, LocalInstallationNotifications>();

                // Extension method that adds the syncer's registrations to this same container. It
                // must run before Verify, because a Simple Injector container accepts no further
                // registrations once verification or a first resolution has locked it.
                Container.RegisterSyncer();

                Container.Register<IAssetTypeManager, AssetTypeManager>();
                Container.Register<IAssetStateManager, AssetStateManager>();
                // Registers every concrete IAssetFieldStrategy implementation in
                // AssetTypeFieldStrategy's assembly as one collection. A new strategy class added
                // to that assembly is picked up without another registration line, and consumers
                // get all of them through IEnumerable<IAssetFieldStrategy>.
                Container.Collection.Register<IAssetFieldStrategy>(new[] { typeof(AssetTypeFieldStrategy).Assembly });
                Container.Register<VerifyAndUpdateAgentVersions, VerifyAndUpdateAgentVersions>();

                Container.Register<ISystemPackageManager, SystemPackageManager>();
                Container.Register<IPackageStepConditionManager, PackageStepConditionManager>();
                Container.Register<ISoftwareCommandsValidator, SoftwareCommandsValidator>();
                Container.Register<IProcessorCommandsValidator, ProcessorCommandsValidator>();
                Container.Register<IHardDiskCommandsValidator, HardDiskCommandsValidator>();
                Container.Register<IOpticalDriveCommandsValidator, OpticalDriveCommandsValidator>();
                Container.Register<ISoundCardCommandsValidator, SoundCardCommandsValidator>();
                Container.Register<ISystemCommandsValidator, SystemCommandsValidator>();
                Container.Register<IPciCardCommandsValidator, PciCardCommandsValidator>();
                Container.Register<IFileInfoCommandsValidator, FileInfoCommandsValidator>();
                Container.Register<IGraphicsCardCommandsValidator, GraphicsCardCommandsValidator>();
                Container.Register<IUserCommandsValidator, UserCommandsValidator>();
                Container.Register<IVolumeCommandsValidator, VolumeCommandsValidator>();
                Container.Register<IGroupCommandsValidator, GroupCommandsValidator>();
                Container.Register<ISnmpInterfaceManager, SnmpInterfaceManager>();
                Container.Register<ILogonManager, LogonManager>();

                Container.Register<ISshOrchestrator, SshOrchestrator>();
                Container.Register<IDnsOrchestrator, DnsOrchestrator>();
                Container.Register<UpgradeManager, UpgradeManager>();
                Container.Register<IAssetNetworkManager, AssetNetworkManager>();
                Container.Register<IJsonImportManager, JsonImportManager>();
                // Constructed with fixed constructor arguments, so its settings come from these
                // literals rather than from the container. IEchoConfigurationServiceAgent on the
                // next line forwards to this same singleton, and both service types return one
                // object.
                Container.Register<WcfEchoConfigurationServiceAgent>(() => new WcfEchoConfigurationServiceAgent(false, "", 0, false, "", "", ""));
                Container.Register<IEchoConfigurationServiceAgent>(() => Container.GetInstance<WcfEchoConfigurationServiceAgent>());
                Container.Register<IEchoRelayConfigManager, EchoRelayConfigManager>();
                Container.Register<ILapsClient, LapsClient>();
                Container.Register<ILapsCredentialManager, LapsCredentialManager>();
                Container.Register<IWebsiteClickManager, WebsiteClickManager>();
                Container.Register<IUniTableManager, UniTableManager>();
                Container.Register<IAutorunManager, AutorunManager>();
                Container.Register<IAutorunUniManager, AutorunUniManager>();
                Container.Register<IAutorunLocManager, AutorunLocManager>();
                Container.Register<IBootConfigurationManager, BootConfigurationManager>();
                Container.Register<IBootConfigurationUniManager, BootConfigurationUniManager>();
                Container.Register<IFeatureManager, FeatureManager>();
                Container.Register<IFeatureUniManager, FeatureUniManager>();
                Container.Register<IGroupManager, GroupManager>();
                Container.Register<IGroupUniManager, GroupUniManager>();

                Container.Register<IQuickFixEngineeringManager, QuickFixEngineeringManager>();
                Container.Register<IQuickFixEngineeringUniManager, QuickFixEngineeringUniManager>();
                Container.Register<IQuickFixEngineeringInstalledByManager, QuickFixEngineeringInstalledByManager>();
                
                Container.Register<IAssetServiceManager, AssetServiceManager>();
                Container.Register<IAssetServiceUniManager, AssetServiceUniManager>();
                Container.Register<IAssetServiceStartModeManager, AssetServiceStartModeManager>();
                Container.Register<IAssetServiceStateManager, AssetServiceStateManager>();
                Container.Register<IShareManager, ShareManager>();
                Container.Register<IShareUniManager, ShareUniManager>();

                // Builds the IUniCleanupManager collection from SoftwareManager's assembly.
                // IsAbstract is true for interfaces and abstract classes in reflection, so the
                // filter keeps only concrete classes. Any such class added to that assembly joins
                // the collection automatically.
                Container.Collection.Register<IUniCleanupManager>(typeof(SoftwareManager).Assembly.GetTypes()
                                                                                          .Where(e => !e.IsAbstract && typeof(IUniCleanupManager).IsAssignableFrom(e)));
                //Using assemblies hosted in PrineMex.DL
                var repositories = Container.GetTypesToRegister(typeof(RepositoryBase<>), new[] { typeof(AssetRepository).Assembly }, new TypesToRegisterOptions
                {
                    IncludeGenericTypeDefinitions = false,
                    IncludeComposites = false
                });

                // The scan above returns the concrete, non-generic classes in AssetRepository's
                // assembly that derive from a closed RepositoryBase<>. It leaves out open generic
                // definitions and composite types. The names listed here are interfaces that the
                // loop below must not register, and they are compared by short name only, so an
                // interface with either name in any namespace is skipped.
                var repositoryInterfaceToIgnore = new List<string>
                {
                    "IRepository",
                    "ICanRemoveOldAndUnlinked"
                };

                // Each repository is registered under every interface it exposes that survives the
                // filter, so consumers can depend on a repository's own interface instead of the
                // concrete class.
                foreach (var repository in repositories)
                {
                    // GetInterfaces also returns inherited interfaces. Constructed generic ones
                    // are dropped here. For example, a repository implementing IRepository, a
                    // closed generic interface and one specific non-generic interface is
                    // registered only under that specific interface.
                    var repositoryInterfaces = repository.GetInterfaces().Where(e => !e.IsConstructedGenericType && !repositoryInterfaceToIgnore.Contains(e.Name));
                    foreach (var repositoryInterface in repositoryInterfaces)
                    {
                        // Registering the same interface twice throws, because overriding
                        // registrations is off by default. This happens if two repositories share
                        // a surviving interface, or if a surviving interface was already
                        // registered earlier in this method. The exception is then logged and
                        // rethrown by the catch below.
                        Container.Register(repositoryInterface, repository);
                    }
                }

                // Registers every concrete IMessageHandler in AssetMessageHandler's assembly as
                // one collection, so adding a handler class there is enough for it to be included.
                Container.Collection.Register<IMessageHandler>(typeof(AssetMessageHandler).Assembly);

                // Builds every registration, so with the Singleton default each registered service
                // is constructed now. It also runs Simple Injector's diagnostics. A failing
                // constructor, a missing dependency or a diagnostic error surfaces here at startup
                // instead of on first use. After this call the container accepts no new
                // registrations.
                Container.Verify();
            }
            catch (Exception ex)
            {
                // Logs the failure and rethrows with throw, which keeps the original exception and
                // stack trace for Initialize's caller.
                Log.Error("Error instantiating DI Container", ex);
                throw;
            }
        }

        /// <summary>
        /// Resolves through the non-generic overload and casts the result with as. For a registered
        /// or concrete TService the instance already has that type, so the cast keeps it. Failures
        /// are logged with the type's short name and rethrown unchanged. Examples are an
        /// unregistered interface, a throwing constructor, or a null Container before Initialize or
        /// after Dispose.
        /// </summary>
        public static TService GetInstance<TService>() where TService : class
        {
            try
            {
                return Container.GetInstance(typeof(TService)) as TService;
            }
            catch (Exception ex)
            {
                Log.Error("Error creating instance for " + typeof(TService).Name, ex);
                throw;
            }
        }
    }
}
