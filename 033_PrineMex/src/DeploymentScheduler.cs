/*
 * Schedules package deployments for this scan server and feeds the shared deployment queues held
 * in settings.PackageDeploymentQueuesV2. RunScheduledDeployments turns each schedule row into a
 * DeploymentPackage. A run-now package has its target assets resolved at once, and one copy per
 * asset is pushed onto the run-now list; other packages are parked on the after-scan or schedule
 * list. ProcessPackageSchedulesAsync first matches queued scanned asset IDs against the after-scan
 * packages, then walks a snapshot of the schedule list and runs each package that is due.
 * GetAssetIds picks a report, asset group or asset selection lookup by LinkType, and splits the
 * result into assets scanned by this server and assets of other servers. The lists are read and
 * changed only inside lock blocks on their matching lock objects, while the after-scan asset queue
 * is read through Count and TryDequeue without a lock.
 */
using PrineMex.BL;
using PrineMex.BL.Deployment;
using PrineMex.DL;
using PrineMex.DL.Repositories;
using PrineMex.DL.Toolkit;
using PrineMex.Domain.Deployment;
using PrineMex.Domain.Scanning;
using PrineMex.IBL;
using PrineMex.Utilities;
using PrineMex.Utilities.BaseClasses;
using PrineMex.Utilities.Data;
using PrineMex.Utilities.IpAddresses;
using PrineMex.Utilities.Strings;
using Ralvorix.Scanning;
using PrineMex;
using PrineMex.Deployment;
using PrineMex.Logging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Management;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using PrineMex.Interfaces;

