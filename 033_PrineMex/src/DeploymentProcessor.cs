/*
 * Runs remote software deployments. A single endless loop pulls due packages from a time-keyed
 * priority queue and starts one background worker thread per package. Each worker reads result
 * values from the target machine's registry over WMI and requeues itself until a Success value
 * appears or 20 attempts pass. It then removes the scheduled task, triggers a rescan or shutdown,
 * ends the deployment and writes a log row. The loop and the workers share
 * config.DeploymentThreads: the loop increments it before starting a worker, the worker decrements
 * it when it ends, and both changes happen under DeploymentThreadsLock.
 */
using PrineMex.Utilities;
using PrineMex.Utilities.BaseClasses;
using PrineMex.Utilities.License.Permissions;
using PrineMex.BL;
using PrineMex.BL.Deployment;
using PrineMex.Domain.Deployment;
using PrineMex.Domain.PerformanceCounters;
using System;
using System.Globalization;
using System.Management;
using System.Security.Principal;
using System.Threading;
using PrineMex.BaseClasses;
using PrineMex.Logging;
using Microsoft.Win32.TaskScheduler;
using System.Data;

using PrineMex.Utilities.Data;

using PrineMex.Utilities.Threading;

/// <summary>
/// Static-only class: the dispatch loop, the per-package worker and the remote helpers they call,
/// all sharing state through IScanConfig.
/// </summary>
internal sealed class DeploymentProcessor
{
    /// <summary>
    /// Passed as Win32_ProcessStartup.CreateFlags when starting the remote shutdown command, asking
    /// Windows to create that process outside any job object of its parent.
    /// </summary>
    private const int CreateBreakawayFromJob = 0x01000000;

    /// <summary>Guards changes to config.DeploymentThreads made by the loop and the workers, here and in PackageScheduler.</summary>
    internal static readonly object DeploymentThreadsLock = new object();

    /// <summary>Method to run threads</summary>
    public static void RunDeploymentLoop(IDB db, IScanConfig config, IDateTimeService dateTimeService)
    {
        // Fixes the culture so numbers and dates built into log strings format the same on every
        // machine.
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        
        ThreadExceptionHandler handler = new ThreadExceptionHandler();

        DeploymentPackage tempPackage;
        // The thread limit is read once, before the endless loop, so later changes to
        // MaxDeploymentThreads do not resize this pool.
        int threadPool = config.MaxDeploymentThreads;
        // Never exits: each pass either dispatches due packages or sleeps, and any exception is
        // logged by the catch below before the next pass.
        while (true)
        {
            try
            {
                // Without a deployment license nothing is dispatched, and the loop checks again
                // after a minute (see the else branch).
                if (((IDeploymentPermission)config.LicenseCache.License).IsDeploymentAllowed())
                {
                    var threadsInUse = config.DeploymentThreads;

                    var packagesToBeProcessed = config.PackageProcessList.Count;
                    // Keeps dispatching while packages are waiting and free slots remain. Both
                    // counts are re-read at the end of each pass, because workers change them from
                    // other threads.
                    while ((packagesToBeProcessed > 0) && (threadsInUse < threadPool))
                    {
                        // Peek leaves the entry queued, so a package that is not yet due stays in
                        // place for a later pass.
                        var peekedKeyValuePair = config.DeploymentProcessPriorityQueue.Peek();

                        if (peekedKeyValuePair.HasValue)
                        {
                            // Keys are due times in ticks; a package is due once its key is at or
                            // before the database clock. Example: a key set 30 seconds ahead gives
                            // a positive difference until those 30 seconds pass.
                            if (((peekedKeyValuePair.Value.Key - dateTimeService.GetDatabaseDateTime().Ticks) <= 0)                                        
                                && (threadPool > threadsInUse))
                            {
                                var poppedKeyValuePair = config.DeploymentProcessPriorityQueue.Pop();
                                tempPackage = poppedKeyValuePair.Value.Value;

                                Logger.LogSection(LogSection.Deployment,
                                LogLevel.Error,
                                    "Guid: " + tempPackage.Guid + "  Name: " + tempPackage.PackageName + "  Asset: " + tempPackage.ThisScanningAsset.AssetName + "  Sharepath: " + tempPackage.SharePath + "  Active threads: " + config.DeploymentThreads + "  Active loops: " + tempPackage.Loops);

                                if (tempPackage != null)
                                {
                                    // Takes the package off the waiting list so the count in the
                                    // while condition drops once the package is dispatched.
                                    if (config.PackageProcessList.Contains(tempPackage))
                                    {
                                        config.PackageProcessList.Remove(tempPackage);
                                    }

                                    // The slot is reserved before the thread starts, so the next
                                    // pass already sees it in use; ProcessPackagesV1 releases it
                                    // in its finally block.
                                    lock (DeploymentThreadsLock)
                                    {
                                        config.DeploymentThreads = config.DeploymentThreads + 1;
                                    }

                                    // The worker gets its own DeploymentPackage built from the
                                    // popped one. If it requeues, that instance is what goes back
                                    // into the queue.
                                    var package = new DeploymentPackage(tempPackage);

                                    {
                                        // Background threads do not keep the process alive at
                                        // shutdown; the name carries the target address to help
                                        // identify threads.
                                        Thread _process =
                                            new System.Threading.Thread(
                                                () => ProcessPackagesV1(package, db, config, dateTimeService))
                                            {
                                                Name = ("DeploymentProccessThread - " + package.ThisScanningAsset.ScanDestination),
                                                IsBackground = true
                                            };
                                        _process.Start();
                                    }

                                }
                            }
                        }

                        // Short pause between dispatches so the loop does not spin while undue
                        // packages sit at the head of the queue.
                        Thread.Sleep(10);

                        threadsInUse = config.DeploymentThreads;
                        packagesToBeProcessed = config.PackageProcessList.Count;
                    }

                    Thread.Sleep(10);
                }
                else
                {
                    // Unlicensed: wait one minute before checking the license again.
                    Thread.Sleep(60000);
                }
            }
            catch (Exception ex)
            {
                // Logged and swallowed so one failed pass cannot end the dispatch loop.
                Logger.LogSection(LogSection.Deployment, LogLevel.Error, ex, "Deploymentprocess: ");
            }
        }

    }

