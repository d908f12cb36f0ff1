/*
 * Runs one Windows scan for the asset carried by a ThreadInfo, using collaborators that the
 * constructor null-checks and stores in readonly fields. ScanOneComputer first checks the asset
 * limit and gives up early when it is exceeded. It then sets a WMI timeout, may test reachability
 * by ping and then reverse DNS, checks exclusion and reloads credentials. On one shared database
 * connection it picks the event-log, performance-counter or normal scan path from ScanMethod. Most
 * state passes through the ScanningAsset object itself, and a finally block does the cleanup in a
 * fixed order: counter, process table under its lock, WMI disposal, recognition, progress removal,
 * then garbage collection.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Management;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading;
using Ralvorix.EF.Toolkit;
using Ralvorix.Scanning;
using Ralvorix.Scanning.Windows.AzureAd;
using PrineMex.BL;
using PrineMex.BL.Helper;
using PrineMex.Domain.Scanning;
using PrineMex.IBL;
using PrineMex.IBL.AssetChangeLog;
using PrineMex.IBL.CertificateScanning;
using PrineMex.IBL.Credentials;
using PrineMex.IBL.DriverScanning;
using PrineMex.IBL.DuplicateMerging;
using PrineMex.IBL.HyperV;
using PrineMex.IBL.PerformanceCounters;
using PrineMex.IBL.Recognition;
using PrineMex.IBL.WindowsCluster;
using PrineMex.Logging;
using PrineMex.Utilities;
using PrineMex.Utilities.BaseClasses;
using PrineMex.Utilities.Credentials;
using PrineMex.Utilities.Data;
using PrineMex;
using PrineMex.Interfaces;
using PrineMex.Recognition;
using PrineMex.Threading;

/// <summary>
/// Computer scanning
/// </summary>
internal sealed partial class ComputerScanner : IComputerScanning
{
    /// <summary>
    /// The scan config.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IScanConfig scanConfig;

    /// <summary>
    /// The db.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IDB database;

    /// <summary>
    /// The wmi scanning manager.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IWmiScanningManager wmiScanning;

    /// <summary>
    /// The monitor scanning.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IAssetSaver monitorScanning;

    /// <summary>
    /// The scanned asset recognition.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IScannedAssetRecognitionManager assetRecognition;

    /// <summary>
    /// The registry scanning.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IRegistryScanning registryScanning;

    /// <summary>
    /// The software scanning.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IScanningAssetUpdater softwareScanning;

    /// <summary>
    /// The warranty scanning.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IWarrantyScanning warrantyScanning;

    /// <summary>
    /// The file scanning.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IAssetRecordWriter fileScanning;

    /// <summary>
    /// The dbcontext factory
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly IDbContextFactory DbContextFactory = DiContainer.GetInstance<IDbContextFactory>();

    /// <summary>
    /// The event log scanning.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IEventLogScanning eventLogScanning;

    /// <summary>
    /// The active directory.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IActiveDirectory activeDirectory;

    /// <summary>
    /// The performance counters manager.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IPerformanceCountersManager performanceCounters;

    /// <summary>
    /// The windows cluster manager.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IWindowsClusterNodeManager windowsClusterNodeManager;

    /// <summary>
    /// The exchange manager.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IExchangeManager exchangeManager;

    /// <summary>
    /// The scan progress.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IScanProgress scanProgress;

    /// <summary>
    /// The windows cluster log manager.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IWindowsClusterLogManager windowsClusterLogManager;

    /// <summary>
    /// The hyper v log manager.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IHyperVLogManager hyperVLogManager;

    /// <summary>
    /// The asset manager.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IAssetManager assetManager;

    /// <summary>
    /// The asset error manager.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IAssetErrorManager assetErrorManager;

    /// <summary>
    /// The asset custom manager.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IAssetCustomManager assetCustomManager;

    /// <summary>
    /// The hyper v guest manager.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IHyperVGuestManager hyperVGuestManager;

    /// <summary>
    /// The scan history.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IScanHistory scanHistory;

    /// <summary>
    /// The process table manager.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IProcessTableManager processTableManager;

    /// <summary>
    /// The ls fallback list manager.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ILsFallBackListManager fallBackListManager;

    /// <summary>
    /// The hyperv scanning.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IHypervScanning hypervScanning;

    /// <summary>
    /// The IAssetNetworkManager.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly IAssetNetworkManager AssetNetworkManager = DiContainer.GetInstance<IAssetNetworkManager>();

    /// <summary>
    /// The date time service.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IDateTimeService dateTimeService;

    /// <summary>
    /// The asset factory
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IAssetFactory assetFactory;
    /// <summary>
    /// Set once in the constructor, which throws ArgumentNullException when the argument is null.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IAssetChangeTracker assetChangeTracker;
    /// <summary>
    /// Set once in the constructor, which throws ArgumentNullException when the argument is null.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IDriverScanningManager driverScanningManager;
    /// <summary>
    /// Set once in the constructor, which throws ArgumentNullException when the argument is null.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IScannedCredentialsManager scannedCredentialsManager;
    /// <summary>
    /// Set once in the constructor from the certificateScanningManager parameter, which must not be
    /// null.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ICertificateScanningManager certificateScanning;

    /// <summary>
    /// The recognition manager.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IRecognitionManager recognitionManager;

    /// <summary>
    /// The asset merger.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IAssetMerger assetMerger;

    /// <summary>
    /// The logon manager.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ILogonManager logonManager;

    /// <summary>
    /// The Azure AD scanning.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IAzureAdScanning azureAdScanning;

    /// <summary>
    /// Retrieves the best route to a destination address.
    /// </summary>
    [DllImport("Iphlpapi", EntryPoint = "GetBestRoute", SetLastError = true)]
    internal static extern int GetBestRoute(uint destinationAddress, uint sourceAddress, IntPtr bestRoute);

    /// <summary>
    /// Retrieves the best route to a destination address.
    /// </summary>
    [DllImport("Iphlpapi", EntryPoint = "GetBestRoute", SetLastError = true)]
    internal static extern int GetBestRoute(uint destinationAddress, uint sourceAddress, out BestRouteResult bestRoute);

    /// <summary>
    /// Initializes a new instance of the <see cref="ComputerScanner"/> class.
    /// </summary>
    /// <param name="scanConfig">
    /// The scan config.
    /// </param>
    /// <param name="db">
    /// The db.
    /// </param>
    /// <param name="wmiScanningManager">
    /// The wmi scanning manager.
    /// </param>
    /// <param name="monitorScanning">
    /// The monitor scanning.
    /// </param>
    /// <param name="registryScanning">
    /// The registry scanning.
    /// </param>
    /// <param name="softwareScanning">
    /// The software scanning.
    /// </param>
    /// <param name="warrantyScanning">
    /// The warranty scanning.
    /// </param>
    /// <param name="fileScanning">
    /// The file scanning.
    /// </param>
    /// <param name="eventLogScanning">
    /// The event log scanning.
    /// </param>
    /// <param name="activeDirectory">
    /// The active directory.
    /// </param>
    /// <param name="performanceCountersManager">
    /// The performance counters manager.
    /// </param>
    /// <param name="exchangeManager">
    /// The exchange Manager.
    /// </param>
    /// <param name="scanProgress">
    /// The scan progress.
    /// </param>
    /// <param name="windowsClusterNodeManager">
    /// The windows cluster node manager.
    /// </param>
    /// <param name="scannedAssetRecognitionManager">
    /// The scanned Asset Recognition Manager.
    /// </param>
    /// <param name="windowsClusterLogManager">
    /// The windows cluster log manager.
    /// </param>
    /// <param name="hyperVLogManager">
    /// The hyper v log manager.
    /// </param>
    /// <param name="assetManager">
    /// The asset manager.
    /// </param>
    /// <param name="assetCustomManager">
    /// The asset Custom Manager.
    /// </param>
    /// <param name="hypervGuestManager">
    /// The hyperv guest manager.
    /// </param>
    /// <param name="scanHistory">
    /// The scan history.
    /// </param>
    /// <param name="processTableManager">
    /// The process Table Manager.
    /// </param>
    /// <param name="lsFallBackListManager">
    /// The ls fall back list manager.
    /// </param>
    /// <param name="hypervScanning">
    /// The hypervscanning.
    /// </param>
    /// <param name="dateTimeService">
    /// The date time service.
    /// </param>
    /// <param name="assetFactory">
    /// The asset factory.
    /// </param>
    /// <param name="driverScanningManager">
    /// The driver scanning manager.
    /// </param>
    /// <param name="recognitionManager">
    /// The recognition manager.
    /// </param>
    /// <param name="assetMerger">
    /// The asset merger.
    /// </param>
    /// <param name="logonManager">
    /// The logon manager.
    /// </param>
    /// <param name="azureAdScanning">
    /// The Azure AD scanning.
    /// </param>
    /// <exception cref="ArgumentNullException">
    /// If some parameters are null, throws and exception
    /// </exception>
    public ComputerScanner(
        IScanConfig scanConfig, 
        IDB db, 
        IWmiScanningManager wmiScanningManager,
        IAssetSaver monitorScanning, 
        IRegistryScanning registryScanning, 
        IScanningAssetUpdater softwareScanning,
        IWarrantyScanning warrantyScanning, 
        IAssetRecordWriter fileScanning, 
        IEventLogScanning eventLogScanning, 
        IActiveDirectory activeDirectory,
        IPerformanceCountersManager performanceCountersManager, 
        IExchangeManager exchangeManager, 
        IScanProgress scanProgress, 
        IWindowsClusterNodeManager windowsClusterNodeManager, 
        IScannedAssetRecognitionManager scannedAssetRecognitionManager,
        IWindowsClusterLogManager windowsClusterLogManager,
        IHyperVLogManager hyperVLogManager,
        IAssetManager assetManager,
        IAssetCustomManager assetCustomManager,
        IHyperVGuestManager hypervGuestManager,
        IScanHistory scanHistory,
        IProcessTableManager processTableManager,
        ILsFallBackListManager lsFallBackListManager,
        IHypervScanning hypervScanning,
        IDateTimeService dateTimeService,
        IAssetFactory assetFactory,
        IAssetChangeTracker assetChangeTracker,
        IDriverScanningManager driverScanningManager,
        IScannedCredentialsManager scannedCredentialsManager,
        ICertificateScanningManager certificateScanningManager,
        IRecognitionManager recognitionManager,
        IAssetMerger assetMerger,
        ILogonManager logonManager,
        IAzureAdScanning azureAdScanning,
        IAssetErrorManager assetErrorManager)
    {
        // Every dependency is checked in parameter order, and the first null one throws
        // ArgumentNullException naming that parameter, so a constructed scanner never holds a null
        // collaborator.
        this.scanConfig = scanConfig ?? throw new ArgumentNullException(nameof(scanConfig));
        this.database = db ?? throw new ArgumentNullException(nameof(db));
        // The wmiScanningManager parameter is stored under the shorter field name wmiScanning.
        this.wmiScanning = wmiScanningManager ?? throw new ArgumentNullException(nameof(wmiScanningManager));
        this.monitorScanning = monitorScanning ?? throw new ArgumentNullException(nameof(monitorScanning));
        this.registryScanning = registryScanning ?? throw new ArgumentNullException(nameof(registryScanning));
        this.softwareScanning = softwareScanning ?? throw new ArgumentNullException(nameof(softwareScanning));
        this.warrantyScanning = warrantyScanning ?? throw new ArgumentNullException(nameof(warrantyScanning));
        this.fileScanning = fileScanning ?? throw new ArgumentNullException(nameof(fileScanning));
        this.eventLogScanning = eventLogScanning ?? throw new ArgumentNullException(nameof(eventLogScanning));
        this.activeDirectory = activeDirectory ?? throw new ArgumentNullException(nameof(activeDirectory));
        // The performanceCountersManager parameter is stored in the performanceCounters field.
        this.performanceCounters = performanceCountersManager ?? throw new ArgumentNullException(nameof(performanceCountersManager));
        this.exchangeManager = exchangeManager ?? throw new ArgumentNullException(nameof(exchangeManager));
        this.scanProgress = scanProgress ?? throw new ArgumentNullException(nameof(scanProgress));
        this.windowsClusterNodeManager = windowsClusterNodeManager ?? throw new ArgumentNullException(nameof(windowsClusterNodeManager));
        // The scannedAssetRecognitionManager parameter becomes the assetRecognition field, which
        // the scan uses both to replace fields and to send the asset to recognition.
        this.assetRecognition = scannedAssetRecognitionManager ?? throw new ArgumentNullException(nameof(scannedAssetRecognitionManager));
        this.windowsClusterLogManager = windowsClusterLogManager ?? throw new ArgumentNullException(nameof(windowsClusterLogManager));
        this.hyperVLogManager = hyperVLogManager ?? throw new ArgumentNullException(nameof(hyperVLogManager));
        this.assetManager = assetManager ?? throw new ArgumentNullException(nameof(assetManager));
        this.assetCustomManager = assetCustomManager ?? throw new ArgumentNullException(nameof(assetCustomManager));
        this.hyperVGuestManager = hypervGuestManager ?? throw new ArgumentNullException(nameof(hypervGuestManager));
        this.scanHistory = scanHistory ?? throw new ArgumentNullException(nameof(scanHistory));
        this.processTableManager = processTableManager ?? throw new ArgumentNullException(nameof(processTableManager));
        // The lsFallBackListManager parameter is stored as fallBackListManager.
        this.fallBackListManager = lsFallBackListManager ?? throw new ArgumentNullException(nameof(lsFallBackListManager));
        this.hypervScanning = hypervScanning ?? throw new ArgumentNullException(nameof(hypervScanning));
        this.dateTimeService = dateTimeService ?? throw new ArgumentNullException(nameof(dateTimeService));
        this.assetFactory = assetFactory ?? throw new ArgumentNullException(nameof(assetFactory));
        this.assetChangeTracker = assetChangeTracker ?? throw new ArgumentNullException(nameof(assetChangeTracker));
        this.driverScanningManager = driverScanningManager ?? throw new ArgumentNullException(nameof(driverScanningManager));
        this.scannedCredentialsManager = scannedCredentialsManager ?? throw new ArgumentNullException(nameof(scannedCredentialsManager));
        // The certificateScanningManager parameter is stored as certificateScanning.
        this.certificateScanning = certificateScanningManager ?? throw new ArgumentNullException(nameof(certificateScanningManager));
        this.recognitionManager = recognitionManager ?? throw new ArgumentNullException(nameof(recognitionManager));
        this.assetMerger = assetMerger ?? throw new ArgumentNullException(nameof(assetMerger));
        this.logonManager = logonManager ?? throw new ArgumentNullException(nameof(logonManager));
        this.azureAdScanning = azureAdScanning ?? throw new ArgumentNullException(nameof(azureAdScanning));
        // assetErrorManager is the last parameter, so a null here is only reported after all the
        // other arguments have passed their checks.
        this.assetErrorManager = assetErrorManager ?? throw new ArgumentNullException(nameof(assetErrorManager));
    }

    /// <summary>
    /// Scans one computer given in the parameters
    /// </summary>
    /// <param name="threadInfo">
    /// The information relevant to this scan.
    ///   </param>
    public void ScanOneComputer(ThreadInfo threadInfo)
    {
        // Fixes the culture of the worker thread to invariant, so number and date formatting on
        // this thread does not follow the machine locale. The setting is not restored when the
        // method ends.
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;

        // All later steps read and write this one ScanningAsset object, and the cleanup in the
        // finally block depends on it too.
        var assetToScan = threadInfo.ScanningAsset;
        if (assetToScan == null)
        {
            // A missing asset ends the method before the try block, so no cleanup, counter
            // increment or progress removal happens.
            return;
        }

        // This connection serves only the asset-limit check and is disposed before scanning
        // starts; the scan itself opens a second connection further down.
        using (IDbConnection conn = this.database.NewDbConnection())
        {
            this.database.OpenConn(conn);
            // When the asset limit is exceeded the scan entry is removed from progress and the
            // method returns. This return sits outside the try, so the finally cleanup is skipped:
            // the processed counter is not incremented and nothing is sent to recognition.
            if (this.scanConfig.IsOverAssetLimit(conn))
            {
                this.scanProgress.DeleteScan(assetToScan.AssetUnique);
                return;
            }
        }

        // Replaces any existing WMI connection options with a new object that has a one-minute
        // timeout, before any WMI work starts.
        assetToScan.WmiInfo.Options = new ConnectionOptions
        {
            Timeout = TimeSpan.FromMinutes(1)
        };

        // Every return inside this try still runs the finally block. Unreachable, excluded and
        // failed assets are therefore still counted, removed from the process table and progress,
        // and have their WMI connections disposed.
        try
        {
            // The reachability check runs only when an IP address is set. The scan stops only if
            // the asset is unreachable and DontPing is off. An asset with DontPing set is never
            // probed by IsAssetReachable and always continues past this point.
            if (!string.IsNullOrWhiteSpace(assetToScan.IpAddress) &&
                !this.IsAssetReachable(assetToScan) &&
                !assetToScan.DontPing)
            {
                return;
            }

            // Clears any asset type left on the object before the scan proceeds.
            assetToScan.AssetType = AssetTypes.Unknown;
            // The same start message is written to two log sections: Windows scanning and the
            // per-asset section.
            Logger.LogSection(
                LogSection.WindowsScanning,
                LogLevel.INF,
                assetToScan,
                "Starting Windows scan",
                LoggingType.DatabaseEntry);
            Logger.LogSection(
                LogSection.ScanningAsset,
                LogLevel.INF,
                assetToScan,
                "Starting Windows scan",
                LoggingType.DatabaseEntry);
            // Builds the wait-time lookup keyed by SDescriptor. ToDictionary throws on a duplicate
            // descriptor, and that exception lands in the catch below and ends this scan.
            assetToScan.TblWaitTime = this.scanConfig.TsysWaitTime.GetData()
                .ToDictionary(i => i.SDescriptor, i => i);

            // An excluded asset returns here, after the start has been logged, so the end messages
            // and cleanup in finally still appear for it.
            if (this.IsExcluded(assetToScan))
            {
                return;
            }

            Logger.LogSection(
                LogSection.ScanningAsset,
                LogLevel.INF,
                assetToScan,
                "Loading credentials",
                LoggingType.DatabaseEntry);
            // Clearing first means credentials from an earlier use of this asset object cannot mix
            // with the freshly loaded set.
            assetToScan.Credentials.ClearAll();
            // Credentials are looked up for the asset together with its previous IP address, so
            // matches on the old address are included too.
            assetToScan.Credentials.AddAll(
                this.scanConfig.CredentialManager.GetAllCredentialsForAsset(
                    assetToScan,
                    assetToScan.OldIpAddress,
                    false));
            // Only the WMI-family credentials are listed in this log entry, joined with a comma
            // and a space.
            Logger.LogSection(
                LogSection.ScanningAsset,
                LogLevel.INF,
                assetToScan,
                "Loaded credentials: " + string.Join(
                    ", ",
                    assetToScan.Credentials.Get(CredentialFamily.WMI)),
                LoggingType.DatabaseEntry);

            // This single open connection is shared by the validity check, the chosen scan path
            // and recognition, and is disposed when the block ends.
            using (IDbConnection conn = this.database.NewDbConnection())
            {
                this.database.OpenConn(conn);
                // An event-log-only request falls back to a normal scan when the asset does not
                // qualify. The change is written to the asset, so the branch below and the finally
                // block both see Normal.
                if (assetToScan.ScanMethod == ScanMethod.OnlyEventLogs && !this.IsAssetValidForEventLogOnly(assetToScan, conn))
                {
                    assetToScan.ScanMethod = ScanMethod.Normal;
                }

                // Exactly one scan path runs: OnlyEventLogs, then PerformanceCounters, and any
                // other method falls through to the normal scan.
                if (assetToScan.ScanMethod == ScanMethod.OnlyEventLogs)
                {
                    this.ScanEventLog(assetToScan, conn);
                }
                else if (assetToScan.ScanMethod == ScanMethod.PerformanceCounters)
                {
                    this.ScanPerformanceCounters(assetToScan, conn);
                }
                else if (!this.DoNormalScan(assetToScan, conn))
                {
                    // When the normal scan reports failure, field replacement from recognition is
                    // skipped. The finally block still runs.
                    return;
                }

                // Runs after an event-log scan, a performance-counter scan, or a normal scan that
                // succeeded, applying recognized values to the asset before it is sent to
                // recognition in finally.
                this.assetRecognition.ReplaceFieldsFromRecognition(assetToScan, null);
            }
        }
        catch (Exception exception)
        {
            // A thread abort is not logged. The runtime raises ThreadAbortException again at the
            // end of the catch, and the finally block still runs.
            if (!(exception is ThreadAbortException))
            {
                if (assetToScan == null)
                {
                    // The message appends the inner exception's message when there is one, and an
                    // empty string when there is not.
                    Logger.Info(
                        exception,
                        "Uncaught error " + (exception.InnerException != null
                                           ? exception.InnerException.Message
                                           : string.Empty) + " ");
                }
                else
                {
                    // Logs against the asset so the entry is tied to it, with the inner
                    // exception's message appended when present.
                    Logger.Info(
                        assetToScan,
                        exception,
                        "Scan one computer - Uncaught error " + (exception.InnerException != null
                            ? exception.InnerException.Message
                            : string.Empty) + " ");
                }
            }
        }
        finally
        {
            // Written on every path that entered the try, including early returns for unreachable
            // or excluded assets.
            Logger.LogSection(
                LogSection.WindowsScanning,
                LogLevel.INF,
                assetToScan,
                "Ending Windows scan",
                LoggingType.DatabaseEntry);

            // Cleanup errors are caught here so that the garbage-collection step and the final log
            // still run. An exception part-way through skips the rest of this block; for example,
            // a failure while disposing WMI skips recognition and progress removal.
            try
            {
                // Counts every asset that reaches the finally block, whether or not the scan
                // succeeded.
                this.scanConfig.IncrementTotalProcessed();

                // Fallback assets skip process-table removal altogether.
                if (!assetToScan.FallBack)
                {
                    Logger.LogSection(
                        LogSection.WindowsScanning,
                        LogLevel.INF,
                        assetToScan,
                        "Ending Windows scan: No Fallback block - Start",
                        LoggingType.DatabaseEntry);
                    // The process table is shared between scanning threads, so it is only read and
                    // changed while holding its lock object.
                    lock (this.processTableManager.LockProcessTable)
                    {
                        try
                        {
                            // Keys are lowercased AssetUnique values. Performance-counter scans
                            // leave their entry in place; every other scan method removes its own
                            // entry. The ContainsKey check avoids removing a key that is not
                            // there.
                            if (assetToScan.ScanMethod != ScanMethod.PerformanceCounters && this.processTableManager.ProcessTable.ContainsKey(assetToScan.AssetUnique.ToLower()))
                            {
                                this.processTableManager.ProcessTable.Remove(assetToScan.AssetUnique.ToLower());
                            }

                            Logger.LogSection(
                                LogSection.WindowsScanning,
                                LogLevel.INF,
                                assetToScan,
                                "Ending Windows scan: No Fallback block - End",
                                LoggingType.DatabaseEntry);
                        }
                        catch (Exception error)
                        {
                            // A failure while removing the entry is only logged at debug level,
                            // and the lock statement still releases the lock.
                            Logger.DBG(error, "removing asset " + assetToScan.AssetUnique + " from process table during scan one computer");
                        }
                    }
                }

                Logger.LogSection(
                    LogSection.WindowsScanning,
                    LogLevel.INF,
                    assetToScan,
                    "Ending Windows scan: Close WMI connections - Start",
                    LoggingType.DatabaseEntry);
                // Each of the three WMI scopes is handled on its own. A null or disconnected scope
                // is skipped, and a connected one has the username in its options overwritten with
                // a dot before WmiInfo is disposed.
                if (assetToScan.WmiInfo.OmsWMI?.IsConnected == true)
                {
                    assetToScan.WmiInfo.OmsWMI.Options.Username = ".";
                }

                if (assetToScan.WmiInfo.OmsRegistry?.IsConnected == true)
                {
                    assetToScan.WmiInfo.OmsRegistry.Options.Username = ".";
                }

                if (assetToScan.WmiInfo.OmsVirtualization?.IsConnected == true)
                {
                    assetToScan.WmiInfo.OmsVirtualization.Options.Username = ".";
                }

                // Disposes the asset's WMI connection state after the connected scopes have had
                // their usernames overwritten.
                assetToScan.WmiInfo.Dispose();
                Logger.LogSection(
                    LogSection.WindowsScanning,
                    LogLevel.INF,
                    assetToScan,
                    "Ending Windows scan: Close WMI connections - End",
                    LoggingType.DatabaseEntry);

                // The asset goes to recognition before its entry is removed from scan progress;
                // both are skipped if an earlier cleanup step threw.
                this.assetRecognition.SendToRecognition(assetToScan);
                this.scanProgress.DeleteScan(assetToScan.AssetUnique);
            }
            catch (Exception e)
            {
                Logger.DBG(e, "Error while ending thread");
            }

            // The log entry is written only when NoGCCollect is off, but the collector helper
            // below is called either way and is handed the scan configuration.
            if (!this.scanConfig.NoGCCollect)
            {
                Logger.LogSection(LogSection.WindowsScanning, LogLevel.INF, assetToScan, "Ending Windows scan: Force Garbage collector", LoggingType.DatabaseEntry);
            }

            // Called on every path that reaches finally, whatever the scan outcome.
            Memory.ForceGarbageCollector(this.scanConfig);

            // The last log entry of the scan, written even when the cleanup block above failed.
            Logger.LogSection(LogSection.WindowsScanning, LogLevel.INF, assetToScan, "Ended Windows scan", LoggingType.DatabaseEntry);
        }
    }

    /// <summary>
    /// Check if ip needs to be pinged
    /// </summary>
    /// <param name="assetToScan">Asset being scanned</param>
    /// <returns>True if the ping was OK</returns>
    private bool IsAssetReachable(ScanningAsset assetToScan)
    {
        // An IP listed in the exclusion table, or an asset with DontPing set, skips both probes
        // and gets false. With a non-empty IP and DontPing off, the caller then stops the scan.
        // Otherwise the asset is pinged using its own timeout in seconds.
        if (!this.scanConfig.TsysIPExclude.GetData().Any(row => row.Ipaddress == assetToScan.IpAddress) && !assetToScan.DontPing)
        {
            var isIpAlive = MacAddressHelper.IsAlive(
                assetToScan.IpAddress,
                assetToScan.PingTimeoutSeconds,
                out var responseStatus);
            // A successful ping is enough; DNS is tried only when the ping fails.
            if (isIpAlive)
            {
                return true;
            }

            // IPAddress.Parse throws FormatException for text that is not an IP address; that
            // exception propagates to ScanOneComputer's catch, which ends the scan.
            var assetHostNameFullyQualified = MacAddressHelper.TryResolveIP2HostName(
                IPAddress.Parse(assetToScan.IpAddress),
                out var dnsError,
                2,
                false);
            // If reverse DNS gives any non-empty host name, the asset counts as reachable even
            // though it did not answer the ping.
            if (!string.IsNullOrEmpty(assetHostNameFullyQualified))
            {
                return true;
            }
        }

        // Reached when the IP is in the exclusion table, when DontPing is set, or when both the
        // ping and reverse DNS fail.
        return false;
    }
}
