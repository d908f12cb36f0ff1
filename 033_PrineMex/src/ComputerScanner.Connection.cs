/*
 * Checks Windows remote-management reachability of scanned assets and records scan bookkeeping in
 * the database. CheckWMIAccessIP and TestWmiConnection open a management scope on a target,
 * classify connection failures, and report whether a fallback scan is warranted. RunFallbackScan
 * is that fallback: it pushes an agent over a file share and launches it through a one-off
 * scheduled task. Lock-protected manager lists hold fallback and in-progress assets; the remaining
 * helpers write last-scan times and resolve local addresses, routes and host names.
 */
using PrineMex.BL;
using PrineMex.BL.DatabaseCache;
using PrineMex.BL.Deployment;
using PrineMex.DL.Infrastructure;
using PrineMex.Domain;
using PrineMex.Domain.Scanning;
using PrineMex.IBL;
using PrineMex.Logging;
using PrineMex.Utilities.BaseClasses;
using PrineMex.Utilities.Credentials;
using PrineMex.Utilities.Strings;
using PrineMex.Utilities.Wmi;
using PrineMex.BaseClasses;
using PrineMex.Interfaces;
using Microsoft.Win32.TaskScheduler;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Principal;
using System.Threading;
using Monitor = System.Threading.Monitor;

internal sealed partial class ComputerScanner : IComputerScanning
{
  /// <summary>
  /// Sets both the lasttried and Lasttriggered columns to the asset's LoggedOn value. Any failure,
  /// including opening the connection, is logged at debug level and swallowed, so callers never see
  /// an exception.
  /// </summary>
  public void WriteLastTriedForLsTrigger(
    IScanningAsset dataRecord,
    IDbConnection sqlConnection)
  {
    try
    {
      this.database.OpenConn(sqlConnection);
      this.database.ExecuteNonQuery(sqlConnection, "update tblAssets set lasttried=@lasttried,Lasttriggered=@lasttriggered where AssetID = @AssetID", this.database.NewDBParameter("@AssetID", dataRecord.AssetIdNumeric), this.database.NewDBParameter("@lasttried", dataRecord.LoggedOn), this.database.NewDBParameter("@lasttriggered", dataRecord.LoggedOn));
    }
    catch (Exception ex)
    {
      Logger.DBG(ex, "Error writing last tried for ls trigger");
    }
  }

  /// <summary>
  /// Records when a section was last scanned and how long it took, both in the asset's in-memory
  /// SectionLastScannedTimes and in TsysLastscan.
  /// </summary>
  public void UpdateLastScan(
    IScanningAsset asset,
    string section,
    DateTime startTime,
    IDbConnection sqlConnection)
  {
    try
    {
      // The section name is lowercased before the TblWaitTime lookup; an unknown section throws
      // here and lands in the outer handler, so nothing is written.
      int id = asset.TblWaitTime[section.ToLowerInvariant()].Id;
      string cmdText;
      // UPDATE versus INSERT is chosen from the in-memory cache, not by querying the table, so the
      // cache must mirror existing TsysLastscan rows for this asset.
      if (asset.SectionLastScannedTimes.ContainsKey(id))
        cmdText = "update TsysLastscan set lasttime=@lasttime,scantime=@scantime where AssetID =@AssetID and CFGcode=@cfgcode";
      else
        cmdText = "INSERT INTO TsysLastscan (AssetID, CFGcode, lasttime, Scantime) VALUES (@AssetID, @cfgcode, @lasttime, @scantime)";
      // The cache is updated before the database write. The scan time is seconds elapsed since
      // startTime: a start at 10:00:00 and a database time of 10:00:42.5 give 42.5.
      asset.SectionLastScannedTimes[id] = new PrineMex.Utilities.BaseClasses.LastScannedField(this.dateTimeService.GetDatabaseDateTime(), this.dateTimeService.GetDatabaseDateTime().Subtract(startTime).TotalSeconds);
      // A database failure here is only logged, but the cache entry above is already set, so the
      // next call for this section chooses UPDATE.
      try
      {
        this.database.OpenConn(sqlConnection);
        using (IDbCommand command = this.database.NewDbCommand(cmdText, sqlConnection))
        {
          this.database.AddParameterWithValue((DbCommand) command, "@lasttime", this.dateTimeService.GetDatabaseDateTime());
          this.database.AddParameterWithValue((DbCommand) command, "@AssetID", asset.AssetIdNumeric);
          this.database.AddParameterWithValue((DbCommand) command, "@cfgcode", id);
          this.database.AddParameterWithValue((DbCommand) command, "@scantime", asset.SectionLastScannedTimes[id].ScanTime);
          command.ExecuteNonQuery();
        }
      }
      catch (Exception ex)
      {
        Logger.DBG(ex, "Error updating or inserting last scan - updatelastscan");
      }
    }
    catch (Exception ex)
    {
      Logger.Info(asset, ex, "Error updating last scan");
    }
  }

