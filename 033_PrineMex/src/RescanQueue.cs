/*
 * Drains the shared scan-queue table for this server and turns each queued request into work.
 * Depending on the row's type code, a request becomes an asset rescan, IP-range or host-name IP
 * scans, a wake-up call or a deployment-queue purge. RescanAssets reads the rows under LockObject,
 * dispatches each one, deletes it and writes the deletions back. ClearScanQueue and ResumeRescans
 * set and reset a static flag that the loop checks between rows and between IPs. Asset rescans go
 * to cloud managers on background tasks, to the computer queue, to an SSH performance scan or back
 * into the IP wait queue through QueueIpScan.
 */
using Ralvorix.EF.Toolkit;
using Ralvorix.FeatureToggles;
using Ralvorix.Scanning;
using Ralvorix.Scanning.DataSource;
using Ralvorix.Scanning.SSH;
using PrineMex.BL;
using PrineMex.BL.Deployment;
using PrineMex.DL;
using PrineMex.DL.Infrastructure;
using PrineMex.Domain;
using PrineMex.Domain.Enums;
using PrineMex.Domain.PerformanceCounters;
using PrineMex.Domain.Scanning;
using PrineMex.IBL;
using PrineMex.IBL.Azure;
using PrineMex.IBL.AirWatch;
using PrineMex.IBL.AzureAd;
using PrineMex.IBL.Intune;
using PrineMex.IBL.PerformanceCounters;
using PrineMex.Logging;
using PrineMex.Utilities;
using PrineMex.Utilities.Credentials;
using PrineMex.Utilities.DataSource;
using PrineMex.Utilities.ELinq;
using PrineMex.Utilities.IpAddresses;
using PrineMex.Utilities.Strings;
using PrineMex;
using PrineMex.Helper;
using PrineMex.Queue;
using Rebex.Net;
using PrineMex.Utilities.BaseClasses;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;

internal sealed class RescanQueue
{
    /// <summary>
    /// Set by ClearScanQueue and reset by ResumeRescans; RescanAssets checks it on entry, before
    /// each row and before each IP of a range, so a clear stops work partway through a batch.
    /// </summary>
    private static bool _queueIsCleared;
    /// <summary>
    /// Makes a whole RescanAssets batch and the delete in ClearScanQueue run one at a time, so a
    /// clear cannot remove rows while a batch is still reading and deleting them.
    /// </summary>
    private static readonly object LockObject = new object();
    
    /// <summary>
    /// This manager and the ones below are resolved once, when the type is first used, and are
    /// shared by every call.
    /// </summary>
    private static readonly IPerformanceCountersManager PerformanceCountersManager = DiContainer.GetInstance<IPerformanceCountersManager>();

    private static readonly IAzureScanningManager AzureScanningManager = DiContainer.GetInstance<IAzureScanningManager>();

    private static readonly IAzureAdManager AzureAdManager = DiContainer.GetInstance<IAzureAdManager>();

    private static readonly IIntuneManager IntuneManager = DiContainer.GetInstance<IIntuneManager>();

    private static readonly IIntuneV2Manager IntuneV2Manager = DiContainer.GetInstance<IIntuneV2Manager>();

    private static readonly IAwsManager AwsManager = DiContainer.GetInstance<IAwsManager>();

    private static readonly IChromeOsManager ChromeOsManager = DiContainer.GetInstance<IChromeOsManager>();

    private static readonly IAirWatchManager AirWatchManager = DiContainer.GetInstance<IAirWatchManager>();

    private static readonly IScanConfig ClsConfig = DiContainer.GetInstance<IScanConfig>();

    private static readonly ISccmScanningManager SccmScanningManager = DiContainer.GetInstance<ISccmScanningManager>();

    private static readonly IScanProgressManager Clsprog = DiContainer.GetInstance<IScanProgressManager>();

    public static readonly IIpWaitQueue IpWaitQueue = DiContainer.GetInstance<IIpWaitQueue>();

    public static readonly IDateTimeService dateTimeService = DiContainer.GetInstance<IDateTimeService>();

