using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using PrineMex.BaseClasses;
using PrineMex.Interfaces;
using Ralvorix.EF.Toolkit;
using Ralvorix.IScanning.MsStore;
using Ralvorix.Scanning.Extensions;
using PrineMex.BL;
using PrineMex.BL.DatabaseCache;
using PrineMex.DL.Toolkit;
using PrineMex.Domain;
using PrineMex.Domain.Enums;
using PrineMex.Domain.MsStore;
using PrineMex.Domain.Scanning;
using PrineMex.Domain.Softwares;
using PrineMex.IBL.Softwares;
using PrineMex.Logging;
using PrineMex.Utilities;
using PrineMex.Utilities.Data;
using PrineMex.Utilities.DateSources;
using PrineMex.Utilities.Sql;
using PrineMex.Utilities.Strings;
using PrineMex.Utilities.Wmi;
using Logger = PrineMex.Logging.Logger;

internal sealed class SoftwareScanner : IScanningAssetUpdater
{
    private readonly IScanConfig _scanConfig;
    private readonly IDB _db;
    private readonly IScanningBase _scanningCore;
    private readonly IDateTimeService _dateTimeService;
    private readonly IMsStoreScanningManager _msStoreScanningManager;
    private readonly ISoftwareManager _softwareManager;

    public SoftwareScanner(IScanConfig scanConfig, IDB db, IScanningBase scanningCore,
        IDateTimeService dateTimeService, IMsStoreScanningManager msStoreScanningManager,
        ISoftwareManager softwareManager)
    {
        _scanConfig = scanConfig ?? throw new ArgumentNullException(nameof(scanConfig));
        _db = db ?? throw new ArgumentNullException(nameof(db));
        _scanningCore = scanningCore ?? throw new ArgumentNullException(nameof(scanningCore));
        _dateTimeService = dateTimeService ?? throw new ArgumentNullException(nameof(dateTimeService));
        _msStoreScanningManager = msStoreScanningManager ?? throw new ArgumentNullException(nameof(msStoreScanningManager));
        _softwareManager = softwareManager ?? throw new ArgumentNullException(nameof(softwareManager));
    }

    private static readonly InvokeMethodOptions OptionsTimeout = new(null, new TimeSpan(0, 10, 0));

    private static readonly string[] SupportedOfficeVersions =
    {
        "8.0",
        "9.0",
        "10.0",
        "11.0",
        "12.0",
        "13.0",
        "14.0",
        "15.0",
        "16.0"
    };

    private static readonly string[] AdobeSerialDecodeTable =
    {
        "0000000001",
        "5038647192",
        "1456053789",
        "2604371895",
        "4753896210",
        "8145962073",
        "0319728564",
        "7901235846",
        "7901235846",
        "0319728564",
        "8145962073",
        "4753896210",
        "2604371895",
        "1426053789",
        "5038647192",
        "3267408951",
        "5038647192",
        "2604371895",
        "8145962073",
        "7901235846",
        "3267408951",
        "1426053789",
        "4753896210",
        "0319728564"
    };

    public void UpdateScanningAsset(IScanningAsset asset, string strKeyToScan, IDbConnection dbConnection)
    {
        DataTable dtResults = new DataTable();
        DataTable? dtTemp = null;
        DbDataAdapter dda = _db.NewDbDataAdapter();

        try
        {
            var dtTimeLastScanned = _dateTimeService.GetDatabaseDateTime();

            if (asset.OkToScan(strKeyToScan))
            {
                Logger.LogSection(LogSection.Software, LogLevel.Debug,  asset, "Starting Software license keys scan.");
                try
                {
                    List<TsysSerialsCachedRow> currentSerials = new List<TsysSerialsCachedRow>(_scanConfig.TsysSerialsCache.GetData());

                    //Avoid problems for maxscan count: add current software to scan, can't rely on a original empty result table!!
                    dda.SelectCommand = _db.NewDbCommand("SELECT * FROM tblSerialnumber where AssetID=@AssetID", dbConnection);
                    _db.AddParameterWithValue(dda.SelectCommand, "@AssetID", asset.AssetID);
                    dda.Fill(dtResults);

                    dtTemp = dtResults.Clone();

                    if (currentSerials.IsNotNullOrEmpty())
                    {
                        foreach (TsysSerialsCachedRow t in currentSerials)
                        {
                            GetVirtualPCKey(t.Id, t.RegKey, t.Value, t.SerialID, t.Variations, dtTemp!, asset);

                            if (asset.Is64Bit)
                            {
                                if (!Regex.IsMatch(t.RegKey, "wow6432node", RegexOptions.IgnoreCase) &&
                                    Regex.IsMatch(t.RegKey, @"^SOFTWARE\\", RegexOptions.IgnoreCase))
                                {
                                    var wow64 = Regex.Replace(t.RegKey, @"^SOFTWARE\\",
                                        "SOFTWARE\\Wow6432Node\\", RegexOptions.IgnoreCase);
                                    GetVirtualPCKey(t.Id, wow64, t.Value, t.SerialID, t.Variations, dtTemp!, asset);
                                }
                            }
                        }
                    }
                    else
                    {
                        Logger.LogSection(LogSection.Software, LogLevel.Debug,  asset, "Serial count is zero");
                    }

                    GetOfficeSerial(dtTemp!, asset, "SOFTWARE\\Microsoft\\Office");
                    if (asset.Is64Bit)
                    {
                        GetOfficeSerial(dtTemp!, asset, "SOFTWARE\\Wow6432Node\\Microsoft\\Office");
                    }

                    GetSqlServerSerial(dtTemp, asset, @"SOFTWARE\Microsoft\Microsoft SQL Server");
                    if (asset.Is64Bit)
                    {
                        GetSqlServerSerial(dtTemp, asset, @"SOFTWARE\Wow6432Node\Microsoft\Microsoft SQL Server");
                    }

                    string[][]? aAdobeKeyDest;
                    string[][] aAdobeKeyDest2;

                    if (asset.IsVistaOrLater)
                    {
                        aAdobeKeyDest = new[]
                        {
                            new[] { asset.ProgramData.Substring(2) + "\\Adobe\\ISO-19770\\", "swtag", "sat" },
                            new[] { asset.ProgramData.Substring(2) + "\\regid.1986-12.com.adobe\\", "swidtag", "swid" }
                        };
                        GetAdobeSerial(dtTemp, asset, aAdobeKeyDest);
                    }
                    else
                    {
                        aAdobeKeyDest2 = new[]
                        {
                            new[] { asset.AllUsersProfile.Substring(2) + "\\Adobe\\ISO-19770\\", "swtag", "sat" },
                            new[] { asset.AllUsersProfile.Substring(2) + "\\regid.1986-12.com.adobe\\", "swidtag", "swid" }
                        };
                        GetAdobeSerial(dtTemp, asset, aAdobeKeyDest2);
                    }

                    DataSetSync.CompareDatasets(strKeyToScan, dtResults, dtTemp!, "tblSerialnumber", asset, dbConnection,
                        new[] { "AssetID", "Product" }, null!, null!);
                    DataTableSaver.UpdateTable(dda, strKeyToScan, dtResults, dbConnection, false);
                }
                catch (Exception exception)
                {
                    _scanningCore.HandleConnectionError(exception, asset, strKeyToScan, dbConnection);
                }

                asset.UpdateLastScan(strKeyToScan, dtTimeLastScanned, dbConnection, _db);
                Logger.LogSection(LogSection.Software, LogLevel.Debug,  asset, "Finished Software license keys scan.");
            }
            else
            {
                Logger.LogSection(LogSection.Software, LogLevel.Debug,  asset, strKeyToScan + " scanning not needed, skipping");
            }

            dtResults.Dispose();
            dtTemp?.Dispose();
        }
        finally
        {
            dda?.Dispose();
        }
    }

    public void LSSoftware(IScanningAsset asset, string strKeyToScan, IDbConnection dbConnection)
    {
        if (!asset.OkToScan(strKeyToScan))
        {
            return;
        }

        Logger.LogSection(LogSection.Software, LogLevel.Debug,  asset, "Starting Software scan.");
        {
            var dtTimeLastScanned = _dateTimeService.GetDatabaseDateTime();

            ScanBasicSoftware(asset, dbConnection);

            asset.UpdateLastScan(strKeyToScan, dtTimeLastScanned, dbConnection, _db);
        }

        if (asset.OkToScan("SOFTWAREMSSTOREAPPS"))
        {
            var dtTimeLastScanned = _dateTimeService.GetDatabaseDateTime();

            ScanMsStoreApps(asset, dbConnection);

            asset.UpdateLastScan("SOFTWAREMSSTOREAPPS", dtTimeLastScanned, dbConnection, _db);
        }

        Logger.LogSection(LogSection.Software, LogLevel.Debug,  asset, "Finished Software scan.");
    }

    private void ScanBasicSoftware(IScanningAsset asset, IDbConnection dbConnection)
    {
        Logger.LogSection(LogSection.Software, LogLevel.Debug,  asset, "####################################################################################################################");
        Logger.LogSection(LogSection.Software, LogLevel.Debug,  asset, "##  Starting basic Software scan.  ##");

        List<Software> foundSoftware = new();
        var uniqueFoundSoftwareList = new Hashtable();
        var softwareFound = false;

        ScanFor64BitSoftware(asset, uniqueFoundSoftwareList, ref foundSoftware!, ref softwareFound);
        ScanFor32BitSoftware(asset, uniqueFoundSoftwareList, ref foundSoftware!, ref softwareFound);
        ScanForCurrentUserSoftware(asset, uniqueFoundSoftwareList, ref foundSoftware!, ref softwareFound);

        using (var dbContext = new DbContextFactory().Create(context: dbConnection))
        {
            InsertOrUpdateSoftwareUnis(foundSoftware, dbContext);
            UpdateSoftwareOnAsset(foundSoftware, asset, dbContext);
        }

        Logger.LogSection(LogSection.Software, LogLevel.Debug,  asset, "####################################################################################################################");
        Logger.LogSection(LogSection.Software, LogLevel.Debug,  asset, "##  Finished basic Software scan.  ##");
    }

