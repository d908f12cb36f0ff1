/*
 * Runs the WMI inventory for a Windows asset section by section, runs the Windows cluster and
 * Hyper-V log scans, decides whether an asset is excluded from scanning, finds the logged-on
 * user's SID and the order of the asset's MAC addresses, and writes bookkeeping columns on
 * tblAssets. The two log scans share one gate: the asset must be OK to scan for the scan id, the
 * license must grant feature access, and the item's configured mode must be SingleEvent or
 * RecurringTimed. A manual start scan skips the wait-time check that other scan methods must pass.
 * After a log scan they load the per-section last-scanned times once and stamp the last scan with
 * the same database time the logs were recorded under. The column updates for scanned-by, last
 * seen, last performance scan and last tried catch and log their own failures, so a failed write
 * does not stop the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Ralvorix.EF.Toolkit;
using Ralvorix.FeatureToggles;
using Ralvorix.Scanning.Extensions;
using PrineMex.DL;
using PrineMex.DL.Infrastructure;
using PrineMex.Domain;
using PrineMex.Domain.Enums;
using PrineMex.Domain.Scanning;
using PrineMex.IBL.DatabaseCache;
using PrineMex.Logging;
using PrineMex.Utilities;
using PrineMex.Utilities.BaseClasses;
using PrineMex.Utilities.Caching;
using PrineMex.Utilities.Credentials;
using PrineMex.Utilities.IpAddresses;
using PrineMex.Utilities.Network;
using PrineMex.Utilities.Threading;
using PrineMex.Utilities.Wmi;
using Newtonsoft.Json;
using System.Management;
using PrineMex.Interfaces;
using System.Data.Common;
using PrineMex.Interfaces;

/// <summary>
/// This contains the logic for scanning and performance scanning a Windows computers using WMI
/// </summary>
internal sealed partial class ComputerScanner : IComputerScanning
{
    #region other logs
    /// <summary>
    /// Scans the cluster logs of every node linked to this asset with its Windows credentials, then
    /// records the scan. It returns without doing anything when the asset is not OK to scan for
    /// this scan id, or when the wait time has not passed.
    /// </summary>
    private void ScanWindowsCluster(ScanningAsset asset, string scanId, IDbConnection connection)
    {
        // Checked before any configuration or database work, so a refused asset costs nothing
        // further.
        if (!asset.OkToScan(scanId))
        {
            return;
        }

        // Looks up the wait-time entry for this scan item. The entry supplies the mode that gates
        // the scan and the WaitDays passed to IsScanNow.
        var kvp = scanConfig.TsysWaitTime.GetData((int)ScanItem.WindowsClusterLog);
        // Both the license check and one of the two timed modes are required. If either fails, the
        // else branch logs the license message, and this includes the case where only the mode is
        // wrong.
        if (scanConfig.LicenseCache.License.HasAccessToFeatures() && (kvp.Mode == ScanItemMode.SingleEvent || kvp.Mode == ScanItemMode.RecurringTimed))
        {
            using (var db = new DatabaseContext(connection))
            {
                // Any scan method other than Startscan must also pass the per-asset wait check. A
                // start scan always goes ahead here.
                if (asset.ScanMethod != ScanMethod.Startscan && !assetManager.IsScanNow(asset.AssetIdNumeric, kvp.WaitDays, kvp.Mode, LogSection.SolarWindsLogs, db))
                {
                    return;
                }

                // Only credentials in the Windows family are kept, and each is cast to
                // SystemCredential because the log manager takes that type.
                var credentials = scanConfig.CredentialManager.GetAllCredentialsForAsset(asset, asset.OldIpAddress, true).Get(CredentialFamily.Windows)
                    .Select(c => (SystemCredential)c)
                    .ToList();

                // The database clock is read once, so the log rows and the last-scan stamp carry
                // the same time.
                var recordTime = dateTimeService.GetDatabaseDateTime();

                // Resolves the asset ids of the cluster nodes linked to this asset. These nodes,
                // not the cluster asset itself, are what the log manager scans.
                var nodeAssetIds = windowsClusterNodeManager.GetWindowsClusterNodeByAssetId(asset.AssetIdNumeric, db);

                // Both calls below run only after the log scan returns without throwing. An
                // exception here leaves the last-scan time unchanged.
                windowsClusterLogManager.ScanWindowsClusterLogs(credentials, nodeAssetIds, recordTime, db);
                FillLastScannedTimes(asset, connection);
                asset.UpdateLastScan(scanId, recordTime, connection, database);
            }
        }
        else
        {
            Logger.LogSection(LogSection.WithScanning, LogLevel.Verbose, asset, "Skipping Windows Cluster log scan due to outdated unlimited asset license.");
        }
    }

    /// <summary>
    /// Scans Hyper-V logs with the same license, mode and wait-time gates as the cluster scan. It
    /// also needs a database asset record that the Hyper-V log manager accepts as scannable.
    /// </summary>
    private void ScanHyperV(ScanningAsset asset, string scanId, IDbConnection connection)
    {
        if (!asset.OkToScan(scanId))
        {
            return;
        }

        var kvp = scanConfig.TsysWaitTime.GetData((int) ScanItem.HyperV);
        if (scanConfig.LicenseCache.License.HasAccessToFeatures() && (kvp.Mode == ScanItemMode.SingleEvent || kvp.Mode == ScanItemMode.RecurringTimed))
        {
            using (var db = new DatabaseContext(connection))
            {
                // A numeric id of 0 or less means no database id is known yet, so the lookup by id
                // is skipped.
                var scratchAsset = asset.AssetIdNumeric > 0
                    ? assetManager.GetAsset(asset.AssetIdNumeric, db)
                    : null;
                // Falls back to a lookup by AssetUnique both when the id was missing and when the
                // lookup by id found nothing.
                scratchAsset = scratchAsset ?? assetManager.GetAssetByAssetUnique(asset.AssetUnique, db);
                // If no record is found, or the record is not scannable, the method ends silently.
                // Nothing is logged and the last scan is not updated.
                if (scratchAsset is not null && hyperVLogManager.AssetIsHyperVLogScannable(scratchAsset, db))
                {
                    // Unlike the cluster scan, this wait check runs only after the asset record
                    // has been resolved and judged scannable.
                    if (asset.ScanMethod != ScanMethod.Startscan && !assetManager.IsScanNow(asset.AssetIdNumeric, kvp.WaitDays, kvp.Mode, LogSection.HyperV, db))
                    {
                        Logger.LogSection(LogSection.HyperV, LogLevel.Verbose, asset, "No scanning to be done (no wait time exceeded).");
                        return;
                    }

                    Logger.LogSection(LogSection.HyperV, LogLevel.Verbose, asset, "Scanning HyperV Logs");

                    var credentials = scanConfig.CredentialManager.GetAllCredentialsForAsset(asset, asset.OldIpAddress, true).Get(CredentialFamily.Windows)
                        .Select(c => (SystemCredential)c)
                        .ToList();

                    var recordTime = dateTimeService.GetDatabaseDateTime();

                    // The resolved database record, not the scanning asset, is passed to the log
                    // manager.
                    hyperVLogManager.ScanHyperVLogs(credentials, scratchAsset, recordTime, db);
                    FillLastScannedTimes(asset, connection);
                    asset.UpdateLastScan(scanId, recordTime, connection, database);
                }
            }
        }
        else
        {
            Logger.LogSection(LogSection.WithScanning, LogLevel.Verbose, asset, "Skipping Hyper-V log scan due to outdated unlimited asset license.");
        }
    }

    /// <summary>
    /// Loads SectionLastScannedTimes only when it is still null, so repeated calls on the same
    /// asset hit the database once.
    /// </summary>
    private void FillLastScannedTimes(ScanningAsset asset, IDbConnection connection)
    {
        try
        {
            // Once filled, the collection is never reloaded here, even if later scans change the
            // stored times.
            if (asset.SectionLastScannedTimes == null)
            {
                Logger.LogSection(LogSection.WithScanning, LogLevel.Verbose, asset, "Filling last scanned");
                using (var db = new DatabaseContext(connection))
                {
                    asset.SectionLastScannedTimes = assetManager.GetLastScannedTimes(asset.AssetIdNumeric, db);
                }
            }
        }
        catch (Exception ex)
        {
            // On failure the property stays null, so a later call tries the load again.
            Logger.Info(asset, ex, "Error during fill last scanned times");
        }
    }

    #endregion

    #region WMI Application Scanning

    /// <summary>
    /// Runs every WMI inventory section in a fixed order. Each section passes its own key string
    /// and shares the caller's connection.
    /// </summary>
    private void ScanWmi(ScanningAsset asset, IDbConnection connection)
    {

        Logger.LogSection(LogSection.WithScanning, LogLevel.Verbose, asset, "Scanning WMI");
        // StopScanning is re-checked before each section. If any section sets it, every section
        // after that one is skipped, while the finished ones stay done.
        if (!asset.StopScanning) wmiScanning.LSSystemEnclosure(asset, "SYSTEMENCLOSURE", connection);
        if (!asset.StopScanning) wmiScanning.LSOperatingSystem(asset, "OS", connection);
        if (!asset.StopScanning) wmiScanning.LSMemory(asset, "MEMORY", connection);
        if (!asset.StopScanning) wmiScanning.LSMemoryArray(asset, "MEMORYARRAY", connection);
        if (!asset.StopScanning) wmiScanning.LSProcessor(asset, "PROCESSOR", connection);
        if (!asset.StopScanning) wmiScanning.LSShares(asset, "SHARES", connection);
        if (!asset.StopScanning) wmiScanning.LSPrinters(asset, "PRINTERS", connection);
        if (!asset.StopScanning) wmiScanning.LSNetwork(asset, "NETWORK", connection);
        if (!asset.StopScanning) wmiScanning.LSNetworkAdapter(asset, "NETWORKADAPTER", connection);
        if (!asset.StopScanning) wmiScanning.LSHarddisk(asset, "HARDDISK", connection);
        if (!asset.StopScanning) wmiScanning.LSServices(asset, "SERVICES", connection);
        if (!asset.StopScanning) wmiScanning.LSUsers(asset, "USERS", connection);
        if (!asset.StopScanning) wmiScanning.LSGroups(asset, "GROUPS", connection);
        if (!asset.StopScanning) wmiScanning.LSUsersInGroup(asset, "USERSINGROUP", connection);
        if (!asset.StopScanning) wmiScanning.LSFloppy(asset, "FLOPPY", connection);
        if (!asset.StopScanning) wmiScanning.LSProcess(asset, "PROCESS", connection);
        if (!asset.StopScanning) wmiScanning.LSBaseboard(asset, "BASEBOARD", connection);
        if (!asset.StopScanning) wmiScanning.LSBattery(asset, "BATTERY", connection);
        if (!asset.StopScanning) wmiScanning.LSBios(asset, "BIOS", connection);
        if (!asset.StopScanning) wmiScanning.LSBootconfiguration(asset, "BOOTCONFIG", connection);
        if (!asset.StopScanning) wmiScanning.LSBus(asset, "BUS", connection);
        if (!asset.StopScanning) wmiScanning.LSCDrom(asset, "CDROM", connection);
        if (!asset.StopScanning) wmiScanning.LSComponentcat(asset, "COMPONENTCAT", connection);
        if (!asset.StopScanning) wmiScanning.LSDesktop(asset, "DESKTOP", connection);
        if (!asset.StopScanning) wmiScanning.LSDesktopMonitor(asset, "DESKTOPMON", connection);
        if (!asset.StopScanning) wmiScanning.LSDiskPartition(asset, "DISKPARTITION", connection);
        if (!asset.StopScanning) wmiScanning.LSVolume(asset, "VOLUME", connection);
        if (!asset.StopScanning) wmiScanning.LSDisplayconf(asset, "DISPLAYCONF", connection);
        if (!asset.StopScanning) wmiScanning.LSDisplaycontrconf(asset, "DISPLAYCONTRCONF", connection);
        if (!asset.StopScanning) wmiScanning.LSIDEController(asset, "IDECONTROLLER", connection);
        if (!asset.StopScanning) wmiScanning.LSInfraredDevice(asset, "INFRARED", connection);
        if (!asset.StopScanning) wmiScanning.LSKeyboard(asset, "KEYBOARD", connection);
        if (!asset.StopScanning) wmiScanning.LSNetworkClient(asset, "NETWORKCLIENT", connection);
        if (!asset.StopScanning) wmiScanning.LSOnBoardDevice(asset, "ONBOARDDEVICE", connection);
        if (!asset.StopScanning) wmiScanning.LSOSRecoveryConfiguration(asset, "OSRECOVERY", connection);
        if (!asset.StopScanning) wmiScanning.LSPageFile(asset, "PAGEFILE", connection);
        if (!asset.StopScanning) wmiScanning.LSParallelPort(asset, "PARALLELPORT", connection);
        if (!asset.StopScanning) wmiScanning.LSPCMCIAController(asset, "PCMCIA", connection);
        if (!asset.StopScanning) wmiScanning.LSPointingDevice(asset, "POINTING", connection);
        if (!asset.StopScanning) wmiScanning.LSPortableBattery(asset, "PORTABLEBATTERY", connection);
        if (!asset.StopScanning) wmiScanning.LSPortConnector(asset, "PORTCONNECTOR", connection);
        if (!asset.StopScanning) wmiScanning.LSPOTSModem(asset, "POTSMODEM", connection);
        if (!asset.StopScanning) wmiScanning.LSQuickFixEngineering(asset, "QUICKFIX", connection);
        if (!asset.StopScanning) wmiScanning.LSSCSIController(asset, "SCSI", connection);
        if (!asset.StopScanning) wmiScanning.LSSerialPort(asset, "SERIALPORT", connection);
        if (!asset.StopScanning) wmiScanning.LSSoundDevice(asset, "SOUND", connection);
        if (!asset.StopScanning) wmiScanning.LSTapeDrive(asset, "TAPE", connection);
        if (!asset.StopScanning) wmiScanning.LSUSBController(asset, "USBCONTROLLER", connection);
        if (!asset.StopScanning) wmiScanning.LSVideoController(asset, "VIDEOCONTROLLER", connection);
        // File scanning comes from a different component but is gated by the same StopScanning
        // flag.
        if (!asset.StopScanning) fileScanning.LSFiles(asset, "FILES", connection);
        if (!asset.StopScanning) wmiScanning.LSAutorun(asset, "AUTORUN", connection);
        if (!asset.StopScanning) wmiScanning.LSProxy(asset, "PROXY", connection);
        if (!asset.StopScanning) wmiScanning.LSCodec(asset, "CODEC", connection);
        if (!asset.StopScanning) wmiScanning.LSDCOMApplication(asset, "DCOMAPP", connection);
        if (!asset.StopScanning) wmiScanning.LSCOMApplication(asset, "COMAPPLICATION", connection);
        if (!asset.StopScanning) wmiScanning.LSEnvironment(asset, "ENVIRONMENT", connection);
        if (!asset.StopScanning) wmiScanning.LSSQLServer(asset, "SQLSERVER", connection);

        if (!asset.StopScanning) wmiScanning.LSWindowsCluster(asset, "WINDOWSCLUSTER", connection);

        // These five calls take no section key, unlike the LS calls above.
        if (!asset.StopScanning) wmiScanning.GetWmiEncryptableVolume(asset, connection);
        if (!asset.StopScanning) wmiScanning.GetWmiTpm(asset, connection);
        if (!asset.StopScanning) wmiScanning.GetWmiAntivirus(asset, connection);
        if (!asset.StopScanning) wmiScanning.GetWmiWinSat(asset, connection);
        if (!asset.StopScanning) wmiScanning.GetWmiMsSystemInformation(asset, connection);

        // Credentialfull fingerprinting with WMI
        if (FeatureTogglesProvider.IsCredentialfullFingerprintingEnabled)
        {
            // A fingerprinting failure only reaches debug logging and never affects the inventory
            // results gathered above.
            try
            {
                // The recognition data is stored only when the lookup returns an object. It is
                // serialized to JSON and written under the WMI capture protocol.
                var systemRecognitionData = recognitionManager.GetSystemRecognitionData(asset.AssetIdNumeric, CaptureProtocol.Wmi, connection);
                if (systemRecognitionData != null)
                {
                    using (var db = new DatabaseContext(connection))
                    {
                        recognitionManager.UpdateDeviceData(asset, CaptureProtocol.Wmi, JsonConvert.SerializeObject(systemRecognitionData), db);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.DBG(asset, $"Error getting WMI recognition data for asset '{asset.AssetUnique}' (Id: {asset.AssetIdNumeric}): {ex.Message}");
            }

        }
    }

    /// <summary>
    /// Returns true when the asset matches a name, domain or IP exclusion, checked in that order,
    /// with the first match winning. Any exception is logged and treated as not excluded.
    /// </summary>
    private bool IsExcluded(ScanningAsset scanningObject)
    {
        try
        {
            Logger.LogSection(LogSection.WithScanning, LogLevel.Verbose, scanningObject, "Checking exclusions");

            // The name rule is a case-insensitive substring test on the trimmed entry. For
            // example, an entry of " lab " becomes "LAB", and an asset named "ws-lab01" contains
            // it and is excluded.
            ITsysDoNotScanCachedRow exclude = scanConfig.TsysDoNotScan.GetData().FirstOrDefault(s => (scanningObject.AssetName.ToUpperInvariant()).Contains((s.Id).Trim().ToUpperInvariant()));
            if (exclude != null)
            {
                Logger.DBG(scanningObject, "Skipping, excluded by name: " + exclude.Id);
                return true;
            }

            // Domain exclusion is a keyed lookup on the asset's domain, not a substring test.
            ITsysDomainExcludeCachedRow excludeDomain = scanConfig.TsysDomainExclude.GetData(scanningObject.Domain);
            if (excludeDomain != null)
            {
                Logger.DBG(scanningObject, "Skipping, excluded by domain: " + excludeDomain.Id);
                return true;
            }

            // The IP is resolved only when both the IPv4 and the IPv6 address are empty strings.
            if (scanningObject.IpAddress == string.Empty && scanningObject.IpAddressV6 == string.Empty)
            {
                GetIpAddress(scanningObject);
            }

            // Only IPv4 is tested against IP exclusions. With no IPv4 address the asset is
            // reported as not excluded, even if it has an IPv6 address.
            if (String.IsNullOrWhiteSpace(scanningObject.IpAddress))
            {
                return false;
            }

            // Each exclusion row's Id is treated as a range, and the first row whose range
            // contains the address wins.
            ITsysIPExcludeCachedRow excludeIpAddress = scanConfig.TsysIPExclude.GetData().FirstOrDefault(s =>
            {
                return scanningObject.IpAddress.IsAddressAssignableToRange(s.Id);
            });
            if (excludeIpAddress != null)
            {
                Logger.DBG(scanningObject, "Skipping, excluded by IP: " + excludeIpAddress.Id);
                return true;
            }

        }
        catch (Exception ex)
        {
            // Because this returns false, a lookup error lets the asset be scanned rather than
            // skipped.
            Logger.Info(scanningObject, ex, "Error resolving exclusions.");
        }
        return false;
    }

    /// <summary>
    /// Lets a caller test exclusion rules for a name, domain and IP without having a scanning
    /// asset.
    /// </summary>
    public bool AssetIsExcluded(string assetName, string domain, string ipAddress)
    {
        ScanningAsset scanningObject = assetFactory.Create();
        scanningObject.AssetName = assetName;
        scanningObject.Domain = domain;
        scanningObject.IpAddress = ipAddress;
        // IPv6 is set to empty so that an empty ipAddress makes IsExcluded resolve the address
        // itself.
        scanningObject.IpAddressV6 = string.Empty;
        return this.IsExcluded(scanningObject);
    }

    /// <summary>
    /// Finds the SID of the logged-on user by listing the HKEY_USERS subkeys through the remote WMI
    /// registry provider. It then looks up each candidate key as a Win32_SID and matches its
    /// account and domain against UserName and UserDomain. LoggedOnUserSID is set only when a match
    /// is found.
    /// </summary>
    private static void ResolveUserSid(ScanningAsset scanningObject)
    {
        // Windows 2000 targets are skipped entirely.
        if (scanningObject.IsWin2000)
        {
            return;
        }

        // Both the user name and the domain are needed for the match, so without either one there
        // is nothing to compare.
        if (string.IsNullOrEmpty(scanningObject.UserName) || string.IsNullOrEmpty(scanningObject.UserDomain))
        {
            return;
        }

        try
        {
            string[] subKeys = null;
            try
            {
                // The shared EnumKey parameter object is reused. Setting the hive and an empty
                // subkey name lists the top-level keys of HKEY_USERS.
                scanningObject.WmiInfo.MboParamsEnumKey["hDefKey"] = RegHive.HKEY_USERS;
                scanningObject.WmiInfo.MboParamsEnumKey["sSubKeyName"] = string.Empty;
                // The registry call is allowed up to 10 minutes. The subkey names are read from
                // the sNames output property.
                using (var outParams = scanningObject.WmiInfo.Objregistry.InvokeMethod("EnumKey", scanningObject.WmiInfo.MboParamsEnumKey, new InvokeMethodOptions(null, new TimeSpan(0, 10, 0))))
                {
                    if (outParams != null)
                    {
                        subKeys = (string[])outParams.Properties["sNames"].Value;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.DBG(scanningObject, ex, "Error invoking enumkeu during get user sid for computer scanning");
            }

            // A failed or empty registry call ends the search here without setting a SID.
            if (subKeys == null)
            {
                return;
            }

            foreach (string key in subKeys)
            {
                // Keys of 10 characters or fewer are skipped, which also keeps the 8-character
                // Substring in range. Keys ending in "_classes", compared in lower case, are also
                // skipped, so "S-1-5-21-x-1001_Classes" is ignored while "S-1-5-21-x-1001" is
                // looked up.
                if (key.Length > 10 && key.Substring(key.Length - 8, 8).ToLower() != "_classes")
                {
                    try
                    {
                        // The key is placed inside a quoted SID key path for Win32_SID on the
                        // asset's WMI scope.
                        var sidPath = new ManagementPath("Win32_SID.SID='" + key + "'");
                        using (var mObj = new ManagementObject(scanningObject.WmiInfo.OmsWMI, sidPath, null))
                        {
                            // Account name and domain are both compared in lower case, so a
                            // difference in case alone still counts as a match.
                            if (mObj["Accountname"] != null &&
                                mObj["Accountname"].ToString().ToLowerInvariant() ==
                                scanningObject.UserName.ToLower()
                                &&
                                mObj["ReferencedDomainName"].ToString().ToLowerInvariant() ==
                                scanningObject.UserDomain.ToLower())
                            {
                                scanningObject.LoggedOnUserSID = key;
                                Logger.DBG(scanningObject,
                                    "Set 'LoggedOnUserSID' to : " + key);
                                // The first matching key wins, and the remaining keys are not
                                // looked up.
                                break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.DBG(scanningObject, ex, "Error scanning wmi during get user sid");
                    }
                }
            }
        }
        catch (Exception ex)
        {
            Logger.Info(scanningObject, ex, "Error during get user sid for computer scanning");
        }
    }

    /// <summary>
    /// Removes tblAssets rows that share this asset's MAC and have asset type 0 or 3. A blank MAC
    /// deletes nothing.
    /// </summary>
    public void DeleteUnknownDevice(ScanningAsset scanningObject, IDbConnection dbconn)
    {
        if (String.IsNullOrWhiteSpace(scanningObject.Mac))
        {
            return;
        }
        // The MAC is passed as a parameter, and the match is on exact equality with the stored mac
        // column.
        database.ExecuteNonQuery(dbconn, "delete from tblAssets where mac=@mac and (assettype=0 or assettype=3)", database.NewDBParameter("@mac", scanningObject.Mac));
    }

    /// <summary>
    /// Adds the asset's IP-enabled adapter MACs to MacAddresses and puts the most likely primary
    /// MAC first. The stored MAC for this asset and IP is placed first. If more than one MAC is
    /// present, the first one found in the local ARP table is then moved to the front.
    /// </summary>
    private static void FillMacAddresses(ScanningAsset scanningObject, IDbConnection connection)
    {
        // ReturnImmediately with Rewindable false gives a forward-only result set, which the loop
        // below reads once. The timeout comes from settings, defaulting to 15 minutes.
        var wmiquery = new ManagementObjectSearcher("SELECT MACaddress FROM Win32_NetworkAdapterConfiguration where IPEnabled=true and MACaddress IS NOT NULL")
        {
            Options =
            {
                ReturnImmediately = true,
                Rewindable = false,
                Timeout = WmiUtils.GetQueryTimeoutFromSettingsOrDefaultTo15Minutes()
            },
            Scope = scanningObject.WmiInfo.OmsWMI
        };
        try
        {
            string firstMacAddress;
            using (var db = DbContextFactory.Create(connection))
            {
                // AssetID is converted to int here, so a non-numeric AssetID throws and is handled
                // by the outer catch, which skips all MAC filling.
                firstMacAddress = AssetNetworkManager.GetMacAddress(Convert.ToInt32(scanningObject.AssetID), scanningObject.IpAddress, db);
            }
            // The snapshot is taken before the loop, so only MACs already present before this call
            // are filtered out.
            var knownMacs = scanningObject.MacAddresses.ToList();
            foreach (var queryObj in wmiquery.Get())
            {
                var mac = queryObj["MACaddress"].ToString();
                // Blank MACs and MACs already present before this call are not added.
                if (!string.IsNullOrWhiteSpace(mac) && !knownMacs.Contains(mac))
                {
                    // A match with the MAC stored in the database for this asset and IP goes to
                    // the front. Any other MAC is appended in WMI result order.
                    if (mac == firstMacAddress)
                    {
                        scanningObject.MacAddresses.AddFirst(mac);
                    }
                    else
                    {
                        scanningObject.MacAddresses.AddLast(mac);
                    }
                }
                // Each WMI object is disposed as soon as its MAC has been read.
                queryObj.Dispose();
            }

            // Arp results are in for-mat like 4C-61-F4-B7-FB-CE we cannot be confident it will always be uppercase.
            if (scanningObject.MacAddresses.Count() > 1)
            {
                var computerMac = String.Empty;
                try
                {
                    // The ARP output is lowercased once. Each candidate is checked in both the
                    // dash and the colon form, so "4C:61:F4:B7:FB:CE" matches an ARP entry
                    // "4c-61-f4-b7-fb-ce".
                    var arpTable = IPInfo.GetARPResult().ToLowerInvariant();

                    foreach (var macAddress in scanningObject.MacAddresses)
                    {
                        computerMac = macAddress;
                        var comparativeMac = computerMac.ToLowerInvariant();

                        // Candidates are checked in their current order, so the database-preferred
                        // MAC gets the first chance to match.
                        if (arpTable.Contains(comparativeMac.Replace(':', '-')) || arpTable.Contains(comparativeMac))
                        {
                            // If it's already first in the list; we leave it as such.
                            if (scanningObject.MacAddresses.GetFirst() != computerMac)
                            {
                                // Removing the MAC and adding it back at the front moves it to the
                                // head of the list. This is safe inside the foreach only because
                                // the loop breaks right after.
                                scanningObject.MacAddresses.Remove(computerMac);
                                scanningObject.MacAddresses.AddFirst(computerMac);
                            }
                            break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.DBG(ex, $"Error setting mac address {computerMac} as the first in: {scanningObject.MacAddresses} for asset {scanningObject.AssetName}");
                }
            }

        }
        catch (Exception ex)
        {
            Logger.DBG(ex, "Error getting computer mac address");
        }
        finally
        {
            // The searcher is disposed on every path, including the early exits through the catch
            // blocks.
            wmiquery?.Dispose();
        }
    }

    /// <summary>
    /// Sets the lowest bit of ScannedBy with a bitwise OR and leaves the other bits as they are.
    /// For example, a stored 4 becomes 5, and a stored 1 stays 1.
    /// </summary>
    public void WriteScannedBy(IScanningAsset scanningObject, IDbConnection connection)
    {
        // The flag value is built into the SQL text, while the asset id is bound as a parameter.
        using (DbCommand cmd = database.NewDbCommand(String.Format("update tblAssets set ScannedBy = ScannedBy | {0} where AssetID=@AssetID", 1), connection))
        {
            database.AddParameterWithValue(cmd, "@AssetID", scanningObject.AssetIdNumeric);
            try
            {
                database.OpenConn(connection);
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                Logger.DBG(ex, "Error writing scanned by");
            }
        }
    }

    /// <summary>
    /// Marks the scan successful and stores LoggedOn as the asset's lastseen time.
    /// </summary>
    public void WriteLastSeen(IScanningAsset scanningObject, IDbConnection connection)
    {
        // The flag is set before the update runs, so it stays true even if the database write
        // fails.
        scanningObject.ScanSuccessful = true;
        using (DbCommand cmd = database.NewDbCommand("update tblAssets set lastseen=@lastseen where AssetID=@AssetID", connection))
        {
            database.AddParameterWithValue(cmd, "@lastseen", scanningObject.LoggedOn);
            database.AddParameterWithValue(cmd, "@AssetID", scanningObject.AssetIdNumeric);
            try
            {
                database.OpenConn(connection);
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                Logger.DBG(ex, "Error writing last seen");
            }
        }
    }

    /// <summary>
    /// Stores LoggedOn as LastPerformanceScan. A failure is logged at debug level and not rethrown.
    /// </summary>
    public void WriteLastPerformanceScan(IScanningAsset scanningObject, IDbConnection connection)
    {
        using (DbCommand cmd = database.NewDbCommand("update tblAssets set LastPerformanceScan=@LastPerformanceScan where AssetID=@AssetID", connection))
        {
            database.AddParameterWithValue(cmd, "@LastPerformanceScan", scanningObject.LoggedOn);
            database.AddParameterWithValue(cmd, "@AssetID", scanningObject.AssetIdNumeric);
            try
            {
                database.OpenConn(connection);
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                Logger.DBG(ex, "Error writing last performance scan");
            }
        }
    }

    /// <summary>
    /// Both inserts are idempotent and do nothing when the asset id is not in tblAssets. Errors are
    /// not caught here and propagate to the caller.
    /// </summary>
    public void InsertCompCustomTable(IScanningAsset asset, IDbConnection connection)
    {

        //Make sure we have rows in tblAssetCustom and tblAssetGroupLink before scanning.

        database.ExecuteNonQuery(connection, "INSERT INTO tblAssetCustom (AssetID) select AssetID from tblAssets where AssetID = @AssetID and AssetID not in (select AssetID from tblAssetCustom)",
            database.NewDBParameter("@AssetID", asset.AssetIdNumeric));

        // A group link row is added only when none exists for this asset with AssetGroupID 0.
        // Links to other groups do not count.
        database.ExecuteNonQuery(connection, "INSERT INTO tblassetgrouplink (AssetID) select AssetID from tblAssets where AssetID = @AssetID and AssetID not in (select AssetID from tblassetgrouplink where AssetGroupID=0)",
            database.NewDBParameter("@AssetID", asset.AssetIdNumeric));
    }


    /// <summary>
    /// Loads the asset id by AssetUnique as a side effect, and returns true only when the asset
    /// exists and has a non-null OScode.
    /// </summary>
    public bool IsAssetValidForEventLogOnly(IScanningAsset asset, IDbConnection connection)
    {
        using (DataTable compar = database.ExecuteDataset(connection, "select AssetID, OScode from tblAssets where AssetUnique = @AssetUnique",
            database.NewDBParameter("@AssetUnique", asset.AssetUnique)))
        {

            if (compar.Rows.Count <= 0)
            {
                return false;
            }
            else
            {
                // DataTable column lookup is case-insensitive, so "assetid" reads the selected
                // AssetID column.
                asset.AssetID = compar.Rows[0]["assetid"].ToString();
                // When several rows share the AssetUnique, only the first row is used.
                return compar.Rows[0]["oscode"] != DBNull.Value;
            }
        }
    }

    /// <summary>
    /// Requires an existing tblAssets row for the AssetUnique. A missing row is logged to the
    /// database as a BadWMI error and returns false. On success it sets AssetID and fills FQDN from
    /// the row.
    /// </summary>
    public bool GetComputernameForLsTrigger(IScanningAsset asset, IDbConnection connection)
    {
        using (DataTable computerinfo = database.ExecuteDataset(connection, "select AssetID,fqdn from tblAssets where AssetUnique = @AssetUnique",
            database.NewDBParameter("@AssetUnique", asset.AssetUnique)))
        {
            if (computerinfo.Rows.Count == 0)
            {
                DbLogging.LogToDB(ScanningErrorType.BadWMI, asset.AssetUnique + ": Lstrigger only works for computers that are already in the database", scanConfig.ThisServer);
                return false;
            }

            asset.AssetID = computerinfo.Rows[0]["AssetID"].ToString();
            // A stored fqdn is used only when the asset's FQDN is an empty string, so a value
            // already set is kept.
            if (asset.FQDN == string.Empty)
            {
                asset.FQDN = computerinfo.Rows[0]["fqdn"].ToString();
            }
            return true;
        }
    }

    /// <summary>
    /// Stores LoggedOn as lasttried, and logs any failure at debug level instead of throwing.
    /// </summary>
    public void WriteLastTried(IScanningAsset scanningObject, IDbConnection connection)
    {
        try
        {
            database.ExecuteNonQuery(connection, "update tblAssets set lasttried=@lasttried where AssetID = @AssetID",
                database.NewDBParameter("@AssetID", scanningObject.AssetIdNumeric),
                database.NewDBParameter("@lasttried", scanningObject.LoggedOn));
        }
        catch (Exception ex)
        {
            Logger.DBG(ex, "Error writing last tried");
        }
    }
    #endregion
}