internal static class DeploymentScheduler
{
    /// <summary>
    /// Resolved once from the container when the type is first used; PerformPreChecks uses it for
    /// the WMI access check and PerformIpScan uses it for the IP refresh.
    /// </summary>
    private static readonly IComputerScanning _computerScanning = DiContainer.GetInstance<IComputerScanning>();
    private static readonly ITaskHandler _taskHandler = DiContainer.GetInstance<ITaskHandler>();
    /// <summary>
    /// Built directly with its repository and a new DbContextFactory, and shared by every call; it
    /// supplies the schedule rows that RunScheduledDeployments walks.
    /// </summary>
    private static readonly ISystemPackageScheduleManager _sysPackScheduleManager = new SystemPackageScheduleManager(new SystemPackageScheduleRepository(new DbContextFactory()));
    /// <summary>
    /// Opens the caller's connection and reuses it to record the execution of run-now packages.
    /// Each schedule row goes down exactly one of three branches: run now, deploy after scan, or
    /// regular schedule. An exception on any row stops the remaining rows for this call and is
    /// logged at info level, so work already queued stays queued.
    /// </summary>
    public static void RunScheduledDeployments(IDbConnection conn, IDB agentDb, IScanConfig settings, IDateTimeService dateTimeService, IAssetFactory assetFactory)
    {
        try
        {
            // Opened before the loop because UpdatePackageExecution in the run-now branch writes
            // through this same connection.
            agentDb.OpenConn(conn);
            // The using block disposes the table after the loop; only schedules for this server's
            // name are requested.
            using (DataTable packageSchedules = _sysPackScheduleManager.GetDeploymentSchedulesToHandleV2(settings.ThisServer))
            {
                foreach (DataRow dr in packageSchedules.Rows)
                {
                    // Before the package is built, the row itself is normalised in place, because
                    // GetPackageFromScheduleRow writes default values back into the DataRow.
                    var tempPackage = GetPackageFromScheduleRow(dr, dateTimeService, assetFactory);

                    if (tempPackage.RunNow)
                    {
                        PackageDeploymentQueuesV2 packageDeploymentQueues = settings.PackageDeploymentQueuesV2;

                        // LastRun is stamped with database time before UpdatePackageExecution, so
                        // the stored execution time matches the time of this run.
                        tempPackage.LastRun = dateTimeService.GetDatabaseDateTime();
                        DeploymentConfig.UpdatePackageExecution(conn, tempPackage, 0, agentDb, settings, dateTimeService);
                        // When the lookup throws before it returns a result, getId is null. The
                        // branches below cope with that, because getId?.Ids.Rows.Count > 0
                        // evaluates to false when getId is null.
                        DeploymentGetId getId = GetAssetIds(tempPackage, false, agentDb, settings);

                        // Trace for a null getId on a non-dynamic package: the first test is
                        // false, the second is false, and the third needs getId != null. The code
                        // therefore falls to the final else and logs "no assets" before ending the
                        // deployment.
                        if (getId?.Ids.Rows.Count > 0)
                        {
                            Logger.LogSection(LogSection.Deployment_v2, LogLevel.Debug, "Type: Run Now");
                            foreach (DataRow row in getId.Ids.Rows)
                            {
                                // Every per-asset entry carries the same totals. For example, 3
                                // local IDs and 2 other-server IDs give each entry AssetCount 3
                                // and OtherAssetCount 2, plus its own AssetID.
                                tempPackage.AssetCount = getId.Ids.Rows.Count;
                                tempPackage.OtherAssetCount = getId.OtherIds.Rows.Count;
                                tempPackage.AssetID = Convert.ToInt32(row["AssetID"]);

                                // A new DeploymentPackage is built from tempPackage for each
                                // asset, because tempPackage.AssetID is overwritten on the next
                                // pass of this loop.
                                var tempPackage2 = new DeploymentPackage(tempPackage);
                                //Update runNow package to Deployment Thread              
                                lock (packageDeploymentQueues.DeploymentRunNowListLock)
                                {
                                    // CheckList is called while the run-now lock is held, so the
                                    // deployment thread never sees the list change part-way
                                    // through.
                                    DeploymentConfig.CheckList(packageDeploymentQueues.DeploymentRunNowList, tempPackage2, settings);
                                }
                            }
                        }
                        else if (getId?.OtherIds.Rows.Count > 0 || tempPackage.IsDynamic)
                        {
                            DeploymentConfig.EndDeployment(tempPackage, agentDb, settings, dateTimeService);
                        }
                        else if (getId != null && !getId.HasAssetIdColumn)
                        {
                            DeploymentConfig.NoAssetId(tempPackage, agentDb, settings);
                            DeploymentConfig.EndDeployment(tempPackage, agentDb, settings, dateTimeService);
                        }
                        else
                        {
                            // Reached when nothing matched and no other case applies, including a
                            // failed lookup that returned null.
                            DeploymentConfig.NoAssets(tempPackage, agentDb, settings);
                            DeploymentConfig.EndDeployment(tempPackage, agentDb, settings, dateTimeService);
                        }

                    }
                    else if (tempPackage.DeployAfterScan)
                    {
                        // After-scan packages are only registered here. Each per-asset run is
                        // started later by CheckRunNowPackagesForAfterScan, as scanned asset IDs
                        // arrive in the after-scan queue.
                        var packageDeploymentQueues = settings.PackageDeploymentQueuesV2;

                        // Membership is tested in both the after-scan list and the process list,
                        // each under its own lock taken in turn and not nested, so a package is
                        // registered at most once while it is waiting or being processed.
                        bool isInAfterScanList = false;
                        lock (packageDeploymentQueues.DeploymentAfterScanListLock)
                        {
                            isInAfterScanList = packageDeploymentQueues.DeploymentAfterScanList.Contains(tempPackage);
                        }

                        bool isInProcessList = false;
                        lock (packageDeploymentQueues.PackageProcessListLock)
                        {
                            isInProcessList = packageDeploymentQueues.PackageProcessList.Contains(tempPackage);
                        }

                        if (!isInAfterScanList && !isInProcessList)
                        {
                            //Add package to Deployment After Scan List
                            lock (packageDeploymentQueues.DeploymentAfterScanListLock)
                            {
                                // The add takes the after-scan lock again, separately from the
                                // membership test above.
                                packageDeploymentQueues.DeploymentAfterScanList.Add(tempPackage);
                            }
                        }
                        else
                        {
                            Logger.LogSection(LogSection.Deployment_v2, LogLevel.Debug, "Package was already contained in the 'Deployment After Scan' or 'Package Process' List");
                        }
                    }
                    else
                    {
                        // Regular schedules are put on DeploymentScheduleList, which
                        // ProcessPackageSchedulesAsync snapshots and checks for due times.
                        PackageDeploymentQueuesV2 packageDeploymentQueues = settings.PackageDeploymentQueuesV2;

                        bool isInScheduleList = false;
                        lock (packageDeploymentQueues.DeploymentScheduleListLock)
                        {
                            isInScheduleList = packageDeploymentQueues.DeploymentScheduleList.Contains(tempPackage);
                        }

                        bool isInProcessList = false;
                        lock (packageDeploymentQueues.PackageProcessListLock)
                        {
                            isInProcessList = packageDeploymentQueues.PackageProcessList.Contains(tempPackage);
                        }

                        // As with the after-scan branch, the package is added only when neither
                        // the schedule list nor the process list already holds it; otherwise a
                        // debug line is logged.
                        if (!isInScheduleList && !isInProcessList)
                        {
                            //Add package to Deployment Scheduler List
                            lock (packageDeploymentQueues.DeploymentScheduleListLock)
                            {
                                packageDeploymentQueues.DeploymentScheduleList.Add(tempPackage);
                            }
                        }
                        else
                        {
                            Logger.LogSection(LogSection.Deployment_v2, LogLevel.Debug, "Package was already contained in the 'Deployment Schedule' or 'Package Process' List");
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // Logged at info level, so a failing schedule query or a bad row stops this pass
            // without rethrowing to the caller.
            Logger.Info(ex, "Scheduling Error: ");
        }

    }

    /// <summary>
    /// Fills defaults into the DataRow in place, then maps its columns onto the long positional
    /// DeploymentPackage constructor. Because the row is edited, the source DataTable also holds
    /// the defaulted values afterwards.
    /// </summary>
    private static DeploymentPackage GetPackageFromScheduleRow(DataRow scheduleRow, IDateTimeService dateTimeService, IAssetFactory assetFactory)
    {

        // A missing LinkType becomes -1. GetAssetIds sends -1 to its default branch, which returns
        // empty tables, and ComputerNotInAssetFound reports it as "No asset collection was
        // defined!".
        if (scheduleRow["LinkType"] == DBNull.Value)
        {
            scheduleRow["LinkType"] = -1;
        }

        // A missing Visible flag defaults to true, so the package counts as visible.
        if (scheduleRow["Visible"] == DBNull.Value)
        {
            scheduleRow["Visible"] = true;
        }

        // RetryTime is capped at 168; for example 200 becomes 168, while 50 stays 50.
        if (Utils.FixDbNullInt(scheduleRow["RetryTime"]) > 168)
        {
            scheduleRow["RetryTime"] = 168;
        }

        // Executor is rewritten only for rows that are not run-now. Run-now rows keep whatever
        // value the Executor column already holds.
        if (!Utils.FixDbNull<bool>(scheduleRow["RunNow"]))
        {
            // DBNull.ToString() returns an empty string, so a null ScheduleName also yields the
            // executor "After Scanning".
            if (string.IsNullOrEmpty(scheduleRow["ScheduleName"].ToString()))
            {
                scheduleRow["Executor"] = "After Scanning";
            }
            else
            {
                scheduleRow["Executor"] = scheduleRow["ScheduleName"];
            }
        }

        // The arguments are positional and must match the constructor's parameter order exactly.
        // StartTime is passed as ticks, and the current database time fills one of the DateTime
        // slots. Values not stored in the schedule row are filled with empty strings, zeros,
        // DateTime.MinValue, a new asset from assetFactory and an empty dictionary.
        return new DeploymentPackage(Utils.FixDbNullInt(scheduleRow["PackageScheduleID"]), Utils.FixDbNullInt(scheduleRow["LinkType"])
            , Utils.FixDbNullInt(scheduleRow["ScheduleID"]), Utils.FixDbNullDateTime(scheduleRow["LastRun"]), Utils.FixDbNullInt(scheduleRow["PackageID"])
            , Utils.FixDbNull<string>(scheduleRow["Reportquery"]), Utils.FixDbNullInt(scheduleRow["AssetGroupID"]), Utils.FixDbNullDateTime(scheduleRow["StartTime"]).Ticks
            , Utils.FixDbNull<byte>(scheduleRow["WeekDays"]), Utils.FixDbNullInt(scheduleRow["MonthDays"]), Utils.FixDbNull<long>(scheduleRow["Interval"])
            , Utils.FixDbNullInt(scheduleRow["Timeout"]), Utils.FixDbNull<bool>(scheduleRow["Rescan"])
            , Utils.FixDbNull<bool>(scheduleRow["RunNow"]), Utils.FixDbNull<bool>(scheduleRow["Dynamic"]), Utils.FixDbNull<bool>(scheduleRow["Visible"])
            , Utils.FixDbNull<string>(scheduleRow["PackageName"]), Utils.FixDbNull<string>(scheduleRow["ScheduleName"]), string.Empty
            , Utils.FixDbNull<string>(scheduleRow["Executor"]), Utils.FixDbNullInt(scheduleRow["ShutdownOption"]), Utils.FixDbNullInt(scheduleRow["ShutdownTime"]), string.Empty
            , Utils.FixDbNull<bool>(scheduleRow["WOL"]), Utils.FixDbNullInt(scheduleRow["WOLTime"]), DateTime.MinValue, false, Utils.FixDbNull<string>(scheduleRow["ReportParams"])
            , Utils.FixDbNull<string>(scheduleRow["Filters"]), Utils.FixDbNull<bool>(scheduleRow["DeployAfterScan"])
            , Utils.FixDbNullInt(scheduleRow["RetryTime"]), dateTimeService.GetDatabaseDateTime(), DateTime.MinValue
            , Utils.FixDbNull<ExecutionMode>(scheduleRow["RunMode"]), 0, 0, assetFactory.Create()
            , string.Empty, string.Empty, string.Empty, string.Empty, string.Empty.StringToSecureString(), string.Empty, string.Empty, 0, string.Empty
            , string.Empty, string.Empty, string.Empty, Utils.FixDbNull<bool>(scheduleRow["HasChanged"]), 0, 0, new Dictionary<int, string>());
    }

    /// <summary>
    /// Runs one pass over the scheduled packages. It first handles after-scan matches, then runs
    /// each due package in a snapshot of the schedule list, with a short pause after each package.
    /// </summary>
    public static async Task ProcessPackageSchedulesAsync(IDB agentDb, IScanConfig settings, IDateTimeService dateTimeService)
    {
        // Invariant culture keeps date and number formatting in this pass independent of the
        // machine's regional settings.
        Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
        try
        {
            CheckRunNowPackagesForAfterScan(agentDb, settings, dateTimeService);
            // Works on a copy taken under the schedule lock, so the shared DeploymentScheduleList
            // is never changed here and its entries stay registered for later passes.
            var currentPackages = GetDeploymentSchedules(settings);
            // FindPackageToRun returns the first entry of the snapshot, and Remove drops it, so
            // each snapshot entry is visited once and the loop ends when the copy is empty.
            while (FindPackageToRun(currentPackages, out var package))
            {
                currentPackages.Remove(package);
                
                DateTime currentTime = dateTimeService.GetDatabaseDateTime();
                // Packages with Interval 0, or whose schedule has just changed, use the
                // one-argument GetNextSchedule(LastRun). All other packages also pass the current
                // database time.
                DateTime nextSchedule = package.Interval == 0 || package.HasChanged
                    ? Schedule.CreateSchedule(package.StartTime, package.Interval, package.WeekDays, (uint)package.MonthDays).GetNextSchedule(package.LastRun)
                    : Schedule.CreateSchedule(package.StartTime, package.Interval, package.WeekDays, (uint)package.MonthDays).GetNextSchedule(package.LastRun, currentTime);
                
                // The change flag is cleared both in memory and in tsysPackageSchedule, so later
                // passes use the two-argument overload again.
                if (package.HasChanged)
                {
                    package.HasChanged = false;
                    agentDb.ExecuteDataset("update [tsysPackageSchedule] set HasChanged = @HasChanged where PackageScheduleID = @PackageScheduleID"
                        , agentDb.NewDBParameter("@HasChanged", 0)
                        , agentDb.NewDBParameter("@PackageScheduleID", package.PackageScheduleID));
                }
                
                // A package is due when the next time is not after now. A zero-tick value, such as
                // DateTime.MinValue, never triggers a run. For example, with now at 10:00, a next
                // time of 09:30 runs the package, while 10:05 waits for a later pass.
                if (nextSchedule <= currentTime && nextSchedule.Ticks != 0)
                {
                    var packageDeploymentQueues = settings.PackageDeploymentQueuesV2;
                    package.LastRun = currentTime;
                    Logger.LogSection(LogSection.Deployment_v2, LogLevel.Debug, "Schedule 'OK' or 'Run Now'.");
                    // The asset lookup and the branches below mirror the run-now handling in
                    // RunScheduledDeployments, including the cases for a null result.
                    DeploymentGetId getId = GetAssetIds(package, false, agentDb, settings);

                    if (getId?.Ids.Rows.Count > 0)
                    {
                        foreach (DataRow row in getId.Ids.Rows)
                        {
                            package.AssetCount = getId.Ids.Rows.Count;
                            package.OtherAssetCount = getId.OtherIds.Rows.Count;
                            package.AssetID = Convert.ToInt32(row["AssetID"]);

                            // A fresh DeploymentPackage is built for each asset, so every run-now
                            // entry keeps the AssetID set just above.
                            var tempPackage = new DeploymentPackage(package);
                            lock (packageDeploymentQueues.DeploymentRunNowListLock)
                            {
                                DeploymentConfig.CheckList(packageDeploymentQueues.DeploymentRunNowList, tempPackage, settings);
                            }
                        }
                    }
                    else if (getId?.OtherIds.Rows.Count > 0 || package.IsDynamic)
                    {
                        // This branch is reached when no local asset matched. If other servers own
                        // matching assets, or the group is dynamic, the deployment is only ended,
                        // and no "no assets" entry is written.
                        DeploymentConfig.EndDeployment(package, agentDb, settings, dateTimeService);
                    }
                    else if (getId != null && !getId.HasAssetIdColumn)
                    {
                        DeploymentConfig.NoAssetId(package, agentDb, settings);
                        DeploymentConfig.EndDeployment(package, agentDb, settings, dateTimeService);
                    }
                    else
                    {
                        DeploymentConfig.NoAssets(package, agentDb, settings);
                        DeploymentConfig.EndDeployment(package, agentDb, settings, dateTimeService);
                    }

                    //Update last run datetime of package schedule to current time
                    using (IDbConnection conn = agentDb.NewDbConnection(settings.ConnectionString))
                    {
                        agentDb.OpenConn(conn);
                        DeploymentConfig.UpdatePackageExecution(conn, package, 0, agentDb, settings, dateTimeService);
                    }
                }
                // Waits 10 ms after every snapshot entry, whether or not it was due.
                await Task.Delay(10);
            }
        }
        catch (Exception ex)
        {
            // Any exception ends the pass; the snapshot entries not yet visited remain on the
            // shared list and are retried on the next call.
            Logger.LogSection(LogSection.Deployment_v2, LogLevel.Debug, ex, "Deployment CheckPackageSchedule: ");
        }
    }

    /// <summary>
    /// Drains the queue of scanned asset IDs. Each ID is tested against every after-scan package,
    /// and each package whose target set contains that asset is queued to run now.
    /// </summary>
    private static void CheckRunNowPackagesForAfterScan(IDB agentDb, IScanConfig settings, IDateTimeService dateTimeService)
    {
        PackageDeploymentQueuesV2 packageDeploymentQueues = settings.PackageDeploymentQueuesV2;

        // The list count is read once, under its lock, before the loop. If the after-scan list is
        // empty at that point, the queue is left undrained until a later call.
        int afterScanQueueCount = packageDeploymentQueues.AfterScanDeployQueue.Count;

        int afterScanListCount;
        lock (packageDeploymentQueues.DeploymentAfterScanListLock)
        {
            afterScanListCount = packageDeploymentQueues.DeploymentAfterScanList.Count;
        }

        // Example: with 3 queued IDs and 2 after-scan packages, the loop dequeues 3 times and each
        // dequeue runs 2 lookups.
        while (afterScanQueueCount > 0 && afterScanListCount > 0)
        {
            // When TryDequeue fails because another consumer emptied the queue, nothing happens
            // and the count is re-read at the end of the loop.
            if (packageDeploymentQueues.AfterScanDeployQueue.TryDequeue(out string assetid))
            { 
                //Get only 'After Scanning' collection. No timespan/datetime needed because it also needs to be checked so this scan.
                List<DeploymentPackage> afterScanPackages;
                lock (packageDeploymentQueues.DeploymentAfterScanListLock)
                {
                    // The list is copied under its lock so the database lookups below run without
                    // holding it.
                    afterScanPackages = new List<DeploymentPackage>(packageDeploymentQueues.DeploymentAfterScanList);
                }

                foreach (DeploymentPackage package in afterScanPackages)
                {
                    // The scanned ID is parsed with Convert.ToInt32. A non-numeric ID throws out
                    // of this method, into the catch block of ProcessPackageSchedulesAsync.
                    var packageEdit = new DeploymentPackage(package)
                    {
                        AssetID = Convert.ToInt32(assetid)
                    };
                    // Passing true narrows each lookup to the single asset held in
                    // packageEdit.AssetID.
                    var getId = GetAssetIds(packageEdit, true, agentDb, settings);

                    //Check if deploym8ent needs to be done on current asset
                    if (getId?.Ids.Rows.Count > 0)
                    {
                        foreach (DataRow row in getId.Ids.Rows)
                        {
                            // The comparison is done on strings; for example, a dequeued "42"
                            // matches a row whose AssetID value prints as "42".
                            if (assetid == row["AssetID"].ToString())
                            {
                                //Update 'LastRun' to current time
                                packageEdit.LastRun = dateTimeService.GetDatabaseDateTime();

                                lock (packageDeploymentQueues.DeploymentRunNowListLock)
                                {
                                    //Update 'runNow' package to Deployment Thread
                                    DeploymentConfig.CheckList(packageDeploymentQueues.DeploymentRunNowList, packageEdit, settings);
                                }
                                // After the first matching row the search stops, so each package
                                // is queued at most once per scanned asset.
                                break;
                            }
                        }
                    }
                }
            }

            // Only the queue count is re-read, so IDs added while the loop runs are processed in
            // this same call.
            afterScanQueueCount = packageDeploymentQueues.AfterScanDeployQueue.Count;
        }
    }

    /// <summary>
    /// Chooses the lookup by LinkType: 0 is report, 1 is asset group, 2 is asset selection, and any
    /// other value, including -1, gives two empty tables. An exception is logged, and the method
    /// returns null when rows had not been assigned yet. The getId list is filled only by the
    /// report path.
    /// </summary>
    private static DeploymentGetId GetAssetIds(DeploymentPackage package, bool isAfterScan, IDB agentDb, IScanConfig settings)
    {
        var getId = new List<int>();
        DeploymentGetId rows = null;
        try
        {
            switch (package.LinkType)
            {
                case 0:
                    rows = GetAssetIdsFromReport(package, isAfterScan, agentDb, settings, getId);
                    break;
                case 1:
                    rows = GetAssetIdsFromAssetGroup(package, isAfterScan, agentDb, settings);
                    break;
                case 2:
                    rows = GetAssetIdsFromAssetSelection(package, isAfterScan, agentDb, settings);
                    break;
                default:
                    rows = new DeploymentGetId
                    {
                        Ids = new DataTable(),
                        OtherIds = new DataTable(),
                    };
                    break;
            }
        }
        catch (Exception ex)
        {
            Logger.LogSection(LogSection.Deployment_v2, LogLevel.Debug, ex, $"Error getting assetids. Link: {package.LinkType}");
        }
        finally
        {
            // A returned result never holds null tables, so callers only have to check the table contents.
            if (rows != null)
            {
                if (rows.Ids == null) { rows.Ids = new DataTable(); }
                if (rows.OtherIds == null) { rows.OtherIds = new DataTable(); }
            }
        }

        return rows;
    }

    /// <summary>
    /// Runs the package's report, applies the JSON column filters to its rows, and keeps the IDs
    /// that are type -1 assets in tblAssets. These are split into assets scanned by this server
    /// (Ids) and assets of other servers (OtherIds). It also sets package.Destination, which later
    /// log entries copy.
    /// </summary>
    private static DeploymentGetId GetAssetIdsFromReport(DeploymentPackage package, bool isAfterScan, IDB agentDb, IScanConfig settings, List<int> getId)
    {
        var rows = new DeploymentGetId
        {
            Ids = new DataTable(),
            OtherIds = new DataTable(),
        };
        package.Destination = "Report";

        //Get AssetID's from report once
        //Donot execute query if asset selection is chosen
        if (!string.IsNullOrEmpty(package.Reportquery))
        {
            // This call can throw, for example on SQL errors. The exception propagates to
            // GetAssetIds, which logs it.
            var rowsAfterFilters = GetRowsFromReport(package, isAfterScan, agentDb, settings);

            //Donot get ids from report if scan is not run for added assets
            if (isAfterScan && rowsAfterFilters.Rows.Count == 0)
            {
                return rows;
            }

            var assetIdsFromQuery = new List<int>();
            var filter = new StringBuilder();
            var dateFilteredIds = new List<int>();

            if (rowsAfterFilters.Rows.Count > 0)
            {
                //Get assetids of assets by report
                if (package.Filters != null)
                {
                    // Filters must be a JSON object with a "filters" object of string pairs and a
                    // "dateFomat" string. A missing key throws a KeyNotFoundException, which
                    // GetAssetIds catches.
                    var obj = JsonConvert.DeserializeObject<Dictionary<string, object>>(package.Filters);

                    //Convert filters to query and apply on datatable
                    if (obj != null)
                    {
                        var filters = ((Newtonsoft.Json.Linq.JObject)obj["filters"]).ToObject<Dictionary<string, string>>();
                        // Filter keys are matched against these DateTime column names with a
                        // case-sensitive List.Contains.
                        var columns = rowsAfterFilters.Columns.Cast<DataColumn>().Where(x => x.DataType == typeof(DateTime)).Select(x => x.ColumnName).ToList();

                        if (filters != null)
                        {
                            var dateFomat = obj["dateFomat"].ToString();
                            foreach (var item in filters)
                            {
                                //skip date columns
                                if (columns.Contains(item.Key))
                                {
                                    // Each row's date is formatted with dateFomat and matched as a
                                    // substring. For example, the value "05" matches any row whose
                                    // formatted date contains "05"; null dates never match.
                                    dateFilteredIds = rowsAfterFilters.AsEnumerable().Where(x => x[item.Key] != DBNull.Value && ((DateTime)x[item.Key]).ToString(dateFomat).Contains(item.Value)).Select(x => (int)x["assetid"]).ToList();
                                }
                                else
                                {
                                    // Example: the filters {Domain:"corp", Model:"x'1"} become "
                                    // Convert([Domain], 'System.String') like '%corp%' and
                                    // Convert([Model], 'System.String') like '%x''1%'".
                                    filter.Append((filter.Length == 0 ? " Convert([" + item.Key + "], 'System.String') like '%" + EscapeFilterValue(item.Value) + "%'" : " and Convert([" + item.Key + "], 'System.String') like '%" + EscapeFilterValue(item.Value) + "%'"));
                                }
                            }
                        }
                    }
                }

                // An empty expression makes DataTable.Select return every row. The (int) cast
                // needs the assetid values to be boxed ints, otherwise it throws to GetAssetIds.
                var rowsBeforeFilters = rowsAfterFilters.Select(filter.ToString()).Select(x => (int)x["assetid"]).ToList();
                // Date matches narrow the result only when at least one row matched a date filter.
                // An empty dateFilteredIds list leaves just the text-filtered IDs.
                assetIdsFromQuery = dateFilteredIds.Count > 0 ? rowsBeforeFilters.Intersect(dateFilteredIds).ToList() : rowsBeforeFilters;
            }

            if (assetIdsFromQuery.Count > 0)
            {
                // Loads this server's type -1 asset IDs into the caller's getId list.
                using (DataTable htDt = agentDb.ExecuteDataset("SELECT AssetID from tblassets where scanserver = @server and assettype = -1 order by assetid", agentDb.NewDBParameter("@server", settings.ThisServer)))
                {
                    getId.AddRange(htDt.Rows.Cast<DataRow>().Select(dr => Convert.ToInt32(dr["AssetID"])));
                }

                assetIdsFromQuery.Sort();

                // Intersect follows the order of getId and drops duplicates. For example, getId
                // [3,5,8] and query IDs [8,3,9] give [3,8].
                List<int> rowNew = getId.Intersect(assetIdsFromQuery).ToList();
                // Columns.Add(name) creates a string column, so IDs are stored as text and callers
                // read them back with Convert.ToInt32.
                rows.Ids.Columns.Add("AssetID");
                foreach (int id in rowNew)
                {
                    rows.Ids.Rows.Add(id);
                }

                // Other servers' assets are collected only when TsysAsServersCache returns at
                // least one entry.
                if (settings.TsysAsServersCache.GetData().Any())
                {
                    using (DataTable htDt2 =
                        agentDb.ExecuteDataset("SELECT AssetID from tblassets where scanserver <> @server and assettype = -1 order by assetid", agentDb.NewDBParameter("@server", settings.ThisServer)))
                    {
                        var getId2 = new List<int>();
                        getId2.AddRange(htDt2.Rows.Cast<DataRow>().Select(dns =>
                              {
                                  return Convert.ToInt32(dns["AssetID"]);
                              }));

                        assetIdsFromQuery.Sort();
                        List<int> rowNew2 = getId2.Intersect(assetIdsFromQuery).ToList();
                        rows.OtherIds.Columns.Add("AssetID");
                        foreach (int id in rowNew2)
                        {
                            rows.OtherIds.Rows.Add(id);
                        }
                    }
                }
            }
            else
            {
                // Reached when nothing matched. The HasAssetIdColumn flag lets callers tell a
                // report without an AssetID column apart from a report with no matching assets.
                if (!rowsAfterFilters.Columns.Contains("AssetID"))
                {
                    rows.HasAssetIdColumn = false;
                    return rows;
                }
                
                if (rowsAfterFilters.Columns.Contains("AssetID"))
                {
                    rows.HasAssetIdColumn = true;
                }
            }
        }
        else
        {
            // An empty report query leaves both tables empty, so the caller treats the package as
            // having no assets.
            Logger.LogSection(LogSection.Deployment_v2, LogLevel.Debug, $"Report has no query. Link: {package.LinkType}");
        }

        return rows;
    }

    /// <summary>
    /// Builds and runs the report SQL. Queries that contain web30rep, web40rep or web50rep
    /// (compared without regard to case) go through GetReportSQL without parameters. Other queries
    /// go through GetNoReportSQL with parameters taken from ReportParams.
    /// </summary>
    private static DataTable GetRowsFromReport(DeploymentPackage package, bool isAfterScan, IDB agentDb, IScanConfig settings)
    {
        List<IDbDataParameter> cmds = new List<IDbDataParameter>();
        string sql = string.Empty;

        //Skip for web3.0 reports
        if (!package.Reportquery.CaseInsensitiveContains("web30rep") && !package.Reportquery.CaseInsensitiveContains("web40rep") && !package.Reportquery.CaseInsensitiveContains("web50rep"))
        {
            if (package.ReportParams != null)
            {
                // ReportParams holds entries separated by ";-;", each in the form name=value.
                // Values may contain '=', which is put back; for example "@a=x=y;-;@b=1" gives @a
                // "x=y" and @b "1", and an entry with no '=' gets an empty value.
                string[] files = package.ReportParams.Split(new[] { ";-;" }, StringSplitOptions.RemoveEmptyEntries);

                foreach (string file in files)
                {
                    string[] temp = file.Split('=');
                    string key = temp[0];

                    var val = new StringBuilder();
                    for (int z = 1; z < temp.Length; z++)
                    {
                        val.Append(val.Length == 0 ? temp[z] : '=' + temp[z]);
                    }

                    cmds.Add(agentDb.NewDBParameter(key, val.ToString()));
                }

                // @server is added only when ReportParams is not null.
                cmds.Add(agentDb.NewDBParameter("@server", settings.ThisServer));
            }
            sql = agentDb.GetNoReportSQL(package.Reportquery);
        }
        else
        {
            sql = agentDb.GetReportSQL(package.Reportquery);
        }

        DataTable rows;
        if (!isAfterScan)
        {
            rows = agentDb.ExecuteDataset(sql, cmds.ToArray());
        }
        else
        {
            // For an after-scan check, the report becomes a subquery filtered to the single
            // integer AssetID. This needs the report to output a column named Assetid.
            rows = agentDb.ExecuteDataset($"SELECT a.Assetid FROM ({sql}) a WHERE a.AssetID = {package.AssetID}", cmds.ToArray());
        }

        if (rows.Rows.Count > 0)
        {
            // Renames are applied only when rows came back. computername becomes AssetID only when
            // the report has no AssetID column of its own.
            if (rows.Columns["computername"] != null)
            {
                if (!rows.Columns.Contains("AssetID"))
                {
                    ChangeColumnName(rows, "computername", "AssetID");
                }
            }

            if (rows.Columns["assetunique"] != null)
            {
                if (rows.Columns.Contains("assetunique") && !rows.Columns.Contains("assetname"))
                {
                    ChangeColumnName(rows, "assetunique", "assetname");
                }
            }
        }
        return rows;
    }

    /// <summary>
    /// Renames a column and logs, instead of throwing, when the rename fails, for example because
    /// the column is missing or the new name already exists.
    /// </summary>
    private static void ChangeColumnName(DataTable dt, string originalColumn, string newColumn)
    {
        try
        {
            dt.Columns[originalColumn].ColumnName = newColumn;
        }
        catch
        {
            Logger.LogSection(LogSection.Report, LogLevel.Error, "Could not rename DataTable column " + originalColumn + " to " + newColumn);
        }
    }

    /// <summary>
    /// Reads the assets stored for this schedule in tsysPackageScheduleAsset, matching ScheduleID
    /// to the package's PackageScheduleID and keeping type -1 assets. An after-scan check adds the
    /// single-asset filter and skips the other-server query.
    /// </summary>
    private static DeploymentGetId GetAssetIdsFromAssetSelection(DeploymentPackage package, bool isAfterScan, IDB agentDb, IScanConfig settings)
    {
        var rows = new DeploymentGetId
        {
            Ids = new DataTable(),
            OtherIds = new DataTable()
        };
        package.Destination = "Selection";

        if (isAfterScan)
        {
            rows.Ids = agentDb.ExecuteDataset("select tsysPackageScheduleAsset.AssetID from tsysPackageScheduleAsset inner join tblAssets on tsysPackageScheduleAsset.AssetID = tblAssets.AssetID where ScheduleID = @PackageScheduleID and tblAssets.Assettype = @Assettype and tblAssets.Scanserver = @Scanserver and tblAssets.assetid = @Assetid",
                agentDb.NewDBParameter("@PackageScheduleID", package.PackageScheduleID), agentDb.NewDBParameter("@Scanserver", settings.ThisServer), agentDb.NewDBParameter("@Assettype", -1), agentDb.NewDBParameter("@Assetid", package.AssetID));
        }
        else
        {
            rows.Ids = agentDb.ExecuteDataset("select tsysPackageScheduleAsset.AssetID from tsysPackageScheduleAsset inner join tblAssets on tsysPackageScheduleAsset.AssetID = tblAssets.AssetID where ScheduleID = @PackageScheduleID and tblAssets.Assettype = @Assettype and tblAssets.Scanserver = @Scanserver",
                agentDb.NewDBParameter("@PackageScheduleID", package.PackageScheduleID), agentDb.NewDBParameter("@Scanserver", settings.ThisServer), agentDb.NewDBParameter("@Assettype", -1));

            if (settings.TsysAsServersCache.GetData().Any())
            {
                rows.OtherIds = agentDb.ExecuteDataset("select tsysPackageScheduleAsset.AssetID from tsysPackageScheduleAsset inner join tblAssets on tsysPackageScheduleAsset.AssetID = tblAssets.AssetID where ScheduleID = @PackageScheduleID and tblAssets.Assettype = @Assettype and tblAssets.Scanserver <> @Scanserver",
                    agentDb.NewDBParameter("@PackageScheduleID", package.PackageScheduleID), agentDb.NewDBParameter("@Scanserver", settings.ThisServer), agentDb.NewDBParameter("@Assettype", -1));
            }
        }

        return rows;
    }

    /// <summary>
    /// Resolves an asset group into this server's and other servers' asset IDs, and sets
    /// package.Destination to "Group". Dynamic groups are built through DynamicGroupRepository;
    /// static groups are read from tblAssetGroupLink. Outside after-scan checks, the rows are then
    /// reduced by GetNewIdRowsForPackage to an AssetID-only table.
    /// </summary>
    private static DeploymentGetId GetAssetIdsFromAssetGroup(DeploymentPackage package, bool isAfterScan, IDB agentDb, IScanConfig settings)
    {
        var rows = new DeploymentGetId
        {
            Ids = new DataTable(),
            OtherIds = new DataTable()
        };
        // A null package returns empty tables before Destination is touched.
        if (package == null)
        {
            return rows;
        }
        package.Destination = "Group";

        if (package.IsDynamic)
        {
            var sqldt = new DynamicGroupRepository();
            // An asset ID of 0 is passed for the full group, and the scanned asset's ID for an
            // after-scan check. The fourth argument is true for this server's list and false for
            // the OtherIds list.
            rows.Ids = sqldt.Querybuilder(package.AssetGroupID, settings.ThisServer, isAfterScan == false ? 0 : package.AssetID, true, true);

            if (settings.TsysAsServersCache.GetData().Any())
            {
                rows.OtherIds = sqldt.Querybuilder(package.AssetGroupID, settings.ThisServer, isAfterScan == false ? 0 : package.AssetID, false, true);
            }
        }
        else if (isAfterScan)
        {
            // The after-scan query adds A.AssetID = @AssetID, so at most the scanned asset is
            // returned, and its rows are not run through the filters below.
            rows.Ids = agentDb.ExecuteDataset(@"select A.AssetName, A.AssetID, tsysAssetTypes.AssetTypeIcon10 As icon,  A.Ipaddress AS [IP Address], tsysAssetTypes.AssetTypename AS Type, A.Domain, A.Description,tblACus.Manufacturer, tblACus.Model, tblACus.Location, tsysIPLocations.IPLocation,tblACus.State AS Thestate, A.Lastseen AS [Last successful scan] from tblAssetGroupLink AGL inner join tblAssets A on AGL.AssetID = A.AssetID
                                    LEFT OUTER JOIN tsysIPLocations ON A.LocationID = tsysIPLocations.LocationID
                                    inner join tblAssetCustom as tblACus on A.AssetID = tblACus.AssetID 
                                    Inner Join tsysAssetTypes On A.Assettype = tsysAssetTypes.AssetType 
                                    where AGL.AssetGroupID = @AssetGroupID and A.Assettype = @Assettype and Scanserver = @Scanserver and A.AssetID = @AssetID",
                agentDb.NewDBParameter("@AssetGroupID", package.AssetGroupID.ToString()), agentDb.NewDBParameter("@Scanserver", settings.ThisServer), agentDb.NewDBParameter("@Assettype", -1), agentDb.NewDBParameter("@AssetID", package.AssetID));
        }
        else
        {
            rows.Ids = agentDb.ExecuteDataset(@"select A.AssetName, A.AssetID, tsysAssetTypes.AssetTypeIcon10 As icon,  A.Ipaddress AS [IP Address], tsysAssetTypes.AssetTypename AS Type, A.Domain, A.Description,tblACus.Manufacturer, tblACus.Model, tblACus.Location, tsysIPLocations.IPLocation,tblACus.State AS Thestate, A.Lastseen AS [Last successful scan] from tblAssetGroupLink AGL inner join tblAssets A on AGL.AssetID = A.AssetID
                                    LEFT OUTER JOIN tsysIPLocations ON A.LocationID = tsysIPLocations.LocationID
                                    inner join tblAssetCustom as tblACus on A.AssetID = tblACus.AssetID 
                                    Inner Join tsysAssetTypes On A.Assettype = tsysAssetTypes.AssetType 
                                    where AGL.AssetGroupID = @AssetGroupID and A.Assettype = @Assettype and Scanserver = @Scanserver",
                agentDb.NewDBParameter("@AssetGroupID", package.AssetGroupID.ToString()), agentDb.NewDBParameter("@Scanserver", settings.ThisServer), agentDb.NewDBParameter("@Assettype", -1));

            if (settings.TsysAsServersCache.GetData().Any())
            {
                rows.OtherIds = agentDb.ExecuteDataset(@"select A.AssetName, A.AssetID, tsysAssetTypes.AssetTypeIcon10 As icon,  A.Ipaddress AS [IP Address], tsysAssetTypes.AssetTypename AS Type, A.Domain, A.Description,tblACus.Manufacturer, tblACus.Model, tblACus.Location, tsysIPLocations.IPLocation,tblACus.State AS Thestate, A.Lastseen AS [Last successful scan] from tblAssetGroupLink AGL inner join tblAssets A on AGL.AssetID = A.AssetID
                                    LEFT OUTER JOIN tsysIPLocations ON A.LocationID = tsysIPLocations.LocationID 
                                    inner join tblAssetCustom as tblACus on A.AssetID = tblACus.AssetID 
                                    Inner Join tsysAssetTypes On A.Assettype = tsysAssetTypes.AssetType 
                                    where AGL.AssetGroupID = @AssetGroupID and A.Assettype = @Assettype and Scanserver <> @Scanserver",
                    agentDb.NewDBParameter("@AssetGroupID", package.AssetGroupID.ToString()), agentDb.NewDBParameter("@Scanserver", settings.ThisServer), agentDb.NewDBParameter("@Assettype", -1));
            }
        }

        // The package filters are applied to this server's rows only outside after-scan checks and
        // only when rows exist.
        if (!isAfterScan && rows.Ids.Rows.Count > 0)
        {
            rows.Ids = GetNewIdRowsForPackage(package, rows.Ids);
        }

        // OtherIds are filtered whenever other servers exist and rows came back, which includes
        // the dynamic group query on after-scan checks.
        if (settings.TsysAsServersCache.GetData().Any() && rows.OtherIds.Rows.Count > 0)
        {
            rows.OtherIds = GetNewIdRowsForPackage(package, rows.OtherIds);
        }

        return rows;
    }

    /// <summary>
    /// Applies the package's JSON filters to a group result and returns a new table with one string
    /// AssetID column. When nothing matches, the returned table has neither rows nor columns;
    /// callers only check its row count.
    /// </summary>
    private static DataTable GetNewIdRowsForPackage(DeploymentPackage package, DataTable datatable)
    {
        var filter = new StringBuilder();
        var rowsAfterFilters = new List<int>();

        // The assetunique column is renamed to assetname before filtering, unless the table
        // already has an assetname column.
        if (datatable.Columns["assetunique"] != null)
        {
            if (datatable.Columns.Contains("assetunique") && !datatable.Columns.Contains("assetname"))
            {
                ChangeColumnName(datatable, "assetunique", "assetname");
            }
        }

        if (package.Filters != null)
        {
            var obj = JsonConvert.DeserializeObject<Dictionary<string, object>>(package.Filters);

            //Convert filters to query and apply on datatable
            if (obj != null)
            {
                var filters = ((Newtonsoft.Json.Linq.JObject)obj["filters"]).ToObject<Dictionary<string, string>>();
                var columns = datatable.Columns.Cast<DataColumn>().Where(x => x.DataType == typeof(DateTime)).Select(x => x.ColumnName).ToList();

                if (filters != null)
                {
                    var dateFomat = obj["dateFomat"].ToString();
                    foreach (var item in filters)
                    {
                        //skip date columns
                        if (columns.Contains(item.Key))
                        {
                            // Each row's date is formatted with dateFomat and matched as a
                            // substring; null dates never match.
                            rowsAfterFilters = datatable.AsEnumerable().Where(x => x[item.Key] != DBNull.Value && ((DateTime)x[item.Key]).ToString(dateFomat).Contains(item.Value)).Select(x => (int)x["assetid"]).ToList();
                        }
                        else
                        {
                            // Produces the same Select expression as the report path, for example
                            // " Convert([Domain], 'System.String') like '%corp%' and
                            // Convert([Model], 'System.String') like '%x%'".
                            filter.Append((filter.Length == 0 ? string.Empty : " and ") + " Convert([" + item.Key + "], 'System.String') like '%" + EscapeFilterValue(item.Value) + "%'");
                        }
                    }
                }
            }
        }

        // An empty expression selects every row. The assetid values must be boxed ints for the
        // cast to succeed.
        var rowsBeforeFilters = datatable.Select(filter.ToString()).Select(x => (int)x["assetid"]).ToList();
        // Date matches narrow the result only when at least one row matched a date filter.
        var rows = rowsAfterFilters.Count > 0 ? rowsBeforeFilters.Intersect(rowsAfterFilters).ToList() : rowsBeforeFilters;

        var dt = new DataTable();

        if (rows.Count > 0)
        {
            dt.Columns.Add("AssetID");
            foreach (var item in rows)
            {
                dt.Rows.Add(item);
            }
        }

        return dt;
    }

    /// <summary>
    /// Doubles single quotes so a value stays inside the quoted like pattern; for example "it's"
    /// becomes "it''s", and null becomes an empty pattern that matches any value.
    /// </summary>
    private static string EscapeFilterValue(string value)
    {
        return (value ?? string.Empty).Replace("'", "''");
    }

    /// <summary>
    /// Returns the first package in the sequence, or false with a null package when the sequence is
    /// empty.
    /// </summary>
    private static bool FindPackageToRun(IEnumerable<DeploymentPackage> DeploymentScheduleList, out DeploymentPackage package)
    {
        package = DeploymentScheduleList.FirstOrDefault();
        return (package != null);
    }

    /// <summary>
    /// Copies the schedule list under its lock, so the caller can work through the copy without
    /// holding the lock.
    /// </summary>
    private static List<DeploymentPackage> GetDeploymentSchedules(IScanConfig settings)
    {
        lock (settings.PackageDeploymentQueuesV2.DeploymentScheduleListLock)
        {
            return new List<DeploymentPackage>(settings.PackageDeploymentQueuesV2.DeploymentScheduleList);
        }
    }

    private static void CheckAfterScanDeploymentOnAsset(IDB agentDb, IScanConfig settings, IDateTimeService dateTimeService, IAssetFactory assetFactory, DeploymentPackage packageToCheck)
    {
        var task = new Task(() =>
            {
                CheckAfterScanDeployOnOnePackage(new DeploymentPackage(packageToCheck), agentDb, settings, dateTimeService, assetFactory);
            });
        _taskHandler.AddTask(task);
    }

    /// <summary>
    /// Looks up the package's asset as a type -1 row in tblAssets. If the row is found, the
    /// pre-deployment checks in ComputerFoundInformation run; if not, the failure is logged and the
    /// deployment ended. Exceptions are logged at info level, and the start and end log lines name
    /// the asset held in package.ThisScanningAsset.
    /// </summary>
    private static void CheckAfterScanDeployOnOnePackage(DeploymentPackage package, IDB agentDb, IScanConfig settings, IDateTimeService dateTimeService, IAssetFactory assetFactory)
    {
        Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;

        var logg = new DeploymentLogging();
        try
        {
            Logger.LogSection(LogSection.PackageScheduleWorker, LogLevel.Critical, $"Start package schedule worker for assetID '{package.ThisScanningAsset.AssetID}'. Deployment thread counter: {settings.DeploymentThreads}");

            var asset = assetFactory.Create();
            using (DataTable ht = agentDb.ExecuteDataset("SELECT IPAddress,FQDN,Username,Domain,AssetName,AssetUnique,Assettype FROM tblAssets WHERE AssetID = @AssetID and Assettype = @Assettype",
                agentDb.NewDBParameter("@AssetID", package.AssetID), agentDb.NewDBParameter("@Assettype", "-1")))
            {
                if (ht.Rows.Count > 0)
                {
                    ComputerFoundInformation(package, agentDb, settings, dateTimeService, asset, ht, logg);
                    Logger.LogSection(LogSection.Deployment_v2, LogLevel.Debug, "Deployment started");
                }
                else
                {
                    ComputerNotInAssetFound(package, agentDb, settings, dateTimeService, asset);
                }
            }
        }
        catch (Exception ex)
        {
            Logger.Info($"Error during package schedule worker: {ex}");
        }
        finally
        {
            Logger.LogSection(LogSection.PackageScheduleWorker, LogLevel.Critical, $"End package schedule worker for assetID '{package.ThisScanningAsset.AssetID}'. Deployment thread counter: {settings.DeploymentThreads}");
        }
    }

    /// <summary>
    /// Picks an error text by LinkType; any value other than -1, 0, 1 or 2 leaves the text empty.
    /// It writes a failed General log entry with AssetID -1 and then ends the deployment.
    /// Exceptions from either step are logged and not rethrown.
    /// </summary>
    private static void ComputerNotInAssetFound(DeploymentPackage package, IDB agentDb, IScanConfig settings, IDateTimeService dateTimeService, IScanningAsset scanningAsset)
    {
        try
        {
            string errorMessage = string.Empty;
            switch (package.LinkType)
            {
                case -1:
                    errorMessage = "No asset collection was defined!";
                    break;
                case 0:
                    errorMessage = $"Report: Package '{package.PackageName}' with Schedule '{package.ScheduleName}' does not contain AssetID's";
                    break;
                case 1:
                    errorMessage = $"AssetGroup: Package: '{package.PackageName}' with Schedule: '{package.ScheduleName}' does not contain AssetID's";
                    break;
                case 2:
                    errorMessage = $"Asset Selection: Package '{package.PackageName}' with Schedule '{package.ScheduleName}' Error. {package.Executor} did not select any assets";
                    break;
            }

            DeploymentConfig.WriteDeploymentLog(new DeploymentLogging
            {
                AssetID = -1,
                Errorcode = -1,
                LastStepID = 0,
                PackageID = package.PackageID,
                TypeID = Convert.ToInt32(DeploymentConfig.Type.General),
                Servername = settings.ThisServer,
                Ipaddress = scanningAsset.IpAddress,
                Guid = string.Empty,
                Version = package.Version,
                Success = false,
                Errormessage = errorMessage,
                PackageScheduleID = package.PackageScheduleID,
                Executor = package.Executor,
                Destination = package.Destination,
                RunMode = -1
            }, agentDb, dateTimeService);

            DeploymentConfig.EndDeployment(package, agentDb, settings, dateTimeService);

        }
        catch (Exception ex)
        {
            Logger.Info(ex, "Error inserting package log during package schedule worker");
        }
    }

    /// <summary>
    /// Fills the asset from the first row of computerInformation and writes the first "Gathering
    /// information." log entry. It then loads credentials, checks WMI access, the Windows version
    /// and the IP address, and sets the package credentials. Last, it registers the package on the
    /// package schedule list. Any failed step either logs the failure or ends the deployment and
    /// returns.
    /// </summary>
    private static void ComputerFoundInformation(DeploymentPackage package, IDB agentDb, IScanConfig settings, IDateTimeService dateTimeService, ScanningAsset scanningAsset, DataTable computerInformation, DeploymentLogging logging)
    {
        scanningAsset.IpAddress = computerInformation.Rows[0]["IPAddress"].ToString();
        scanningAsset.FQDN = computerInformation.Rows[0]["FQDN"].ToString();
        scanningAsset.UserName = computerInformation.Rows[0]["Username"].ToString();
        scanningAsset.Domain = computerInformation.Rows[0]["Domain"].ToString();
        scanningAsset.AssetName = computerInformation.Rows[0]["AssetName"].ToString();
        scanningAsset.AssetUnique = computerInformation.Rows[0]["AssetUnique"].ToString();
        scanningAsset.AssetID = package.AssetID.ToString();
        scanningAsset.ScanMethod = ScanMethod.Deployment;
        scanningAsset.ScanMethodDescription = "Deployment";

        // AssetIdNumeric is read after AssetID is set just above, so the log entry carries this
        // asset's ID.
        logging.AssetID = scanningAsset.AssetIdNumeric;
        logging.Errorcode = 0;
        logging.LastStepID = 0;
        logging.PackageID = package.PackageID;
        logging.TypeID = Convert.ToInt32(DeploymentConfig.Type.Deployment);
        logging.Servername = settings.ThisServer;
        logging.Ipaddress = scanningAsset.IpAddress;
        logging.Guid = package.Guid;
        logging.Version = string.Empty;
        logging.Success = true;
        logging.Errormessage = "Gathering information.";
        logging.IsVisible = package.IsVisible;
        logging.PackageScheduleID = package.PackageScheduleID;
        logging.Executor = package.Executor;
        logging.ScheduleName = package.ScheduleName;
        logging.Destination = package.Destination;
        logging.RunMode = (int)package.ExecutionMode;

        DeploymentConfig.WriteDeploymentLog(logging, agentDb, dateTimeService);

        // The asset's credentials are replaced by those the credential manager returns for this
        // asset and its OldIpAddress.
        scanningAsset.Credentials.ClearAll();
        scanningAsset.Credentials.AddAll(settings.CredentialManager.GetAllCredentialsForAsset(scanningAsset, scanningAsset.OldIpAddress, false));

        scanningAsset.Is64Bit = false;
        package.ThisScanningAsset.WmiInfo.Options = new ConnectionOptions { Timeout = new TimeSpan(0, 10, 0) };
        scanningAsset.WmiInfo.Options = package.ThisScanningAsset.WmiInfo.Options;

        DeploymentAccess deploymentAccess = PerformPreChecks(package, agentDb, scanningAsset, logging);
        // If WMI access was found, the package is added to the 'Package Schedule List', otherwise the failure is logged.
        if (deploymentAccess.AccessOk)
        {
            Logger.LogSection(LogSection.Deployment_v2, LogLevel.Debug, scanningAsset, "Check Wmi: OK");

            // Check for the correct windows version
            if (!CheckValidWindowsVersion(package, agentDb, settings, dateTimeService, scanningAsset, logging))
            {
                // A false result means EndDeploymentWhenFailed has already logged the failure and
                // ended the deployment, so there is nothing left to do here.
                return;
            }

            InformationLog("Start IP check.", scanningAsset, logging, agentDb, dateTimeService);

            // This call may change the asset's IP address, both in memory and in tblAssets.
            PerformIpScan(agentDb, scanningAsset);

            InformationLog("Successfully checked IP.", scanningAsset, logging, agentDb, dateTimeService);

            package.ThisScanningAsset = scanningAsset;
            // The service account is the default display name; FillInPackageCredentials replaces
            // it when the access check returned a user name.
            var identity = WindowsIdentity.GetCurrent(); 
            package.CredShowName = "Service account - " + identity.Name;
            
            // Fill in the package credentials dependent on the package task type.
            InformationLog("Start filling in package credentials.", scanningAsset, logging, agentDb, dateTimeService);
            FillInPackageCredentials(package, deploymentAccess);
            InformationLog("Successfully filled in package credentials.", scanningAsset, logging, agentDb, dateTimeService);

            // Add asset schedule to 'Package Schedule List'
            var packageDeploymentQueues = settings.PackageDeploymentQueuesV2;

            bool isInPackageScheduleList = false;
            
            // The deployment goes on only when CheckListBool returns true for both the package
            // schedule list and the process list. Any false result ends the deployment with the
            // "already executed" message.
            lock (packageDeploymentQueues.PackageScheduleListLock)
            {
                isInPackageScheduleList = DeploymentConfig.CheckListBool(packageDeploymentQueues.PackageScheduleList, package);
            }

            if (isInPackageScheduleList)
            {
                bool isInPackageProcessList;
                lock (packageDeploymentQueues.PackageProcessListLock)
                {
                    isInPackageProcessList = DeploymentConfig.CheckListBool(packageDeploymentQueues.PackageProcessList, package);
                }

                //Add only add packages that are not already in the process or schedule list
                if (isInPackageProcessList)
                {
                    //Update status in log               
                    logging.Errormessage = "Performing preliminary checks.";

                    // Search for the package in 'Package Schedule List' and insert it in the list when it doesn't exist
                    bool isPackageScheduleListUpdated = false;
                    // Contains and Add run under the same lock, so two workers cannot both add the
                    // same package.
                    lock (packageDeploymentQueues.PackageScheduleListLock)
                    {
                        if (!packageDeploymentQueues.PackageScheduleList.Contains(package))
                        {
                            packageDeploymentQueues.PackageScheduleList.Add(package);
                            isPackageScheduleListUpdated = true;
                        }
                    }
                
                    // If the package was added to the 'Package Schedule List' we write an entry in the datbase.
                    // Otherwise we inform the user that the package already exists in the list
                    if (isPackageScheduleListUpdated)
                    {
                        // The progress entry is written only when this call added the package;
                        // otherwise the deployment ends as a duplicate.
                        DeploymentConfig.WriteDeploymentLog(logging, agentDb, dateTimeService);                
                    }
                    else
                    {
                        Logger.LogSection(LogSection.Deployment_v2, LogLevel.Debug, scanningAsset, "Package was already contained in the 'Package Schedule List'");
                        EndDeploymentWhenFailed(package, agentDb, settings, dateTimeService, logging, "Deployment canceled. Package was already executed by an earlier deployment on this asset.");
                        return;
                    }
                }
                else
                {
                    EndDeploymentWhenFailed(package, agentDb, settings, dateTimeService, logging, "Deployment canceled. Package was already executed by an earlier deployment on this asset.");
                    return;
                }
            }
            else
            {
                EndDeploymentWhenFailed(package, agentDb, settings, dateTimeService, logging, "Deployment canceled. Package was already executed by an earlier deployment on this asset.");
                return;
            }
        }
        else
        {
            Logger.LogSection(LogSection.Deployment_v2, LogLevel.Debug, scanningAsset, "Check Wmi: Failure");
        }
    }

    /// <summary>
    /// Fill in the users credentials only when the package task type has the rights specified in the user settings.
    /// Otherwise the agent user credentials are used when executing the package.
    /// </summary>
    /// <param name="package">Package containing information about the users wishes concerning the access rights.</param>
    /// <param name="deploymentAccess">Package access result is containing the credentials of the user.</param>
    private static void FillInPackageCredentials(DeploymentPackage package, DeploymentAccess deploymentAccess)
    {
        // A null user name leaves the package on the service account set earlier.
        if (deploymentAccess.UserName == null)
        {
            return;
        }

        if (deploymentAccess.UserName.Contains('\\'))
        {
            package.DomainName = deploymentAccess.UserName.Split(new char[] { '\\' })[0];
            package.UserName = deploymentAccess.UserName.Split(new char[] { '\\' })[1];

            if (package.DomainName == ".")
            {
                package.DomainName = package.ThisScanningAsset.AssetName;
            }            
            package.Password = deploymentAccess.Password;
            package.CredShowName = deploymentAccess.UserName;
            package.UserName = package.DomainName + "\\" + package.UserName;
        }
        else
        {
            package.UserName = deploymentAccess.UserName;
            package.Password = deploymentAccess.Password;
            package.CredShowName = deploymentAccess.UserName; ;
        }
    }

    /// <summary>
    /// Check for the access rights for the package task type that are requested by the user.
    /// The access rights are defined in the user settings.
    /// </summary>
    /// <param name="package">Package containing information about the users wishes concerning the access rights.</param>
    /// <param name="database">Database handler.</param>
    /// <param name="scanningAsset">Information about the computer on which the deployment takes place.</param>
    /// <param name="logging">Log entry definition, provides location to write progress information.</param>
    /// <returns>A deployment access access result containing the rights on the assemled computer configured in the package task configuration of the user.</returns>
    private static DeploymentAccess PerformPreChecks(DeploymentPackage package, IDB database, ScanningAsset scanningAsset, DeploymentLogging logging)
    {
        // Opens and disposes its own connection for the WMI check against root\cimv2. The returned
        // access result carries both the AccessOk flag and any credentials that worked.
        DeploymentAccess deploymentAccess;

        using (IDbConnection conn = database.NewDbConnection())
        {                     
            database.OpenConn(conn);

            // Check for the WMI access. If specified, this will use the given credentials.
            deploymentAccess = _computerScanning.DeploymentCheckWMI(@"root\cimv2", scanningAsset, conn, _computerScanning.CheckWMIInitialAccessOK, package, logging);
        }
        
        return deploymentAccess;
    }

    /// <summary>
    /// Perform a IP scan, replacing the IP address of the asset when a WMI connection can be made using a secondary IP address.
    /// This function are part of the 'PerformPreChecks' section when all checks are being made before the package task type is executed.
    /// </summary>
    /// <param name="database">Database handler that is used to perform the update.</param>
    /// <param name="asset">Asset specific definition containing the old and new IP address..</param>
    private static void PerformIpScan(IDB database, ScanningAsset asset)
    {
        try
        {
            // Nothing changes when the refresh returns an empty address or the current address.
            // Otherwise the new address is written to tblAssets with its numeric form, or DBNull
            // when IPtoIPnumeric returns null.
            string newIPAddress = _computerScanning.RefreshIpAddress(asset);
            if (string.IsNullOrWhiteSpace(newIPAddress) || (asset.IpAddress == newIPAddress))
            {
                return;
            }
            else
            {
                // Replace the IP address with the newly found address
                asset.IpAddress = newIPAddress;

                // Replace the IP address in the database
                object ipNumeric = (object)IpTools.IPtoIPnumeric(asset.IpAddress) ?? DBNull.Value;
                database.ExecuteNonQuery("Update tblAssets SET IPAddress = @IPAddress, IPNumeric = @IPNumeric  WHERE AssetID = @AssetID"
                    , database.NewDBParameter("@IPAddress", asset.IpAddress)
                    , database.NewDBParameter("@IPNumeric", ipNumeric)
                    , database.NewDBParameter("@AssetID", asset.AssetIdNumeric));
            }
        }
        catch (Exception ex)
        {
            // Failures are only logged, so the deployment goes on with whichever address the asset
            // holds at that point.
            Logger.Info(ex, "Check IP Failure");
        }        
    }

    /// <summary>
    /// Update the progress log with new placeholder information and write it to the log for the user to see.
    /// </summary>
    /// <param name="description">Information that is logged.</param>
    /// <param name="asset">Asset specific definition containing computer information.</param>
    /// <param name="logging">Log entry definition, provides location to write progress information.</param>
    /// <param name="database">Database handler.</param>
    /// <param name="dateTimeService">Service providing Date and Time information that is adjusted with the database time.</param>
    private static void InformationLog(string description, ScanningAsset asset, DeploymentLogging logging, IDB database, IDateTimeService dateTimeService)
    {
        // The message is written onto the shared logging object and stays there, so later log
        // writes repeat it until another step replaces it.
        logging.Errormessage = description;
        DeploymentConfig.WriteDeploymentLog(logging, database, dateTimeService);
        Logger.LogSection(LogSection.Deployment_v2, LogLevel.Debug, asset, description);
    }

    /// <summary>
    /// Validate if the Windos version of the computer for deployment is not to old to perform deployment of a package task.
    /// </summary>
    /// <param name="package">Package containing information about the users wishes concerning the access rights.</param>
    /// <param name="database">Database handler.</param>
    /// <param name="settings">Provides access to the general settings.</param>
    /// <param name="dateTimeService">Service providing Date and Time information that is adjusted with the database time.</param>
    /// <param name="asset">Information about the computer on which the deployment takes place.</param>
    /// <param name="logging">Log entry definition, provides location to write progress information.</param>
    /// <returns>True is the Windows is valid, false when failed.</returns>
    private static bool CheckValidWindowsVersion(DeploymentPackage package, IDB database
        , IScanConfig settings, IDateTimeService dateTimeService, IScanningAsset asset, DeploymentLogging logging)
    {
        using (IDbConnection conn = database.NewDbConnection())
        {
            database.OpenConn(conn);

            try
            {
                // The major and minor parts decoded from ScanDestination are joined as
                // "major.minor" to look up the Windows version.
                MacAddressHelper.DecodeAssetIpAddress(asset.ScanDestination, out string tempMajor, out string tempMinor);
                asset.WindowsVersion = Utils.GetWindowsVersion(tempMajor + "." + tempMinor);

                Logger.LogSection(LogSection.Deployment_v2, LogLevel.Debug, asset, "Successfully checked Windows version");

                if (asset.IsWin2000)
                {
                    //If windows 2000 then end deployment
                    EndDeploymentWhenFailed(package, database, settings, dateTimeService, logging, "Deployment canceled. Deploying on Windows 2000 is not supported.");
                    // Windows 2000 is the only version rejected. If decoding throws, the error is
                    // logged and the method still returns true.
                    return false;
                }
            }
            catch (Exception ex)
            {
                Logger.LogSection(LogSection.Deployment_v2, LogLevel.Debug, asset, "Get windows version error. " + ex);
            }
        }

        return true;
    }

    /// <summary>
    /// Do a deployment failure result logging and remove the package form the 'Package Process' list.
    /// </summary>
    /// <param name="package">Package containing information about the users wishes concerning the access rights.</param>
    /// <param name="database">Database handler.</param>
    /// <param name="settings">Provides access to the general settings.</param>
    /// <param name="dateTimeService">Service providing Date and Time information that is adjusted with the database time.</param>
    /// <param name="logging">Log entry definition, provides location to write progress information.</param>
    /// <param name="description">Description of the reason why the deployment has failed.</param>
    private static void EndDeploymentWhenFailed(DeploymentPackage package, IDB database, IScanConfig settings
        , IDateTimeService dateTimeService, DeploymentLogging logging, string description)
    {
        // The shared logging object is marked as failed with this description, written to the log,
        // and then the deployment is ended.
        logging.Errorcode = -1;
        logging.Success = false;
        logging.Errormessage = description;
        DeploymentConfig.WriteDeploymentLog(logging, database, dateTimeService);
        DeploymentConfig.EndDeployment(package, database, settings, dateTimeService);
    }
}