    private void UpdateSoftwareOnAsset(List<Software> currentSoftwareOnAsset, IScanningAsset asset, IDbContext dbContext)
    {
        try
        {
            #region Software comparison

            var comparer = new SoftwareComparer();
            var currentSoftwareOnDatabase = _softwareManager.GetWindowsSoftwareByAssetId(asset.AssetIdNumeric,
                dbContext);
            var allMsStoreSoftwareInDb = currentSoftwareOnDatabase.Where(on => !on.MsStore).ToHashSet(comparer);
            var foundSoftwaresToAdd = new List<Software>();
            var foundSoftwaresToUpdate = new List<Software>();

            #endregion

            var allSoftwareUnis = _softwareManager
                .GetSoftwareUnisByOsType(OsType.Windows, dbContext)
                .ToHashSet(new SoftwareUniComparer());
            DateTime time = DateTimeServiceHelper.GetDatabaseDateTime();

            // Process only Windows supported software that have a name, and check if it's a Software WITHOUT MSStore
            foreach (var software in currentSoftwareOnAsset)
            {
                if (string.IsNullOrWhiteSpace(software.SoftwareUni.SoftwareName)
                    || (software.SoftwareUni.OSType != Convert.ToInt32(OsType.AnyOS)
                        && software.SoftwareUni.OSType != Convert.ToInt32(OsType.Windows)))
                {
                    continue;
                }

                var windowsPartOfUnknownMsStoreApp = new SoftwareUni
                {
                    ApplicationId = software.SoftwareUni.ApplicationId,
                    SoftwarePublisher = software.SoftwareUni.SoftwarePublisher,
                    SoftwareName = software.SoftwareUni.SoftwareName,
                    OSType = Convert.ToInt32(OsType.Windows)
                };

                allSoftwareUnis.TryGetValue(windowsPartOfUnknownMsStoreApp, out var unknownSoftwareUni);

                if (unknownSoftwareUni == null)
                {
                    continue;
                }

                software.SoftwareUni = unknownSoftwareUni;
                software.SoftwareUniId = unknownSoftwareUni.Id;
                software.AssetId = asset.AssetIdNumeric;
                software.LastChanged = time;

                allMsStoreSoftwareInDb.TryGetValue(software, out var existing);

                if (existing is null)
                {
                    foundSoftwaresToAdd.Add(software);
                    continue;
                }

                var (updated, hasChanges) = CopyValuesFromOldToNewExistingSoftware(existing, software);

                if (hasChanges)
                {
                    foundSoftwaresToUpdate.Add(updated);
                }
            }

            // Get all exisiting software on asset that are not present in resulting found software

            var softwareMissing = allMsStoreSoftwareInDb.Where(on => !currentSoftwareOnAsset.Contains(on, comparer)).ToList();

            _softwareManager.BulkDeleteAndSaveWindowsSoftware(softwareMissing, dbContext);
            _softwareManager.BulkInsertAndSaveWindowsSoftware(foundSoftwaresToAdd, dbContext);
            _softwareManager.BulkUpdateAndSaveWindowsSoftware(foundSoftwaresToUpdate, dbContext);

            CreateSoftwareHistoryForSoftware("SOFTWARE", asset, foundSoftwaresToAdd, foundSoftwaresToUpdate,
                softwareMissing);

            Logger.LogSection(LogSection.Software, LogLevel.Debug, asset,
                $"{foundSoftwaresToAdd.Count} Basic software entries added to the database");
            Logger.LogSection(LogSection.Software, LogLevel.Debug, asset,
                $"{foundSoftwaresToUpdate.Count} Basic software entries updated in the database");
            Logger.LogSection(LogSection.Software, LogLevel.Debug, asset,
                $"{softwareMissing.Count} Basic software entries deleted from the database");
        }
        catch (Exception exception)
        {
            Logger.LogSection(LogSection.Software, LogLevel.Error, asset, exception, null);
        }
    }

    private static void CreateSoftwareHistoryForSoftware(
        string keyToScan,
        IScanningAsset asset,
        IEnumerable<Software> addedSoftware,
        IEnumerable<Software> updatedSoftware,
        IEnumerable<Software> removedSoftware)
    {
        if (IsScanDue(keyToScan, asset) || !IsTrackingChanges(keyToScan, asset))
        {
            return;
        }

        var softwareHistories = new List<SoftwareHistory>();
        softwareHistories.AddRange(addedSoftware.Select(software => MapToSoftwareHistory(1, software)));
        softwareHistories.AddRange(updatedSoftware.Select(software => MapToSoftwareHistory(3, software)));
        softwareHistories.AddRange(removedSoftware.Select(software => MapToSoftwareHistory(2, software)));

        TrackerDatabase.AddSoftwareHistoryRecords(softwareHistories
            .OrderBy(on => on.SoftwareId)
            .ThenByDescending(on => on.Action)
            .ToList());
    }

    private static SoftwareHistory MapToSoftwareHistory(int action, Software software)
    {
        return new SoftwareHistory
        {
            Action = action,
            SoftwareVersion = software.SoftwareVersion,
            AssetId = software.AssetId,
            CurrentUser = software.CurrentUser,
            InstallDate = software.InstallDate,
            MSI = software.MSI,
            MsStore = software.MsStore,
            SoftwareId = software.SoftwareUniId
        };
    }

    public static bool IsScanDue(string keyToScan, IScanningAsset asset)
    {
        try
        {
            if (asset.SectionLastScannedTimes is not null &&
                asset.TblWaitTime.TryGetValue(keyToScan.ToLower(), out var value))
            {
                return !asset.SectionLastScannedTimes.ContainsKey(value.Id);
            }

            return true;
        }
        catch
        {
            return true;
        }
    }

    public static bool IsTrackingChanges(string keyToScan, IScanningAsset asset)
    {
        var trackChanges = false;
        if (asset.TblWaitTime.ContainsKey(keyToScan.ToLower()))
        {
            trackChanges = asset.TblWaitTime[keyToScan.ToLower()].Trackchanges ?? false;
        }

        return trackChanges;
    }

    private static (Software, bool) CopyValuesFromOldToNewExistingSoftware(Software existing, Software newSoftware)
    {
        var hasChanges = false;

        if (existing.HasPropertyChanged<int>(newSoftware, nameof(Software.SoftwareUniId)))
        {
            existing.SoftwareUniId = newSoftware.SoftwareUniId;
            hasChanges = true;
        }

        if (existing.HasPropertyChanged<string>(newSoftware, nameof(Software.SoftwareVersion)))
        {
            existing.SoftwareVersion = newSoftware.SoftwareVersion;
            hasChanges = true;
        }

        if (existing.HasPropertyChanged<string>(newSoftware, nameof(Software.InstallLocation)))
        {
            existing.InstallLocation = newSoftware.InstallLocation;
            hasChanges = true;
        }

        if (existing.HasPropertyChanged<bool>(newSoftware, nameof(Software.MsStore)))
        {
            existing.MsStore = newSoftware.MsStore;
            hasChanges = true;
        }

        if (existing.HasPropertyChanged<DateTime?>(newSoftware, nameof(Software.InstallDate)))
        {
            existing.InstallDate = newSoftware.InstallDate;
            hasChanges = true;
        }

        if (existing.HasPropertyChanged<long?>(newSoftware, nameof(Software.CatalogSoftwareId)))
        {
            existing.CatalogSoftwareId = newSoftware.CatalogSoftwareId;
            hasChanges = true;
        }

        if (existing.HasPropertyChanged<bool?>(newSoftware, nameof(Software.Is32Bit)))
        {
            existing.Is32Bit = newSoftware.Is32Bit;
            hasChanges = true;
        }

        if (existing.HasPropertyChanged<bool?>(newSoftware, nameof(Software.CurrentUser)))
        {
            existing.CurrentUser = newSoftware.CurrentUser;
            hasChanges = true;
        }

        if (existing.HasPropertyChanged<bool?>(newSoftware, nameof(Software.MSI)))
        {
            existing.MSI = newSoftware.MSI;
            hasChanges = true;
        }

        if (hasChanges)
        {
            existing.LastChanged = newSoftware.LastChanged;
        }

        return (existing, hasChanges);
    }

    private void InsertOrUpdateSoftwareUnis(IEnumerable<Software> currentSoftwareOnAsset, IDbContext dbContext)
    {
        lock (_scanConfig.LockSoftwareUniTable)
        {
            DateTime time = DateTimeServiceHelper.GetDatabaseDateTime();

            var comparer = new SoftwareUniComparer();
            var softwareUnisToInsert = new List<SoftwareUni>();
            var allSoftwareUnis = _softwareManager
                .GetSoftwareUnisByOsType(OsType.Windows, dbContext)
                .ToHashSet(comparer);

            // Process only software that have a name, and save unknown ones in the database
            foreach (var software in currentSoftwareOnAsset.Select(on => on.SoftwareUni))
            {
                if (string.IsNullOrWhiteSpace(software.SoftwareName)
                    || (software.OSType != Convert.ToInt32(OsType.AnyOS)
                        && software.OSType != Convert.ToInt32(OsType.Windows)))
                {
                    continue;
                }

                allSoftwareUnis.TryGetValue(new SoftwareUni
                {
                    SoftwareName = software.SoftwareName,
                    SoftwarePublisher = software.SoftwarePublisher,
                    OSType = Convert.ToInt32(OsType.Windows),
                    ApplicationId = software.ApplicationId,
                }, out var softwareUni);

                if (softwareUni is not null)
                {
                    continue;
                }

                softwareUni = new SoftwareUni
                {
                    Added = time,
                    Approved = 0,
                    OSType = Convert.ToInt32(OsType.Windows),
                    SoftwareName = software.SoftwareName,
                    SoftwarePublisher = software.SoftwarePublisher,
                    ApplicationId = software.ApplicationId
                };

                if (softwareUnisToInsert.Contains(softwareUni, comparer))
                {
                    continue;
                }

                softwareUnisToInsert.Add(softwareUni);
                allSoftwareUnis.Add(softwareUni);
            }

            _softwareManager.BulkInsertAndSaveSoftwareUnis(softwareUnisToInsert, dbContext);
        }
    }

    private void ScanMsStoreApps(IScanningAsset asset, IDbConnection dbConnection)
    {
        try
        {
            Logger.LogSection(LogSection.Software, LogLevel.Debug, asset, "####################################################################################################################");
            Logger.LogSection(LogSection.Software, LogLevel.Debug, asset, "##  Starting MsStore Apps scan.  ##");

            var scanResults = _msStoreScanningManager.ScanMsStoreApps(asset.WmiInfo.OmsWMI,
                asset.WmiInfo.Options, asset.LoggedOnUserSID,
                logInfo => Logger.LogSection(LogSection.Software, LogLevel.Debug, asset, logInfo));

            Logger.LogSection(LogSection.Software, LogLevel.Debug, asset,
                $"{scanResults.Count} MsStore Apps found during scanning.");

            if (scanResults.IsNotNullOrEmpty())
            {
                using IDbContext dbContext = new DbContextFactory().Create(context: dbConnection);
                var comparer = new SoftwareComparer();

                var currentSoftwareInDb = _softwareManager
                        .GetWindowsSoftwareByAssetId(asset.AssetIdNumeric, dbContext)
                        .Where(on => on.MsStore).ToHashSet(comparer);

                var currentSoftwareOnAsset = scanResults.Select(on =>
                        _softwareManager.MapMsStoreScanResultToSoftware(on, asset.AssetIdNumeric, dbContext))
                    .ToList();
                
                var softwareToAdd = new List<Software>();
                var softwareToUpdate = new List<Software>();

                foreach (var currentSoftware in currentSoftwareOnAsset)
                {
                    currentSoftware.AssetId = asset.AssetIdNumeric;
                    currentSoftware.LastChanged = DateTimeServiceHelper.GetDatabaseDateTime();

                    currentSoftwareInDb.TryGetValue(currentSoftware, out var existingSoftware);

                    if (existingSoftware is not null)
                    {
                        var (updated, hasChanges) =
                            CopyValuesFromOldToNewExistingSoftware(existingSoftware, currentSoftware);

                        if (hasChanges)
                        {
                            softwareToUpdate.Add(updated);
                        }
                    }
                    else
                    {
                        softwareToAdd.Add(currentSoftware);
                    }
                }

                var softwareToMarkForDeletion = currentSoftwareInDb
                    .Where(added => !currentSoftwareOnAsset.Contains(added, comparer))
                    .ToList();

                _softwareManager.BulkDeleteAndSaveWindowsSoftware(softwareToMarkForDeletion, dbContext);
                _softwareManager.BulkInsertAndSaveWindowsSoftware(softwareToAdd, dbContext);
                _softwareManager.BulkUpdateAndSaveWindowsSoftware(softwareToUpdate, dbContext);

                CreateSoftwareHistoryForSoftware("SOFTWAREMSSTOREAPPS", asset, softwareToAdd, softwareToUpdate,
                    softwareToMarkForDeletion);

                Logger.LogSection(LogSection.Software, LogLevel.Debug, asset,
                    $"{softwareToAdd.Count} MSStore software entries added to the database");
                Logger.LogSection(LogSection.Software, LogLevel.Debug, asset,
                    $"{softwareToUpdate.Count} MSStore software entries updated in the database");
                Logger.LogSection(LogSection.Software, LogLevel.Debug, asset,
                    $"{softwareToMarkForDeletion.Count} MSStore software entries deleted from the database");
            }
        }
        catch (Exception exception)
        {
            Logger.LogSection(LogSection.Software, LogLevel.Error, asset, exception, null);
        }

        Logger.LogSection(LogSection.Software, LogLevel.Debug, asset, "####################################################################################################################");
        Logger.LogSection(LogSection.Software, LogLevel.Debug, asset, "##  Finished MsStore Apps scan.  ##");
    }

