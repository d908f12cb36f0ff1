/*
 * Turns deployment schedule rows into queued package runs and starts a worker thread for each
 * target asset. ProcessDeploymentSchedules reads the schedules due for this server and sorts each
 * package into the run-now, after-scan or timed list held on the shared IScanConfig.
 * CheckPackageSchedule moves packages from the after-scan and timed lists toward
 * DeploymentRunNowList when a scanned asset is dequeued or a schedule comes due.
 * StartRunNowDeployments drains that list onto background threads running PackageScheduleWorker,
 * within the thread budget in scanConfig. GetAssetIds resolves the target asset IDs for a report,
 * group or selection link, and the first two entry points both use it.
 */
using Ralvorix.Scanning;
using PrineMex.BL;
using PrineMex.BL.Deployment;
using PrineMex.DL.Repositories;
using PrineMex.DL.Toolkit;
using PrineMex.Domain.Deployment;
using PrineMex.Domain.Scanning;
using PrineMex.IBL;
using PrineMex.Logging;
using PrineMex.Utilities;
using PrineMex.Utilities.BaseClasses;
using PrineMex.Utilities.Data;
using PrineMex.Utilities.IpAddresses;
using PrineMex.Utilities.License.Permissions;
using PrineMex.Utilities.Strings;
using PrineMex.Utilities.Threading;
using PrineMex;
using PrineMex.Interfaces;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Management;
using System.Security;
using System.Security.Principal;
using System.Threading;

/// <summary>
/// Has only static members. All state lives in the two static fields below and in the lists and
/// counters of the IScanConfig passed to each call, so every method works on shared, caller-owned
/// collections.
/// </summary>
internal sealed class PackageScheduler
{
    /// <summary>
    /// Resolved once from DiContainer in the static constructor. PackageScheduleWorker uses it for
    /// the WMI access check and for refreshing the asset's IP address.
    /// </summary>
    private static readonly IComputerScanning DeploymentWmiQueryFactory;

    /// <summary>
    /// Supplies the DataTable of schedule rows that ProcessDeploymentSchedules walks for this
    /// server.
    /// </summary>
    private static readonly ISystemPackageScheduleManager
        PackageScheduleService;

    /// <summary>
    /// Runs once, before the first use of the class. If resolving the scanning service or building
    /// the repository throws here, the type fails to initialise and every later call to any member
    /// throws a TypeInitializationException.
    /// </summary>
    static PackageScheduler()
    {
        DeploymentWmiQueryFactory = DiContainer.GetInstance<IComputerScanning>();

        // Each call to the static constructor builds its own repository over a new
        // DbContextFactory, and the manager keeps it for the life of the process.
        var systemPackageScheduleRepository = new SystemPackageScheduleRepository(new DbContextFactory());
        PackageScheduleService = new SystemPackageScheduleManager(systemPackageScheduleRepository);

    }
    #region Queue Functions