    public static readonly IAssetFactory assetFactory = DiContainer.GetInstance<IAssetFactory>();

    public static readonly IAssetManager assetManager = DiContainer.GetInstance<IAssetManager>();

    public static readonly IExchangeManager exchangeManager = DiContainer.GetInstance<IExchangeManager>();

    public static void ClearScanQueue()
    {
        // The flag is set before the lock is taken, so a batch that holds the lock sees it, breaks
        // out of its loop and frees the lock for the delete below.
        _queueIsCleared = true;

        lock (LockObject)
        {
            using (var conn = DB.Instance.NewDbConnection(74, "Interrupt", @"C:\TeamCity\buildAgent\work\b3ba9e5f7c4c8471\Service\RescanAsset.cs"))
            {
                // Uses the same server filter as the select in RescanAssets, so a clear removes
                // exactly the rows this server would process, including rows with a null or blank
                // server name.
                DB.Instance.ExecuteNonQuery(conn, "DELETE FROM tsysscanqueue WHERE servername=@servername OR coalesce(servername,'') = ''", DB.Instance.NewDBParameter("@servername", ServiceStart.ScanConfig.ThisServer));
            }
        }
    }
    public static void ResumeRescans()
    {
        // Only resets the flag; rows deleted by ClearScanQueue stay deleted and must be queued
        // again.
        _queueIsCleared = false;
    }