    private static void ScanFor64BitSoftware(IScanningAsset asset, Hashtable hshUniqueFoundSoftwareList,
        ref List<Software> foundSoftware, ref bool isAWindowsInstallerApp)
    {
        if (!asset.Is64Bit)
        {
            return;
        }
        
        Logger.LogSection(LogSection.Software, LogLevel.Debug,  asset, "##  Starting 64 bit software scan.  ##");
        Logger.LogSection(LogSection.Software, LogLevel.Debug,  asset, "####################################################################################################################");

        foundSoftware.AddRange(GetSoftwareKey(RegHive.HKEY_LOCAL_MACHINE, "SOFTWARE\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall", asset,
            hshUniqueFoundSoftwareList, ref isAWindowsInstallerApp, false));

        Logger.LogSection(LogSection.Software, LogLevel.Debug,  asset, "####################################################################################################################");
        Logger.LogSection(LogSection.Software, LogLevel.Debug,  asset, "##  Finished 64 bit software scan.  ##");
    }

    private static void ScanFor32BitSoftware(IScanningAsset asset, Hashtable hshUniqueSoftware,
        ref List<Software> foundSoftware, ref bool isAWindowsInstallerApp)
    {
        Logger.LogSection(LogSection.Software, LogLevel.Debug,  asset, "##  Starting 32 bit software scan.  ##");
        Logger.LogSection(LogSection.Software, LogLevel.Debug,  asset, "####################################################################################################################");

        // 32 bit software
        foundSoftware.AddRange(GetSoftwareKey(RegHive.HKEY_LOCAL_MACHINE, "Software\\Microsoft\\Windows\\CurrentVersion\\Uninstall",
            asset, hshUniqueSoftware, ref isAWindowsInstallerApp, false));

        Logger.LogSection(LogSection.Software, LogLevel.Debug,  asset, "####################################################################################################################");
        Logger.LogSection(LogSection.Software, LogLevel.Debug,  asset, "##  Finished 32 bit software scan.  ##");
    }

    private static void ScanForCurrentUserSoftware(IScanningAsset asset, Hashtable hshUniqueSoftware,
        ref List<Software> foundSoftware, ref bool isAWindowsInstallerApp)
    {
        if (string.IsNullOrEmpty(asset.LoggedOnUserSID))
        {
            return;
        }

        Logger.LogSection(LogSection.Software, LogLevel.Debug,  asset, "##  Starting CurrentUser software scan.  ##");
        Logger.LogSection(LogSection.Software, LogLevel.Debug,  asset, "####################################################################################################################");

        foundSoftware.AddRange(GetSoftwareKey(RegHive.HKEY_USERS,
            asset.LoggedOnUserSID + "\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall", asset, hshUniqueSoftware,
            ref isAWindowsInstallerApp, true));

        Logger.LogSection(LogSection.Software, LogLevel.Debug,  asset, "####################################################################################################################");
        Logger.LogSection(LogSection.Software, LogLevel.Debug,  asset, "##  Finished CurrentUser software scan.  ##");
    }

    #region Virtual PC keys

    private static void GetVirtualPCKey(string sullosID, string strKey, string strValue, int serialID,
        bool variations,
        DataTable results, IScanningAsset asset)
    {
        ManagementBaseObject? mboQueryResult = null;
        DataRow? drRow;
        string productID;
        var strSerial = string.Empty;
        var productKey = string.Empty;
        var pcNameSuffix = string.Empty;
        var useRegistryKeyEnumValues = false;
        byte[]? binaryKey = null;
        string[]? strPCNames = null;

        try
        {
            if (serialID == 1) // Binary
            {
                if (variations)
                {
                    asset.WmiInfo.MboParamsEnumValues["hDefKey"] = RegHive.HKEY_LOCAL_MACHINE;
                    asset.WmiInfo.MboParamsEnumValues["sSubKeyName"] = strKey;
                    var mboResult = asset.WmiInfo.Objregistry.InvokeMethod("EnumValues",
                        asset.WmiInfo.MboParamsEnumValues, OptionsTimeout);

                    if (mboResult is not null)
                    {
                        strPCNames = (string[])mboResult.Properties["sNames"].Value;
                    }

                    if (strPCNames != null)
                    {
                        foreach (var strPCName in strPCNames)
                        {
                            if (strPCName.StartsWith(strValue, StringComparison.CurrentCultureIgnoreCase))
                            {
                                pcNameSuffix = strPCName.Substring(strValue.Length);
                                break;
                            }
                        }
                    }
                }

                asset.WmiInfo.MboParamsBIN["hDefKey"] = RegHive.HKEY_LOCAL_MACHINE;
                asset.WmiInfo.MboParamsBIN["sSubKeyName"] = strKey;

                if (asset.Is64Bit && strKey.ToLowerInvariant() == "software\\microsoft\\windows nt\\currentversion")
                {
                    asset.WmiInfo.MboParamsBIN["sValueName"] = strValue;
                }
                else
                {
                    asset.WmiInfo.MboParamsBIN["sValueName"] = strValue + pcNameSuffix;
                }

                mboQueryResult = asset.WmiInfo.Objregistry.InvokeMethod("GetBinaryValue",
                    asset.WmiInfo.MboParamsBIN, OptionsTimeout);

                if (mboQueryResult?["uValue"] is not null)
                {
                    useRegistryKeyEnumValues = true;
                    binaryKey = (byte[])mboQueryResult["uValue"];
                }
            }
            else if (serialID is 3 or 2)
            {
                asset.WmiInfo.MboParamsString["hDefKey"] = RegHive.HKEY_LOCAL_MACHINE;
                asset.WmiInfo.MboParamsString["sSubKeyName"] = strKey;
                asset.WmiInfo.MboParamsString["sValueName"] = strValue;

                mboQueryResult = asset.WmiInfo.Objregistry.InvokeMethod("GetStringValue",
                    asset.WmiInfo.MboParamsString, OptionsTimeout);

                if (mboQueryResult?["sValue"] is not null)
                {
                    if (mboQueryResult["sValue"].ToString() != string.Empty)
                    {
                        useRegistryKeyEnumValues = true;
                    }
                }
                else
                {
                    Logger.LogSection(LogSection.Software, LogLevel.Debug,  asset,
                        string.Format(
                            "Could not get the StringKey / Value: {0} // {1} from the Registry",
                            asset.WmiInfo.MboParamsString["sSubKeyName"],
                            asset.WmiInfo.MboParamsString["sValueName"]));
                }
            }

            if (useRegistryKeyEnumValues)
            {
                productID = sullosID;

                if (serialID == 1)
                {
                    asset.WmiInfo.MboParamsString["hDefKey"] = RegHive.HKEY_LOCAL_MACHINE;
                    asset.WmiInfo.MboParamsString["sSubKeyName"] = strKey;
                    asset.WmiInfo.MboParamsString["sValueName"] = "Productname";

                    mboQueryResult = asset.WmiInfo.Objregistry.InvokeMethod("GetStringValue",
                        asset.WmiInfo.MboParamsString, OptionsTimeout);

                    if (mboQueryResult?["sValue"] is not null)
                    {
                        if (mboQueryResult["sValue"].ToString() != string.Empty)
                        {
                            productID = mboQueryResult["sValue"].ToString();
                        }
                    }
                    else
                    {
                        Logger.LogSection(LogSection.Software, LogLevel.Debug,  asset,
                            string.Format(
                                "Could not get the StringKey / Value: {0} // {1} from the Registry",
                                asset.WmiInfo.MboParamsString["sSubKeyName"],
                                asset.WmiInfo.MboParamsString["sValueName"]));
                    }

                    asset.WmiInfo.MboParamsString["sValueName"] = "productid" + pcNameSuffix;

                    mboQueryResult = asset.WmiInfo.Objregistry.InvokeMethod("GetStringValue",
                        asset.WmiInfo.MboParamsString, OptionsTimeout);

                    if (mboQueryResult?["sValue"] is not null)
                    {
                        strSerial = mboQueryResult["sValue"].ToString();
                    }
                }
                else
                {
                    strSerial = string.Empty;
                }

                switch (serialID)
                {
                    case 1:
                        productKey = DecodeByteKeyAsStringKey(binaryKey, 52);
                        break;
                    case 2:
                        if (mboQueryResult is not null)
                        {
                            productKey = DecodeBinaryString(mboQueryResult["sValue"].ToString()!);
                        }
                        break;
                    case 3:
                    {
                        if (mboQueryResult is not null)
                        {
                            productKey = mboQueryResult["sValue"].ToString()?.Trim()!;
                        }

                        break;
                    }
                }

                // Add to results datatable
                drRow = results.NewRow();
                drRow["AssetID"] = asset.AssetID;
                drRow["product"] = productID.Left(400);
                drRow["productid"] = strSerial.Left(100);
                drRow["productKey"] = productKey.Left(100);
                results.Rows.Add(drRow);
            }
        }
        catch (Exception exception)
        {
            Logger.DBG(exception, "Error getting serial during software scanning");
        }

        mboQueryResult?.Dispose();
    }
    #endregion

    #region Office keys