  /// <summary>
  /// Tries each Windows credential in turn against root\cimv2 on the asset's IP address and returns
  /// true once one connects. After connecting, it reads the name, domain and role, calls runScan,
  /// and builds AssetUnique from the result.
  /// </summary>
  public bool CheckWMIAccessIP(ScanningAsset asset, Func<ScanningAsset, bool> runScan)
  {
    bool connected = false;
    bool accessOk = false;
    List<ICredential> deniedCredentials = new List<ICredential>();
    int num = 0;
    bool stopTrying = false;
    try
    {
      List<ICredential> windowsCredentials = asset.Credentials.Get(CredentialFamily.Windows);
      if (windowsCredentials.Count > 0)
      {
        // Connection options get a ten-minute timeout and are stored on the asset, so later WMI
        // calls on it reuse them.
        ConnectionOptions connectionOptions = new ConnectionOptions();
        connectionOptions.Timeout = new TimeSpan(0, 10, 0);
        asset.WmiInfo.Options = connectionOptions;
        // The loop ends on a connection, when all credentials are used, or when an error shows
        // that retrying with other credentials is pointless.
        while (!connected && windowsCredentials.Count != num && !stopTrying)
        {
          asset.WmiInfo.Options.Username = windowsCredentials[num].Username;
          asset.WmiInfo.Options.SecurePassword = windowsCredentials[num].Password;
          try
          {
            asset.WmiInfo.OmsWMI = new ManagementScope("\\\\" + asset.IpAddress + "\\root\\cimv2", asset.WmiInfo.Options);
            asset.WmiInfo.OmsWMI.Connect();
            connected = true;
            asset.ScanDestination = asset.IpAddress;
          }
          catch (COMException ex)
          {
            // Error code -2147023174 records a Wmi error carrying the IP but leaves stopTrying
            // false, so the next credential is still tried. -2147023838 records FirewallBlocked
            // and stops. Any other COM code records a custom error and stops.
            if (ex.ErrorCode == -2147023174)
              asset.AssetErrors.Add(new AssetError()
              {
                Errortype = PrineMex.Utilities.BaseClasses.AssetErrorType.Wmi,
                ErrorText = asset.IpAddress
              });
            else if (ex.ErrorCode == -2147023838)
            {
              asset.AssetErrors.Add(new AssetError()
              {
                Errortype = PrineMex.Utilities.BaseClasses.AssetErrorType.FirewallBlocked,
                ErrorText = string.Empty
              });
              stopTrying = true;
            }
            else
            {
              asset.AssetErrors.Add(new AssetError()
              {
                Errortype = PrineMex.Utilities.BaseClasses.AssetErrorType.Custom,
                ErrorText = ex.ErrorCode.ToString() + ": " + ex.Message
              });
              stopTrying = true;
            }
          }
          catch (Exception ex)
          {
            // Access-denial, detected by the hex code or text in the message or by
            // UnauthorizedAccessException, only collects the credential so the next one can be
            // tried; other errors stop the loop.
            if (ex.Message.ToLower().Contains("0x80070005") || ex.Message.ToLower().Contains("access denied") || ex.GetType() == typeof (UnauthorizedAccessException))
            {
              if (!deniedCredentials.Contains(windowsCredentials[num]))
                deniedCredentials.Add(windowsCredentials[num]);
            }
            else
            {
              asset.AssetErrors.Add(new AssetError()
              {
                Errortype = PrineMex.Utilities.BaseClasses.AssetErrorType.Custom,
                ErrorText = ex.Message
              });
              stopTrying = true;
            }
          }
          if (connected)
          {
            try
            {
              using (ManagementObjectSearcher objectSearcher = new ManagementObjectSearcher("Select name,domain,domainrole from Win32_ComputerSystem"))
              {
                objectSearcher.Options.ReturnImmediately = true;
                objectSearcher.Options.Rewindable = false;
                objectSearcher.Options.Timeout = WmiUtils.GetQueryTimeoutFromSettingsOrDefaultTo15Minutes();
                objectSearcher.Scope = asset.WmiInfo.OmsWMI;
                using (ManagementObjectCollection managementObjectCollection = objectSearcher.Get())
                {
                  if (managementObjectCollection != null && managementObjectCollection.Count > 0)
                  {
                    foreach (ManagementObject item in managementObjectCollection)
                    {
                      // The name is cut to its first 15 characters.
                      asset.AssetName = MyStrings.Left(item["name"].ToString(), 15);
                      asset.Domain = item["domain"].ToString();
                      // Only the first returned object is read. Domain role "0" or "2" marks the
                      // asset as not part of a domain; any other role leaves PartOfDomain
                      // unchanged.
                      if (!(item["domainrole"].ToString() == "0") && !(item["domainrole"].ToString() == "2"))
                        break;
                      asset.PartOfDomain = false;
                      break;
                    }
                  }
                }
              }
            }
            catch (Exception ex)
            {
              Logger.DBG(ex, "Error during Check WMI Access IP for computerscanning: " + asset.AssetName + " (" + asset.ScanDestination + ") Win32_ComputerSystem");
            }
            // runScan runs whether or not the Win32_ComputerSystem query succeeded, and its return
            // value is ignored.
            runScan(asset);
            // A dotted domain is shortened to a short name. The order is: the CachePrimaryDomain
            // registry value, then the cached domain table's NetBiosName for the full name, then
            // the text before the first dot. For "corp.example.local", length is 4 and the last
            // step yields "corp".
            if (asset.PartOfDomain)
            {
              string domain = asset.Domain.Trim();
              int length = domain.IndexOf(".", StringComparison.Ordinal);
              if (length > -1)
              {
                try
                {
                  asset.WmiInfo.MboParamsString["sSubKeyName"] = "Software\\Microsoft\\Windows NT\\CurrentVersion\\Winlogon";
                  asset.WmiInfo.MboParamsString["sValueName"] = "CachePrimaryDomain";
                  using (ManagementBaseObject baseObject = asset.WmiInfo.Objregistry.InvokeMethod("GetStringValue", asset.WmiInfo.MboParamsString, new InvokeMethodOptions(null, new TimeSpan(0, 10, 0))))
                    asset.Domain = baseObject == null ? string.Empty : baseObject["sValue"] as string ?? string.Empty;
                  if (string.IsNullOrWhiteSpace(asset.Domain))
                  {
                    TsysAsDomainsCachedRow data = this.scanConfig.TsysAsDomainsCache.GetData(domain);
                    if (data != null)
                      asset.Domain = data.NetBiosName;
                  }
                }
                catch (Exception)
                {
                  // Any registry or cache failure clears the domain so the dot-split step below
                  // supplies it.
                  asset.Domain = string.Empty;
                }
                if (string.IsNullOrWhiteSpace(asset.Domain))
                  asset.Domain = MyStrings.Mid(domain, 0, length);
              }
            }
            // AssetUnique takes the form Domain\Name\SiteId, for example "CORP\PC01\3"; it is left
            // unchanged when either part is empty.
            if (asset.Domain != string.Empty && asset.AssetName != string.Empty)
              asset.AssetUnique = asset.Domain + "\\" + asset.AssetName + "\\" + this.scanConfig.SiteId;
          }
          else
          {
            ++num;
            // `|` binds tighter than `&&`, so this reads (all credentials used OR stopTrying) AND
            // some were denied. It then records one AccessDenied error listing the denied
            // credentials, joined with ", " and with the trailing separator trimmed.
            if (windowsCredentials.Count == num | stopTrying && deniedCredentials.Count > 0)
            {
              try
              {
                string str = string.Empty;
                foreach (ICredential iccredential in deniedCredentials)
                  str = str + string.Concat(iccredential) + ", ";
                string description = str.TrimEnd(' ', ',');
                asset.AssetErrors.Add(new AssetError()
                {
                  Errortype = PrineMex.Utilities.BaseClasses.AssetErrorType.AccessDenied,
                  ErrorText = description
                });
              }
              catch (Exception ex)
              {
                Logger.DBG(ex, "Error during Check WMI Access IP for users");
              }
            }
          }
          // The result simply mirrors connected after each pass; it only becomes true on a
          // successful Connect.
          accessOk = connected;
        }
      }
      else
        DbLogging.LogToDB(ScanningErrorType.NoWindowsCredentialsDefined, "ipscanning: No windows Credentials defined for " + asset.AssetUnique, this.scanConfig.ThisServer);
    }
    catch (Exception ex)
    {
      Logger.Info(ex, "Error updating or inserting last scan - CheckWMIAccessIP");
    }
    return accessOk;
  }

