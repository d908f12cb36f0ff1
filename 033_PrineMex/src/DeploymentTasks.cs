/*
 * Runs remote package deployments. A polling loop pops due packages from a shared priority queue
 * keyed by due time and gives a copy of each to a task handler. Each worker reads the package's
 * result values from the target's registry over WMI. If no result is there yet, the worker
 * re-queues the package with a later due time and counts one more loop; after enough loops it
 * treats the package as timed out and tries to stop the remote executable. Each finishing path
 * deletes the scheduled task, rescans or shuts down the asset, ends the deployment, writes the log
 * and resets the service, in that order. The pending list and the priority queue in
 * PackageDeploymentQueuesV2 are shared across threads, and each has its own lock object.
 */
using PrineMex;
using PrineMex.BaseClasses;
using PrineMex.Deployment;
using PrineMex.BL;
using PrineMex.BL.Deployment;
using PrineMex.Domain.Deployment;
using PrineMex.Domain.PerformanceCounters;
using PrineMex.Logging;
using PrineMex.Utilities;
using PrineMex.Utilities.BaseClasses;
using PrineMex.Utilities.Data;
using PrineMex.Utilities.Strings;
using PrineMex.Utilities.Wmi;
using Microsoft.Win32.TaskScheduler;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Management;
using System.Security.Principal;
using System.Text;
using System.Threading;
using Task = System.Threading.Tasks.Task;
using ITaskHandler = PrineMex.Deployment.ITaskHandler;

/// <summary>
/// Holds no per-instance state; the only state that lasts across calls is the task handler field
/// and the queues reached through IScanConfig.
/// </summary>
internal static class DeploymentTasks
{        
    /// <summary>
    /// Process thread
    /// </summary>
    private static readonly ITaskHandler thOut = DiContainer.GetInstance<ITaskHandler>();

    /// <summary>
    /// The running process.
    /// </summary>
    /// <param name="db">
    /// The db.
    /// </param>
    /// <param name="pScanConfig"></param>
    /// <param name="pDateTimeService"></param>
    /// <returns>
    /// The <see cref="Task"/>.
    /// </returns>
    public static async Task ProcessDeploymentQueueAsync(IDB db, IScanConfig pScanConfig, IDateTimeService pDateTimeService)
    {
        // Sets the invariant culture so that string.Format and the Convert calls on this thread
        // format and parse the same way whatever the machine locale is.
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        try
        {
            PackageDeploymentQueuesV2 packageQueue = pScanConfig.PackageDeploymentQueuesV2;

            int packageCount;
            // Reads the count under the same lock that workers take when they add a re-queued
            // package, so the first check sees a consistent list.
            lock (packageQueue.PackageProcessListLock)
            {
                packageCount = packageQueue.PackageProcessList.Count;
            }
           
            // The count is read again after each pass, so the loop ends once the pending list is
            // empty; re-queued work is found through the priority queue.
            while (packageCount > 0)
            {
                KeyValuePair<long, DeploymentPackage>? next;
                lock (packageQueue.DeploymentProcessPriorityQueueLock)
                {
                    // Peek looks at the earliest entry without removing it; a result without a
                    // value is treated as nothing to do on this pass.
                    next = packageQueue.DeploymentProcessPriorityQueue.Peek();
                }

                // The key is the due time in ticks, so the package is due once its key is at or
                // before the current database time. For example, a package keyed at database time
                // plus 30 s is skipped for the next 30 s, because the difference is still
                // positive.
                if (next.HasValue && (next.Value.Key - pDateTimeService.GetDatabaseDateTime().Ticks) <= 0)
                {
                    lock (packageQueue.DeploymentProcessPriorityQueueLock)
                    {
                        next = packageQueue.DeploymentProcessPriorityQueue.Pop();
                    }

                    // A popped entry with a null package is dropped without starting a worker.
                    DeploymentPackage pak = next.Value.Value;
                    if (pak != null)
                    {
                        Logger.LogSection(LogSection.DeployDashboard, LogLevel.Debug, "Guid: " + pak.Guid + "  Name: " + pak.PackageName + "  Asset: " + pak.ThisScanningAsset.AssetName + "  " +
                            string.Format("Share path: {0}  Active threads: {1}  Active loops: {2}", pak.SharePath, pScanConfig.DeploymentThreads, pak.Loops));

                        // Removes the package from the pending list while its worker runs; if the
                        // worker re-queues it, the worker adds it back, so the loop keeps running
                        // until no package is pending.
                        lock (packageQueue.PackageProcessListLock)
                        {
                            if (packageQueue.PackageProcessList.Contains(pak))
                            {
                                packageQueue.PackageProcessList.Remove(pak);
                            }
                        }

                        // Starting the worker does not wait for it, so several packages can be in
                        // progress at the same time.
                        StartWorkerThread(db, pScanConfig, pDateTimeService, pak);
                    }
                }

                // The short delay keeps the loop from spinning while it waits for the next due
                // time. The pending count is then read again, and an empty list ends the method.
                await Task.Delay(10);

                lock (packageQueue.PackageProcessListLock)
                {
                    packageCount = packageQueue.PackageProcessList.Count;
                }
            }
        }
        catch (Exception ex)
        {
            // Any exception ends the whole polling loop; it is logged only at debug level.
            Logger.LogSection(LogSection.DeployDashboard, LogLevel.Debug, ex, "Deployment process: ");
        }
    }

