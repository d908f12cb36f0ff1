/*
 * Periodically enumerates the computers that Windows network browsing reports for each configured
 * workgroup and hands each one to a scanner. Entries that look like Windows NT systems of major
 * version 5 or later, without port 22 open, are queued by name as Windows computers. Every other
 * entry is resolved to an IP and queued for an IP scan. A workgroup is processed only when flagged
 * ScanNow, never scanned, or last scanned over 15 minutes ago. After enumeration, its LastScanned,
 * ScanNow and ErrorText columns are written back, along with a global tsysupdate timestamp.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Threading;

using PrineMex.Domain;
using PrineMex.Domain.Enums;
using PrineMex.Domain.Scanning;
using PrineMex.Utilities;
using PrineMex.Utilities.Data;
using PrineMex.Utilities.Threading;
using PrineMex.Utilities.Strings;
using PrineMex.Utilities.BaseClasses;
using PrineMex.Utilities.IpAddresses;
using PrineMex.Utilities.IpScanning;
using PrineMex.Logging;
using PrineMex.DL.Infrastructure;
using PrineMex.BL;
using PrineMex.IBL.Helper;
using Ralvorix.Scanning;
using System.Data;

using PrineMex.Helper;
using PrineMex.Interfaces;
using PrineMex.Win32;

using ScannedBy = PrineMex.Domain.Enums.ScannedBy;

internal sealed class WorkgroupScanner : IWorkgroupScanning
{
    private readonly IFirstRunHelper firstRunHelper;
    private readonly IScanConfig scanConfig;
    private readonly IDB db;
    private readonly IScanProgressManager scanProgressManager;
    private readonly IDateTimeService dateTimeService;
    private readonly IAssetFactory assetFactory;

    /// <summary>
    /// Every dependency is required. A null argument throws ArgumentNullException naming that
    /// parameter.
    /// </summary>
    public WorkgroupScanner(IScanConfig scanConfig, IDB db, IScanProgressManager scanProgressManager, IDateTimeService dateTimeService, IAssetFactory assetFactory, IFirstRunHelper firstRunHelper)
    {
        this.firstRunHelper = firstRunHelper ?? throw new ArgumentNullException("firstRunHelper");
        this.scanConfig = scanConfig ?? throw new ArgumentNullException("scanConfig");
        this.db = db ?? throw new ArgumentNullException("db");
        this.scanProgressManager = scanProgressManager ?? throw new ArgumentNullException("scanProgressManager");
        this.dateTimeService = dateTimeService ?? throw new ArgumentNullException("dateTimeService");
        this.assetFactory = assetFactory ?? throw new ArgumentNullException("assetFactory");
    }

    /// <summary>
    /// Being async void, callers cannot await completion. Nothing runs until the first-run helper's
    /// task completes.
    /// </summary>
    public async void WorkgroupScan()
    {
        Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;

        ThreadExceptionHandler myThreadExceptionHandler = new ThreadExceptionHandler();

        ScanningAsset asset = null;
        // This dictionary is local to one call. Its 20-hour duplicate checks therefore only span
        // workgroups enumerated in the same run.
        Dictionary<string, DateTime> scannedIps = new Dictionary<string, DateTime>();

        await firstRunHelper.WaitForFirstRun();

        try
        {
            // Without a license the method returns before any enumeration or database update.
            if (!scanConfig.LicenseCache.HasLicense)
                return;

            DateTime currentDateTime = dateTimeService.GetDatabaseDateTime();
            // This is the 15-minute cutoff. With the database clock at 10:00, a row last scanned
            // at 9:50 is skipped, while one scanned at 9:40 is processed.
            DateTime dt = currentDateTime.AddMinutes(-15);

            foreach (PrineMex.BL.DatabaseCache.TsysAsWorkgroupsCachedRow row in scanConfig.TsysAsWorkgroups.GetData())
            {
                if (!row.ScanNow && row.LastScanned.HasValue && row.LastScanned.Value >= dt)
                    continue;

                Logger.LogSection(LogSection.WindowsNetworkScan, LogLevel.Verbose, "Scanning workgroup '" + row.Id + "', last scan: " + row.LastScanned + ", scan now: " + row.ScanNow);

                // This timestamp is taken before enumeration and is later stored as LastScanned,
                // so the recorded time is the start of this workgroup's scan.
                DateTime addMin = dateTimeService.GetDatabaseDateTime();

                // Get computers in workgroup

                List<PrineMex.Win32.Winapi.SERVER_INFO_101> computersInWorkgroup = GetWorkgroupComputers(row.Id, scanConfig, out string err);

                Logger.LogSection(LogSection.WindowsNetworkScan, LogLevel.Verbose, "Found " + computersInWorkgroup.Count + " computers in workgroup '" + row.Id + "', " + ((!string.IsNullOrWhiteSpace(err) ? "error: " + err : "no error")));

                // Add computers to scan queue

                foreach (Winapi.SERVER_INFO_101 computer in computersInWorkgroup)
                {
                    Logger.LogSection(LogSection.WindowsNetworkScan, LogLevel.Verbose, "Processing computer " + computer.Name + ", platform: " + computer.Platform_ID + ", version: " + computer.Version_Major + "." + computer.Version_Minor);

                    // The name sshDevice is true for the Windows path. It stays true only for
                    // platform 500 entries that pass the version checks below and have no open
                    // port 22.
                    bool sshDevice = (computer.Platform_ID == 500);

                    if (sshDevice)
                    {
                        //Determine windows version based on netbios status
                        if (computer.Version_Major == 0)
                        {
                            // The name is cut to 15 characters before the NetBIOS status query.
                            MacAddressHelper.GetNetworkStatus(MyStrings.Left(computer.Name, 15), out var version, out var release);
                            Logger.LogSection(LogSection.WindowsNetworkScan, LogLevel.Verbose, "Netbios info for " + computer.Name + ", version: " + version + "." + release);

                            // The || has lower precedence than the &&, so an unparsable version
                            // drops the entry. Otherwise only a version from 1 to 4 drops it. For
                            // example, "4" and "" drop the entry, while "0" and "6" keep it.
                            if (!int.TryParse(version, out int iVersion) || iVersion != 0 && iVersion < 5)
                            {
                                sshDevice = false;
                            }
                        }
                        else if (computer.Version_Major < 5)
                        {
                            sshDevice = false;
                        }

                    }

                    asset = assetFactory.Create();
                    asset.ScannedBy = ScannedBy.Workgroup;

                    if (sshDevice)
                    {
                        // Port 22 is probed only for entries still on the Windows path. An open
                        // port moves the entry to the IP path below.
                        asset.PortScanner = new PortScanner(computer.Name, 2);

                        if (asset.PortScanner.CheckOpenPortTcp(22))
                        {
                            Logger.LogSection(LogSection.WindowsNetworkScan, LogLevel.Verbose, "SSH detected for " + computer.Name);
                            sshDevice = false;
                        }
                    }

                    if (sshDevice)
                    {
                        asset.AssetName = MyStrings.Left(computer.Name, 15); // only show 15 chars
                        asset.Domain = row.Id;
                        // The unique key combines workgroup, truncated name and site id, e.g.
                        // "WORKGROUP\PC01\" plus the site id. Its lowercase form is the dedup key.
                        asset.AssetUnique = asset.Domain + "\\" + asset.AssetName + "\\" + scanConfig.SiteId;
                        asset.LoggedOn = dateTimeService.GetDatabaseDateTime();
                        asset.ScanMethod = ScanMethod.Workgroup;
                        asset.ScanMethodDescription = asset.Domain;

                        // The name is checked after the asset fields are filled. A blank name
                        // skips the entry, and the created asset is not queued.
                        if (string.IsNullOrWhiteSpace(asset.AssetName))
                        {
                            Logger.LogSection(LogSection.WindowsNetworkScan, LogLevel.Verbose, "Skipping computer without name: " + computer.Name);
                            continue;
                        }

                        string key = asset.AssetUnique.ToLowerInvariant();

                        // Within one run a repeated key is always less than 20 hours old, so a
                        // duplicate name in a later workgroup is skipped.
                        if (scannedIps.ContainsKey(key) && Convert.ToDateTime(scannedIps[key]) > dateTimeService.GetDatabaseDateTime().AddHours(-20))
                        {
                            Logger.LogSection(LogSection.WindowsNetworkScan, LogLevel.Verbose, "Skipping computer, scanned recently: " + computer.Name);
                            continue;
                        }
                        else
                        {
                            Logger.LogSection(LogSection.WindowsNetworkScan, LogLevel.Verbose, "Adding computer to scan queue: " + computer.Name);
                        }

                        // The time is recorded before queueing, so a repeat of the same key later
                        // in this run is caught by the check above.
                        scannedIps[key] = dateTimeService.GetDatabaseDateTime();
                        scanProgressManager.AddComputerToQueue(asset, false);
                    }
                    else
                    {
                        // Non-Windows entries are keyed by resolved IP, not by name. Two names
                        // resolving to one address are queued only once per run.
                        string ip = IpTools.GetIpAddress(computer.Name);

                        if (!string.IsNullOrWhiteSpace(ip))
                        {
                            string key = ip;

                            if (scannedIps.ContainsKey(key) && Convert.ToDateTime(scannedIps[key]) > dateTimeService.GetDatabaseDateTime().AddHours(-20))
                            {
                                Logger.LogSection(LogSection.WindowsNetworkScan, LogLevel.Verbose, "Skipping device, scanned recently: " + computer.Name + ", " + ip);
                                continue;
                            }
                            else
                            {
                                Logger.LogSection(LogSection.WindowsNetworkScan, LogLevel.Verbose, "Adding SSH device to scan queue: " + computer.Name + ", " + ip);
                            }

                            scannedIps[key] = dateTimeService.GetDatabaseDateTime();
                            RescanQueue.QueueIpScan(ip, ScanMethod.Workgroup, computer.Name + " => " + ip, false, true, false);
                        }
                        else
                        {
                            Logger.LogSection(LogSection.WindowsNetworkScan, LogLevel.Verbose, "Skipping unknown device, could not resolve IP: " + computer.Name);
                        }

                    }
                }

                Logger.LogSection(LogSection.WindowsNetworkScan, LogLevel.Verbose, "Done scanning workgroup '" + row.Id + "'");

                // The error text is cut to 250 characters before being stored in ErrorText.
                err = MyStrings.Left(err, 250);

                // Clearing ScanNow here returns the row to the 15-minute rule on later runs. The
                // update is keyed by this server and workgroup.
                db.ExecuteNonQuery("UPDATE tsysASWorkgroups SET LastScanned=@LastScanned, ScanNow=0, ErrorText=@ErrorText WHERE ServerName=@ServerName AND Workgroup=@workgroup", new IDbDataParameter[]
                {
                            db.NewDBParameter("@ServerName",scanConfig.ThisServer),
                            db.NewDBParameter("@workgroup", row.Id),
                            db.NewDBParameter("@LastScanned",addMin),
                            db.NewDBParameter("@ErrorText",err)
                });

                // This update runs once for each workgroup processed, not once per call.
                db.ExecuteNonQuery("UPDATE tsysupdate SET AsWorkgroups=" + scanConfig.SqlRepository.GetCurrentDateSql);

            }
        }
        catch (Exception ex)
        {
            // Any exception ends the whole run. Remaining workgroups are not processed and their
            // rows are not updated.
            Logger.Info(ex.Message + "\r\n" + ex.StackTrace);
        }
    }

    /// <summary>
    /// Calls NetServerEnum at info level 101 with the workgroup as the domain filter and -1 as the
    /// preferred length. The returned entries are copied into a managed list. On failure, err
    /// carries a message and the list may be empty.
    /// </summary>
    private static List<PrineMex.Win32.Winapi.SERVER_INFO_101> GetWorkgroupComputers(string terminalServerName, IScanConfig scanConfig, out string err)
    {
        err = string.Empty;
        int rdTotalEntries = 0;
        PrineMex.Win32.Winapi.SERVER_INFO_101 compSERVERINFO101;

        int er = 0;
        var computers = new List<PrineMex.Win32.Winapi.SERVER_INFO_101>();

        try
        {
            // The do/while(false) body runs exactly once.
            do
            {
                IntPtr srvInfo;
                int enumNetapi = Convert.ToInt32(Winapi.NetServerEnum(null, 101, out srvInfo, -1, ref rdTotalEntries, ref er, PrineMex.Win32.Winapi.SV_101_TYPES.SV_TYPE_SERVER, terminalServerName, IntPtr.Zero));

                // ERROR_MORE_DATA signals more data is available; entries already returned are still read.
                if (Winapi.ERROR_SUCCESS == enumNetapi || enumNetapi == Winapi.ERROR_MORE_DATA || rdTotalEntries > 0)
                {
                    var tmp = srvInfo;

                    // Each SERVER_INFO_101 is copied out by PtrToStructure, and the pointer then
                    // advances by the structure's size. The list therefore no longer refers to the
                    // native buffer.
                    for (var i = 0; i < rdTotalEntries; i++)
                    {
                        compSERVERINFO101 = (PrineMex.Win32.Winapi.SERVER_INFO_101)Marshal.PtrToStructure(tmp, typeof(PrineMex.Win32.Winapi.SERVER_INFO_101));
                        tmp = tmp + Marshal.SizeOf(compSERVERINFO101);
                        computers.Add(compSERVERINFO101);
                    }
                }
                else
                {
                    // The Win32 error code is turned into its system message text.
                    var e = new System.ComponentModel.Win32Exception(enumNetapi);
                    err = e.Message;

                    // For status 2184, the message is replaced with the state of the Browser
                    // service.
                    if (enumNetapi == 2184)
                    {
                        err = GetBrowserServiceInfo();
                    }

                    // Failures are also written to the database error log, prefixed with the
                    // workgroup name.
                    DbLogging.LogToDB(ScanningErrorType.ASWorkgroup, terminalServerName + " " + err, scanConfig.ThisServer);
                }

                // The native buffer is freed after copying, on both the success and the failure
                // path.
                PrineMex.Win32.Winapi.NetApiBufferFree(srvInfo);
            }
            while (false);
        }
        catch (Exception e)
        {
            // An exception returns whatever entries were collected so far, with the exception
            // message as err.
            Logger.Info(e, "Error during get workgroup computers");
            err = e.Message;
        }

        return computers;
    }

    /// <summary>
    /// Finds the Browser service by name, ignoring case. It reports either that the service is
    /// absent or its current status.
    /// </summary>
    private static string GetBrowserServiceInfo()
    {
        var service = ServiceController.GetServices().FirstOrDefault(s => s.ServiceName.Equals("Browser", StringComparison.InvariantCultureIgnoreCase));

        if (service == null)
            return "The service 'Browser' was not found.";

        return "The service 'Browser' has not started yet (current status: " + service.Status + ").";

    }
}