  /// <summary>
  /// Convenience overload that discards the exception text.
  /// </summary>
  private bool TestWmiConnection(
    ScanningAsset asset,
    string targetIp,
    string namespaceString,
    out bool doLsFallback,
    out bool noWmi,
    IDbConnection conn,
    SecureString password)
  {
    string str;
    return this.TestWmiConnection(asset, targetIp, namespaceString, out doLsFallback, out noWmi, out str, conn, password);
  }

  /// <summary>
  /// Connects to targetIp under the given namespace using whatever options are already on
  /// asset.WmiInfo.Options; the password argument is not applied here. On success, ScanDestination
  /// becomes targetIp. The out flags tell the caller whether to try the fallback scan
  /// (doLsFallback) or treat the target as having no WMI (noWmi).
  /// </summary>
  private bool TestWmiConnection(
    IScanningAsset asset,
    string targetIp,
    string namespaceString,
    out bool doLsFallback,
    out bool noWmi,
    out string exceptionText,
    IDbConnection conn,
    SecureString password)
  {
    exceptionText = null;
    noWmi = false;
    doLsFallback = false;
    bool flag;
    try
    {
      Logger.LogSection(LogSection.Wmi, LogLevel.Detailed, asset, "Connecting test wmi connection", LoggingType.Scan);
      asset.WmiInfo.OmsWMI = new ManagementScope("\\\\" + targetIp + "\\" + namespaceString, asset.WmiInfo.Options);
      asset.WmiInfo.OmsWMI.Connect();
      asset.ScanDestination = targetIp;
      flag = true;
    }
    catch (COMException ex)
    {
      Logger.LogSection(LogSection.Wmi, LogLevel.Detailed, asset, "COM Error " + ex.ErrorCode.ToString(), LoggingType.Scan);
      exceptionText = ex.Message;
      doLsFallback = true;
      // -2147023174 sets noWmi and cancels the fallback. -2147023838 logs FirewallBlocked and
      // keeps the fallback. Other COM codes log a custom asset error and keep the fallback.
      if (ex.ErrorCode == -2147023174)
      {
        noWmi = true;
        doLsFallback = false;
      }
      else if (ex.ErrorCode == -2147023838)
        DbLogging.LogAssetError(PrineMex.Utilities.BaseClasses.AssetErrorType.FirewallBlocked, asset.AssetIdNumeric, string.Empty, conn);
      else
        DbLogging.LogAssetError(PrineMex.Utilities.BaseClasses.AssetErrorType.Custom, asset.AssetIdNumeric, ex.ErrorCode.ToString() + " " + ex.Message, conn);
      return false;
    }
    catch (Exception ex1)
    {
      Logger.LogSection(LogSection.Wmi, LogLevel.Detailed, asset, "Error", LoggingType.Scan);
      exceptionText = ex1.Message;
      doLsFallback = true;
      // Access denial is recognized by the hex text, by the HResult, or by the lowercased message
      // containing both "access" and "denied". It returns false without a fallback and without
      // logging an asset error.
      if (ex1.Message.ToLower().Contains("0x80070005") || ex1.HResult.Equals(-2147024891) || (new string[2]
      {
        "access",
        "denied"
      }).All<string>(new Func<string, bool>(ex1.Message.ToLower().Contains)))
      {
        doLsFallback = false;
        return false;
      }
      DbLogging.LogAssetError(PrineMex.Utilities.BaseClasses.AssetErrorType.Custom, asset.AssetIdNumeric, ex1.Message, conn);
      return false;
    }
    return flag;
  }

