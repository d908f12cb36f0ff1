/*
 * Establishes and checks WMI access to a scanned asset, either for a software deployment or for a
 * regular scan. Both entry points build an ordered list of connection targets (IP, FQDN, asset
 * name or a previous IP). They then try every WMI credential against every target through
 * TestWmiConnection and run the caller's check delegate on a working connection; the first success
 * wins. When nothing succeeds they report bad credentials if any target answered RPC, and an
 * unreachable asset otherwise, with a ping probe and, for deployments, an optional 15-minute
 * retry. CheckWMIInitialAccessOK fits the delegate's shape: it connects the registry and cimv2
 * scopes through asset.WmiInfo.Options, which hold the credential being tried, and fills name,
 * domain, bitness and domain membership from Win32_ComputerSystem.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Management;
using PrineMex.Interfaces;
using Ralvorix.FeatureToggles;
using PrineMex.BL;
using PrineMex.BL.Deployment;
using PrineMex.DL.Infrastructure;
using PrineMex.Domain;
using PrineMex.Domain.Deployment;
using PrineMex.Domain.Scanning;
using PrineMex.IBL;
using PrineMex.IBL.Credentials;
using PrineMex.Logging;
using PrineMex.Utilities;
using PrineMex.Utilities.BaseClasses;
using PrineMex.Utilities.Credentials;
using PrineMex.Utilities.Data;
using PrineMex.Utilities.Strings;
using PrineMex.Utilities.Wmi;


internal sealed partial class ComputerScanner : PrineMex.Interfaces.IComputerScanning
{
    /// <summary>
    /// Returns AccessOk true only when some credential and target pair passes both
    /// TestWmiConnection and fc, and UserName and Password then hold that credential. On every
    /// failure path it first records the message on log, ends the deployment and writes the
    /// deployment log, so a false result always comes with a closed deployment.
    /// </summary>
    public DeploymentAccess DeploymentCheckWMI(string wmiContext, ScanningAsset asset, IDbConnection conn, Func<ScanningAsset, bool> fc,
        DeploymentPackage depl, DeploymentLogging log)
    {
        DeploymentAccess deploymentAccess = new DeploymentAccess();
        try
        {
            // With no IPv4, IPv6 or previous address there is nothing to connect to, so the
            // deployment is ended before any credential is tried.
            if (string.IsNullOrWhiteSpace(asset.IpAddress) && string.IsNullOrWhiteSpace(asset.IpAddressV6) && string.IsNullOrWhiteSpace(asset.OldIpAddress))
            {
                log.Errormessage = "Error. Ipaddress could not be resolved.";
                log.Success = false;
                DeploymentConfig.EndDeployment(depl, database, scanConfig, dateTimeService);
                DeploymentConfig.WriteDeploymentLog(log, database, dateTimeService);
                deploymentAccess.AccessOk = false;
                return deploymentAccess;
            }
            // Target order matters because the loops below stop at the first pair that works. With
            // ScanOnIP the IP comes first, and a name is added only if it resolves back to that
            // same IP, with the FQDN preferred over the asset name.
            var targets = new List<string>();
            if (asset.ScanOnIP)
            {
                targets.Add(asset.IpAddress);
                if (NameResolvesToCorrectIP(asset.FQDN, asset.IpAddress))
                {
                    targets.Add(asset.FQDN);
                }
                else if (NameResolvesToCorrectIP(asset.AssetName, asset.IpAddress))
                {
                    targets.Add(asset.AssetName);
                }
            }
            else
            {
                // Without ScanOnIP names come first. The asset name is added as a second target
                // only when CompareIpAddressFromFQDNAndName returns false for the two names, and
                // OldIpAddress is the last target only when there is no current IP; the current
                // IpAddress itself is not added on this path.
                if (asset.FQDN != string.Empty)
                {
                    targets.Add(asset.FQDN);
                    if (!CompareIpAddressFromFQDNAndName(asset.FQDN, asset.AssetName))
                    {
                        targets.Add(asset.AssetName);
                    }
                    if (string.IsNullOrWhiteSpace(asset.IpAddress) && !string.IsNullOrWhiteSpace(asset.OldIpAddress))
                        targets.Add(asset.OldIpAddress);
                }
                else
                {
                    targets.Add(asset.AssetName);
                    if (string.IsNullOrWhiteSpace(asset.IpAddress) && !string.IsNullOrWhiteSpace(asset.OldIpAddress))
                        targets.Add(asset.OldIpAddress);
                }
            }
            // Credentials form the outer loop, so each one is tried on all targets before the
            // next. Example: credentials c1, c2 and targets [fqdn, name] give at most four
            // attempts, in the order c1-fqdn, c1-name, c2-fqdn, c2-name.
            List<ICredential> credentials = asset.Credentials.Get(CredentialFamily.WMI);
            database.OpenConn(conn);
            bool rpcReachable = false;
            string wmi = string.Empty;
            foreach (ICredential item in credentials)
            {
                // Writing the credential into the options before the test means the connection
                // test and any scope fc builds from asset.WmiInfo.Options use it; deploymentAccess
                // carries it back to the caller.
                asset.WmiInfo.Options.Username = item.Username;
                asset.WmiInfo.Options.SecurePassword = item.Password;
                deploymentAccess.UserName = item.Username;
                deploymentAccess.Password = item.Password;
                foreach (string target in targets)
                {
                    bool generalError;
                    bool rpcUnavailable;
                    // wmi receives the message text from TestWmiConnection; its last value is
                    // reused in the wrong-credentials message after the loops.
                    bool success = TestWmiConnection(asset, target, wmiContext, out generalError, out rpcUnavailable, out wmi, conn, null);
                    // Once any target answers RPC this flag stays true, which later turns an
                    // overall failure into a credentials error instead of an unreachable-asset
                    // error.
                    rpcReachable |= !rpcUnavailable;
                    // A general error aborts the whole check at once, without trying the remaining
                    // targets or credentials.
                    if (generalError)
                    {
                        log.Errormessage = "WMI Error. " + wmi;
                        log.Success = false;
                        DeploymentConfig.EndDeployment(depl, database, scanConfig, dateTimeService);
                        DeploymentConfig.WriteDeploymentLog(log, database, dateTimeService);
                        deploymentAccess.AccessOk = false;
                        return deploymentAccess;
                    }
                    // A failed login or an RPC failure only moves on to the next target.
                    if (!success || rpcUnavailable)
                    {
                        continue;
                    }
                    try
                    {
                        // fc runs the caller's own access test on the connected asset. An
                        // exception from it ends the deployment with the exception text, asset
                        // name and destination, while a false result only moves on to the next
                        // target.
                        success = fc(asset);
                    }
                    catch (Exception ee)
                    {
                        string str = ee.Message + " " + asset.AssetName + " (" + asset.ScanDestination + ") \\root\\cimv2";
                        log.Errormessage = "Error. " + Logger.UnQuote(str);
                        log.Success = false;
                        DeploymentConfig.EndDeployment(depl, database, scanConfig, dateTimeService);
                        DeploymentConfig.WriteDeploymentLog(log, database, dateTimeService);
                        success = false;
                        deploymentAccess.AccessOk = false;
                        return deploymentAccess;
                    }
                    if (success)
                    {
                        deploymentAccess.AccessOk = true;
                        return deploymentAccess;
                    }
                }
            }
            // Reached only when no pair worked. With an empty credential list this is skipped and
            // the generic "WMI Error" set below is used.
            if (targets.Count > 0 && credentials.Count > 0)
            {
                if (rpcReachable)
                {
                    try
                    {
                        // The connection is reopened before the message is built; if that throws,
                        // the exception text replaces the credentials message.
                        database.OpenConn(conn);
                        log.Errormessage = "Error. Wrong Credentials: " + wmi + " " + string.Join(", ", credentials.Select(m => m.ToString()));
                    }
                    catch (Exception ee)
                    {
                        log.Errormessage = "Error. " + ee;
                    }
                }
                else
                {
                    bool retryScheduled = false;
                    bool retryStopped = false;
                    log.Errormessage = "Error. RPC Unavailable. Asset is offline or firewalled. " + string.Join(", ", targets);
                    // Retrying applies only when the package has a RetryTime, counted in hours. On
                    // the first RPC failure RetryEndDate still holds DateTime.MinValue and is set
                    // to database time plus RetryTime; for example, RetryTime 4 at 10:00 gives a
                    // window until 14:00.
                    if (depl.RetryTime > 0)
                    {
                        if (depl.RetryEndDate.Equals(DateTime.MinValue))
                        {
                            depl.RetryEndDate = dateTimeService.GetDatabaseDateTime().AddHours(Utils.FixDbNullInt(depl.RetryTime));
                        }
                        // Inside the window a copy of the package, with RetryDate moved 15 minutes
                        // later and AssetID set, goes to DeploymentConfig.CheckList for the
                        // run-now list; the current deployment is still ended below.
                        if (depl.RetryEndDate > dateTimeService.GetDatabaseDateTime())
                        {
                            log.Errormessage = "Error. RPC Unavailable: Asset is offline or firewalled. Retry in 15 min. " + string.Join(", ", targets);
                            retryScheduled = true;
                            depl.RetryDate = depl.RetryDate.AddMinutes(15);
                            depl.AssetID = asset.AssetIdNumeric;
                            DeploymentPackage newDeploymentPackage = new DeploymentPackage(depl);
                            // With the V2 deployments toggle the run-now list lives in
                            // PackageDeploymentQueuesV2 and is changed under its
                            // DeploymentRunNowListLock; the older list is passed here without
                            // taking a lock.
                            if (FeatureTogglesProvider.UseDeploymentsV2)
                            {
                                PackageDeploymentQueuesV2 packageDeploymentListV2 = ServiceStart.ScanConfig.PackageDeploymentQueuesV2;
                                lock (packageDeploymentListV2.DeploymentRunNowListLock)
                                {
                                    DeploymentConfig.CheckList(packageDeploymentListV2.DeploymentRunNowList, newDeploymentPackage, scanConfig);
                                }
                            }
                            else
                            {
                                DeploymentConfig.CheckList(ServiceStart.ScanConfig.DeploymentRunNowList, newDeploymentPackage, scanConfig);
                            }
                        }
                        else
                        {
                            // Past the end date nothing is queued, and retryStopped makes the
                            // ping-failure message report how many hours were tried.
                            retryStopped = true;
                        }
                    }
                    // Pings the targets in order and stops at the first one that replies.
                    bool scanningReachabilityCheck = false;
                    foreach (string str in targets)
                    {
                        scanningReachabilityCheck |= MacAddressHelper.IsAlive(str, 10, out _);
                        if (scanningReachabilityCheck)
                            break;
                    }
                    // The message is rewritten only when no target answered the ping. Example:
                    // with retryScheduled true and targets [a, b] it ends in "Pinging asset
                    // failed. Retry in 15 min. a, b".
                    log.Errormessage = scanningReachabilityCheck ? log.Errormessage : $"Error. RPC Unavailable: Asset is offline or firewalled. Pinging asset failed. {(retryStopped ? $"Stopped Deployment. Tried for {depl.RetryTime} hours." : retryScheduled ? "Retry in 15 min. " : string.Empty)}{string.Join(", ", targets)}";
                }
            }
        }
        catch (Exception ee)
        {
            // Any unexpected exception falls through to the shared failure ending below.
            log.Errormessage = "Error. " + ee;
        }
        // Shared ending for every path that did not return earlier: an empty message becomes "WMI
        // Error", and the deployment is always ended and logged.
        log.Errormessage = log.Errormessage != string.Empty ? log.Errormessage : "WMI Error";
        log.Success = false;
        DeploymentConfig.EndDeployment(depl, database, scanConfig, dateTimeService);
        DeploymentConfig.WriteDeploymentLog(log, database, dateTimeService);
        deploymentAccess.AccessOk = false;
        return deploymentAccess;
    }

    /// <summary>
    /// Scan-time counterpart of DeploymentCheckWMI: instead of ending a deployment it records asset
    /// errors through DbLogging and returns false. Every credential attempted is added to
    /// asset.CredentialsTried; on success the working one goes into asset.CredentialsUsed and is
    /// stored with the credential manager under AssetUnique.
    /// </summary>
    public bool CheckWMI(string wmiContext, ScanningAsset asset, IDbConnection conn, Func<ScanningAsset, bool> fc)
    {
        Logger.LogSection(LogSection.AssetScanning, LogLevel.MoreInfo, asset, "Starting WMI connection");
        try
        {
            // Same unreachability guard as for deployments, recorded as an IpUnresolvable asset
            // error.
            if (string.IsNullOrWhiteSpace(asset.IpAddress) && string.IsNullOrWhiteSpace(asset.IpAddressV6) && string.IsNullOrWhiteSpace(asset.OldIpAddress))
            {
                Logger.LogSection(LogSection.AssetScanning, LogLevel.MoreInfo, asset, "IP Unresolvable");
                DbLogging.LogAssetError(AssetErrorType.IpUnresolvable, asset.AssetIdNumeric, asset.AssetName, conn);
                return false;
            }
            var targets = new List<string>();
            if (asset.ScanOnIP)
            {
                // On IP the target order matches DeploymentCheckWMI: the IP, then the FQDN or
                // asset name only if it resolves back to that IP.
                Logger.LogSection(LogSection.AssetScanning, LogLevel.MoreInfo, asset, "Scanning on IP");
                targets.Add(asset.IpAddress);
                if (NameResolvesToCorrectIP(asset.FQDN, asset.IpAddress))
                {
                    targets.Add(asset.FQDN);
                }
                else if (NameResolvesToCorrectIP(asset.AssetName, asset.IpAddress))
                {
                    targets.Add(asset.AssetName);
                }
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(asset.FQDN))
                {
                    Logger.LogSection(LogSection.AssetScanning, LogLevel.MoreInfo, asset, "Regular scan");
                    targets.Add(asset.FQDN);
                    if (!CompareIpAddressFromFQDNAndName(asset.FQDN, asset.AssetName))
                    {
                        targets.Add(asset.AssetName);
                    }
                }
                else
                {
                    Logger.LogSection(LogSection.AssetScanning, LogLevel.MoreInfo, asset, "Regular scan, no FQDN");
                    targets.Add(asset.AssetName);
                }
                // In a name-based scan one IP target always follows the names: the current IPv4 if
                // present, else the previous one. Example: FQDN and name that
                // CompareIpAddressFromFQDNAndName reports as different, plus a current IP, give
                // [FQDN, name, IP].
                if (!string.IsNullOrWhiteSpace(asset.IpAddress))
                    targets.Add(asset.IpAddress);
                else if (!string.IsNullOrWhiteSpace(asset.OldIpAddress))
                    targets.Add(asset.OldIpAddress);
            }
            Logger.LogSection(LogSection.AssetScanning, LogLevel.MoreInfo, asset, "Targets: " + string.Join(", ", targets));
            List<ICredential> credentials = asset.Credentials.Get(CredentialFamily.WMI);
            // An empty credential list is logged with a hint about the encryption file and returns
            // before the database connection is opened.
            if (credentials.Count == 0)
            {
                DbLogging.LogAssetError(AssetErrorType.NoValidCredentialsFound, asset.AssetIdNumeric,
                    "No valid credentials found. Check encryption file", conn);
                return false;
            }
            Logger.LogSection(LogSection.AssetScanning, LogLevel.MoreInfo, asset, "Credentials: " + string.Join(", ", credentials));
            database.OpenConn(conn);
            var rpcReachable = false;
            foreach (ICredential item in credentials)
            {
                Logger.LogSection(LogSection.AssetScanning, LogLevel.MoreInfo, asset, "Trying credential: " + item);
                // Login and Password on the asset keep the last credential tried even when every
                // attempt fails.
                asset.CredentialsTried.Add(item);
                asset.WmiInfo.Options.Username = item.Username;
                asset.WmiInfo.Options.SecurePassword = item.Password;
                asset.Login = item.Username;
                asset.Password = item.Password;
                foreach (string target in targets)
                {
                    Logger.LogSection(LogSection.AssetScanning, LogLevel.MoreInfo, asset, "Trying target: " + target);
                    bool generalError;
                    // This overload receives item.Password directly and has no message out
                    // parameter.
                    var success = TestWmiConnection(asset, target, wmiContext, out generalError, out var rpcUnavailable, conn, item.Password);

                    Logger.LogSection(LogSection.AssetScanning, LogLevel.MoreInfo, asset, "Test done");
                    rpcReachable |= !rpcUnavailable;
                    if (generalError)
                    {
                        Logger.LogSection(LogSection.AssetScanning, LogLevel.MoreInfo, asset, "General error");
                        return false;
                    }
                    // Failed login and RPC failure are logged separately, but both only move on to
                    // the next target.
                    if (!success)
                    {
                        Logger.LogSection(LogSection.AssetScanning, LogLevel.MoreInfo, asset, "Wrong credentials");
                        continue;
                    }
                    if (rpcUnavailable)
                    {
                        Logger.LogSection(LogSection.AssetScanning, LogLevel.MoreInfo, asset, "RPC error");
                        continue;
                    }
                    try
                    {
                        // An exception from fc is recorded as a critical WMIERROR asset error and
                        // treated like a false result, so the loops go on instead of ending the
                        // check.
                        success = fc(asset);
                        Logger.LogSection(LogSection.AssetScanning, LogLevel.MoreInfo, asset, (success ? string.Empty : "not ") + "working");
                    }
                    catch (Exception ee)
                    {
                        var s = ee.Message + " " + asset.AssetName + " (" + asset.ScanDestination + ") \\root\\cimv2";
                        Logger.LogSection(LogSection.AssetScanning, LogLevel.MoreInfo, asset, "Not working: " + s);
                        DbLogging.LogAssetError(AssetErrorType.Critical, asset.AssetIdNumeric, Logger.UnQuote(s), conn, "WMIERROR");
                        success = false;
                    }
                    // The first success ends the search; no further targets or credentials are
                    // tried.
                    if (success)
                    {
                        Logger.LogSection(LogSection.AssetScanning, LogLevel.MoreInfo, asset, "Found working host");
                        asset.CredentialsUsed.Add(item);
                        scanConfig.CredentialManager.SetCorrectCredentialForAssetUnique(asset.AssetUnique, CredentialFamily.WMI, item.Id);
                        return true;
                    }
                }
            }
            // A single failing credential with Id -1 is reported as an invalid service credential,
            // skipping the credentials and RPC classification below.
            if (credentials.Count == 1 && credentials[0].Id == -1)
            {
                DbLogging.LogAssetError(AssetErrorType.NoValidCredentialsFound, asset.AssetIdNumeric, "No valid credentials found, service credential invalid. Check encryption file", conn);
                return false;
            }
            if (targets.Count > 0 && credentials.Count > 0)
            {
                // If any target answered RPC, the tried credentials are recorded as invalid; a
                // failure to reopen the connection is only logged at debug level.
                if (rpcReachable)
                {
                    try
                    {
                        database.OpenConn(conn);
                        DbLogging.LogAssetError(AssetErrorType.CredentialsInvalid, asset.AssetIdNumeric, string.Join(", ", credentials.Select(m => m.ToString())), conn);
                    }
                    catch (Exception ex)
                    {
                        Logger.DBG(ex, "Error opening sql connection during check WMI");
                    }
                }
                else
                {
                    // Otherwise the asset is logged as RPC unavailable, pinged target by target
                    // until one replies, and a ping failure is logged as a separate asset error.
                    DbLogging.LogAssetError(AssetErrorType.RpcUnavailableBothTcpAndPingOnPortFail, asset.AssetIdNumeric, string.Join(", ", targets), conn);
                    var scanningReachabilityCheck = false;
                    foreach (var target in targets)
                    {
                        scanningReachabilityCheck |= MacAddressHelper.IsAlive(target, 10, out _);
                        if (scanningReachabilityCheck)
                            break;
                    }
                    if (!scanningReachabilityCheck)
                    {
                        DbLogging.LogAssetError(AssetErrorType.PingAssetFailed, asset.AssetIdNumeric, string.Join(", ", targets), conn);
                    }
                    // Both fields are set whether or not the ping succeeded.
                    asset.IsRPCUnavailable = true;
                    asset.FallBackTargets = targets;
                }
            }
        }
        catch (Exception ex2)
        {
            // Unexpected exceptions are logged at info level and end in false.
            Logger.Info(ex2, "Error checking WMI");
        }
        return false;
    }

    /// <summary>
    /// Reads the first Win32_ComputerSystem row through asset.WmiInfo.OmsWMI, which must already be
    /// connected, and throws when its name differs from AssetName. Otherwise it rebuilds
    /// AssetUnique from the asset's domain, or WMI's domain when that is empty, plus the site id.
    /// It returns false only when the query yields no rows, and the collection is disposed in every
    /// case.
    /// </summary>
    private bool CheckComputerNameMatch(ScanningAsset asset)
    {
        ManagementObjectCollection managementObjectCollection = WmiUtils.GetForwardOnlyObjectCollection("Select name,domain,domainrole from Win32_ComputerSystem", asset.WmiInfo.OmsWMI);
        try
        {
            foreach (ManagementObject managementObject in managementObjectCollection)
            {
                // The full name is compared ignoring case, without the 15-character cut used by
                // CheckWMIInitialAccessOK.
                if (!(asset.AssetName.ToLower() == managementObject["name"].ToString().Trim().ToLowerInvariant()))
                {
                    throw new Exception(string.Format("CheckWMIAccessEventLogOnly - DNS redirected to {0} but expected computer {1} (EventlogOnly)", managementObject["name"], asset.AssetName));
                }
                string domain = asset.Domain == string.Empty ? managementObject["domain"].ToString().Trim() : asset.Domain;
                asset.AssetUnique = domain + "\\" + asset.AssetName + "\\" + scanConfig.SiteId;
                // Domain roles 0 and 2 clear PartOfDomain; other roles leave it as it was rather
                // than setting it.
                if (managementObject["domainrole"].ToString() == "0" || managementObject["domainrole"].ToString() == "2")
                {
                    asset.PartOfDomain = false;
                }
                return true;
            }
        }
        finally
        {
            if (managementObjectCollection != null)
                managementObjectCollection.Dispose();
        }
        return false;
    }

    /// <summary>
    /// Connects to ScanDestination with the credential currently in WmiInfo.Options, first to
    /// root\default for registry access, then to root\cimv2 for system details. Failures in the
    /// registry part are only logged, while a failure connecting or querying cimv2, or a name
    /// mismatch, reaches the caller as an exception.
    /// </summary>
    public bool CheckWMIInitialAccessOK(ScanningAsset asset)
    {
        try
        {
            Logger.LogSection(LogSection.AssetScanning, LogLevel.MoreInfo, asset, "Checking access");
            // The StdRegProv class and its method parameter objects are kept on WmiInfo for later
            // registry reads, with a two-minute timeout on the class.
            asset.WmiInfo.OmsRegistry = new ManagementScope("\\\\" + asset.ScanDestination + "\\root\\default", asset.WmiInfo.Options);
            asset.WmiInfo.OmsRegistry.Connect();
            asset.WmiInfo.Objregistry = new ManagementClass(asset.WmiInfo.OmsRegistry, new ManagementPath("StdRegProv"), null);
            asset.WmiInfo.Objregistry.Options.Timeout = new TimeSpan(0, 2, 0);
            try
            {
                // Each parameter object is fetched in its own try, so one failing method leaves
                // the others set; a failed one is only logged at debug level and its field keeps
                // whatever value it had.
                asset.WmiInfo.MboParamsString = asset.WmiInfo.Objregistry.GetMethodParameters("GetStringValue");
            }
            catch
            {
                Logger.DBG(asset.AssetUnique + " GetMethodParameters(GetStringValue)");
            }
            try
            {
                asset.WmiInfo.MboParamsDword = asset.WmiInfo.Objregistry.GetMethodParameters("GetDWORDValue");
            }
            catch
            {
                Logger.DBG(asset.AssetUnique + " GetMethodParameters(GetDWORDValue)");
            }
            try
            {
                asset.WmiInfo.MboParamsQword = asset.WmiInfo.Objregistry.GetMethodParameters("GetQWORDValue");
            }
            catch
            {
                Logger.DBG(asset.AssetUnique + " GetMethodParameters(GetQWORDValue)");
            }
            try
            {
                asset.WmiInfo.MboParamsEnumValues = asset.WmiInfo.Objregistry.GetMethodParameters("EnumValues");
            }
            catch
            {
                Logger.DBG(asset.AssetUnique + " GetMethodParameters(EnumValues)");
            }
            try
            {
                asset.WmiInfo.MboParamsEnumKey = asset.WmiInfo.Objregistry.GetMethodParameters("EnumKey");
            }
            catch
            {
                Logger.DBG(asset.AssetUnique + " GetMethodParameters(EnumKey)");
            }
            try
            {
                asset.WmiInfo.MboParamsMulti = asset.WmiInfo.Objregistry.GetMethodParameters("GetMultiStringValue");
            }
            catch
            {
                Logger.DBG(asset.AssetUnique + " GetMethodParameters(GetMultiStringValue)");
            }
            try
            {
                asset.WmiInfo.MboParamsBIN = asset.WmiInfo.Objregistry.GetMethodParameters("GetBinaryValue");
            }
            catch
            {
                Logger.DBG(asset.AssetUnique + " GetMethodParameters(GetBinaryValue)");
            }
            try
            {
                asset.WmiInfo.MboParamsExpanded = asset.WmiInfo.Objregistry.GetMethodParameters("GetExpandedStringValue");
            }
            catch
            {
                Logger.DBG(asset.AssetUnique + " GetMethodParameters(GetExpandedStringValue)");
            }
        }
        catch (Exception ex)
        {
            // An error here, such as the root\default connect failing, is logged and the check
            // still goes on to cimv2.
            Logger.Info(asset, ex, "Error during check wmi initial access ok");
        }
        bool result;
        Logger.LogSection(LogSection.AssetScanning, LogLevel.MoreInfo, asset, "Connecting check wmi initial access ok");
        // This connect is outside any catch, so a connection or access failure reaches the caller;
        // under CheckWMI or DeploymentCheckWMI that is their fc exception path.
        asset.WmiInfo.OmsWMI = new ManagementScope("\\\\" + asset.ScanDestination + "\\root\\cimv2", asset.WmiInfo.Options);
        asset.WmiInfo.OmsWMI.Connect();
        Logger.LogSection(LogSection.AssetScanning, LogLevel.MoreInfo, asset, "Connected check wmi initial access ok");
        var managementObjectCollection = WmiUtils.GetForwardOnlyObjectCollection("Select name, domain, domainrole, systemtype, workgroup from Win32_ComputerSystem", asset.WmiInfo.OmsWMI);
        try
        {
            foreach (var item in managementObjectCollection)
            {
                string wmiName = MyStrings.Trim(item["name"]);
                string wmiDomain = MyStrings.Trim(item["domain"]);
                string workgroup = MyStrings.Trim(item["workgroup"]);
                var domainRole = MyStrings.Trim(item["domainrole"]);
                // The asset counts as a domain member only when its role is neither 0 nor 2 and
                // WMI reports no workgroup; otherwise PartOfDomain is cleared below, but it is
                // never set to true here.
                var partOfDomain = (domainRole != "0" && domainRole != "2") && string.IsNullOrEmpty(workgroup);
                var systemType = MyStrings.Trim(item["systemtype"]);
                Logger.LogSection(LogSection.AssetScanning, LogLevel.MoreInfo, asset, "Asset details after WMI check: WMIName: " + wmiName + ", WMIDomain: " + wmiDomain + ", domainRole: " + domainRole + ", systemType: " + systemType + ", workgroup: " + workgroup);
                // Identity is filled before the name check, so an empty AssetName takes the WMI
                // name and the check that follows then passes.
                SetAssetIdentity(asset, wmiName, wmiDomain, partOfDomain);
                // Only the first 15 characters are compared, ignoring case, matching the NetBIOS
                // name length limit. Example: "ACCOUNTING-SERVER01" and a WMI name
                // "ACCOUNTING-SERV" both cut to "ACCOUNTING-SERV" and match; a real mismatch means
                // the target resolved to another machine and throws.
                if (!string.Equals(MyStrings.Left(asset.AssetName, 15), MyStrings.Left(wmiName, 15), StringComparison.InvariantCultureIgnoreCase))
                {
                    throw new Exception(string.Format("CheckWMIInitAccessOK - DNS redirected to {0} but expected computer {1}", item["name"], asset.AssetName));
                }
                if (!partOfDomain)
                {
                    asset.PartOfDomain = false;
                }
                // A systemtype beginning with "x64" marks the asset as 64-bit; other values leave
                // Is64Bit unchanged.
                if (string.Equals(MyStrings.Left(systemType, 3), "x64", StringComparison.InvariantCultureIgnoreCase))
                {
                    asset.Is64Bit = true;
                }
                // Only the first row is used; an empty result gives false.
                return true;
            }
            result = false;
        }
        finally
        {
            if (managementObjectCollection != null)
                managementObjectCollection.Dispose();
        }
        return result;
    }

    /// <summary>
    /// Uses non-short-circuiting |= so FillAssetName and FillDomainIfEmpty both always run. If
    /// either changed something, Hostname becomes domain\name and AssetUnique becomes
    /// domain\name\site id, taken from the global ScanConfig; for example, domain CORP, name PC1
    /// and site 1 give CORP\PC1\1.
    /// </summary>
    private static void SetAssetIdentity(IScanningAsset asset, string wmiName, string wmiDomain, bool partOfDomain)
    {
        bool changed = false;
        changed |= FillAssetName(asset, wmiName);
        changed |= FillDomainIfEmpty(asset, wmiDomain, partOfDomain);
        if (changed)
        {
            asset.Hostname = asset.Domain + "\\" + asset.AssetName;
            asset.AssetUnique = asset.Domain + "\\" + asset.AssetName + "\\" + ServiceStart.ScanConfig.SiteId;
        }
    }

    /// <summary>
    /// Replaces AssetName with the WMI name only when wmiName is non-empty, in three cases checked
    /// in order: AssetName is empty; AssetName equals the FQDN ignoring case, so "pc1.corp.local"
    /// in both becomes "PC1"; or AssetName was derived from DNS and differs from the WMI name. It
    /// returns whether the name changed.
    /// </summary>
    private static bool FillAssetName(IScanningAsset scanningAsset, string wmiName)
    {
        bool changed = false;
        if (string.IsNullOrEmpty(scanningAsset.AssetName) && !string.IsNullOrEmpty(wmiName))
        {
            Logger.LogSection(LogSection.AssetScanning, LogLevel.MoreInfo, scanningAsset, $"AssetName was empty, using name retrieved from wmi");
            scanningAsset.AssetName = wmiName;
            changed = true;
        }
        else if (!string.IsNullOrEmpty(scanningAsset.AssetName) && !string.IsNullOrEmpty(scanningAsset.FQDN) && string.Equals(scanningAsset.AssetName, scanningAsset.FQDN, StringComparison.InvariantCultureIgnoreCase) &&
            (!string.IsNullOrEmpty(wmiName)))
        {
            Logger.LogSection(LogSection.AssetScanning, LogLevel.MoreInfo, scanningAsset, $"AssetName was same as FQDN, using name retrieved from wmi");
            scanningAsset.AssetName = wmiName;
            changed = true;
        }
        else if (scanningAsset.IsAssetNameDerivedFromDns && !string.IsNullOrEmpty(scanningAsset.AssetName) && !string.IsNullOrEmpty(wmiName) && !string.Equals(scanningAsset.AssetName, wmiName, StringComparison.InvariantCultureIgnoreCase))
        {
            Logger.LogSection(LogSection.AssetScanning, LogLevel.MoreInfo, scanningAsset, $"AssetName was derived from DNS, using name retrieved from wmi");
            scanningAsset.AssetName = wmiName;
            changed = true;
        }
        return changed;
    }
}