    public static void RescanAssets()
    {
        // Without a license the queue is left untouched, and its rows wait for a later call.
        if (!ServiceStart.ScanConfig.LicenseCache.HasLicense)
        {
            return;
        }

        if (_queueIsCleared)
            return;
        using (var da = DB.Instance.NewDbDataAdapter())
        using (var conn = DB.Instance.NewDbConnection(101, "RescanAssets", @"C:\TeamCity\buildAgent\work\b3ba9e5f7c4c8471\Service\RescanAsset.cs"))
        {
            try
            {
                // The table is filled, processed and saved while the lock is held, so the
                // deletions written back match the rows read in this batch.
                using (var scantable = new DataTable())
                lock (LockObject)
                {
                    da.SelectCommand = DB.Instance.NewDbCommand("SELECT * from tsysscanqueue where servername=@servername or coalesce(servername,'') = ''", conn);
                    DB.Instance.AddParameterWithValue(da.SelectCommand, "@servername", ServiceStart.ScanConfig.ThisServer);
                    scantable.Reset();
                    da.Fill(scantable);
                    // An empty queue returns at once; the finally block still disposes the select
                    // command and closes the connection.
                    if (scantable.Rows.Count <= 0)
                        return;
                    foreach (DataRow dr in scantable.Rows)
                    {
                        if (_queueIsCleared)
                            break;
                        // scantarget carries a different kind of value for each type code: an
                        // asset id, an IP range or host name, or a number for type 5.
                        var name = dr["scantarget"].ToString().Trim();

                        try
                        {
                            // Type codes handled here are 1 and 2 (asset rescan), 3 and 4 (IP
                            // range or host), 5 and 7; any other code is skipped, but its row is
                            // still deleted below.
                            switch (dr["type"].ToString())
                            {
                                case "1":
                                case "2":
                                    int id;
                                    // A target that is not an integer is silently skipped. Type 2
                                    // sets forceFullRescan, so "2" with target "42" rescans asset
                                    // 42 fully, while "1" with "42" does not.
                                    if (int.TryParse(name, out id))
                                        ScanAssetById(id, ScanMethod.Advanced, dr["type"].ToString() == "2", conn);
                                    break;

                                #region ' scan ip range

                                case "3":
                                case "4":
                                    // When the target parses as a range, every address in it is
                                    // queued with high priority. Type 3 keeps the ping step, and
                                    // type 4 sets dontping so hosts are queued without a ping.
                                    var ipRange = IPInterval.Parse(name);
                                    if (ipRange != null)
                                    {
                                        //If ip address is valid

                                        foreach (var ip in ipRange)
                                        {
                                            // Stops adding further addresses from a large range as
                                            // soon as a clear is requested.
                                            if (_queueIsCleared)
                                                break; // stop adding when queue is cleared.
                                            QueueIpScan(ip, ScanMethod.None, name, true, dr["type"].ToString() != "3", false);
                                        }
                                    }

                                    IPAddress[] hostAddresses = null;
                                    try
                                    {
                                        // The same target is also resolved as a host name, so an
                                        // entry that is a single IP can reach QueueIpScan twice.
                                        // The second call is dropped by the already-queued check
                                        // there.
                                        hostAddresses = Dns.GetHostAddresses(name);
                                    }
                                    catch {
                                        // intentionally ignored, the check for hostAddresses being 0/null checks if the results is valid.
                                    }

                                    if (hostAddresses != null && hostAddresses.Length > 0)
                                    {
                                        if (hostAddresses.Length == 1)
                                        {
                                            QueueIpScan(hostAddresses[0].ToString(), ScanMethod.None, name + " => " + hostAddresses[0], true, dr["type"].ToString() != "3", false);
                                        }
                                        else
                                        {
                                            //If it contains at least one valid IPv4 address externally routeable do not add 127.0.0.1
                                            var ipAddress =
                                                hostAddresses.FirstOrDefault(
                                                    e =>
                                                        (e.AddressFamily != System.Net.Sockets.AddressFamily.InterNetwork || e.GetAddressBytes()[0] != 127) &&
                                                        e.GetAddressBytes().Length == 4) ?? hostAddresses[0];
                                            QueueIpScan(ipAddress.ToString(), ScanMethod.None, name + " => " + ipAddress, true,
                                                dr["type"].ToString() != "3", false);
                                        }
                                    }

                                    #endregion

                                    break;

                                case "5":
                                    int portNum;
                                    // The target must parse as an integer; otherwise the row is
                                    // dropped without a call.
                                    if (int.TryParse(name, out portNum))
                                        WOL.WakeOnLan(portNum, conn, assetFactory);
                                    break;

                                case "7":
                                    //purge deployment queue
                                    rescanClearDeploymentQueue(conn);
                                    break;
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.Info(ex, "Could not rescan " + name);
                        }
                        // Each row is marked deleted even when handling it threw, so a failing
                        // entry is not retried. After the loop the marked rows are written back,
                        // including when the loop broke early because of a clear; unprocessed rows
                        // then stay in the table.
                        dr.Delete();
                    }

                    // once all rows are processed, update database 
                    DataTableSaver.UpdateTable(da, "rstQueue", scantable, conn, false);
                }
            }
            catch (Exception ex)
            {
                // Failures while reading or saving the table are logged and swallowed, so the
                // caller never sees them.
                Logger.Info(ex);
            }
            finally
            {
                // The select command is created inside the lock for each batch and disposed here,
                // so the adapter does not keep a command that points at the closed connection.
                if (da.SelectCommand != null)
                {
                    da.SelectCommand.Dispose();
                    da.SelectCommand = null;
                }
                DB.Instance.CloseConn(conn);
            }
        }
    }

    public static void QueueIpScan(string ipaddress, ScanMethod type, string extratext, bool prioritize, bool dontping, bool force)
    {
        // Fills in the defaults for the full overload: no Windows filtering, the pinged IP is
        // saved and the ping timeout is 4. The no-SSH flag and the SSH port come from the
        // configured scan ranges that contain the address. Those lookups parse the address, so a
        // value that is not an IP literal throws here.
        QueueIpScan(ipaddress, type, extratext, dontping, false, false, rescanHasSshEnabled(ipaddress), rescanPopulateSshPort(ipaddress), true, prioritize, 4, force);
    }

    public static void QueueIpScan(string ipaddress, ScanMethod type, string extratext, bool dontping, bool ignorewindows, bool ignoreknownwindows, bool noSsh,
        int sshPort, bool savePingedIp, bool prioritize, int pingTimeOut, bool force)
    {

        var IP = new IpAddressToScan()
        {
            IPToPing = ipaddress,
            PingTimeOut = pingTimeOut,
            IPIgnoreWindows = ignorewindows,
            IPIgnoreKnownWindows = ignoreknownwindows,
            Dontping = dontping,
            NoSsh = noSsh,
            SshPort = sshPort,
            SavePingedIP = savePingedIp,
            ScanMethod = type,
            ScanMethodDescription = extratext,
            ForceFullRescan = force
        };
        // The duplicate check and the enqueue happen under the wait queue's own lock, so two
        // callers cannot both add the same IP.
        lock (IpWaitQueue.LockObject)
        {
            // An IP that is already waiting or already being processed is ignored. The first
            // request wins, along with its priority, ping and force settings.
            if (IsAlreadyQueued(IpWaitQueue, IP) || Clsprog.IpProcessList.Contains(IP.IPToPing))
                return;

            //create it now so we'll be able to display it in the UI
            Clsprog.NewScan(IP.IPToPing, true, ScanProgressType.Ip, IP.IPToPing);
            // A progress entry is created before the enqueue so the scan shows up at once.
            // Prioritized requests get priority 0 and all others 1.
            IpWaitQueue.Enqueue(IP, prioritize ? 0 : 1);
        }
    }

    public static bool IsAlreadyQueued(IEnumerable<IpAddressToScan> queue, IpAddressToScan ip)
    {
        foreach (var itm in queue)
        {
            if (itm.IPToPing.Equals(ip.IPToPing, StringComparison.InvariantCultureIgnoreCase))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Loads the asset row, then routes the rescan by scan method, host type, asset type and
    /// scanner flags. Several of the background rescans below can start for the same asset before
    /// the last routing step also runs.
    /// </summary>
    public static void ScanAssetById(int asset_id, ScanMethod type, bool forceFullRescan, IDbConnection connection, int rebootAfterScan = 0,
        int shutdownTime = 15, PerformanceMetrics performanceMetrics = PerformanceMetrics.All)
    {
        var AssetToScan = assetFactory.Create();
        LoadAssetDetails(asset_id, AssetToScan, connection);
        AssetToScan.ScanMethod = type;
        AssetToScan.ScanMethodDescription = "AssetId: " + asset_id;
        AssetToScan.PerformanceMetrics = performanceMetrics;

        // An asset with method ScanAsset is handed only to the Exchange scan on a background task,
        // and nothing else runs for it.
        if (type == ScanMethod.ScanAsset)
        {
            Task.Factory.StartNew(() => exchangeManager.ScanAsset(AssetToScan, ClsConfig.CredentialManager, DB.Instance));
            return;
        }

        // For any method except Ssh, the matching cloud or inventory manager is started
        // fire-and-forget. Exceptions in these tasks are not observed here.
        if (type != ScanMethod.Ssh)
        {
            if (AssetToScan.HostType == HostType.AzureManagementPortal)
            {
                Task.Factory.StartNew(() => AzureScanningManager.RescanAsset(AssetToScan.AssetIdNumeric));
            }
            else if (AssetToScan.HostType == HostType.AzureAD)
            {
                Task.Factory.StartNew(() => AzureAdManager.RescanAsset(AssetToScan.AssetIdNumeric));
            }
            else if (AssetToScan.HostType == HostType.Intune)
            {
                // An Intune asset starts both the Intune and the IntuneV2 rescans.
                Task.Factory.StartNew(() => IntuneManager.RescanAsset(AssetToScan.AssetIdNumeric));
                Task.Factory.StartNew(() => IntuneV2Manager.RescanAsset(AssetToScan.AssetIdNumeric));
            }
            else if (AssetToScan.HostType == HostType.AirWatch)
            {
                Task.Factory.StartNew(() => AirWatchManager.RescanAsset(AssetToScan.AssetIdNumeric));
            }
            else if (AssetToScan.HostType == HostType.Aws)
            {
                Task.Factory.StartNew(() => AwsManager.Rescan(AssetToScan.AssetIdNumeric));
            }

            // The Chrome OS and SCCM checks are separate ifs, so they can start in addition to a
            // host-type rescan above.
            if (AssetToScan.AssetType == AssetTypes.SAIL_Chrome_OS_Device)
            {
                Task.Factory.StartNew(() => ChromeOsManager.RescanAsset(AssetToScan.AssetIdNumeric));
            }
            // ScannedBy is a flag set, so an asset scanned by SCCM and by other sources still
            // matches here.
            if ((AssetToScan.ScannedBy & ScannedBy.Sccm) == ScannedBy.Sccm)
            {
                Task.Factory.StartNew(() => SccmScanningManager.RescanAsset(AssetToScan.AssetIdNumeric));
            }
        }

        // An asset of unknown type is queued by name instead of by IP: its old IP is kept in
        // OldIpAddress and IpAddress is cleared. The reboot or shutdown options travel with the
        // queued asset.
        if (AssetToScan.AssetType == AssetTypes.Unknown)
        {
            AssetToScan.ForceFullRescan = forceFullRescan;
            AssetToScan.ScanMethod = type;
            AssetToScan.ScanMethodDescription = "AssetId: " + asset_id;
            AssetToScan.LoggedOn = dateTimeService.GetDatabaseDateTime();
            AssetToScan.OldIpAddress = AssetToScan.IpAddress;
            AssetToScan.IpAddress = string.Empty;
            AssetToScan.RebootShutdownAfterScan = rebootAfterScan;
            AssetToScan.ShutdownTime = shutdownTime;

            // Without a name there is nothing to queue by, so the request is dropped.
            if (!String.IsNullOrEmpty(AssetToScan.AssetName))
            {
                Clsprog.AddComputerToQueue(AssetToScan, true);
            }
        }
        else if (AssetToScan.AssetType == AssetTypes.Linux_Host && AssetToScan.ScanMethod == ScanMethod.Ssh)
        {
            // Excluded assets get no SSH scan, and nothing else is queued for them.
            if (ClsConfig.AssetIsExcluded(AssetToScan))
                return;

            // Replaces any credentials on the object with those configured for the asset's current
            // IP before the SSH scan.
            AssetToScan.Credentials.ClearAll();
            AssetToScan.Credentials.AddAll(ClsConfig.CredentialManager.GetAllCredentialsForIp(AssetToScan.IpAddress));
            ScanLinuxHost(AssetToScan, connection);
        }
        else
        {
            // This uses the IP loaded by LoadAssetDetails; the address actually queued is read
            // again from tblAssets below.
            if (String.IsNullOrEmpty(AssetToScan.IpAddress))
                //no point in rescanning if there is no IP address for the instance
                return;

            //get the ip address
            var di = string.Empty;
            try
            {
                using (var rdr = DB.Instance.ExecuteDataset(connection, "select IPAddress, IPNumeric from tblAssets where AssetID = @AssetID", DB.Instance.NewDBParameter("@AssetID", asset_id)))
                {
                    if (rdr.Rows.Count > 0)
                    {
                        di = rdr.Rows[0]["IPAddress"].ToString();
                    }
                }
            }
            catch (System.Exception ex)
            {
                // When the lookup fails, an empty address goes on to QueueIpScan.
                di = string.Empty;
                Logger.Info(AssetToScan, ex, "Error during scan asset id of rescan asset");
            }

            //Asset rescan will never ignore 'dead' ip adresses.
            QueueIpScan(di, type, "AssetId: " + asset_id, true, true, forceFullRescan);
        }
    }

    /// <summary>
    /// Runs a performance-counter scan over SSH. It connects once, then tries the SSH credentials
    /// in order until one logs in, and uses that session for the scan. Any error escaping the steps
    /// below is logged at debug level by the outer catch.
    /// </summary>
    private static void ScanLinuxHost(ScanningAsset assetToScan, IDbConnection connection)
    {
        try
        {
            var sshCredentials = assetToScan.Credentials.Get(CredentialFamily.Ssh);
            if (sshCredentials.IsNullOrEmpty())
            {
                Logger.LogSection(LogSection.Network_AssetScan, LogLevel.Debug, "No SSH credentials found to scan asset '" + assetToScan.AssetUnique +
                                                                                "' (AssetID " + assetToScan.AssetID + ")");
                return;
            }

            // A missing or non-positive port falls back to 22; for example 0 gives 22 and 2222
            // stays 2222.
            var portNumber = assetToScan.SshPort <= 0 ? 22 : assetToScan.SshPort;

            using (var session = new SshHelper().CreateNewSsh())
            {
                session.LogWriter = new RebexLogger(assetToScan, LogSection.Network_LinuxPerformanceServerSession);
                // Timeout is in milliseconds, so this allows 60 seconds per operation.
                session.Timeout = 60000;

                var logon = false;
                try
                {
                    if (!session.GetConnectionState().Connected)
                    {
                        session.Connect(assetToScan.IpAddress, portNumber);
                    }

                    // logon means only that a connection exists. Authentication happens per
                    // credential in the loop below.
                    logon = true;
                }
                catch (Exception noConnect)
                {
                    Logger.LogSection(LogSection.Network_AssetScan, LogLevel.Trace, "Could not connect via SSH to '" + assetToScan.AssetUnique + "': " + noConnect.Message);
                }

                // Record the ssh server version
                if (session.Session != null && !string.IsNullOrWhiteSpace(session.Session.ServerIdentification))
                {
                    // The server identification is recorded whenever the session has one, even if
                    // the connect call threw.
                    assetToScan.SSHServer = session.Session.ServerIdentification;
                }

                if (logon)
                {
                    var isLoggedOn = false;

                    foreach (var credential in sshCredentials)
                    {
                        try
                        {
                            // The password is converted once per credential. For key credentials
                            // it is passed as the key's passphrase.
                            var password = credential.Password.SecureStringToString();

                            switch (credential.Type)
                            {
                                case CredentialType.Ssh:
                                    if (credential.SshSubType == SshCredentialSubType.Password)
                                    {
                                        session.Login(credential.Username, password);
                                    }
                                    else if (credential.SshSubType == SshCredentialSubType.SshKey)
                                    {
                                        // The stored key text is turned into ASCII bytes and
                                        // loaded as a private key together with the passphrase.
                                        session.Login(credential.Username, new SshPrivateKey(Encoding.ASCII.GetBytes(credential.SSHKey.SecureStringToString()), password));
                                    }
                                    break;
                                case CredentialType.UnixPassword:
                                    session.Login(credential.Username, password);
                                    break;
                                case CredentialType.SshKeyfile:
                                    session.Login(
                                        credential.Username,
                                        new SshPrivateKey(Encoding.ASCII.GetBytes(credential.SSHKey.SecureStringToString()), password));
                                    break;
                                // Credential types not handled above are skipped without a login
                                // attempt.
                                default:
                                    continue;
                            }
                        }
                        catch (Exception)
                        {
                            // A failed login is logged at trace level, and the next credential is
                            // tried on the same session.
                            Logger.LogSection(LogSection.Network_AssetScan, LogLevel.Trace,
                                "Could not login via SSH to '" + assetToScan.AssetUnique + "' (AssetID " + assetToScan.AssetID +
                                ") using credentials for '" + credential.Username + "'");
                            continue;
                        }

                        // LoggedOn is set at the first successful login and is later written as
                        // both lastseen and LastPerformanceScan.
                        assetToScan.LoggedOn = dateTimeService.GetDatabaseDateTime();

                        isLoggedOn = true;

                        assetToScan.Sudo = credential.GetSudo(sshCredentials);
                        // Compression is switched on only after login, for the commands the data
                        // source runs.
                        session.Settings.SshParameters.Compression = true;

                        var dataSource = new SshDataSource(assetToScan.Sudo, session.UserName, session.ServerName, session);

                        try
                        {
                            using (var database = new DatabaseContext(connection))
                            {
                                // The last-scanned times are loaded before the counter scan, in a
                                // context on the same connection.
                                assetToScan.SectionLastScannedTimes = assetManager.GetLastScannedTimes(assetToScan.AssetIdNumeric, database);
                            }

                            var performanceMetrics = PerformanceCountersManager.Scan(dataSource, assetToScan.PerformanceMetrics);
                            // When no metrics come back, the last-scan time is still stamped. The
                            // loop then moves on to the next credential; the finally block
                            // disconnects first.
                            if (performanceMetrics.Metrics.IsNullOrEmpty())
                            {
                                UpdateLastPerformanceScan(assetToScan, connection);
                                Logger.LogSection(LogSection.Network_AssetScan, LogLevel.Debug, assetToScan, "Could not scan performance counters");
                                continue;
                            }

                            // The results are stamped with the asset id and the database time
                            // before saving.
                            performanceMetrics.AssetId = assetToScan.AssetIdNumeric;
                            performanceMetrics.ScanDateTime = dateTimeService.GetDatabaseDateTime();
                            // Save runs before the timestamp update, so a failed save skips the
                            // update and is logged by the catch below.
                            PerformanceCountersManager.Save(performanceMetrics);

                            UpdateLastPerformanceScan(assetToScan, connection);
                            Logger.LogSection(LogSection.Network_AssetScan, LogLevel.Debug, assetToScan, "Successfully scanned performance counters");
                        }
                        catch (Exception ex)
                        {
                            Logger.LogSection(LogSection.Network_AssetScan, LogLevel.Error, assetToScan, "Error executing performance counters scan");
                            Logger.Info(assetToScan, ex, "Error during linux performance scan of rescan asset");
                        }
                        finally
                        {
                            // The session is disconnected after every scan attempt, whether it
                            // succeeded, returned no metrics or threw.
                            session.Disconnect();
                        }

                        // After a successful login, the remaining credentials are not tried, even
                        // if the scan itself failed.
                        break;
                    }

                    // Reached when every credential failed or was skipped; it only logs.
                    if (logon && !isLoggedOn)
                    {
                        Logger.LogSection(LogSection.Network_AssetScan, LogLevel.Debug, "No valid SSH credentials found to scan asset '" + assetToScan.AssetUnique +
                                                                                        "' (AssetID " + assetToScan.AssetID + ", IP " + assetToScan.IpAddress + ")");
                    }
                }
            }
        }
        catch (Exception e)
        {
            Logger.LogSection(LogSection.Network_AssetScan, LogLevel.Debug, assetToScan, e, "Unable to perform performance scanning");
        }
    }

    /// <summary>
    /// Fills the given asset from its tblAssets row and returns the same object. If there is no row
    /// or the read fails, the object comes back with only the fields set so far.
    /// </summary>
    public static IScanningAsset LoadAssetDetails(int asset_id, IScanningAsset AssetToScan, IDbConnection connection)
    {
        try
        {
            using (var assetDataTable = DB.Instance.ExecuteDataset(connection,
                "select AssetUnique,Assetname,assettype,ipaddress,domain,fqdn,mac,HostTypeId,ScannedBy from tblAssets where AssetID = @AssetID",
                DB.Instance.NewDBParameter("@AssetID", asset_id)))
            {
                // An unknown asset id leaves the object unchanged, including its AssetID.
                if (assetDataTable.Rows.Count <= 0)
                    return AssetToScan;
                AssetToScan.AssetID = asset_id.ToString(CultureInfo.InvariantCulture);
                AssetToScan.AssetUnique = assetDataTable.Rows[0]["AssetUnique"].ToString();
                AssetToScan.Domain = assetDataTable.Rows[0]["Domain"].ToString();
                AssetToScan.AssetName = assetDataTable.Rows[0]["AssetName"].ToString();
                AssetToScan.FQDN = assetDataTable.Rows[0]["fqdn"].ToString();
                AssetToScan.IpAddress = assetDataTable.Rows[0]["ipaddress"].ToString();
                // A non-empty MAC address is placed at the front of the MAC list.
                if (!String.IsNullOrEmpty(assetDataTable.Rows[0]["mac"].ToString()))
                    AssetToScan.MacAddresses.AddFirst(assetDataTable.Rows[0]["mac"].ToString());

                // AssetType is unboxed directly, so a null or non-int column throws. The catch
                // below then leaves the fields set before it in place.
                AssetToScan.AssetType = (AssetTypes)(int)assetDataTable.Rows[0]["AssetType"];
                // HostType and ScannedBy go through FixDbNullInt rather than a direct unbox before
                // the enum cast.
                AssetToScan.HostType = (HostType)assetDataTable.Rows[0]["HostTypeId"].FixDbNullInt();
                AssetToScan.ScannedBy = (ScannedBy)assetDataTable.Rows[0]["ScannedBy"].FixDbNullInt();
            }
        }
        catch (Exception ex)
        {
            Logger.Info(AssetToScan, ex, "Error during set asset details from asset");
        }
        return AssetToScan;
    }

    private static bool rescanHasSshEnabled(string ip)
    {
        var ranges = ServiceStart.ScanConfig.TsysIpScanRanges.GetData();
        var ipaddr = IPAddress.Parse(ip);
        // Returns true when any configured scan range that contains the address has NoSsh set. The
        // result is passed as noSsh.
        return ranges.Any(e => e.NoSsh && e.InRange(ipaddr));
    }

    private static int rescanPopulateSshPort(string ip)
    {
        var ranges = ServiceStart.ScanConfig.TsysIpScanRanges.GetData();
        var ipaddr = IPAddress.Parse(ip);
        // Takes the first range that contains the address and has a port other than 0 or 22. For
        // example, ranges with ports 22 and 2222 that both contain the IP give 2222; with no such
        // range the result is 22.
        var sr = ranges.FirstOrDefault(e => e.SshPort > 0 && e.SshPort != 22 && e.InRange(ipaddr));
        return sr != null ? sr.SshPort : 22;
    }

    /// <summary>
    /// Triggered by queue type 7. It deletes hidden scheduled jobs from the table, then clears the
    /// deployment queue and the deployment tasks, in that order.
    /// </summary>
    private static void rescanClearDeploymentQueue(IDbConnection connection)
    {
        //delete non-visible jobs
        DB.Instance.ExecuteNonQuery(connection, "delete from TsysPackageSchedule where visible = @visible", DB.Instance.NewDBParameter("@visible", 0));

        // The stored rows are deleted before the queue held by the scan configuration is cleared.
        DeploymentConfig.ClearDeploymentQueue(ServiceStart.ScanConfig);

        DeploymentCleanup.ClearDeploymentTasks(connection, DB.Instance, ClsConfig, dateTimeService, assetFactory);

        Logger.DBG("Deployment Queue cleared");
    }

    #region Linux Host Performance

    /// <summary>
    /// Writes the same LoggedOn time to both lastseen and LastPerformanceScan for the asset.
    /// </summary>
    private static void UpdateLastPerformanceScan(IScanningAsset assetToScan, IDbConnection connection)
    {
        using (var cmd = DB.Instance.NewDbCommand(
            "update tblAssets set lastseen=@lastseen, LastPerformanceScan=@LastPerformanceScan where AssetID=@AssetID", connection))
        {
            DB.Instance.AddParameterWithValue(cmd, "@lastseen", assetToScan.LoggedOn);
            DB.Instance.AddParameterWithValue(cmd, "@LastPerformanceScan", assetToScan.LoggedOn);

            DB.Instance.AddParameterWithValue(cmd, "@AssetID", assetToScan.AssetIdNumeric);
            try
            {
                // The connection is opened here before executing, since the command runs directly
                // rather than through an adapter.
                DB.Instance.OpenConn(connection);
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                // A failed write is logged at debug level and not rethrown, so the SSH scan goes
                // on.
                Logger.DBG(ex, "Error writing last seen during rescan asset");
            }
        }
    }

    #endregion
}