    private static void GetOfficeSerial(DataTable results, IScanningAsset asset, string strOfficeKey)
    {
        Logger.LogSection(LogSection.Software, LogLevel.Debug,  asset, "GetOfficeSerial for " + strOfficeKey);
        ManagementBaseObject? mboQueryResult = null;
        DataRow? drRow;
        string[]? strKeys = null;

        try
        {
            asset.WmiInfo.MboParamsEnumKey["hDefKey"] = RegHive.HKEY_LOCAL_MACHINE;
            asset.WmiInfo.MboParamsEnumKey["sSubKeyName"] = strOfficeKey;
            string[]? strOfficeVersions =
                (string[])asset.WmiInfo.Objregistry.InvokeMethod("EnumKey", asset.WmiInfo.MboParamsEnumKey,
                    OptionsTimeout).Properties["sNames"].Value;

            if (strOfficeVersions is null)
            {
                Logger.LogSection(LogSection.Software, LogLevel.Debug,  asset, "No Office keys found in " + strOfficeKey);
                return;
            }

            foreach (var strOfficeVersion in strOfficeVersions)
            {
                if (!SupportedOfficeVersions.Contains(strOfficeVersion))
                {
                    Logger.LogSection(LogSection.Software, LogLevel.Debug,  asset, "Skipping unsupported Office version: " + strOfficeKey + "\\" + strOfficeVersion);
                    continue;
                }

                Logger.LogSection(LogSection.Software, LogLevel.Debug,  asset, "Handling Office version: " + strOfficeKey + "\\" + strOfficeVersion);
                asset.WmiInfo.MboParamsEnumKey["sSubKeyName"] = strOfficeKey + "\\" + strOfficeVersion;
                var mboResult = asset.WmiInfo.Objregistry.InvokeMethod("EnumKey",
                    asset.WmiInfo.MboParamsEnumKey, OptionsTimeout);

                if (mboResult is not null)
                {
                    strKeys = (string[])mboResult.Properties["sNames"].Value;
                }

                if (strKeys is not null)
                {
                    foreach (var strKey in strKeys.Where(key =>
                                 string.Equals(key, "registration", StringComparison.InvariantCultureIgnoreCase)))
                    {
                        Logger.LogSection(LogSection.Software, LogLevel.Debug,  asset, "Handling Office registration: " + strOfficeKey + "\\" + strOfficeVersion + "\\" + strKey);
                        asset.WmiInfo.MboParamsEnumKey["sSubKeyName"] = strOfficeKey + "\\" + strOfficeVersion + "\\" + strKey;
                        var strPCID =
                            (string[])asset.WmiInfo.Objregistry.InvokeMethod("EnumKey",
                                    asset.WmiInfo.MboParamsEnumKey, OptionsTimeout)
                                .Properties["sNames"].Value;

                        if (strPCID is not null)
                        {
                            foreach (var productId in strPCID.Where(productId =>
                                         productId.StartsWith("{") && productId.EndsWith("}")))
                            {
                                asset.WmiInfo.MboParamsBIN["hDefKey"] = RegHive.HKEY_LOCAL_MACHINE;
                                asset.WmiInfo.MboParamsBIN["sSubKeyName"] = strOfficeKey + "\\" + strOfficeVersion +
                                                                            "\\" + strKey + "\\" + productId;
                                asset.WmiInfo.MboParamsBIN["sValueName"] = "DigitalProductID";
                                mboQueryResult = asset.WmiInfo.Objregistry.InvokeMethod("GetBinaryValue",
                                    asset.WmiInfo.MboParamsBIN, OptionsTimeout);
                                byte[]? MAKKey;

                                if (mboQueryResult["uValue"] is not null)
                                {
                                    MAKKey = (byte[])mboQueryResult["uValue"];
                                }
                                else
                                {
                                    Logger.LogSection(LogSection.Software, LogLevel.Debug,  asset, "No digital product ID for " + strOfficeKey + "\\" + strOfficeVersion + "\\" + strKey);
                                    continue;
                                }

                                var productName = GetProductName(strOfficeVersion, productId);

                                if (productName == string.Empty)
                                {
                                    asset.WmiInfo.MboParamsString["hDefKey"] = RegHive.HKEY_LOCAL_MACHINE;
                                    asset.WmiInfo.MboParamsString["sSubKeyName"] = strOfficeKey + "\\" +
                                        strOfficeVersion + "\\" + strKey + "\\" + productId;
                                    asset.WmiInfo.MboParamsString["sValueName"] = "Productname";
                                    mboQueryResult = asset.WmiInfo.Objregistry.InvokeMethod("GetStringValue",
                                        asset.WmiInfo.MboParamsString, OptionsTimeout);

                                    if (mboQueryResult["sValue"] is not null)
                                    {
                                        productName = mboQueryResult["sValue"].ToString();
                                    }

                                    if (productName == string.Empty)
                                    {
                                        asset.WmiInfo.MboParamsString["sValueName"] = "ConvertToEdition";
                                        mboQueryResult = asset.WmiInfo.Objregistry.InvokeMethod("GetStringValue",
                                            asset.WmiInfo.MboParamsString, OptionsTimeout);

                                        if (mboQueryResult["sValue"] is not null)
                                        {
                                            productName = mboQueryResult["sValue"].ToString();
                                        }
                                    }

                                    if (productName == string.Empty)
                                    {
                                        asset.WmiInfo.MboParamsString["sValueName"] = "ProductNameNonQualified";
                                        mboQueryResult = asset.WmiInfo.Objregistry.InvokeMethod("GetStringValue",
                                            asset.WmiInfo.MboParamsString, OptionsTimeout);

                                        if (mboQueryResult["sValue"] is not null)
                                        {
                                            productName = mboQueryResult["sValue"].ToString();
                                        }
                                    }

                                    if (productName == string.Empty)
                                    {
                                        productName = "Microsoft Office " + strOfficeVersion;
                                    }
                                }

                                asset.WmiInfo.MboParamsString["hDefKey"] = RegHive.HKEY_LOCAL_MACHINE;
                                asset.WmiInfo.MboParamsString["sSubKeyName"] = strOfficeKey + "\\" + strOfficeVersion + "\\" + strKey + "\\" + productId;
                                asset.WmiInfo.MboParamsString["sValueName"] = "productid";
                                mboQueryResult = asset.WmiInfo.Objregistry.InvokeMethod("GetStringValue",
                                    asset.WmiInfo.MboParamsString, OptionsTimeout);
                                var pID = string.Empty;

                                if (mboQueryResult?["sValue"] is not null)
                                {
                                    pID = mboQueryResult["sValue"].ToString();
                                }
                                else
                                {
                                    Logger.LogSection(LogSection.Software, LogLevel.Debug,  asset, "Could not get productid from " + strOfficeKey + "\\" + strOfficeVersion + "\\" + strKey + "\\" + productId);
                                }

                                string productKey;
                                if (strOfficeVersion == "14.0" || strOfficeVersion == "15.0" ||
                                    strOfficeVersion == "16.0")
                                {
                                    // 2010/2013
                                    productKey = DecodeByteKeyAsStringKey(MAKKey, 808);
                                }
                                else
                                {
                                    // Assume 2007
                                    productKey = DecodeByteKeyAsStringKey(MAKKey, 52);
                                }

                                // Add to results datatable
                                drRow = results.NewRow();
                                drRow["AssetID"] = asset.AssetID;
                                drRow["product"] = productName.Left(400);
                                drRow["productid"] = pID.Left(100);
                                drRow["productKey"] = productKey.Left(100);
                                Logger.LogSection(LogSection.Software, LogLevel.Debug, asset, "Adding Office: " + productName + ", " + pID + ", " + productKey.Left(4) + "..");

                                results.Rows.Add(drRow);
                            }
                            continue;
                        }

                        Logger.LogSection(LogSection.Software, LogLevel.Debug,  asset, "No contents in Office registration " + strOfficeKey + "\\" + strOfficeVersion + "\\" + strKey);
                    }

                    // Office 2013 Retail serial requires special treatment: only one key available due to WOW6432Node issue
                    if (strOfficeVersion == "15.0")
                    {
                        asset.WmiInfo.MboParamsString["hDefKey"] = RegHive.HKEY_LOCAL_MACHINE;
                        asset.WmiInfo.MboParamsString["sSubKeyName"] = strOfficeKey + "\\" + strOfficeVersion +
                                                                       "\\ClickToRun\\Scenario\\INSTALL";
                        asset.WmiInfo.MboParamsString["sValueName"] = "ProductKeys";
                        mboQueryResult = asset.WmiInfo.Objregistry.InvokeMethod("GetStringValue",
                            asset.WmiInfo.MboParamsString, OptionsTimeout);

                        if (mboQueryResult?["sValue"] is not null)
                        {
                            var productKey = mboQueryResult["sValue"].ToString();

                            // Add to results datatable
                            drRow = results.NewRow();
                            drRow["AssetID"] = asset.AssetID;
                            drRow["product"] = "Microsoft Office 2013 Home - Business retail";
                            drRow["productid"] = string.Empty;
                            drRow["productKey"] = productKey.Left(100);
                            Logger.LogSection(LogSection.Software, LogLevel.Debug, asset, "Adding Office: 2013 retail, " + productKey.Left(4) + "..");

                            results.Rows.Add(drRow);
                        }
                    }

                    continue;
                }

                Logger.LogSection(LogSection.Software, LogLevel.Debug,  asset, "No contents in Office version " + strOfficeKey + "\\" + strOfficeVersion);
            }
        }
        catch (Exception exception)
        {
            Logger.DBG(exception, "Error getting office serial during software scanning");
        }

        mboQueryResult?.Dispose();
    }

    #endregion