  /// <summary>
  /// Fallback scan: under each credential in turn it impersonates, checks that Task Scheduler is
  /// reachable, and copies the agent to the target. It then runs the agent once through a SYSTEM
  /// scheduled task and queues the asset in the fallback list; if no credential succeeds, the asset
  /// is dropped from the process table.
  /// </summary>
  private void RunFallbackScan(ScanningAsset asset, string targetIp)
  {
    asset.FallBack = true;
    int num = 0;
    bool flag = false;
    Logger.LogSection(LogSection.KustodianFallback, LogLevel.Detailed, asset, "Get Credentials for fallback scanning", LoggingType.Scan);
    List<ICredential> auth = asset.Credentials.Get(CredentialFamily.Windows);
    // Without credentials it returns here, after setting FallBack and before the process-table
    // removal at the end.
    if (auth.Count <= 0)
      return;
    Logger.LogSection(LogSection.KustodianFallback, LogLevel.Detailed, asset, "Credentials found", LoggingType.Scan);
    ConnectionOptions connectionOptions = new ConnectionOptions();
    connectionOptions.Timeout = new TimeSpan(0, 10, 0);
    asset.WmiInfo.Options = connectionOptions;
    while (!flag && auth.Count != num)
    {
      WindowsImpersonationContext impersonationContext = null;
      try
      {
        Logger.LogSection(LogSection.KustodianFallback, LogLevel.Detailed, asset, "Credentials count: " + auth.Count.ToString() + " Loops: " + num.ToString(), LoggingType.Scan);
        impersonationContext = Token.Impersonate(asset, auth[num].Username, auth[num].Password);
        if (impersonationContext != null)
        {
          // Creating and immediately disposing a TaskService only probes that the remote scheduler
          // is reachable; a failure jumps to the catch and the next credential. The last argument
          // forces the older scheduler interface for targets before Vista.
          using (new TaskService(targetIp, null, null, (string) null, !asset.IsVistaOrLater))
          {
          }
          Logger.LogSection(LogSection.KustodianFallback, LogLevel.Detailed, asset, "Checking remote requirements successful", LoggingType.Scan);
          // A blank result from FileTransfer is treated as a failed copy. The loop then moves to
          // the next credential through the finally block without setting flag.
          if (string.IsNullOrWhiteSpace(DeploymentConfig.FileTransfer(asset, "C:\\Windows", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..\\Client\\lspush.exe"), "lspush.exe", new DeploymentLogging(), targetIp, auth[num], ServiceStart.ScanConfig, new PrineMex.BaseClasses.FolderConnecter())))
          {
            Logger.LogSection(LogSection.KustodianFallback, LogLevel.Detailed, asset, "Error checking share requirements", LoggingType.Scan);
          }
          else
          {
            using (TaskService taskService = new TaskService(targetIp, null, null, (string) null, !asset.IsVistaOrLater))
            {
              using (Microsoft.Win32.TaskScheduler.TaskDefinition newTask = taskService.NewTask())
              {
                newTask.Actions.Add((Microsoft.Win32.TaskScheduler.Action) new ExecAction("C:\\Windows\\System32\\cmd.exe", "/c C:\\Windows\\LSDeployment\\Lspush.exe /fallback /folder \"C:\\Windows\\LSDeployment\"", null));
                newTask.Settings.DisallowStartIfOnBatteries = false;
                newTask.Settings.StopIfGoingOnBatteries = false;
                newTask.RegistrationInfo.Description = "RPC unavailable LsPush Scanning";
                // The task is registered to run as the system service account with the same name
                // used for Run, Exists and DeleteTask below, so those calls depend on the name
                // matching exactly.
                taskService.RootFolder.RegisterTaskDefinition("RPC unavailable LsPush Scanning", newTask, TaskCreation.Create, "system", null, TaskLogonType.ServiceAccount, null);
                Logger.LogSection(LogSection.KustodianFallback, LogLevel.Detailed, asset, "Starting task", LoggingType.Scan);
                taskService.GetTask("RPC unavailable LsPush Scanning").Run(Array.Empty<string>());
                Logger.LogSection(LogSection.KustodianFallback, LogLevel.Detailed, asset, "Task started", LoggingType.Scan);
                // Waits five seconds after starting the task, then deletes it if it still exists.
                Thread.Sleep(5000);
                if (taskService.RootFolder.Tasks.Exists("RPC unavailable LsPush Scanning"))
                {
                  taskService.RootFolder.DeleteTask("RPC unavailable LsPush Scanning");
                  Logger.LogSection(LogSection.KustodianFallback, LogLevel.Detailed, asset, "Task deleted", LoggingType.Scan);
                }
              }
            }
            // The fallback list is keyed by lowercased AssetUnique under its manager's lock; an
            // asset already queued is not added twice.
            object lockLsFallBackList = this.fallBackListManager.LockLsFallBackList;
            bool lockTaken1 = false;
            try
            {
              Monitor.Enter(lockLsFallBackList, ref lockTaken1);
              if (!this.fallBackListManager.LsFallBackProcessList.ContainsKey(asset.AssetUnique.ToLower()))
                this.fallBackListManager.LsFallBackProcessList.Add(asset.AssetUnique.ToLower(), new FallBackClass(this.dateTimeService.GetDatabaseDateTime(), asset));
            }
            finally
            {
              if (lockTaken1)
                Monitor.Exit(lockLsFallBackList);
            }
            // continue still runs the finally block, which advances the index and reverts
            // impersonation; the loop then exits because flag is set.
            flag = true;
            continue;
          }
        }
      }
      catch (Exception ex)
      {
        Logger.DBG(ex, "Error during LsFallback scanning of target " + targetIp);
        continue;
      }
      finally
      {
        // The index advances on every path, so each credential is tried at most once. RevertToSelf
        // runs even when impersonation returned null.
        ++num;
        if (impersonationContext != null)
          impersonationContext.Dispose();
        Token.RevertToSelf();
      }
    }
    if (flag)
      return;
    Logger.LogSection(LogSection.KustodianFallback, LogLevel.Detailed, asset, "Removing Asset from internal processing queue", LoggingType.Scan);
    object lockProcessTable = this.processTableManager.LockProcessTable;
    bool lockTaken2 = false;
    try
    {
      // The lowercased key matches how the fallback list is keyed. The early return inside the try
      // still releases the lock through the finally block.
      Monitor.Enter(lockProcessTable, ref lockTaken2);
      try
      {
        if (!this.processTableManager.ProcessTable.ContainsKey(asset.AssetUnique.ToLower()))
          return;
        this.processTableManager.ProcessTable.Remove(asset.AssetUnique.ToLower());
      }
      catch (Exception ex)
      {
        Logger.DBG(ex, "Error removing asset " + asset.AssetUnique + " from process table during scanning of target " + targetIp);
      }
    }
    finally
    {
      if (lockTaken2)
        Monitor.Exit(lockProcessTable);
    }
  }

  /// <summary>
  /// Returns the IPv4 address of the local network nearest the asset. Otherwise it returns the
  /// routing next hop, which may be null, so callers receive an object that is an address or null.
  /// </summary>
  public object GetClosestLocalIP(IPAddress assetIPInCidr)
  {
    IPv4AndMask nearestLocalNetwork = MacAddressHelper.GetClosestToAssetsNetwork(assetIPInCidr, this.scanConfig);
    if (nearestLocalNetwork != null)
      return nearestLocalNetwork.IPv4Address;
    return this.GetNextHop(assetIPInCidr);
  }

  public IPAddress GetNextHop(IPAddress destinationNetwork)
  {
    ComputerScanner.BestRouteResult bestRoute;
    if (ComputerScanner.GetBestRoute(BitConverter.ToUInt32(destinationNetwork.GetAddressBytes(), 0), 0U, out bestRoute) != 0)
      return null;
    return new IPAddress(bestRoute.ForwardNextHop);
  }

  /// <summary>
  /// True only when the first resolved address that is not IPv6 equals ipAddress as an exact
  /// string. Later addresses are ignored.
  /// </summary>
  public bool NameResolvesToCorrectIP(string hostname, string ipAddress)
  {
    string str = string.Empty;
    if (hostname == null || hostname.Trim() == string.Empty)
      return false;
    try
    {
      // A resolution failure leaves str empty, so the call returns false for any non-empty
      // ipAddress. With an empty ipAddress, the same failure returns true.
      IPAddress[] hostAddresses = Dns.GetHostAddresses(hostname);
      if (hostAddresses.Length != 0)
      {
        foreach (IPAddress ipAddress1 in hostAddresses)
        {
          if (!ipAddress1.IsIPv6LinkLocal && ipAddress1.AddressFamily != AddressFamily.InterNetworkV6)
          {
            str = ipAddress1.ToString();
            break;
          }
        }
      }
      else
        str = string.Empty;
    }
    catch
    {
      str = string.Empty;
    }
    if (str.Equals(ipAddress))
      return true;
    return false;
  }
}