    /// <summary>Method to run processes</summary>
    /// <param name="pkg">Deploymentpackage object.</param>
    /// <returns>Void.</returns>
    private static void ProcessPackagesV1(DeploymentPackage pkg, IDB db, IScanConfig config, IDateTimeService dateTimeService)
    {
        // Handles one attempt for one package on a worker thread. It either requeues the package
        // for a later attempt or finishes it. Finishing always runs GetTaskResult,
        // RescanOrShutdown, EndDeployment and WriteDeploymentLog in that order, then ServiceReset.
        // The log is written last because the two earlier calls append to log.Errormessage.
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        
        var deploymentExceptionTask = new ThreadExceptionHandler();

        DeploymentLogging log = new DeploymentLogging();
        ManagementClass wpClass = null;
        ManagementBaseObject oParams = null;
        ManagementBaseObject results = null;
        
        // -2 means no Errorcode has been read yet. It selects the "No returncode" message when the
        // remote value is empty.
        int error = -2;

        string errormsg = "Result: ";
        // Holds the int 0, the string read from the LastStepID registry value, or DBNull once
        // every step has completed.
        object lastStep = 0;
        bool success = false;
        ManagementScope regScope = null;
        ManagementScope scope = null;

        // Cleared on each attempt so an attempt that cannot read Version does not log the value
        // from an earlier one.
        pkg.Version = "";

        try
        {
            // The log is filled before any remote call so that every exit path below can write it
            // with at least these fields.
            log.AssetID = Convert.ToInt32(pkg.ThisScanningAsset.AssetID);
            log.Errorcode = 0;
            log.LastStepID = 0;
            log.PackageID = pkg.PackageID;
            log.TypeID = Convert.ToInt32(PrineMex.BL.Deployment.DeploymentConfig.Type.Remote);
            log.Servername = config.ThisServer;
            log.Ipaddress = pkg.ThisScanningAsset.IpAddress;
            log.Guid = pkg.Guid;
            log.Version = pkg.Version;
            log.Errormessage = "Preliminary checks complete! Initializing. Credential: (" + pkg.CredShowName + "). ShareCredential: (" + pkg.ShareUserName + ").";
            log.Success = true;
            log.IsVisible = pkg.IsVisible;
            log.PackageScheduleID = pkg.PackageScheduleID;
            log.Executor = pkg.Executor;
            log.ScheduleName = pkg.ScheduleName;
            log.Destination = pkg.Destination;
            log.RunMode = (int)pkg.ExecutionMode;


            // Only the first attempt (Loops 0) writes this "initializing" row; requeued attempts
            // go straight to the registry check.
            if (pkg.Loops < 1)
            {
                Logger.LogSection(LogSection.Deployment, LogLevel.Error, log.Errormessage);
                DeploymentConfig.WriteDeploymentLog(log, db, dateTimeService);
            }

            // Set registryscope.
            const string Key = @"SOFTWARE\ralvorix\Remote Deployment\";
            // The remote side reports results under HKLM in a subkey named after the package Guid.
            var subkey = Key + pkg.Guid;
            // StdRegProv lives in root\default, so this scope is used for the registry reads; the
            // root\cimv2 scope below is used only to find and terminate processes.
            scope = new ManagementScope(@"\\" + pkg.ThisScanningAsset.ScanDestination + @"\root\default", pkg.ThisScanningAsset.WmiInfo.Options);
            var wpNs = new ManagementPath("StdRegProv");
            wpClass = new ManagementClass(scope, wpNs, null);
            // A failed connection throws to the outer catch, which counts it as one more attempt,
            // the same as a missing result.
            scope.Connect();

            results = new ManagementObject();
            oParams = new ManagementObject();
            
            // Set cimv2 scope for removing executable process.
            regScope = new ManagementScope(@"\\" + pkg.ThisScanningAsset.ScanDestination + @"\root\cimv2", pkg.ThisScanningAsset.WmiInfo.Options);
            
            // Up to 20 attempts are polled (Loops 0–19); at 20 the package is treated as timed
            // out.
            if (pkg.Loops < 20)
            {
                //Get the Success value, if succes is found -> doesnt exclude that the app might have failed based on error value which will be read in below so false results are certainly possible.
                oParams = wpClass.GetMethodParameters("GetStringValue");
                oParams["hDefKey"] = RegHive.HKEY_LOCAL_MACHINE; //local machine
                oParams["sSubKeyName"] = subkey;
                oParams["sValueName"] = "Success";
                results = wpClass.InvokeMethod("GetStringValue", oParams, null);

                // A present Success value means the remote run has reported a result. Without it,
                // the else branch requeues the package.
                if ((results != null) && (results.Properties["sValue"].Value != null))
                {
                    try
                    {
                        // The value is stored as a string number, so "1" becomes true and "0"
                        // false. Text that is not a number throws to the catch below, which still
                        // finishes the deployment.
                        success = Convert.ToBoolean(Convert.ToInt32(results.Properties["sValue"].Value));

                        System.Threading.Thread.Sleep(2000);

                        oParams["sValueName"] = "Errorcode";
                        results = wpClass.InvokeMethod("GetStringValue", oParams, null);
                        // An empty Errorcode leaves error at -2, which selects the "no return
                        // code" message.
                        if (!String.IsNullOrWhiteSpace(Convert.ToString(results.Properties["sValue"].Value)))
                        {
                            error = Convert.ToInt32(results.Properties["sValue"].Value);
                        }

                        oParams["sValueName"] = "LastStepID";
                        results = wpClass.InvokeMethod("GetStringValue", oParams, null);
                        if (results.Properties["sValue"].Value != null)
                        {
                            lastStep = results.Properties["sValue"].Value.ToString();
                        }

                        oParams["sValueName"] = "Errormessage";
                        results = wpClass.InvokeMethod("GetStringValue", oParams, null);

                        if (results != null && results.Properties["sValue"].Value != null)
                        {
                            // The remote Errormessage may contain a {0} placeholder, which is
                            // filled with a text matching the error code. Example: value "Failed
                            // {0}", error -2, lastStep "3" gives "Result: Failed No returncode.
                            // Package was stuck at step #3. Credential: (…)." plus the command of
                            // step 3 when CommandDic has one and success is false.
                            if (error == -2)
                            {
                                var comexec = "";
                                // TryGetValue leaves comexec null when the step has no command;
                                // the IsNullOrWhiteSpace test then drops the Command line.
                                pkg.CommandDic.TryGetValue(Convert.ToInt32(lastStep), out comexec);
                                errormsg = errormsg
                                           + results.Properties["sValue"].Value.ToString()
                                                 .Replace("\r\n", "")
                                                 .Replace(
                                                     "{0}",
                                                     "No returncode. Package was stuck at step #"
                                                     + lastStep + ".") + " Credential: (" + pkg.CredShowName + ")."
                                           + ((!String.IsNullOrWhiteSpace(comexec) && !success)
                                                  ? "\r\nCommand: " + comexec
                                                  : "");
                                Logger.LogSection(LogSection.Deployment, LogLevel.Error, "Error -2 in worker thread of package process: " + errormsg);
                            }
                            else if (error == -3)
                            {
                                errormsg = errormsg + "Uninstalling software: The specified software (name/version) was not found. Credential: (" + pkg.CredShowName + "). ShareCredential: (" + pkg.ShareUserName + ").";
                                Logger.LogSection(LogSection.Deployment, LogLevel.Error, "Error -3 in worker thread of package process: " + errormsg);
                            }
                            else if (error == -4)
                            {
                                errormsg = errormsg + "Error executing the command: The specified file was blocked by Windows because it was flagged as coming from an unknown source. Credential: (" + pkg.CredShowName + "). ShareCredential: (" + pkg.ShareUserName + ").";
                                Logger.LogSection(LogSection.Deployment, LogLevel.Error, "Error -4 in worker thread of package process " + errormsg);
                            }
                            else
                            {
                                var execomp = "";
                                pkg.CommandDic.TryGetValue(Convert.ToInt32(lastStep), out execomp);
                                // For other codes, {0} is replaced by FailErrorMsg's text for the
                                // code. A blank remote message leaves errormsg as just "Result: ".
                                if (!string.IsNullOrEmpty(results.Properties["sValue"].Value.ToString().Trim())) errormsg = errormsg + results.Properties["sValue"].Value.ToString().Replace("\r\n", "").Replace("{0}", PrineMex.BL.Deployment.DeploymentConfig.FailErrorMsg(Convert.ToInt32(error)).Replace("\r\n", "") + ".") + " Credential: (" + pkg.CredShowName + "). ShareCredential: (" + pkg.ShareUserName + "). " + ((!String.IsNullOrWhiteSpace(execomp) && !success) ? "\r\nCommand: " + execomp : "");
                                Logger.LogSection(LogSection.Deployment, LogLevel.Error, "Error in worker thread of package process: " + errormsg);
                            }
                        }

                        oParams["sValueName"] = "Version";
                        results = wpClass.InvokeMethod("GetStringValue", oParams, null);
                        if (results.Properties["sValue"].Value != null)
                        {
                            pkg.Version = results.Properties["sValue"].Value.ToString();
                        }

                        // The case-insensitive marker "stop(failure)" anywhere in the message
                        // forces a failed result, even if Success was 1.
                        if (errormsg.ToLower().Contains("stop(failure)"))
                        {
                            log.Success = false;
                        }
                        else
                        {
                            log.Success = success;
                        }

                        // Example: StepCount 5, lastStep "5", success true gives a LastStepID of
                        // DBNull, so a completed run stores no stuck step.
                        if (Convert.ToInt32(lastStep) == pkg.StepCount && success)
                        {
                            lastStep = DBNull.Value;
                        }
                        
                        log.Errorcode = error;
                        log.Errormessage = errormsg;
                        log.LastStepID = lastStep;
                        log.Version = pkg.Version;
                        
                        // Deletes the package's scheduled task on the target and appends task
                        // notes to log.Errormessage.
                        GetTaskResult(pkg, log);
                        
                        RescanOrShutdown(pkg, log, db, config);

                        DeploymentConfig.EndDeployment(pkg, db, config, dateTimeService);
                        DeploymentConfig.WriteDeploymentLog(log, db, dateTimeService);
                    }
                    catch (Exception ex)
                    {
                        // Any failure while reading or finishing still completes the package, so a
                        // reported result is never requeued.
                        Logger.LogSection(LogSection.Deployment, LogLevel.Error, ex, "Error getting the result from the asset.");
                        log.Errorcode = error;
                        log.Success = success;
                        log.Errormessage = errormsg + ex.Message;
                        log.LastStepID = Convert.ToInt32(lastStep);
                        log.Version = pkg.Version;
                        
                        GetTaskResult(pkg, log);

                        RescanOrShutdown(pkg, log, db, config);

                        DeploymentConfig.EndDeployment(pkg, db, config, dateTimeService);
                        DeploymentConfig.WriteDeploymentLog(log, db, dateTimeService);
                    }
                    finally
                    {
                        // Runs on both the success and the error path of a package that has
                        // reported a result.
                        DeploymentConfig.ServiceReset(pkg, log, config);
                    }
                }
                else
                {
                    // No result yet. Example: with a 600-second Timeout the package is checked
                    // again 600 / 20 = 30 seconds later, so 20 attempts span about the whole
                    // timeout. The division is integer, so a Timeout under 20 gives no delay.
                    pkg.Loops++;

                    var dt = dateTimeService.GetDatabaseDateTime();
                    dt = dt.AddSeconds(pkg.Timeout / 20);
                    config.DeploymentProcessPriorityQueue.Add(dt.Ticks, pkg);

                    // Put back on the waiting list so the dispatch loop counts it again.
                    if (!config.PackageProcessList.Contains(pkg))
                    {
                        config.PackageProcessList.Add(pkg);
                    }
                }
            }
            else
            {
                /* Packageprocesstime exceeded, Then put in error and stop thread */
                try
                {
                    // Twentieth attempt: the timeout path reconnects and reads what it can before
                    // stopping the remote executable.
                    scope = new ManagementScope(@"\\" + pkg.ThisScanningAsset.ScanDestination + @"\root\default", pkg.ThisScanningAsset.WmiInfo.Options);
                    wpNs = new ManagementPath("StdRegProv");
                    wpClass = new ManagementClass(scope, wpNs, null);
                    scope.Connect();

                    oParams = wpClass.GetMethodParameters("GetStringValue");
                    oParams["hDefKey"] = RegHive.HKEY_LOCAL_MACHINE; //local machine
                    oParams["sSubKeyName"] = subkey;
                    oParams["sValueName"] = "Version";
                    results = wpClass.InvokeMethod("GetStringValue", oParams, null);

                    if (results != null && results.Properties["sValue"].Value != null)
                    {
                        pkg.Version = results.Properties["sValue"].Value.ToString();
                    }

                    try
                    {
                        // LastStepID may be absent at timeout; a failed read keeps the earlier
                        // value (0 if never read) instead of aborting.
                        oParams["sValueName"] = "LastStepID";
                        results = wpClass.InvokeMethod("GetStringValue", oParams, null);

                        if (results != null && results.Properties["sValue"].Value != null)
                        {
                            lastStep = results.Properties["sValue"].Value.ToString();
                        }
                    }
                    catch
                    {
                    }
                    
                    // Stops the remote deployment executable and appends the outcome to errormsg,
                    // which becomes the logged message with code -1.
                    KillProcessRemote(regScope, pkg, ref errormsg);

                    log.Errorcode = -1;
                    log.Success = false;
                    log.Errormessage = errormsg;
                    log.LastStepID = Convert.ToInt32(lastStep);
                    log.Version = pkg.Version;
                    GetTaskResult(pkg, log);
                    RescanOrShutdown(pkg, log, db, config);
                    DeploymentConfig.EndDeployment(pkg, db, config, dateTimeService);
                    DeploymentConfig.WriteDeploymentLog(log, db, dateTimeService);
                }
                catch (Exception ex)
                {
                    log.Errorcode = -1;
                    log.Success = false;
                    // If the timeout path itself fails, a fixed timeout message replaces whatever
                    // errormsg held.
                    log.Errormessage = "Package timeout reached! Package probably did NOT execute correctly. Verification of deployment needed! Credential: (" + pkg.CredShowName + "). ShareCredential: (" + pkg.ShareUserName + ").";
                    log.LastStepID = Convert.ToInt32(lastStep);
                    log.Version = pkg.Version;
                    GetTaskResult(pkg, log);
                    RescanOrShutdown(pkg, log, db, config);
                    DeploymentConfig.EndDeployment(pkg, db, config, dateTimeService);
                    DeploymentConfig.WriteDeploymentLog(log, db, dateTimeService);
                    Logger.LogSection(LogSection.Deployment, LogLevel.Error, ex, "Error during exception of worker thread of package process: " + log.Errormessage);
                }
                finally
                {
                    DeploymentConfig.ServiceReset(pkg, log, config);
                }
            }
        }
        catch (Exception ex)
        {
            // Reached when connecting, reading or requeueing throws outside the inner handlers.
            // Under 20 attempts this counts as one more try and is requeued like a missing result.
            Logger.LogSection(LogSection.Deployment, LogLevel.Error, ex, "Deploymentprocess: ");

            if (pkg.Loops < 20)
            {
                pkg.Loops = pkg.Loops + 1;
                var dt = dateTimeService.GetDatabaseDateTime();
                dt = dt.AddSeconds(pkg.Timeout / 20);
                config.DeploymentProcessPriorityQueue.Add(dt.Ticks, pkg);
                config.PackageProcessList.Add(pkg);
            }
            else
            {
                // After 20 attempts the package is finished with the exception text, and the
                // remote executable is still stopped if found.
                log.Errorcode = error;
                log.Success = success;
                log.Errormessage = "Package timeout reached! The required registry key wasn't found. " + ex.Message + ". Credential: (" + pkg.CredShowName + "). ShareCredential: (" + pkg.ShareUserName + ").";
                log.LastStepID = Convert.ToInt32(lastStep);
                log.Version = pkg.Version;
                GetTaskResult(pkg, log);

                KillProcessRemote(regScope, pkg, ref errormsg);
                RescanOrShutdown(pkg, log, db, config);
                DeploymentConfig.EndDeployment(pkg, db, config, dateTimeService);
                DeploymentConfig.WriteDeploymentLog(log, db, dateTimeService);
                DeploymentConfig.ServiceReset(pkg, log, config);
                Logger.LogSection(LogSection.Deployment, LogLevel.Error, ex, "Error during packge loops bigger than 20 of worker thread of package process: " + log.Errormessage);
            }
        }
        finally
        {
            // Setting Username to "." on a connected scope's options before release; the same step
            // runs in RescanOrShutdown.
            if (scope != null && scope.IsConnected)
                scope.Options.Username = ".";
            if (regScope != null && regScope.IsConnected)
                regScope.Options.Username = ".";

            // Disposed in this finally so every exit path releases the WMI objects.
            if (wpClass != null) wpClass.Dispose();
            if (results != null) results.Dispose();
            if (oParams != null) oParams.Dispose();

            pkg = null;
            // Releases the slot taken by the dispatch loop. Without this, DeploymentThreads would
            // stay high and the loop would stop starting workers once it reached the pool size.
            lock (DeploymentThreadsLock)
            {
                config.DeploymentThreads = config.DeploymentThreads - 1;
            }
        }
    }