    #region Adobe keys
    private static void GetAdobeSerial(DataTable results, IScanningAsset asset, string[][] aAdobeKeyDest)
    {
        ManagementObjectSearcher? searcher;
        DataRow? drRow;
        var useAdobeIso19770 = -1;
        string sAdobeKeyDestinationPath;
        XmlDocument? xdoc;
        string? adobeKeyDestinationFileContent;
        bool adobeUseDefaultKeys = true;
        FolderConnecter fc = new FolderConnecter();

        try
        {
            foreach (string[] sAdobeKeyDest in aAdobeKeyDest)
            {
                sAdobeKeyDestinationPath = FileVersionScanner.ExpandFilePath(sAdobeKeyDest[0], asset);
                sAdobeKeyDestinationPath = sAdobeKeyDestinationPath.Replace("\\", "\\\\");
                sAdobeKeyDestinationPath = sAdobeKeyDestinationPath.Replace("'", "\\'");

                searcher = new ManagementObjectSearcher(
                    "Select Name from CIM_Datafile Where Drive = '" + asset.SystemDrive + ":' and Path = '" +
                    sAdobeKeyDestinationPath + "' and Extension='" + sAdobeKeyDest[1] + "' ");

                try
                {
                    searcher.Options.ReturnImmediately = true;
                    searcher.Options.Rewindable = false;
                    searcher.Options.Timeout = WmiUtils.GetQueryTimeoutFromSettingsOrDefaultTo15Minutes();
                    searcher.Scope = asset.WmiInfo.OmsWMI;

                    if (searcher.Get().Cast<ManagementObject>().Any())
                    {
                        adobeUseDefaultKeys = false;
                        break;
                    }
                }
                finally
                {
                    searcher.Dispose();
                }
            }

            if (!adobeUseDefaultKeys)
            {
                useAdobeIso19770 = fc.Connect(asset);

                if (useAdobeIso19770 != 0)
                {
                    return;
                }

                foreach (string[] sAdobeKeyDest in aAdobeKeyDest)
                {
                    try
                    {
                        var filter = "*." + sAdobeKeyDest[1];
                        var tagNamespace = sAdobeKeyDest[2];
                        var ifsAdobeKeyDest = @"\\" + asset.ScanDestination + @"\" + asset.SystemDrive + "$" +
                                              sAdobeKeyDest[0];

                        if (!Directory.Exists(ifsAdobeKeyDest))
                        {
                            continue;
                        }

                        foreach (var fileName in Directory.GetFiles(ifsAdobeKeyDest, filter))
                        {
                            var fileContent = File.ReadAllText(fileName);
                            xdoc = new XmlDocument { XmlResolver = null };
                            drRow = results.NewRow();

                            try
                            {
                                adobeKeyDestinationFileContent = RemoveInvalidChars(fileContent);
                                adobeKeyDestinationFileContent = adobeKeyDestinationFileContent.Replace("<?xml version=\"1.0\"?>",
                                    "<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
                                var settings = new XmlReaderSettings { CheckCharacters = false };
                                xdoc.Load(XmlReader.Create(new StringReader(adobeKeyDestinationFileContent),
                                    settings));

                                drRow["assetid"] = asset.AssetID;
                                drRow["productid"] = string.Empty;

                                var titleNodes = xdoc.GetElementsByTagName(tagNamespace + ":product_title");
                                var serialNodes = xdoc.GetElementsByTagName(tagNamespace + ":serial_number");

                                if (titleNodes.Count > 0 && serialNodes.Count > 0)
                                {
                                    drRow["product"] = titleNodes[0].InnerText.Trim().Left(400);
                                    drRow["productKey"] =
                                        DecodeBinaryString(serialNodes[0].InnerText.Trim()).Left(100);
                                    results.Rows.Add(drRow);
                                }
                            }
                            catch (Exception exception)
                            {
                                Logger.DBG(asset, exception, "Error reading Adobe file");
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }
        catch (Exception exception)
        {
            Logger.DBG(exception, "Error getting adobe serial from file during software scanning");
        }
        finally
        {
            if (useAdobeIso19770 == 0)
            {
                fc.Dispose(@"\\" + asset.ScanDestination + @"\" + asset.SystemDrive + "$");
            }
        }
    }

    private static string RemoveInvalidChars(string adobeKeyDestinationFileContent)
    {
        for (var i = 0; i <= 31; i++)
        {
            if (i != 9 && i != 10 && i != 13)
            {
                adobeKeyDestinationFileContent = adobeKeyDestinationFileContent.Replace(((char)i).ToString(CultureInfo.InvariantCulture), string.Empty);
            }
        }

        adobeKeyDestinationFileContent =
            adobeKeyDestinationFileContent.Replace('\xFFFF'.ToString(CultureInfo.InvariantCulture),
                string.Empty);
        return adobeKeyDestinationFileContent;

    }
    #endregion

    #region SQL Server keys
    private static void GetSqlServerSerial(DataTable results, IScanningAsset asset, string strKey)
    {
        Logger.LogSection(LogSection.Software, LogLevel.Debug,  asset, "GetSqlServerSerial for " + strKey);
        string? strSQLverKey;
        DataRow? drRow;
        Dictionary<string, string>? keys, descriptions;
        string strProductID;
        string? strDescrFound;
        byte[] tmpArray;
        List<string>? productIDs;
        ManagementBaseObject? mboQueryResult, mboResult, mboProductID;

        try
        {
            asset.WmiInfo.MboParamsEnumKey["hDefKey"] = RegHive.HKEY_LOCAL_MACHINE;
            asset.WmiInfo.MboParamsEnumKey["sSubKeyName"] = strKey;
            var sqlVersionKeys = (string[])asset.WmiInfo.Objregistry.InvokeMethod("EnumKey",
                asset.WmiInfo.MboParamsEnumKey, OptionsTimeout).Properties["sNames"].Value;

            if (sqlVersionKeys is null)
            {
                Logger.LogSection(LogSection.Software, LogLevel.Debug,  asset, "No SQL Server versions found");
                return;
            }

            productIDs = new List<string>();
            keys = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
            descriptions = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);

            foreach (var strVersion in sqlVersionKeys)
            {
                Logger.LogSection(LogSection.Software, LogLevel.Debug, asset, "Handling SQL version " + strVersion);
                switch (strVersion)
                {
                    case "80":
                        strSQLverKey = "\\Registration";
                        strDescrFound = "SQL Server 2000";
                        break;
                    case "90":
                        strSQLverKey = "\\Tools\\Setup";
                        strDescrFound = null;
                        break;
                    case "100":
                        strSQLverKey = "\\Tools\\Setup";
                        strDescrFound = null;
                        break;
                    case "110":
                        strSQLverKey = "\\Tools\\Setup";
                        strDescrFound = null;
                        break;
                    case "120":
                        strSQLverKey = "\\Tools\\Setup";
                        strDescrFound = null;
                        break;
                    default:
                        strSQLverKey = "\\Setup";
                        strDescrFound = null;
                        break;
                }

                try
                {
                    asset.WmiInfo.MboParamsString["hDefKey"] = RegHive.HKEY_LOCAL_MACHINE;
                    asset.WmiInfo.MboParamsString["sSubKeyName"] = strKey + "\\" + strVersion + strSQLverKey;
                    asset.WmiInfo.MboParamsBIN["hDefKey"] = RegHive.HKEY_LOCAL_MACHINE;
                    asset.WmiInfo.MboParamsBIN["sSubKeyName"] = strKey + "\\" + strVersion + strSQLverKey;
                    asset.WmiInfo.MboParamsBIN["sValueName"] = "DigitalProductID";
                    mboQueryResult = asset.WmiInfo.Objregistry.InvokeMethod("GetBinaryValue",
                        asset.WmiInfo.MboParamsBIN, OptionsTimeout);

                    string strProductKey;

                    try
                    {
                        tmpArray = (byte[])mboQueryResult["uValue"];
                        if (tmpArray is not null)
                        {
                            strProductKey = tmpArray.Length == 16 ? DecodeByteKeyAsStringKey(tmpArray, 0)
                                                                  : DecodeByteKeyAsStringKey(tmpArray, 52);
                        }
                        else
                        {
                            strProductKey = string.Empty;
                        }
                    }
                    catch
                    {
                        strProductKey = string.Empty;
                    }
                    finally
                    {
                        mboQueryResult?.Dispose();
                    }

                    asset.WmiInfo.MboParamsString["sValueName"] = "Edition";
                    mboQueryResult = asset.WmiInfo.Objregistry.InvokeMethod("GetStringValue",
                        asset.WmiInfo.MboParamsString, OptionsTimeout);

                    string strSQLEdition;
                    try
                    {
                        strSQLEdition = (string)(mboQueryResult["sValue"] ?? String.Empty);
                    }
                    finally
                    {
                        mboQueryResult?.Dispose();
                    }

                    asset.WmiInfo.MboParamsString["sValueName"] = "Version";
                    mboResult = asset.WmiInfo.Objregistry.InvokeMethod("GetStringValue",
                        asset.WmiInfo.MboParamsString, OptionsTimeout);
                    string? strVersionNumber;

                    try
                    {
                        strVersionNumber = (string)(mboResult["sValue"] ?? string.Empty);
                    }
                    finally
                    {
                        mboResult?.Dispose();
                    }

                    strVersionNumber = SqlUtils.GetSqlServerVersion(strVersionNumber);
                    if (!string.IsNullOrWhiteSpace(strVersionNumber))
                    {
                        strDescrFound = (strVersionNumber + ' ' + strSQLEdition).Trim();
                    }

                    asset.WmiInfo.MboParamsString["sValueName"] = "ProductID";
                    mboProductID = asset.WmiInfo.Objregistry.InvokeMethod("GetStringValue",
                        asset.WmiInfo.MboParamsString, OptionsTimeout);

                    try
                    {
                        strProductID = (string)(mboProductID["sValue"] ?? String.Empty);
                    }
                    finally
                    {
                        mboProductID?.Dispose();
                    }

                    if (!string.IsNullOrWhiteSpace(strProductID))
                    {
                        if (!productIDs.Contains(strProductID))
                        {
                            productIDs.Add(strProductID);
                        }

                        if (!string.IsNullOrWhiteSpace(strDescrFound))
                        {
                            descriptions[strProductID] = strDescrFound!;
                        }

                        if (!string.IsNullOrWhiteSpace(strProductKey))
                        {
                            keys[strProductID] = strProductKey;
                        }
                    }
                    else
                    {
                        Logger.LogSection(LogSection.Software, LogLevel.Debug,  asset, "No productID for SQL Server version " + strVersion);
                    }
                }
                catch (Exception exception)
                {
                    Logger.DBG(exception, "Error getting productid for sql server serial during get sql server serial");
                }
            }

            foreach (var sqlProductId in productIDs)
            {
                try
                {
                    if (!descriptions.ContainsKey(sqlProductId) || !keys.ContainsKey(sqlProductId))
                    {
                        Logger.LogSection(LogSection.Software, LogLevel.Debug,  asset, "No name or serial for productid " + sqlProductId);
                        continue;
                    }

                    drRow = results.NewRow();
                    drRow["AssetID"] = asset.AssetID;
                    drRow["productid"] = sqlProductId;
                    drRow["product"] = descriptions[sqlProductId];
                    drRow["productKey"] = keys[sqlProductId];
                    Logger.LogSection(LogSection.Software, LogLevel.Debug, asset, "Adding SQL Server: " + sqlProductId + ", " + descriptions[sqlProductId] + ", " + keys[sqlProductId].Left(4) + "..");
                    results.Rows.Add(drRow);
                }
                catch (Exception exception)
                {
                    Logger.DBG(exception, "Error adding productid and key for sql server serial during get sql server serial");
                }
            }
        }
        catch (Exception exception)
        {
            Logger.DBG(exception, "Error getting versionKeys for sql server serial during get sql server serial");
        }
    }

    private static string GetProductName(string strVersion, string strID)
    {
        try
        {
            var strLast = strID.Substring(10, 4);
            var strLic = DecodeDistrCode(strID.Substring(2, 1));

            switch (strVersion)
            {
                // 2007
                case "12.0":
                    switch (strLast)
                    {
                        case "0011":
                            return "Microsoft Office Professional Plus 2007" + strLic;
                        case "0012":
                            return "Microsoft Office Standard 2007" + strLic;
                        case "0013":
                            return "Microsoft Office Basic 2007" + strLic;
                        case "0014":
                            return "Microsoft Office Professional 2007" + strLic;
                        case "0015":
                            return "Microsoft Office Access 2007" + strLic;
                        case "0016":
                            return "Microsoft Office Excel 2007" + strLic;
                        case "0017":
                            return "Microsoft Office SharePoint Designer 2007" + strLic;
                        case "0018":
                            return "Microsoft Office PowerPoint 2007" + strLic;
                        case "0019":
                            return "Microsoft Office Publisher 2007" + strLic;
                        case "001A":
                            return "Microsoft Office Outlook 2007" + strLic;
                        case "001B":
                            return "Microsoft Office Word 2007" + strLic;
                        case "001C":
                            return "Microsoft Office Access Runtime 2007" + strLic;
                        case "0020":
                            return "Microsoft Office Compatibility Pack for Word, Excel, and PowerPoint 2007 File Formats" +
                                   strLic;
                        case "0026":
                            return "Microsoft Expression Web" + strLic;
                        case "002E":
                            return "Microsoft Office Ultimate 2007" + strLic;
                        case "002F":
                            return "Microsoft Office Home and Student 2007" + strLic;
                        case "0030":
                            return "Microsoft Office Enterprise 2007" + strLic;
                        case "0031":
                            return "Microsoft Office Professional Hybrid 2007" + strLic;
                        case "0033":
                            return "Microsoft Office Personal 2007" + strLic;
                        case "0035":
                            return "Microsoft Office Professional Hybrid 2007" + strLic;
                        case "003A":
                            return "Microsoft Office Project Standard 2007" + strLic;
                        case "003B":
                            return "Microsoft Office Project Professional 2007" + strLic;
                        case "0044":
                            return "Microsoft Office InfoPath 2007" + strLic;
                        case "0051":
                            return "Microsoft Office Visio Professional 2007" + strLic;
                        case "0052":
                            return "Microsoft Office Visio Viewer 2007" + strLic;
                        case "0053":
                            return "Microsoft Office Visio Standard 2007" + strLic;
                        case "00A1":
                            return "Microsoft Office OneNote 2007" + strLic;
                        case "00A3":
                            return "Microsoft Office OneNote Home Student 2007" + strLic;
                        // Downloads
                        case "00A7":
                            return "Calendar Printing Assistant for Microsoft Office Outlook 2007" + strLic;
                        case "00A9":
                            return "Microsoft Office InterConnect 2007" + strLic;
                        case "00AF":
                            return "Microsoft Office PowerPoint Viewer 2007 (English)" + strLic;
                        case "00B0":
                            return "The Microsoft Save as PDF add-in" + strLic;
                        case "00B1":
                            return "The Microsoft Save as XPS add-in" + strLic;
                        case "00B2":
                            return "The Microsoft Save as PDF or XPS add-in" + strLic;
                        case "00BA":
                            return "Microsoft Office Groove 2007" + strLic;
                        case "00CA":
                            return "Microsoft Office Small Business 2007" + strLic;
                        // Server
                        case "10D7":
                            return "Microsoft Office InfoPath Forms Services" + strLic;
                        case "110D":
                            return "Microsoft Office SharePoint Server 2007" + strLic;
                        case "1122":
                            return "Windows SharePoint Services Developer Resources 1.2" + strLic;
                        // Other
                        case "0010":
                            return "SKU - Microsoft Software Update for Web Folders (English) 12 " + strLic;
                    }
                    break;

                // 2010
                case "14.0":
                    switch (strLast)
                    {
                        // Office
                        case "0011":
                            return "Microsoft Office Professional Plus 2010" + strLic;
                        case "0012":
                            return "Microsoft Office Standard 2010" + strLic;
                        case "0013":
                            return "Microsoft Office Home and Business 2010" + strLic;
                        case "0014":
                            return "Microsoft Office Professional 2010" + strLic;
                        case "0015":
                            return "Microsoft Access 2010" + strLic;
                        case "0016":
                            return "Microsoft Excel 2010" + strLic;
                        case "0017":
                            return "Microsoft SharePoint Designer 2010" + strLic;
                        case "0018":
                            return "Microsoft PowerPoint 2010" + strLic;
                        case "0019":
                            return "Microsoft Publisher 2010" + strLic;
                        case "001A":
                            return "Microsoft Outlook 2010" + strLic;
                        case "001B":
                            return "Microsoft Word 2010" + strLic;
                        case "001C":
                            return "Microsoft Access Runtime 2010" + strLic;
                        case "001F":
                            return "Microsoft Office Proofing Tools Kit Compilation 2010" + strLic;
                        case "002F":
                            return "Microsoft Office Home and Student 2010" + strLic;
                        case "003A":
                            return "Microsoft Project Standard 2010" + strLic;
                        case "003B":
                            return "Microsoft Project Professional 2010" + strLic;
                        case "003D":
                            return "Microsoft Office Home and Business 2010" + strLic;
                        case "0044":
                            return "Microsoft InfoPath 2010" + strLic;
                        case "0052":
                            return "Microsoft Visio Viewer 2010" + strLic;
                        case "0057":
                            return "Microsoft Visio 2010" + strLic;
                        case "00A1":
                            return "Microsoft OneNote 2010" + strLic;
                        case "00AF":
                            return "Microsoft PowerPoint Viewer 2010" + strLic;
                        // Downloads
                        case "007A":
                            return "Microsoft Outlook Connector" + strLic;
                        case "008B":
                            return "Microsoft Office Small Business Basics 2010" + strLic;
                        case "00BA":
                            return "Microsoft Office SharePoint Workspace 2010" + strLic;
                        // Server
                        case "110D":
                            return "Microsoft Office SharePoint Server 2010" + strLic;
                        case "110F":
                            return "Microsoft Project Server 2010" + strLic;
                    }
                    break;

                // 2013
                case "15.0":
                    switch (strLast)
                    {
                        // Office
                        case "0011":
                            return "Microsoft Office Professional Plus 2013" + strLic;
                        case "0012":
                            return "Microsoft Office Standard 2013" + strLic;
                        case "0013":
                            return "Microsoft Office Home and Business 2013" + strLic;
                        case "0014":
                            return "Microsoft Office Professional 2013" + strLic;
                        case "0015":
                            return "Microsoft Access 2013" + strLic;
                        case "0016":
                            return "Microsoft Excel 2013" + strLic;
                        case "0017":
                            return "Microsoft SharePoint Designer 2013" + strLic;
                        case "0018":
                            return "Microsoft PowerPoint 2013" + strLic;
                        case "0019":
                            return "Microsoft Publisher 2013" + strLic;
                        case "001A":
                            return "Microsoft Outlook 2013" + strLic;
                        case "001B":
                            return "Microsoft Word 2013" + strLic;
                        case "001C":
                            return "Microsoft Access Runtime 2013" + strLic;
                        case "001F":
                            return "Microsoft Office Proofing Tools Kit Compilation 2013" + strLic;
                        case "002F":
                            return "Microsoft Office Home and Student 2013" + strLic;
                        case "003A":
                            return "Microsoft Project Standard 2013" + strLic;
                        case "003B":
                            return "Microsoft Project Professional 2013" + strLic;
                        case "003D":
                            return "Microsoft Office Home and Business 2013" + strLic;
                        case "0044":
                            return "Microsoft InfoPath 2013" + strLic;
                        case "0052":
                            return "Microsoft Visio Viewer 2013" + strLic;
                        case "0057":
                            return "Microsoft Visio 2013" + strLic;
                        case "00A1":
                            return "Microsoft OneNote 2013" + strLic;
                        // Downloads
                        case "00BA":
                            return "Microsoft Office SharePoint Workspace 2013" + strLic;
                        // Server
                        case "110D":
                            return "Microsoft Office SharePoint Server 2013" + strLic;
                        case "110F":
                            return "Microsoft Project Server 2013" + strLic;
                        // Lync
                        case "012B":
                            return "Microsoft Lync 2013" + strLic;
                    }
                    break;

                // 2016
                case "16.0":
                    const string officeVersion = "2016";
                    switch (strLast)
                    {
                        // Office
                        case "0011":
                            return "Microsoft Office Professional Plus " + officeVersion + strLic;
                        case "0012":
                            return "Microsoft Office Standard " + officeVersion + strLic;
                        case "0015":
                            return "Microsoft Access " + officeVersion + strLic;
                        case "0016":
                            return "Microsoft Excel " + officeVersion + strLic;
                        case "0018":
                            return "Microsoft PowerPoint " + officeVersion + strLic;
                        case "0019":
                            return "Microsoft Publisher " + officeVersion + strLic;
                        case "001A":
                            return "Microsoft Outlook " + officeVersion + strLic;
                        case "001B":
                            return "Microsoft Word " + officeVersion + strLic;
                        case "001F":
                            return "Microsoft Office Proofing Tools Kit Compilation " + officeVersion + strLic;
                        case "003A":
                            return "Microsoft Project Standard " + officeVersion + strLic;
                        case "003B":
                            return "Microsoft Project Professional " + officeVersion + strLic;
                        case "0051":
                            return "Microsoft Visio Professional " + officeVersion + strLic;
                        case "0053":
                            return "Microsoft Visio Standard " + officeVersion + strLic;
                        case "00A1":
                            return "Microsoft OneNote " + officeVersion + strLic;
                        // Downloads
                        case "00BA":
                            return "Microsoft Office OneDrive for Business " + officeVersion + strLic;
                        // Server
                        case "110D":
                            return "Microsoft Office SharePoint Server " + officeVersion + strLic;
                        // Lync
                        case "012B":
                            return "Microsoft Skype for Business " + officeVersion + strLic;
                    }
                    break;
            }
        }
        catch (Exception exception)
        {
            Logger.DBG(exception, "Productname: " + strVersion + ", " + strID);
        }

        return string.Empty;
    }

    private static string DecodeDistrCode(string strCode)
    {
        var strOut = string.Empty;

        switch (strCode)
        {
            case "0":
                strOut = " Volume license";
                break;
            case "1":
                strOut = " Retail /OEM";
                break;
            case "2":
                strOut = " Trial";
                break;
            case "5":
                strOut = " Download";
                break;
        }

        return strOut;
    }

    #endregion

    #region Helper methods

    private static string GetRegValueDataType(string? strKey, ManagementBaseObject? mbo)
    {
        string strOut = string.Empty;

        if (mbo!["snames"] is null)
        {
            return strOut;
        }

        for (var i = 0; i <= ((Array)mbo["snames"]).Length - 1; i++)
        {
            try
            {
                if (!string.Equals(((Array)mbo["snames"]).GetValue(i)!.ToString(), strKey,
                    StringComparison.InvariantCultureIgnoreCase))
                {
                    continue;
                }

                strOut = ((Array)mbo["types"]).GetValue(i)!.ToString()!.LCase();
                break;
            }
            catch (Exception exception)
            {
                Logger.DBG(exception, "Error during reg value data type");
            }
        }

        return strOut;
    }

    private static bool CheckForIsPatchFilter(string? sullosID)
    {
        if (sullosID is null)
        {
            return true;
        }

        sullosID = sullosID.ToLowerInvariant();

        var result = sullosID.Length > 40 &&
                     sullosID[0] == '{' &&
                     sullosID[9] == '-' &&
                     sullosID[14] == '-' &&
                     sullosID[19] == '-' &&
                     sullosID[24] == '-' &&
                     sullosID[37] == '}' &&
                     sullosID[38] == '.' &&
                     sullosID[39] == 'k' &&
                     sullosID[40] == 'b';

        return result;
    }

    #endregion

    //Get ALL software for a given key
    private static IEnumerable<Software> GetSoftwareKey(RegHive hive, string keyToScan, IScanningAsset asset,
        Hashtable uniqueFoundSoftwareList, ref bool isAWindowsInstallerApp, bool currentUser)
    {
        Logger.LogSection(LogSection.Software, LogLevel.Debug,  asset, $"GetSoftwareKey for {hive}\\{keyToScan}");

        List<Software> foundSoftware = new();

        try
        {
            var softKeys = GetSoftwareKeys(hive, keyToScan, asset);

            if (softKeys is null)
            {
                Logger.LogSection(LogSection.Software, LogLevel.Debug,  asset, $"keytoscan: {hive}\\{keyToScan}. Softkeys is null");
                return foundSoftware;
            }

            var msiSubKeys = GetMsiSubKeys(asset);
            var classesInstallerProducts = GetClassesInstallerProducts(hive, asset);

            foreach (var softKey in softKeys.Where(key => !CheckForIsPatchFilter(key)))
            {
                Software? softwareResult = null;
                Logger.LogSection(LogSection.Software, LogLevel.Debug, asset, $"Handling key {hive}\\{keyToScan}\\{softKey}");
                {
                    asset.WmiInfo.MboParamsEnumValues["sSubKeyName"] = keyToScan + "\\" + softKey;
                    asset.WmiInfo.MboParamsString["sSubKeyName"] = keyToScan + "\\" + softKey;
                    asset.WmiInfo.MboParamsDword["sSubKeyName"] = keyToScan + "\\" + softKey;
                }

                var mboEnumValues = asset.WmiInfo.Objregistry.InvokeMethod("EnumValues",
                    asset.WmiInfo.MboParamsEnumValues, OptionsTimeout);

                if (GetRegValueDataType("displayname", mboEnumValues) != string.Empty)
                {
                    var parameters = new SoftwareKeyContext();
                    parameters.SetAsset(asset);
                    parameters.SetCurrentUser(currentUser);
                    parameters.SetValues(mboEnumValues);
                    parameters.SetKeyName(softKey);
                    parameters.SetInstallerKeys(classesInstallerProducts);
                    parameters.SetUserInstallerKeys(msiSubKeys);

                    softwareResult = HandleKeyAndCreateSoftwareRegistryScan(parameters, uniqueFoundSoftwareList,
                        ref isAWindowsInstallerApp);
                }
                else
                {
                    Logger.LogSection(LogSection.Software, LogLevel.Debug,  asset, "No product name for " + softKey + ", software will not be saved to the database");
                }

                if (softwareResult is not null)
                {
                    foundSoftware.Add(softwareResult);
                }

                mboEnumValues?.Dispose();
            }
        }
        catch (Exception exception)
        {
            Logger.LogSection(LogSection.Software, LogLevel.Error,  asset, $"Exception during GetSoftwareKey (with parameters hive={hive}, keyToScan={keyToScan}, currentUser={currentUser}): {exception.Message}");
            return foundSoftware;
        }
        
        return foundSoftware;
    }

    private static Software? HandleKeyAndCreateSoftwareRegistryScan(SoftwareKeyContext parameters,
        Hashtable uniqueFoundSoftwareList,
        ref bool isAWindowsInstallerApp)
    {
        var msiKey = string.Empty;
        string? productName = string.Empty;
        var isPartOfMsiInstallerProducts = false;
        var asset = parameters.GetAsset();
        var isSystemComponent = IsSystemComponent(asset, parameters.GetValues(), parameters.GetKeyName());

        CheckMsiInstallerProducts(parameters, ref isSystemComponent, ref isPartOfMsiInstallerProducts, ref msiKey);

        if (isSystemComponent)
        {
            Logger.LogSection(LogSection.Software, LogLevel.Debug,  asset, parameters.GetKeyName() + " Is a SystemComponent, software will not be saved to the database");
            return null;
        }

        try
        {
            asset.WmiInfo.MboParamsString["sValueName"] = "Displayname";
            using (ManagementBaseObject? mboResult = asset.WmiInfo.Objregistry.InvokeMethod("GetStringValue",
                       asset.WmiInfo.MboParamsString, OptionsTimeout))
            {
                if (mboResult is not null)
                {
                    productName = mboResult["sValue"].ToString()?.Trim();
                }
            }
        }
        catch (Exception exception)
        {
            Logger.DBG(exception, "Error getting mboresult during get softwarekey");
        }

        if (string.IsNullOrEmpty(productName))
        {
            Logger.LogSection(LogSection.Software, LogLevel.Debug,  asset, "No displayname for " + parameters.GetKeyName() + ", software will not be saved to the database");
            return null;
        }

        var foundSoftware = new Software
        {
            AssetId = asset.AssetIdNumeric,
            MSI = isPartOfMsiInstallerProducts,
            MsStore = false,
            CurrentUser = IsValueInArray(msiKey, parameters.GetUserInstallerKeys()) || parameters.IsCurrentUser(),
            InstallDate = GetInstallDateFromRegistryValue(asset, parameters.GetValues()!),
            SoftwareVersion =
                GetProductVersionFromRegistryValue(asset,
                    parameters.GetValues()!, parameters.GetKeyName()).Trim().Left(100),
        };

        var publisher = GetPublisherFromRegistryValue(asset, parameters.GetValues()!);

        if (!isAWindowsInstallerApp)
        {
            isAWindowsInstallerApp = Regex.IsMatch(productName!.Trim(), "windows internet explorer[ 0-9\\.\\-]*",
                RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(100));
        }

        productName = productName!.CleanSoftwareName(foundSoftware.SoftwareVersion, new Action<string>(logInfo =>
            Logger.LogSection(LogSection.Software, LogLevel.Debug,  asset, logInfo)));

        // Need unique list, so we dont process 64bit and 32bit duplicates for example
        string uniqueString = (StringHelpers.RemoveInvisibleChars(productName) +
                                   "\t" + StringHelpers.RemoveInvisibleChars(publisher) + "\t" +
                                   StringHelpers.RemoveInvisibleChars(foundSoftware.SoftwareVersion ?? string.Empty) + "\t")
            .ToLowerInvariant();

        if (uniqueFoundSoftwareList.ContainsKey(uniqueString))
        {
            Logger.LogSection(LogSection.Software, LogLevel.Debug,  asset, $"Already found {parameters.GetKeyName()}, skipping");
            return null;
        }

        Logger.LogSection(LogSection.Software, LogLevel.Debug,  asset, $"Adding software ({uniqueString}) to the unique list of found software");
        uniqueFoundSoftwareList.Add(uniqueString, string.Empty);
        foundSoftware.SoftwareUni = new SoftwareUni
        {
            SoftwarePublisher =
                StringHelpers.RemoveInvisibleChars(publisher.Replace("\t", string.Empty).Trim().Left(256)),
            SoftwareName = StringHelpers.RemoveInvisibleChars(productName.Replace("\t", string.Empty).Trim()),
            OSType = Convert.ToInt32(OsType.Windows)
        };

        return foundSoftware;
    }

    private static void CheckMsiInstallerProducts(SoftwareKeyContext parameters, ref bool isSystemComponent,
        ref bool isWindowsInstaller, ref string msiKey)
    {
        if (isSystemComponent)
        {
            return;
        }

        isWindowsInstaller = CheckIsWindowsInstaller(parameters.GetAsset(), parameters.GetValues()!);
        if (!isWindowsInstaller)
        {
            return;
        }

        msiKey = ReverseGuidString(parameters.GetKeyName());
        if (string.IsNullOrEmpty(msiKey)
            || IsValueInArray(msiKey, parameters.GetInstallerKeys())
            || IsValueInArray(msiKey, parameters.GetUserInstallerKeys()))
        {
            return;
        }

        isSystemComponent = true;
        Logger.LogSection(LogSection.Software, LogLevel.Debug,  parameters.GetAsset(), parameters.GetKeyName() + " Windowsinstaller with msikey " + msiKey);
    }

    private static string[]? GetClassesInstallerProducts(RegHive regHive, IScanningAsset asset)
    {
        string[]? classesInstallerProducts = null;

        asset.WmiInfo.MboParamsEnumKey["hDefKey"] = regHive;
        asset.WmiInfo.MboParamsEnumKey["sSubKeyName"] = "Software\\Classes\\Installer\\Products";

        try
        {
            using (ManagementBaseObject mboKeys = asset.WmiInfo.Objregistry.InvokeMethod("EnumKey",
                       asset.WmiInfo.MboParamsEnumKey, OptionsTimeout))
            {
                if (mboKeys is not null)
                {
                    classesInstallerProducts = (string[])mboKeys.Properties["sNames"].Value;
                }
            }
        }
        catch (Exception exception)
        {
            Logger.LogSection(LogSection.Software, LogLevel.Debug, asset, exception, "Error getting Software\\Classes\\Installer\\Products");
        }

        return classesInstallerProducts;
    }

    private static string[]? GetMsiSubKeys(IScanningAsset asset)
    {
        string[]? msiSubKeys = null;

        if (!string.IsNullOrEmpty(asset.LoggedOnUserSID))
        {
            asset.WmiInfo.MboParamsEnumKey["hDefKey"] = RegHive.HKEY_USERS;
            asset.WmiInfo.MboParamsEnumKey["sSubKeyName"] = asset.LoggedOnUserSID + "\\Software\\Microsoft\\Installer\\Products";

            try
            {
                using (ManagementBaseObject mboKeys = asset.WmiInfo.Objregistry.InvokeMethod("EnumKey",
                           asset.WmiInfo.MboParamsEnumKey, OptionsTimeout))
                {
                    msiSubKeys = (string[]?)mboKeys?.Properties["sNames"].Value;
                }
            }
            catch (Exception exception)
            {
                Logger.LogSection(LogSection.Software, LogLevel.Debug, asset, exception, "Error getting " + asset.LoggedOnUserSID + "\\Software\\Microsoft\\Installer\\Products");
            }
        }
        else
        {
            Logger.LogSection(LogSection.Software, LogLevel.Debug, asset, "LoggedonUserSID is null");
        }

        return msiSubKeys;
    }

    private static string[]? GetSoftwareKeys(RegHive regHive, string keyToScan, IScanningAsset asset)
    {
        string[]? softKeys = null;

        asset.WmiInfo.MboParamsEnumKey["hDefKey"] = regHive;
        asset.WmiInfo.MboParamsString["hDefKey"] = regHive;
        asset.WmiInfo.MboParamsDword["hDefKey"] = regHive;
        asset.WmiInfo.MboParamsEnumValues["hDefKey"] = regHive;
        asset.WmiInfo.MboParamsEnumKey["sSubKeyName"] = keyToScan;

        using (ManagementBaseObject mboKeys = asset.WmiInfo.Objregistry.InvokeMethod("EnumKey",
                   asset.WmiInfo.MboParamsEnumKey, OptionsTimeout))
        {
            if (mboKeys is not null)
            {
                softKeys = (string[])mboKeys.Properties["sNames"].Value;
            }
        }

        return softKeys;
    }

    private static bool CheckIsWindowsInstaller(IScanningAsset asset, ManagementBaseObject mboEnum)
    {
        var returnValue = false;
        try
        {
            if (!string.IsNullOrEmpty(GetRegValueDataType("WindowsInstaller", mboEnum)))
            {
                asset.WmiInfo.MboParamsDword["sValueName"] = "WindowsInstaller";
                using (ManagementBaseObject mboResult = asset.WmiInfo.Objregistry.InvokeMethod(
                           "GetDWORDValue",
                           asset.WmiInfo.MboParamsDword, OptionsTimeout))
                {
                    returnValue = mboResult["uValue"].ToString() == "1";
                }
            }
        }
        catch (Exception)
        {
            returnValue = false;
        }

        return returnValue;
    }

    private static bool IsSystemComponent(IScanningAsset asset, ManagementBaseObject? mboEnumValues, string softKey)
    {
        var result = false;
        try
        {
            if (GetRegValueDataType("SystemComponent", mboEnumValues) != string.Empty)
            {
                asset.WmiInfo.MboParamsDword["sValueName"] = "SystemComponent";
                using (ManagementBaseObject mboResult = asset.WmiInfo.Objregistry.InvokeMethod(
                           "GetDWORDValue",
                           asset.WmiInfo.MboParamsDword, OptionsTimeout))
                {
                    if (mboResult["uValue"] is not null && mboResult["uValue"].ToString() == "1")
                    {
                        result = true;
                    }
                }
            }
        }
        catch
        {
            result = false;
        }

        // Skip some IIS etc
        if (!result)
        {
            try
            {
                if (GetRegValueDataType("ReleaseType", mboEnumValues) != string.Empty)
                {
                    asset.WmiInfo.MboParamsString["sValueName"] = "ReleaseType";
                    using (ManagementBaseObject mboResult = asset.WmiInfo.Objregistry.InvokeMethod(
                               "GetStringValue",
                               asset.WmiInfo.MboParamsString, OptionsTimeout))
                    {
                        if (mboResult["sValue"].ToString() != string.Empty)
                        {
                            result = true;
                            Logger.LogSection(LogSection.Software, LogLevel.Debug,  asset,
                                string.Format("{0} ReleaseType={1}", softKey, mboResult["sValue"]));
                        }
                    }
                }
            }
            catch (Exception)
            {
                result = false;
            }
        }

        // Skip updates, hotfixes etc
        if (!result)
        {
            try
            {
                if (GetRegValueDataType("ParentKeyName", mboEnumValues) != string.Empty)
                {
                    result = true;
                    Logger.LogSection(LogSection.Software, LogLevel.Debug,  asset,
                        softKey + " ParentKeyName=" +
                        GetRegValueDataType("ParentKeyName", mboEnumValues));
                }
            }
            catch (Exception)
            {
                result = false;
            }
        }

        return result;
    }

    private static string GetProductVersionFromRegistryValue(IScanningAsset asset,
        ManagementBaseObject mboEnumValues, string productName)
    {
        Logger.LogSection(LogSection.Software, LogLevel.Debug,  asset, $"Looking up the version for product: {productName}.");

        string version;

        try
        {
            if (GetRegValueDataType("DisplayVersion", mboEnumValues) != string.Empty)
            {
                asset.WmiInfo.MboParamsString["sValueName"] = "DisplayVersion";
                version = asset.WmiInfo.Objregistry.InvokeMethod("GetStringValue",
                        asset.WmiInfo.MboParamsString, OptionsTimeout)["sValue"].ToString()
                    ?.Trim()
                    .Left(100)!;
            }
            else
            {
                version = string.Empty;
            }
        }
        catch
        {
            version = string.Empty;
        }

        if (version == string.Empty)
        {
            var versionDataRowType = GetRegValueDataType("VersionMajor", mboEnumValues);

            if (versionDataRowType != string.Empty)
            {
                try
                {
                    switch (int.Parse(versionDataRowType))
                    {
                        case 1: // REG_SZ
                            asset.WmiInfo.MboParamsString["sValueName"] = "VersionMajor";
                            version = asset.WmiInfo.Objregistry.InvokeMethod("GetStringValue",
                                asset.WmiInfo.MboParamsString, OptionsTimeout)["sValue"].ToString()!;
                            break;
                        case 4: // REG_DWORD
                            asset.WmiInfo.MboParamsDword["sValueName"] = "VersionMajor";
                            version = asset.WmiInfo.Objregistry.InvokeMethod("GetDwordValue",
                                asset.WmiInfo.MboParamsDword, OptionsTimeout)["uValue"].ToString()!;
                            break;
                    }
                }
                catch
                {
                    version = string.Empty;
                }
            }
            else
            {
                Logger.LogSection(LogSection.Software, LogLevel.Debug,  asset,
                    $"Cannot detect the major version for product: {productName}. The data type of the registry values cannot be found.");
            }

            if (version != string.Empty)
            {
                string minorVersion;

                try
                {
                    minorVersion = string.Empty;
                    var type = GetRegValueDataType("VersionMinor", mboEnumValues);
                    if (type != string.Empty)
                    {
                        switch (int.Parse(type))
                        {
                            case 1: // REG_SZ
                                asset.WmiInfo.MboParamsString["sValueName"] = "VersionMinor";
                                minorVersion = asset.WmiInfo.Objregistry.InvokeMethod("GetStringValue",
                                    asset.WmiInfo.MboParamsString, OptionsTimeout)["sValue"].ToString()!;
                                break;
                            case 4: // REG_DWORD
                                asset.WmiInfo.MboParamsDword["sValueName"] = "VersionMinor";
                                minorVersion = asset.WmiInfo.Objregistry.InvokeMethod("GetDwordValue",
                                    asset.WmiInfo.MboParamsDword, OptionsTimeout)["uValue"].ToString()!;
                                break;
                        }
                    }
                    else
                    {
                        Logger.LogSection(LogSection.Software, LogLevel.Debug,  asset,
                            $"Cannot detect the minor version for product: {productName}. The data type of the registry values cannot be found.");
                    }
                }
                catch
                {
                    minorVersion = string.Empty;
                }

                if (minorVersion != string.Empty)
                {
                    version = version + "." + minorVersion;
                }
            }
        }

        return version;
    }

    private static string GetPublisherFromRegistryValue(IScanningAsset asset, ManagementBaseObject mboEnumValues)
    {
        try
        {
            if (GetRegValueDataType("Publisher", mboEnumValues) != string.Empty)
            {
                asset.WmiInfo.MboParamsString["sValueName"] = "Publisher";
                var publisher = asset.WmiInfo.Objregistry.InvokeMethod("GetStringValue",
                    asset.WmiInfo.MboParamsString, OptionsTimeout)["sValue"].ToString();
                return publisher?.Trim().Left(256)!;
            }

            return string.Empty;
        }
        catch
        {
            return string.Empty;
        }
    }

    private static DateTime? GetInstallDateFromRegistryValue(IScanningAsset asset, ManagementBaseObject mboEnumValues)
    {
        DateTime? installDate;

        try
        {
            if (GetRegValueDataType("InstallDate", mboEnumValues) != string.Empty)
            {
                asset.WmiInfo.MboParamsString["sValueName"] = "InstallDate";
                ManagementBaseObject? mboResult = asset.WmiInfo.Objregistry.InvokeMethod("GetStringValue",
                    asset.WmiInfo.MboParamsString, OptionsTimeout);

                try
                {
                    string s = mboResult["sValue"].ToString()!.Trim();
                    
                    if (s.Length == 8)
                    {
                        installDate = new DateTime(
                            int.Parse(MyStrings.Mid(mboResult["sValue"].ToString()!, 0, 4)),
                            int.Parse(MyStrings.Mid(mboResult["sValue"].ToString()!, 4, 2)),
                            int.Parse(MyStrings.Mid(mboResult["sValue"].ToString()!, 6, 2)));
                    }
                    else if (s.Length > 0)
                    {
                        if (DateTime.TryParse(s, out var date))
                        {
                            installDate = date;
                        }
                        else if (DateTime.TryParse(s, CultureInfo.CreateSpecificCulture("en-us"),
                                   DateTimeStyles.None,
                                   out date))
                        {
                            installDate = date;
                        }
                        else if (DateTime.TryParse(s, CultureInfo.CreateSpecificCulture("nl-BE"),
                                   DateTimeStyles.None,
                                   out date))
                        {
                            installDate = date;
                        }
                        else
                        {
                            installDate = null;
                        }
                    }
                    else
                    {
                        installDate = null;
                    }

                    if (installDate.HasValue && !SqlUtils.IsValidSqlDate(installDate.Value))
                    {
                        installDate = null;
                    }
                }
                catch
                {
                    installDate = null;
                }
            }
            else
            {
                installDate = null;
            }
        }
        catch (Exception ex)
        {
            installDate = null;
            Logger.DBG(asset, ex);
        }

        return installDate;
    }

    private static bool IsValueInArray(string value, string[]? values)
    {
        if (values == null)
        {
            return false;
        }

        return values.Any(item => item.Equals(value, StringComparison.CurrentCultureIgnoreCase));
    }

    private static string ReverseChars(string input)
    {
        var carray = input.ToCharArray();

        Array.Reverse(carray);
        return new string(carray);
    }
    
    private static string ReverseGuidString(string input)
    {
        var stringBuilder = new StringBuilder();

        try
        {
            var substrings = input.Replace("{", string.Empty).
                Replace("}", string.Empty).
                Split('-');

            for (var j = 0; j <= 2; j++)
            {
                stringBuilder.Append(ReverseChars(substrings[j]));
            }

            for (var j = 3; j <= 4; j++)
            {
                for (var i = 0; i <= substrings[j].Length - 1; i++, i++)
                {
                    stringBuilder.Append(substrings[j][i + 1]);
                    stringBuilder.Append(substrings[j][i]);
                }
            }

            var result = stringBuilder.ToString();
            return result;
        }
        catch
        {
            return string.Empty;
        }
    }

    private static string DecodeBinaryString(string value)
    {
        string result;

        try
        {
            if (value != string.Empty && MyStrings.IsNumeric(value) && value.Length == 24)
            {
                var digits = new string[value.Length];

                for (var i = 0; i <= value.Length - 1; i++)
                {
                    digits[i] = Convert.ToString(value[i]);
                }

                for (var i = 0; i <= value.Length - 1; i++)
                {
                    digits[i] = Convert.ToString(AdobeSerialDecodeTable[i][int.Parse(digits[i])]);
                }

                result = string.Empty;

                for (var i = 0; i <= digits.Length - 1; i++)
                {
                    result += digits[i];
                }

                result = ShortenedPidKeyConverter(result);
            }
            else
            {
                result = "Cannot decrypt";
            }
        }
        catch
        {
            result = "Cannot decrypt";
        }

        return result;
    }

    private static string ShortenedPidKeyConverter(string sString)
    {
        if (sString.Length != 24)
        {
            return sString;
        }

        sString = sString.Insert(4, "-");
        sString = sString.Insert(9, "-");
        sString = sString.Insert(14, "-");
        sString = sString.Insert(19, "-");
        sString = sString.Insert(24, "-");

        return sString;
    }

    private static string DecodeByteKeyAsStringKey(byte[]? pProductKeyRaw, int nOffset)
    {
        if (pProductKeyRaw is null)
        {
            return string.Empty;
        }

        byte[] tmp = new byte[15];
        var sProductKey = string.Empty;
        
        for (var index = 0; index < tmp.Length; index++)
        {
            tmp[index] = pProductKeyRaw[index + nOffset];
        }

        int iIsWin8;
        int iBase;
        int iCur;
        int iX;

        // Check if it's Windows 8
        var winVersion = tmp[tmp.Length - 1] / 8 & 1;

        tmp[tmp.Length - 1] = (byte)(tmp[tmp.Length - 1] & 0xf7);

        for (iX = 24; iX >= 0; iX--)
        {
            // Do the Math
            iBase = 0;

            for (iCur = tmp.Length - 1; iCur >= 0; iCur--)
            {
                iBase = (iBase * 256) ^ tmp[iCur];
                tmp[iCur] = (byte)(iBase / 24);
                iBase %= 24;
            }

            // Get char based on result, and fill the other way around
            sProductKey = "BCDFGHJKMPQRTVWXY2346789"[iBase] + sProductKey;
        }

        // In case it's a Win8 Key
        if (winVersion != 0)
        {
            // Move the "N" part
            iIsWin8 = "BCDFGHJKMPQRTVWXY2346789".IndexOf(sProductKey[0]);
            sProductKey = sProductKey.Substring(1, iIsWin8) + 'N' + sProductKey.Remove(0, iIsWin8 + 1);
        }

        if (sProductKey == "BBBBBBBBBBBBBBBBBBBBBBBBB")
        {
            return "Unrecoverable MAK key";
        }
            
        sProductKey = sProductKey.Substring(0, 5) + "-" + sProductKey.Substring(5, 5) + "-" + sProductKey.Substring(10, 5) +
                      "-" + sProductKey.Substring(15, 5) + "-" + sProductKey.Substring(20, 5);
        return sProductKey;
    }

    private sealed class SoftwareKeyContext
    {
        private string _keyName = string.Empty;
        private string[]? _installerKeys;
        private string[]? _userInstallerKeys;
        private bool _currentUser;
        private ManagementBaseObject? _values;
        private IScanningAsset _asset = null!;

        public string GetKeyName()
        {
            return _keyName;
        }

        public void SetKeyName(string keyName)
        {
            _keyName = keyName;
        }

        public string[]? GetInstallerKeys()
        {
            return _installerKeys;
        }

        public void SetInstallerKeys(string[]? installerKeys)
        {
            _installerKeys = installerKeys;
        }

        public string[]? GetUserInstallerKeys()
        {
            return _userInstallerKeys;
        }

        public void SetUserInstallerKeys(string[]? userInstallerKeys)
        {
            _userInstallerKeys = userInstallerKeys;
        }

        public bool IsCurrentUser()
        {
            return _currentUser;
        }

        public void SetCurrentUser(bool currentUser)
        {
            _currentUser = currentUser;
        }

        public ManagementBaseObject? GetValues()
        {
            return _values;
        }

        public void SetValues(ManagementBaseObject? values)
        {
            _values = values;
        }

        public IScanningAsset GetAsset()
        {
            return _asset;
        }

        public void SetAsset(IScanningAsset asset)
        {
            _asset = asset;
        }
    }
}
