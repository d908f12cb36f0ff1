/*
 * Turns Windows inventory scans into rows of the inventory database; the scans arrive as XML from
 * push clients and agents, or as gzip files in a local import folder. PushIt handles one queued
 * scan per call, and when the queue is empty it sweeps the import folder at most once a minute.
 * ProcessScanXml reads the header into a ScanningAsset, and SaveWindowsScan applies exclusions,
 * resolves the asset and runs one ExtractXML pass per section in a fixed order. Each pass loads
 * the asset's stored rows, builds new rows from the matching Details child, maps shared names to
 * ids through lock-guarded caches on scanConfig, and merges the result back. The processing table,
 * keyed by the lower-cased AssetUnique, marks an asset as in progress so a second scan of it is
 * dropped. The fallback list tracks assets whose files are fetched from their administrative
 * share, or given up on after twenty minutes.
 */
using Ralvorix.EF.Toolkit;
using Ralvorix.FeatureToggles;
using Ralvorix.PassiveScanning.Domain;
using Ralvorix.Scanning;
using Ralvorix.Scanning.Extensions;
using PrineMex.BL;
using PrineMex.BL.CertificateScanning;
using PrineMex.BL.DriverScanning;
using PrineMex.BL.Echo;
using PrineMex.DL;
using PrineMex.DL.Infrastructure;
using PrineMex.Domain;
using PrineMex.Domain.DriverScanning;
using PrineMex.Domain.Echo;
using PrineMex.Domain.Enums;
using PrineMex.Domain.HyperV;
using PrineMex.Domain.Recognition;
using PrineMex.Domain.Scanning;
using PrineMex.Domain.SQL_Server;
using PrineMex.Domain.WindowsCluster;
using PrineMex.IBL;
using PrineMex.IBL.CertificateScanning;
using PrineMex.IBL.Credentials;
using PrineMex.IBL.DriverScanning;
using PrineMex.IBL.Helper;
using PrineMex.IBL.HyperV;
using PrineMex.IBL.Recognition;
using PrineMex.IBL.WindowsCluster;
using PrineMex.IDL.Echo;
using PrineMex.Logging;
using PrineMex.Utilities;
using EvAlert = PrineMex.EventLogScanning.EvAlert;
using PrineMex.Utilities.Data;
using PrineMex.Utilities.Hashing;
using PrineMex.Utilities.SerialNumbers;
using PrineMex.Utilities.Sql;
using PrineMex.Utilities.Strings;
using PrineMex.Utilities.Threading;
using PrineMex.Utilities.Wmi;
using PrineMex.Utilities.Xml;
using PrineMex.Interfaces;
using PrineMex.Recognition;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;
using Constants = PrineMex.Domain.Constants;

/// <summary>
/// Keeps no per-scan state in fields: each scan runs through locals and the ScanningAsset it
/// builds, so the only mutable instance fields are the two sweep timestamps. Shared coordination
/// lives in injected managers (wait queue, fallback list, processing table) and in lookup caches on
/// scanConfig, each guarded by its own lock object. A change that touches one of those collections
/// must take the matching lock, or it races with other callers of the same public methods.
/// </summary>
internal sealed class PushScanner : IPushScanning
{
    /// <summary>
    /// Tried in this order when decoding a decompressed import file; the first encoding whose text
    /// contains "ralvorix" (case-insensitive) wins. If none matches, the ASCII result from the
    /// last attempt is returned anyway.
    /// </summary>
    private static readonly Encoding[] ImportEncodings = new Encoding[] { new UnicodeEncoding(), new UTF8Encoding(), new UTF32Encoding(), new ASCIIEncoding() };

    /// <summary>
    /// Each collaborator is injected once and required: the constructor throws
    /// ArgumentNullException for any null argument, so the methods below use these fields without
    /// null checks.
    /// </summary>
    private readonly IScanConfig scanConfig;
    private readonly IDB db;
    private readonly IComputerScanning computerScanning;
    private readonly IAssetSaver monitorScanning;
    private readonly IWarrantyScanning warrantyScanning;
    private readonly IActiveDirectory activeDirectory;
    private readonly IEventLogScanning eventLogScanning;
    private readonly IWmiScanningManager wmiScanningManager;
    private readonly ISqlServerManager sqlServerManager;
    private readonly IWindowsClusterNodeManager windowsClusterNodeManager;
    private readonly IWindowsClusterLogManager windowsClusterLogManager;
    private readonly IHyperVLogManager hyperVLogManager;
    private readonly INtlogMessageManager ntlogMessageManager;
    private readonly IProcessTableManager processTableManager;
    private readonly IPushWaitQueueManager pushWaitQueueManager;
    private readonly IEchoManager echoManager;
    private readonly ILsFallBackListManager lsFallBackListManager;
    private readonly IHypervScanning hypervScanning;
    private readonly IDbContextFactory dbContextFactory;
    private readonly IDateTimeService dateTimeService;
    private readonly IAssetFactory assetFactory;
    private readonly IAssetManager assetManager;
    private readonly IDriverScanningManager driverScanningManager;
    private readonly ICertificateScanningManager certificateScanningManager;
    private readonly ISystemInfoHelper systemInfoHelper;
    private readonly ILocalInstallationNotificationManager localInstallationNotificationManager;
    private readonly ILogonManager logonManager;
    private readonly IScannedCredentialsManager scannedCredentialsManager;
    private readonly IScannedAssetRecognitionManager scannedAssetRecognitionManager;
    private readonly IRecognitionManager recognitionManager;
    /// <summary>
    /// Time in database time of the last import-folder sweep granted by PushIt. A new sweep is
    /// allowed only when this value is more than one minute older than the current database time,
    /// and it is read and written only under the wait-queue lock.
    /// </summary>
    private DateTime starttimeFallbackImport;
    /// <summary>
    /// Time in database time of the last share sweep in GetScanFallBackFile, with the same
    /// one-minute spacing rule as the import sweep; unlike the import timestamp, it is read and
    /// written without a lock.
    /// </summary>
    private DateTime starttimeFallbackExcluded;

    #region constructor

    /// <summary>
    /// Stores the collaborators and seeds both sweep timestamps from GetDatabaseDateTime, so every
    /// later spacing check compares values from a single time source instead of mixing database and
    /// local clocks.
    /// </summary>
    public PushScanner(IScanConfig scanConfig, IDB db,
        IComputerScanning computerScanning, IAssetSaver monitorScanning,
        IWarrantyScanning warrantyScanning, IActiveDirectory activeDirectory,
        IEventLogScanning eventLogScanning, IWmiScanningManager wmiScanningManager,
        ISqlServerManager sqlServerManager, IWindowsClusterNodeManager windowsClusterNodeManager,
        IWindowsClusterLogManager windowsClusterLogManager, IHyperVLogManager hyperVLogManager,
        INtlogMessageManager ntlogMessageManager, IProcessTableManager processTableManager,
        IPushWaitQueueManager pushWaitQueueManager, IEchoManager echoManager, ILsFallBackListManager lsFallBackListManager,
        IHypervScanning hypervScanning, IDbContextFactory dbContextFactory, IDateTimeService dateTimeService,
        IAssetFactory assetFactory, IAssetManager assetManager, IDriverScanningManager driverScanningManager, ICertificateScanningManager certificateScanningManager, 
        ISystemInfoHelper systemInfoHelper, ILocalInstallationNotificationManager localInstallationNotificationManager, ILogonManager logonManager,
        IScannedCredentialsManager scannedCredentialsManager, IScannedAssetRecognitionManager scannedAssetRecognitionManager,
        IRecognitionManager recognitionManager)
    {
        this.scanConfig = scanConfig ?? throw new ArgumentNullException("scanConfig");
        this.db = db ?? throw new ArgumentNullException("db");
        this.computerScanning = computerScanning ?? throw new ArgumentNullException("computerScanning");
        this.monitorScanning = monitorScanning ?? throw new ArgumentNullException("monitorScanning");
        this.warrantyScanning = warrantyScanning ?? throw new ArgumentNullException("warrantyScanning");
        this.activeDirectory = activeDirectory ?? throw new ArgumentNullException("activeDirectory");
        this.eventLogScanning = eventLogScanning ?? throw new ArgumentNullException("eventLogScanning");
        this.wmiScanningManager = wmiScanningManager ?? throw new ArgumentNullException("wmiScanningManager");
        this.sqlServerManager = sqlServerManager ?? throw new ArgumentNullException("sqlServerManager");
        this.windowsClusterNodeManager = windowsClusterNodeManager ?? throw new ArgumentNullException("windowsClusterNodeManager");
        this.windowsClusterLogManager = windowsClusterLogManager ?? throw new ArgumentNullException("windowsClusterLogManager");
        this.hyperVLogManager = hyperVLogManager ?? throw new ArgumentNullException("hyperVLogManager");
        this.ntlogMessageManager = ntlogMessageManager ?? throw new ArgumentNullException("ntlogMessageManager");
        this.processTableManager = processTableManager ?? throw new ArgumentNullException("processTableManager");
        this.pushWaitQueueManager = pushWaitQueueManager ?? throw new ArgumentNullException("pushWaitQueueManager");
        this.echoManager = echoManager ?? throw new ArgumentNullException("echoManager");
        this.lsFallBackListManager = lsFallBackListManager ?? throw new ArgumentNullException("lsFallBackListManager");
        this.hypervScanning = hypervScanning ?? throw new ArgumentNullException("hypervScanning");
        this.dbContextFactory = dbContextFactory ?? throw new ArgumentNullException("dbContextFactory");
        this.dateTimeService = dateTimeService ?? throw new ArgumentNullException("dateTimeService");
        this.assetFactory = assetFactory ?? throw new ArgumentNullException("assetFactory");
        this.assetManager = assetManager ?? throw new ArgumentNullException("assetManager");
        this.driverScanningManager = driverScanningManager ?? throw new ArgumentNullException("driverScanningManager");
        this.certificateScanningManager = certificateScanningManager ?? throw new ArgumentNullException("certificateScanningManager");
        this.systemInfoHelper = systemInfoHelper ?? throw new ArgumentNullException("systemInfoHelper");
        this.localInstallationNotificationManager = localInstallationNotificationManager ?? throw new ArgumentNullException("localInstallationNotificationManager");
        this.logonManager = logonManager ?? throw new ArgumentNullException("logonManager");
        this.scannedCredentialsManager = scannedCredentialsManager ?? throw new ArgumentNullException("scannedCredentialsManager");
        this.scannedAssetRecognitionManager = scannedAssetRecognitionManager ?? throw new ArgumentNullException("scannedAssetRecognitionManager");
        this.recognitionManager = recognitionManager ?? throw new ArgumentNullException("recognitionManager");

        // Seeding one minute in the past lets the first sweep start as soon as database time moves
        // past construction. With construction at T, the later check asks whether T - 1 min < now
        // - 1 min, which holds for any now later than T.
        starttimeFallbackImport = this.dateTimeService.GetDatabaseDateTime().AddMinutes(-1);
        starttimeFallbackExcluded = starttimeFallbackImport;
    }

    #endregion
    #region PushIt

    /// <summary>
    /// Does one unit of work per call: it either processes the oldest queued scan or imports every
    /// file in the import folder, never both, and the import only happens when the queue was empty
    /// and a minute has passed. Nothing runs without a license. A failing queued scan is logged
    /// under a push or agent label; any other exception, including one from the folder sweep, is
    /// logged at info level, so the caller never receives an exception.
    /// </summary>
    public void PushIt()
    {
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        ThreadExceptionHandler threadHandler = new ThreadExceptionHandler();

        try
        {
            bool importFiles = false;
            LsScanInfo lsScanInfo = null;
            // Without a license the call returns before touching the queue, so queued scans stay
            // waiting instead of being discarded.
            if (!scanConfig.LicenseCache.HasLicense)
            {
                return;
            }

            // The dequeue and the sweep-timestamp update share one lock. When several callers run
            // at once, each queued scan goes to exactly one caller, and at most one caller per
            // minute is granted the import sweep.
            lock (pushWaitQueueManager.LockPushWaitQueue)
            {
                if (pushWaitQueueManager.PushWaitQueue.Count > 0)
                {
                    lsScanInfo = pushWaitQueueManager.PushWaitQueue.Dequeue();
                    if (lsScanInfo.FromLsAgent)
                    {
                        Logger.LogSection(LogSection.LsAgentScanning, LogLevel.Debug, $"Scanfile dequeued. LsAgent AssetKey:" +
                            $"{lsScanInfo.AssetId}, Source: {LsAgentScanSourceMethods.GetDescription(lsScanInfo.AgentScanSource)}", LoggingType.File);
                    }
                }
                else if (starttimeFallbackImport < dateTimeService.GetDatabaseDateTime().AddMinutes(-1))
                {
                    importFiles = true;
                    starttimeFallbackImport = dateTimeService.GetDatabaseDateTime();
                }
            }

            if (lsScanInfo != null)
            {
                try
                {
                    if (lsScanInfo.FromLsAgent)
                    {
                        Logger.LogSection(LogSection.LsAgentScanning, LogLevel.Debug, $"Saving LsAgent Windows scan. LsAgent AssetKey:" +
                            $"{lsScanInfo.AssetId}, Source: {LsAgentScanSourceMethods.GetDescription(lsScanInfo.AgentScanSource)}", LoggingType.File);
                    }

                    // The scan is processed after the lock is released, so other callers can
                    // dequeue the next scan while this one is being saved.
                    ProcessScanXml(lsScanInfo.DecompressedData, lsScanInfo);

                    if (lsScanInfo.FromLsAgent)
                    {
                        Logger.LogSection(LogSection.LsAgentScanning, LogLevel.Debug, $"Saving LsAgent Windows scan finished. LsAgent AssetKey:" +
                            $"{lsScanInfo.AssetId}, Source: {LsAgentScanSourceMethods.GetDescription(lsScanInfo.AgentScanSource)}", LoggingType.File);
                    }
                }
                catch (Exception ex)
                {
                    // The label names the delivery path so agent and push failures can be told
                    // apart in the log; after this catch the method ends, because importFiles is
                    // never true in a call that dequeued a scan.
                    Logger.Error(lsScanInfo.FromLsAgent ? "LsAgentscanning" : "Pushscanning", ex);
                }
            }

            if (importFiles)
            {
                ImportAllFiles();
            }
        }
        catch (Exception ex)
        {
            Logger.Info(ex, "Error during push it");
        }
    }

    #endregion

