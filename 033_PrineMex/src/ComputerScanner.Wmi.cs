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
    private void ScanWindowsCluster(ScanningAsset asset, string scanId, IDbConnection writecstring)
    {
        if (!asset.OkToScan(scanId))
        {
            return;
        }

        var kvp = scanConfig.TsysWaitTime.GetData((int)ScanItem.WindowsClusterLog);
        // Collection happens only when the license allows extra features and the item mode is
        // SingleEvent or RecurringTimed; every other mode counts as disabled.
        if (scanConfig.LicenseCache.License.HasAccessToFeatures() && (kvp.Mode == ScanItemMode.SingleEvent || kvp.Mode == ScanItemMode.RecurringTimed))
        {
            using (var db = new DatabaseContext(writecstring))
            {
                // Startscan bypasses the wait-time check. Note that the due check here is keyed on
                // the SolarWinds log section, not a cluster section.
                if (asset.ScanMethod != ScanMethod.Startscan && !assetManager.IsScanNow(asset.AssetIdNumeric, kvp.WaitDays, kvp.Mode, LogSection.SolarWindsLogs, db))
                {
                    return;
                }

                var credentials = scanConfig.CredentialManager.GetAllCredentialsForAsset(asset, asset.OldIpAddress, true).Get(CredentialFamily.Windows)
                    .Select(c => (SystemCredential)c)
                    .ToList();

                var recordTime = dateTimeService.GetDatabaseDateTime();

                // Logs are collected for the cluster nodes linked to this asset, using this
                // asset's Windows credentials.
                var nodeAssetIds = windowsClusterNodeManager.GetWindowsClusterNodeByAssetId(asset.AssetIdNumeric, db);

                windowsClusterLogManager.ScanWindowsClusterLogs(credentials, nodeAssetIds, recordTime, db);
                // The last-scanned times are loaded before the scan record is updated, so the
                // section times exist for UpdateLastScan.
                FillLastScannedTimes(asset, writecstring);
                asset.UpdateLastScan(scanId, recordTime, writecstring, database);
            }
        }
        else
        {
            Logger.LogSection(LogSection.WithScanning, LogLevel.Verbose, asset, "Skipping Windows Cluster log scan due to outdated unlimited asset license.");
        }
    }

    private void ScanHyperV(ScanningAsset asset, string scanId, IDbConnection writecstring)
    {
        if (!asset.OkToScan(scanId))
        {
            return;
        }

        var kvp = scanConfig.TsysWaitTime.GetData((int) ScanItem.HyperV);
        if (scanConfig.LicenseCache.License.HasAccessToFeatures() && (kvp.Mode == ScanItemMode.SingleEvent || kvp.Mode == ScanItemMode.RecurringTimed))
        {
            using (var db = new DatabaseContext(writecstring))
            {
                // The numeric ID is preferred, with a fallback to AssetUnique when the ID is not
                // set (zero or below) or the asset is not found.
                var scratchAsset = asset.AssetIdNumeric > 0
                    ? assetManager.GetAsset(asset.AssetIdNumeric, db)
                    : null;
                scratchAsset = scratchAsset ?? assetManager.GetAssetByAssetUnique(asset.AssetUnique, db);
                // Assets that are not found or not eligible for Hyper-V are skipped silently, and
                // no license message is logged for them.
                if (scratchAsset is not null && hyperVLogManager.AssetIsHyperVLogScannable(scratchAsset, db))
                {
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

                    hyperVLogManager.ScanHyperVLogs(credentials, scratchAsset, recordTime, db);
                    FillLastScannedTimes(asset, writecstring);
                    asset.UpdateLastScan(scanId, recordTime, writecstring, database);
                }
            }
        }
        else
        {
            Logger.LogSection(LogSection.WithScanning, LogLevel.Verbose, asset, "Skipping Hyper-V log scan due to outdated unlimited asset license.");
        }
    }

    private void FillLastScannedTimes(ScanningAsset assetobj, IDbConnection writecstring)
    {
        try
        {
            // The times are loaded only once per asset object. Failures are logged and the times
            // stay null.
            if (assetobj.SectionLastScannedTimes == null)
            {
                Logger.LogSection(LogSection.WithScanning, LogLevel.Verbose, assetobj, "Filling last scanned");
                using (var db = new DatabaseContext(writecstring))
                {
                    assetobj.SectionLastScannedTimes = assetManager.GetLastScannedTimes(assetobj.AssetIdNumeric, db);
                }
            }
        }
        catch (Exception ex)
        {
            Logger.Info(assetobj, ex, "Error during fill last scanned times");
        }
    }

    #endregion

    #region WMI Application Scanning

    /// <summary>
    /// Each section runs only while StopScanning is false, so a section that sets it skips
    /// everything after it. The text label passed with each call names that section.
    /// </summary>
    private void ScanWmi(ScanningAsset e, IDbConnection i)
    {

        Logger.LogSection(LogSection.WithScanning, LogLevel.Verbose, e, "Scanning WMI");
        if (!e.StopScanning) wmiScanning.LSSystemEnclosure(e, "SYSTEMENCLOSURE", i);
        if (!e.StopScanning) wmiScanning.LSOperatingSystem(e, "OS", i);
        if (!e.StopScanning) wmiScanning.LSMemory(e, "MEMORY", i);
        if (!e.StopScanning) wmiScanning.LSMemoryArray(e, "MEMORYARRAY", i);
        if (!e.StopScanning) wmiScanning.LSProcessor(e, "PROCESSOR", i);
        if (!e.StopScanning) wmiScanning.LSShares(e, "SHARES", i);
        if (!e.StopScanning) wmiScanning.LSPrinters(e, "PRINTERS", i);
        if (!e.StopScanning) wmiScanning.LSNetwork(e, "NETWORK", i);
        if (!e.StopScanning) wmiScanning.LSNetworkAdapter(e, "NETWORKADAPTER", i);
        if (!e.StopScanning) wmiScanning.LSHarddisk(e, "HARDDISK", i);
        if (!e.StopScanning) wmiScanning.LSServices(e, "SERVICES", i);
        if (!e.StopScanning) wmiScanning.LSUsers(e, "USERS", i);
        if (!e.StopScanning) wmiScanning.LSGroups(e, "GROUPS", i);
        if (!e.StopScanning) wmiScanning.LSUsersInGroup(e, "USERSINGROUP", i);
        if (!e.StopScanning) wmiScanning.LSFloppy(e, "FLOPPY", i);
        if (!e.StopScanning) wmiScanning.LSProcess(e, "PROCESS", i);
        if (!e.StopScanning) wmiScanning.LSBaseboard(e, "BASEBOARD", i);
        if (!e.StopScanning) wmiScanning.LSBattery(e, "BATTERY", i);
        if (!e.StopScanning) wmiScanning.LSBios(e, "BIOS", i);
        if (!e.StopScanning) wmiScanning.LSBootconfiguration(e, "BOOTCONFIG", i);
        if (!e.StopScanning) wmiScanning.LSBus(e, "BUS", i);
        if (!e.StopScanning) wmiScanning.LSCDrom(e, "CDROM", i);
        if (!e.StopScanning) wmiScanning.LSComponentcat(e, "COMPONENTCAT", i);
        if (!e.StopScanning) wmiScanning.LSDesktop(e, "DESKTOP", i);
        if (!e.StopScanning) wmiScanning.LSDesktopMonitor(e, "DESKTOPMON", i);
        if (!e.StopScanning) wmiScanning.LSDiskPartition(e, "DISKPARTITION", i);
        if (!e.StopScanning) wmiScanning.LSVolume(e, "VOLUME", i);
        if (!e.StopScanning) wmiScanning.LSDisplayconf(e, "DISPLAYCONF", i);
        if (!e.StopScanning) wmiScanning.LSDisplaycontrconf(e, "DISPLAYCONTRCONF", i);
        if (!e.StopScanning) wmiScanning.LSIDEController(e, "IDECONTROLLER", i);
        if (!e.StopScanning) wmiScanning.LSInfraredDevice(e, "INFRARED", i);
        if (!e.StopScanning) wmiScanning.LSKeyboard(e, "KEYBOARD", i);
        if (!e.StopScanning) wmiScanning.LSNetworkClient(e, "NETWORKCLIENT", i);
        if (!e.StopScanning) wmiScanning.LSOnBoardDevice(e, "ONBOARDDEVICE", i);
        if (!e.StopScanning) wmiScanning.LSOSRecoveryConfiguration(e, "OSRECOVERY", i);
        if (!e.StopScanning) wmiScanning.LSPageFile(e, "PAGEFILE", i);
        if (!e.StopScanning) wmiScanning.LSParallelPort(e, "PARALLELPORT", i);
        if (!e.StopScanning) wmiScanning.LSPCMCIAController(e, "PCMCIA", i);
        if (!e.StopScanning) wmiScanning.LSPointingDevice(e, "POINTING", i);
        if (!e.StopScanning) wmiScanning.LSPortableBattery(e, "PORTABLEBATTERY", i);
        if (!e.StopScanning) wmiScanning.LSPortConnector(e, "PORTCONNECTOR", i);
        if (!e.StopScanning) wmiScanning.LSPOTSModem(e, "POTSMODEM", i);
        if (!e.StopScanning) wmiScanning.LSQuickFixEngineering(e, "QUICKFIX", i);
        if (!e.StopScanning) wmiScanning.LSSCSIController(e, "SCSI", i);
        if (!e.StopScanning) wmiScanning.LSSerialPort(e, "SERIALPORT", i);
        if (!e.StopScanning) wmiScanning.LSSoundDevice(e, "SOUND", i);
        if (!e.StopScanning) wmiScanning.LSTapeDrive(e, "TAPE", i);
        if (!e.StopScanning) wmiScanning.LSUSBController(e, "USBCONTROLLER", i);
        if (!e.StopScanning) wmiScanning.LSVideoController(e, "VIDEOCONTROLLER", i);
        if (!e.StopScanning) fileScanning.LSFiles(e, "FILES", i);
        if (!e.StopScanning) wmiScanning.LSAutorun(e, "AUTORUN", i);
        if (!e.StopScanning) wmiScanning.LSProxy(e, "PROXY", i);
        if (!e.StopScanning) wmiScanning.LSCodec(e, "CODEC", i);
        if (!e.StopScanning) wmiScanning.LSDCOMApplication(e, "DCOMAPP", i);
        if (!e.StopScanning) wmiScanning.LSCOMApplication(e, "COMAPPLICATION", i);
        if (!e.StopScanning) wmiScanning.LSEnvironment(e, "ENVIRONMENT", i);
        if (!e.StopScanning) wmiScanning.LSSQLServer(e, "SQLSERVER", i);

        if (!e.StopScanning) wmiScanning.LSWindowsCluster(e, "WINDOWSCLUSTER", i);

        if (!e.StopScanning) wmiScanning.GetWmiEncryptableVolume(e, i);
        if (!e.StopScanning) wmiScanning.GetWmiTpm(e, i);
        if (!e.StopScanning) wmiScanning.GetWmiAntivirus(e, i);
        if (!e.StopScanning) wmiScanning.GetWmiWinSat(e, i);
        if (!e.StopScanning) wmiScanning.GetWmiMsSystemInformation(e, i);

        // Credentialfull fingerprinting with WMI
        if (FeatureTogglesProvider.IsCredentialfullFingerprintingEnabled)
        {
            try
            {
                var systemRecognitionData = recognitionManager.GetSystemRecognitionData(e.AssetIdNumeric, CaptureProtocol.Wmi, i);
                if (systemRecognitionData != null)
                {
                    using (var db = new DatabaseContext(i))
                    {
                        recognitionManager.UpdateDeviceData(e, CaptureProtocol.Wmi, JsonConvert.SerializeObject(systemRecognitionData), db);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.DBG(e, $"Error getting WMI recognition data for asset '{e.AssetUnique}' (Id: {e.AssetIdNumeric}): {ex.Message}");
            }

        }
    }

    private bool IsExcluded(ScanningAsset scanningObject)
    {
        try
        {
            Logger.LogSection(LogSection.WithScanning, LogLevel.Verbose, scanningObject, "Checking exclusions");

            // Name exclusion is a case-insensitive substring match: an entry "LAB" excludes
            // "LAB-PC01" and also "COLLABSRV". An entry that is empty after trimming would match
            // every asset name.
            ITsysDoNotScanCachedRow exclude = scanConfig.TsysDoNotScan.GetData().FirstOrDefault(s => (scanningObject.AssetName.ToUpperInvariant()).Contains((s.Id).Trim().ToUpperInvariant()));
            if (exclude != null)
            {
                Logger.DBG(scanningObject, "Skipping, excluded by name: " + ((ICachedData<string>)exclude).Id);
                return true;
            }

            ITsysDomainExcludeCachedRow excludeDomain = scanConfig.TsysDomainExclude.GetData(scanningObject.Domain);
            if (excludeDomain != null)
            {
                Logger.DBG(scanningObject, "Skipping, excluded by domain: " + ((ICachedData<string>)excludeDomain).Id);
                return true;
            }

            // The address is resolved only when both the IPv4 and IPv6 addresses are empty
            // strings. Null values skip this step, and the next check then treats them as having
            // no address.
            if (scanningObject.IpAddress == string.Empty && scanningObject.IpAddressV6 == string.Empty)
            {
                GetIpAddress(scanningObject);
            }

            // With no IPv4 address, IP exclusion cannot apply, so the asset counts as not
            // excluded.
            if (String.IsNullOrWhiteSpace(scanningObject.IpAddress))
            {
                return false;
            }

            ITsysIPExcludeCachedRow excludeIpAddress = scanConfig.TsysIPExclude.GetData().FirstOrDefault(s =>
            {
                return scanningObject.IpAddress.IsAddressAssignableToRange(s.Id);
            });
            if (excludeIpAddress != null)
            {
                Logger.DBG(scanningObject, "Skipping, excluded by IP: " + ((ICachedData<string>)excludeIpAddress).Id);
                return true;
            }

        }
        catch (Exception ex)
        {
            // Any error while checking exclusions is logged and the asset is treated as not
            // excluded, which means it gets scanned.
            Logger.Info(scanningObject, ex, "Error resolving exclusions.");
        }
        return false;
    }

    /// <summary>
    /// This builds a throwaway asset with no IPv6 address. If ipAddress is empty, IsExcluded will
    /// try to resolve an address itself.
    /// </summary>
    public bool AssetIsExcluded(string assetName, string domain, string ipAddress)
    {
        ScanningAsset scanningObject = assetFactory.Create();
        scanningObject.AssetName = assetName;
        scanningObject.Domain = domain;
        scanningObject.IpAddress = ipAddress;
        scanningObject.IpAddressV6 = string.Empty;
        return this.IsExcluded(scanningObject);
    }

    private static void ResolveUserSid(ScanningAsset scanningObject)
    {
        // Windows 2000 hosts are skipped entirely, so their LoggedOnUserSID is never set here.
        if (scanningObject.IsWin2000)
        {
            return;
        }

        // A domain and a user name are both needed to match Win32_SID's Accountname and
        // ReferencedDomainName.
        if (string.IsNullOrEmpty(scanningObject.UserName) || string.IsNullOrEmpty(scanningObject.UserDomain))
        {
            return;
        }

        try
        {
            string[] subKeys = null;
            try
            {
                scanningObject.WmiInfo.MboParamsEnumKey["hDefKey"] = RegHive.HKEY_USERS;
                scanningObject.WmiInfo.MboParamsEnumKey["sSubKeyName"] = string.Empty;
                // The call has a ten-minute timeout, because enumerating HKEY_USERS on a slow
                // remote host can take a long time.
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

            // If enumeration failed or returned nothing, the logged-on user SID is left unchanged.
            if (subKeys == null)
            {
                return;
            }

            foreach (string key in subKeys)
            {
                // Profile SIDs under HKEY_USERS are matched, while keys ending in "_classes" are
                // skipped; keys of 10 characters or fewer are never looked up, which also keeps
                // the 8-character suffix read in range.
                if (key.Length > 10 && key.Substring(key.Length - 8, 8).ToLower() != "_classes")
                {
                    try
                    {
                        // The key goes straight into the WMI object path; a key that is not a
                        // valid SID makes this lookup fail, and that key alone is skipped.
                        var sidPath = new ManagementPath("Win32_SID.SID='" + key + "'");
                        using (var mObj = new ManagementObject(scanningObject.WmiInfo.OmsWMI, sidPath, null))
                        {
                            // The name and the domain must both match, case-insensitively. A null
                            // ReferencedDomainName on an entry whose Accountname matches would
                            // throw here and be caught below, so the loop just moves on to the
                            // next key.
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
                                // The first matching SID wins, and later profiles for the same
                                // account are not examined.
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

    public void DeleteUnknownDevice(ScanningAsset scanningObject, IDbConnection dbconn)
    {
        // Without a MAC there is nothing to match, and this prevents deleting rows whose MAC is
        // empty.
        if (String.IsNullOrWhiteSpace(scanningObject.Mac))
        {
            return;
        }
        // Only rows of asset type 0 or 3 with the same MAC are removed; other asset types are
        // kept.
        database.ExecuteNonQuery(dbconn, "delete from tblAssets where mac=@mac and (assettype=0 or assettype=3)", database.NewDBParameter("@mac", scanningObject.Mac));
    }

    private static void FillMacAddresses(ScanningAsset scanningObject, IDbConnection writecstring)
    {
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
            using (var db = DbContextFactory.Create(writecstring))
            {
                firstMacAddress = AssetNetworkManager.GetMacAddress(Convert.ToInt32(scanningObject.AssetID), scanningObject.IpAddress, db);
            }
            var knownMacs = scanningObject.MacAddresses.ToList();
            foreach (var queryObj in wmiquery.Get())
            {
                var mac = queryObj["MACaddress"].ToString();
                // Duplicates are checked only against the list as it was before the query, so a
                // MAC reported twice by WMI can be added twice.
                if (!string.IsNullOrWhiteSpace(mac) && !knownMacs.Contains(mac))
                {
                    // A MAC that matches the one already stored for this asset's IP goes to the
                    // front; all others keep WMI's order at the back.
                    if (mac == firstMacAddress)
                    {
                        scanningObject.MacAddresses.AddFirst(mac);
                    }
                    else
                    {
                        scanningObject.MacAddresses.AddLast(mac);
                    }
                }
                queryObj.Dispose();
            }

            // Arp results are in for-mat like 4C-61-F4-B7-FB-CE we cannot be confident it will always be uppercase.
            if (scanningObject.MacAddresses.Count() > 1)
            {
                var computerMac = String.Empty;
                try
                {
                    var arpTable = IPInfo.GetARPResult().ToLowerInvariant();

                    foreach (var macAddress in scanningObject.MacAddresses)
                    {
                        computerMac = macAddress;
                        var comparativeMac = computerMac.ToLowerInvariant();

                        // Both separator styles are tried: for example "aa:bb:cc:dd:ee:ff" is
                        // searched as "aa-bb-cc-dd-ee-ff" and as itself.
                        if (arpTable.Contains(comparativeMac.Replace(':', '-')) || arpTable.Contains(comparativeMac))
                        {
                            // If it's already first in the list; we leave it as such.
                            if (scanningObject.MacAddresses.GetFirst() != computerMac)
                            {
                                scanningObject.MacAddresses.Remove(computerMac);
                                scanningObject.MacAddresses.AddFirst(computerMac);
                            }
                            // The loop stops right after the list changes, so the enumeration
                            // never continues over a modified collection.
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
            wmiquery?.Dispose();
        }
    }

    public void WriteScannedBy(IScanningAsset scanningObject, IDbConnection writecstring)
    {
        // This sets bit 1 of ScannedBy with a bitwise OR, so bits set by other scan types stay as
        // they are.
        using (DbCommand cmd = database.NewDbCommand(String.Format("update tblAssets set ScannedBy = ScannedBy | {0} where AssetID=@AssetID", 1), writecstring))
        {
            database.AddParameterWithValue(cmd, "@AssetID", scanningObject.AssetIdNumeric);
            try
            {
                database.OpenConn(writecstring);
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                Logger.DBG(ex, "Error writing scanned by");
            }
        }
    }

    public void WriteLastSeen(IScanningAsset scanningObject, IDbConnection writecstring)
    {
        // The scan is marked successful before the write, so it stays successful even if the
        // update below fails.
        scanningObject.ScanSuccessful = true;
        using (DbCommand cmd = database.NewDbCommand("update tblAssets set lastseen=@lastseen where AssetID=@AssetID", writecstring))
        {
            database.AddParameterWithValue(cmd, "@lastseen", scanningObject.LoggedOn);
            database.AddParameterWithValue(cmd, "@AssetID", scanningObject.AssetIdNumeric);
            try
            {
                database.OpenConn(writecstring);
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                Logger.DBG(ex, "Error writing last seen");
            }
        }
    }

    public void WriteLastPerformanceScan(IScanningAsset scanningObject, IDbConnection writecstring)
    {
        using (DbCommand cmd = database.NewDbCommand("update tblAssets set LastPerformanceScan=@LastPerformanceScan where AssetID=@AssetID", writecstring))
        {
            database.AddParameterWithValue(cmd, "@LastPerformanceScan", scanningObject.LoggedOn);
            database.AddParameterWithValue(cmd, "@AssetID", scanningObject.AssetIdNumeric);
            try
            {
                database.OpenConn(writecstring);
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                Logger.DBG(ex, "Error writing last performance scan");
            }
        }
    }

    public void InsertCompCustomTable(IScanningAsset assetobj, IDbConnection writecstring)
    {

        //Make sure we have rows in tblAssetCustom and tblAssetGroupLink before scanning.

        database.ExecuteNonQuery(writecstring, "INSERT INTO tblAssetCustom (AssetID) select AssetID from tblAssets where AssetID = @AssetID and AssetID not in (select AssetID from tblAssetCustom)",
            database.NewDBParameter("@AssetID", assetobj.AssetIdNumeric));

        database.ExecuteNonQuery(writecstring, "INSERT INTO tblassetgrouplink (AssetID) select AssetID from tblAssets where AssetID = @AssetID and AssetID not in (select AssetID from tblassetgrouplink where AssetGroupID=0)",
            database.NewDBParameter("@AssetID", assetobj.AssetIdNumeric));
    }


    public bool IsAssetValidForEventLogOnly(IScanningAsset assetobj, IDbConnection writecstring)
    {
        using (DataTable compar = database.ExecuteDataset(writecstring, "select AssetID, OScode from tblAssets where AssetUnique = @AssetUnique",
            database.NewDBParameter("@AssetUnique", assetobj.AssetUnique)))
        {

            // The asset must already exist; event-log-only scanning also requires a stored OS
            // code, and a null OScode makes it invalid.
            if (compar.Rows.Count <= 0)
            {
                return false;
            }
            else
            {
                // AssetID is taken from the first matching row.
                assetobj.AssetID = compar.Rows[0]["assetid"].ToString();
                return compar.Rows[0]["oscode"] != DBNull.Value;
            }
        }
    }

    public bool GetComputernameForLsTrigger(IScanningAsset assetobj, IDbConnection writecstring)
    {
        using (DataTable computerinfo = database.ExecuteDataset(writecstring, "select AssetID,fqdn from tblAssets where AssetUnique = @AssetUnique",
            database.NewDBParameter("@AssetUnique", assetobj.AssetUnique)))
        {
            if (computerinfo.Rows.Count == 0)
            {
                DbLogging.LogToDB(ScanningErrorType.BadWMI, assetobj.AssetUnique + ": Lstrigger only works for computers that are already in the database", scanConfig.ThisServer);
                return false;
            }

            assetobj.AssetID = computerinfo.Rows[0]["AssetID"].ToString();
            // An FQDN that is already set is kept; the stored one is used only when the current
            // value is an empty string.
            if (assetobj.FQDN == string.Empty)
            {
                assetobj.FQDN = computerinfo.Rows[0]["fqdn"].ToString();
            }
            return true;
        }
    }

    public void WriteLastTried(IScanningAsset scanningObject, IDbConnection writecstring)
    {
        try
        {
            database.ExecuteNonQuery(writecstring, "update tblAssets set lasttried=@lasttried where AssetID = @AssetID",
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