    /// <summary>
    /// The start worker thread.
    /// </summary>
    /// <param name="db">
    /// The db.
    /// </param>
    /// <param name="pScanConfig"></param>
    /// <param name="pDateTimeService"></param>
    /// <param name="pak">
    /// The pak.
    /// </param>
    private static void StartWorkerThread(IDB db, IScanConfig pScanConfig, IDateTimeService pDateTimeService, DeploymentPackage pak)
    {
        // The worker gets a new DeploymentPackage built from pak rather than pak itself. The Loops
        // increments and re-queueing in the worker act on this new instance, and it is this
        // instance that goes back into the queues.
        DeploymentPackage nPak = new DeploymentPackage(pak);
        // The task blocks on the async worker, so it completes only when the whole worker has
        // finished. It is created cold, and starting it is left to thOut.
        Task thread = new Task(() => ProcessThreadAction(nPak, db, pScanConfig, pDateTimeService).ConfigureAwait(false).GetAwaiter().GetResult());

        thOut.AddTask(thread);
    }

    /// <summary>
    /// The process thread action.
    /// </summary>
    /// <param name="pak">
    /// The pak.
    /// </param>
    /// <param name="db">
    /// The db.
    /// </param>
    /// <param name="pScanConfig"></param>
    /// <param name="pDateTimeService"></param>
    /// <returns>
    /// The <see cref="Task"/>.
    /// </returns>
    private static async Task ProcessThreadAction(DeploymentPackage pak, IDB db, IScanConfig pScanConfig, IDateTimeService pDateTimeService)
    {
        // The culture is set again because this code runs on whatever thread thOut uses for the
        // task.
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        DeploymentLogging pDeploymentLogging = new DeploymentLogging();
        ManagementScope connectionScope = null;
        ManagementScope scopePak = null;
        // -2 serves both as the fallback for a missing Errorcode registry value and as the switch
        // case for "no return code", so a result with no Errorcode is reported under case -2.
        int errorCode = -2;
        StringBuilder pPackageResult = new StringBuilder("Result: ");
        // Typed as object because it holds a string read from the registry, the starting 0, or
        // DBNull.Value once every step has completed.
        object lastStepId = 0;
        bool pSuccess = false;
        // Cleared so that a version from an earlier pass is not reported unless it is read again
        // from the registry on this pass.
        pak.Version = string.Empty;

        try
        {
            Logger.LogSection(LogSection.Threading, LogLevel.Alert, string.Format("Start worker thread for assetID '{0}'. Deployment thread counter: {1}", pak.ThisScanningAsset.AssetID, pScanConfig.DeploymentThreads));
            
            pDeploymentLogging.AssetID = Convert.ToInt32(pak.ThisScanningAsset.AssetID);
            pDeploymentLogging.Errorcode = 0;
            pDeploymentLogging.LastStepID = 0;
            pDeploymentLogging.PackageID = pak.PackageID;
            pDeploymentLogging.TypeID = Convert.ToInt32(DeploymentConfig.Type.Deployment);
            pDeploymentLogging.Servername = pScanConfig.ThisServer;
            pDeploymentLogging.Ipaddress = pak.ThisScanningAsset.IpAddress;
            pDeploymentLogging.Guid = pak.Guid;
            pDeploymentLogging.Version = pak.Version;
            pDeploymentLogging.Errormessage = "Preliminary checks complete! Initializing. Credential: ("+pak.CredShowName+"). ShareCredential: ("+ pak.ShareUserName+").";
            pDeploymentLogging.Success = true;
            pDeploymentLogging.IsVisible = pak.IsVisible;
            pDeploymentLogging.PackageScheduleID = pak.PackageScheduleID;
            pDeploymentLogging.Executor = pak.Executor;
            pDeploymentLogging.ScheduleName = pak.ScheduleName;
            pDeploymentLogging.Destination = pak.Destination;
            pDeploymentLogging.RunMode = (int)pak.ExecutionMode;

            // Only the first pass writes this "initializing" log row; re-queued passes have Loops
            // of 1 or more and skip it, so each deployment gets one such row.
            if (pak.Loops < 1)
            {
                Logger.LogSection(LogSection.DeployDashboard, LogLevel.Debug, pDeploymentLogging.Errormessage);
                DeploymentConfig.WriteDeploymentLog(pDeploymentLogging, db, pDateTimeService);
            }

            // The per-package registry key under HKEY_LOCAL_MACHINE from which the Success,
            // Errorcode, LastStepID, Errormessage and Version values are read.
            string regSubKeyName = @"SOFTWARE\ralvorix\Remote Deployment\" + pak.Guid;
            
            // StdRegProv lives in root\default, so this scope serves the registry reads; scopePak,
            // in root\cimv2, is used later for the process queries in GetPackageTimeoutResult.
            connectionScope = new ManagementScope(
                @"\\" + pak.ThisScanningAsset.ScanDestination + @"\root\default",
                pak.ThisScanningAsset.WmiInfo.Options);

            ManagementPath managementPath = new ManagementPath("StdRegProv");

            // If Connect throws, control goes to the outer catch, which counts the attempt as one
            // loop and re-queues the package until 20 loops are reached.
            connectionScope.Connect();

            scopePak = new ManagementScope("\\\\" + pak.ThisScanningAsset.ScanDestination + @"\root\cimv2",
                                pak.ThisScanningAsset.WmiInfo.Options);

            // Below 20 loops the worker polls for a result; from 20 on it takes the timeout path.
            // Each re-queue waits Timeout / 20 seconds, so 20 waits add up to roughly the package
            // timeout. For example, Timeout 600 gives 30 s waits, about 600 s in total.
            if (pak.Loops < 20)
            {
                using (ManagementClass registryKey = new ManagementClass(connectionScope, managementPath, null))
                using (ManagementBaseObject inParams = registryKey.GetMethodParameters("GetStringValue"))
                {
                    inParams["hDefKey"] = RegHive.LocalMachine;
                    inParams["sSubKeyName"] = regSubKeyName;
                    inParams["sValueName"] = "Success";

                    object successValue;
                    using (ManagementBaseObject result = registryKey.InvokeMethod("GetStringValue", inParams, null))
                    {
                        // A null result, or no sValue property, leaves successValue null, which
                        // means the remote run has not written its result yet.
                        successValue = result?.Properties["sValue"]?.Value;
                    }

                    if (successValue != null)
                    {
                        try
                        {
                            try
                            {
                                // The Success value is stored as a numeric string: "1" gives true
                                // and "0" gives false. A non-numeric value throws and is handled
                                // in the resultEx catch.
                                pSuccess = Convert.ToBoolean(Convert.ToInt32(successValue));

                                await Task.Delay(2000); //give some chance to write all data

                                // The same inParams object is reused for every read; only
                                // sValueName changes between calls.
                                inParams["sValueName"] = "Errorcode";
                                // A missing or blank Errorcode keeps the current value, -2.
                                errorCode = GetStringValueAsInt(registryKey, inParams, errorCode);
                                
                                inParams["sValueName"] = "LastStepID";
                                // A missing LastStepID keeps the current value as a string; later
                                // code converts it with Convert.ToInt32.
                                lastStepId = GetStringValueAsString(registryKey, inParams, lastStepId?.ToString());
                                
                                inParams["sValueName"] = "Errormessage";
                                using (ManagementBaseObject result2 = registryKey.InvokeMethod("GetStringValue", inParams, null))
                                {
                                    object regResult = result2?.Properties["sValue"].Value;
                                    if (regResult != null)
                                    {
                                        // The registry message works as a template. Cases -2 and
                                        // the default fill its "{0}" placeholder, while -3 and -4
                                        // ignore it and use fixed texts.
                                        switch (errorCode)
                                        {
                                            case -2:
                                                // Example: lastStepId "3" gives "No return code.
                                                // Package was stuck at step #3." in place of {0}.
                                                // The step's command is appended only if the run
                                                // failed and CommandDic has a non-blank entry for
                                                // that step.
                                                pak.CommandDic.TryGetValue(Convert.ToInt32(lastStepId), out string commandlastStepId);
                                                pPackageResult.Append(regResult.ToString().Replace("\r\n", string.Empty).Replace("{0}", string.Format("No return code. Package was stuck at step #{0}.", lastStepId)) + " Credential: (" + pak.CredShowName + ")." + ((!string.IsNullOrWhiteSpace(commandlastStepId) && !pSuccess) ? "\r\nCommand: " + commandlastStepId : string.Empty));
                                                Logger.LogSection(LogSection.DeployDashboard, LogLevel.Debug, string.Format("Error -2 in worker thread of package process: {0}", pPackageResult));
                                                break;
                                            
                                            case -3:
                                                pPackageResult.Append("Uninstalling software: The specified software (name/version) was not found. Credential: (" + pak.CredShowName + "). ShareCredential: (" + pak.ShareUserName + ").");
                                                Logger.LogSection(LogSection.DeployDashboard, LogLevel.Debug, string.Format("Error -3 in worker thread of package process: {0}", pPackageResult));
                                                break;
                                            
                                            case -4:
                                                pPackageResult.Append("Error executing the command: The specified file was blocked by Windows because it was flagged as coming from an unknown source. Credential: (" + pak.CredShowName + "). ShareCredential: (" + pak.ShareUserName + ").");
                                                Logger.LogSection(LogSection.DeployDashboard, LogLevel.Debug, string.Format("Error -4 in worker thread of package process: {0}", pPackageResult));
                                                break;

                                            default:
                                                // Looks up the command of the last step so that it
                                                // can be shown when the run failed.
                                                pak.CommandDic.TryGetValue(Convert.ToInt32(lastStepId), out string command);

                                                // A blank registry message adds nothing to the
                                                // result text in this case, although the flag and
                                                // code are still recorded.
                                                if (!string.IsNullOrEmpty(regResult.ToString().Trim()))
                                                {
                                                    // {0} is replaced with FailErrorMsg for the error
                                                    // code, line breaks removed and a period added; the
                                                    // credential names are always appended.
                                                    pPackageResult.Append(regResult.ToString().Replace("\r\n", string.Empty).Replace("{0}", ($"{DeploymentConfig.FailErrorMsg(Convert.ToInt32(errorCode)).Replace("\r\n", string.Empty)}.")) + " Credential: (" + pak.CredShowName + "). ShareCredential: (" + pak.ShareUserName + "). " + ((!string.IsNullOrWhiteSpace(command) && !pSuccess) ? ("\r\nCommand: " + command) : string.Empty));
                                                }
                                                
                                                // Messages containing "stop(success)", in any letter
                                                // case, are not logged as errors.
                                                if (!regResult.ToString().ToLowerInvariant().Contains("stop(success)"))
                                                {
                                                    Logger.LogSection(LogSection.DeployDashboard, LogLevel.Debug, string.Format("Error in worker thread of package process: {0}", pPackageResult));
                                                }
                                                break;
                                        }
                                    }
                                }

                                inParams["sValueName"] = "Version";
                                // Version is optional; if it is missing, the empty string set at
                                // the start is kept.
                                pak.Version = GetStringValueAsString(registryKey, inParams, pak.Version);

                                string resultDescr = pPackageResult.ToString();
                                // Success requires the registry flag to be true and the result
                                // text not to contain "stop(failure)", case-insensitively; either
                                // condition alone marks the run failed.
                                pDeploymentLogging.Success = !resultDescr.CaseInsensitiveContains("stop(failure)") && pSuccess;
                                // When the last step equals StepCount on a successful run,
                                // LastStepID is logged as DBNull, meaning no step is stuck.
                                // Example: StepCount 5, LastStepID "5" and Success "1" give
                                // DBNull.
                                if (Convert.ToInt32(lastStepId) == pak.StepCount && pSuccess)
                                {
                                    lastStepId = DBNull.Value;
                                }

                                // Assign result
                                pDeploymentLogging.Errorcode = errorCode;
                                pDeploymentLogging.Errormessage = resultDescr;
                                pDeploymentLogging.LastStepID = lastStepId;
                                pDeploymentLogging.Version = pak.Version;

                                // Clean the session
                                RemoveCreatedTask(pak, pDeploymentLogging);

                                // Shutdown the machine in case of check-box checked
                                RescanOrShutdownAsset(pak, pDeploymentLogging, db, pScanConfig);

                                // Runs after the rescan or shutdown request and before the log row
                                // is written.
                                DeploymentConfig.EndDeployment(pak, db, pScanConfig, pDateTimeService);

                                // Write the status
                                DeploymentConfig.WriteDeploymentLog(pDeploymentLogging, db, pDateTimeService);
                            }
                            catch (Exception resultEx)
                            {
                                // If anything fails while reading or handling the result, the
                                // exception text is appended to whatever was gathered, and the
                                // same closing steps run.
                                pPackageResult.Append(resultEx.Message);
                                Logger.LogSection(LogSection.DeployDashboard, LogLevel.Debug, resultEx, "Error getting the result from the asset.");

                                pDeploymentLogging.Errorcode = errorCode;
                                pDeploymentLogging.Success = pSuccess;
                                pDeploymentLogging.Errormessage = pPackageResult.ToString();
                                // On this path LastStepID is logged as an int instead of the raw
                                // string or DBNull.
                                pDeploymentLogging.LastStepID = Convert.ToInt32(lastStepId);
                                pDeploymentLogging.Version = pak.Version;

                                // Clean the session
                                RemoveCreatedTask(pak, pDeploymentLogging);
                                RescanOrShutdownAsset(pak, pDeploymentLogging, db, pScanConfig);
                                DeploymentConfig.EndDeployment(pak, db, pScanConfig, pDateTimeService);

                                // Write the status
                                DeploymentConfig.WriteDeploymentLog(pDeploymentLogging, db, pDateTimeService);
                            }
                        }
                        finally
                        {
                            // Runs in finally, so the service is reset whether or not reading the
                            // result succeeded.
                            DeploymentConfig.ServiceReset(pak, pDeploymentLogging, pScanConfig);
                        }
                    }
                    else
                    {
                        // No result yet: counts one more loop and schedules the next check Timeout
                        // / 20 seconds after the current database time.
                        pak.Loops = pak.Loops + 1;
                        DateTime pScheduleTime = pDateTimeService.GetDatabaseDateTime().AddSeconds(pak.Timeout / 20);
                        long package = pScheduleTime.Ticks;
                        lock (pScanConfig.PackageDeploymentQueuesV2.DeploymentProcessPriorityQueueLock)
                        {
                            // The key is the due time in ticks, which is what the polling loop
                            // compares against the current database time.
                            pScanConfig.PackageDeploymentQueuesV2.DeploymentProcessPriorityQueue.Add(package, pak);
                        }

                        lock (pScanConfig.PackageDeploymentQueuesV2.PackageProcessListLock)
                        {
                            // The Contains check keeps this package from appearing twice in the
                            // pending list.
                            if (!pScanConfig.PackageDeploymentQueuesV2.PackageProcessList.Contains(pak))
                            {
                                pScanConfig.PackageDeploymentQueuesV2.PackageProcessList.Add(pak);
                            }
                        }
                    }
                }
            }
            else
            {
                // Loops has reached 20: the package is treated as timed out, and whatever partial
                // state is in the registry is collected.
                try
                {
                    try
                    {
                        // The existing scope is closed and a new one is connected before the final
                        // reads.
                        WmiUtils.CloseScopeConnection(connectionScope);

                        connectionScope = new ManagementScope(@"\\" + pak.ThisScanningAsset.ScanDestination + @"\root\default", pak.ThisScanningAsset.WmiInfo.Options);

                        managementPath = new ManagementPath("StdRegProv");

                        connectionScope.Connect();

                        using (ManagementClass registryKey = new ManagementClass(connectionScope, managementPath, null))
                        using (ManagementBaseObject inParams = registryKey.GetMethodParameters("GetStringValue"))
                        {
                            inParams["hDefKey"] = RegHive.LocalMachine;
                            inParams["sSubKeyName"] = regSubKeyName;
                            inParams["sValueName"] = "Version";

                            // Assign Result
                            pak.Version = GetStringValueAsString(registryKey, inParams, pak.Version);
                            // LastStepID is read in its own try, so if that read fails the earlier
                            // value (0 on a first-pass timeout) is kept and the rest of the path
                            // still runs.
                            try
                            {
                                inParams["sValueName"] = "LastStepID";                                
                                lastStepId = GetStringValueAsString(registryKey, inParams, lastStepId?.ToString());                                
                            }
                            catch { }
                        }

                        // Tries to terminate the remote executable for this package, or reports
                        // the task's last result, and appends the outcome to pPackageResult.
                        GetPackageTimeoutResult(scopePak, pak, pPackageResult);
                                                
                        // -1 marks a timed-out deployment and is always recorded as a failure.
                        pDeploymentLogging.Errorcode = -1;
                        pDeploymentLogging.Success = false;
                        pDeploymentLogging.Errormessage = pPackageResult.ToString();
                        pDeploymentLogging.LastStepID = Convert.ToInt32(lastStepId);
                        pDeploymentLogging.Version = pak.Version;

                        // Clean the session
                        RemoveCreatedTask(pak, pDeploymentLogging);
                        
                        // Shutdown the machine in case of check-box checked
                        RescanOrShutdownAsset(pak, pDeploymentLogging, db, pScanConfig);
                        
                        DeploymentConfig.EndDeployment(pak, db, pScanConfig, pDateTimeService);
                        
                        // Write the status                        
                        DeploymentConfig.WriteDeploymentLog(pDeploymentLogging, db, pDateTimeService);
                    }
                    catch (Exception dnsEx)
                    {
                        // If anything in the timeout path throws, this fixed message replaces
                        // whatever result text had been collected.
                        pDeploymentLogging.Errorcode = -1;
                        pDeploymentLogging.Success = false;
                        pDeploymentLogging.Errormessage = "Package timeout reached! Package probably did NOT execute correctly. Verification of deployment needed! Credential: (" + pak.CredShowName + "). ShareCredential: (" + pak.ShareUserName + ").";
                        pDeploymentLogging.LastStepID = Convert.ToInt32(lastStepId);
                        pDeploymentLogging.Version = pak.Version;

                        // Clean the session
                        RemoveCreatedTask(pak, pDeploymentLogging);
                        RescanOrShutdownAsset(pak, pDeploymentLogging, db, pScanConfig);
                        DeploymentConfig.EndDeployment(pak, db, pScanConfig, pDateTimeService);
                        
                        // Write the status
                        DeploymentConfig.WriteDeploymentLog(pDeploymentLogging, db, pDateTimeService);

                        Logger.LogSection(LogSection.DeployDashboard, LogLevel.Debug, dnsEx, "Error during exception of worker thread of package process: " + pDeploymentLogging.Errormessage);
                    }
                }
                finally
                {
                    DeploymentConfig.ServiceReset(pak, pDeploymentLogging, pScanConfig);
                }
            }

        }
        catch (Exception ex)
        {
            // Exceptions that reach here, such as a failed Connect, are treated as a failure to
            // reach the asset rather than as a deployment result.
            Logger.LogSection(LogSection.DeployDashboard, LogLevel.Debug, ex, "Deploymentprocess: ");
            
            //OK, we are not able to connect 
            if (pak.Loops < 20)
            {
                // Same rescheduling as the no-result case: one more loop and a due time Timeout /
                // 20 seconds ahead.
                pak.Loops = pak.Loops + 1;
                DateTime pScheduleTime = pDateTimeService.GetDatabaseDateTime().AddSeconds(pak.Timeout / 20);
                long package = pScheduleTime.Ticks;
                lock (pScanConfig.PackageDeploymentQueuesV2.DeploymentProcessPriorityQueueLock)
                {
                    pScanConfig.PackageDeploymentQueuesV2.DeploymentProcessPriorityQueue.Add(package, pak);
                }

                lock (pScanConfig.PackageDeploymentQueuesV2.PackageProcessListLock)
                {
                    pScanConfig.PackageDeploymentQueuesV2.PackageProcessList.Add(pak);
                }
            }
            else
            {
                // After 20 loops without reaching the asset, the failure is recorded with the
                // exception text and errorCode (still -2 unless a value was read).
                pDeploymentLogging.Errorcode = errorCode;
                pDeploymentLogging.Success = pSuccess;
                pDeploymentLogging.Errormessage = "Package timeout reached! The required registry key wasn't found. " + ex.Message + ". Credential: (" + pak.CredShowName + "). ShareCredential: (" + pak.ShareUserName + ").";
                pDeploymentLogging.LastStepID = Convert.ToInt32(lastStepId);
                pDeploymentLogging.Version = pak.Version;

                // Clean the session
                RemoveCreatedTask(pak, pDeploymentLogging);

                // Also tries to stop a still-running remote executable before the asset is
                // rescanned or shut down.
                GetPackageTimeoutResult(scopePak, pak, pPackageResult);
                
                // Shutdown the machine in case of check-box checked
                RescanOrShutdownAsset(pak, pDeploymentLogging, db, pScanConfig);
                
                DeploymentConfig.EndDeployment(pak, db, pScanConfig, pDateTimeService);
                
                // Write the status
                DeploymentConfig.WriteDeploymentLog(pDeploymentLogging, db, pDateTimeService);

                // ServiceReset is called directly here because this path is not inside a try whose
                // finally would call it.
                DeploymentConfig.ServiceReset(pak, pDeploymentLogging, pScanConfig);

                Logger.LogSection(LogSection.DeployDashboard, LogLevel.Debug, ex, "Error during package loops bigger than 20 of worker thread of package process: " + pDeploymentLogging.Errormessage);
            }

        }
        finally
        {
            // Runs on every exit, including re-queue paths, so each pass opens its own WMI
            // connections and closes them again.
            Logger.LogSection(LogSection.Threading, LogLevel.Alert, string.Format("End worker thread for assetID '{0}'. Deployment thread counter: {1}", pak.ThisScanningAsset.AssetID, pScanConfig.DeploymentThreads));
            WmiUtils.CloseScopeConnection(connectionScope);
            WmiUtils.CloseScopeConnection(scopePak);
        }
    }