    #region GetScanFallBackFile
    /// <summary>
    /// At most once a minute, moves scan files left on fallback assets into the local import
    /// folder, where the next PushIt sweep imports them. An entry is tried only if it was
    /// registered more than one minute ago and is not yet marked as imported. The whole pass runs
    /// under the fallback-list lock, so slow network file access on one host holds that lock until
    /// the pass ends.
    /// </summary>
    public void GetScanFallBackFile()
    {
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        ThreadExceptionHandler threadHandler = new ThreadExceptionHandler();

        try
        {
            if (!scanConfig.LicenseCache.HasLicense)
            {
                return;
            }
            bool fallback = false;

            if (starttimeFallbackExcluded < dateTimeService.GetDatabaseDateTime().AddMinutes(-1))
            {
                fallback = true;
                starttimeFallbackExcluded = dateTimeService.GetDatabaseDateTime();
            }

            if (fallback)
            {
                lock (lsFallBackListManager.LockLsFallBackList)
                {
                    foreach (KeyValuePair<string, FallBackClass> entry in lsFallBackListManager.LsFallBackProcessList)
                    {
                        // The age check skips entries added during the last minute; every other
                        // entry not yet imported is tried again on each sweep until its transfer
                        // completes without an exception.
                        if (entry.Value.Date < dateTimeService.GetDatabaseDateTime().AddMinutes(-1) && entry.Value.Import == false)
                        {
                            try
                            {
                                // Builds a UNC path to the Windows administrative share of the
                                // asset from its IP address, so the account running the scanner
                                // needs read and delete rights there. Only files matching *.ls.txt
                                // are taken, which is the same pattern ImportAllFiles reads.
                                string[] pushFiles = Directory.GetFiles(@"\\" + entry.Value.MyScanningAsset.IpAddress + @"\C$\Windows\LSDeployment\", "*.ls.txt");
                                foreach (string pushFile in pushFiles)
                                {
                                    File.Move(pushFile, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "import", Path.GetFileName(pushFile)));
                                    File.Delete(pushFile);
                                }
                                // Import is set only after every file was handled without an
                                // exception; a failure leaves it false, and the entry is tried
                                // again on the next sweep.
                                entry.Value.Import = true;
                            }
                            catch (Exception ex)
                            {
                                // The failure is logged against the asset at debug level and the
                                // loop moves on, so one unreachable host does not stop the other
                                // entries.
                                Logger.LogSection(LogSection.Scanning, LogLevel.Debug, entry.Value.MyScanningAsset, "Failure when transferring pushfile. " + ex, LoggingType.File);
                            }
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            Logger.DBG(ex, "Error during get scan fall back file");
        }
    }
    #endregion

    #region ScanFallBack
    /// <summary>
    /// Gives up on fallback entries older than twenty minutes by removing each one from the
    /// fallback list and the processing table. For assets flagged FirstScan it first tries to fill
    /// in an IP address, MAC addresses and a MAC-derived manufacturer, and saves the MAC data. One
    /// database connection serves the pass and is closed in finally; an exception inside the loop
    /// ends the pass, and the entries not yet handled wait for the next call.
    /// </summary>
    public void ScanFallBack()
    {
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        ThreadExceptionHandler threadHandler = new ThreadExceptionHandler();

        using (IDbConnection conn = db.NewDbConnection())
        {
            try
            {
                if (!scanConfig.LicenseCache.HasLicense)
                {
                    return;
                }

                // Candidates are copied out under the lock and handled afterwards, so DNS lookups
                // and database writes run without holding the fallback-list lock.
                List<IScanningAsset> tempScanningAssets = new List<IScanningAsset>();
                lock (lsFallBackListManager.LockLsFallBackList)
                {
                    //extra 20 minutes waiting to check
                    foreach (KeyValuePair<string, FallBackClass> entry in lsFallBackListManager.LsFallBackProcessList)
                    {
                        if (entry.Value.Date < dateTimeService.GetDatabaseDateTime().AddMinutes(-20))
                        {
                            tempScanningAssets.Add(entry.Value.MyScanningAsset);
                        }
                    }
                }

                db.OpenConn(conn);
                foreach (IScanningAsset scanningAsset in tempScanningAssets)
                {
                    lock (lsFallBackListManager.LockLsFallBackList)
                    {
                        // Each removal takes the lock again and checks the key, because
                        // SaveWindowsScan may have removed the entry since the candidates were
                        // copied.
                        if (lsFallBackListManager.LsFallBackProcessList.ContainsKey(scanningAsset.AssetUnique.ToLower()))
                        {
                            lsFallBackListManager.LsFallBackProcessList.Remove(scanningAsset.AssetUnique.ToLower());
                        }
                    }
                    Logger.LogSection(LogSection.Scanning, LogLevel.Debug, scanningAsset, "WMI test not ok and not scanned using fallback", LoggingType.File);

                    // Only assets seen for the first time get the enrichment below; for known
                    // assets the entry is simply dropped without any database write.
                    if (scanningAsset.FirstScan)
                    {
                        // With no IP address the host name is resolved and the first returned
                        // address is used. A failed lookup, or an empty result that fails on the
                        // index, is swallowed, so IpAddress stays empty and the MAC steps below
                        // are skipped.
                        if (scanningAsset.IpAddress == string.Empty)
                        {
                            try
                            {
                                IPAddress myIP = Dns.GetHostAddresses(scanningAsset.AssetName)[0];
                                scanningAsset.IpAddress = myIP.ToString();
                            }
                            catch
                            {
                            }
                        }

                        if (scanningAsset.IpAddress != string.Empty)
                        {
                            bool is12hourScan;
                            string mAdress = MacAddressHelper.GetMacAddress(IPAddress.Parse(scanningAsset.IpAddress), out is12hourScan, 3, false);
                            scanningAsset.MacAddresses.AddLast(mAdress);

                            IPAddress address;
                            if (IPAddress.TryParse(scanningAsset.IpAddress, out address))
                            {
                                mAdress = MacAddressHelper.GetMacAddress(IPAddress.Parse(scanningAsset.IpAddress), out is12hourScan, 3, false);
                                scanningAsset.MacAddresses.AddLast(mAdress);
                            }

                            // The manufacturer is looked up from the asset's Mac value and written
                            // to tblAssetCustom only when the lookup returns a non-empty name, so
                            // an empty result leaves the stored manufacturer unchanged.
                            if (!string.IsNullOrWhiteSpace(scanningAsset.Mac))
                            {
                                scanningAsset.Manufacturer = MacAddressHelper.GetManufacturerFromMac(scanningAsset.Mac, scanConfig);
            
                                if (scanningAsset.Manufacturer != string.Empty)
                                {
                                    db.ExecuteNonQuery(conn, @"UPDATE tblAssetCustom SET Manufacturer = @Manufacturer,
                                        Lastchanged = GETDATE() WHERE AssetID = @assetid",
                                        db.NewDBParameter("@Manufacturer", scanningAsset.Manufacturer), db.NewDBParameter("@assetid", scanningAsset.AssetID));
                                }
                            }

                            IpScanner.SaveMacData(scanningAsset, conn, scanConfig);
                        }
                    }

                    // Removing the asset from the processing table lets a later scan of it be
                    // saved, since SaveWindowsScan drops any scan whose asset is still listed
                    // there.
                    lock (processTableManager.LockProcessTable)
                    {
                        try
                        {
                            if (processTableManager.ProcessTable.ContainsKey(scanningAsset.AssetUnique.ToLower()))
                            {
                                processTableManager.ProcessTable.Remove(scanningAsset.AssetUnique.ToLower());
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.DBG(ex, "Error removing asset " + scanningAsset.AssetUnique + " from process table during scan fall back");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Info(ex, "Error during scan fall back");
            }
            finally
            {
                db.CloseConn(conn);
            }
        }
    }
    #endregion

    #region ProcessScanXml
    /// <summary>
    /// Parses one scan XML document, fills a ScanningAsset from the RALVORIX header nodes, saves
    /// it, then links agent data and recognition. scanDataFileName is non-empty only for files from
    /// the import folder, and that switches LoggedOn to the time stored in the file.
    /// </summary>
    public void ProcessScanXml(string Data, LsScanInfo lsScanInfo, string scanDataFileName = "")
    {
        //check if the asset limit wasn't reached
        using (var conn = db.NewDbConnection())
        {
            // The asset limit is checked on a short-lived connection before any parsing. Over the
            // limit the scan is dropped without a log entry, and ImportAllFiles still deletes the
            // file afterwards.
            db.OpenConn(conn);
            if (scanConfig.IsOverAssetLimit(conn))
                return;
        }

        // This flag decides between agent and push handling for the rest of this method and for
        // SaveWindowsScan; files from the import folder arrive with a freshly created LsScanInfo.
        var fromLsAgent = lsScanInfo != null && lsScanInfo.FromLsAgent;

        var xmlDoc = new XmlDocument { XmlResolver = null };
        Data = XmlUtils.CleanInvalidXmlChars(Data);
        if (!fromLsAgent)
        {
            // Only the exact declaration text without an encoding attribute is rewritten, and only
            // for push scans; agent content is loaded exactly as received after cleaning.
            Data = MyStrings.Replace(Data, "<?xml version=\"1.0\"?>", "<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
        }
        XmlReaderSettings settings = new XmlReaderSettings();
        // With character checking switched off, characters that are left in the text after
        // cleaning do not stop the reader from loading the document.
        settings.CheckCharacters = false;
        xmlDoc.Load(XmlReader.Create(new StringReader(Data), settings));

        // Every header read below indexes nodeDetails[0], so a document without a RALVORIX
        // element throws here and the scan is rejected.
        XmlNodeList nodeDetails = xmlDoc.GetElementsByTagName("RALVORIX");

        // The factory supplies the asset object. The ScanMethod set here later decides section
        // exclusions, and ScanMethodDescription carries the import file name, which is empty for
        // queued scans.
        ScanningAsset scanningAsset = assetFactory.Create();
        scanningAsset.ScanMethod = fromLsAgent ? PrineMex.Utilities.BaseClasses.ScanMethod.LsAgent : PrineMex.Utilities.BaseClasses.ScanMethod.Push;
        scanningAsset.ScanMethodDescription = scanDataFileName;

        // Every header field follows one pattern: find the named child of the root scan element,
        // take the text of its first attribute and trim it. A missing child yields null through
        // the null-conditional operator instead of failing the scan.
        scanningAsset.AssetUnique = nodeDetails[0].SelectSingleNode(XmlTags.AssetUnique.ToString())?.Attributes[0].InnerText.Trim();
        // The unique key is written back into lsScanInfo, so the caller's object carries it once
        // this call returns.
        lsScanInfo.AssetUnique = scanningAsset.AssetUnique;
        scanningAsset.AssetName = nodeDetails[0].SelectSingleNode(XmlTags.Computername.ToString())?.Attributes[0].InnerText.Trim();
        scanningAsset.Domain = nodeDetails[0].SelectSingleNode(XmlTags.Domain.ToString())?.Attributes[0].InnerText.Trim();
        scanningAsset.UserDomain = nodeDetails[0].SelectSingleNode(XmlTags.UserDomain.ToString())?.Attributes[0].InnerText.Trim();
        scanningAsset.UserName = nodeDetails[0].SelectSingleNode(XmlTags.User.ToString())?.Attributes[0].InnerText.Trim();
        scanningAsset.LoggedOnUserSID = nodeDetails[0].SelectSingleNode(XmlTags.LoggedOnUserSid.ToString())?.Attributes[0].InnerText.Trim();
        scanningAsset.UserUpn = nodeDetails[0].SelectSingleNode(XmlTags.UserUpn.ToString())?.Attributes[0]?.InnerText?.Trim();
        scanningAsset.IpAddress = nodeDetails[0].SelectSingleNode(XmlTags.IpAddress.ToString())?.Attributes[0].InnerText.Trim();
        scanningAsset.OScode = nodeDetails[0].SelectSingleNode(XmlTags.OScode.ToString())?.Attributes[0].InnerText.Trim();
        scanningAsset.WindowsServicePack = nodeDetails[0].SelectSingleNode(XmlTags.WindowsServicePack.ToString())?.Attributes[0].InnerText.Trim();
        scanningAsset.Description = nodeDetails[0].SelectSingleNode(XmlTags.Description.ToString())?.Attributes[0].InnerText.Trim();
        // Only the exact text "1" counts as true; "0", "true" or a missing node all give false.
        scanningAsset.PartOfDomain = nodeDetails[0].SelectSingleNode(XmlTags.PartOfDomain.ToString())?.Attributes[0].InnerText.Trim() == "1";
        scanningAsset.Bias = nodeDetails[0].SelectSingleNode(XmlTags.Bias.ToString())?.Attributes[0].InnerText.Trim();
        scanningAsset.OSVersion = nodeDetails[0].SelectSingleNode(XmlTags.OSVersion.ToString())?.Attributes[0].InnerText.Trim();
        scanningAsset.OSBuildNumber = nodeDetails[0].SelectSingleNode(XmlTags.OSBuildNumber.ToString())?.Attributes[0].InnerText.Trim();

        // The header MAC goes to the front of the list, ahead of the addresses added later from
        // the network sections; an empty or missing value is not added.
        string mac = nodeDetails[0].SelectSingleNode(XmlTags.MAC.ToString())?.Attributes[0].InnerText.Trim();
        if (!string.IsNullOrEmpty(mac))
        {
            scanningAsset.MacAddresses.AddFirst(mac);
        }

        scanningAsset.Model = nodeDetails[0].SelectSingleNode(XmlTags.WindowsModel.ToString())?.Attributes[0].InnerText.Trim();
        scanningAsset.Manufacturer = nodeDetails[0].SelectSingleNode(XmlTags.ComputerManufacturer.ToString())?.Attributes[0].InnerText.Trim();
        scanningAsset.SerialNumber = nodeDetails[0].SelectSingleNode(XmlTags.SerialNumber.ToString())?.Attributes[0].InnerText.Trim();

        // The Azure AD join state is read only behind its feature toggle; with the toggle off the
        // property keeps the value the factory gave it.
        if (FeatureTogglesProvider.IsMsGraphAzureAdScanningEnabled)
        {
            scanningAsset.IsAzureAdJoined = nodeDetails[0].SelectSingleNode(XmlTags.IsAzureAdJoined.ToString())?.Attributes[0].InnerText.Trim() == "1";
        }

        //differences between LsAgent and LsPush
        if (fromLsAgent)
        {
            // Agent scans carry the asset type as an enum name that is parsed case-insensitively;
            // an empty or unknown name keeps the factory's asset type.
            string assettype = nodeDetails[0].SelectSingleNode(XmlTags.AssetType.ToString())?.Attributes[0].InnerText.Trim();
            if (!string.IsNullOrEmpty(assettype) && Enum.TryParse(assettype, true, out PrineMex.Utilities.BaseClasses.AssetTypes assetTypeparsed))
            {
                scanningAsset.AssetType = assetTypeparsed;
            }

            // The agent version is stored once in LsAgentVersion and again in either the relay
            // field or the direct field, depending on how the scan arrived; the other field is
            // left unchanged.
            string lsagentver = nodeDetails[0].SelectSingleNode(XmlTags.LsAgentVersion.ToString())?.Attributes[0].InnerText.Trim();
            scanningAsset.LsAgentVersion = lsagentver;
            if (lsScanInfo.AgentScanSource == LsAgentScanSource.Relay)
            {
                scanningAsset.LsAgentVersionThroughRelay = lsagentver;
            }
            else
            {
                scanningAsset.LsAgentVersionDirect = lsagentver;
            }

            scanningAsset.LsAgentScanSource = lsScanInfo.AgentScanSource;
        }
        else
        {

            // Push scans read the asset type from the second attribute of the engine node, parsed
            // case-sensitively. A missing node, or one with fewer than two attributes, sets
            // Unknown, while a present node whose second attribute does not parse leaves the
            // factory's type.
            var engineNode = nodeDetails[0].SelectSingleNode(XmlTags.AgentEngine.ToString());
            scanningAsset.LsPushVersion = nodeDetails[0].SelectSingleNode(XmlTags.AgentVersion.ToString())?.Attributes[0].InnerText.Trim();
            if (engineNode != null && engineNode.Attributes.Count > 1)
            {
                if (Enum.TryParse(engineNode.Attributes[1].InnerText.Trim(), out PrineMex.Utilities.BaseClasses.AssetTypes assetTypeparsed))
                {
                    scanningAsset.AssetType = assetTypeparsed;
                }
            }
            else
            {
                //set unknown
                scanningAsset.AssetType = PrineMex.Utilities.BaseClasses.AssetTypes.Unknown;
            }
        }

        // Queued scans are stamped with the current database time. Import-folder files use the
        // LoggedOn header value in the exact 14-digit form yyyyMMddHHmmss, read with invariant
        // culture and no time-zone adjustment. Any other form, such as one with separators, logs a
        // warning and falls back to database time.
        if (string.IsNullOrWhiteSpace(scanDataFileName))
        {
            scanningAsset.LoggedOn = dateTimeService.GetDatabaseDateTime();
        }
        else
        {
            var loggedOn = nodeDetails[0].SelectSingleNode(XmlTags.LoggedOn.ToString())?.Attributes[0].InnerText.Trim();
            if (DateTime.TryParseExact(loggedOn, "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime dateTimeLoggedOn))
            {
                scanningAsset.LoggedOn = dateTimeLoggedOn;
            }
            else
            {
                Logger.Warn($"ProcessScanXml: Invalid datetime input: {loggedOn}");
                scanningAsset.LoggedOn = dateTimeService.GetDatabaseDateTime();
            }
        }

        scanningAsset.WindowsVersion = Utils.GetWindowsVersion(scanningAsset.OScode);

        var uptimeNode = nodeDetails[0].SelectSingleNode(XmlTags.Uptime.ToString());
        // A missing or non-numeric uptime value leaves Uptime as the factory set it.
        if (int.TryParse(uptimeNode?.Attributes[0].InnerText.Trim(), out var uptimeInt))
        {
            scanningAsset.Uptime = uptimeInt;
        }

        var lastuptimeNode = nodeDetails[0].SelectSingleNode(XmlTags.WmiScanSuccess.ToString());
        // A WmiScanSuccess value of "1" replaces the push or agent method with LastSuccesfulScan,
        // which changes IsSectionExcluded. Push scans are never excluded, but under
        // LastSuccesfulScan a section set to Disabled or DisabledForLsPush is skipped, and this
        // also applies to agent scans that carry the flag.
        if (lastuptimeNode?.Attributes[0].InnerText.Trim() == "1")
        {
            scanningAsset.ScanMethod = PrineMex.Utilities.BaseClasses.ScanMethod.LastSuccesfulScan;
        }

        // SaveWindowsScan logs most of its failures itself, so this method usually continues after
        // a failed save and relies on AssetID to tell whether an asset was resolved.
        SaveWindowsScan(scanningAsset, lsScanInfo, xmlDoc, scanDataFileName, fromLsAgent);

        // Without an asset id the scan is not counted and no agent link is made, but the
        // credential and recognition steps after this block still run.
        if (string.IsNullOrEmpty(scanningAsset.AssetID))
        {
            Logger.Warn("ProcessScanXml: AssetId is not filled in.");
        }
        else
        {
            // Agent scans link their agent record to the saved asset, except those whose source is
            // Database, which is the source ImportAllFiles passes for agent files from the import
            // folder.
            if (fromLsAgent && lsScanInfo.AgentScanSource != LsAgentScanSource.Database)
            {
                using (var conn = new DatabaseContext())
                {
                    var ls = PrineMex.DiContainer.GetInstance<IEchoManager>();
                    // AssetID is a string here; only a value that parses to a positive int is
                    // linked, so a non-numeric id or 0 is logged as invalid.
                    if (int.TryParse(scanningAsset.AssetID, out int assetid) && assetid > 0)
                    {
                        var echoAsset = ls.LinkLsAgentAsset(lsScanInfo, scanningAsset.AssetIdNumeric, conn);
                        // With the group-update toggle on, the version reported in lsScanInfo is
                        // saved on the linked agent record; UpdateLsAgentVersion ignores a null
                        // record or an empty version.
                        if (FeatureTogglesProvider.IsLsAgentGroupUpdateEnabled)
                        {
                            UpdateLsAgentVersion(echoAsset, lsScanInfo.LsAgentVersion);
                        }
                    }
                    else
                    {
                        Logger.Warn($"ProcessScanXml: Invalid AssetID: {scanningAsset.AssetID}");
                    }
                }
            }

            scanConfig.IncrementTotalProcessed();
        }

        using (IDbConnection conn = db.NewDbConnection(scanConfig.ConnectionString))
        {
            // Records a credential entry named after the delivery path, push or agent, chosen from
            // FromLsAgent.
            string credentialUser = lsScanInfo.FromLsAgent ? Constants.LsAgentUser : Constants.LsPushUser;
            scannedCredentialsManager.SaveCustomScannedCredential(scanningAsset, credentialUser, conn);
            // Fields are first replaced from recognition data, so the asset passed to
            // SendToRecognition already carries the replaced values.
            scannedAssetRecognitionManager.ReplaceFieldsFromRecognition(scanningAsset, null);
            scannedAssetRecognitionManager.SendToRecognition(scanningAsset);

            // With fingerprinting enabled, the stored WMI recognition data for the asset is
            // serialized to JSON and written back through UpdateDeviceData. A null result skips
            // the update, and any exception is logged at debug level without failing the scan.
            if (FeatureTogglesProvider.IsCredentialfullFingerprintingEnabled)
            {
                try
                {
                    SystemRecognitionData recognitionData = recognitionManager.GetSystemRecognitionData(scanningAsset.AssetIdNumeric, CaptureProtocol.Wmi, conn);
                    if (recognitionData != null)
                    {
                        using (var dbContext = new DatabaseContext(conn))
                        {
                            recognitionManager.UpdateDeviceData(scanningAsset, CaptureProtocol.Wmi, JsonConvert.SerializeObject(recognitionData), dbContext);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.DBG(scanningAsset, $"Error getting WMI recognition data for asset '{scanningAsset.AssetUnique}' (Id: {scanningAsset.AssetIdNumeric}): {ex.Message}");
                }
            }
        }
    }

    /// <summary>
    /// Sets the version on the record passed in before saving it, so the caller's object shows the
    /// new version even if the save then fails. The save uses its own connection, opened here and
    /// released when disposed.
    /// </summary>
    private void UpdateLsAgentVersion(EchoAsset echoAsset, string version)
    {
        if (echoAsset != null && !string.IsNullOrEmpty(version))
        {
            echoAsset.Version = version;
            using (var conn = db.NewDbConnection(scanConfig.ConnectionString))
            {
                db.OpenConn(conn);
                Logger.LogSection(LogSection.LsAgentScanning, LogLevel.Debug, $"Updating LsAgent version. LsAgent AssetKey:{echoAsset.Id}", LoggingType.File);
                using (var dbContext = new DatabaseContext(conn))
                {
                    echoManager.UpdateLsAgentAsset(echoAsset, dbContext);
                }
            }
        }
    }

    /// <summary>
    /// Resolves or creates the inventory asset for one parsed scan and saves every section of the
    /// document. The order matters: the asset id is looked up, the processing-table entry is
    /// claimed, and exclusions and an empty-file check decide whether to go on. Once InitAsset
    /// returns a valid id, sections are extracted, monitors saved and merges run. Any exception
    /// after the claim is logged, and the inner finally releases this asset's processing-table and
    /// fallback entries.
    /// </summary>
    private void SaveWindowsScan(ScanningAsset scanningAsset, LsScanInfo lsScanInfo, XmlDocument xmlDoc, string scanDataFileName, bool fromLsAgent)
    {
        using (IDbConnection connLoc = db.NewDbConnection(scanConfig.ConnectionString))
        {
            DbDataAdapter useless = db.NewDbDataAdapter();

            try
            {
                db.OpenConn(connLoc);

                // Looks up an existing asset id from AssetUnique before the processing-table
                // check; this is the id ProcessScanXml sees if a later step returns early.
                computerScanning.GetAssetIDFromAssetUnique(scanningAsset, connLoc);

                lock (processTableManager.LockProcessTable)
                {
                    try
                    {
                        // If another scan of the same asset is in progress, this one is dropped.
                        // The return comes before the inner try, so the finally that removes
                        // processing-table entries does not run, and the entry owned by the
                        // running scan stays in place.
                        if (processTableManager.ProcessTable.ContainsKey(scanningAsset.AssetUnique.ToLower()))
                        {
                            useless.Dispose();
                            connLoc.Dispose();

                            return;
                        }

                        // Claims the asset together with its IP address; if the add fails, the
                        // error is logged and the save continues without a claim.
                        processTableManager.ProcessTable.Add(scanningAsset.AssetUnique.ToLower(), scanningAsset.IpAddress);
                    }
                    catch (Exception ex)
                    {
                        Logger.DBG(ex, "Error removing asset " + scanningAsset.AssetUnique + " from process table during scan fall back");
                    }
                }

                // The OS list is updated with the header OScode before exclusions are checked, so
                // excluded scans still contribute their OS code.
                wmiScanningManager.UpdateTsysOsList(scanningAsset.OScode, connLoc, null);

                try
                {
                    try
                    {
                        // Exclusions are checked by name, then domain, then IP; the first match
                        // stops the save and writes a database log entry naming the rule id.
                        // Returning here still runs the inner finally, so the claim is released.
                        var doNotScan = scanConfig.TsysDoNotScan.GetData().FirstOrDefault(e => e.IsMatch(scanningAsset.AssetName));
                        if (doNotScan != null)
                        {
                            DbLogging.LogToDB(ScanningErrorType.Pushscan, "LSpush skipping " + scanningAsset.AssetUnique + ", excluded by name: " + doNotScan.Id, scanConfig.ThisServer);
                            Logger.DBG(scanningAsset, $"LSpush skipping, excluded by name: {doNotScan.Id}");
                            return;
                        }

                        var domainExclude = scanConfig.TsysDomainExclude.GetData(scanningAsset.Domain);
                        if (domainExclude != null)
                        {
                            DbLogging.LogToDB(ScanningErrorType.Pushscan, "LSpush skipping " + scanningAsset.AssetUnique + ", excluded by domain: " + domainExclude.Id, scanConfig.ThisServer);
                            Logger.DBG(scanningAsset, $"LSpush skipping, excluded by domain: {domainExclude.Id}");
                            return;
                        }

                        // IP exclusions are tested only when the header gave an address; a blank
                        // address cannot match any range.
                        if (!string.IsNullOrWhiteSpace(scanningAsset.IpAddress))
                        {
                            var ipExclude = scanConfig.TsysIPExclude.GetData().FirstOrDefault(e => e.InRange(scanningAsset.IpAddress));
                            if (ipExclude != null)
                            {
                                DbLogging.LogToDB(ScanningErrorType.Pushscan, "LSpush skipping " + scanningAsset.AssetUnique + ", " + scanningAsset.IpAddress + ", excluded by IP: " + ipExclude.Id,
                                    scanConfig.ThisServer);
                                Logger.DBG(scanningAsset, $"LSpush skipping, excluded by IP: {ipExclude.Id}");
                                return;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Info(scanningAsset, ex, "Error resolving exclusions.");
                    }

                    try
                    {
                        // A document whose OScode nodes are missing or all blank is treated as a
                        // corrupt scan. The asset is still initialized, its logon recorded and its
                        // custom fields saved, and an asset error asking for a WMI repair is
                        // stored before returning, without extracting any section.
                        var oscodeNodes = xmlDoc.SelectNodes("/RALVORIX/OScode");
                        if (oscodeNodes == null || !oscodeNodes.Cast<XmlNode>().Any(node => !string.IsNullOrWhiteSpace(node.Attributes["value"].Value)))
                        {
                            db.OpenConn(connLoc);
                            computerScanning.InitAsset(scanningAsset, connLoc);
                            if (string.IsNullOrWhiteSpace(scanningAsset.AssetID) || scanningAsset.AssetIdNumeric < 0)
                            {
                                return;
                            }
                            logonManager.Insertlogonuser(scanningAsset.AssetIdNumeric, scanningAsset.IpAddress, scanningAsset.UserDomain, scanningAsset.UserName, scanningAsset.LoggedOn, connLoc, db);
                            computerScanning.InsertCompCustomTable(scanningAsset, connLoc);

                            db.CloseConn(connLoc);

                            DbLogging.LogAssetError(PrineMex.Utilities.BaseClasses.AssetErrorType.FileCorrupt, scanningAsset.AssetIdNumeric, "Corrupt " + (fromLsAgent ? "Agent WMI" : "Lspush file") + ", repair WMI on this computer!", connLoc);
                            return;
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.DBG(scanningAsset, ex, (fromLsAgent ? "Agent" : "Lspush") + ": error checking for empty file");
                    }

                    db.OpenConn(connLoc);
                    // Loads the per-section wait-time settings keyed by Name. IsSectionExcluded
                    // looks keys up in lower case with the default case-sensitive comparer, so
                    // only lower-case names can match. Two entries with the same name make
                    // ToDictionary throw, which ends the save through the outer catch.
                    scanningAsset.TblWaitTime = scanConfig.TsysWaitTime.GetData().ToDictionary(interval => interval.Name, interval => interval);

                    try
                    {
                        // Serial number, manufacturer and model from the detail sections replace
                        // the header values, taking the first matching row; when a section is
                        // absent, the field becomes null.
                        var serialNumberNode = xmlDoc.SelectNodes("/RALVORIX/Details/COMPSYSPROD/*/IdentifyingNumber");
                        scanningAsset.SerialNumber = serialNumberNode?.Cast<XmlNode>().FirstOrDefault()?.Attributes["value"].Value.XMLDecode();
                        var manufacturerNode = xmlDoc.SelectNodes("/RALVORIX/Details/COMPSYSTEM/*/Manufacturer");
                        scanningAsset.Manufacturer = manufacturerNode?.Cast<XmlNode>().FirstOrDefault()?.Attributes["value"].Value.XMLDecode();
                        var modelNode = xmlDoc.SelectNodes("/RALVORIX/Details/COMPSYSTEM/*/Model");
                        scanningAsset.Model = modelNode?.Cast<XmlNode>().FirstOrDefault()?.Attributes["value"].Value.XMLDecode();

                        // For manufacturers matching the checked vendor name, the product Version
                        // entry replaces Model when it is non-blank; ExtractXML applies the same
                        // rule again in the compsystem pass.
                        if (scanningAsset.Manufacturer.CaseInsensitiveContains("lenovo"))
                        {
                            var lenovoModelNode = xmlDoc.SelectNodes("/RALVORIX/Details/COMPSYSPROD/*/Version");
                            var modelLenovo = lenovoModelNode?.Cast<XmlNode>().FirstOrDefault()?.Attributes["value"].Value.XMLDecode();
                            if (!string.IsNullOrWhiteSpace(modelLenovo))
                            {
                                scanningAsset.Model = modelLenovo;
                            }
                        }

                        // MAC addresses from both network detail sections are appended after the
                        // header MAC, so the list can hold the same address more than once.
                        foreach (XmlNode node in xmlDoc.SelectNodes("/RALVORIX/Details/NETWORK/*/MACAddress | /RALVORIX/Details/NETWORKADAPTER/*/MACAddress"))
                        {
                            string macAddressNodeValue = node.Attributes["value"].Value;
                            if (!string.IsNullOrEmpty(macAddressNodeValue))
                            {
                                scanningAsset.MacAddresses.AddLast(macAddressNodeValue);
                            }
                        }

                        foreach (string mac in new List<string>(scanningAsset.MacAddresses))
                        {
                            scanningAsset.MacAddresses.AddFirst(mac);

                            computerScanning.CheckRenamedComputer(scanningAsset, connLoc);
                            // convert HyperV Guest to windows asset
                            computerScanning.CheckAndMergeHyperVGuestVmIntoWindowsAsset(scanningAsset, connLoc);
                        }

                        foreach (string mac in new List<string>(scanningAsset.MacAddresses))
                        {
                            scanningAsset.MacAddresses.AddFirst(mac);
                        }

                        // Push scans stop here when CheckNewerScan returns true for this LoggedOn
                        // time; agent scans skip the check. An exception anywhere in this block is
                        // logged, and the save continues with whatever fields were set.
                        if (!fromLsAgent && (computerScanning.CheckNewerScan(scanningAsset, scanningAsset.LoggedOn, connLoc)))
                        {
                            return;
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.DBG(scanningAsset, ex, (fromLsAgent ? "Agent" : "Lspush") + ": error checking for renamed PC");
                    }

                    // InitAsset returns the asset object used from here on. A blank or negative id
                    // stops the save before any section is written.
                    scanningAsset = computerScanning.InitAsset(scanningAsset, connLoc);
                    if (string.IsNullOrWhiteSpace(scanningAsset.AssetID) || scanningAsset.AssetIdNumeric < 0)
                    {
                        return;
                    }
                    logonManager.Insertlogonuser(scanningAsset.AssetIdNumeric, scanningAsset.IpAddress, scanningAsset.UserDomain, scanningAsset.UserName, scanningAsset.LoggedOn, connLoc, db);

                    try
                    {
                        // Last-scan times per section are loaded before extraction; if loading
                        // fails, the error is logged and extraction goes ahead without them.
                        using (var conn = dbContextFactory.Create(connLoc))
                        {
                            scanningAsset.SectionLastScannedTimes = assetManager.GetLastScannedTimes(scanningAsset.AssetIdNumeric, conn);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Info(scanningAsset, ex, "Error filling last scanned times for " + (lsScanInfo.FromLsAgent ? "LsAgentscanning" : "Pushscanning") + " ");
                    }

                    computerScanning.InsertCompCustomTable(scanningAsset, connLoc);

                    // All section passes run here on the same open connection. ExtractXML and the
                    // event-log pass catch their own errors, so one broken section does not stop
                    // the ones after it, while the Hyper-V asset, driver and certificate steps can
                    // still throw into the outer catch.
                    UpdateMemoryAndProcessorOsNetworkCompSysProd(scanningAsset, xmlDoc, connLoc);

                    // The asset is made active only when this scan server's configuration has
                    // MAKEACTIVE set.
                    if (scanConfig.TsysAsServersCache.ThisServer.MAKEACTIVE)
                    {
                        computerScanning.MakeAssetActive(scanningAsset, connLoc);
                    }

                    IpScanner.SaveMacData(scanningAsset, connLoc, scanConfig);

                    // convert Azure Sma Device to windows asset
                    computerScanning.CheckAndMergeAzureAssetIntoWindowsAsset(scanningAsset, connLoc);

                    // The Azure AD merge runs only for assets that report an Azure AD join, with
                    // the server option enabled and a domain equal to workgroup in any letter
                    // case.
                    if(scanningAsset.IsAzureAdJoined && scanConfig.TsysAsServersCache.ThisServer.MergeAzureAdDevice && scanningAsset.Domain.ToLower().Equals("workgroup"))
                    {
                        computerScanning.CheckAndMergeAzureAdAssetIntoWindowsAsset(scanningAsset, connLoc);
                    }

                    // saves the os version and build number to tblassets
                    if (!string.IsNullOrEmpty(scanningAsset.OSVersion) || !string.IsNullOrEmpty(scanningAsset.OSBuildNumber))
                    {
                        db.ExecuteNonQuery(connLoc, "update tblassets set buildnumber=@buildnumber, version=@version where assetid=@assetid",
                            db.NewDBParameter("@buildnumber", scanningAsset.OSBuildNumber),
                            db.NewDBParameter("@version", scanningAsset.OSVersion),
                            db.NewDBParameter("@assetid", scanningAsset.AssetIdNumeric));
                    }

                    try
                    {
                        // Monitors are rebuilt from each MONITOR child. Missing fields become
                        // empty strings, except KeyManufacturer, which becomes null so the new
                        // monitor can fall back to the VESA manufacturer.
                        List<PrineMex.Utilities.BaseClasses.Monitor> monitors = new List<PrineMex.Utilities.BaseClasses.Monitor>();
                        foreach (XmlNode monitorNode in xmlDoc.SelectNodes("/RALVORIX/Details/MONITOR/*"))
                        {
                            XmlNode node2 = monitorNode["MonitorModel"];
                            var monitorModel = node2 == null ? string.Empty : node2.Attributes["value"].Value.XMLDecode();

                            node2 = monitorNode["SerialNumber"];
                            var monitorSerial = node2 == null ? string.Empty : node2.Attributes["value"].Value.XMLDecode();

                            node2 = monitorNode["MonitorManufacturer"];
                            var vesaManufacturer = node2 == null ? string.Empty : node2.Attributes["value"].Value.XMLDecode();

                            node2 = monitorNode["ManufacturedDate"];
                            var manufactureDate = node2 == null ? string.Empty : node2.Attributes["value"].Value.XMLDecode();

                            node2 = monitorNode["KeyManufacturer"];
                            var keyManufacturer = node2 == null ? null : node2.Attributes["value"].Value.XMLDecode();

                            node2 = monitorNode["PNPDEviceID"];
                            var pnpDeviceId = node2 == null ? string.Empty : node2.Attributes["value"].Value.XMLDecode();

                            node2 = monitorNode["SerialHex"];
                            var serialHex = node2 == null ? string.Empty : node2.Attributes["value"].Value;

                            // Monitors whose manufacturer text contains the excluded vendor name
                            // are left out entirely; a monitor with a blank manufacturer is kept.
                            if (string.IsNullOrWhiteSpace(vesaManufacturer) || !vesaManufacturer.ToLowerInvariant().Contains("teamviewer"))
                            {
                                // The serial goes through three steps in order: a serial rejected
                                // by IsInvalidSerial becomes null,
                                // MonitorSerialNumberFixes.FixSerial can then rebuild it from the
                                // hex serial, key manufacturer and model, and finally the scan
                                // configuration's TranslateSerial is applied.
                                if (MonitorScanner.IsInvalidSerial(monitorSerial))
                                {
                                    monitorSerial = null;
                                }
                                monitorSerial = MonitorSerialNumberFixes.FixSerial(monitorSerial, serialHex, keyManufacturer, monitorModel);
                                monitorSerial = scanConfig.TranslateSerial(monitorSerial);

                                PrineMex.Utilities.BaseClasses.Monitor newMonitor = new PrineMex.Utilities.BaseClasses.Monitor()
                                {
                                    Model = monitorModel,
                                    SerialNumber = monitorSerial,
                                    VesaManufacturer = vesaManufacturer,
                                    PNPDEviceID = pnpDeviceId,
                                    KeyManufacturer = keyManufacturer ?? vesaManufacturer
                                };

                                // The manufacture date must be exactly yyyyMMdd; any other text
                                // leaves ManufactureDate unset.
                                if (!string.IsNullOrWhiteSpace(manufactureDate) && DateTime.TryParseExact(manufactureDate, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime parsedDate))
                                {
                                    newMonitor.ManufactureDate = parsedDate;
                                }

                                monitors.Add(newMonitor);
                            }
                        }

                        // The monitor last-scan time is stamped before saving, and the two flags
                        // passed to SaveAssetMonitors say push versus agent. The AWS merge shares
                        // this try block, so a monitor failure also skips it.
                        scanningAsset.UpdateLastScan("MONITOR", dateTimeService.GetDatabaseDateTime(), connLoc, db);

                        monitorScanning.SaveAssetMonitors(monitors, scanningAsset, connLoc, !fromLsAgent, fromLsAgent);

                        computerScanning.AwsAssetCheckAndMerge(scanningAsset, connLoc);
                    }
                    catch (Exception ex)
                    {
                        Logger.Info(scanningAsset, ex, "Error during save windows scan for monitors of " + (lsScanInfo.FromLsAgent ? "LsAgentscanning" : "Pushscanning") + " ");
                    }

                    computerScanning.DeleteOldScanErrors(scanningAsset, connLoc);

                    try
                    {
                        // Push scans whose client version compares as -1 against the configured
                        // latest version get an asset error that names both versions.
                        if (!lsScanInfo.FromLsAgent)
                        {
                            if (MyStrings.CompareVersions(scanningAsset.LsPushVersion, scanConfig.TsysConfig.Config.LatestLsPushVersion) == -1)
                            {
                                DbLogging.LogAssetError(PrineMex.Utilities.BaseClasses.AssetErrorType.OldScanClient, scanningAsset.AssetIdNumeric, "An old version of the LsPush scanning agent (" + scanningAsset.LsPushVersion + ") is being used to scan this machine. " + "The latest LsPush release is " + scanConfig.TsysConfig.Config.LatestLsPushVersion + ". " + "Using old versions of LsPush can result in incomplete scans and other unexpected behaviors.", connLoc);
                            }
                        }
                        else if (lsScanInfo != null)
                        {
                            var echoAssetRepository = RepositoryBuilder.GetRepository<IEchoAssetRepository>();

                            using (var conn = new DatabaseContext(connLoc))
                            {
                                var echoAsset = echoAssetRepository.FindById(lsScanInfo.AssetId, conn);
                                if (echoAsset != null)
                                {
                                    //get from scan file when not existing
                                    if (!echoAsset.AssetID.HasValue)
                                    {
                                        echoAssetRepository.UpdateAssetId(echoAsset, scanningAsset.AssetIdNumeric, conn);
                                    }
                                }
                            }
                        }
                    }
                    catch
                    {
                    }

                    // Warranty registration and the Active Directory lookup come last; the
                    // directory lookup is started here and its result is not waited for.
                    warrantyScanning.AddAssetIfNeeded(scanningAsset, connLoc);
                    activeDirectory.ComputerLookupAsync(scanningAsset);
                }
                catch (Exception ex)
                {
                    // For files from the import folder the file name is included in the log. The
                    // exception is not rethrown, so ProcessScanXml goes on with whatever AssetID
                    // the asset holds at that point.
                    if (!string.IsNullOrWhiteSpace(scanDataFileName))
                    {
                        Logger.Info(@"Save windows scan " + (lsScanInfo.FromLsAgent ? "LsAgentscanning" : "Pushscanning") + " Windows: " + scanDataFileName + "; Cannot import: " + ex.Message);
                    }
                    else
                    {
                        Logger.Info(@"Save windows scan " + (lsScanInfo.FromLsAgent ? "LsAgentscanning" : "Pushscanning") + " Windows: " + ex.Message);
                    }
                    return;
                }
                finally
                {
                    // Releases this scan's fallback-list and processing-table entries on every
                    // exit after the claim, including exclusion returns and failures, so the asset
                    // can be scanned again.
                    db.CloseConn(connLoc);
                    connLoc.Dispose();
                    useless.Dispose();
                    if (lsFallBackListManager != null && lsFallBackListManager.LsFallBackProcessList != null)
                    {
                        lock (lsFallBackListManager.LsFallBackProcessList)
                        {
                            if (!string.IsNullOrWhiteSpace(scanningAsset.AssetUnique) && lsFallBackListManager.LsFallBackProcessList.ContainsKey(scanningAsset.AssetUnique.ToLower()))
                            {
                                lsFallBackListManager.LsFallBackProcessList.Remove(scanningAsset.AssetUnique.ToLower());
                            }
                        }
                    }

                    if (processTableManager != null && processTableManager.ProcessTable != null)
                    {
                        lock (processTableManager.ProcessTable)
                        {
                            try
                            {
                                if (processTableManager.ProcessTable.ContainsKey(scanningAsset.AssetUnique.ToLower()))
                                {
                                    processTableManager.ProcessTable.Remove(scanningAsset.AssetUnique.ToLower());
                                }
                            }
                            catch (Exception ex)
                            {
                                Logger.DBG(ex, "Error removing asset " + scanningAsset.AssetUnique + " from process table during save windows scan");
                            }
                        }
                    }
                }
            }
            finally
            {
                useless.Dispose();
            }
        }
    }

    /// <summary>
    /// Runs one extraction per section in a fixed order that later steps depend on. COMPSYSPROD
    /// runs before COMPSYSTEM so its Version is ready for the model rule, and the Hyper-V asset
    /// step runs after HYPERV and HYPERVETHERNET because it reads back the rows those passes
    /// stored. The tblassetcustom pass for MSSYSTEMINFORMATION writes only SystemSKU and its
    /// last-scan time; event logs use their own extractor, and drivers and certificates come last.
    /// </summary>
    private void UpdateMemoryAndProcessorOsNetworkCompSysProd(ScanningAsset scanningAsset, XmlDocument xmlDoc, IDbConnection conn)
    {
        ExtractXML(scanningAsset, xmlDoc, "tblsoftware", "SOFTWARE", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblfeature", "FEATURES", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblSerialnumber", "SERIALNUMBER", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblMonitor", "MONITOR", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblIEActiveX", "IEACTIVEX", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblIEExtensions", "IEEXT", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblIEBARS", "IEBARS", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblIEBHO", "IEBHO", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblProcesses", "PROCESS", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblPhysicalMemory", "MEMORY", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblPhysicalMemoryARRAY", "MEMORYARRAY", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblSYSTEMENCLOSURE", "SYSTEMENCLOSURE", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblSERVICES", "SERVICES", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblDesktopMonitor", "DESKTOPMON", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblDESKTOP", "DESKTOP", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblBASEBOARD", "BASEBOARD", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblBATTERY", "BATTERY", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblCDROMDrive", "CDROM", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblComputerSystemProduct", "COMPSYSPROD", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblBIOS", "BIOS", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblBootConfiguration", "BOOTCONFIG", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblBUS", "BUS", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblNETWORK", "NETWORK", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblNETWORKAdapter", "NETWORKADAPTER", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblComputerSystem", "COMPSYSTEM", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblGROUPS", "GROUPS", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblOperatingsystem", "OS", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblUSERS", "USERS", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblFLOPPY", "FLOPPY", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblSHARES", "SHARES", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblAUTORUN", "AUTORUN", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblDiskdrives", "HARDDISK", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblPRINTERS", "PRINTERS", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblVIDEOCONTROLLER", "VIDEOCONTROLLER", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblUSBCONTROLLER", "USBCONTROLLER", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblTapeDrive", "TAPE", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblSoundDevice", "SOUND", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblSERIALPORT", "SERIALPORT", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblScsicontroller", "SCSI", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblQuickFixEngineering", "QUICKFIX", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblPOTSMODEM", "POTSMODEM", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblPROCESSOR", "PROCESSOR", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblPORTCONNECTOR", "PORTCONNECTOR", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblPORTABLEBATTERY", "PORTABLEBATTERY", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblPointingDevice", "POINTING", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblPCMCIAController", "PCMCIA", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblPARALLELPORT", "PARALLELPORT", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblPAGEFILE", "PAGEFILE", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblOSRecoveryConfiguration", "OSRECOVERY", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblONBOARDDEVICE", "ONBOARDDEVICE", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblNETWORKCLIENT", "NETWORKCLIENT", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblKEYBOARD", "KEYBOARD", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblINFRAREDDevice", "INFRARED", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblIDECONTROLLER", "IDECONTROLLER", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblDisplayControllerConfiguration", "DISPLAYCONTRCONF", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblDisplayConfiguration", "DISPLAYCONF", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblDISKPARTITION", "DISKPARTITION", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblUSERSINGROUP", "USERSINGROUP", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblmappeddrives", "MAPPEDDRIVES", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblWinSAT", "WINSAT", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblUptime", "UPTIME", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblSharePermissions", "SHAREPERMISSIONS", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblEncryptableVolume", "ENCRYPTABLEVOLUME", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblAntivirus", "ANTIVIRUS", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblSqlServers", "SQLSERVER", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblHyperVGuest", "HYPERV", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblHyperVGuestNetwork", "HYPERVETHERNET", conn);
        ProcessAndSaveHyperVAssets(scanningAsset, conn);
        ExtractXML(scanningAsset, xmlDoc, "tblTpm", "TPM", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblUSBDevices", "USBDEVICES", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblassetcustom", "MSSYSTEMINFORMATION", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblfileversions", "FILES", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblregistry", "REGISTRY", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblvolume", "VOLUME", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblWindowsClusterNode", "WINDOWSCLUSTER", conn);
        ExtractWindowsEventLogsFromXml(scanningAsset, xmlDoc, "tblntlog", "EVENTLOG", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblWindowsClusterLog", "WINDOWSCLUSTERLOG", conn);
        ExtractXML(scanningAsset, xmlDoc, "tblHyperVLog", "HYPERVLOG", conn);
        ProcessAndSaveDrivers(scanningAsset, xmlDoc, conn);
        ProcessAndSaveCertificates(scanningAsset, xmlDoc, conn);
    }

    /// <summary>
    /// Unless the certificate section is excluded, asks the certificate manager to remove this
    /// asset's certificates and then saves the list extracted from the document. The scan time is
    /// taken before extraction and used for the last-scan stamp.
    /// </summary>
    private void ProcessAndSaveCertificates(ScanningAsset scanningAsset, XmlDocument xmlDoc, IDbConnection connection)
    {
        if (IsSectionExcluded(Constants.CertificatesSection, scanningAsset))
        {
            return;
        }

        DateTime scanDate = dateTimeService.GetDatabaseDateTime();
        List<PrineMex.Domain.CertificateScanning.Certificate> certificates = XmlCertificateDataExtractor.ExtractCertificateDataFromXml(scanningAsset, xmlDoc);

        certificateScanningManager.RemoveCertificatesByAssetId(scanningAsset.AssetIdNumeric);
        certificateScanningManager.SaveCertificates(certificates);
        scanningAsset.UpdateLastScan(Constants.CertificatesSection, scanDate, connection, db);
    }

    /// <summary>
    /// Decides exclusion for the three driver sections once, passes that map to the extractor and
    /// saves whatever it returns. Only sections that are not excluded get a last-scan stamp, so an
    /// excluded section keeps its previous time.
    /// </summary>
    private void ProcessAndSaveDrivers(ScanningAsset scanningAsset, XmlDocument xmlDoc, IDbConnection connection)
    {
        Dictionary<string, bool> excludedDriverSections = new Dictionary<string, bool>
        {
            { Constants.PnpSignedDriversSection, IsSectionExcluded(Constants.PnpSignedDriversSection, scanningAsset) },
            { Constants.PrinterDriversSection, IsSectionExcluded(Constants.PrinterDriversSection, scanningAsset) },
            { Constants.SystemDriversSection, IsSectionExcluded(Constants.SystemDriversSection, scanningAsset) }
        };

        DateTime scanDate = dateTimeService.GetDatabaseDateTime();
        XmlDriverData xmlDriverData = XmlDriverDataExtractor.ExtractDriverDataFromXml(scanningAsset, xmlDoc, excludedDriverSections);
        driverScanningManager.SaveWindowsDriverDataRetrievedFromXml(scanningAsset, xmlDriverData);

        foreach (var section in excludedDriverSections.Where(p => !p.Value))
        {
            scanningAsset.UpdateLastScan(section.Key, scanDate, connection, db);
        }
    }

    /// <summary>
    /// Reads back the Hyper-V guests just saved for this asset, together with the MAC addresses of
    /// their network rows, and hands the list to hypervScanning.UpdateAsset with the current
    /// database time. A guest whose state or health value cannot be parsed is logged and left out;
    /// the update is skipped when no guest remains.
    /// </summary>
    private void ProcessAndSaveHyperVAssets(ScanningAsset scanningAsset, IDbConnection conn)
    {
        var hypervVMs = new List<HyperVVmInfo>();

        using (var hyperVGuestDataTable = new DataTable())
        {
            using (DbDataAdapter guestAdapter = DB.Instance.NewDbDataAdapter())
            using (DbCommand cmdSelectGuest = DB.Instance.NewDbCommand("select * from tblHyperVGuest where AssetID = @assetid", conn, new DbParameter[] { }))
            {
                // One adapter serves both queries: the guest table is filled first, and then the
                // SelectCommand is replaced for each guest's network query.
                guestAdapter.SelectCommand = cmdSelectGuest;
                DB.Instance.AddParameterWithValue(guestAdapter.SelectCommand, "@assetid", scanningAsset.AssetID);
                guestAdapter.Fill(hyperVGuestDataTable);

                foreach (DataRow row in hyperVGuestDataTable.Rows)
                {
                    var myDbo = new HyperVVmInfo();

                    // GuestInformation
                    if (row["hypervguestID"] != null
                        && row["Name"] != null && row["Memory"] != null)
                    {
                        try
                        {
                            var hyperVGuestId = row["hypervguestID"].ToString();
                            myDbo.Name = row["Name"].ToString();
                            myDbo.TotalMemory = 0.ToString();
                            // A non-integer memory value keeps TotalMemory at "0" instead of
                            // rejecting the guest; state and health have no such fallback and send
                            // the guest to the catch.
                            try { myDbo.TotalMemory = int.Parse(row["Memory"].ToString()).ToString(); }
                            catch { }
                            myDbo.Enabledstate = int.Parse(row["Enabledstate"].ToString());
                            myDbo.Healthstate = int.Parse(row["Healthstate"].ToString());
                            myDbo.SystemName = row["instanceID"].ToString();

                            using (var dtGuestNetwork = new DataTable())
                            using (var cmdSelectNetwork = DB.Instance.NewDbCommand("select MacAddress from TblHyperVGuestNetwork where HyperVGuestID = @hyperVGuestID", conn, new DbParameter[] { }))
                            {
                                guestAdapter.SelectCommand = cmdSelectNetwork;
                                DB.Instance.AddParameterWithValue(guestAdapter.SelectCommand, "@hyperVGuestID", hyperVGuestId);
                                guestAdapter.Fill(dtGuestNetwork);

                                foreach (DataRow rowNetwork in dtGuestNetwork.Rows)
                                {
                                    if (rowNetwork["MacAddress"] != null)
                                    {
                                        myDbo.MacAddresses.Add(rowNetwork["MacAddress"].ToString());
                                    }
                                }

                                // The guest is added only after its network rows have loaded, so a
                                // failing network query drops the guest as well.
                                hypervVMs.Add(myDbo);
                            }
                        }
                        catch (Exception e) { Logger.DBG("Issue while parsing the hypervguestdata: " + e.Message); }
                    }
                }
            }

            if (hypervVMs.Count > 0)
            {
                DateTime? scanDate = null;

                using (var conn2 = dbContextFactory.Create(conn))
                {
                    scanDate = dateTimeService.GetDatabaseDateTime();
                }

                hypervScanning.UpdateAsset(scanningAsset, conn, hypervVMs, scanDate);
            }
        }
    }

    /// <summary>
    /// Saves event log entries from the matching Details child, keeping only entries newer than the
    /// asset's last stored event time that are not ignored for their event code and source. Log
    /// file, source, user and message names become shared ids through caches on scanConfig, each
    /// filled on a miss by a database lookup. After saving, the newest event time seen becomes the
    /// new threshold; a failure outside the per-event catch skips both the save and the threshold
    /// update.
    /// </summary>
    private void ExtractWindowsEventLogsFromXml(ScanningAsset scanningAsset, XmlDocument xmlDoc, string dbTableSection, string scanSection, IDbConnection conn)
    {
        DataRow dataRowCurrent;
        EvAlert alertEvent;
        DataTable remoteDataTable = new DataTable();
        string hashValue = string.Empty;
        int logFileID, sourceNameID, logUserID, messageID;
        DbDataAdapter useless = this.db.NewDbDataAdapter();
        DateTime scanDate = dateTimeService.GetDatabaseDateTime();
        DateTime lastScannedEventTime;
        DateTime? lastScannedEventTimeFromDb;
        DateTime? newestEventTime = null;
        Sha1Hasher sha1Hash = new Sha1Hasher();

        IDbDataParameter hashParameter = this.db.NewDBParameter();
        IDbDataParameter logFileParameter = this.db.NewDBParameter();
        IDbDataParameter sourceParameter = this.db.NewDBParameter();
        IDbDataParameter userParameter = this.db.NewDBParameter();
        IDbDataParameter messageParameter = this.db.NewDBParameter();
        string eventLogFileName = string.Empty;
        string userName = string.Empty;
        string eventSource = string.Empty;
        string message = string.Empty;

        if (IsSectionExcluded(scanSection, scanningAsset))
        {
            return;
        }

        // The threshold comes from the stored last-scanned event. A new asset, or one without a
        // stored value, starts two years back from database time, so older events in the file are
        // dropped.
        if (scanningAsset.AssetIdNumeric <= 0)
        {
            lastScannedEventTime = dateTimeService.GetDatabaseDateTime().AddYears(-2);
        }
        else
        {
            lastScannedEventTimeFromDb = scanConfig.GetLastScannedEvent(scanningAsset.AssetIdNumeric, conn, db);
            if (!lastScannedEventTimeFromDb.HasValue)
            {
                lastScannedEventTime = dateTimeService.GetDatabaseDateTime().AddYears(-2);
            }
            else
            {
                lastScannedEventTime = lastScannedEventTimeFromDb.GetValueOrDefault();
            }
        }

        try
        {
            // TableLoader receives the adapter and the table by reference and prepares them for
            // this table; the table's columns then decide which event children are copied straight
            // into a row.
            TableLoader.LoadTableAdapter(dbTableSection.ToLowerInvariant(), dbTableSection.ToLowerInvariant(), ref useless, ref remoteDataTable, conn, false);

            // Only the first Details element is searched, and within it only the first child whose
            // name matches the section in any letter case; the break after that child ends the
            // search.
            foreach (XmlNode scanSectionNode in xmlDoc.GetElementsByTagName("Details")[0].ChildNodes)
            {
                if (scanSectionNode.Name.ToLower() == scanSection.ToLower())
                {
                    foreach (XmlNode detailsNode in scanSectionNode.ChildNodes)
                    {
                        try
                        {
                            dataRowCurrent = remoteDataTable.NewRow();
                            alertEvent = new EvAlert();

                            dataRowCurrent["AssetID"] = scanningAsset.AssetID;

                            foreach (XmlNode xmlNode in detailsNode.ChildNodes)
                            {
                                // A child that matches a column is converted by the column's type
                                // and then skipped by continue; the named cases below only see
                                // children without a column of their own.
                                if (remoteDataTable.Columns[xmlNode.Name] != null)
                                {
                                    switch (Type.GetTypeCode(remoteDataTable.Columns[xmlNode.Name].DataType))
                                    {
                                        // For boolean columns, "1" gives true, an empty value
                                        // gives DBNull, and any other text, including "true",
                                        // gives false.
                                        case TypeCode.Boolean:
                                            if (xmlNode.Attributes[0].InnerText.XMLDecode().Trim() == "1")
                                            {
                                                dataRowCurrent[xmlNode.Name] = true;
                                            }
                                            else if (xmlNode.Attributes[0].InnerText.XMLDecode().Trim() == string.Empty)
                                            {
                                                dataRowCurrent[xmlNode.Name] = DBNull.Value;
                                            }
                                            else
                                            {
                                                dataRowCurrent[xmlNode.Name] = false;
                                            }

                                            break;
                                        case TypeCode.DateTime:
                                            try
                                            {
                                                if (xmlNode.Attributes[0].InnerText.XMLDecode().Trim() == string.Empty)
                                                {
                                                    dataRowCurrent[xmlNode.Name] = DBNull.Value;
                                                }
                                                else if (xmlNode.Name.ToLower() == "timegenerated")
                                                {
                                                    DateTime eventTime = eventLogScanning.EventLogToDateTime(xmlNode.Attributes[0].InnerText.XMLDecode().Trim(), scanningAsset.IsVistaOrLater, scanningAsset.Bias);

                                                    dataRowCurrent[xmlNode.Name] = eventTime;
                                                    alertEvent.Timegenerated = eventTime;

                                                    //get latest eventlog scantime
                                                    if (!newestEventTime.HasValue || eventTime > newestEventTime.Value)
                                                    {
                                                        newestEventTime = eventTime;
                                                    }
                                                }
                                                else
                                                {
                                                    dataRowCurrent[xmlNode.Name] = WmiUtils.WmiDateToDate(xmlNode.Attributes[0].InnerText.XMLDecode().Trim());
                                                }
                                            }
                                            catch
                                            {
                                                dataRowCurrent[xmlNode.Name] = DBNull.Value;
                                            }

                                            break;
                                        case TypeCode.Decimal:
                                            if (xmlNode.Attributes[0].InnerText.XMLDecode().Trim() == string.Empty)
                                            {
                                                dataRowCurrent[xmlNode.Name] = DBNull.Value;
                                            }
                                            else
                                            {
                                                dataRowCurrent[xmlNode.Name] = xmlNode.Attributes[0].InnerText.XMLDecode().Trim();
                                            }

                                            break;
                                        default:
                                            dataRowCurrent[xmlNode.Name] = xmlNode.Attributes[0].InnerText.XMLDecode().Trim();
                                            break;
                                    }

                                    continue;
                                }

                                switch (xmlNode.Name)
                                {
                                    // Name values are lower-cased before use, so the cache keys
                                    // below ignore letter case. These variables live outside the
                                    // event loop, so an event that lacks one of these children
                                    // reuses the value from the previous event.
                                    case "Logfile":
                                        {
                                            logFileParameter = db.NewDBParameter("@" + xmlNode.Name, MyStrings.LCase(xmlNode.Attributes[0].InnerText.XMLDecode().Trim()));
                                            eventLogFileName = MyStrings.LCase(xmlNode.Attributes[0].InnerText.XMLDecode().Trim());
                                            alertEvent.Logfile = eventLogFileName;
                                            break;
                                        }

                                    case "SourceName":
                                        {
                                            sourceParameter = db.NewDBParameter("@" + xmlNode.Name, MyStrings.LCase(xmlNode.Attributes[0].InnerText.XMLDecode().Trim()));
                                            eventSource = MyStrings.LCase(xmlNode.Attributes[0].InnerText.XMLDecode().Trim());
                                            alertEvent.Sourcename = eventSource;
                                            break;
                                        }

                                    case "User":
                                        {
                                            userParameter = db.NewDBParameter("@" + xmlNode.Name, MyStrings.LCase(xmlNode.Attributes[0].InnerText.XMLDecode().Trim()));
                                            userName = MyStrings.LCase(xmlNode.Attributes[0].InnerText.XMLDecode().Trim());
                                            alertEvent.User = userName;
                                            break;
                                        }

                                    case "Message":
                                        {
                                            // Messages longer than 3900 characters are cut after
                                            // lower-casing, so a 5000-character message is stored
                                            // and hashed as its first 3900 characters.
                                            if (MyStrings.Len(MyStrings.LCase(xmlNode.Attributes[0].InnerText.XMLDecode().Trim())) > 3900)
                                            {
                                                message = MyStrings.Left(MyStrings.LCase(xmlNode.Attributes[0].InnerText.XMLDecode().Trim()), 3900);
                                                messageParameter = db.NewDBParameter("@" + xmlNode.Name, message);
                                            }
                                            else
                                            {
                                                message = MyStrings.LCase(xmlNode.Attributes[0].InnerText.XMLDecode().Trim());
                                                messageParameter = db.NewDBParameter("@" + xmlNode.Name, message);
                                            }

                                            alertEvent.Message = message;
                                            break;
                                        }
                                }
                            }

                            // The id lookups run only for the eventlog section. The message hash
                            // over the lower-cased, truncated text is the cache key, so two events
                            // whose first 3900 characters match share one message id.
                            if (scanSection.ToLower() == "eventlog")
                            {
                                hashValue = sha1Hash.GetSHA1(MyStrings.LCase(message));
                                hashParameter = db.NewDBParameter("@hash", hashValue);

                                logFileID = 0;
                                sourceNameID = 0;
                                logUserID = 0;
                                messageID = 0;

                                lock (scanConfig.LockNTLogFileTable)
                                {
                                    // A cached value that converts to 0 counts as a miss:
                                    // GetUniqueKey receives a select and an insert for the name,
                                    // and the id it returns is added to the cache. Source, user
                                    // and message follow the same pattern, each under its own
                                    // lock.
                                    logFileID = Convert.ToInt32(scanConfig.NTLogFileTable[MyStrings.LCase(eventLogFileName)]);
                                    if (logFileID == 0)
                                    {
                                        logFileID = db.GetUniqueKey(conn, "SELECT logfileid FROM tblntlogfile WHERE Logfile = @Logfile", "INSERT INTO tblntlogfile(logfile) VALUES (@Logfile)", logFileParameter);
                                        scanConfig.NTLogFileTable.Add(MyStrings.LCase(eventLogFileName), logFileID);
                                    }
                                }

                                dataRowCurrent["LogfileID"] = logFileID;

                                lock (scanConfig.LockNTLogSourceTable)
                                {
                                    sourceNameID = Convert.ToInt32(scanConfig.NTLogSourceTable[MyStrings.LCase(eventSource)]);
                                    if (sourceNameID == 0)
                                    {
                                        sourceNameID = db.GetUniqueKey(conn, "select sourcenameid from tblntlogsource where sourcename = @SourceName", "insert into tblntlogsource (sourcename) values (@SourceName)", sourceParameter);
                                        scanConfig.NTLogSourceTable.Add(MyStrings.LCase(eventSource), sourceNameID);
                                    }
                                }

                                dataRowCurrent["SourcenameID"] = sourceNameID;

                                lock (scanConfig.LockNTLogUserTable)
                                {
                                    logUserID = Convert.ToInt32(scanConfig.NTLogUserTable[MyStrings.LCase(userName)]);
                                    if (logUserID == 0)
                                    {
                                        logUserID = db.GetUniqueKey(conn, "select loguserid from tblntloguser where loguser = @User", "insert into tblntloguser (loguser) values (@User)", userParameter);
                                        scanConfig.NTLogUserTable.Add(MyStrings.LCase(userName), logUserID);
                                    }
                                }

                                dataRowCurrent["LoguserID"] = logUserID;

                                lock (scanConfig.LockNTLogMessageTable)
                                {
                                    messageID = Convert.ToInt32(scanConfig.NTLogMessageTable[hashValue]);
                                    if (messageID == 0)
                                    {
                                        messageID = db.GetUniqueKey(conn, "select messageid from tblntlogmessage where hash = @hash", "insert into tblntlogmessage (hash, message) values (@hash, @Message)", hashParameter, messageParameter);
                                        scanConfig.NTLogMessageTable.Add(hashValue, messageID);
                                    }
                                }

                                dataRowCurrent["MessageID"] = messageID;
                            }

                            // An event is kept only when it is newer than the threshold and not
                            // ignored for its code and source. An event without a usable
                            // timegenerated value fails Convert.ToDateTime, and the per-event
                            // catch logs it and drops it.
                            if ((Convert.ToDateTime(dataRowCurrent["timegenerated"]) > lastScannedEventTime) && (!eventLogScanning.IgnoreEvent(Utils.FixDbNullInt(dataRowCurrent["eventcode"]), eventSource)))
                            {
                                remoteDataTable.Rows.Add(dataRowCurrent);

                                // Alert checks run only if at least one mail configuration has
                                // SendEventAlerts set to true; the event code and type are copied
                                // into the alert just before the check.
                                if (scanConfig.TsysMailConfig.GetData().Any(e => e.SendEventAlerts.GetValueOrDefault()))
                                {
                                    alertEvent.Eventcode = dataRowCurrent["eventcode"].ToString();
                                    alertEvent.Eventtype = dataRowCurrent["Eventtype"].ToString();
                                    eventLogScanning.CheckAlertEvent(scanningAsset, alertEvent);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.Info(scanningAsset, ex, "Error getting source, logonuserid during extract XML event log");
                        }
                    }

                    break;
                }
            }

            // Saves through the adapter prepared above, with the PUSH prefix plus the section name
            // passed to the saver as a label.
            DataTableSaver.UpdateTable(useless, "PUSH" + scanSection, remoteDataTable, conn, false);

            scanningAsset.UpdateLastScan(scanSection, scanDate, conn, db);

            // The threshold moves only when at least one event had a parsed time and the asset has
            // a positive id, so a file with no events keeps the old threshold.
            if (newestEventTime.HasValue && scanningAsset.AssetIdNumeric > 0)
            {
                scanConfig.SetLastScannedEvent(scanningAsset.AssetIdNumeric, newestEventTime.Value);
            }
        }
        catch (Exception ex)
        {
            Logger.Info(scanningAsset, ex, "Error during extract XML event log");
        }
        finally
        {
            useless.Dispose();
        }
    }

    /// <summary>
    /// Extract HyperV Log from Xml Node
    /// </summary>
    /// <param name="xmlNodeDetails"></param>
    /// <returns></returns>
    public HyperVLog DeserializeHyperVLog(XmlNode xmlNodeDetails)
    {
        HyperVLog hyperVLog = XmlUtils.DeserializeXml<HyperVLog>(xmlNodeDetails);
        // The message of each log is resolved through GetOrCreateNtLogMessage and attached to the
        // log before it is returned.
        NtlogMessage ntlogMessage = ntlogMessageManager.GetOrCreateNtLogMessage(hyperVLog.MessageContent);
        hyperVLog.NtlogMessage = ntlogMessage;
        return hyperVLog;
    }

    /// <summary>
    /// Extract WindowsClusterLog from Xml Node
    /// </summary>
    /// <param name="xmlNodeDetails"></param>
    /// <returns></returns>
    public WindowsClusterLog DeserializeWindowsClusterLog(XmlNode xmlNodeDetails)
    {
        WindowsClusterLog windowsClusterLog = XmlUtils.DeserializeXml<WindowsClusterLog>(xmlNodeDetails);
        NtlogMessage ntlogMessage = ntlogMessageManager.GetOrCreateNtLogMessage(windowsClusterLog.MessageContent);
        windowsClusterLog.NtlogMessage = ntlogMessage;
        return windowsClusterLog;
    }

    /// <summary>
    /// Extract WindowsCluster from Xml Node
    /// </summary>
    /// <param name="xmlNodeDetails"></param>
    /// <returns></returns>
    public WindowsCluster DeserializeWindowsCluster(XmlNode xmlNodeDetails)
    {
        WindowsCluster windowsCluster = XmlUtils.DeserializeXml<WindowsCluster>(xmlNodeDetails);
        return windowsCluster;
    }

    /// <summary>
    /// Extract SqlServer from Xml Node
    /// </summary>
    /// <param name="xmlNodeDetails"></param>
    /// <returns></returns>
    public SqlServer DeserializeSqlServer(XmlNode xmlNodeDetails)
    {
        SqlServer sqlServer = XmlUtils.DeserializeXml<SqlServer>(xmlNodeDetails);
        // When SpLevel is 0, it is replaced by a level derived from the version string. A derived
        // value that is not an integer makes int.Parse throw, and ExtractXML's outer catch then
        // ends the whole SQLSERVER pass.
        if (sqlServer.SpLevel is int spLevel)
        {
            if (spLevel == 0)
            {
                string spLevelFrom2016 = SqlUtils.GenerateSpLevelForSqlServer2016(sqlServer.Version);
                if (!string.IsNullOrEmpty(spLevelFrom2016))
                {
                    sqlServer.SpLevel = int.Parse(spLevelFrom2016);
                }

            }
        }

        // Cluster details come from the first direct CLUSTER child and its CLUSTERNODE children;
        // databases and services are read from direct children of the server node.
        var cluster = xmlNodeDetails.SelectSingleNode("./CLUSTER");

        if (cluster != null)
        {
            var sqlServerCluster = XmlUtils.DeserializeXml<SqlServerCluster>(cluster);

            var clusterNodes = cluster.SelectNodes("./CLUSTERNODE");
            if (clusterNodes != null)
            {
                foreach (var clusterNode in clusterNodes)
                {
                    var sqlServerClusterNode = XmlUtils.DeserializeXml<SqlServerClusterNode>((XmlNode)clusterNode);
                    sqlServerCluster.ClusterNodes.Add(sqlServerClusterNode);
                }
            }
            sqlServer.Cluster = sqlServerCluster;
        }

        foreach (var database in xmlNodeDetails.SelectNodes("./DATABASE"))
        {
            SqlServerDatabase sqlServerDatabase = XmlUtils.DeserializeXml<SqlServerDatabase>((XmlNode)database);
            sqlServer.Databases.Add(sqlServerDatabase);
        }

        foreach (var service in xmlNodeDetails.SelectNodes("./SQLSERVERSERVICE"))
        {
            SqlServerService sqlServerService = XmlUtils.DeserializeXml<SqlServerService>((XmlNode)service);
            sqlServer.Services.Add(sqlServerService);
        }

        return sqlServer;
    }

    /// <summary>
    /// Synchronizes one scan section with its table. It chooses a select for the asset's stored
    /// rows, some of them scoped through a parent table, fills remoteDataTable with those rows and
    /// clones its schema into localDataTable. It then builds one local row per child of the
    /// matching section and maps shared names to ids through the scanConfig caches. Finally it
    /// merges local into remote and saves, or hands the section to a dedicated manager, and stamps
    /// the last-scan time. Any exception outside the per-row catch abandons the pass and is logged.
    /// </summary>
    private void ExtractXML(ScanningAsset scanningAsset, XmlDocument xmlDoc, string dbTableSection, string section, IDbConnection conn)
    {
        if (IsSectionExcluded(section, scanningAsset))
        {
            return;
        }

        DataRow dataRowCurrent;
        List<IDbDataParameter> paramDatalist = new List<IDbDataParameter>();
        string uniqueIdKey = string.Empty;
        bool excludeRow;
        string valueFromXmlConverted;
        string hash;

        DataTable remoteDataTable = new DataTable();
        DataTable localDataTable = new DataTable();
        DateTime scanDate = dateTimeService.GetDatabaseDateTime();
        Sha1Hasher sha1Hash = new Sha1Hasher();

        // These counters and name variables span the whole section: memory and the processor count
        // add up over all rows, and each name variable keeps its last value until a later row sets
        // it again.
        int serviceuniqueID, bootConfigurationuniid, groupID, shareUniqueID, locationID, autorununiID, installedByID, qfeID, featUniqueId;
        long memory = 0;
        long capacity = 0;
        int amountOfProcessors = 0;
        string cleanProcessorName = string.Empty;
        string softwareName = string.Empty;
        string softwarePublisher = string.Empty;
        string featureName = string.Empty;
        string featureCaption = string.Empty;
        string groupname = string.Empty;
        string sid = string.Empty;
        string autorunLocation = string.Empty;
        string autorunCaptions = string.Empty;
        string autorunCommands = string.Empty;
        string installedByTmpValue = string.Empty;
        IDbDataParameter locationParam = this.db.NewDBParameter();
        IDbDataParameter installedByparam = this.db.NewDBParameter();
        ushort eventCode = 0;
        DateTime lastScannedUptime = new DateTime(0);
        DateTime? newestUptime = new DateTime(0);
        List<SqlServer> sqlServers = new List<SqlServer>();
        List<WindowsCluster> windowsClusters = new List<WindowsCluster>();
        WindowsClusterLogScanResult windowsClusterLogResultModel = new WindowsClusterLogScanResult();
        HyperVLogScanResult hyperVLogResultModel = new HyperVLogScanResult();
        bool noEncryptableVolumes;

        DbDataAdapter dbAdapter = this.db.NewDbDataAdapter();
        try
        {
            if (section.ToUpperInvariant() == "SHAREPERMISSIONS")
            {
                // Share permissions and Hyper-V guest networks are selected through their parent
                // table rows for this asset rather than by a direct AssetID match.
                dbAdapter.SelectCommand = this.db.NewDbCommand("select * from tblSharePermissions where ShareID in (select shareid from tblShares where AssetID = @assetId)", conn, new DbParameter[] { this.db.NewDBParameter("@assetId", scanningAsset.AssetID) });
            }
            else if (section.ToUpperInvariant() == "HYPERVETHERNET")
            {
                dbAdapter.SelectCommand = this.db.NewDbCommand("select * from TblHyperVGuestNetwork where HyperVGuestID in (select HyperVGuestID from tblHyperVGuest where AssetID = @assetId)", conn, new DbParameter[] { this.db.NewDBParameter("@assetId", scanningAsset.AssetID) });
            }
            else if (section.ToUpperInvariant() == "UPTIME")
            {
                // UPTIME does not load stored rows. It only prepares the table and reads the last
                // stored uptime, which defaults to three months before database time, and only
                // events newer than that are kept.
                TableLoader.LoadTableAdapter(dbTableSection.ToLowerInvariant(), dbTableSection.ToLowerInvariant(), ref dbAdapter, ref remoteDataTable, conn, false);
                DateTime? lastScannedUptimeFromDb = scanConfig.GetLastScannedUptime(scanningAsset.AssetIdNumeric, conn, db);
                lastScannedUptime = lastScannedUptimeFromDb ?? dateTimeService.GetDatabaseDateTime().AddMonths(-3);
            }
            else if (section.ToUpperInvariant() == "HYPERVLOG")
            {
                dbAdapter.SelectCommand = this.db.NewDbCommand("select * from " + dbTableSection + " where HyperVHostScannedId = @assetId", conn, new DbParameter[] { this.db.NewDBParameter("@assetId", scanningAsset.AssetID) });
            }
            else if (section.ToUpperInvariant() == "WINDOWSCLUSTERLOG")
            {
                dbAdapter.SelectCommand = this.db.NewDbCommand("select * from " + dbTableSection + " where WindowsClusterNodeScannedId in (select WindowsClusterNodeId from tblWindowsClusterNode where AssetID = @assetId)", conn, new DbParameter[] { this.db.NewDBParameter("@assetId", scanningAsset.AssetID) });
            }
            else
            {
                string selectCommand = "select * from " + dbTableSection + " where AssetID = @assetId";
                // For SOFTWARE, when LoggedOnUserSID is an empty string rather than null, only
                // stored rows with CurrentUser = 0 are loaded, so rows with other CurrentUser
                // values take no part in this comparison.
                if (section.CaseInsensitiveEquals("SOFTWARE")
                    && scanningAsset.LoggedOnUserSID != null && scanningAsset.LoggedOnUserSID == string.Empty)
                {
                    selectCommand += " AND CurrentUser = 0";
                }
                dbAdapter.SelectCommand = this.db.NewDbCommand(selectCommand, conn, new DbParameter[] { this.db.NewDBParameter("@assetId", scanningAsset.AssetID) });
            }

            // MSSYSTEMINFORMATION is never filled and gets no loader, so its tables have no
            // columns: no XML child maps to a column, AssetID is not set, and only the name-based
            // SystemSKU step does any work.
            if (section.ToUpperInvariant() != "UPTIME" && section.ToUpperInvariant() != "MSSYSTEMINFORMATION")
            {
                dbAdapter.Fill(remoteDataTable);

                if (remoteDataTable.Columns.Contains("lastchanged"))
                {
                    // New local rows do not set lastchanged, so the column must accept DBNull
                    // before Clone copies the schema that those rows are added to.
                    remoteDataTable.Columns["lastchanged"].AllowDBNull = true;
                }
            }

            // Clone copies columns and constraints but no rows, so localDataTable holds only what
            // this scan reports.
            localDataTable = remoteDataTable.Clone();

            foreach (XmlNode xmlNodeDetails in xmlDoc.GetElementsByTagName("Details")[0].ChildNodes)
            {
                if (xmlNodeDetails.Name.ToLower() == section.ToLower())
                {
                    // SQL Server entries are also turned into objects here; after the loop they
                    // are saved through sqlServerManager instead of the table merge.
                    if (section.ToUpperInvariant() == "SQLSERVER")
                    {
                        XmlNodeList serverNodes = xmlNodeDetails.SelectNodes("./SERVER");
                        if (serverNodes != null)
                        {
                            foreach (XmlNode server in serverNodes)
                            {
                                var sqlServer = DeserializeSqlServer(server);
                                sqlServers.Add(sqlServer);
                            }
                        }
                    }

                    // Only the first CLUSTER child is deserialized, and only the first cluster in
                    // the list is saved later.
                    if (section.ToUpperInvariant() == "WINDOWSCLUSTER")
                    {
                        var clusterNode = xmlNodeDetails.SelectSingleNode("./CLUSTER");
                        if (clusterNode != null)
                        {
                            var windowsCluster = DeserializeWindowsCluster(clusterNode);
                            windowsClusters.Add(windowsCluster);
                        }
                    }

                    // Log sections are deserialized as a whole and skip the row builder; their
                    // save happens after the loop.
                    if (section.ToUpperInvariant() == "WINDOWSCLUSTERLOG" || section.ToUpperInvariant() == "HYPERVLOG")
                    {
                        // extract whole log category from xml
                        if (section.ToUpperInvariant() == "WINDOWSCLUSTERLOG")
                        {
                            foreach (XmlNode log in xmlNodeDetails.ChildNodes)
                            {
                                var windowsClusterLog = DeserializeWindowsClusterLog(log);
                                windowsClusterLogResultModel.Logs.Add(windowsClusterLog);
                            }
                        }
                        else if (section.ToUpperInvariant() == "HYPERVLOG")
                        {
                            foreach (XmlNode log in xmlNodeDetails.ChildNodes)
                            {
                                var hyperVLog = DeserializeHyperVLog(log);
                                hyperVLogResultModel.Logs.Add(hyperVLog);
                            }
                        }
                    }
                    else
                    {
                        // insert or update all datarows
                        foreach (XmlNode xmlNode in xmlNodeDetails.ChildNodes)
                        {
                            // The parameter list and the unique key are reset for every row
                            // because both feed only that row's lookups.
                            paramDatalist.Clear();
                            uniqueIdKey = string.Empty;

                            try
                            {
                                dataRowCurrent = localDataTable.NewRow();
                                excludeRow = false;

                                if (localDataTable.Columns.Contains("AssetID"))
                                {
                                    dataRowCurrent["AssetID"] = scanningAsset.AssetID;
                                }

                                if (section.ToLower() == "software")
                                {
                                    // A software row marked MsStore "1" is skipped when the
                                    // store-app section is excluded for this asset; unmarked rows
                                    // are not affected.
                                    bool isMsStore = xmlNode.ChildNodes.Cast<XmlNode>().Any(n => n.Name == "MsStore" && n.Attributes?[0].InnerText == "1");

                                    bool msStoreExcluded = IsSectionExcluded(Constants.MsStoreAppSection, scanningAsset);
                                    if (msStoreExcluded && isMsStore)
                                    {
                                        continue;
                                    }
                                }

                                foreach (XmlNode xmlNode2 in xmlNode.ChildNodes)
                                {
                                    // A child with a column is written according to the column
                                    // type and then the loop continues; only children without a
                                    // column fall through to the name-based blocks below.
                                    if (localDataTable.Columns[xmlNode2.Name] != null)
                                    {
                                        switch (Type.GetTypeCode(localDataTable.Columns[xmlNode2.Name].DataType))
                                        {
                                            case TypeCode.Boolean:

                                                // For antivirus, boolean columns are handled by
                                                // ExtractANTIVIRUS, which also derives related
                                                // fields from productstate.
                                                if (section.ToLowerInvariant() == "antivirus")
                                                {
                                                    ExtractANTIVIRUS(xmlNode2, dataRowCurrent);
                                                    continue;
                                                }

                                                if (xmlNode2.Attributes[0].InnerText.XMLDecode().Trim() == "1")
                                                {
                                                    dataRowCurrent[xmlNode2.Name] = true;
                                                }
                                                else if (xmlNode2.Attributes[0].InnerText.XMLDecode().Trim() == string.Empty)
                                                {
                                                    // Services.started is saved as false when the state detail is empty
                                                    if ((section.ToLower() == "services") && (xmlNode2.Name) == "Started")
                                                    {
                                                        dataRowCurrent[xmlNode2.Name] = false;
                                                    }
                                                    else
                                                    {
                                                        dataRowCurrent[xmlNode2.Name] = DBNull.Value;
                                                    }
                                                }
                                                else
                                                {
                                                    dataRowCurrent[xmlNode2.Name] = false;
                                                }

                                                break;
                                            case TypeCode.DateTime:
                                                try
                                                {
                                                    if (xmlNode2.Attributes[0].InnerText.XMLDecode().Trim() == string.Empty)
                                                    {
                                                        dataRowCurrent[xmlNode2.Name] = DBNull.Value;
                                                        continue;
                                                    }

                                                    // Software install dates must be exactly 8
                                                    // characters in yyyyMMdd form; any other length or
                                                    // format stores DBNull instead of trying a WMI date
                                                    // parse.
                                                    if (section.ToLower() == "software" && xmlNode2.Name.ToLower() == "installdate")
                                                    {
                                                        try
                                                        {
                                                            var tmpinstall = xmlNode2.Attributes[0].InnerText.XMLDecode().Trim();

                                                            DateTime parsedInstallDate;
                                                            if (tmpinstall.Length == 8 &&
                                                                DateTime.TryParseExact(tmpinstall, "yyyyMMdd", CultureInfo.InvariantCulture,
                                                                    DateTimeStyles.None,
                                                                    out parsedInstallDate))
                                                            {
                                                                dataRowCurrent["InstallDate"] = parsedInstallDate;
                                                            }
                                                            else
                                                            {
                                                                dataRowCurrent["InstallDate"] = DBNull.Value;
                                                            }
                                                        }
                                                        catch
                                                        {
                                                            dataRowCurrent["InstallDate"] = DBNull.Value;
                                                        }
                                                        break;
                                                    }
                                                    // Monitor manufacture dates use only the first 8
                                                    // characters, so anything after a yyyyMMdd prefix is
                                                    // ignored.
                                                    if (section.ToLower() == "monitor" && xmlNode2.Name.ToLower() == "manufactureddate")
                                                    {
                                                        try
                                                        {
                                                            // schema yyyymmdd
                                                            if (DateTime.TryParseExact(MyStrings.Left(xmlNode2.Attributes[0].InnerText.XMLDecode().Trim(), 8), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime parsedMonitorDate))
                                                            {
                                                                dataRowCurrent["ManufacturedDate"] = parsedMonitorDate;
                                                            }
                                                            else
                                                            {
                                                                dataRowCurrent["ManufacturedDate"] = DBNull.Value;
                                                            }
                                                        }
                                                        catch
                                                        {
                                                            dataRowCurrent["ManufacturedDate"] = DBNull.Value;
                                                        }
                                                        break;
                                                    }

                                                    // Other date columns are parsed as WMI dates, and a
                                                    // result outside the SQL date range becomes DBNull
                                                    // so the row can still be saved.
                                                    DateTime parsedDate = WmiUtils.WmiDateToDate(xmlNode2.Attributes[0].InnerText.XMLDecode().Trim());

                                                    //check for out of range dates for insert in db
                                                    if (SqlUtils.IsValidSqlDate(parsedDate))
                                                    {
                                                        dataRowCurrent[xmlNode2.Name] = parsedDate;
                                                    }
                                                    else
                                                    {
                                                        dataRowCurrent[xmlNode2.Name] = DBNull.Value;
                                                    }
                                                }
                                                catch
                                                {
                                                    dataRowCurrent[xmlNode2.Name] = DBNull.Value;
                                                }

                                                break;

                                            case TypeCode.Decimal:
                                                if (xmlNode2.Attributes[0].InnerText.XMLDecode().Trim() == string.Empty)
                                                {
                                                    dataRowCurrent[xmlNode2.Name] = DBNull.Value;
                                                }
                                                else
                                                {
                                                    try
                                                    {
                                                        if (section.ToLowerInvariant() == "networkadapter" && xmlNode2.Name.ToLowerInvariant() == "speed")
                                                        {
                                                            try
                                                            {
                                                                if (!string.IsNullOrEmpty(xmlNode2.Attributes[0].Value))
                                                                {
                                                                    dataRowCurrent["speed"] = Math.Round(Convert.ToDouble(xmlNode2.Attributes[0].InnerText.XMLDecode().Trim()) / 1000 / 1000);// as number of mb
                                                                }
                                                                else
                                                                {
                                                                    dataRowCurrent["speed"] = DBNull.Value;
                                                                }
                                                            }
                                                            catch
                                                            { }
                                                        }
                                                        // WinSAT scores may use a comma as decimal
                                                        // separator; the comma is changed to a point and the
                                                        // value rounded to one decimal, so "5,9" is stored
                                                        // as 5.9.
                                                        if (section.ToLower() == "winsat")
                                                        {
                                                            dataRowCurrent[xmlNode2.Name] = Math.Round(Convert.ToDecimal(xmlNode2.Attributes[0].InnerText.XMLDecode().Trim().Replace(',', '.')), 1);
                                                        }
                                                        else
                                                        {
                                                            double myDbl;

                                                            // Other decimal values are parsed with a comma as
                                                            // the only decimal separator and no sign allowed.
                                                            // "12,5" is stored as 12.5, while "12.5" or "-1"
                                                            // fail this parse and are stored as their original
                                                            // text.
                                                            if (double.TryParse(xmlNode2.Attributes[0].InnerText.Trim(), NumberStyles.AllowDecimalPoint, new NumberFormatInfo { NumberDecimalSeparator = "," }, out myDbl))
                                                            {
                                                                dataRowCurrent[xmlNode2.Name] = myDbl;
                                                            }
                                                            else
                                                            {
                                                                dataRowCurrent[xmlNode2.Name] = xmlNode2.Attributes[0].InnerText.XMLDecode().Trim();
                                                            }

                                                            //Memory
                                                            if (section.ToLower() == "memory" && xmlNode2.Name == "Capacity")
                                                            {
                                                                capacity = Convert.ToInt64(xmlNode2.Attributes[0].InnerText.XMLDecode().Trim());
                                                                memory += capacity;
                                                            }
                                                            if (section.ToLower() == "memory" && xmlNode2.Name == "MemoryType" && xmlNode2.Attributes[0].InnerText.XMLDecode().Trim() == "11") //cache-dram
                                                            {
                                                                memory -= capacity;
                                                            }
                                                        }

                                                    }
                                                    catch
                                                    {
                                                        dataRowCurrent[xmlNode2.Name] = DBNull.Value;
                                                    }
                                                }

                                                break;

                                            case TypeCode.Int64:
                                                // Int64 speed is stored in whole megabits from bits
                                                // per second: 1000000000 becomes 1000 and 100000000
                                                // becomes 100. An empty value gives DBNull, and a
                                                // conversion error leaves the column untouched.
                                                if (section.ToLowerInvariant() == "networkadapter" && xmlNode2.Name.ToLowerInvariant() == "speed")
                                                {
                                                    try
                                                    {
                                                        if (!string.IsNullOrEmpty(xmlNode2.Attributes[0].Value))
                                                        {
                                                            dataRowCurrent["speed"] = Math.Round(Convert.ToDouble(xmlNode2.Attributes[0].InnerText.XMLDecode().Trim()) / 1000 / 1000);// as number of mb
                                                        }
                                                        else
                                                        {
                                                            dataRowCurrent["speed"] = DBNull.Value;
                                                        }
                                                    }
                                                    catch
                                                    {
                                                    }
                                                }
                                                else
                                                {
                                                    dataRowCurrent[xmlNode2.Name] = xmlNode2.Attributes[0].InnerText.XMLDecode().Trim();
                                                }

                                                break;

                                            default:

                                                // Processor names are cleaned before storing, and
                                                // the cleaned name of the last processor row is what
                                                // tblassets receives after the loop.
                                                if (section.ToLower() == "processor" && xmlNode2.Name == "Name")
                                                {
                                                    cleanProcessorName = StringHelpers.RemoveJunk(xmlNode2.Attributes[0].InnerText.XMLDecode().Trim());
                                                    dataRowCurrent[xmlNode2.Name] = cleanProcessorName;
                                                }
                                                else if (section.ToUpperInvariant() == "HYPERV" && xmlNode2.Name.ToLowerInvariant() == "name")
                                                {
                                                    var nameElement = xmlNode2.Attributes[0].InnerText.XMLDecode().Trim();
                                                    dataRowCurrent["InstanceID"] = nameElement;
                                                    var memoryFromValue = xmlNode2.SelectSingleNode("//HYPERVMEMORY/*/InstanceID[contains(@value,'" + nameElement + "')]/../VirtualQuantity");
                                                    if (memoryFromValue != null)
                                                    {
                                                        var memo = memoryFromValue.Attributes[0].InnerText.XMLDecode().Trim();
                                                        int mem = 0;
                                                        try { mem = int.Parse(memo); }
                                                        catch { }
                                                        dataRowCurrent["Memory"] = mem.ToString();
                                                    }
                                                }
                                                else if (section.ToUpperInvariant() == "FLOPPY" && xmlNode2.Name.ToLowerInvariant() == "serialnumber")
                                                {
                                                    dataRowCurrent[xmlNode2.Name] = this.wmiScanningManager.FixHexadecimalSerial(xmlNode2.Attributes[0].InnerText.XMLDecode().Trim());
                                                }
                                                else if (section.ToUpperInvariant() == "QUICKFIX")
                                                {
                                                    if (xmlNode2.Name == "InstalledOn")
                                                    {
                                                        dataRowCurrent[xmlNode2.Name] = wmiScanningManager.GetDateFromFileTime(xmlNode2.Attributes[0].InnerText.Trim());
                                                    }
                                                }
                                                else if (section.ToUpperInvariant() == "SQLSERVER" && xmlNode2.Name.ToLowerInvariant() == "version")
                                                {
                                                    dataRowCurrent[xmlNode2.Name] = xmlNode2.Attributes[0].InnerText.Trim();
                                                    if (dataRowCurrent["spLevel"].ToString() == "0")
                                                    {
                                                        string version;
                                                        version = SqlUtils.GenerateSpLevelForSqlServer2016(dataRowCurrent["version"].ToString());
                                                        if (!string.IsNullOrEmpty(version))
                                                        {
                                                            try
                                                            {
                                                                dataRowCurrent["spLevel"] = version;
                                                            }
                                                            catch
                                                            { }
                                                        }
                                                    }
                                                }

                                                else
                                                {
                                                    var xmlValue = xmlNode2.Attributes[0].InnerText?.Trim();
                                                    if (!string.IsNullOrEmpty(xmlValue))
                                                    {
                                                        // For MEMORY, the XML MemoryType fills only an empty
                                                        // or zero value, and a positive SMBIOSMemoryType
                                                        // handled after the column checks overwrites it.
                                                        // Either way a positive SMBIOS value ends up in
                                                        // MemoryType whatever the child order, provided
                                                        // SMBIOSMemoryType has no column of its own.
                                                        if (new List<string> { section, xmlNode2.Name }.SequenceEqual(new List<string> { "MEMORY", "MemoryType" }, StringComparer.InvariantCultureIgnoreCase))
                                                        {
                                                            if (string.IsNullOrEmpty(dataRowCurrent[xmlNode2.Name].ToString()) || dataRowCurrent[xmlNode2.Name].ToString() == "0")
                                                            {
                                                                dataRowCurrent[xmlNode2.Name] = xmlValue;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            dataRowCurrent[xmlNode2.Name] = xmlValue;
                                                        }
                                                    }
                                                }

                                                // Network MAC addresses are also appended to the
                                                // asset's MAC list, so they are present for the
                                                // merges that run after extraction.
                                                if (section.ToLowerInvariant() == "network" && xmlNode2.Name.ToLowerInvariant() == "macaddress")
                                                {
                                                    // add mac adress to mac addresses list
                                                    var macValue = xmlNode2.Attributes[0].InnerText.Trim();
                                                    scanningAsset.MacAddresses.AddLast(macValue);
                                                }


                                                if (section.ToLowerInvariant() == "antivirus")
                                                {
                                                    ExtractANTIVIRUS(xmlNode2, dataRowCurrent);
                                                }

                                                // COMPSYSPROD's Version is kept on the asset because
                                                // the later COMPSYSTEM pass uses it as the model for
                                                // manufacturers matching the checked vendor name.
                                                if (section.ToLower() == "compsysprod" && xmlNode2.Name == "Version")
                                                {
                                                    scanningAsset.ComputerSystemProductVersion = MyStrings.Trim(MyStrings.Replace(xmlNode2.Attributes[0].InnerText.Trim(), "\t", string.Empty));
                                                }

                                                if (section.ToLower() == "compsystem" && (xmlNode2.Name == "Model" || xmlNode2.Name == "Manufacturer"))
                                                {
                                                    if (xmlNode2.Name == "Model")
                                                    {
                                                        if (scanningAsset.Manufacturer.ToLowerInvariant().Contains("lenovo"))
                                                        {
                                                            scanningAsset.Model = scanningAsset.ComputerSystemProductVersion;
                                                        }
                                                        else
                                                        {
                                                            scanningAsset.Model =
                                                                MyStrings.Trim(
                                                                    MyStrings.Replace(xmlNode2.Attributes[0].InnerText.Trim(), "\t", string.Empty));
                                                        }
                                                    }
                                                }

                                                break;
                                        }

                                        continue;
                                    }

                                    // Children without a column can still update the asset: the
                                    // COMPSYSPROD IdentifyingNumber becomes its serial number,
                                    // with tabs removed.
                                    if (section.ToLower() == "compsysprod" && xmlNode2.Name == "IdentifyingNumber")
                                    {
                                        scanningAsset.SerialNumber = MyStrings.Trim(MyStrings.Replace(xmlNode2.Attributes[0].InnerText.Trim(), "\t", string.Empty));
                                    }

                                    if (section.ToLower() == "compsystem" && (xmlNode2.Name == "Model" || xmlNode2.Name == "Manufacturer"))
                                    {
                                        if (xmlNode2.Name == "Manufacturer")
                                        {
                                            scanningAsset.Manufacturer = MyStrings.Trim(MyStrings.Replace(xmlNode2.Attributes[0].InnerText.XMLDecode().Trim(), "\t", string.Empty));
                                        }
                                    }

                                    // The software name and publisher are kept for the lookup key
                                    // and added as @softwareName and @softwarePublisher
                                    // parameters; the key uses the publisher cut to 150
                                    // characters.
                                    if (section.ToLower() == "software")
                                    {
                                        if (xmlNode2.Name == "softwareName" || xmlNode2.Name == "softwarePublisher")
                                        {
                                            switch (xmlNode2.Name)
                                            {
                                                case "softwareName":
                                                    softwareName = MyStrings.Trim(MyStrings.Replace(xmlNode2.Attributes[0].InnerText.XMLDecode().Trim(), "\t", string.Empty));
                                                    break;
                                                case "softwarePublisher":
                                                    softwarePublisher = MyStrings.Left(MyStrings.Trim(MyStrings.Replace(xmlNode2.Attributes[0].InnerText.XMLDecode().Trim(), "\t", string.Empty)), 150);
                                                    break;
                                            }

                                            paramDatalist.Add(this.db.NewDBParameter("@" + xmlNode2.Name, MyStrings.Trim(MyStrings.Replace(xmlNode2.Attributes[0].InnerText.XMLDecode().Trim(), "\t", string.Empty))));
                                        }
                                    }

                                    // Feature name and caption follow the same pattern, with the
                                    // caption cut to 150 characters for the key.
                                    if (section.ToLowerInvariant() == "features")
                                    {
                                        if (xmlNode2.Name.ToLowerInvariant() == "name" || xmlNode2.Name.ToLowerInvariant() == "caption")
                                        {
                                            switch (xmlNode2.Name.ToLowerInvariant())
                                            {
                                                case "name":
                                                    featureName = MyStrings.Trim(MyStrings.Replace(xmlNode2.Attributes[0].InnerText.Trim(), "\t", string.Empty));
                                                    break;
                                                case "caption":
                                                    featureCaption = MyStrings.Left(MyStrings.Trim(MyStrings.Replace(xmlNode2.Attributes[0].InnerText.Trim(), "\t", string.Empty)), 150);
                                                    break;
                                            }
                                            paramDatalist.Add(this.db.NewDBParameter("@" + xmlNode2.Name, MyStrings.Trim(MyStrings.Replace(xmlNode2.Attributes[0].InnerText.Trim(), "\t", string.Empty))));
                                        }
                                    }

                                    // Service state and start mode are stored as ids: "running"
                                    // gives stateid 4 and "auto" gives startid 3, and any unlisted
                                    // value maps to 8 or 6 like "unknown". The remaining text
                                    // children become parameters and parts of the unique key.
                                    if (section.ToLower() == "services")
                                    {
                                        if (xmlNode2.Name == "Caption" ||
                                            xmlNode2.Name == "Name" || xmlNode2.Name == "PathName" ||
                                            xmlNode2.Name == "StartName" || xmlNode2.Name == "StartMode" ||
                                            xmlNode2.Name == "State" || xmlNode2.Name == "Started")
                                        {
                                            switch (xmlNode2.Name)
                                            {
                                                case "State":
                                                    switch (MyStrings.LCase(xmlNode2.Attributes[0].InnerText.XMLDecode().Trim()))
                                                    {
                                                        case "stopped":
                                                            dataRowCurrent["stateid"] = 1;
                                                            break;

                                                        case "start pending":
                                                            dataRowCurrent["stateid"] = 2;
                                                            break;

                                                        case "stop pending":
                                                            dataRowCurrent["stateid"] = 3;
                                                            break;

                                                        case "running":
                                                            dataRowCurrent["stateid"] = 4;
                                                            break;

                                                        case "continue pending":
                                                            dataRowCurrent["stateid"] = 5;
                                                            break;

                                                        case "pause pending":
                                                            dataRowCurrent["stateid"] = 6;
                                                            break;

                                                        case "paused":
                                                            dataRowCurrent["stateid"] = 7;
                                                            break;

                                                        case "unknown":
                                                            dataRowCurrent["stateid"] = 8;
                                                            break;

                                                        default:
                                                            dataRowCurrent["stateid"] = 8;
                                                            break;
                                                    }

                                                    break;

                                                case "StartMode":
                                                    switch (MyStrings.LCase(xmlNode2.Attributes[0].InnerText.XMLDecode().Trim()))
                                                    {
                                                        case "boot":
                                                            dataRowCurrent["startid"] = 1;
                                                            break;

                                                        case "system":
                                                            dataRowCurrent["startid"] = 2;
                                                            break;

                                                        case "auto":
                                                            dataRowCurrent["startid"] = 3;
                                                            break;

                                                        case "manual":
                                                            dataRowCurrent["startid"] = 4;
                                                            break;

                                                        case "disabled":
                                                            dataRowCurrent["startid"] = 5;
                                                            break;

                                                        case "unknown":
                                                            dataRowCurrent["startid"] = 6;
                                                            break;

                                                        default:
                                                            dataRowCurrent["startid"] = 6;
                                                            break;
                                                    }

                                                    break;

                                                case "Started":
                                                    if (MyStrings.LCase(xmlNode2.Attributes[0].InnerText.XMLDecode().Trim()) == string.Empty)
                                                    {
                                                        dataRowCurrent["Started"] = 0;
                                                    }

                                                    break;

                                                default:
                                                    valueFromXmlConverted = MyStrings.Trim(MyStrings.Replace(xmlNode2.Attributes[0].InnerText.Trim(), "\t", string.Empty));
                                                    if (xmlNode2.Name == "PathName")
                                                    {
                                                        // PathName is cut to 1000 characters before it goes
                                                        // into both the parameter and the key.
                                                        valueFromXmlConverted = MyStrings.Left(valueFromXmlConverted, 1000);
                                                    }
                                                    paramDatalist.Add(db.NewDBParameter("@" + xmlNode2.Name, valueFromXmlConverted));
                                                    // The key joins Caption, Name, PathName and
                                                    // StartName in document order with tabs, with no tab
                                                    // after StartName: children A, B, C and D in that
                                                    // order give "A\tB\tC\tD". A different child order
                                                    // gives a different key and hash.
                                                    if (xmlNode2.Name == "StartName")
                                                    {
                                                        uniqueIdKey += valueFromXmlConverted;
                                                    }
                                                    else
                                                    {
                                                        uniqueIdKey += valueFromXmlConverted + "\t";
                                                    }
                                                    break;
                                            }
                                        }
                                    }

                                    // Boot configuration builds its key the same way from five
                                    // children, with TempDirectory adding no trailing tab.
                                    if (section.ToLower() == "bootconfig")
                                    {
                                        if (xmlNode2.Name == "BootDirectory" || xmlNode2.Name == "Caption" ||
                                            xmlNode2.Name == "ConfigurationPath" || xmlNode2.Name == "ScratchDirectory" || xmlNode2.Name == "TempDirectory")
                                        {
                                            paramDatalist.Add(db.NewDBParameter("@" + xmlNode2.Name, MyStrings.Trim(MyStrings.Replace(xmlNode2.Attributes[0].InnerText.XMLDecode().Trim(), "\t", string.Empty))));
                                            if (xmlNode2.Name == "TempDirectory")
                                            {
                                                uniqueIdKey += MyStrings.Trim(MyStrings.Replace(xmlNode2.Attributes[0].InnerText.XMLDecode().Trim(), "\t", string.Empty));
                                            }
                                            else
                                            {
                                                uniqueIdKey += MyStrings.Trim(MyStrings.Replace(xmlNode2.Attributes[0].InnerText.XMLDecode().Trim(), "\t", string.Empty)) + "\t";
                                            }
                                        }
                                    }

                                    if (section.ToLower() == "groups")
                                    {
                                        if (xmlNode2.Name == "Name" ||
                                            xmlNode2.Name == "SID")
                                        {
                                            switch (xmlNode2.Name)
                                            {
                                                case "Name":
                                                    groupname = MyStrings.Trim(MyStrings.Replace(xmlNode2.Attributes[0].InnerText.XMLDecode().Trim(), "\t", string.Empty));
                                                    break;

                                                case "SID":
                                                    sid = MyStrings.Trim(MyStrings.Replace(xmlNode2.Attributes[0].InnerText.XMLDecode().Trim(), "\t", string.Empty));
                                                    break;
                                            }

                                            paramDatalist.Add(db.NewDBParameter("@" + xmlNode2.Name, MyStrings.Trim(MyStrings.Replace(xmlNode2.Attributes[0].InnerText.XMLDecode().Trim(), "\t", string.Empty))));
                                        }
                                    }

                                    // An empty share Type is sent as a null parameter but still
                                    // added to the key; every other share child goes into both the
                                    // parameters and the key, followed by a tab.
                                    if (section.ToLower() == "shares")
                                    {
                                        if (xmlNode2.Name == "Type")
                                        {
                                            if (MyStrings.Trim(MyStrings.Replace(xmlNode2.Attributes[0].InnerText.XMLDecode().Trim(), "\t", string.Empty)) == string.Empty)
                                            {
                                                paramDatalist.Add(db.NewDBParameter("@" + xmlNode2.Name, null));
                                            }
                                            else
                                            {
                                                paramDatalist.Add(db.NewDBParameter("@" + xmlNode2.Name, MyStrings.Trim(MyStrings.Replace(xmlNode2.Attributes[0].InnerText.XMLDecode().Trim(), "\t", string.Empty))));
                                            }

                                            uniqueIdKey += MyStrings.Trim(MyStrings.Replace(xmlNode2.Attributes[0].InnerText.XMLDecode().Trim(), "\t", string.Empty));
                                        }
                                        else
                                        {
                                            paramDatalist.Add(db.NewDBParameter("@" + xmlNode2.Name, MyStrings.Trim(MyStrings.Replace(xmlNode2.Attributes[0].InnerText.XMLDecode().Trim(), "\t", string.Empty))));
                                            uniqueIdKey += MyStrings.Trim(MyStrings.Replace(xmlNode2.Attributes[0].InnerText.XMLDecode().Trim(), "\t", string.Empty)) + "\t";
                                        }
                                    }

                                    // Autorun commands are cut to 1000 characters; Location gets
                                    // its own parameter because it is looked up in a different
                                    // table from caption and command.
                                    if (section.ToLower() == "autorun")
                                    {
                                        switch (xmlNode2.Name)
                                        {
                                            case "Caption":
                                                autorunCaptions = MyStrings.Trim(MyStrings.Replace(xmlNode2.Attributes[0].InnerText.XMLDecode().Trim(), "\t", string.Empty));
                                                paramDatalist.Add(db.NewDBParameter("@" + xmlNode2.Name, MyStrings.Trim(MyStrings.Replace(xmlNode2.Attributes[0].InnerText.XMLDecode().Trim(), "\t", string.Empty))));
                                                break;
                                            case "Command":
                                                autorunCommands = MyStrings.Left(MyStrings.Trim(MyStrings.Replace(xmlNode2.Attributes[0].InnerText.XMLDecode().Trim(), "\t", string.Empty)), 1000);
                                                paramDatalist.Add(db.NewDBParameter("@" + xmlNode2.Name, autorunCommands));
                                                break;
                                            case "Location":
                                                autorunLocation = MyStrings.Trim(MyStrings.Replace(xmlNode2.Attributes[0].InnerText.XMLDecode().Trim(), "\t", string.Empty));
                                                locationParam = this.db.NewDBParameter("@" + xmlNode2.Name, MyStrings.Trim(MyStrings.Replace(xmlNode2.Attributes[0].InnerText.XMLDecode().Trim(), "\t", string.Empty)));
                                                break;
                                        }
                                    }

                                    // QuickFix keys are built from Description, FixComments,
                                    // HotFixID and ServicePackInEffect, while InstalledBy is kept
                                    // apart for its own lookup table.
                                    if (section.ToLower() == "quickfix")
                                    {
                                        switch (xmlNode2.Name)
                                        {
                                            case "Description":
                                            case "FixComments":
                                            case "HotFixID":
                                                uniqueIdKey += MyStrings.Trim(MyStrings.Replace(xmlNode2.Attributes[0].InnerText.XMLDecode().Trim(), "\t", string.Empty)) + "\t";
                                                paramDatalist.Add(this.db.NewDBParameter("@" + xmlNode2.Name, MyStrings.Trim(MyStrings.Replace(xmlNode2.Attributes[0].InnerText.XMLDecode().Trim(), "\t", string.Empty))));
                                                break;
                                            case "ServicePackInEffect":
                                                uniqueIdKey = uniqueIdKey + MyStrings.Trim(MyStrings.Replace(xmlNode2.Attributes[0].InnerText.XMLDecode().Trim(), "\t", string.Empty));
                                                paramDatalist.Add(this.db.NewDBParameter("@" + xmlNode2.Name, MyStrings.Trim(MyStrings.Replace(xmlNode2.Attributes[0].InnerText.XMLDecode().Trim(), "\t", string.Empty))));
                                                break;
                                            case "InstalledBy":
                                                installedByTmpValue = MyStrings.Trim(MyStrings.Replace(xmlNode2.Attributes[0].InnerText.XMLDecode().Trim(), "\t", string.Empty));
                                                installedByparam = this.db.NewDBParameter("@" + xmlNode2.Name, MyStrings.Trim(MyStrings.Replace(xmlNode2.Attributes[0].InnerText.Trim(), "\t", string.Empty)));
                                                break;
                                        }
                                    }

                                    // Uptime rows need EventCode before TimeGenerated in the same
                                    // row, because the time parse depends on the code and
                                    // eventCode otherwise still holds the previous row's value.
                                    // Event 6008 takes its time from the sibling Data value with
                                    // brackets removed. Rows at or before the stored threshold are
                                    // excluded, and the newest later time is tracked.
                                    if (section.ToLower() == "uptime")
                                    {
                                        switch (xmlNode2.Name)
                                        {
                                            case "EventCode":
                                                ushort.TryParse(xmlNode2.Attributes[0].InnerText.XMLDecode().Trim(), out eventCode);
                                                dataRowCurrent["EventType"] = PrineMex.WmiScanningManager.uptimeCodeWmiToDb(eventCode);
                                                break;
                                            case "TimeGenerated":
                                                DateTime dtLogTime;
                                                // [6008] there is no eventlog source, it comes from message, so transformation is needed.
                                                if (eventCode == 6008)
                                                {
                                                    dtLogTime = PrineMex.WmiScanningManager.event6008DataToDateTime(xmlNode2.SelectSingleNode("../Data").Attributes[0].Value.XMLDecode().Trim().Replace("[", String.Empty).Replace("]", string.Empty));
                                                }
                                                else
                                                {
                                                    dtLogTime = eventLogScanning.EventLogToDateTime(xmlNode2.Attributes[0].InnerText.XMLDecode().Trim(),
                                                    scanningAsset.IsVistaOrLater, scanningAsset.Bias);
                                                }
                                                dataRowCurrent["EventTime"] = dtLogTime;
                                                if (dtLogTime <= lastScannedUptime)
                                                {
                                                    excludeRow = true;
                                                }
                                                else
                                                {
                                                    if (newestUptime.HasValue)
                                                    {
                                                        if (dtLogTime > newestUptime)
                                                        {
                                                            newestUptime = dtLogTime;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        newestUptime = dtLogTime;

                                                    }
                                                }
                                                break;
                                        }
                                    }

                                    // Share permission rows are linked to this asset's share with
                                    // the same name; when none matches, ShareID stays unset.
                                    if (section.ToUpperInvariant() == "SHAREPERMISSIONS" && xmlNode2.Name.ToLowerInvariant() == "name")
                                    {
                                        var dataTapple = db.ExecuteScalar(conn, "select ShareID from tblshares where AssetID = @assetId and ShareUniqueID in (select ShareUniqueID from tblSharesUni where Name =@name)", db.NewDBParameter("@assetId", scanningAsset.AssetID), db.NewDBParameter("@name", xmlNode2.Attributes[0].InnerText.XMLDecode().Trim()));
                                        int shareId;
                                        if (dataTapple != null && Int32.TryParse(dataTapple.ToString(), out shareId))
                                        {
                                            dataRowCurrent["ShareID"] = shareId;
                                        }
                                    }

                                    if (section.ToUpperInvariant() == "HYPERV" && xmlNode2.Name.ToLowerInvariant() == "elementname")
                                    {
                                        dataRowCurrent["Name"] = xmlNode2.Attributes[0].InnerText.XMLDecode().Trim();
                                    }

                                    // Hyper-V guest network addresses arrive without separators
                                    // and get a colon after every second character before
                                    // formatting, so "AABBCC" becomes "AA:BB:CC".
                                    if (section.ToUpperInvariant() == "HYPERVETHERNET")
                                    {
                                        if (xmlNode2.Name.ToLowerInvariant() == "address")
                                        {
                                            var mac2load = xmlNode2.Attributes[0].InnerText.XMLDecode().Trim();
                                            var resultString = string.Empty;
                                            for (int count = 0; count < mac2load.Length; count++)
                                            {
                                                if (count % 2 == 0 && count != 0)
                                                {
                                                    resultString += ":";
                                                }
                                                resultString = resultString + mac2load[count].ToString();
                                            }

                                            dataRowCurrent["MacAddress"] = MacAddressHelper.ConvertMacToFormattedWithColons(resultString);
                                        }
                                        else if (xmlNode2.Name.ToLowerInvariant() == "instanceid")
                                        {
                                            var hyperVGuestIDTmp = db.ExecuteScalar(conn, "SELECT hypervguestID FROM tblHyperVGuest WHERE @instanceid like '%'+InstanceID+'%' AND AssetId = @assetid", db.NewDBParameter("@instanceid", xmlNode2.Attributes[0].InnerText.XMLDecode().Trim()), db.NewDBParameter("@assetid", scanningAsset.AssetID));
                                            if (hyperVGuestIDTmp != null && hyperVGuestIDTmp != DBNull.Value)
                                            {
                                                dataRowCurrent["HyperVGuestID"] = hyperVGuestIDTmp;
                                            }
                                            else
                                            {
                                                excludeRow = true;
                                                break;
                                            }
                                        }
                                    }

                                    // SystemSKU is written straight to tblAssetCustom unless the
                                    // asset has LockSystemSKU set, independent of the table sync.
                                    if (section.ToUpperInvariant() == "MSSYSTEMINFORMATION" && xmlNode2.Name.ToLowerInvariant() == "systemsku")
                                    {
                                        scanningAsset.SystemSKU = xmlNode2.Attributes[0].InnerText.Trim();
                                        db.ExecuteNonQuery(conn, @"UPDATE tblAssetCustom SET SystemSKU = @SystemSKU, Lastchanged = GETDATE() 
                                                    WHERE AssetID = @assetId AND (LockSystemSKU IS NULL OR LockSystemSKU = 0)", db.NewDBParameter("@SystemSKU", scanningAsset.SystemSKU), db.NewDBParameter("@assetId", scanningAsset.AssetID));
                                    }

                                    // Only a positive integer SMBIOSMemoryType is copied; 0 or
                                    // non-numeric text leaves MemoryType as it is.
                                    if (new List<string> { section, xmlNode2.Name }.SequenceEqual(new string[] { "MEMORY", "SMBIOSMemoryType" }, StringComparer.InvariantCultureIgnoreCase) &&
                                        int.TryParse(xmlNode2.Attributes[0].InnerText.Trim(), out int memoryType) && memoryType > 0)
                                    {
                                        dataRowCurrent["MemoryType"] = memoryType;
                                    }
                                }

                                //process INSERT of data rows that are directly relational to an asset
                                if (section.ToLower() == "processor")
                                {
                                    // Each processor row counts as one processor for the
                                    // NrProcessors update after the loop.
                                    amountOfProcessors++;
                                }

                                if (section.ToLower() == "users")
                                {
                                    // calculate if it's the build-in administrator of the computer
                                    if (MyStrings.Right(dataRowCurrent["SID"].ToString(), 4) == "-500")
                                    {
                                        dataRowCurrent["BuildInAdmin"] = true;
                                    }
                                    else
                                    {
                                        dataRowCurrent["BuildInAdmin"] = false;
                                    }
                                }

                                // The custom-field updates for COMPSYSPROD and COMPSYSTEM run once
                                // per row, using the values gathered on the asset so far.
                                if (section.ToLower() == "compsysprod")
                                {
                                    this.wmiScanningManager.UpdateAssetCustomFromCSP(conn, scanningAsset, scanDate);
                                }

                                if (section.ToLower() == "compsystem")
                                {
                                    this.wmiScanningManager.UpdateAssetCustomFromCS(conn, scanningAsset.Model, scanningAsset.Manufacturer, scanningAsset.AssetID);
                                }

                                //duplicate installations with the same version are kept only once
                                if (section.ToLower() == "software")
                                {
                                    // softID must be set before MsiAlreadyExists runs, because
                                    // that check matches rows by softID and softwareVersion; an
                                    // empty MsStore value is then saved as false.
                                    UpdateSoftwareUniTable(dataRowCurrent, softwareName, softwarePublisher, paramDatalist, conn);
                                    excludeRow = MsiAlreadyExists(dataRowCurrent, localDataTable, scanningAsset);

                                    if (localDataTable.Columns.Contains(Constants.MsStoreColumn) && string.IsNullOrEmpty(dataRowCurrent[Constants.MsStoreColumn].ToString()))
                                    {
                                        dataRowCurrent[Constants.MsStoreColumn] = false;
                                    }
                                }

                                if (section.ToLower() == "features")
                                {
                                    featUniqueId = 0;

                                    lock (scanConfig.LockFeatureUniTable)
                                    {
                                        // Feature ids are cached under the lower-cased
                                        // "name\tcaption" key, and only ids above 0 are cached, so
                                        // a failed lookup is tried again for the next row.
                                        featUniqueId = Convert.ToInt32(scanConfig.FeatureUniTable[MyStrings.LCase(featureName + "\t" + featureCaption)]);
                                        if (featUniqueId == 0)
                                        {
                                            featUniqueId = this.db.GetUniqueKey(conn, "SELECT featuniid FROM tblfeatureUni WHERE featureName = @name AND featureCaption = @caption", "INSERT INTO [tblFeatureUni]([featureName], [featureCaption]) VALUES (@name, @caption)", this.db.NewDBParameter("@name", featureName), this.db.NewDBParameter("@caption", featureCaption));
                                            if (featUniqueId > 0)
                                            {
                                                scanConfig.FeatureUniTable.Add(MyStrings.LCase(featureName + "\t" + featureCaption), featUniqueId);
                                            }
                                        }
                                    }

                                    dataRowCurrent["featUniId"] = featUniqueId;
                                }

                                if (section.ToLower() == "services")
                                {
                                    // The hash of the lower-cased key identifies the shared
                                    // service definition; the insert expects @Caption, @Name,
                                    // @PathName, @StartName and @hash in the parameter list.
                                    hash = sha1Hash.GetSHA1(MyStrings.LCase(uniqueIdKey));
                                    paramDatalist.Add(db.NewDBParameter("@hash", hash));
                                    serviceuniqueID = 0;

                                    lock (scanConfig.LockServiceUniTable)
                                    {
                                        serviceuniqueID = Convert.ToInt32(scanConfig.ServiceUniTable[hash]);
                                        if (serviceuniqueID == 0)
                                        {
                                            serviceuniqueID = db.GetUniqueKey(conn, "select ServiceuniqueID from tblservicesuni where hash = @hash", "insert into tblservicesuni (Caption, Name, Pathname, Startname, hash) values (@Caption, @Name, @PathName, @StartName, @hash)", paramDatalist.ToArray());
                                            scanConfig.ServiceUniTable.Add(hash, serviceuniqueID);
                                        }
                                    }

                                    dataRowCurrent["ServiceuniqueID"] = serviceuniqueID;
                                }

                                if (section.ToLower() == "bootconfig")
                                {
                                    hash = sha1Hash.GetSHA1(MyStrings.LCase(uniqueIdKey));
                                    paramDatalist.Add(db.NewDBParameter("@hash", hash));
                                    bootConfigurationuniid = 0;

                                    lock (scanConfig.LockBootConfigurationUniTable)
                                    {
                                        bootConfigurationuniid = Convert.ToInt32(scanConfig.BootConfigurationUniTable[hash]);
                                        if (bootConfigurationuniid == 0)
                                        {
                                            bootConfigurationuniid = db.GetUniqueKey(conn, "select BootConfigurationuniid from tblBootConfigurationUni where hash = @hash", "insert into tblBootConfigurationUni (BootDirectory, Caption, ConfigurationPath, ScratchDirectory, TempDirectory, hash) values (@BootDirectory, @Caption, @ConfigurationPath, @ScratchDirectory, @TempDirectory, @hash)", paramDatalist.ToArray());
                                            scanConfig.BootConfigurationUniTable.Add(hash, bootConfigurationuniid);
                                        }
                                    }

                                    dataRowCurrent["BootConfigurationuniid"] = bootConfigurationuniid;
                                }

                                if (section.ToLower() == "groups")
                                {
                                    groupID = 0;

                                    lock (scanConfig.LockGroupUniTable)
                                    {
                                        // Group ids are cached under the lower-cased "sid\tname"
                                        // key, while the lookup itself matches the Name and SID
                                        // parameters.
                                        groupID = Convert.ToInt32(scanConfig.GroupUniTable[MyStrings.LCase(sid + "\t" + groupname)]);
                                        if (groupID == 0)
                                        {
                                            groupID = db.GetUniqueKey(conn, "select groupid from tblgroupuni where Name = @Name and SID = @SID", "insert into tblGroupuni (Name, SID) values (@Name, @SID)", paramDatalist.ToArray());
                                            scanConfig.GroupUniTable.Add(MyStrings.LCase(sid + "\t" + groupname), groupID);
                                        }
                                    }

                                    dataRowCurrent["GroupID"] = groupID;
                                }

                                if (section.ToLower() == "shares")
                                {
                                    // Shares use the same hash-keyed pattern, and the insert
                                    // expects Caption, Name, Path, Type and hash parameters.
                                    hash = sha1Hash.GetSHA1(MyStrings.LCase(uniqueIdKey));
                                    paramDatalist.Add(db.NewDBParameter("@hash", hash));
                                    shareUniqueID = 0;

                                    lock (scanConfig.LockShareUniTable)
                                    {
                                        shareUniqueID = Convert.ToInt32(scanConfig.ShareUniTable[hash]);
                                        if (shareUniqueID == 0)
                                        {
                                            shareUniqueID = db.GetUniqueKey(conn, "select ShareUniqueID from tblSharesUni where hash = @hash", "insert into tblSharesUni (Caption, Name, Path, Type, hash) values (@Caption, @Name, @Path, @Type, @hash)", paramDatalist.ToArray());
                                            scanConfig.ShareUniTable.Add(hash, shareUniqueID);
                                        }
                                    }

                                    dataRowCurrent["ShareUniqueID"] = shareUniqueID;
                                }

                                if (section.ToLower() == "autorun")
                                {
                                    locationID = 0;
                                    autorununiID = 0;

                                    lock (scanConfig.LockAutorunLocTable)
                                    {
                                        // An autorun row needs two ids: one for its location from
                                        // a separate table, and one for the caption and command
                                        // pair, cached as "caption\tcommand" in lower case.
                                        locationID = Convert.ToInt32(scanConfig.AutorunLocTable[MyStrings.LCase(autorunLocation)]);
                                        if (locationID == 0)
                                        {
                                            locationID = db.GetUniqueKey(conn, "SELECT LocationID FROM tblautorunloc WHERE Location = @Location", "INSERT INTO [tblautorunloc]([Location]) VALUES (@Location)", locationParam);
                                            scanConfig.AutorunLocTable.Add(MyStrings.LCase(autorunLocation), locationID);
                                        }
                                    }

                                    dataRowCurrent["LocationID"] = locationID;

                                    lock (scanConfig.LockAutorunUniTable)
                                    {
                                        autorununiID = Convert.ToInt32(scanConfig.AutorunUniTable[MyStrings.LCase(autorunCaptions + "\t" + autorunCommands)]);
                                        if (autorununiID == 0)
                                        {
                                            autorununiID = db.GetUniqueKey(conn, "SELECT AutorunUNI FROM tblautorununi WHERE Caption = @Caption AND [Command] = @Command", "INSERT INTO tblautorununi(Caption, [Command]) VALUES (@Caption, @Command)", paramDatalist.ToArray());
                                            scanConfig.AutorunUniTable.Add(MyStrings.LCase(autorunCaptions + "\t" + autorunCommands), autorununiID);
                                        }
                                    }

                                    dataRowCurrent["AutorunUNI"] = autorununiID;
                                }

                                if (section.ToLower() == "quickfix")
                                {
                                    // QuickFix rows also need two ids: the installer name looked
                                    // up on its own, and the update definition identified by the
                                    // hash of its key.
                                    hash = sha1Hash.GetSHA1(MyStrings.LCase(uniqueIdKey));
                                    paramDatalist.Add(this.db.NewDBParameter("@hash", hash));
                                    installedByID = 0;
                                    qfeID = 0;

                                    lock (scanConfig.LockQFEinstalledByTable)
                                    {
                                        installedByID = Convert.ToInt32(scanConfig.QFEinstalledByTable[MyStrings.LCase(installedByTmpValue)]);
                                        if (installedByID == 0)
                                        {
                                            installedByID = db.GetUniqueKey(conn, "SELECT installedbyID FROM tblQuickFixEngineeringInstalledBy WHERE installedby = @InstalledBy", "INSERT INTO tblQuickFixEngineeringInstalledBy(installedby) VALUES (@InstalledBy)", installedByparam);
                                            scanConfig.QFEinstalledByTable.Add(MyStrings.LCase(installedByTmpValue), installedByID);
                                        }
                                    }

                                    dataRowCurrent["InstalledByID"] = installedByID;

                                    lock (scanConfig.LockQFEtable)
                                    {
                                        qfeID = Convert.ToInt32(scanConfig.QFEtable[hash]);
                                        if (qfeID == 0)
                                        {
                                            qfeID = db.GetUniqueKey(conn, "SELECT QFEID FROM tblQuickFixEngineeringUni WHERE [hash] = @hash", "INSERT INTO tblQuickFixEngineeringUni(Description, FixComments, HotFixID, ServicePackInEffect, hash) VALUES (@Description, @FixComments, @HotFixID, @ServicePackInEffect, @hash)", paramDatalist.ToArray());
                                            scanConfig.QFEtable.Add(hash, qfeID);
                                        }
                                    }

                                    dataRowCurrent["QFEID"] = qfeID;
                                }

                                // Rows marked as excluded (old uptime, unknown Hyper-V guest,
                                // duplicate software) are not added; a row that throws is logged
                                // and skipped without affecting the others.
                                if (!excludeRow)
                                {
                                    localDataTable.Rows.Add(dataRowCurrent);
                                }
                            }
                            catch (Exception ex)
                            {
                                Logger.Info(scanningAsset, ex, "Error iterating detail nodes during extract XML");
                            }
                        }
                    }

                    // NrProcessors and Processor are written only when the section contained at
                    // least one processor row.
                    if (section.ToLower() == "processor" && amountOfProcessors != 0)
                    {
                        db.ExecuteNonQuery(conn, "update tblassets set NrProcessors=@NrProcessors, Processor=@Processor where assetid=@assetid",
                            db.NewDBParameter("@NrProcessors", amountOfProcessors), db.NewDBParameter("@Processor", cleanProcessorName),
                            db.NewDBParameter("@assetid", scanningAsset.AssetIdNumeric)
                        );
                    }

                    //process INSERT on the asset itself
                    if (section.ToLower() == "memory" && memory != 0)
                    {
                        db.ExecuteNonQuery(conn, "update tblassets set memory=@memory where assetid=@assetid",
                            db.NewDBParameter("@memory", (double)(memory / 1024 / 1024)),
                            db.NewDBParameter("@assetid", scanningAsset.AssetIdNumeric)
                        );
                    }

                    break;
                }
            }

            // An ENCRYPTABLEVOLUME section with no rows skips both the merge and the last-scan
            // stamp, so the stored volumes and the previous scan time stay as they were.
            noEncryptableVolumes = false;

            if (!(section.ToUpperInvariant() == "MSSYSTEMINFORMATION"))
            {
                if (section.ToUpperInvariant() == "ENCRYPTABLEVOLUME" && localDataTable.Rows.Count == 0)
                {
                    noEncryptableVolumes = true;
                }
                else if (section.ToUpperInvariant() == "SQLSERVER")
                {
                    // SQL Server, Hyper-V log and cluster sections are saved by their managers
                    // through a context on the same connection; the log and cluster saves are
                    // skipped when nothing was read.
                    using (var dbContext = dbContextFactory.Create(conn))
                    {
                        sqlServerManager.SaveSqlServers(sqlServers, scanningAsset.AssetIdNumeric, true, dbContext);
                    }
                }
                else if (section.ToUpperInvariant() == "HYPERVLOG")
                {
                    if (hyperVLogResultModel != null && hyperVLogResultModel.Logs.Count > 0)
                    {
                        using (var dbContext = dbContextFactory.Create(conn))
                        {
                            hyperVLogManager.SaveHyperVLogsOfAsset(hyperVLogResultModel, scanningAsset.AssetIdNumeric, scanDate, dbContext);
                        }
                    }
                }
                else if (section.ToUpperInvariant() == "WINDOWSCLUSTER")
                {
                    if (windowsClusters != null && windowsClusters.Count > 0)
                    {
                        using (var dbContext = dbContextFactory.Create(conn))
                        {
                            windowsClusterNodeManager.ScanAndSaveWindowsClusterNodeOfAsset(scanningAsset.AssetIdNumeric, true, scanningAsset.Domain, null, null, windowsClusters[0], dbContext);
                        }
                    }
                }
                else if (section.ToUpperInvariant() == "WINDOWSCLUSTERLOG")
                {
                    if (windowsClusterLogResultModel != null && windowsClusterLogResultModel.Logs.Count > 0)
                    {
                        using (var dbContext = dbContextFactory.Create(conn))
                        {
                            windowsClusterLogManager.SaveWindowsClusterLogsOfAsset(windowsClusterLogResultModel, scanningAsset.AssetIdNumeric, dbContext, scanDate);
                        }
                    }
                }
                else if (section.ToUpperInvariant() == "SOFTWARE")
                {
                    // When the scan marks no software row as MsStore, stored rows marked MsStore
                    // are copied into the local table so the compare keeps them. If any new row is
                    // marked MsStore, stored store rows survive only when reported again.
                    if (localDataTable.Columns.Contains(Constants.MsStoreColumn))
                    {
                        if (localDataTable.AsEnumerable().All(e => !e.Field<bool?>(Constants.MsStoreColumn).HasValue || !e.Field<bool>(Constants.MsStoreColumn)))
                        {
                            foreach (DataRow row in remoteDataTable.Rows)
                            {
                                if (Utils.FixDbNull<bool>(row[Constants.MsStoreColumn]))
                                {
                                    localDataTable.ImportRow(row);
                                }
                            }
                        }
                    }

                    // Software rows are compared on AssetID, softID and softwareVersion before the
                    // stored table is saved.
                    DataSetSync.CompareDatasets(section, remoteDataTable, localDataTable, dbTableSection, scanningAsset, conn, new string[] { "AssetID", "softID", "softwareVersion" },
                        new string[] { "currentuser", "msi", "installdate", "msstore", "CatalogSoftwareId", "Is32Bit" }, null);

                    DataTableSaver.UpdateTable(dbAdapter, "PUSH" + section, remoteDataTable, conn, false);
                }
                else
                {
                    // Every other section is merged into the stored rows and saved under the PUSH
                    // prefix label.
                    DataSetSync.MergeRows(section, remoteDataTable, localDataTable, dbTableSection, scanningAsset, conn);
                    DataTableSaver.UpdateTable(dbAdapter, "PUSH" + section, remoteDataTable, conn, false);
                }
            }

            // The comparison is exact and upper-case, matching the name passed in by the section
            // list; share permissions get no last-scan stamp of their own.
            if (section != "SHAREPERMISSIONS" && !noEncryptableVolumes)
            {
                scanningAsset.UpdateLastScan(section, scanDate, conn, db);
            }

            // newestUptime starts at DateTime(0), which equals DateTime.MinValue, so the threshold
            // is stored only when some uptime row was newer than the previous threshold.
            if (newestUptime.HasValue && newestUptime.Value != DateTime.MinValue && scanningAsset.AssetIdNumeric > 0)
            {
                scanConfig.SetLastScannedUptime(scanningAsset.AssetIdNumeric, newestUptime.Value);
            }
        }
        catch (Exception ex)
        {
            Logger.Info(scanningAsset, ex, "Error during extract XML");
        }
        finally
        {
            dbAdapter.Dispose();
        }
    }

    private void UpdateSoftwareUniTable(DataRow dataRowCurrent, string softwareName, string softwarePublisher, List<IDbDataParameter> paramDatalist, IDbConnection conn)
    {
        int softwareUniqueId = 0;

        lock (scanConfig.LockSoftwareUniTable)
        {
            softwareUniqueId = Convert.ToInt32(scanConfig.SoftwareUniTable[MyStrings.LCase(softwareName + "\t" + softwarePublisher)]);
            if (softwareUniqueId == 0)
            {
                softwareUniqueId = db.GetUniqueKey(conn, "SELECT softid FROM tblsoftwareuni WHERE softwarename = @softwareName AND softwarepublisher = @softwarePublisher", "INSERT tblsoftwareuni (softwarename, softwarepublisher, approved, ostype) VALUES (@softwareName, @softwarePublisher, 0, 1)", paramDatalist.ToArray());
                scanConfig.SoftwareUniTable.Add(MyStrings.LCase(softwareName + "\t" + softwarePublisher), softwareUniqueId);
            }
        }

        dataRowCurrent["softID"] = softwareUniqueId;
    }

    /// <summary>
    /// Checks the first row already in the local table with the same softID and softwareVersion. If
    /// the new row has no install date it counts as a duplicate. If the existing row has no date,
    /// or a later one, it is removed and the new row kept; otherwise the new row is the duplicate.
    /// Thus each version keeps its earliest known install date. Rows that fail the casts are logged
    /// and the search continues.
    /// </summary>
    private bool MsiAlreadyExists(DataRow dataRowCurrent, DataTable localDataTable, IScanningAsset scanningAsset)
    {
        bool exists = false;

        for (int index = 0; index < localDataTable.Rows.Count; index++)
        {
            DataRow existingRow = localDataTable.Rows[index];
            try
            {
                if ((int)dataRowCurrent["softID"] == (int)existingRow["softID"] && (string)dataRowCurrent["softwareVersion"] == (string)existingRow["softwareVersion"])
                {
                    if (dataRowCurrent["InstallDate"] == null || dataRowCurrent["InstallDate"] is DBNull || string.IsNullOrWhiteSpace(dataRowCurrent["InstallDate"].ToString()))
                    {
                        exists = true;
                    }
                    else if (existingRow["InstallDate"] == null || existingRow["InstallDate"] is DBNull)
                    {
                        localDataTable.Rows.RemoveAt(index);
                    }
                    else if ((DateTime)existingRow["InstallDate"] > (DateTime)dataRowCurrent["InstallDate"])
                    {
                        localDataTable.Rows.RemoveAt(index);
                    }
                    else
                    {
                        exists = true;
                    }

                    break;
                }
            }
            catch (Exception ex)
            {
                Logger.DBG(scanningAsset, ex, null);
            }
        }

        return exists;
    }

    /// <summary>
    /// Fills antivirus fields. A non-empty productstate is stored and decoded into on-access and
    /// up-to-date values by WmiScanningManager helpers, while an empty one sets all three to
    /// DBNull. The productuptodate and onaccessscanningenabled children set productstate to DBNull,
    /// and the latter runs the vendor check on the value already in the row. Any other child is
    /// copied as text, and every failure is swallowed, leaving the row as it was.
    /// </summary>
    private void ExtractANTIVIRUS(XmlNode xmlNode, DataRow dataRowCurrent)
    {
        if (string.Equals(xmlNode.Name, "productstate", StringComparison.InvariantCultureIgnoreCase))
        {
            try
            {
                if (!string.IsNullOrEmpty(xmlNode.Attributes[0].Value))
                {
                    dataRowCurrent["productstate"] = xmlNode.Attributes[0].InnerText.Trim();
                    dataRowCurrent["onAccessScanningEnabled"] = PrineMex.WmiScanningManager.AntivirusEnabled(xmlNode.Attributes[0].InnerText.Trim());
                    CheckSophosOnAccessScanning(dataRowCurrent);
                    dataRowCurrent["productUpToDate"] = PrineMex.WmiScanningManager.AntivirusUpToDate(xmlNode.Attributes[0].InnerText.Trim());
                }
                else
                {
                    dataRowCurrent["productstate"] = DBNull.Value;
                    dataRowCurrent["onAccessScanningEnabled"] = DBNull.Value;
                    dataRowCurrent["productUpToDate"] = DBNull.Value;
                }
            }
            catch
            {
            }
        }
        else if (string.Equals(xmlNode.Name, "productuptodate", StringComparison.InvariantCultureIgnoreCase))
        {
            try
            {
                if (!string.IsNullOrEmpty(xmlNode.Attributes[0].Value))
                {
                    dataRowCurrent["productstate"] = DBNull.Value;
                    dataRowCurrent[xmlNode.Name] = xmlNode.Attributes[0].InnerText.Trim();
                }
                else
                {
                    dataRowCurrent["productstate"] = DBNull.Value;
                    dataRowCurrent[xmlNode.Name] = DBNull.Value;
                }
            }
            catch
            {
            }
        }
        else if (string.Equals(xmlNode.Name, "onaccessscanningenabled", StringComparison.InvariantCultureIgnoreCase))
        {
            try
            {
                if (!string.IsNullOrEmpty(xmlNode.Attributes[0].Value))
                {
                    dataRowCurrent["productstate"] = DBNull.Value;
                    CheckSophosOnAccessScanning(dataRowCurrent);
                }
                else
                {
                    dataRowCurrent["productstate"] = DBNull.Value;
                    dataRowCurrent["onAccessScanningEnabled"] = DBNull.Value;
                }
            }
            catch
            {
            }
        }
        else
        {
            try
            {
                dataRowCurrent[xmlNode.Name] = xmlNode.Attributes[0].InnerText.Trim();
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// For a display name containing the checked vendor string, compares the row's on-access value
    /// with the one stored for the same asset, display name and this scan server. A different value
    /// becomes DBNull, and an equal one is stored in lower case; other products return unchanged.
    /// </summary>
    private void CheckSophosOnAccessScanning(DataRow dataRowCurrent)
    {
        if (!dataRowCurrent["displayname"].ToString().ToLower().Contains("sophos"))
        {
            return;
        }

        object storedValue = db.ExecuteScalar("select tblantivirus.onAccessScanningEnabled from tblantivirus inner join tblAssets on tblAssets.assetid = tblantivirus.assetid where tblantivirus.displayname = @name and tblantivirus.assetid = @assetid and tblAssets.scanserver = @server",
            db.NewDBParameter("@name", dataRowCurrent["displayname"]), db.NewDBParameter("@assetid", dataRowCurrent["assetid"]), db.NewDBParameter("@server", scanConfig.ThisServer));

        if (!string.Equals(dataRowCurrent["onAccessScanningEnabled"].ToString(), storedValue.ToString(), StringComparison.InvariantCultureIgnoreCase))
        {
            dataRowCurrent["onAccessScanningEnabled"] = DBNull.Value;
            return;
        }

        dataRowCurrent["onAccessScanningEnabled"] = storedValue.ToString().ToLower();
    }

    /// <summary>
    /// Decides whether a section is skipped for this asset. Share permissions follow the SHARES
    /// setting, and Hyper-V network and memory follow HYPERV. Push scans are never excluded; agent
    /// scans skip sections set to Disabled or DisabledForLsAgent, and any other method skips
    /// Disabled or DisabledForLsPush. A section without a wait-time entry is never excluded, so an
    /// agent scan with SOFTWARE set to DisabledForLsPush still extracts software.
    /// </summary>
    private static bool IsSectionExcluded(string section, ScanningAsset scanningAsset)
    {
        bool excluded = false;

        if (section == "SHAREPERMISSIONS")
        {
            section = "SHARES";
        }

        if (section == "HYPERVETHERNET" || section == "HYPERVMEMORY")
        {
            section = "HYPERV";
        }

        if (scanningAsset.TblWaitTime.ContainsKey(section.ToLowerInvariant()) && scanningAsset.ScanMethod != PrineMex.Utilities.BaseClasses.ScanMethod.Push)
        {
            if (scanningAsset.ScanMethod == PrineMex.Utilities.BaseClasses.ScanMethod.LsAgent)
            {
                excluded = scanningAsset.TblWaitTime[section.ToLowerInvariant()].Mode == ScanItemMode.Disabled || scanningAsset.TblWaitTime[section.ToLowerInvariant()].Mode == ScanItemMode.DisabledForLsAgent;
            }
            else
            {
                excluded = scanningAsset.TblWaitTime[section.ToLowerInvariant()].Mode == ScanItemMode.Disabled || scanningAsset.TblWaitTime[section.ToLowerInvariant()].Mode == ScanItemMode.DisabledForLsPush;
            }
        }

        return excluded;
    }
    #endregion

    #region Import files

    /// <summary>
    /// Imports every push file (*.ls.txt) in the import folder through ProcessScanXml and hands
    /// every agent file (*lsagent*.txt) to echoManager. A locked push file is left for the next
    /// sweep; any other file is deleted after the attempt, whether it succeeded or not. Agent files
    /// are taken only when the memory check passes; otherwise a notification is recorded and they
    /// stay in the folder.
    /// </summary>
    private void ImportAllFiles()
    {
        DirectoryInfo importDirectory = new DirectoryInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "import"));
        bool fileLocked = false;
        FileInfo[] pushFiles = importDirectory.GetFiles("*.ls.txt");
        FileInfo[] agentFiles = importDirectory.GetFiles("*lsagent*.txt");

        foreach (FileInfo pushFile in pushFiles)
        {
            string filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "import", pushFile.Name);
            string scanData = string.Empty;

            try
            {
                // A file that raises an IOException while opening or reading is reported as locked
                // and skipped without being deleted. A file that fails for any other reason ends
                // with empty scanData and is deleted as not importable.
                scanData = DecompressImportFile(filePath, out fileLocked);
            }
            catch (Exception ex)
            {
                Logger.Info(ex, "LSPUSH Import decrypt " + filePath);
            }

            if (fileLocked)
            {
                continue;
            }

            if (scanData != string.Empty)
            {
                try
                {
                    // Passing the file name makes LoggedOn come from the time stored in the file
                    // instead of the current time.
                    ProcessScanXml(scanData, new LsScanInfo(), pushFile.Name);
                }
                catch (Exception ex)
                {
                    if (!string.IsNullOrWhiteSpace(pushFile.Name))
                    {
                        Logger.Info("Pushscanning: " + pushFile.Name + "; Cannot import: " + ex.Message);
                    }
                    else
                    {
                        Logger.Info("Pushscanning: " + ex.Message);
                    }
                }

                // The file is deleted even when ProcessScanXml threw, so a scan that cannot be
                // imported is not retried on every sweep.
                try
                {
                    File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "import", pushFile.Name));
                }
                catch (Exception ex)
                {
                    Logger.Info(ex, "Error deleting file during import all files");
                }
            }
            else
            {
                Logger.Info("Cannot import file: " + pushFile.Name);
                try
                {
                    File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "import", pushFile.Name));
                }
                catch (Exception ex)
                {
                    Logger.Info(ex, "Error deleting file during import all files with cannot import file");
                }
            }
        }

        if (agentFiles.Length != 0)
        {
            Logger.LogSection(LogSection.LsAgentScanning, LogLevel.Debug, "Checking if server has sufficient memory (500MB)", LoggingType.File);
            // The memory check covers the whole agent batch; with too little memory no agent file
            // is read, and the files remain for a later sweep.
            if (!systemInfoHelper.IsEnoughMemoryAvailable(Logger.Debug))
            {
                Logger.LogSection(LogSection.LsAgentScanning, LogLevel.Debug, "Server has insufficient memory.", LoggingType.File);
                NotifyAndLogHighMemoryUsage();
                return;
            }
            Logger.LogSection(LogSection.LsAgentScanning, LogLevel.Debug, "Server has sufficient memory.", LoggingType.File);

            foreach (FileInfo agentFile in agentFiles)
            {
                byte[] scanData;
                using (Stream stream = new FileStream(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "import", agentFile.Name), FileMode.Open))
                {
                    scanData = new byte[stream.Length];
                    stream.Read(scanData, 0, scanData.Length);
                }

                if (scanData.Length != 0)
                {
                    try
                    {
                        // The agent asset key is the first GUID found in the file name, and the
                        // raw bytes are passed on unchanged with the Database source.
                        Guid assetKey = ParseGuidFromName(agentFile.Name);
                        echoManager.SaveEchoFile(scanData, assetKey, LsAgentScanSource.Database);
                    }
                    catch (Exception ex)
                    {
                        if (!string.IsNullOrWhiteSpace(agentFile.Name))
                        {
                            Logger.Info("LsAgentscanning: " + agentFile.Name + "; Cannot import: " + ex.Message);
                        }
                        else
                        {
                            Logger.Info("LsAgentscanning: " + ex.Message);
                        }
                    }

                    try
                    {
                        File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "import", agentFile.Name));
                    }
                    catch (Exception ex)
                    {
                        Logger.Info(ex, "Error deleting file during import all files with cannot import file and scandata filled");
                    }
                }
                else
                {
                    Logger.Info("Cannot import file: " + agentFile.Name);
                    try
                    {
                        File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "import", agentFile.Name));
                    }
                    catch (Exception ex)
                    {
                        Logger.Info(ex, "Error deleting file during import all files with cannot import file and scandata empty");
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the first GUID-shaped part of the name, made of 8-4-4-4-12 hex groups and optionally
    /// wrapped in braces; when no such part exists, the result of the failed TryParse is returned
    /// as is.
    /// </summary>
    public static Guid ParseGuidFromName(string name)
    {
        Guid assetKey;
        Guid.TryParse(Regex.Match(name, "(\\{){0,1}[0-9a-fA-F]{8}\\-[0-9a-fA-F]{4}\\-[0-9a-fA-F]{4}\\-[0-9a-fA-F]{4}\\-[0-9a-fA-F]{12}(\\}){0,1}").Value, out assetKey);
        return assetKey;
    }

    /// <summary>
    /// Reads a gzip file fully into memory, decompresses it in 4 KB chunks and decodes the bytes
    /// with each encoding in ImportEncodings until one yields text containing the expected marker.
    /// An empty file returns an empty string. An IOException sets fileLocked and returns an empty
    /// string, while data that is not valid gzip raises an exception that is not an IOException and
    /// reaches the caller.
    /// </summary>
    public static string DecompressImportFile(string filePath, out bool fileLocked)
    {
        string result = string.Empty;
        byte[] buffer = new byte[4096];
        fileLocked = false;

        try
        {
            using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (MemoryStream compressedStream = CopyToMemoryStream(fileStream))
            {
                // The source stream is closed right after its bytes are copied, which releases the
                // file handle before decompression starts.
                fileStream.Close();
                if (compressedStream.Length > 0)
                {
                    compressedStream.Position = 0;
                    using (GZipStream gzipStream = new GZipStream(compressedStream, CompressionMode.Decompress, false))
                    using (MemoryStream decompressedStream = new MemoryStream())
                    {
                        decompressedStream.Position = 0;
                        int bytesRead;
                        do
                        {
                            bytesRead = gzipStream.Read(buffer, 0, buffer.Length);
                            decompressedStream.Write(buffer, 0, bytesRead);
                        } while (bytesRead > 0);

                        gzipStream.Close();
                        decompressedStream.Position = 0;

                        foreach (Encoding encoding in ImportEncodings)
                        {
                            result = encoding.GetString(decompressedStream.ToArray());
                            if (result.ToLowerInvariant().Contains("ralvorix"))
                            {
                                break;
                            }
                        }
                    }
                }
            }
        }
        catch (IOException ex)
        {
            fileLocked = true;
            Logger.DBG(ex, "Error during compressed file to string");
        }

        return result;
    }

    /// <summary>
    /// Copies a stream into a new MemoryStream in reads of at most 1 KB, presized to the stream
    /// length when the stream can seek, and rewinds it so the caller reads from the start.
    /// </summary>
    private static MemoryStream CopyToMemoryStream(Stream stream)
    {
        byte[] buffer = new byte[1024];
        int bytesRead = 1024;
        MemoryStream memoryStream = stream.CanSeek ? new MemoryStream(Convert.ToInt32(stream.Length)) : new MemoryStream();

        while (true)
        {
            bytesRead = stream.Read(buffer, 0, bytesRead);
            if (bytesRead == 0)
            {
                break;
            }
            memoryStream.Write(buffer, 0, bytesRead);
        }

        memoryStream.Position = 0;
        return memoryStream;
    }

    /// <summary>
    /// Logs the message and passes the title and message, both naming this scan server, to
    /// AddAndSaveNonExistingHighMemoryUsageNotification on a new database context.
    /// </summary>
    private void NotifyAndLogHighMemoryUsage()
    {
        string title = "Processing LsAgent scans failed on scan server " + scanConfig.ThisServer;
        string message = "Scan server " + scanConfig.ThisServer + " failed to process the manually imported LsAgent scan(s). Try to increase the memory of the scan server or redirect the LsAgent files to another scan server.";
        Logger.Debug(message);

        using (IDbContext dbContext = dbContextFactory.Create())
        {
            localInstallationNotificationManager.AddAndSaveNonExistingHighMemoryUsageNotification(title, message, dbContext);
        }
    }

    #endregion
}
