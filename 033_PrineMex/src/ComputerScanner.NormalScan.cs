/*
 * Runs a full scan of one Windows asset over an open database connection and records the results.
 * It resolves and initialises the asset, then tries an existing WMI connection and falls back to a
 * root\default WMI check. The outcome sets bNetBiosConnect, which picks one of two branches. When
 * connected, it runs the ordered WMI, registry and software steps, skipping any guarded step once
 * StopScanning is set, and can queue a deployment or start a remote shutdown. When not connected,
 * it gathers IP and MAC data and may hand over to a fallback scan. Both branches end with shared
 * Exchange, duplicate, warranty, credential and change-log steps.
 */
using System;
using System.Data;
using System.Linq;
using System.Management;
using System.Net;
using Ralvorix.EF.Toolkit;
using Ralvorix.FeatureToggles;
using Ralvorix.Scanning.Extensions;
using Ralvorix.Scanning.Windows.AzureAd;
using PrineMex.BL;
using PrineMex.BL.Deployment;
using PrineMex.DL;
using PrineMex.Domain;
using PrineMex.Domain.Enums;
using PrineMex.Domain.Registry;
using PrineMex.Domain.Scanning;
using PrineMex.IBL;
using PrineMex.IBL.AssetChangeLog;
using PrineMex.IBL.Credentials;
using PrineMex.IBL.WindowsCluster;
using PrineMex.Logging;
using PrineMex.Utilities;
using PrineMex.Utilities.BaseClasses;
using PrineMex.Utilities.Caching;
using PrineMex.Utilities.Data;
using PrineMex.Utilities.IpScanning;
using PrineMex.Deployment;
using PrineMex.Interfaces;
using PrineMex.Nbtstat;
using PrineMex.Recognition;
using PrineMex.VproAmt;

    internal sealed partial class ComputerScanner : IComputerScanning
    {
        /// <summary>
        /// Returns false only at the two early exits, when the trigger name lookup fails or asset
        /// initialisation leaves no AssetID; every other path reaches the shared tail and returns
        /// true.
        /// </summary>
        private bool DoNormalScan(
            [NotNull] ScanningAsset assetToScan,
            [NotNull] IDbConnection conn)
        {
            Logger.LogSection(LogSection.LoggerSectionScanType, LogLevel.Info, assetToScan, "Starting normal scan");
            // The short-circuit means GetComputernameForLsTrigger runs only for trigger-based
            // scans, and its failure ends the scan before anything is written.
            if (assetToScan.ScanMethod == ScanMethod.ComputernameViaRalvorixTrigger && !GetComputernameForLsTrigger(assetToScan, conn))
            {
                return false;
            }
            // An empty FQDN is filled from Active Directory only for domain members; a workgroup
            // asset keeps the empty value.
            if (assetToScan.FQDN == string.Empty && assetToScan.PartOfDomain)
            {
                assetToScan.FQDN = this.activeDirectory.GetComputerFqdn(assetToScan, LogSection.LoggerSectionScanType);
            }
            Logger.LogSection(LogSection.LoggerSectionScanType, LogLevel.Info, assetToScan, "Init asset");

            // InitAsset is expected to set AssetID, and a blank AssetID stops the scan before
            // WriteLastTried, so nothing is logged against an unknown asset.
            InitAsset(assetToScan, conn);
            if (string.IsNullOrWhiteSpace(assetToScan.AssetID))
            {
                Logger.LogSection(LogSection.LoggerSectionScanType, LogLevel.Info, assetToScan, "Init failed");
                return false;
            }
            // Recording the attempt and clearing old scan errors come after the AssetID check,
            // because both writes need a valid AssetID.
            WriteLastTried(assetToScan, conn);
            DeleteOldScanErrors(assetToScan, conn);

            //Only executed when this server is allowed to update the active status of the scanned computer
            if (scanConfig.TsysAsServersCache.ThisServer.MAKEACTIVE == true)
            {

                //Update the active status
                //Only done for local scans, termdb scans or organisation scans
                if ((assetToScan.ScanMethod == ScanMethod.Local) ||
                    (assetToScan.ScanMethod == ScanMethod.LocalTermDb) ||
                    (assetToScan.ScanMethod == ScanMethod.LocalOrg))
                {
                    Logger.LogSection(LogSection.LoggerSectionScanType, LogLevel.Info, assetToScan, "Making active");
                    MakeAssetActive(assetToScan, conn);
                }
            }

            // The custom row is inserted before the snapshot below is read, so the before-copy of
            // AssetCustom can exist for a brand-new asset.
            Logger.LogSection(LogSection.LoggerSectionScanType, LogLevel.Info, assetToScan, "Insert custom");

            InsertCompCustomTable(assetToScan, conn);

            // Snapshots of the asset and its custom row, read without tracking before any scan
            // step writes. They are handed to AddChangeLogForChangedAsset at the end of the method
            // so the stored state can be compared with the state before the scan.
            Asset assetBefore;
            AssetCustom assetCustomBefore;
            using (var dbContext = new DatabaseContext(conn))
            {
                assetBefore = assetManager.GetAssetAsNoTracking(assetToScan.AssetIdNumeric, dbContext);
                assetCustomBefore = assetCustomManager.GetAssetCustomByAssetIdAsNoTracking(assetToScan.AssetIdNumeric, dbContext);
            }

            // This flag is set to true when either WMI route succeeds, and it decides whether the
            // full scan branch or the no-WMI branch runs below.
            bool bNetBiosConnect = false;
            //If we can connect with the administrator account do a WINDOWS scan
            if (assetToScan.WmiInfo.OmsWMI?.IsConnected ?? false)
            {
                Logger.LogSection(LogSection.LoggerSectionScanType, LogLevel.Info, assetToScan, "Scanning Windows version");
                // A connection that is already open skips the root\default check below, because
                // the flag is tested there.
                bNetBiosConnect = true;

                wmiScanning.GetWindowsVersion(assetToScan, conn);
                // The last logon is looked up only when no user name is known yet and the scan
                // method is not Logon.
                if (assetToScan.UserName == string.Empty && assetToScan.ScanMethod != ScanMethod.Logon)
                {
                    logonManager.GetLastlogon(assetToScan, conn, database);
                }
                if (string.IsNullOrWhiteSpace(assetToScan.LoggedOnUserSID))
                {
                    // ResolveUserSid runs only when the SID is still blank after the version and
                    // logon steps, so a SID that is already known is kept.
                    ResolveUserSid(assetToScan);
                }
            }

            // This second route repeats the same version, logon and SID steps, but only after
            // CheckWMI confirms access to root\default.
            if (!bNetBiosConnect)
            {
                Logger.LogSection(LogSection.LoggerSectionScanType, LogLevel.Info, assetToScan, "Checking WMI");

                if (CheckWMI(@"root\default", assetToScan, conn, CheckWMIInitialAccessOK))
                {
                    Logger.LogSection(LogSection.LoggerSectionScanType, LogLevel.Info, assetToScan, "WMI check OK");
                    bNetBiosConnect = true;

                    wmiScanning.GetWindowsVersion(assetToScan, conn);
                    if (assetToScan.UserName == string.Empty && assetToScan.ScanMethod != ScanMethod.Logon)
                    {
                        logonManager.GetLastlogon(assetToScan, conn, database);
                    }
                    if (string.IsNullOrWhiteSpace(assetToScan.LoggedOnUserSID))
                    {
                        ResolveUserSid(assetToScan);
                    }
                }
            }

            // The UPN update and the Active Directory lookup run whether or not WMI succeeded, so
            // an asset that cannot be reached still gets directory data.
            UpdateUserUpn(assetToScan, conn);

            Logger.LogSection(LogSection.LoggerSectionScanType, LogLevel.Info, assetToScan, "Lookup AD async");
            activeDirectory.ComputerLookupAsync(assetToScan);

            // Trigger-based scans record their attempt a second time here, after the connection
            // step has finished.
            if (assetToScan.ScanMethod == ScanMethod.ComputernameViaRalvorixTrigger)
            {
                WriteLastTriedForLsTrigger(assetToScan, conn);
            }

            // The cluster probe is passed the asset's WMI connection and options directly; a
            // non-null result triggers the cluster scan, which writes under "WINDOWSCLUSTERLOG".
            var windowsCluster = windowsClusterNodeManager.ScanWindowsCluster(assetToScan.WmiInfo.OmsWMI, assetToScan.WmiInfo.Options);
            if (windowsCluster != null)
            {
                ScanWindowsCluster(assetToScan, "WINDOWSCLUSTERLOG", conn);
            }

            // only scan soft and hardware if connect is succesfull, else only active directory etc.
            if (bNetBiosConnect)
            {
                //check if the VM is a Hyper-V guest, only when OS is Enterprise (because it has Hyper-V)
                if ((assetToScan.IsVistaOrLater && assetToScan.WindowsProductType != VersionNT.WorkStation) ||
                          (assetToScan.WindowsVersion >= WinOsVersion.WinServer2008r2))
                {

                    // Wait-time setting for the Hyper-V section. Only Enabled and Default modes
                    // continue; any other mode skips Hyper-V without logging.
                    var waitTimeHyperV = scanConfig.TsysWaitTime.GetData(85);

                    if (waitTimeHyperV.Mode == ScanItemMode.Enabled || waitTimeHyperV.Mode == ScanItemMode.Default)
                    {

                        using (var dbContext = new DatabaseContext(conn))
                        {
                            // A LocalHv scan forces the Hyper-V scan. Other methods scan only when
                            // IsScanNow reports that the configured number of wait days has passed
                            // for this asset.
                            if (assetToScan.ScanMethod == ScanMethod.LocalHv
                                || assetManager.IsScanNow(assetToScan.AssetIdNumeric, waitTimeHyperV.WaitDays, waitTimeHyperV.Mode, LogSection.ScanResultHYPERV, dbContext))
                            {
                                Logger.LogSection(LogSection.ScanResultHYPERV, LogLevel.Info, assetToScan, "Scanning HyperV");

                                var ok = hypervScanning.ScanHyperV(assetToScan, conn);

                                // The "HYPERVLOG" step runs only when the Hyper-V scan itself
                                // reports success.
                                if (ok)
                                {
                                    this.ScanHyperV(assetToScan, "HYPERVLOG", conn);
                                }
                            }
                            else
                            {
                                Logger.LogSection(LogSection.ScanResultHYPERV, LogLevel.Info, assetToScan, "No scanning to be done (no wait time exceeded).");
                            }
                        }
                    }
                }
                else
                {
                    Logger.LogSection(LogSection.ScanResultHYPERV, LogLevel.Info, assetToScan, "Windows version cannot be a HyperV: " + assetToScan.WindowsVersion.ToString() + ", Type: " + assetToScan.WindowsProductType.ToString());
                }

                // A failure while loading the per-section last-scanned times is logged at Info and
                // the scan carries on, leaving SectionLastScannedTimes as it was before.
                try
                {
                    Logger.LogSection(LogSection.LoggerSectionScanType, LogLevel.Info, assetToScan, "Filling last scanned");

                    using (var dbContext = new DatabaseContext(conn))
                    {
                        assetToScan.SectionLastScannedTimes = assetManager.GetLastScannedTimes(assetToScan.AssetIdNumeric, dbContext);
                    }
                }
                catch (Exception exc)
                {
                    Logger.Info(assetToScan, exc, "Error during do normal scan");
                }

                Logger.LogSection(LogSection.LoggerSectionScanType, LogLevel.Info, assetToScan, "Getting MAC");

                // The unknown-device cleanup, the recognition hand-off and the tblAssets.Mac
                // update are all skipped when no MAC address was found.
                FillMacAddresses(assetToScan, conn);
                if (!string.IsNullOrWhiteSpace(assetToScan.Mac))
                {
                    DeleteUnknownDevice(assetToScan, conn);

                    assetRecognition.SendToRecognition(assetToScan);

                    {
                        database.ExecuteNonQuery("UPDATE tblAssets SET Mac=@mac WHERE AssetID=@assetId",
                          database.NewDBParameter("@mac", assetToScan.Mac),
                          database.NewDBParameter("@assetId", assetToScan.AssetIdNumeric));
                    }
                }

                Logger.LogSection(LogSection.LoggerSectionScanType, LogLevel.Info, assetToScan, "Scanning Sytem info");

                // Each step guarded by StopScanning is skipped once a previous step sets that
                // flag; unguarded calls such as the rename and merge checks still run.
                if (!assetToScan.StopScanning)
                {
                    wmiScanning.LSCompsysprod(assetToScan, "COMPSYSPROD", conn);
                }


                if (!assetToScan.StopScanning)
                {
                    wmiScanning.LSCompSystem(assetToScan, "COMPSYSTEM", conn);
                }


                // check for renamed PC, lookup the name by PC serialnumber
                Logger.LogSection(LogSection.LoggerSectionDetection, LogLevel.Info, assetToScan, "Checking renamed");
                // The rename and merge checks come after COMPSYSPROD and COMPSYSTEM, which run
                // before them in this method.
                CheckRenamedComputer(assetToScan, conn);

                Logger.LogSection(LogSection.LoggerSectionDetection, LogLevel.Info, assetToScan, "Checking existing hyperv guest in db");
                CheckAndMergeHyperVGuestVmIntoWindowsAsset(assetToScan, conn);

                Logger.LogSection(LogSection.LoggerSectionDetection, LogLevel.Info, "Checking existing Azure device in db");
                CheckAndMergeAzureAssetIntoWindowsAsset(assetToScan, conn);

                if (scanConfig.TsysAsServersCache.ThisServer.MergeAzureAdDevice)
                {
                    Logger.LogSection(LogSection.LoggerSectionDetection, LogLevel.Info, "Checking existing Azure AD device in db");

                    // Azure AD merging needs the server setting, an Azure AD join reported by
                    // azureAdScanning and a domain that equals "workgroup" in any letter case.
                    if (azureAdScanning.IsAzureAdJoined() && assetToScan.Domain.ToLower().Equals("workgroup"))
                    {
                        CheckAndMergeAzureAdAssetIntoWindowsAsset(assetToScan, conn);
                    }
                }

                // Assets from non-local scan methods are marked active only here, after a
                // successful WMI connection. Local, LocalTermDb and LocalOrg assets were already
                // handled before the connection attempt.
                if (scanConfig.TsysAsServersCache.ThisServer.MAKEACTIVE == true &&
                  assetToScan.ScanMethod != ScanMethod.Local &&
                  assetToScan.ScanMethod != ScanMethod.LocalTermDb &&
                  assetToScan.ScanMethod != ScanMethod.LocalOrg
                 )
                {

                    //Have to update the active status again
                    MakeAssetActive(assetToScan, conn);
                }

                //Get the path for the windows dir
                assetToScan.Windir = registryScanning.GetRemoteVariable(
                  assetToScan,
                  RegistryValues.WinDir.RegHive,
                  RegistryValues.WinDir.Key,
                  RegistryValues.WinDir.Value);

                // SystemRoot is read before SystemDrive is derived, and SystemDrive must be set
                // before the profile-path block below, which uses it on older systems.
                assetToScan.SystemRoot = registryScanning.GetRemoteVariable(
                  assetToScan,
                  RegistryValues.SystemRoot.RegHive,
                  RegistryValues.SystemRoot.Key,
                  RegistryValues.SystemRoot.Value);
                // SystemDrive keeps only the drive letter. For example "C:\Windows" gives "C",
                // which is later joined with "$" to form an admin share name. An empty SystemRoot
                // gives an empty SystemDrive.
                assetToScan.SystemDrive = string.IsNullOrEmpty(assetToScan.SystemRoot) ? string.Empty : assetToScan.SystemRoot.Substring(0, 1);

                Logger.LogSection(LogSection.LoggerSectionScanSoftware, LogLevel.Info, assetToScan, "Scanning registry and software");

                //Features installed (Windows 7 or higher)
                if (!assetToScan.StopScanning)
                {
                    wmiScanning.LSFeature(assetToScan, "FEATURES", conn);
                }

                if (!assetToScan.StopScanning)
                {
                    registryScanning.LSRegistry(assetToScan, "REGISTRY", conn);
                }

                if (!assetToScan.StopScanning)
                {
                    softwareScanning.LSSoftware(assetToScan, "SOFTWARE", conn);
                }

                if (!assetToScan.StopScanning)
                {
                    // The OS version scan runs only for an OScode with the "10.0" prefix. For
                    // example, "10.0.19045" qualifies and "6.3.9600" does not.
                    if (assetToScan.OScode.StartsWith("10.0"))
                    {
                        this.ScanOsVersion(assetToScan, conn);
                    }
                }

                // scan usb devices
                if (!assetToScan.StopScanning)
                {
                    wmiScanning.LSUSBDevices(assetToScan, "USBDEVICES", conn);
                }

                // do ie scanning
                if (!assetToScan.StopScanning)
                {
                    registryScanning.LSIEActiveX(assetToScan, "IEACTIVEX", conn);
                }

                if (!assetToScan.StopScanning)
                {
                    registryScanning.LSIEExtensions(assetToScan, "IEEXT", conn);
                }

                if (!assetToScan.StopScanning)
                {
                    registryScanning.LSIEBars(assetToScan, "IEBARS", conn);
                }

                if (!assetToScan.StopScanning)
                {
                    registryScanning.LSIEBHO(assetToScan, "IEBHO", conn);
                }

                // userprofiles.
                if (assetToScan.OkToScan("FILES") || assetToScan.OkToScan("SERIALNUMBER"))
                {
                    // Profile and program-files paths are read only when FILES or SERIALNUMBER may
                    // be scanned. On Vista or later, ProgramData and the profiles directory are
                    // read as stored.
                    if (assetToScan.IsVistaOrLater)
                    {
                        assetToScan.ProgramData = registryScanning.GetRemoteVariable(
                              assetToScan,
                              RegHive.HKEY_LOCAL_MACHINE,
                              @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\ProfileList",
                              @"ProgramData");

                        assetToScan.AllUsersProfile = registryScanning.GetRemoteVariable(
                          assetToScan,
                          RegHive.HKEY_LOCAL_MACHINE,
                          @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\ProfileList",
                          @"ProfilesDirectory");
                    }
                    else
                    {
                        // On older systems the variable is replaced with the admin-share form. For
                        // example, "%SystemDrive%\Documents and Settings" with SystemDrive "C"
                        // becomes "C$\Documents and Settings".
                        assetToScan.AllUsersProfile = registryScanning.GetRemoteVariable(
                          assetToScan,
                          RegHive.HKEY_LOCAL_MACHINE,
                          @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\ProfileList",
                          @"ProfilesDirectory").Replace(@"%SystemDrive%", assetToScan.SystemDrive + @"$");
                    }

                    assetToScan.Programfiles = registryScanning.GetRemoteVariable(
                      assetToScan,
                      RegHive.HKEY_LOCAL_MACHINE,
                      @"SOFTWARE\Microsoft\Windows\CurrentVersion",
                      @"ProgramFilesDir");

                    // The x86 program-files path is read only on 64-bit systems and otherwise
                    // keeps its previous value.
                    if (assetToScan.Is64Bit)
                    {
                        assetToScan.ProgramfilesX86 = registryScanning.GetRemoteVariable(
                          assetToScan,
                          RegHive.HKEY_LOCAL_MACHINE,
                          @"SOFTWARE\Microsoft\Windows\CurrentVersion",
                          @"ProgramFilesDir (x86)");
                    }
                }

                if (!assetToScan.StopScanning)
                {
                    monitorScanning.SaveAsset(assetToScan, "MONITOR", conn);
                }

                if (!assetToScan.StopScanning)
                {
                    softwareScanning.UpdateScanningAsset(assetToScan, "SERIALNUMBER", conn);
                }

                // Mapped drives are read only when a logged-on user SID is known, because the
                // lookup needs that SID.
                if (assetToScan.LoggedOnUserSID != string.Empty && !assetToScan.StopScanning)
                {
                    registryScanning.LSMappeddrives(assetToScan, "MAPPEDDRIVES", conn);
                }

                // Last-seen and scanned-by are written only in the connected branch. The four
                // calls after them run without a StopScanning check.
                WriteLastSeen(assetToScan, conn);
                WriteScannedBy(assetToScan, conn);

                this.InsertScanIdInCustomNumericField(assetToScan, conn);
                this.ScanWmi(assetToScan, conn);
                this.ScanWindowsCertificates(assetToScan, conn);
                this.AwsAssetCheckAndMerge(assetToScan, conn);

                if (!assetToScan.StopScanning)
                {
                    Logger.LogSection(LogSection.LoggerSectionScanType, LogLevel.Info, assetToScan, "Scanning eventlog");

                    eventLogScanning.LsEventLog(assetToScan, "EVENTLOG", conn);
                }

                // Uptime needs both a running scan and permission for the "UPTIME" section.
                if (!assetToScan.StopScanning && assetToScan.OkToScan("UPTIME"))
                {
                    Logger.LogSection(LogSection.LoggerSectionScanType, LogLevel.Info, assetToScan, "Scanning uptime");

                    wmiScanning.LSUptime(assetToScan, conn);
                }

                if (!assetToScan.StopScanning)
                {
                    PrineMex.VproAmt.VproAmt.GetVproAMT(assetToScan, conn);
                }

                // Errors from queuing and from the remote shutdown are logged at debug level and
                // swallowed, so the shared tail of the scan still runs.
                try
                {
                    // Port-scan results are never queued for deployment.
                    if (assetToScan.ScanMethod != ScanMethod.Portscan)
                    {
                        this.AddToDeploymentQueue(assetToScan);
                    }

                    //Shutdown/reboot after the scan
                    if (assetToScan.RebootShutdownAfterScan != 0)
                    {
                        Logger.LogSection(LogSection.LoggerSectionScanType, LogLevel.Info, assetToScan, "Rebooting/shutting down");

                        // Only a value of 1 means shutdown; any other non-zero value means reboot.
                        // For example, a value of 2 with ShutdownTime 60 gives: shutdown -r -f -t
                        // 60 -c "Remote Reboot".
                        var commandline = assetToScan.RebootShutdownAfterScan == 1
                          ? $@"shutdown -s -f -t {assetToScan.ShutdownTime} -c ""Remote Shutdown"""
                          : $@"shutdown -r -f -t {assetToScan.ShutdownTime} -c ""Remote Reboot""";

                        ManagementScope remoteScope = null;
                        // When the asset is this server, compared ignoring case with
                        // current-culture rules, the scope is built without the stored connection
                        // options.
                        if (string.Equals(assetToScan.AssetName, scanConfig.ThisServer, StringComparison.CurrentCultureIgnoreCase))
                        {
                            remoteScope = new ManagementScope(@"\\" + assetToScan.AssetName + @"\ROOT\CIMV2");
                        }
                        else
                        {
                            // need to specify impersonation for remote wmi connection
                            assetToScan.WmiInfo.Options.Impersonation = ImpersonationLevel.Impersonate;
                            // These settings change the asset's shared WmiInfo.Options object
                            // itself, so any later use of those options sees the new
                            // impersonation, authentication and privilege values.
                            assetToScan.WmiInfo.Options.Authentication = AuthenticationLevel.Default;
                            assetToScan.WmiInfo.Options.EnablePrivileges = true;

                            remoteScope = new ManagementScope(@"\\" + assetToScan.AssetName + @"\ROOT\CIMV2", assetToScan.WmiInfo.Options);
                        }

                        var path = new ManagementPath("Win32_Process");
                        var processClass = new ManagementClass(remoteScope, path, null);

                        // get class for calling startup properties
                        var classStartup = new ManagementClass("Win32_ProcessStartup");


                        // The scope is connected before it is assigned to the startup class, so
                        // the startup object and Win32_Process use the same connected scope.
                        remoteScope.Connect();

                        classStartup.Scope = remoteScope;
                        classStartup["CreateFlags"] = 16777216;

                        // get createmethod object
                        using (var inParams = processClass.GetMethodParameters("Create"))
                        {
                            // Assign properties
                            inParams["CommandLine"] = commandline;
                            inParams["ProcessStartupInformation"] = classStartup;

                            // Win32_Process.Create is called with the command line and startup
                            // object; its return value is not checked.
                            processClass.InvokeMethod("Create", inParams, null);
                        }
                    }
                }
                catch (Exception exc)
                {
                    Logger.DBG(assetToScan, exc, "Error getting process startup via wmi during do normal scan");
                }
            }
            else
            {
                // The no-WMI branch gathers network identity only: the IP, then the MAC, then the
                // manufacturer, and then it may run a fallback scan.
                Logger.LogSection(LogSection.LoggerSectionScanType, LogLevel.Info, assetToScan, "WMI access not ok");

                if (assetToScan.IpAddress == string.Empty)
                {
                    try
                    {
                        // The first address DNS returns is used. An exception, or an empty array
                        // that makes the index throw, moves on to the short-name attempt.
                        var ipArr = Dns.GetHostAddresses(assetToScan.AssetName);
                        var ip = ipArr[0];
                        assetToScan.IpAddress = ip.ToString();
                    }
                    catch
                    {
                        try
                        {
                            // if there's a fully qualified, get ipaddress on 'normal' computer name only
                            if (!string.IsNullOrEmpty(assetToScan.FQDN) && assetToScan.FQDN.Contains("."))
                            {
                                // Only the part before the first dot is resolved. For example,
                                // "pc01.corp.local" resolves "pc01"; any failure here leaves
                                // IpAddress empty.
                                var ipArr = Dns.GetHostAddresses(assetToScan.FQDN.Substring(0, assetToScan.FQDN.IndexOf(".")));
                                var ip = ipArr[0];
                                assetToScan.IpAddress = ip.ToString();
                            }
                        }
                        catch
                        {
                        }
                    }
                }

                if (assetToScan.IpAddress != string.Empty)
                {
                    //Get mac address
                    if (string.IsNullOrWhiteSpace(assetToScan.Mac))
                    {
                        // The MAC found from the IP is put at the front of MacAddresses.
                        var strMac = MacAddressHelper.GetSingleMacFromAssetIP(IPAddress.Parse(assetToScan.IpAddress), out _, 3, false);
                        assetToScan.MacAddresses.AddFirst(strMac);
                    }

                    // A NetBIOS probe is the second source, used only when the MAC is still blank
                    // and the IP text parses as an address.
                    if (string.IsNullOrWhiteSpace(assetToScan.Mac) && IPAddress.TryParse(assetToScan.IpAddress, out var netbiosAddress))
                    {
                        var netbiosProbeResult = NbtstatProbe.NetbiosProbe(netbiosAddress);

                        if (netbiosProbeResult != null)
                        {
                            assetToScan.MacAddresses.AddFirst(netbiosProbeResult.MacAddress);
                        }
                    }


                    //Determine manufacturer by MAC address
                    if (!string.IsNullOrWhiteSpace(assetToScan.Mac))
                    {
                        // The SQL fills Manufacturer only when the field is unlocked and still
                        // empty, so a locked or existing value is never overwritten. Lastchanged
                        // is updated only on those rows.
                        assetToScan.Manufacturer = MacAddressHelper.GetManufacturerFromMacAddress(assetToScan.Mac, scanConfig);
                        if (assetToScan.Manufacturer != string.Empty)
                        {
                            database.ExecuteNonQuery(conn,
                                "UPDATE tblAssetCustom SET Manufacturer = @Manufacturer, Lastchanged = GETDATE() WHERE assetID = @AssetId AND\r\n" +
                                "                                (ManufacturerLock = 0 OR ManufacturerLock IS NULL) AND (Manufacturer = '' OR Manufacturer IS NULL)",
                                database.NewDBParameter("@Manufacturer", assetToScan.Manufacturer),
                                database.NewDBParameter("@AssetId", assetToScan.AssetID));
                        }
                    }

                    IpScanner.SaveMacData(assetToScan, conn, scanConfig);
                }

                // check if we can fall back to another port for scanning
                if (scanConfig.TsysAsServersCache.ThisServer.DoFallbackScanning && assetToScan.IsRPCUnavailable)
                {
                    // Each fallback target gets a new port scanner, and the first one with TCP
                    // port 135 open receives the fallback scan; the loop then stops. If no target
                    // answers, nothing happens.
                    foreach (var ip in assetToScan.FallBackTargets)
                    {
                        assetToScan.PortScanner = new PortScanner(ip, 2);

                        if (assetToScan.PortScanner.CheckOpenPortTcp(135))
                        {
                            Logger.LogSection(LogSection.LoggerSectionScanType, LogLevel.Info, assetToScan, "Starting fallback");

                            RunFallbackScan(assetToScan, ip);

                            Logger.LogSection(LogSection.LoggerSectionScanType, LogLevel.Info, assetToScan, "Fallback done");
                            break;
                        }
                    }
                }
            }

            // The shared tail runs for both branches. Exchange scanning, the duplicate check for
            // Local scans, warranty and credential saving all run before the change log.
            Logger.LogSection(LogSection.LoggerSectionScanType, LogLevel.Info, assetToScan, "Start of Exchange scanning");
            ScanExchange(assetToScan, conn);

            if (assetToScan.ScanMethod == ScanMethod.Local)
            {
                CheckDuplicatesAfterActiveScan(assetToScan, conn);
            }

            warrantyScanning.AddAssetIfNeeded(assetToScan, conn);
            scannedCredentialsManager.SaveScannedCredentials(assetToScan, conn);

            // The change log compares the snapshots taken before scanning with the asset's state
            // as stored now.
            assetChangeTracker.AddChangeLogForChangedAsset(assetBefore, assetCustomBefore);

            Logger.LogSection(LogSection.LoggerSectionScanType, LogLevel.Info, assetToScan, "Normal scan done");

            return true;
        }

        /// <summary>
        /// Queues the asset's ID for deployment after a scan, at most once while the ID is still
        /// queued, and only when after-scan deployments exist.
        /// </summary>
        private void AddToDeploymentQueue(ScanningAsset assetToScan)
        {
            // With the V2 toggle on, only the V2 queues are used and the method returns without
            // reaching the legacy check.
            if (FeatureTogglesProvider.UseDeploymentsV2)
            {
                var queues = ServiceStart.ScanConfig.PackageDeploymentQueuesV2;

                // An ID that is already queued is not added again.
                if (queues.AfterScanDeployQueue.Contains(assetToScan.AssetID))
                {
                    return;
                }
                int deploymentListCount;
                // The list count is read under the list's lock; the enqueue below happens after
                // the lock is released.
                lock (queues.DeploymentAfterScanListLock)
                {
                    deploymentListCount = queues.DeploymentAfterScanList.Count;
                }

                // With no after-scan deployments defined, nothing is queued.
                if (deploymentListCount > 0)
                {
                    Logger.LogSection(LogSection.LoggerSectionScanType, LogLevel.Info, assetToScan, "Adding to deploymentqueue");
                    queues.AfterScanDeployQueue.Enqueue(assetToScan.AssetID);
                }
                return;
            }
            // Legacy path: the same rules apply, but the list count is checked before the
            // duplicate check and no lock is taken.
            if (ServiceStart.ScanConfig.DeploymentAfterScanList.Count > 0 && !ServiceStart.ScanConfig.AfterScanDeployQueue.Contains(assetToScan.AssetID))
            {
                Logger.LogSection(LogSection.LoggerSectionScanType, LogLevel.Info, assetToScan, "Adding to deploymentqueue");
                ServiceStart.ScanConfig.AfterScanDeployQueue.Enqueue(assetToScan.AssetID);
            }
        }
    }