    /// <summary>
    /// Returns true unless an exception is thrown; on failure it appends a note to Errormessage and
    /// returns false. When Rescan is set, the shutdown settings are passed on to the rescan and no
    /// shutdown command is run here.
    /// </summary>
    public static bool RescanOrShutdownAsset(DeploymentPackage pak, DeploymentLogging pDeploymentLogging, IDB db, IScanConfig pScanConfig)
    {
        ManagementScope pScope = null;
        try
        {
            if (pak != null)
            {
                if (pak.Rescan == true)
                {
                    using (IDbConnection connection = db.NewDbConnection(pScanConfig.ConnectionString))
                    {
                        db.OpenConn(connection);

                        RescanQueue.ScanAssetById(Convert.ToInt32(pak.ThisScanningAsset.AssetID), ScanMethod.DeploymentScanningEngine, true, connection, pak.ShutDown, pak.ShutDownTime, PerformanceMetrics.All);
                    }
                }
                else
                {
                    if (pak.ShutDown != 0)
                    {
                        // ShutDown 1 powers off (/s); any other non-zero value restarts (/r). Both
                        // force-close applications (/f) and wait ShutDownTime seconds (/t). For
                        // example, ShutDown 2 with ShutDownTime 60 gives "shutdown /r /f /t 60".
                        string scriptOutput = pak.ShutDown == 1
                            ? string.Format("shutdown /s /f /t {0}", pak.ShutDownTime)
                            : string.Format("shutdown /r /f /t {0}", pak.ShutDownTime);
                        
                        // Local WMI connections do not accept explicit credentials, so when the
                        // asset is this server the scope is built without the asset's connection
                        // options.
                        if (string.Equals(pak.ThisScanningAsset.AssetName, pScanConfig.ThisServer, StringComparison.InvariantCultureIgnoreCase))
                        {
                            pScope = new ManagementScope(@"\\" + pak.ThisScanningAsset.ScanDestination + @"\ROOT\CIMV2");
                        }
                        else
                        {
                            // These settings are written onto the asset's own options object, so
                            // any later use of that object sees them too.
                            pak.ThisScanningAsset.WmiInfo.Options.Impersonation = ImpersonationLevel.Impersonate;
                            pak.ThisScanningAsset.WmiInfo.Options.Authentication = AuthenticationLevel.Default;
                            pak.ThisScanningAsset.WmiInfo.Options.EnablePrivileges = true;

                            pScope = new ManagementScope(@"\\" + pak.ThisScanningAsset.ScanDestination + @"\ROOT\CIMV2", pak.ThisScanningAsset.WmiInfo.Options);
                        }

                        ManagementPath pPath = new ManagementPath("Win32_Process");

                        using (ManagementClass mc = new ManagementClass(pScope, pPath, null))
                        using (ManagementClass mcStartup = new ManagementClass("Win32_ProcessStartup"))
                        {
                            // The scope is connected before it is given to the startup object and
                            // before Create is invoked.
                            pScope.Connect();
                            mcStartup.Scope = pScope;
                            mcStartup["CreateFlags"] = 0x01000000;

                            using (ManagementBaseObject pInp = mc.GetMethodParameters("Create"))
                            {
                                pInp["CommandLine"] = scriptOutput;
                                pInp["ProcessStartupInformation"] = mcStartup;
                                
                                // Win32_Process.Create starts the command on the target. Its
                                // return object is not read, so only a thrown exception counts as
                                // a failure.
                                mc.InvokeMethod("Create", pInp, null);
                            }
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            pDeploymentLogging.Errormessage += "Server Error. Couldn't rescan or shutdown the asset. " + ex.Message + ".";
            return false;
        }
        finally
        {
            WmiUtils.CloseScopeConnection(pScope);
        }
        return true;
    }

    /// <summary>
    /// Returns " Task Error: ..." when the scheduled task named after the Guid exists and its last
    /// result is non-zero. Returns a message when impersonation fails or an exception is thrown,
    /// and an empty string otherwise.
    /// </summary>
    private static string RunningTaskResult(DeploymentPackage pak)
    {
        try
        {
            using (WindowsImpersonationContext pToken = Token.Impersonate(pak.ThisScanningAsset, pak.UserName, pak.Password))
            {
                if (pToken != null)
                {
                    // The last argument forces the Task Scheduler 1.0 interface for assets older
                    // than Vista.
                    using (TaskService pTaskService = new TaskService(pak.ThisScanningAsset.ScanDestination, null, null, (string)null, !pak.ThisScanningAsset.IsVistaOrLater))
                    {
                        if (pTaskService.RootFolder.Tasks.Exists(pak.Guid))
                        {
                            // A LastTaskResult of 0 means the last run reported success, so no
                            // text is returned for it.
                            int pTaskResult = pTaskService.GetTask(pak.Guid).LastTaskResult;
                            if (pTaskResult != 0)
                            {
                                return " Task Error: " + DeploymentConfig.FailErrorMsg(pTaskResult);
                            }
                        }
                    }
                }
                else
                {
                    return " Task Error: Couldn't impersonate the user to check the task result";
                }
            }
            
            Token.RevertToSelf();
        }
        catch (Exception ex)
        {
            return "Task Running Error: " + ex.Message;
        }

        return string.Empty;
    }

    /// <summary>
    /// Deletes the scheduled task named after the package Guid and appends notes to Errormessage
    /// instead of throwing. The notes cover a task that never ran, a missing task, an impersonation
    /// failure and any exception.
    /// </summary>
    private static void RemoveCreatedTask(DeploymentPackage pak, DeploymentLogging pDeploymentLogging)
    {
        try
        {
            using (WindowsImpersonationContext pToken = Token.Impersonate(pak.ThisScanningAsset, pak.UserName, pak.Password))
            {
                if (pToken != null)
                {
                    try
                    {
                        using (TaskService taskService = new TaskService(pak.ThisScanningAsset.ScanDestination, null, null, (string)null, !pak.ThisScanningAsset.IsVistaOrLater))
                        {
                            Logger.LogSection(LogSection.DeployDashboard, LogLevel.Debug, pak.ThisScanningAsset, "Accessing task service successful.");

                            if (taskService.RootFolder.Tasks.Exists(pak.Guid))
                            {
                                // DateTime.MinValue as LastRunTime means the task never ran, so
                                // the timeout message states that the schedule did not fire.
                                if (taskService.GetTask(pak.Guid).LastRunTime == DateTime.MinValue)
                                {
                                    pDeploymentLogging.Errormessage += " Schedule didn't run before timeout.";
                                }

                                // Passing true makes DeleteTask throw if the task is missing; the
                                // Exists check just above avoids that case.
                                taskService.RootFolder.DeleteTask(pak.Guid, true);
                            }
                            else
                            {
                                pDeploymentLogging.Errormessage += " Scheduled Task not present.";
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        pDeploymentLogging.Errormessage += ex.Message;
                    }
                }
                else
                {
                    pDeploymentLogging.Errormessage += " Couldn't impersonate the user to delete a task.";
                }
            }
            
            Token.RevertToSelf();
        }
        catch (Exception)
        {
            pDeploymentLogging.Errormessage += " Scheduled task couldn't be removed. ";
        }
    }

    /// <summary>
    /// Returns the registry string parsed as an int when it is non-blank; otherwise returns error,
    /// or 0 if error is null. Example: "5" gives 5, and "" with error -2 gives -2. A non-numeric
    /// string makes Convert.ToInt32 throw to the caller.
    /// </summary>
    private static int GetStringValueAsInt(ManagementClass pRegistry, ManagementBaseObject pInp, int? error) 
    {            
        using (ManagementBaseObject result = pRegistry.InvokeMethod("GetStringValue", pInp, null))
        {
            if (!string.IsNullOrWhiteSpace(result?.Properties["sValue"].Value?.ToString()))
            {
                return Convert.ToInt32(result.Properties["sValue"].Value);
            }
        }

        return error ?? 0;
    }

    /// <summary>
    /// Returns the registry string as it stands, or the fallback passed as errorCode when the call
    /// returns nothing or the value is null; an empty string is returned as is.
    /// </summary>
    private static string GetStringValueAsString(ManagementClass pRegistry, ManagementBaseObject pInp, string errorCode)
    {
        using (ManagementBaseObject result = pRegistry.InvokeMethod("GetStringValue", pInp, null))
        {
            if (result != null && result.Properties["sValue"].Value != null)
            {
                return result.Properties["sValue"].Value.ToString();
            }
        }

        return errorCode;
    }
    
    /// <summary>
    /// Runs on the timeout paths. It looks for deployment processes by name on the target,
    /// terminates the one whose command line names this package's Guid, and appends the outcome to
    /// pPackageResult. If no such process runs, it reports the scheduled task's last result
    /// instead. Errors are appended to the text rather than thrown.
    /// </summary>
    private static void GetPackageTimeoutResult(ManagementScope pScope, DeploymentPackage pak, StringBuilder pPackageResult)
    {
        try
        {
            ObjectQuery pQ = new ObjectQuery(@"SELECT handle FROM Win32_Process Where Name like 'remotedeployment_x%%.exe'");

            using (ManagementObjectSearcher pMos = new ManagementObjectSearcher(pScope, pQ))
            using (ManagementObjectCollection pMoc = pMos.Get())
            {
                bool pNotRunning = true;
                foreach (ManagementObject pMo in pMoc.OfType<ManagementObject>())
                {
                    pNotRunning = false; //remotedeployment is running

                    // For Win32_Process the Handle property holds the process id, so this query
                    // fetches the command line of the same process.
                    ObjectQuery pQCommand = new ObjectQuery(@"SELECT handle, Commandline FROM Win32_Process WHERE ProcessId = " + pMo["Handle"]);

                    using (ManagementObjectSearcher pMosCommand = new ManagementObjectSearcher(pScope, pQCommand))
                    using (ManagementObjectCollection pMocCommand = pMosCommand.Get())
                    {
                        bool pRunning = true;
                        foreach (ManagementObject pMoCommand in pMocCommand.OfType<ManagementObject>())
                        {
                            string pCommand = pMoCommand["CommandLine"].ToString();
                            // Splits the command line on spaces and compares the second token with
                            // the Guid. For example, "tool.exe abc more" gives "abc"; a command
                            // line with no space cannot match.
                            string[] pCol = pCommand.Split(' ');
                            if (pCol.Length > 1 && pCol[1] == pak.Guid) //terminate process only when it belongs to this package
                            {
                                pMoCommand.InvokeMethod("Terminate", null);
                                
                                pPackageResult.Append("Package timeout reached. Stopping deployment executable: Successful. ");
                                pPackageResult.Append(string.Format("Timeout: ({0}sec). Credential: ({1}). ShareCredential: ({2}).", pak.Timeout, pak.CredShowName, pak.ShareUserName));
                                
                                Logger.LogSection(LogSection.DeployDashboard, LogLevel.Debug, pPackageResult.ToString());
                                pRunning = false;
                            }

                            pMoCommand.Dispose();
                        }

                        // A "Failed" note is added for each process that matches by name but
                        // carries another package's Guid, so other deployments running on the
                        // asset also add text here.
                        if (pRunning)
                        {
                            pPackageResult.Append("Package timeout reached. Stopping deployment executable: Failed. ");
                            pPackageResult.Append(string.Format("Timeout: ({0}sec). Credential: ({1}). ShareCredential: ({2}).", pak.Timeout, pak.CredShowName, pak.ShareUserName));
                            
                            Logger.LogSection(LogSection.DeployDashboard, LogLevel.Debug, pPackageResult.ToString());
                        }
                    }
                    
                    pMo.Dispose();
                }
                
                //check if task is still running and return the last execution state
                if (pNotRunning)
                {
                    string pLastTaskResult = RunningTaskResult(pak);
                    
                    pPackageResult.Append(string.Format("Package timeout reached. {0}. Timeout: ({1}Sec). Credential: ({2}). ShareCredential: ({3}).", string.IsNullOrWhiteSpace(pLastTaskResult) ? "Unknown last result" : pLastTaskResult, pak.Timeout, pak.CredShowName, pak.ShareUserName));
                    Logger.LogSection(LogSection.DeployDashboard, LogLevel.Debug, pPackageResult.ToString());
                }
            }
        }
        catch (Exception ex)
        {
            // Any WMI or query failure is added to the result text, with the timeout and
            // credential names, instead of being passed up to the caller.
            pPackageResult.Append(string.Format("Stopping deployment executable after timeout({0}sec): Failed. {1}. Credential: ({2}). ShareCredential: ({3}).", pak.Timeout, ex.Message, pak.CredShowName, pak.ShareUserName));
            
            Logger.LogSection(LogSection.DeployDashboard, LogLevel.Debug, ex, pPackageResult.ToString());
        }
    }
}
