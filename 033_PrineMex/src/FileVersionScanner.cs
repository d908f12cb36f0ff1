/*
 * Collects version, maker, size and timestamp details for a configured list of files on a scanned
 * Windows asset and stores them per asset. LSFiles loads the asset's stored rows and builds a
 * fresh table, one row per configured file. Each path goes through ExpandFilePath and is looked up
 * in WMI's CIM_Datafile class over the asset's connection scope. Both tables are then passed to
 * the dataset comparer, and the stored table is saved. The last-scan time is recorded even when no
 * files are configured, and a failure anywhere in that sequence goes to the scanning core's
 * connection-error handler.
 */
using Ralvorix.Scanning.Extensions;
using PrineMex.BL;
using PrineMex.BL.DatabaseCache;
using PrineMex.Domain.Scanning;
using PrineMex.Logging;
using PrineMex.Utilities;
using PrineMex.Utilities.Data;
using PrineMex.Utilities.Strings;
using PrineMex.Utilities.Wmi;
using PrineMex.Interfaces;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Management;

internal sealed class FileVersionScanner : IAssetRecordWriter
{
    private readonly IScanConfig _scanConfig;
    private readonly IDB _db;
    private readonly IScanningBase _scanningCore;
    private readonly IDateTimeService _dateTimeService;

    /// <summary>
    /// Each null argument throws ArgumentNullException, so the methods below use the fields without
    /// further checks.
    /// </summary>
    public FileVersionScanner(IScanConfig scanConfig,
        IDB db,
         IScanningBase scanningCore, IDateTimeService dateTimeService)
    {
        _scanConfig = scanConfig ?? throw new ArgumentNullException(nameof(scanConfig));
        _db = db ?? throw new ArgumentNullException(nameof(db));
        _scanningCore = scanningCore ?? throw new ArgumentNullException(nameof(scanningCore));
        _dateTimeService = dateTimeService ?? throw new ArgumentNullException(nameof(dateTimeService));
    }