    /// <summary>Method to rescan computer after deployment. </summary>
    /// <param name="pkg">Package object.</param>
    /// <param name="log">DeploymentLogging object.</param>
    /// <param name="db">Database object.</param>
    /// <returns>Boolean, true if successful else false.</returns>
    public static bool RescanOrShutdown(DeploymentPackage pkg, DeploymentLogging log, IDB db, IScanConfig config)
    {
        // Follows up on a finished deployment: either queues a rescan of the asset, passing the
        // shutdown settings along, or runs a shutdown or restart command on it. It returns false
        // and appends a note to log.Errormessage when this throws, and true otherwise, including
        // when there is nothing to do.
        ManagementScope scope = null;
        ManagementBaseObject outparams = null;
        try
        {
            if (pkg != null)
            {
                if (pkg.Rescan)
                {                        
                    using (
                        IDbConnection cn =
                            db.NewDbConnection(
                                config.ConnectionString,
                                365,
                                "PackageOptions"))
                    {
                        db.OpenConn(cn);
                        // The rescan request carries ShutDown and ShutDownTime, so in this branch
                        // no shutdown command is sent from here.
                        RescanQueue.ScanAssetById(
                            Convert.ToInt32(pkg.ThisScanningAsset.AssetID),
                            ScanMethod.ScanDestination,
                            true,
                            cn,
                            pkg.ShutDown,
                            pkg.ShutDownTime,
                            PerformanceMetrics.All);
                        db.CloseConn(cn);
                    }
                }
                else
                {
                    // ShutDown 0 means no power action; 1 powers off (/s) and any other value
                    // restarts (/r), with /f to force and /t as the delay in seconds. Example:
                    // ShutDown 2, ShutDownTime 60 gives "shutdown /r /f /t 60".
                    if (pkg.ShutDown != 0)
                    {
                        string command;
                        if (pkg.ShutDown == 1)
                            command = "shutdown /s /f /t " + pkg.ShutDownTime.ToString();
                        else
                            command = "shutdown /r /f /t " + pkg.ShutDownTime.ToString();
                        // When the asset is this server, the scope is built without the asset's
                        // options, since WMI does not accept user credentials on local
                        // connections.
                        if (
                            String.Equals(
                                pkg.ThisScanningAsset.AssetName,
                                config.ThisServer,
                                StringComparison.InvariantCultureIgnoreCase))
                            scope = new ManagementScope(
                                @"\\" + pkg.ThisScanningAsset.ScanDestination + @"\ROOT\CIMV2");
                        else
                        {
                            // These settings change the asset's shared WmiInfo.Options object, not
                            // a copy, so they remain set on it after this call.
                            pkg.ThisScanningAsset.WmiInfo.Options.Impersonation =
                                ImpersonationLevel.Impersonate;
                            pkg.ThisScanningAsset.WmiInfo.Options.Authentication =
                                AuthenticationLevel.Default;
                            pkg.ThisScanningAsset.WmiInfo.Options.EnablePrivileges = true;
                            scope = new ManagementScope(
                                @"\\" + pkg.ThisScanningAsset.ScanDestination + @"\ROOT\CIMV2",
                                pkg.ThisScanningAsset.WmiInfo.Options);
                        }
                        ManagementPath myP = new ManagementPath("Win32_Process");
                        using (ManagementClass myProcess = new ManagementClass(scope, myP, null))
                        {
                            using (
                                ManagementClass processInfo = new ManagementClass(
                                    "Win32_ProcessStartup"))
                            {
                                // The scope must be connected before the startup object is bound
                                // to it and Create is invoked.
                                scope.Connect();
                                processInfo.Scope = scope;
                                processInfo["CreateFlags"] = CreateBreakawayFromJob;

                                // Get the methodparameters.
                                outparams = myProcess.GetMethodParameters("Create");
                                outparams["CommandLine"] = command;
                                outparams["ProcessStartupInformation"] = processInfo;
                                // Win32_Process.Create starts the shutdown command on the target
                                // with the breakaway flag; its return value is not checked.
                                myProcess.InvokeMethod("Create", outparams, null);
                            }
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            log.Errormessage = log.Errormessage + "Server Error. Couldn't rescan or shutdown the asset. " + ex.Message + ".";
            return false;
        }
        finally
        {
            if (scope != null && scope.IsConnected)
                scope.Options.Username = ".";
            if (outparams != null)
                outparams.Dispose();
        }

        return true;
    }

    /// <summary>Method to get task result. </summary>
    /// <param name="pkg">Package object.</param>
    /// <returns>String.</returns>
    private static string GetTaskResult (DeploymentPackage pkg)
    {
        // Reads the last result of the package's scheduled task on the target while impersonating
        // the package credentials. It returns "" when the task is missing or its last result is 0,
        // " Task Error: " plus FailErrorMsg text for other results, or an error text when
        // impersonation or access fails. The last constructor argument forces the task scheduler
        // 1.0 interface on assets older than Vista.
        try
        {
            using (WindowsImpersonationContext context = Token.Impersonate(pkg.ThisScanningAsset, pkg.UserName, pkg.Password))
            {
                if (context != null)
                {
                    using (TaskService ts = new TaskService(pkg.ThisScanningAsset.ScanDestination, null, null, (string)null, !pkg.ThisScanningAsset.IsVistaOrLater))
                    {
                        if ((ts.RootFolder.Tasks.Exists(pkg.Guid)))
                        {
                            var result = ts.GetTask(pkg.Guid).LastTaskResult;
                            if (result != 0)
                            {
                                return " Task Error: " + DeploymentConfig.FailErrorMsg(result);
                            }
                        }
                    }
                }
                else
                {
                    return " Task Error: Couldn't impersonate the user to check the task result";
                }
            }

            Token.RevertToSelf(); // stop impersonating
        }
        catch (Exception ex)
        {
            return "Task Running Error: " + ex.Message;
        }

        return "";
    }

    /// <summary>Method to get task result. </summary>
    /// <param name="pkg">Package object.</param>
    /// <param name="log">DeploymentLogging object.</param>
    /// <returns>Void.</returns>
    private static void GetTaskResult(DeploymentPackage pkg, DeploymentLogging log)
    {
        // Does the scheduled-task cleanup for a finished package, under impersonation. It notes in
        // log.Errormessage when the task never ran or is missing, then deletes the task if
        // present. Every outcome is recorded by appending to log.Errormessage; nothing is thrown
        // to the caller.
        try
        {
            using (WindowsImpersonationContext context = Token.Impersonate(pkg.ThisScanningAsset, pkg.UserName, pkg.Password))
            {
                if (context != null)
                {
                    try
                    {
                        using (TaskService ts = new TaskService(pkg.ThisScanningAsset.ScanDestination, null, null, (string)null, !pkg.ThisScanningAsset.IsVistaOrLater))
                        {
                            Logger.LogSection(LogSection.Deployment, LogLevel.Error,
                                           pkg.ThisScanningAsset, "Accessing taskservice successful.");
                            if ((ts.RootFolder.Tasks.Exists(pkg.Guid)))
                            {
                                // A LastRunTime of DateTime.MinValue means the scheduler never
                                // started the task before the timeout.
                                if (ts.GetTask(pkg.Guid).LastRunTime == DateTime.MinValue)
                                {
                                    log.Errormessage += " Schedule didn't run before timeout.";
                                }
                                // The task is named after the package Guid, the same key the
                                // registry subkey uses.
                                ts.RootFolder.DeleteTask(pkg.Guid);
                            }
                            else
                            {
                                log.Errormessage += " Scheduled Task not present.";
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors reaching the task service are appended to the message but do not
                        // stop the caller from finishing the deployment.
                        log.Errormessage += ex.Message;
                    }
                }
                else
                {
                    log.Errormessage += " Couldn't impersonate the user to delete a task.";
                }
            }

            Token.RevertToSelf(); // stop impersonating
        }
        catch (Exception)
        {
            log.Errormessage = log.Errormessage + " Scheduled task couldn't be removed. ";
        }
    }

    /// <summary>Method to kill a process. </summary>
    /// <param name="scope">ManagementScope object.</param>
    /// <param name="pkg">Package object.</param>
    /// <param name="error">Error message.</param>
    /// <returns>Void.</returns>
    private static void KillProcessRemote(ManagementScope scope, DeploymentPackage pkg, ref string error)
    {
        // Finds processes on the target whose name matches the LIKE pattern, then re-reads each
        // one by ProcessId to get its command line. It terminates those whose second
        // space-separated token equals the package Guid. Example: for the command line "tool.exe
        // abc-guid", Split(' ')[1] is "abc-guid". Outcomes are appended to the ref error text.
        try
        {
            ObjectQuery qry = new ObjectQuery("SELECT handle FROM Win32_Process Where Name like 'remotedeployment_x%%.exe'");
            using (ManagementObjectSearcher mbfProcess = new ManagementObjectSearcher(scope, qry))
            {
                // Stays true only if no matching process exists at all; the task's last result is
                // then reported instead.
                bool failed = true;
                foreach (ManagementObject mboProcess in mbfProcess.Get())
                {
                    //wmi search for the jobhandle
                    ObjectQuery query =
                        new ObjectQuery("SELECT handle, Commandline FROM Win32_Process WHERE ProcessId = " + mboProcess["Handle"] + "");

                    failed = false;

                    using (ManagementObjectSearcher mbfProcess2 = new ManagementObjectSearcher(scope, query))
                    {
                        // Set per outer process: each process whose command line does not carry
                        // the Guid adds its own "Failed" note.
                        bool failed2 = true;
                        foreach (ManagementObject mboProcess2 in mbfProcess2.Get())
                        {
                            if (mboProcess2["CommandLine"].ToString().Split(' ')[1] == pkg.Guid)
                            {
                                mboProcess2.InvokeMethod("Terminate", null);
                                error = error + "Package timeout reached. Stopping deployment executable: Successful. Timeout: (" + pkg.Timeout + "sec). Credential: (" + pkg.CredShowName + "). ShareCredential: (" + pkg.ShareUserName + ").";
                                Logger.LogSection(LogSection.Deployment, LogLevel.Error, error);
                                failed2 = false;
                            }
                            mboProcess2.Dispose();
                        }
                        if (failed2)
                        {
                            error = error + "Package timeout reached. Stopping deployment executable: Failed. Timeout: (" + pkg.Timeout + "sec). Credential: (" + pkg.CredShowName + "). ShareCredential: (" + pkg.ShareUserName + ").";
                            Logger.LogSection(LogSection.Deployment, LogLevel.Error, error);
                        }
                    }
                    mboProcess.Dispose();
                }
                if (failed)
                {
                    // The returned text is the task result string from GetTaskResult(pkg); blank
                    // becomes "Unknown last result".
                    var username = GetTaskResult(pkg);
                    error = error + "Package timeout reached. " + (string.IsNullOrWhiteSpace(username) ? "Unknown last result" : username) + ". Timeout: (" + pkg.Timeout + "Sec). Credential: (" + pkg.CredShowName + "). ShareCredential: (" + pkg.ShareUserName + ").";
                    Logger.LogSection(LogSection.Deployment, LogLevel.Error, error);
                }
            }
        }
        catch (Exception ex)
        {
            // Query or terminate failures are recorded in the message, not thrown, so the timeout
            // path can still write its log.
            error = error + "Stopping deployment executable after timeout(" + pkg.Timeout + "sec): Failed. " + ex.Message + ". Credential: (" + pkg.CredShowName + "). ShareCredential: (" + pkg.ShareUserName + ").";
            Logger.LogSection(LogSection.Deployment, LogLevel.Error, ex, error);
        }
    }
}