    /// <summary>
    /// Reads the due schedule rows for this server, normalises missing values, builds one
    /// DeploymentPackage per row and routes it. RunNow packages are expanded per asset straight
    /// into DeploymentRunNowList. After-scan packages go to DeploymentAfterScanList, and all others
    /// go to DeploymentScheduleList for CheckPackageSchedule. The caller owns db; it is opened here
    /// but never closed or disposed. Any exception is logged and swallowed, so rows after a failing
    /// row are skipped until the next call.
    /// </summary>
    public static void ProcessDeploymentSchedules(System.Data.IDbConnection db, IDB myDb, IScanConfig scanConfig,
        IDateTimeService dateTimeService, IAssetFactory assetFactory)
    {
        try
        {
            // The connection must be open before the loop because UpdatePackageExecution writes
            // through db for RunNow packages.
            myDb.OpenConn(db);

            // The using block disposes the DataTable even when the try block ends early with an
            // exception.
            using (DataTable packageScheduleDataTable = PackageScheduleService.GetDeploymentSchedulesToHandle(scanConfig.ThisServer))
            {
                foreach (DataRow packageScheduleDataRow in packageScheduleDataTable.Rows)
                {
                    // A DBNull column gives an empty string from ToString, so NULL and empty both
                    // count as missing. -1 matches none of the 0, 1 or 2 branches in GetAssetIds,
                    // so such a package resolves to empty ID tables.
                    if (string.IsNullOrEmpty(packageScheduleDataRow["LinkType"].ToString()))
                        packageScheduleDataRow["LinkType"] = -1;
                    // A missing Visible flag defaults to true, which makes the deployment log
                    // entries for this package visible unless the row says otherwise.
                    if (string.IsNullOrEmpty(packageScheduleDataRow["Visible"].ToString()))
                        packageScheduleDataRow["Visible"] = true;
                    // Clamps RetryTime before it reaches the package. For example, a stored 500
                    // becomes 168, and 0 or a negative value passes through unchanged.
                    if (Utils.FixDbNullInt(packageScheduleDataRow["RetryTime"]) > 168)
                        packageScheduleDataRow["RetryTime"] = 168; //7 days
                    // Only scheduled packages get this Executor. A package with no schedule name
                    // is labelled "After Scanning", and a RunNow row keeps the Executor value
                    // stored in the row.
                    if (!Utils.FixDbNull<bool>(packageScheduleDataRow["RunNow"]))
                        packageScheduleDataRow["Executor"] =
                            string.IsNullOrEmpty(packageScheduleDataRow["ScheduleName"].ToString())
                                ? "After Scanning"
                                : packageScheduleDataRow["ScheduleName"];
                    // The constructor is positional, so every argument must stay in the exact
                    // order of its signature. Slots with no column behind them are filled with
                    // empty strings, zero, DateTime.MinValue, a fresh asset from assetFactory or
                    // an empty dictionary, and one slot gets the current database time. Adding or
                    // moving a field means checking every position here.
                    DeploymentPackage deploymentPackage = new DeploymentPackage
                    (
                        Utils.FixDbNullInt(packageScheduleDataRow["PackageScheduleID"]),
                        Utils.FixDbNullInt(packageScheduleDataRow["LinkType"]),
                        Utils.FixDbNullInt(packageScheduleDataRow["ScheduleID"]),
                        Utils.FixDbNullDateTime(packageScheduleDataRow["LastRun"]),
                        Utils.FixDbNullInt(packageScheduleDataRow["PackageID"]),
                        Utils.FixDbNull<string>(packageScheduleDataRow["Reportquery"]),
                        Utils.FixDbNullInt(packageScheduleDataRow["AssetGroupID"]),
                        Utils.FixDbNullDateTime(packageScheduleDataRow["StartTime"]).Ticks,
                        Utils.FixDbNull<byte>(packageScheduleDataRow["WeekDays"]),
                        Utils.FixDbNullInt(packageScheduleDataRow["MonthDays"]),
                        Utils.FixDbNull<long>(packageScheduleDataRow["Interval"]),
                        Utils.FixDbNullInt(packageScheduleDataRow["Timeout"]),
                        Utils.FixDbNull<bool>(packageScheduleDataRow["Rescan"]),
                        Utils.FixDbNull<bool>(packageScheduleDataRow["RunNow"]),
                        Utils.FixDbNull<bool>(packageScheduleDataRow["Dynamic"]),
                        Utils.FixDbNull<bool>(packageScheduleDataRow["Visible"]),
                        Utils.FixDbNull<string>(packageScheduleDataRow["PackageName"]),
                        Utils.FixDbNull<string>(packageScheduleDataRow["ScheduleName"]),
                        Utils.FixDbNull<string>(""),
                        Utils.FixDbNull<string>(packageScheduleDataRow["Executor"]),
                        Utils.FixDbNullInt(packageScheduleDataRow["ShutdownOption"]),
                        Utils.FixDbNullInt(packageScheduleDataRow["ShutdownTime"]),
                        Utils.FixDbNull<string>(""),
                        Utils.FixDbNull<bool>(packageScheduleDataRow["WOL"]),
                        Utils.FixDbNullInt(packageScheduleDataRow["WOLTime"]),
                        Utils.FixDbNullDateTime(DateTime.MinValue),
                        Utils.FixDbNull<bool>(false),
                        Utils.FixDbNull<string>(packageScheduleDataRow["ReportParams"]),
                        Utils.FixDbNull<string>(packageScheduleDataRow["Filters"]),
                        Utils.FixDbNull<bool>(packageScheduleDataRow["DeployAfterScan"]),
                        Utils.FixDbNullInt(packageScheduleDataRow["RetryTime"]),
                        Utils.FixDbNullDateTime(dateTimeService.GetDatabaseDateTime()),
                        Utils.FixDbNullDateTime(DateTime.MinValue),
                        Utils.FixDbNull<ExecutionMode>(packageScheduleDataRow["RunMode"]),
                        Utils.FixDbNullInt(0),
                        Utils.FixDbNullInt(0),
                        Utils.FixDbNull<ScanningAsset>(assetFactory.Create()),
                        Utils.FixDbNull<string>(""),
                        Utils.FixDbNull<string>(""),
                        Utils.FixDbNull<string>(""),
                        Utils.FixDbNull<string>(""),
                        Utils.FixDbNull<SecureString>(MyStrings.StringToSecureString("")),
                        Utils.FixDbNull<string>(""),
                        Utils.FixDbNull<string>(""),
                        Utils.FixDbNullInt(0),
                        Utils.FixDbNull<string>(""),
                        Utils.FixDbNull<string>(""),
                        Utils.FixDbNull<string>(""),
                        Utils.FixDbNull<string>(""),
                        Utils.FixDbNull<bool>(packageScheduleDataRow["HasChanged"]),
                        Utils.FixDbNullInt(0),
                        Utils.FixDbNullInt(0),
                        new Dictionary<int, string>()
                    );
                    // A RunNow package is handled at once rather than waiting for a schedule tick.
                    if (deploymentPackage.RunNow)
                    {
                        // LastRun is set and written through UpdatePackageExecution before the
                        // assets are resolved, so the run is recorded even when no asset
                        // qualifies.
                        deploymentPackage.LastRun = dateTimeService.GetDatabaseDateTime();
                        DeploymentConfig.UpdatePackageExecution(db, deploymentPackage, 0, myDb, scanConfig,
                            dateTimeService);
                        // With assetIdCheck false, GetAssetIds returns every matching asset on
                        // this server in Ids and, when other scan servers exist, their matches in
                        // OtherIds.
                        DeploymentGetId deploymentGetId = GetAssetIds(deploymentPackage, false, myDb, scanConfig);
                        if (deploymentGetId.Ids.Rows.Count > 0)
                        {
                            Logger.LogSection(LogSection.Deployment, LogLevel.Verbose, "Type: Run Now");
                            foreach (DataRow row in deploymentGetId.Ids.Rows)
                            {
                                // The counts are the same on every pass. They are set inside the
                                // loop so each copy made below carries them.
                                deploymentPackage.AssetCount = deploymentGetId.Ids.Rows.Count;
                                deploymentPackage.OtherAssetCount = deploymentGetId.OtherIds.Rows.Count;
                                deploymentPackage.AssetID = Convert.ToInt32(row["AssetID"]);
                                // A copy is queued because deploymentPackage is reused: its
                                // AssetID is overwritten on the next pass, and queuing the same
                                // object would leave every entry pointing at the last asset.
                                DeploymentPackage package = new DeploymentPackage(deploymentPackage);
                                DeploymentConfig.CheckList(scanConfig.DeploymentRunNowList, package, scanConfig);
                            }
                        }
                        else
                        {
                            // No local assets. If other servers have matches, or the group is
                            // dynamic, the deployment is just ended. Otherwise a report without an
                            // AssetID column is logged through NoAssetId and an empty result
                            // through NoAssets, and both paths then end the deployment.
                            if (deploymentGetId.OtherIds.Rows.Count > 0 || deploymentPackage.IsDynamic)
                                DeploymentConfig.EndDeployment(deploymentPackage, myDb, scanConfig, dateTimeService);
                            else if (!deploymentGetId.HasAssetIdColumn)
                            {
                                DeploymentConfig.NoAssetId(deploymentPackage, myDb, scanConfig);
                                DeploymentConfig.EndDeployment(deploymentPackage, myDb, scanConfig, dateTimeService);
                            }
                            else
                            {
                                DeploymentConfig.NoAssets(deploymentPackage, myDb, scanConfig);
                                DeploymentConfig.EndDeployment(deploymentPackage, myDb, scanConfig, dateTimeService);
                            }
                        }
                    }
                    else if (deploymentPackage.DeployAfterScan)
                    {
                        // Contains relies on the equality that DeploymentPackage defines. A
                        // package already waiting for a scan, or already being processed, is not
                        // added a second time; the duplicate is only logged.
                        if (!scanConfig.DeploymentAfterScanList.Contains(deploymentPackage) &&
                            !scanConfig.PackageProcessList.Contains(deploymentPackage))
                            scanConfig.DeploymentAfterScanList.Add(deploymentPackage);
                        else
                            Logger.LogSection(LogSection.Deployment, LogLevel.Verbose,
                                "Package was already contained in the 'Deployment After Scan' or 'Package Process' List");
                    }
                    else
                    {
                        // Same duplicate guard as the after-scan case, applied to the timed
                        // schedule list that CheckPackageSchedule walks.
                        if (!scanConfig.DeploymentScheduleList.Contains(deploymentPackage) &&
                            !scanConfig.PackageProcessList.Contains(deploymentPackage))
                            scanConfig.DeploymentScheduleList.Add(deploymentPackage);
                        else
                            Logger.LogSection(LogSection.Deployment, LogLevel.Verbose,
                                "Package was already contained in the 'Deployment Schedule' or 'Package Process' List");
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // A failure in one row aborts the rest of the batch, and it surfaces only in the log.
            Logger.Info(ex, "Scheduling Error: ");
        }
    }

    /// <summary>
    /// Runs one pass. First, each asset ID in AfterScanDeployQueue is matched against every
    /// after-scan package, and matches are queued to DeploymentRunNowList. Then every timed package
    /// is checked and, when due, expanded per asset into the same list. When deployment is not
    /// licensed, the call sleeps 60 seconds instead. Exceptions are logged at verbose level and end
    /// the pass.
    /// </summary>
    public static void CheckPackageSchedule(IDB myDb, IScanConfig scanConfig,
        IDateTimeService dateTimeService)
    {
        // Invariant culture keeps date and number formatting on this thread independent of the
        // server's regional settings.
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        ThreadExceptionHandler locker = new ThreadExceptionHandler();
        try
        {
            // The cast assumes the cached license implements IDeploymentPermission. If it doesn't,
            // the cast throws and the pass ends in the catch block.
            if (((IDeploymentPermission)scanConfig.LicenseCache.License).IsDeploymentAllowed())
            {
                // The list count is read once, but the queue count is re-read after every dequeue.
                // Asset IDs enqueued while this loop runs are therefore processed in the same
                // pass, and the loop ends only when the queue is empty.
                int afterScanCount = scanConfig.AfterScanDeployQueue.Count;
                int afterScanListCount = scanConfig.DeploymentAfterScanList.Count;
                while (afterScanCount > 0 && afterScanListCount > 0)
                {
                    string assetId = string.Empty;
                    // Each dequeued asset ID is tested against every after-scan package. An ID
                    // matching no package is consumed and dropped.
                    scanConfig.AfterScanDeployQueue.TryDequeue(out assetId);
                    // The loop iterates a snapshot copy, so other threads may change
                    // DeploymentAfterScanList meanwhile without breaking the enumeration.
                    foreach (
                        DeploymentPackage deploymentPackage in new List<DeploymentPackage>(
                            scanConfig.DeploymentAfterScanList))
                    {
                        // A fresh copy per package and asset keeps the stored after-scan package
                        // unchanged for later scans.
                        DeploymentPackage package = new DeploymentPackage(deploymentPackage);
                        package.AssetID = Convert.ToInt32(assetId);
                        // With assetIdCheck true, GetAssetIds narrows the query to this single
                        // asset, so the result is empty or holds just that asset.
                        DeploymentGetId deploymentGetId = GetAssetIds(package, true, myDb, scanConfig);
                        if (deploymentGetId.Ids.Rows.Count > 0)
                        {
                            foreach (DataRow dataRow in deploymentGetId.Ids.Rows)
                            {
                                // Only the row for the dequeued asset is queued. The break stops
                                // after the first match, so the pair is queued at most once per
                                // dequeue.
                                if (assetId != dataRow["AssetID"].ToString())
                                    continue;
                                package.LastRun = dateTimeService.GetDatabaseDateTime();
                                DeploymentConfig.CheckList(scanConfig.DeploymentRunNowList, package,
                                    scanConfig);
                                break;
                            }
                        }
                    }
                    afterScanCount = scanConfig.AfterScanDeployQueue.Count;
                }
                // The snapshot holds the same package objects as DeploymentScheduleList. The
                // packages stay in that list, and the LastRun written below lands on the shared
                // object, which keeps a fired schedule from firing again on the next pass.
                List<DeploymentPackage> deploymentPackageList =
                    new List<DeploymentPackage>(scanConfig.DeploymentScheduleList);
                while (deploymentPackageList.Count > 0)
                {
                    // Each pass takes the first remaining entry and removes it, so the loop ends
                    // once every snapshot entry has been seen.
                    DeploymentPackage deploymentPackage = deploymentPackageList.First();
                    deploymentPackageList.Remove(deploymentPackage);
                    if (deploymentPackage != null)
                    {
                        // Database time is used rather than local time, so every server compares
                        // schedules against the same clock.
                        DateTime databaseDateTime = dateTimeService.GetDatabaseDateTime();
                        DateTime nextSchedule;
                        // A schedule with Interval 0, or one that has just changed, computes its
                        // next run from LastRun alone. The others also pass the current database
                        // time to GetNextSchedule.
                        if (deploymentPackage.Interval == 0L || deploymentPackage.HasChanged)
                            nextSchedule = Schedule.CreateSchedule(deploymentPackage.StartTime,
                                    deploymentPackage.Interval, deploymentPackage.WeekDays,
                                    (uint)deploymentPackage.MonthDays)
                                .GetNextSchedule(deploymentPackage.LastRun);
                        else
                            nextSchedule = Schedule.CreateSchedule(deploymentPackage.StartTime,
                                    deploymentPackage.Interval, deploymentPackage.WeekDays,
                                    (uint)deploymentPackage.MonthDays)
                                .GetNextSchedule(deploymentPackage.LastRun, databaseDateTime);

                        // The change flag is cleared both in memory and in tsysPackageSchedule, so
                        // later passes use the interval overload above and the database no longer
                        // marks the row as changed.
                        if (deploymentPackage.HasChanged)
                        {
                            deploymentPackage.HasChanged = false;
                            myDb.ExecuteDataset("update [tsysPackageSchedule] set HasChanged = @haschanged where PackageScheduleID = @PackageScheduleID",
                                new object[]
                                {
            myDb.NewDBParameter("@haschanged", 0),
            myDb.NewDBParameter("@PackageScheduleID", deploymentPackage.PackageScheduleID)
                                });
                        }

                        // Due means the next run is not in the future. Zero ticks is
                        // DateTime.MinValue, which counts as no next run and never fires.
                        if (nextSchedule <= databaseDateTime && nextSchedule.Ticks != 0L)
                        {
                            // LastRun moves to now before the assets are resolved, so the next
                            // pass computes from this run even if nothing is queued.
                            deploymentPackage.LastRun = databaseDateTime;
                            Logger.LogSection(LogSection.Deployment, LogLevel.Verbose,
                                "Schedule 'OK' or 'Run Now'.");
                            // All matching assets are fetched, not a single asset, because a timed
                            // run targets the whole collection.
                            DeploymentGetId deploymentGetId = GetAssetIds(deploymentPackage, false, myDb,
                                scanConfig);
                            if (deploymentGetId.Ids.Rows.Count > 0)
                            {
                                foreach (DataRow dataRow in deploymentGetId.Ids.Rows)
                                {
                                    // The shared package's AssetID is overwritten on each pass and
                                    // a copy is queued. The copy keeps its asset when the next row
                                    // changes the original.
                                    deploymentPackage.AssetID = Convert.ToInt32(dataRow["AssetID"]);
                                    DeploymentPackage package = new DeploymentPackage(deploymentPackage);
                                    DeploymentConfig.CheckList(scanConfig.DeploymentRunNowList, package,
                                        scanConfig);
                                }
                            }
                            else
                            {
                                // Same no-asset handling as the RunNow path in
                                // ProcessDeploymentSchedules: end quietly when others hold the
                                // assets or the group is dynamic, otherwise log why and end.
                                if (deploymentGetId.OtherIds.Rows.Count > 0 ||
                                    deploymentPackage.IsDynamic)
                                    DeploymentConfig.EndDeployment(deploymentPackage, myDb, scanConfig,
                                        dateTimeService);
                                else if (!deploymentGetId.HasAssetIdColumn)
                                {
                                    DeploymentConfig.NoAssetId(deploymentPackage, myDb, scanConfig);
                                    DeploymentConfig.EndDeployment(deploymentPackage, myDb, scanConfig,
                                        dateTimeService);
                                }
                                else
                                {
                                    DeploymentConfig.NoAssets(deploymentPackage, myDb, scanConfig);
                                    DeploymentConfig.EndDeployment(deploymentPackage, myDb, scanConfig,
                                        dateTimeService);
                                }
                            }
                            // A separate connection is opened from ConnectionString for each due
                            // package and disposed by the using block once the execution time has
                            // been saved.
                            using (IDbConnection db = myDb.NewDbConnection(scanConfig.ConnectionString))
                            {
                                myDb.OpenConn(db);
                                //update the package schedule with the current run time.
                                DeploymentConfig.UpdatePackageExecution(db, deploymentPackage, 0, myDb,
                                    scanConfig, dateTimeService);
                            }
                        }
                    }
                    // A 10 ms pause between packages spaces out the database calls within one
                    // pass.
                    Thread.Sleep(10);
                }
            }
            else
                Thread.Sleep(60000);
        }
        catch (Exception ex)
        {
            Logger.LogSection(LogSection.Deployment, LogLevel.Verbose, ex,
                "Deployment CheckPackageSchedule: ");
        }
    }

    /// <summary>
    /// Takes packages from DeploymentRunNowList and starts one background PackageScheduleWorker per
    /// package, within the thread budget. Packages not yet ready are handed back through CheckList:
    /// those still waiting on Wake-on-LAN and those whose retry time has not come. Exceptions are
    /// logged and end the pass. When deployment is not licensed, the call sleeps 60 seconds.
    /// </summary>
    public static void StartRunNowDeployments(IDB myDb, IScanConfig scanConfig,
        IDateTimeService dateTimeService, IAssetFactory assetFactory)
    {
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        ThreadExceptionHandler locker = new ThreadExceptionHandler();
        // MaxDeploymentThreads is read once and then used both for the entry test and for the
        // number of slots.
        int num = scanConfig.MaxDeploymentThreads;
        if (((IDeploymentPermission)scanConfig.LicenseCache.License).IsDeploymentAllowed())
        {
            try
            {
                int runNowCount = scanConfig.DeploymentRunNowList.Count;
                int deploymentThreads = scanConfig.DeploymentThreads;
                // Work starts only while the active count stays at least two below the maximum and
                // there is something to do.
                if (deploymentThreads < num - 2 && runNowCount > 0)
                {
                    Logger.LogSection(LogSection.Deployment, LogLevel.Verbose,
                        string.Format("Active Threads: {0} Max Threads: {1}  To Do: {2}",
                            deploymentThreads, num, runNowCount));
                    // The loop runs for the smaller of the free slots and the queued items. For
                    // example, with a maximum of 10, 3 active and 20 queued, num2 is 10 - 2 - 3 =
                    // 5 and five packages are taken; with 2 queued, only two are.
                    int num2 = num - 2 - deploymentThreads;
                    for (int index = 0; index < (num2 - runNowCount < 0 ? num2 : runNowCount); ++index)
                    {
                        // headerRow here means "start a worker for this package now". Only the
                        // Wake-on-LAN path sets it to false, and only that path can set it back to
                        // true.
                        bool headerRow = true;
                        // First plus Remove takes the head of the shared list. A package handed
                        // back by CheckList later in this pass may be taken again on a following
                        // iteration.
                        DeploymentPackage deploymentPackage =
                            scanConfig.DeploymentRunNowList.First();
                        scanConfig.DeploymentRunNowList.Remove(deploymentPackage);
                        DeploymentPackage package = new DeploymentPackage(deploymentPackage);
                        // The Guid is assigned only on the first pass. A package that comes back
                        // through the list keeps its Guid, so every log entry for one run shares
                        // the same key, and StartDeploymentLog is written only once.
                        if (string.IsNullOrWhiteSpace(package.Guid))
                        {
                            package.Guid = Guid.NewGuid().ToString();
                            DeploymentConfig.StartDeploymentLog(new DeploymentLogging
                            {
                                AssetID = Convert.ToInt32(package.AssetID),
                                Errorcode = 0,
                                LastStepID = 0,
                                PackageID = package.PackageID,
                                TypeID = Convert.ToInt32(DeploymentConfig.Type.Package),
                                Servername = scanConfig.ThisServer,
                                Ipaddress = "",
                                Guid = package.Guid,
                                Version = "",
                                Success = true,
                                Errormessage = "Starting Deployment...",
                                IsVisible = package.IsVisible,
                                PackageScheduleID = package.PackageScheduleID,
                                Executor = package.Executor,
                                ScheduleName = package.ScheduleName,
                                Destination = package.Destination,
                                RunMode = (int)package.ExecutionMode
                            }, myDb);
                        }

                        Logger.LogSection(LogSection.Deployment, LogLevel.Verbose,
                            $"Guid: {package.Guid}  Name: {package.PackageName}  AssetId: {package.AssetID}  Sharepath: {package.SharePath}");
                        // Wake-on-LAN runs in two stages. On the first pass the package is marked
                        // as sent, a log line and a queue row are written, and the package is
                        // handed back. On later passes it waits until WakeOnLanEndTime has passed
                        // and is then started like any other package.
                        if (package.WakeOnLan)
                        {
                            headerRow = false;
                            if (package.WakeOnLanSend)
                            {
                                DateTime wakeOnLanEndTime = package.WakeOnLanEndTime;
                                // DateTime.MinValue means no end time yet. The end time is set
                                // once, from the first later pass, as database time plus
                                // WakeOnLanTime minutes. For example, 5 minutes at 10:00 gives
                                // 10:05.
                                if (wakeOnLanEndTime.Equals(DateTime.MinValue))
                                {
                                    package.WakeOnLanEndTime = dateTimeService.GetDatabaseDateTime()
                                        .AddMinutes(Utils.FixDbNullInt(package.WakeOnLanTime));
                                }

                                wakeOnLanEndTime = package.WakeOnLanEndTime;
                                // Strictly earlier: until the end time has passed, the package
                                // goes back to the run-now list and no thread is used for it.
                                if (wakeOnLanEndTime < dateTimeService.GetDatabaseDateTime())
                                    headerRow = true;
                                else
                                    DeploymentConfig.CheckList(scanConfig.DeploymentRunNowList, package,
                                        scanConfig);
                            }
                            else
                            {
                                package.WakeOnLanSend = true;
                                DeploymentConfig.WriteDeploymentLog(new DeploymentLogging
                                {
                                    AssetID = Convert.ToInt32(package.AssetID),
                                    Errorcode = 0,
                                    LastStepID = 0,
                                    PackageID = package.PackageID,
                                    TypeID = Convert.ToInt32(DeploymentConfig.Type.Package),
                                    Servername = scanConfig.ThisServer,
                                    Ipaddress = "",
                                    Guid = package.Guid,
                                    Version = "",
                                    Success = true,
                                    Errormessage = "Starting 'Wake On Lan'. Deployment on hold for: " +
                                                   package.WakeOnLanTime.ToString() + " Minute(s).",
                                    IsVisible = package.IsVisible,
                                    PackageScheduleID = package.PackageScheduleID,
                                    Executor = package.Executor,
                                    ScheduleName = package.ScheduleName,
                                    Destination = package.Destination,
                                    RunMode = (int)package.ExecutionMode
                                }, myDb, dateTimeService);
                                // A row is queued in tsysscanqueue for this server and asset with
                                // type 5, and the package is handed back to wait for the end time.
                                myDb.ExecuteNonQuery(
                                    "insert into tsysscanqueue (Servername,Type,Scantarget) values (@Servername,@Type,@Scantarget)",
                                    myDb.NewDBParameter("@Servername", scanConfig.ThisServer),
                                    myDb.NewDBParameter("@Type", 5),
                                    myDb.NewDBParameter("@Scantarget", package.AssetID));
                                DeploymentConfig.CheckList(scanConfig.DeploymentRunNowList, package,
                                    scanConfig);
                            }
                        }

                        if (headerRow)
                        {
                            // With a retry time set, the worker starts only after RetryDate has
                            // passed. Until then the package is handed back to the run-now list
                            // unchanged.
                            if (package.RetryTime > 0)
                            {
                                if (package.RetryDate < dateTimeService.GetDatabaseDateTime())
                                {
                                    // The counter rises under
                                    // DeploymentProcessor.DeploymentThreadsLock before the thread
                                    // starts, and the worker lowers it under the same lock in its
                                    // finally block. The budget test above therefore sees each
                                    // thread from launch to exit.
                                    lock (DeploymentProcessor.DeploymentThreadsLock)
                                        scanConfig.DeploymentThreads += 1;
                                    // A background thread does not keep the process alive. The
                                    // worker gets its own copy of the package so nothing here can
                                    // change it after launch.
                                    new Thread(
                                        delegate ()
                                        {
                                            PackageScheduleWorker(new DeploymentPackage(package), myDb,
                                                scanConfig, dateTimeService, assetFactory);
                                        })
                                    { Name = "DeploymentScheduleThread", IsBackground = true }.Start();
                                }
                                else
                                    DeploymentConfig.CheckList(scanConfig.DeploymentRunNowList, package,
                                        scanConfig);
                            }
                            else
                            {
                                // Without a retry time the package starts at once, with the same
                                // counter handling as the retried case.
                                lock (DeploymentProcessor.DeploymentThreadsLock)
                                    scanConfig.DeploymentThreads += 1;
                                new Thread(
                                    delegate ()
                                    {
                                        PackageScheduleWorker(new DeploymentPackage(package), myDb,
                                            scanConfig, dateTimeService, assetFactory);
                                    })
                                { Name = "DeploymentScheduleThread", IsBackground = true }.Start();
                            }
                        }

                        // A short pause between launches keeps workers from starting at the same
                        // instant.
                        Thread.Sleep(10);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure ends this pass, and the packages not yet taken wait in the list for
                // the next call.
                Logger.Info("Deployment: " + (ex == null ? null : ex.ToString()));
            }
        }
        else
            Thread.Sleep(60000);
    }

    #endregion

    /// <summary>
    /// Runs on its own thread for one package and one asset. It loads the asset row, writes a start
    /// log, gathers credentials, checks WMI access, the Windows version and the IP address, and
    /// picks the account to use. When the package and asset pair passes the list checks, it is
    /// added to PackageScheduleList. The finally block lowers DeploymentThreads on every exit,
    /// including the early return and any exception.
    /// </summary>
    private static void PackageScheduleWorker(DeploymentPackage package, IDB myDb, IScanConfig scanConfig,
        IDateTimeService dateTimeService, IAssetFactory assetFactory)
    {
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        ThreadExceptionHandler locker = new ThreadExceptionHandler();
        // A single logging object is filled once and then changed in place for each later log
        // write, so unchanged fields such as Guid and AssetID carry into every entry.
        DeploymentLogging logging = new DeploymentLogging();
        try
        {
            ScanningAsset asset = assetFactory.Create();
            // Only rows of asset type -1 are used. Any other asset, or a missing ID, takes the
            // else branch below, which writes a schedule error instead of deploying.
            using (DataTable dataTable = myDb.ExecuteDataset(
                "SELECT IPAddress,FQDN,Username,Domain,AssetName,AssetUnique,Assettype FROM tblAssets WHERE AssetID = @AssetID and Assettype = @Assettype",
                myDb.NewDBParameter("@AssetID", package.AssetID),
                myDb.NewDBParameter("@Assettype", "-1")))
            {
                if (dataTable.Rows.Count > 0)
                {
                    asset.IpAddress = dataTable.Rows[0]["IPAddress"].ToString();
                    asset.FQDN = dataTable.Rows[0]["FQDN"].ToString();
                    asset.UserName = dataTable.Rows[0]["Username"].ToString();
                    asset.Domain = dataTable.Rows[0]["Domain"].ToString();
                    asset.AssetName = dataTable.Rows[0]["AssetName"].ToString();
                    asset.AssetUnique = dataTable.Rows[0]["AssetUnique"].ToString();
                    // AssetID comes from the package rather than the row, as a string, and the
                    // numeric form used for logging is read back through AssetIdNumeric.
                    asset.AssetID = package.AssetID.ToString();
                    asset.ScanMethod = ScanMethod.Deployment;
                    asset.ScanMethodDescription = "Deployment";
                    logging.AssetID = asset.AssetIdNumeric;
                    logging.Errorcode = 0;
                    logging.LastStepID = 0;
                    logging.PackageID = package.PackageID;
                    logging.TypeID = Convert.ToInt32(DeploymentConfig.Type.Package);
                    logging.Servername = scanConfig.ThisServer;
                    logging.Ipaddress = asset.IpAddress;
                    logging.Guid = package.Guid;
                    logging.Version = "";
                    logging.Success = true;
                    logging.Errormessage = "Gathering information.";
                    logging.IsVisible = package.IsVisible;
                    logging.PackageScheduleID = package.PackageScheduleID;
                    logging.Executor = package.Executor;
                    logging.ScheduleName = package.ScheduleName;
                    logging.Destination = package.Destination;
                    logging.RunMode = (int)package.ExecutionMode;
                    DeploymentConfig.WriteDeploymentLog(logging, myDb, dateTimeService);

                    // The credential list is cleared and rebuilt from CredentialManager for this
                    // asset, so nothing left over from assetFactory is used.
                    asset.Credentials.ClearAll();
                    asset.Credentials.AddAll(scanConfig.CredentialManager.GetAllCredentialsForAsset(asset, asset.OldIpAddress));
                    asset.Is64Bit = false;
                    package.ThisScanningAsset.WmiInfo.Options = new ConnectionOptions
                    {
                        Timeout = new TimeSpan(0, 10, 0)
                    };
                    // The asset shares the options object just set on the package's own scanning
                    // asset, so both use the same 10 minute WMI timeout.
                    asset.WmiInfo.Options = package.ThisScanningAsset.WmiInfo.Options;

                    DeploymentAccess deploymentAccess;
                    // The connection is opened only for the access check, then closed and
                    // disposed.
                    using (IDbConnection dbConn = myDb.NewDbConnection())
                    {
                        myDb.OpenConn(dbConn);

                        // The result supplies AccessOk and, when access was gained, the user name
                        // and password used for it.
                        deploymentAccess = DeploymentWmiQueryFactory.DeploymentCheckWMI(@"root\cimv2", asset, dbConn, DeploymentWmiQueryFactory.CheckWMIInitialAccessOK, package, logging);

                        myDb.CloseConn(dbConn);
                    }

                    // When access fails, only a verbose log line is written. No deployment log
                    // entry and no EndDeployment call follow on that path.
                    if (deploymentAccess.AccessOk)
                    {
                        Logger.LogSection(LogSection.Deployment, LogLevel.Verbose, asset, "Check Wmi: OK");
                        using (IDbConnection dbConn = myDb.NewDbConnection())
                        {
                            myDb.OpenConn(dbConn);
                            try
                            {
                                string versionMajor = "";
                                string versionMinor = "";
                                // The major and minor parts are joined as "major.minor" before
                                // Utils.GetWindowsVersion maps them onto the asset.
                                MacAddressHelper.ReadWindowsVersion(asset.ScanDestination, out versionMajor,
                                    out versionMinor);
                                asset.WindowsVersion =
                                    Utils.GetWindowsVersion(versionMajor + "." + versionMinor);
                                Logger.LogSection(LogSection.Deployment, LogLevel.Verbose, asset,
                                    "Successfully checked Windows version");
                                // This check cancels the run: the deployment is ended, then a
                                // failed log entry is written. The return skips the rest of the
                                // worker, while the using block still disposes the connection and
                                // the finally block still lowers the thread count.
                                if (asset.IsWin2000)
                                {
                                    logging.Errorcode = -1;
                                    logging.Success = false;
                                    logging.Errormessage =
                                        "Deployment canceled. Deploying on Windows 2000 is not supported.";
                                    DeploymentConfig.EndDeployment(package, myDb, scanConfig,
                                        dateTimeService);
                                    DeploymentConfig.WriteDeploymentLog(logging, myDb, dateTimeService);

                                    return;
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failed version read is only logged, and the deployment goes on
                                // with whatever version the asset already had.
                                Logger.LogSection(LogSection.Deployment, LogLevel.Verbose, asset,
                                    "Get windows version error. " + ex);
                            }

                            myDb.CloseConn(dbConn);
                        }

                        try
                        {
                            //To help to have the right ip address.
                            string checkIP = DeploymentWmiQueryFactory.RefreshIpAddress(asset);

                            // The stored address is replaced only when the refresh returns a
                            // non-blank value that differs. Both the text form and the numeric
                            // form in tblAssets are updated, and the numeric form is written as
                            // DBNull when IPtoIPnumeric yields null.
                            if (!string.IsNullOrWhiteSpace(checkIP) && asset.IpAddress != checkIP)
                            {
                                asset.IpAddress = checkIP;

                                object iPNumeric = (object)IpTools.IPtoIPnumeric(asset.IpAddress) ?? DBNull.Value;
                                myDb.ExecuteNonQuery("Update tblAssets SET IPAddress = @IPAddress, IPNumeric = @IPNumeric  WHERE AssetID = @AssetID",
                                    myDb.NewDBParameter("@IPAddress", asset.IpAddress),
                                    myDb.NewDBParameter("@IPNumeric", iPNumeric),
                                    myDb.NewDBParameter("@AssetID", asset.AssetIdNumeric));
                            }
                        }
                        catch (Exception e)
                        {
                            // A failed refresh leaves the asset's existing address in place and
                            // the worker continues.
                            Logger.Info(e, "Check IP Falure");
                        }

                        package.ThisScanningAsset = asset;
                        // The service account is the default display name. It is replaced below
                        // when the access check reports the user name it succeeded with.
                        WindowsIdentity current = WindowsIdentity.GetCurrent();
                        package.CredShowName = "Service account" + (current != null ? " - " + current.Name : "");
                        if (deploymentAccess.UserName != null)
                        {
                            if (deploymentAccess.UserName.Contains('\\'))
                            {
                                package.DomainName = deploymentAccess.UserName.Split('\\')[0];
                                package.UserName = deploymentAccess.UserName.Split('\\')[1];
                                if (package.DomainName == ".")
                                    package.DomainName = package.ThisScanningAsset.AssetName;
                                package.Password = deploymentAccess.Password;
                                package.CredShowName = deploymentAccess.UserName;
                                package.UserName = package.DomainName + "\\" + package.UserName;
                            }
                            else
                            {
                                package.UserName = deploymentAccess.UserName;
                                package.Password = deploymentAccess.Password;
                                package.CredShowName = deploymentAccess.UserName;
                            }
                        }

                        // Both list checks must pass, and the package must not already be in
                        // PackageScheduleList, before it is added there and the preliminary-checks
                        // log is written. Every other outcome writes a failed log entry and ends
                        // the deployment. A failed first check uses the "is already being
                        // executed" message, and the other cases use "was already executed".
                        if (DeploymentConfig.CheckListBool(scanConfig.PackageScheduleList, package))
                        {
                            if (DeploymentConfig.CheckListBool(scanConfig.PackageProcessList,
                                package))
                            {
                                logging.Errormessage = "Performing preliminary checks.";
                                // Errormessage is changed before this check, so the duplicate
                                // branch overwrites it again before writing its own entry.
                                if (!scanConfig.PackageScheduleList.Contains(package))
                                {
                                    scanConfig.PackageScheduleList.Add(package);
                                    DeploymentConfig.WriteDeploymentLog(logging, myDb, dateTimeService);
                                }
                                else
                                {
                                    Logger.LogSection(LogSection.Deployment, LogLevel.Verbose,
                                        asset,
                                        "Package was already contained in the 'Package Schedule List'");
                                    logging.Errorcode = -1;
                                    logging.Success = false;
                                    logging.Errormessage =
                                        "Deployment canceled. Package was already executed by an earlier deployment on this asset.";
                                    DeploymentConfig.WriteDeploymentLog(logging, myDb, dateTimeService);
                                    DeploymentConfig.EndDeployment(package, myDb, scanConfig,
                                        dateTimeService);
                                }
                            }
                            else
                            {
                                logging.Errorcode = -1;
                                logging.Success = false;
                                logging.Errormessage =
                                    "Deployment canceled. Package was already executed by an earlier deployment on this asset.";
                                DeploymentConfig.WriteDeploymentLog(logging, myDb, dateTimeService);
                                DeploymentConfig.EndDeployment(package, myDb, scanConfig,
                                    dateTimeService);
                            }
                        }
                        else
                        {
                            logging.Errorcode = -1;
                            logging.Success = false;
                            logging.Errormessage =
                                "Deployment canceled. Package is already being executed by an earlier deployment on this asset.";
                            DeploymentConfig.WriteDeploymentLog(logging, myDb, dateTimeService);
                            DeploymentConfig.EndDeployment(package, myDb, scanConfig,
                                dateTimeService);
                        }
                    }
                    else
                        Logger.LogSection(LogSection.Deployment, LogLevel.Verbose, asset,
                            "Check Wmi: Failure");
                }
                else
                {
                    // The asset row was not found, so the message depends on LinkType: 0 report, 1
                    // group, 2 selection, -1 none defined. Any other value leaves the message
                    // empty.
                    try
                    {
                        string errorMessage = "";
                        //If linkType = 0 (Report doesn't contain assetID's).
                        if (package.LinkType == 0)
                            errorMessage = "Report - Package: " + package.PackageName +
                                           "With Schedule: " + package.ScheduleName +
                                           " Does Not Contain AssetID's";
                        //If linkType = 1 (Group doesn't contain assetID's).
                        if (package.LinkType == 1)
                            errorMessage = "AssetGroup - Package: " + package.PackageName +
                                           "With Schedule: " + package.ScheduleName +
                                           " Does Not Contain AssetID's";
                        //If linkType = 2 (No Selection made).
                        if (package.LinkType == 2)
                            errorMessage = "Asset Selection - Package: " + package.PackageName +
                                           "With Schedule: " + package.ScheduleName + "Error. " +
                                           package.Executor + " did not select any assets";
                        //If linkType = -1 (No Asset Collection defined).
                        if (package.LinkType == -1)
                            errorMessage = "No asset collection was defined!";
                        // This entry goes straight into tsysPackageLogs with a NULL AssetID, an
                        // empty Guid and the Schedule type, unlike the Package type used
                        // elsewhere. It is therefore not tied to the run's Guid.
                        myDb.ExecuteNonQuery(
                            "INSERT INTO tsysPackageLogs (AssetID,PackageID,Success,Errorcode,Errormessage,LastStepID,TypeID,ServerName,Ipaddress,Guid,Version,Executor,PackageScheduleID,Destination) VALUES (@AssetID,@PackageID,@Success,@Errorcode,@Errormessage,@LastStepID,@TypeID,@servername,@Ipaddress,@Guid,@Version,@Executor,@PackageScheduleID,@Destination)",
                            myDb.NewDBParameter("@AssetID", DBNull.Value),
                            myDb.NewDBParameter("@PackageID", package.PackageID),
                            myDb.NewDBParameter("@Success", false), myDb.NewDBParameter(
                                "@Errorcode", -1), myDb.NewDBParameter(
                                "@Errormessage", errorMessage), myDb.NewDBParameter(
                                "@LastStepID", 0),
                            myDb.NewDBParameter("@TypeID", DeploymentConfig.Type.Schedule),
                            myDb.NewDBParameter("@servername", scanConfig.ThisServer),
                            myDb.NewDBParameter("@Ipaddress", asset.IpAddress),
                            myDb.NewDBParameter("@Guid", ""),
                            myDb.NewDBParameter("@Version", package.Version),
                            myDb.NewDBParameter("@Executor", package.Executor),
                            myDb.NewDBParameter("@PackageScheduleID", package.PackageScheduleID),
                            myDb.NewDBParameter("@Destination", package.Destination));
                        DeploymentConfig.EndDeployment(package, myDb, scanConfig,
                            dateTimeService);
                    }
                    catch (Exception ex)
                    {
                        // An error writing this log is only logged. The EndDeployment call after
                        // it is skipped when the insert throws.
                        Logger.Info(ex,
                            "Error inserting package log during package schedule worker");
                    }
                }
            }
        }
        catch (Exception ex)
        {
            Logger.Info("Error during package schedule worker: " + (ex == null ? null : ex.ToString()));
        }
        finally
        {
            // This is the only place the counter raised in StartRunNowDeployments comes back down,
            // so every thread started there must end here.
            lock (DeploymentProcessor.DeploymentThreadsLock)
                scanConfig.DeploymentThreads -= 1;
        }
    }

    /// <summary>
    /// Returns Ids with this server's target assets and OtherIds with the targets on other scan
    /// servers, which are filled only when TsysAsServersCache has data. Also sets
    /// package.Destination to Report, Group or Selection. With assetIdCheck true, the query narrows
    /// to package.AssetID. Exceptions are logged and whatever was gathered is returned, and the
    /// finally block ensures neither table is null.
    /// </summary>
    private static DeploymentGetId GetAssetIds(DeploymentPackage package, bool assetIdCheck, IDB myDb,
        IScanConfig scanConfig)
    {
        List<int> serverIds = new List<int>();
        DeploymentGetId deploymentGetId = new DeploymentGetId();
        deploymentGetId.Ids = new DataTable();
        deploymentGetId.OtherIds = new DataTable();
        try
        {
            // The local linkType is reused below as the report parameter index and later holds
            // AssetGroupID, so each branch re-reads package.LinkType before testing it.
            int linkType = package.LinkType;
            List<int> view;
            // Comparing the text "0" matches exactly when LinkType is 0.
            if (linkType.ToString() == "0")
            {
                package.Destination = "Report";
                string sql = string.Empty;
                // A report link with no query only logs. The result stays empty, with
                // HasAssetIdColumn left at its default.
                if (!string.IsNullOrEmpty(package.Reportquery))
                {
                    List<int> reportIds = new List<int>();
                    view = new List<int>();
                    List<IDbDataParameter> reportParams = new List<IDbDataParameter>();
                    // The check ignores case through ToLower. A query containing any of the three
                    // marker strings goes through GetReportSQL with no parameters, and any other
                    // query goes through GetNoReportSQL with the parsed parameters.
                    if (!package.Reportquery.ToLower().Contains("web30rep")
                        && !package.Reportquery.ToLower().Contains("web40rep")
                        && !package.Reportquery.ToLower().Contains("web50rep"))
                    {
                        // ReportParams is split on ";-;", empty entries are dropped, and each
                        // entry is split at "=" into a name and a value. Later "=" parts are glued
                        // back into the value. For example, "@from=a=b;-;@to=c" gives @from =
                        // "a=b" and @to = "c", and an entry with no "=" gets an empty value.
                        string[] separator = new[] { ";-;" };
                        if (package.ReportParams != null)
                        {
                            string[] all = package.ReportParams.Split(
                                separator, StringSplitOptions.RemoveEmptyEntries);
                            linkType = 0;
                            while (linkType < all.Length)
                            {
                                string parameterFull = all[linkType];
                                string key = parameterFull.Split('=')[0];
                                string actual = string.Empty;
                                bool headerRow = true;
                                int num;
                                for (num = 1;
                                    num < parameterFull.Split('=').Count();
                                    ++num)
                                {
                                    // The first part after the key is taken as is.
                                    if (headerRow)
                                    {
                                        actual += parameterFull.Split('=')[num];
                                        headerRow = false;
                                    }
                                    else
                                    {
                                        // else we add the '=' to the actual value.
                                        actual += '=' + parameterFull.Split('=')[num];
                                    }
                                }

                                reportParams.Add(myDb.NewDBParameter(key, actual));
                                ++linkType;
                            }

                            // @server is added only when ReportParams is not null, so a query
                            // without parameters gets no parameters at all.
                            reportParams.Add(myDb.NewDBParameter("@server", scanConfig.ThisServer));
                        }

                        // When ReportParams is null, no parameters are passed.
                        sql = myDb.GetNoReportSQL(package.Reportquery);
                    }
                    else
                        sql = myDb.GetReportSQL(package.Reportquery);

                    DataTable dsReport;
                    // For a single asset check, the report SQL is wrapped as a subquery filtered
                    // to the package's AssetID, so at most that asset comes back.
                    if (assetIdCheck)
                    {
                        dsReport = myDb.ExecuteDataset(
                            "select tblassets.Assetid from (" + sql +
                            ") as tblassets where tblassets.assetid = " +
                            package.AssetID.ToString(), reportParams.ToArray());
                    }
                    else
                    {
                        dsReport = myDb.ExecuteDataset(sql, reportParams.ToArray());
                    }

                    // For a single asset check, an empty result ends the method early with both
                    // tables empty.
                    if (assetIdCheck && dsReport.Rows.Count == 0)
                        return deploymentGetId;

                    string where = string.Empty;
                    List<int> correctIds = new List<int>();
                    // The renames let later code find asset IDs and names under a common column. A
                    // computername column becomes AssetID only when no AssetID column exists, and
                    // a failed rename is ignored. DataRow lookups ignore case when there is no
                    // exact match, which is why "assetid" finds "AssetID" below.
                    if (dsReport.Rows.Count > 0)
                    {
                        if (dsReport.Columns["computername"] != null)
                        {
                            if (!dsReport.Columns.Contains("AssetID"))
                            {
                                try
                                {
                                    dsReport.Columns["computername"].ColumnName = "AssetID";
                                }
                                catch
                                {
                                }
                            }
                        }

                        if (dsReport.Columns["assetunique"] != null)
                        {
                            if (dsReport.Columns.Contains("assetunique") && !dsReport.Columns.Contains("assetname"))
                            {
                                try
                                {
                                    dsReport.Columns["assetunique"].ColumnName = "assetname";
                                }
                                catch
                                {
                                }
                            }
                        }

                        // Filters is JSON holding a "filters" map of column name to search text
                        // and a "dateFomat" key, spelled as in the code. A key naming a DateTime
                        // column is matched by formatting each value with that format and testing
                        // for the text. Any other key becomes a LIKE '%text%' clause in a
                        // DataTable.Select filter, joined with "and".
                        if (package.Filters != null)
                        {
                            List<string> columns = new List<string>();
                            Dictionary<string, object> values =
                                JsonConvert.DeserializeObject<Dictionary<string, object>>(package.Filters);
                            if (values != null)
                            {
                                Dictionary<string, string> dictionary =
                                    ((JObject)values["filters"]).ToObject<Dictionary<string, string>>();
                                string dateFomat = values["dateFomat"].ToString();
                                foreach (DataColumn column in dsReport.Columns)
                                {
                                    if (column.DataType == typeof(DateTime))
                                    {
                                        columns.Add(column.ColumnName);
                                    }
                                }

                                bool firstRow = true;
                                if (dictionary != null)
                                {
                                    foreach (var current in dictionary)
                                    {
                                        if (columns.Contains(current.Key))
                                        {
                                            correctIds = (from e in dsReport.AsEnumerable()
                                                          where e[current.Key] != DBNull.Value
                                                          where ((DateTime)e[current.Key]).ToString(dateFomat)
                                                              .Contains(current.Value)
                                                          select (int) e["assetid"]).ToList();
                                        }
                                        else
                                        {
                                            // For example, {"Domain":"corp"} builds "
                                            // Convert([Domain], 'System.String') like '%corp%'",
                                            // and a second key is appended with a leading "and".
                                            if (firstRow)
                                                where = where + " Convert([" + current.Key +
                                                         "], 'System.String') like '%" + current.Value +
                                                         "%'";
                                            else
                                                where = where + " and Convert([" + current.Key +
                                                         "], 'System.String') like '%" + current.Value +
                                                         "%'";
                                            firstRow = false;
                                        }
                                    }
                                }
                            }

                            // DataTable.Select with an empty string returns every row, so with no
                            // text filters every asset ID in the report passes this step.
                            reportIds = (from x in dsReport.Select(@where)
                                         select (int) x["assetid"]).ToList();
                            // When a date filter produced IDs, only assets that passed both kinds
                            // of filter are kept. When correctIds is empty, the text-filtered list
                            // is used unchanged.
                            view = correctIds.Count > 0
                                ? reportIds.Intersect(correctIds).ToList()
                                : reportIds;
                        }
                        else
                            view = (from DataRow row in dsReport.Rows
                                    select (int) row["assetid"]).ToList();
                    }

                    // Report IDs are limited to assets of type -1 scanned by this server. The
                    // ordered server list drives the Intersect, so Ids comes out in ascending
                    // AssetID order as a single AssetID column.
                    if (view.Count > 0)
                    {
                        DataTable dataTable = myDb.ExecuteDataset(
                            "SELECT AssetID from tblassets where scanserver = @server and assettype = -1 order by assetid",
                            myDb.NewDBParameter("@server", scanConfig.ThisServer));
                        try
                        {
                            serverIds.AddRange(from DataRow row in dataTable.Rows
                                               select Convert.ToInt32(row["AssetID"]));
                        }
                        finally
                        {
                            dataTable?.Dispose();
                        }

                        view.Sort();
                        List<int> list = serverIds.Intersect(view).ToList();
                        deploymentGetId.Ids.Columns.Add("AssetID");
                        foreach (int num in list)
                            deploymentGetId.Ids.Rows.Add(num);
                        // Only with other scan servers known is a second query run to collect the
                        // report's assets owned elsewhere into OtherIds, which callers use to end
                        // quietly instead of reporting no assets.
                        if (scanConfig.TsysAsServersCache.GetData().Any())
                        {
                            DataTable dataTable1 = myDb.ExecuteDataset(
                                "SELECT AssetID from tblassets where scanserver <> @server and assettype = -1 order by assetid",
                                myDb.NewDBParameter("@server", scanConfig.ThisServer));
                            try
                            {
                                List<int> otherReportIds = new List<int>();
                                otherReportIds.AddRange(from DataRow row in dataTable1.Rows
                                                        select Convert.ToInt32(row["AssetID"]));
                                view.Sort();
                                List<int> otherCorrectIds = otherReportIds.Intersect(view).ToList();
                                deploymentGetId.OtherIds.Columns.Add("AssetID");
                                foreach (int num in otherCorrectIds)
                                    deploymentGetId.OtherIds.Rows.Add(num);
                            }
                            finally
                            {
                                dataTable1?.Dispose();
                            }
                        }
                    }
                    else if (!dsReport.Columns.Contains("AssetID"))
                    {
                        deploymentGetId.HasAssetIdColumn = false;
                        return deploymentGetId;
                    }
                    else
                        deploymentGetId.HasAssetIdColumn = true;
                }
                else
                    Logger.LogSection(LogSection.Deployment, LogLevel.Verbose,
                        "Report has no query. Link: " + package.LinkType);
            }
            else
            {
                // Group link: Ids starts as the group's wide asset listing and is reduced to a
                // single AssetID column after filtering.
                linkType = package.LinkType;
                if (linkType.ToString() == "1")
                {
                    List<int> reportIds = new List<int>();
                    view = new List<int>();
                    package.Destination = "Group";
                    linkType = package.AssetGroupID;
                    if (!string.IsNullOrEmpty(linkType.ToString()))
                    {
                        // A dynamic group is built by Querybuilder, once for this server and once,
                        // when other servers exist, with the fourth argument false for OtherIds.
                        // The asset ID passed is 0 unless a single asset is checked.
                        if (package.IsDynamic)
                        {
                            deploymentGetId.Ids =
                                new DynamicGroupRepository().Querybuilder(package.AssetGroupID,
                                    scanConfig.ThisServer, assetIdCheck ? package.AssetID : 0, true,
                                    false);
                            if (scanConfig.TsysAsServersCache.GetData().Any())
                                deploymentGetId.OtherIds =
                                    new DynamicGroupRepository().Querybuilder(package.AssetGroupID,
                                        scanConfig.ThisServer, assetIdCheck ? package.AssetID : 0, false,
                                        false);
                        }
                        else if (assetIdCheck)
                        {
                            // A static group with a single asset check returns just that asset's
                            // row, if it is a type -1 member of the group scanned here. OtherIds
                            // is not filled on this path.
                            deploymentGetId.Ids = myDb.ExecuteDataset("select A.AssetName, A.AssetID, " +
                                                                      "tsysAssetTypes.AssetTypeIcon10 As icon, " +
                                                                      " A.Ipaddress AS [IP Address], " +
                                                                      "tsysAssetTypes.AssetTypename AS Type, " +
                                                                      "A.Domain, A.Description," +
                                                                      "tblACus.Manufacturer, tblACus.Model, " +
                                                                      "tblACus.Location, tsysIPLocations.IPLocation," +
                                                                      "tblACus.State AS Thestate, A.Lastseen AS [Last successful scan] " +
                                                                      "from tblAssetGroupLink AGL " +
                                                                      "inner join tblAssets A on AGL.AssetID = A.AssetID" +
                                                                      @"
                                    LEFT OUTER JOIN tsysIPLocations ON A.LocationID = tsysIPLocations.LocationID
                                    inner join tblAssetCustom as tblACus on A.AssetID = tblACus.AssetID 
                                    Inner Join tsysAssetTypes On A.Assettype = tsysAssetTypes.AssetType 
                                    where AGL.AssetGroupID = @AssetGroupID and A.Assettype = @Assettype and Scanserver = @Scanserver and A.AssetID = @AssetID"
                            , myDb.NewDBParameter("@AssetGroupID", package.AssetGroupID.ToString()),
                                myDb.NewDBParameter("@Scanserver", scanConfig.ThisServer),
                                myDb.NewDBParameter("@Assettype", -1),
                                myDb.NewDBParameter("@Assetid", package.AssetID));
                        }
                        else
                        {
                            // The full member list of the static group for this server. The same
                            // query with <> on the scan server fills OtherIds below.
                            deploymentGetId.Ids = myDb.ExecuteDataset("select A.AssetName, A.AssetID, " +
                                                                      "tsysAssetTypes.AssetTypeIcon10 As icon, " +
                                                                      " A.Ipaddress AS [IP Address], " +
                                                                      "tsysAssetTypes.AssetTypename AS Type, " +
                                                                      "A.Domain, A.Description," +
                                                                      "tblACus.Manufacturer, tblACus.Model, " +
                                                                      "tblACus.Location, tsysIPLocations.IPLocation," +
                                                                      "tblACus.State AS Thestate, A.Lastseen AS [Last successful scan] " +
                                                                      "from tblAssetGroupLink AGL " +
                                                                      "inner join tblAssets A on AGL.AssetID = A.AssetID" +
                                                                      @"
                                    LEFT OUTER JOIN tsysIPLocations ON A.LocationID = tsysIPLocations.LocationID
                                    inner join tblAssetCustom as tblACus on A.AssetID = tblACus.AssetID 
                                    Inner Join tsysAssetTypes On A.Assettype = tsysAssetTypes.AssetType 
                                    where AGL.AssetGroupID = @AssetGroupID and A.Assettype = @Assettype and Scanserver = @Scanserver",
                                myDb.NewDBParameter("@AssetGroupID", package.AssetGroupID.ToString()),
                                myDb.NewDBParameter("@Scanserver", scanConfig.ThisServer),
                                myDb.NewDBParameter("@Assettype", -1));

                            if (scanConfig.TsysAsServersCache.GetData().Any())
                                deploymentGetId.OtherIds =
                                    myDb.ExecuteDataset(
                                        @"select A.AssetName, A.AssetID, tsysAssetTypes.AssetTypeIcon10 As icon, 
                                    A.Ipaddress AS [IP Address], tsysAssetTypes.AssetTypename AS Type, A.Domain, A.Description,
                                    tblACus.Manufacturer, tblACus.Model, tblACus.Location, tsysIPLocations.IPLocation,
                                    tblACus.State AS Thestate, A.Lastseen AS [Last successful scan] " +
                                        "from tblAssetGroupLink AGL " +
                                        "inner join tblAssets A on AGL.AssetID = A.AssetID" +
                                        @"
                                    LEFT OUTER JOIN tsysIPLocations ON A.LocationID = tsysIPLocations.LocationID 
                                    inner join tblAssetCustom as tblACus on A.AssetID = tblACus.AssetID 
                                    Inner Join tsysAssetTypes On A.Assettype = tsysAssetTypes.AssetType 
                                    where AGL.AssetGroupID = @AssetGroupID and A.Assettype = @Assettype and Scanserver <> @Scanserver",
                                        myDb.NewDBParameter("@AssetGroupID", package.AssetGroupID.ToString()),
                                        myDb.NewDBParameter("@Scanserver", scanConfig.ThisServer),
                                        myDb.NewDBParameter("@Assettype", -1));
                        }


                        string where = string.Empty;
                        List<int> correctIds = new List<int>();
                        // Filters apply only to full listings. A single asset check keeps the raw
                        // row, because the after-scan loop compares it against the dequeued ID
                        // directly.
                        if (!assetIdCheck && deploymentGetId.Ids.Rows.Count > 0)
                        {
                            if (deploymentGetId.Ids.Columns["assetunique"] != null)
                                if (deploymentGetId.Ids.Columns.Contains(
                                    "assetunique") && !deploymentGetId.Ids.Columns.Contains("assetname"))
                                {
                                    try
                                    {
                                        deploymentGetId.Ids.Columns["assetunique"].ColumnName =
                                            "assetname";
                                    }
                                    catch
                                    {
                                    }
                                }

                            if (package.Filters != null)
                            {
                                List<string> columns = new List<string>();
                                Dictionary<string, object> values =
                                    JsonConvert.DeserializeObject<Dictionary<string, object>>(
                                        package.Filters);
                                if (values != null)
                                {
                                    Dictionary<string, string> dictionary =
                                        ((JObject)values["filters"]).ToObject<Dictionary<string,
                                            string>>();
                                    string dateFomat = values["dateFomat"].ToString();
                                    foreach (DataColumn column in deploymentGetId.Ids.Columns)
                                    {
                                        if (column.DataType == typeof(DateTime))
                                        {
                                            columns.Add(column.ColumnName);
                                        }
                                    }

                                    bool firstRow = true;
                                    if (dictionary != null)
                                    {
                                        foreach (var current in dictionary)
                                        {
                                            if (columns.Contains(current.Key))
                                                correctIds = (from e in deploymentGetId.Ids.AsEnumerable()
                                                              where e[current.Key] != DBNull.Value
                                                              where
                                                                  ((DateTime)e[current.Key]).ToString(dateFomat)
                                                                  .Contains(current.Value)
                                                              select (int) e["assetid"]).ToList();
                                            else
                                            {
                                                if (firstRow)
                                                    where = where + " Convert([" + current.Key +
                                                             "], 'System.String') like '%" + current.Value +
                                                             "%'";
                                                else
                                                    where = where + " and Convert([" + current.Key +
                                                             "], 'System.String') like '%" + current.Value +
                                                             "%'";
                                                firstRow = false;
                                            }
                                        }
                                    }
                                }
                            }

                            reportIds = (from x in deploymentGetId.Ids.Select(@where)
                                         select (int) x["assetid"]).ToList();
                            view = correctIds.Count > 0
                                ? reportIds.Intersect(correctIds).ToList()
                                : reportIds;
                        }

                        // Ids is replaced by a single AssetID column of the filtered IDs only when
                        // the filtered list is not empty. Otherwise it keeps the table as queried.
                        if (view.Count > 0)
                        {
                            deploymentGetId.Ids = new DataTable();
                            deploymentGetId.Ids.Columns.Add("AssetID");
                            foreach (int num in view)
                                deploymentGetId.Ids.Rows.Add(num);
                        }

                        // OtherIds goes through the same rename, filter and rebuild steps as Ids,
                        // and only when other servers exist and it has rows.
                        if (scanConfig.TsysAsServersCache.GetData().Any() &&
                            deploymentGetId.OtherIds.Rows.Count > 0)
                        {
                            where = string.Empty;
                            correctIds = new List<int>();
                            if (deploymentGetId.OtherIds.Columns["assetunique"] != null)
                                if (deploymentGetId.OtherIds.Columns.Contains("assetunique") &&
                                    !deploymentGetId.OtherIds.Columns.Contains("assetname"))
                                {
                                    try
                                    {
                                        deploymentGetId.OtherIds.Columns["assetunique"].ColumnName =
                                            "assetname";
                                    }
                                    catch
                                    {
                                    }
                                }

                            if (package.Filters != null)
                            {
                                List<string> columns = new List<string>();
                                Dictionary<string, object> values =
                                    JsonConvert.DeserializeObject<Dictionary<string, object>>(
                                        package.Filters);
                                if (values != null)
                                {
                                    Dictionary<string, string> dictionary =
                                        ((JObject)values["filters"]).ToObject<Dictionary<string,
                                            string>>();
                                    string dateFomat = values["dateFomat"].ToString();
                                    foreach (DataColumn column in deploymentGetId.OtherIds.Columns)
                                    {
                                        if (column.DataType == typeof(DateTime))
                                        {
                                            columns.Add(column.ColumnName);
                                        }
                                    }

                                    bool firstRow = true;
                                    if (dictionary != null)
                                    {
                                        foreach (var current in dictionary)
                                        {
                                            if (columns.Contains(current.Key))
                                                correctIds = (from e in deploymentGetId.OtherIds.AsEnumerable()
                                                              where e[current.Key] != DBNull.Value
                                                              where
                                                                  ((DateTime)e[current.Key]).ToString(dateFomat)
                                                                  .Contains(current.Value)
                                                              select (int) e["assetid"]).ToList();
                                            else
                                            {
                                                if (firstRow)
                                                    where = where + " Convert([" + current.Key +
                                                             "], 'System.String') like '%" + current.Value +
                                                             "%'";
                                                else
                                                    where = where + " and Convert([" + current.Key +
                                                             "], 'System.String') like '%" + current.Value +
                                                             "%'";
                                                firstRow = false;
                                            }
                                        }
                                    }
                                }
                            }

                            reportIds =
                                (from x in deploymentGetId.OtherIds.Select(@where) select (int) x["assetid"])
                                .ToList();
                            view = correctIds.Count > 0
                                ? reportIds.Intersect(correctIds).ToList()
                                : reportIds;
                            if (view.Count > 0)
                            {
                                deploymentGetId.OtherIds = new DataTable();
                                deploymentGetId.OtherIds.Columns.Add("AssetID");
                                foreach (int num in view)
                                    deploymentGetId.OtherIds.Rows.Add(num);
                            }
                        }
                    }
                }
                else
                {
                    linkType = package.LinkType;
                    // A selection link reads the explicit asset list stored in
                    // tsysPackageScheduleAsset, matched on ScheduleID against the package's
                    // PackageScheduleID, and keeps type -1 assets scanned by this server. Other
                    // servers' picks go to OtherIds.
                    if (linkType.ToString() == "2")
                    {
                        package.Destination = "Selection";
                        if (assetIdCheck)
                            deploymentGetId.Ids = myDb.ExecuteDataset(
                                "select tsysPackageScheduleAsset.AssetID from tsysPackageScheduleAsset inner join tblAssets on tsysPackageScheduleAsset.AssetID = tblAssets.AssetID where ScheduleID = @PackageScheduleID and tblAssets.Assettype = @Assettype and tblAssets.Scanserver = @Scanserver and tblAssets.assetid = @Assetid",
                                myDb.NewDBParameter("@PackageScheduleID", package.PackageScheduleID),
                                myDb.NewDBParameter("@Scanserver", scanConfig.ThisServer),
                                myDb.NewDBParameter("@Assettype", -1),
                                myDb.NewDBParameter("@Assetid", package.AssetID));
                        else
                        {
                            deploymentGetId.Ids = myDb.ExecuteDataset(
                                "select tsysPackageScheduleAsset.AssetID from tsysPackageScheduleAsset inner join tblAssets on tsysPackageScheduleAsset.AssetID = tblAssets.AssetID where ScheduleID = @PackageScheduleID and tblAssets.Assettype = @Assettype and tblAssets.Scanserver = @Scanserver",
                                myDb.NewDBParameter("@PackageScheduleID", package.PackageScheduleID),
                                myDb.NewDBParameter("@Scanserver", scanConfig.ThisServer),
                                myDb.NewDBParameter("@Assettype", -1));
                            if (scanConfig.TsysAsServersCache.GetData().Any())
                                deploymentGetId.OtherIds = myDb.ExecuteDataset(
                                    "select tsysPackageScheduleAsset.AssetID from tsysPackageScheduleAsset inner join tblAssets on tsysPackageScheduleAsset.AssetID = tblAssets.AssetID where ScheduleID = @PackageScheduleID and tblAssets.Assettype = @Assettype and tblAssets.Scanserver <> @Scanserver",
                                    myDb.NewDBParameter("@PackageScheduleID", package.PackageScheduleID),
                                    myDb.NewDBParameter("@Scanserver", scanConfig.ThisServer),
                                    myDb.NewDBParameter("@Assettype", -1));
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // The error is only logged, and callers get partly filled or empty tables, which they
            // treat as having no assets.
            Logger.LogSection(LogSection.Deployment, LogLevel.Verbose, ex,
                "Error getting assetids. Link: " + package.LinkType);
        }
        finally
        {
            // Callers read Rows.Count on both tables without a null check, so an empty table
            // replaces any null here, for example after a query that returned null.
            if (deploymentGetId.Ids == null) deploymentGetId.Ids = new DataTable();
            if (deploymentGetId.OtherIds == null) deploymentGetId.OtherIds = new DataTable();
        }

        return deploymentGetId;
    }
}