    public void LSFiles(ScanningAsset scanningAsset, string ralvorixCompanyToken,
        IDbConnection con)
    {
        ManagementObject fileObject = null;
        var dts = new DataTable();
        var dtd = new DataTable();
        DbDataAdapter das = _db.NewDbDataAdapter();

        try
        {
            // Taken before any querying, so the recorded last-scan time marks the start of this
            // scan rather than its end.
            DateTime newLastScan = _dateTimeService.GetDatabaseDateTime();

            if (scanningAsset.OkToScan(ralvorixCompanyToken))
            {
                try
                {
                    // When the configured list is empty, no query or table update runs, but
                    // UpdateLastScan below still does.
                    var items = new List<TsysFilesCachedRow>(_scanConfig.TsysFiles.GetData());
                    if (items.Any())
                    {
                        das.SelectCommand = _db.NewDbCommand("SELECT * FROM tblFileVersions WHERE AssetID=@AssetID", con);
                        _db.AddParameterWithValue(das.SelectCommand, "@AssetID", scanningAsset.AssetID);
                        das.Fill(dts);
                        // Clone copies only the schema, so dtd starts empty with the same columns
                        // as the stored rows.
                        dtd = dts.Clone();

                        foreach (var fileRow in items)
                            try
                            {
                                // An exception from here up to Rows.Add skips only this file: the
                                // catch below logs it and the loop continues.
                                var computerOwnedPath = ExpandFilePath(fileRow.Path, scanningAsset);

                                var dr = dtd.NewRow();
                                dr["AssetID"] = scanningAsset.AssetID;
                                dr["Filepathfull"] = computerOwnedPath;

                                // The unescaped path is already stored in the row; this copy
                                // doubles backslashes and escapes single quotes for the quoted WQL
                                // literal, e.g. C:\a'b becomes C:\\a\'b.
                                computerOwnedPath = MyStrings.Replace(computerOwnedPath, "\\", "\\\\");
                                computerOwnedPath = MyStrings.Replace(computerOwnedPath, "'", "\\'");

                                using (var searcher = new ManagementObjectSearcher("Select Version,Manufacturer,Filesize,CreationDate,LastAccessed,LastModified from CIM_Datafile Where Name = '" + computerOwnedPath + "'"))
                                {
                                    searcher.Options.ReturnImmediately = true;
                                    searcher.Options.Rewindable = false;
                                    searcher.Options.Timeout = WmiUtils.GetQueryTimeoutFromSettingsOrDefaultTo15Minutes();
                                    searcher.Scope = scanningAsset.WmiInfo.OmsWMI;
                                    // Defaults to not found, so a file with no match, or whose
                                    // enumeration fails, is still saved as a row with Found false.
                                    dr["Found"] = false;

                                    try
                                    {
                                        // If several objects match, each overwrites the row's
                                        // fields and the last one wins.
                                        foreach (var found in searcher.Get())
                                        {
                                            fileObject = (ManagementObject)found;
                                            dr["Found"] = true;
                                            dr["FileVersion"] = fileObject["Version"];
                                            dr["Companyname"] = fileObject["Manufacturer"];
                                            dr["Filesize"] = fileObject["FileSize"];
                                            dr["CreationDate"] = WmiUtils.WmiDateToDate(fileObject["CreationDate"].ToString());
                                            dr["LastAccessed"] = WmiUtils.WmiDateToDate(fileObject["LastAccessed"].ToString());
                                            dr["LastModified"] = WmiUtils.WmiDateToDate(fileObject["LastModified"].ToString());
                                            fileObject = null;
                                        }
                                    }
                                    catch
                                    {
                                        dr["Found"] = false;
                                    }
                                }

                                dtd.Rows.Add(dr);
                            }
                            catch (Exception exception)
                            {
                                Logger.DBG(exception, "Error getting file info during lsfiles");
                            }

                        // AssetID and FilePathfull are passed as the key columns, so rows are
                        // matched per asset by full path; dts is then saved through the adapter
                        // that loaded it.
                        DataSetSync.CompareDatasets(ralvorixCompanyToken, dts, dtd, "tblFileVersions",
                            scanningAsset, con, new[] { "AssetID", "FilePathfull" }, null, null);
                        DataTableSaver.UpdateTable(das, ralvorixCompanyToken, dts, con, false);
                    }

                    scanningAsset.UpdateLastScan(ralvorixCompanyToken, newLastScan, con, _db);
                }
                catch (Exception exception)
                {
                    _scanningCore.HandleConnectionError(exception, scanningAsset, ralvorixCompanyToken,
                        con);
                }
            }

            fileObject?.Dispose();
            dts.Dispose();
            dtd.Dispose();
        }
        finally
        {
            das?.Dispose();
        }
    }

    /// <summary>
    /// Spaced spellings of the Windows directory and Program Files placeholders are first
    /// normalised to compact forms, then replaced with the asset's own folders. Each replacement
    /// lower-cases the whole path first, so everything except the Windows directory text inserted
    /// last ends up lower-case. For example, %Program Files%\App\a.exe with Programfiles C:\Program
    /// Files becomes c:\program files\app\a.exe.
    /// </summary>
    public static string ExpandFilePath(string path, IScanningAsset asset)
    {
        path = MyStrings.ReplaceFirst(path, "%win dir%", "%windir%", StringComparison.InvariantCultureIgnoreCase);
        path = MyStrings.ReplaceFirst(path, "%program files%", "%programfiles%", StringComparison.InvariantCultureIgnoreCase);
        path = MyStrings.ReplaceFirst(path, "%program files(x86)%", "%programfiles(x86)%", StringComparison.InvariantCultureIgnoreCase);
        path = MyStrings.ReplaceFirst(path, "%programfiles (x86)%", "%programfiles(x86)%", StringComparison.InvariantCultureIgnoreCase);
        path = MyStrings.ReplaceFirst(path, "%program files (x86)%", "%programfiles(x86)%", StringComparison.InvariantCultureIgnoreCase);

        path = MyStrings.Replace(path.ToLower(), "%programfiles%".ToLower(), asset.Programfiles).Trim();

        // A 32-bit asset has no separate x86 folder, so the x86 placeholder maps to the ordinary
        // Program Files path.
        if (asset.Is64Bit)
            path = MyStrings.Replace(path.ToLower(), "%programfiles(x86)%".ToLower(), asset.ProgramfilesX86);
        else
            path = MyStrings.Replace(path.ToLower(), "%programfiles(x86)%".ToLower(), asset.Programfiles);

        path = MyStrings.Replace(path.ToLower(), "%windir%".ToLower(), asset.Windir);

        return path;
    }
}
