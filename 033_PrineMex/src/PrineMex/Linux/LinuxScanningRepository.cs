/*
 * Persists one Linux asset's scan result into per-category database tables. SaveLinuxInfo is the
 * entry point: for each category it calls a Save method when the scan supplied data, or deletes
 * the asset's rows when it did not. Each Save method follows the same steps. It loads the asset's
 * current rows through a data adapter, builds fresh rows in a clone of that schema, and passes
 * both tables to DataSetSync, keyed or unkeyed. DataTableSaver then writes the loaded table back
 * through the same adapter. Every Save method catches and logs its own exceptions, so a failure in
 * one category does not stop the ones after it.
 */
using PrineMex.BL;
using PrineMex.DL.Infrastructure;
using PrineMex.Domain.Linux;
using PrineMex.Domain.Linux.Enums;
using PrineMex.Domain.Scanning;
using PrineMex.Logging;
using PrineMex.Utilities;
using PrineMex.Utilities.Data;
using PrineMex.Utilities.ELinq;
using PrineMex.Utilities.Strings;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace PrineMex.Linux
{
    /// <summary>
    /// Holds only the date service; all other state lives in the asset and the connection handed to
    /// each call.
    /// </summary>
    public class LinuxScanningRepository
    {
        /// <summary>
        /// Used only where a scanned date string must be turned into a UTC value: software install
        /// dates and the BIOS release date.
        /// </summary>
        private readonly IDateTimeService dateTimeService;

        public LinuxScanningRepository(IDateTimeService dateTimeService)
        {
            // Fails fast on a null service, because SaveSoftware and SaveSmBiosItem dereference it
            // without checking.
            this.dateTimeService = dateTimeService ?? throw new System.ArgumentNullException("dateTimeService");
        }
        /// <summary>
        /// Stops at once when the asset has no Linux scan result, so no table is touched. Each
        /// non-null category list, even an empty one, goes to its Save method. A null list instead
        /// goes to ClearTable, which removes every stored row for the asset. The SMBIOS tables have
        /// no clearing branch: when SmBiosInfo is null they keep whatever rows they already hold.
        /// </summary>
        public void SaveLinuxInfo(ScanningAsset myLinux, IDbConnection sqlcon, IScanConfig scanConfig)
        {
            if (myLinux.DeprecatedLinuxScanResult == null)
            {
                return;
            }
            try
            {
                // Convert.ToInt32 throws when AssetID cannot be converted; the outer catch then
                // logs it and no category is saved. The SMBIOS savers below take asset.AssetID
                // directly instead of this number.
                var num = Convert.ToInt32(myLinux.AssetID);
                if (myLinux.DeprecatedLinuxScanResult.GraphicsCards != null)
                {
                    SaveGraphicsCards(myLinux, num, sqlcon);
                }
                else
                {
                    ClearTable("tblLinuxGraphicsCards", num, sqlcon);
                }
                if (myLinux.DeprecatedLinuxScanResult.PciCards != null)
                {
                    SavePciCards(myLinux, num, sqlcon);
                }
                else
                {
                    ClearTable("tblLinuxPciCards", num, sqlcon);
                }
                if (myLinux.DeprecatedLinuxScanResult.NetworkDetection != null)
                {
                    SaveNetworkDetection(myLinux, num, sqlcon);
                }
                else
                {
                    ClearTable("tblLinuxNetworkDetection", num, sqlcon);
                }
                if (myLinux.DeprecatedLinuxScanResult.OpticalDrives != null)
                {
                    SaveOpticalDrives(myLinux, num, sqlcon);
                }
                else
                {
                    ClearTable("tblLinuxOpticalDrives", num, sqlcon);
                }
                if (myLinux.DeprecatedLinuxScanResult.SoundCards != null)
                {
                    SaveSoundCards(myLinux, num, sqlcon);
                }
                else
                {
                    ClearTable("tblLinuxSoundCards", num, sqlcon);
                }
                if (myLinux.DeprecatedLinuxScanResult.Volumes != null)
                {
                    SaveVolumes(myLinux, num, sqlcon);
                }
                else
                {
                    ClearTable("tblLinuxVolumes", num, sqlcon);
                }
                if (myLinux.DeprecatedLinuxScanResult.Software != null)
                {
                    SaveSoftware(myLinux, num, sqlcon);
                }
                else
                {
                    ClearTable("tblLinuxSoftware", num, sqlcon);
                }
                if (myLinux.DeprecatedLinuxScanResult.HardDisks != null)
                {
                    SaveHardDisks(myLinux, num, sqlcon);
                }
                else
                {
                    ClearTable("tblLinuxHardDisks", num, sqlcon);
                }
                if (myLinux.DeprecatedLinuxScanResult.System != null)
                {
                    SaveSystem(myLinux, num, sqlcon);
                }
                else
                {
                    ClearTable("tblLinuxSystem", num, sqlcon);
                }
                // Tables with key columns are matched on those columns. Those passed null are
                // merged by DataSetSync.MergeRows, with no key.
                if (myLinux.DeprecatedLinuxScanResult.SmBiosInfo != null)
                {
                    SaveSmBiosItems(myLinux, myLinux.DeprecatedLinuxScanResult.SmBiosInfo.MemoryModuleInfo, "tblLinuxMemoryModules", sqlcon, ["AssetID", "Socket"]);
                    SaveSmBiosItems(myLinux, myLinux.DeprecatedLinuxScanResult.SmBiosInfo.MemoryDeviceInfo, "tblLinuxMemoryDevices", sqlcon, ["AssetID", "Locator"]);
                    // Processors, the base board, the BIOS, the memory controller and the
                    // enclosure are merged without key columns.
                    SaveSmBiosItems(myLinux, myLinux.DeprecatedLinuxScanResult.SmBiosInfo.ProcessorInfo, "tblLinuxProcessors", sqlcon, null);
                    SaveSmBiosItem(myLinux, myLinux.DeprecatedLinuxScanResult.SmBiosInfo.BaseBoardInfo, "tblLinuxBaseBoard", sqlcon, null);
                    SaveSmBiosItem(myLinux, myLinux.DeprecatedLinuxScanResult.SmBiosInfo.BiosBiosInfo, "tblLinuxBios", sqlcon, null);
                    SaveSmBiosItem(myLinux, myLinux.DeprecatedLinuxScanResult.SmBiosInfo.MemoryControllerInfo, "tblLinuxMemoryController", sqlcon, null);
                    SaveSmBiosItem(myLinux, myLinux.DeprecatedLinuxScanResult.SmBiosInfo.Enclosure, "tblLinuxEnclosure", sqlcon, null);
                }
            }
            catch (Exception ex)
            {
                // Catches what the per-category methods do not, chiefly a failed AssetID
                // conversion, and logs it against the asset.
                Logger.Info(myLinux, ex, null);
            }
        }
        /// <summary>
        /// Writes the single tblLinuxSystem row for the asset, with basic system fields and
        /// optional SMBIOS system and boot-status fields. It then updates memory, processor count
        /// and processor name on tblassets for the same asset. That update runs only after the
        /// table save succeeds, because any exception jumps to the catch and skips it.
        /// </summary>
        private static void SaveSystem(ScanningAsset asset, int assetId, IDbConnection connection)
        {
            DataRow dataRow;
            string text;
            DataTable dataTable;
            long num;
            var dbDataAdapter = DB.Instance.NewDbDataAdapter();
            dataTable = new DataTable();
            var dataTable2 = new DataTable();
            try
            {
                dbDataAdapter.SelectCommand = DB.Instance.NewDbCommand("select * from tblLinuxSystem where AssetID = @id", connection, Array.Empty<DbParameter>());
                dbDataAdapter.SelectCommand.Parameters.Add(DB.Instance.NewDBParameter("@id", assetId));
                dbDataAdapter.Fill(dataTable);
                // New rows never set lastchanged. Clone copies the column's null rule, so relaxing
                // it here, before cloning, lets Rows.Add accept those rows.
                dataTable.Columns["lastchanged"].AllowDBNull = true;
                dataTable2 = dataTable.Clone();
                dataRow = dataTable2.NewRow();
                dataRow["AssetID"] = assetId;
                // Each text field is cut to its first 150 characters before it is stored.
                dataRow["NetworkNodeHostname"] = MyStrings.Left(asset.DeprecatedLinuxScanResult.System.NetworkNodeHostname, 150);
                dataRow["KernelName"] = MyStrings.Left(asset.DeprecatedLinuxScanResult.System.KernelName, 150);
                dataRow["KernelRelease"] = MyStrings.Left(asset.DeprecatedLinuxScanResult.System.KernelRelease, 150);
                dataRow["KernelVersion"] = MyStrings.Left(asset.DeprecatedLinuxScanResult.System.KernelVersion, 150);
                dataRow["MachineHardwareName"] = MyStrings.Left(asset.DeprecatedLinuxScanResult.System.MachineHardwareName, 150);
                dataRow["ProcessorType"] = MyStrings.Left(asset.DeprecatedLinuxScanResult.System.ProcessorType, 150);
                dataRow["HardwarePlatform"] = MyStrings.Left(asset.DeprecatedLinuxScanResult.System.HardwarePlatform, 150);
                dataRow["OperatingSystem"] = MyStrings.Left(asset.DeprecatedLinuxScanResult.System.OperatingSystem, 150);
                dataRow["OSRelease"] = MyStrings.Left(asset.DeprecatedLinuxScanResult.System.OsRelease, 150);
                dataRow["Serial"] = MyStrings.Left(asset.DeprecatedLinuxScanResult.System.Serial, 150);
                dataRow["Manufacturer"] = MyStrings.Left(asset.DeprecatedLinuxScanResult.System.Manufacturer, 150);
                // FillRow writes SMBIOS fields by their own names over the row. A key that matches
                // a column set above replaces that value, and a key with no matching column throws
                // into the catch below.
                if (asset.DeprecatedLinuxScanResult.SmBiosInfo != null)
                {
                    if (asset.DeprecatedLinuxScanResult.SmBiosInfo.SystemInfo != null)
                    {
                        FillRow(dataRow, asset.DeprecatedLinuxScanResult.SmBiosInfo.SystemInfo);
                    }
                    if (asset.DeprecatedLinuxScanResult.SmBiosInfo.BootStatus != null)
                    {
                        FillRow(dataRow, asset.DeprecatedLinuxScanResult.SmBiosInfo.BootStatus);
                    }
                }
                dataTable2.Rows.Add(dataRow);
                // Compared on AssetID plus UUID. DataSetSync applies its result to dataTable,
                // which is the table the adapter saves next.
                DataSetSync.CompareDatasets("LINUX", dataTable, dataTable2, "tblLinuxSystem", asset, connection, ["AssetID", "UUID"], null, null);
                DataTableSaver.UpdateTable(dbDataAdapter, "LINUXSYSTEM", dataTable, connection, false);
                // TotalMemory is read as a number with an optional unit after the first space, and
                // the value passed to @memory ends up in megabytes. A blank string gives 0.
                text = asset.DeprecatedLinuxScanResult.System.TotalMemory;
                if (string.IsNullOrWhiteSpace(text))
                {
                    num = 0L;
                }
                else
                {
                    text = text.Trim();
                    // Trim has already removed leading spaces, so a found space is always past
                    // index 0 and splits the number from the unit.
                    var num2 = text.IndexOf(' ');
                    var text2 = "";
                    if (num2 > 0)
                    {
                        text2 = text.Substring(num2).ToLowerInvariant().Trim();
                        text = text.Remove(num2);
                    }
                    // A number Convert.ToInt64 cannot parse, such as "1.5", throws. The catch then
                    // logs it and tblassets is left unchanged.
                    num = Convert.ToInt64(text);
                    // "mb" or "megabytes" is kept as is, and "gb" is multiplied by 1024. Any other
                    // unit, or none, is divided by 1024: "4 GB" gives 4096, "2048 kB" gives 2, and
                    // a bare "512" gives 0.
                    if (text2 != "mb" && text2 != "megabytes")
                    {
                        if (text2 == "gb")
                        {
                            num *= 1024L;
                        }
                        else
                        {
                            num /= 1024L;
                        }
                    }
                }
                // When SMBIOS lists processors, the count is the entries that are not
                // "Unpopulated" and have both an ID and a Manufacturer. When it lists none, the
                // scan's CpuCount is used.
                var processorInfo = asset.DeprecatedLinuxScanResult.SmBiosInfo?.ProcessorInfo;
                int num3 = processorInfo != null && CollectionChecks.HasItems(processorInfo) ? processorInfo.Where(delegate(SMBiosItem item)
                {
                    SMBiosField sMBiosField = item["Status"];
                    SMBiosField sMBiosField2 = item["ID"];
                    SMBiosField sMBiosField3 = item["Manufacturer"];
                    return sMBiosField.Value != "Unpopulated" && !string.IsNullOrEmpty(sMBiosField2.Value) && !string.IsNullOrEmpty(sMBiosField3.Value);
                }).Count() : asset.DeprecatedLinuxScanResult.System.CpuCount;
                // A processor count of 0 is written as NULL, and a blank CPU name as NULL. A
                // longer name is cut to 255 characters, and memory is passed as a double.
                DB.Instance.ExecuteNonQuery(connection, "update tblassets set memory = @memory, NrProcessors = @NrProcessors, Processor = @Processor where assetid = @assetid", DB.Instance.NewDBParameter("@memory", (double)num), DB.Instance.NewDBParameter("@NrProcessors", (num3 != 0) ? new int?(num3) : default(int?)), DB.Instance.NewDBParameter("@Processor", string.IsNullOrWhiteSpace(asset.DeprecatedLinuxScanResult.System.CpuName) ? null : MyStrings.Left(asset.DeprecatedLinuxScanResult.System.CpuName, 255)), DB.Instance.NewDBParameter("@assetid", asset.AssetIdNumeric));
            }
            catch (Exception ex)
            {
                Logger.Info(asset, ex, "Linux save SystemInfo");
            }
            // Disposal follows the catch, which swallows every exception, so these lines run after
            // both success and failure.
            dataTable.Dispose();
            dataTable2.Dispose();
            dbDataAdapter.Dispose();
        }
        /// <summary>
        /// Copies each non-blank SMBIOS field into the column named by its key, cut to that field's
        /// MaxLength. Blank fields are skipped, so the column keeps the value it already had; in a
        /// new row that is DBNull. A key with no matching column makes the DataRow indexer throw,
        /// and the calling method's catch handles it.
        /// </summary>
        private static void FillRow(DataRow row, Dictionary<string, SMBiosField> fields)
        {
            foreach (var key in fields.Keys)
            {
                var sMBiosField = fields[key];
                if (!string.IsNullOrWhiteSpace(sMBiosField.Value))
                {
                    row[key] = MyStrings.Left(sMBiosField.Value, sMBiosField.MaxLength);
                }
            }
        }
        /// <summary>
        /// Saves a list of SMBIOS entries, one row each, into the given table. With key columns the
        /// rows are matched by DataSetSync.CompareDatasets; without them, by MergeRows. A null list
        /// still runs the sync step, with an empty set of new rows.
        /// </summary>
        private static void SaveSmBiosItems(ScanningAsset asset, IEnumerable<SMBiosItem> items, string tableName, IDbConnection connection, string[] keyColumns)
        {
            try
            {
                using (var dbDataAdapter = DB.Instance.NewDbDataAdapter())
                {
                    var dataTable = new DataTable();
                    try
                    {
                        // The table name is joined into the SQL text; every caller passes a fixed
                        // literal. The asset ID stays a parameter.
                        dbDataAdapter.SelectCommand = DB.Instance.NewDbCommand("select * from " + tableName + " where AssetID = @id", connection, Array.Empty<DbParameter>());
                        dbDataAdapter.SelectCommand.Parameters.Add(DB.Instance.NewDBParameter("@id", asset.AssetID));
                        dbDataAdapter.Fill(dataTable);
                        dataTable.Columns["lastchanged"].AllowDBNull = true;
                        // The clone is disposed when this try block ends; dataTable is disposed in
                        // the finally below.
                        using var dataTable2 = dataTable.Clone();
                        if (items != null)
                        {
                            foreach (var item in items)
                            {
                                // An entry whose fields are all blank produces no row. A processor
                                // slot with nothing filled in, for example, adds nothing.
                                if (item.Values.Any((SMBiosField f) => !string.IsNullOrWhiteSpace(f.Value)))
                                {
                                    var dataRow = dataTable2.NewRow();
                                    dataRow["AssetID"] = asset.AssetID;
                                    FillRow(dataRow, item);
                                    dataTable2.Rows.Add(dataRow);
                                }
                            }
                        }
                        // IsNullOrEmpty accepts a null array, which is what the processor call
                        // passes.
                        if (!keyColumns.IsNullOrEmpty())
                        {
                            DataSetSync.CompareDatasets("LINUX", dataTable, dataTable2, tableName, asset, connection, keyColumns, null, null);
                        }
                        else
                        {
                            DataSetSync.MergeRows("LINUX", dataTable, dataTable2, tableName, asset, connection);
                        }
                        DataTableSaver.UpdateTable(dbDataAdapter, "LINUX-" + tableName, dataTable, connection, false);
                    }
                    finally
                    {
                        dataTable.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Info(asset, ex, "Linux save " + tableName);
            }
        }
        /// <summary>
        /// Does the same as SaveSmBiosItems for a single entry, giving zero or one new row. It is
        /// an instance method, unlike the others, because the BIOS branch needs the date service.
        /// </summary>
        private void SaveSmBiosItem(ScanningAsset asset, SMBiosItem item, string tableName, IDbConnection connection, string[] keyColumns)
        {
            try
            {
                using (var dbDataAdapter = DB.Instance.NewDbDataAdapter())
                {
                    var dataTable = new DataTable();
                    try
                    {
                        dbDataAdapter.SelectCommand = DB.Instance.NewDbCommand("select * from " + tableName + " where AssetID = @id", connection, Array.Empty<DbParameter>());
                        dbDataAdapter.SelectCommand.Parameters.Add(DB.Instance.NewDBParameter("@id", asset.AssetID));
                        dbDataAdapter.Fill(dataTable);
                        dataTable.Columns["lastchanged"].AllowDBNull = true;
                        using var dataTable2 = dataTable.Clone();
                        if (item != null)
                        {
                            if (item.Values.Any((SMBiosField f) => !string.IsNullOrWhiteSpace(f.Value)))
                            {
                                var dataRow = dataTable2.NewRow();
                                dataRow["AssetID"] = asset.AssetID;
                                FillRow(dataRow, item);
                                dataTable2.Rows.Add(dataRow);
                            }
                        }
                        if (!keyColumns.IsNullOrEmpty())
                        {
                            DataSetSync.CompareDatasets("LINUX", dataTable, dataTable2, tableName, asset, connection, keyColumns, null, null);
                        }
                        else
                        {
                            DataSetSync.MergeRows("LINUX", dataTable, dataTable2, tableName, asset, connection);
                        }
                        DataTableSaver.UpdateTable(dbDataAdapter, "LINUX-" + tableName, dataTable, connection, false);
                    }
                    finally
                    {
                        dataTable.Dispose();
                    }
                }
                // Runs only after the BIOS row is synced and saved, so the UPDATE finds the row
                // just written. An unreadable or missing ReleaseDate sets ReleaseDateUtc to NULL.
                if (tableName == "tblLinuxBios" && item != null)
                {
                    // The ?. guards against an indexer result of null, so a field that is absent
                    // reaches the converter as null.
                    DateTime? dateTime = Utils.ConvertStringToDateTime(item["ReleaseDate"]?.Value);
                    DateTime? value = dateTime.HasValue ? new DateTime?(dateTimeService.DatabaseToUtcDateTime(dateTime.Value)) : null;
                    DB.Instance.ExecuteNonQuery(connection, "UPDATE tblLinuxBios SET ReleaseDateUtc=@ReleaseDateUtc WHERE AssetID=@AssetID", DB.Instance.NewDBParameter("@ReleaseDateUtc", value), DB.Instance.NewDBParameter("@AssetID", asset.AssetID));
                }
            }
            catch (Exception ex)
            {
                Logger.Info(asset, ex, "Linux save " + tableName);
            }
        }
        /// <summary>
        /// Stores one row per entry in the scan's disk list, copying the values unchanged. There
        /// are no key columns, so stored and new rows are combined by MergeRows.
        /// </summary>
        private static void SaveHardDisks(ScanningAsset asset, int assetId, IDbConnection connection)
        {
            var dbDataAdapter = DB.Instance.NewDbDataAdapter();
            var dataTable = new DataTable();
            var dataTable2 = new DataTable();
            try
            {
                dbDataAdapter.SelectCommand = DB.Instance.NewDbCommand("select * from tblLinuxHardDisks where AssetID = @id", connection, Array.Empty<DbParameter>());
                dbDataAdapter.SelectCommand.Parameters.Add(DB.Instance.NewDBParameter("@id", assetId));
                dbDataAdapter.Fill(dataTable);
                dataTable.Columns["lastchanged"].AllowDBNull = true;
                dataTable2 = dataTable.Clone();
                // The list is non-null here because SaveLinuxInfo checks it first; an empty list
                // adds no rows.
                foreach (var item in asset.DeprecatedLinuxScanResult.HardDisks)
                {
                    var dataRow = dataTable2.NewRow();
                    dataRow["AssetID"] = assetId;
                    dataRow["Filesystem"] = item.Filesystem;
                    dataRow["Size"] = item.Size;
                    dataRow["Used"] = item.Used;
                    dataRow["Available"] = item.Available;
                    dataRow["Percentage"] = item.Percentage;
                    dataRow["MountedOn"] = item.MountedOn;
                    dataTable2.Rows.Add(dataRow);
                }
                DataSetSync.MergeRows("LINUX", dataTable, dataTable2, "tblLinuxHardDisks", asset, connection);
                DataTableSaver.UpdateTable(dbDataAdapter, "LINUXHARDDISKS", dataTable, connection, false);
            }
            catch (Exception ex)
            {
                Logger.Info(asset, ex, "Linux Hard Disks");
            }
            dataTable.Dispose();
            dataTable2.Dispose();
            dbDataAdapter.Dispose();
        }
        /// <summary>
        /// Stores installed packages. Each package name maps to a shared software-catalog ID,
        /// created on first sight and kept in a process-wide cache. Rows are matched on AssetID,
        /// SoftwareUniID and Version.
        /// </summary>
        private void SaveSoftware(ScanningAsset asset, int assetId, IDbConnection connection)
        {
            DataRow dataRow;
            DataTable dataTable;
            var dbDataAdapter = DB.Instance.NewDbDataAdapter();
            dataTable = new DataTable();
            var dataTable2 = new DataTable();
            // OpenConn sits outside the try, so a failure to open the connection is not caught
            // here. It propagates to SaveLinuxInfo, whose catch logs it and skips every later
            // category.
            DB.Instance.OpenConn(connection);
            try
            {
                Logger.LogSection(LogSection.None, LogLevel.Debug, asset, "Saving " + asset.DeprecatedLinuxScanResult.Software.Count + " software infos");
                dbDataAdapter.SelectCommand = DB.Instance.NewDbCommand("select * from tblLinuxSoftware where AssetID = @id", connection, Array.Empty<DbParameter>());
                dbDataAdapter.SelectCommand.Parameters.Add(DB.Instance.NewDBParameter("@id", assetId));
                dbDataAdapter.Fill(dataTable);
                dataTable.Columns["lastchanged"].AllowDBNull = true;
                dataTable2 = dataTable.Clone();
                foreach (var linuxSoftware in asset.DeprecatedLinuxScanResult.Software)
                {
                    dataRow = dataTable2.NewRow();
                    DateTime? dateTime = Utils.ConvertStringToDateTime(linuxSoftware.InstallDate);
                    // An install date that cannot be converted stores DBNull in InstallDateUtc.
                    // InstallDate itself still keeps the raw text.
                    dataRow["InstallDateUtc"] = dateTime.HasValue ? dateTimeService.DatabaseToUtcDateTime(dateTime.Value) : DBNull.Value;
                    dataRow["AssetID"] = assetId;
                    dataRow["Version"] = linuxSoftware.Version;
                    dataRow["Release"] = linuxSoftware.Release;
                    dataRow["Architecture"] = linuxSoftware.Architecture;
                    dataRow["InstallDate"] = linuxSoftware.InstallDate;
                    dataRow["Type"] = LinuxSoftwareType.Installed;
                    int num;
                    // One shared cache and one lock serve all scans. The lookup, the database
                    // fetch-or-insert and the cache add all happen under the lock, so two threads
                    // cannot both add the same name and make Add fail on a duplicate key.
                    lock (ServiceStart.ScanConfig.LockSoftwareUniTable)
                    {
                        // The cache is keyed by the lower-cased name, so "Bash" and "bash" share
                        // one ID. A result of 0 is treated as not cached.
                        num = Convert.ToInt32(ServiceStart.ScanConfig.SoftwareUniTable[MyStrings.LCase(linuxSoftware.Name)]);
                        if (num == 0)
                        {
                            Logger.LogSection(LogSection.None, LogLevel.Debug, asset, "Adding new softwareuni for " + linuxSoftware.Name);
                            // GetUniqueKey is given a select for an existing catalog row with this
                            // name and no publisher, plus an insert for a new unapproved one. The
                            // key it returns is then cached.
                            num = DB.Instance.GetUniqueKey(connection, "select softid from tblsoftwareuni where softwarename = @softwareName and softwarepublisher is null", "insert into tblsoftwareuni (softwarename,approved,ostype) values (@softwareName, 0, 3)", DB.Instance.NewDBParameter("@softwareName", linuxSoftware.Name));
                            ServiceStart.ScanConfig.SoftwareUniTable.Add(MyStrings.LCase(linuxSoftware.Name), num);
                        }
                    }
                    dataRow["SoftwareUniID"] = num;
                    dataTable2.Rows.Add(dataRow);
                }
                // AssetID, SoftwareUniID and Version together identify a row. A package at a new
                // version is therefore a different row, not a changed one.
                DataSetSync.CompareDatasets("LINUX", dataTable, dataTable2, "tblLinuxSoftware", asset, connection, ["AssetID", "SoftwareUniID", "Version"], null, null);
                DataTableSaver.UpdateTable(dbDataAdapter, "LINUXSOFTWARE", dataTable, connection, false);
            }
            catch (Exception ex)
            {
                Logger.Info(asset, ex, "Linux Software");
            }
            dataTable.Dispose();
            dataTable2.Dispose();
            dbDataAdapter.Dispose();
        }
        /// <summary>
        /// Stores one row per volume with fields copied unchanged. Like hard disks, the rows are
        /// merged with no key columns.
        /// </summary>
        private static void SaveVolumes(ScanningAsset asset, int assetId, IDbConnection connection)
        {
            DataRow dataRow;
            DataTable dataTable;
            var dbDataAdapter = DB.Instance.NewDbDataAdapter();
            dataTable = new DataTable();
            var dataTable2 = new DataTable();
            try
            {
                dbDataAdapter.SelectCommand = DB.Instance.NewDbCommand("select * from tblLinuxVolumes where AssetID = @id", connection, Array.Empty<DbParameter>());
                dbDataAdapter.SelectCommand.Parameters.Add(DB.Instance.NewDBParameter("@id", assetId));
                dbDataAdapter.Fill(dataTable);
                dataTable.Columns["lastchanged"].AllowDBNull = true;
                dataTable2 = dataTable.Clone();
                foreach (var item in asset.DeprecatedLinuxScanResult.Volumes)
                {
                    dataRow = dataTable2.NewRow();
                    dataRow["AssetID"] = assetId;
                    dataRow["Type"] = item.Type;
                    dataRow["Size"] = item.Size;
                    dataRow["Mounted"] = item.Mounted;
                    dataRow["Path"] = item.Path;
                    dataRow["MountPoint"] = item.MountPoint;
                    dataRow["Label"] = item.Label;
                    dataTable2.Rows.Add(dataRow);
                }
                DataSetSync.MergeRows("LINUX", dataTable, dataTable2, "tblLinuxVolumes", asset, connection);
                DataTableSaver.UpdateTable(dbDataAdapter, "LINUXVOLUMES", dataTable, connection, false);
            }
            catch (Exception ex)
            {
                Logger.Info(asset, ex, "Linux Volumes");
            }
            dataTable.Dispose();
            dataTable2.Dispose();
            dbDataAdapter.Dispose();
        }
        /// <summary>
        /// Stores sound cards. The scan's Name goes to the Card column and Manufacturer to Vendor,
        /// and rows are merged with no key columns.
        /// </summary>
        private static void SaveSoundCards(ScanningAsset asset, int assetId, IDbConnection connection)
        {
            DataRow dataRow;
            var dbDataAdapter = DB.Instance.NewDbDataAdapter();
            var dataTable = new DataTable();
            var dataTable2 = new DataTable();
            try
            {
                dbDataAdapter.SelectCommand = DB.Instance.NewDbCommand("select * from tblLinuxSoundCards where AssetID = @id", connection, Array.Empty<DbParameter>());
                dbDataAdapter.SelectCommand.Parameters.Add(DB.Instance.NewDBParameter("@id", assetId));
                dbDataAdapter.Fill(dataTable);
                dataTable.Columns["lastchanged"].AllowDBNull = true;
                dataTable2 = dataTable.Clone();
                foreach (var item in asset.DeprecatedLinuxScanResult.SoundCards)
                {
                    dataRow = dataTable2.NewRow();
                    dataRow["AssetID"] = assetId;
                    dataRow["Card"] = item.Name;
                    dataRow["Vendor"] = item.Manufacturer;
                    dataRow["Parent"] = item.Parent;
                    dataTable2.Rows.Add(dataRow);
                }
                DataSetSync.MergeRows("LINUX", dataTable, dataTable2, "tblLinuxSoundCards", asset, connection);
                DataTableSaver.UpdateTable(dbDataAdapter, "LINUXSOUNDCARDS", dataTable, connection, false);
            }
            catch (Exception ex)
            {
                Logger.Info(asset, ex, "Linux SoundCards");
            }
            dataTable.Dispose();
            dataTable2.Dispose();
            dbDataAdapter.Dispose();
        }
        /// <summary>
        /// Stores optical drives with fields copied unchanged, merged with no key columns. Unlike
        /// the other savers, its log text also carries the exception message and stack trace.
        /// </summary>
        private static void SaveOpticalDrives(ScanningAsset asset, int assetId, IDbConnection connection)
        {
            DataRow dataRow;
            DataTable dataTable;
            var dbDataAdapter = DB.Instance.NewDbDataAdapter();
            dataTable = new DataTable();
            var dataTable2 = new DataTable();
            try
            {
                dbDataAdapter.SelectCommand = DB.Instance.NewDbCommand("select * from tblLinuxOpticalDrives where AssetID = @id", connection, Array.Empty<DbParameter>());
                dbDataAdapter.SelectCommand.Parameters.Add(DB.Instance.NewDBParameter("@id", assetId));
                dbDataAdapter.Fill(dataTable);
                dataTable.Columns["lastchanged"].AllowDBNull = true;
                dataTable2 = dataTable.Clone();
                foreach (var item in asset.DeprecatedLinuxScanResult.OpticalDrives)
                {
                    dataRow = dataTable2.NewRow();
                    dataRow["AssetID"] = assetId;
                    dataRow["Vendor"] = item.Vendor;
                    dataRow["Path"] = item.Path;
                    dataRow["Product"] = item.Product;
                    dataRow["Bus"] = item.Bus;
                    dataRow["Mount"] = item.Mount;
                    dataTable2.Rows.Add(dataRow);
                }
                DataSetSync.MergeRows("LINUX", dataTable, dataTable2, "tblLinuxOpticalDrives", asset, connection);
                DataTableSaver.UpdateTable(dbDataAdapter, "LINUXOPTICALDRIVES", dataTable, connection, false);
            }
            catch (Exception ex)
            {
                Logger.Info(asset, ex, "Linux Optical Drives" + ex.Message + " " + ex.StackTrace);
            }
            dataTable.Dispose();
            dataTable2.Dispose();
            dbDataAdapter.Dispose();
        }
        /// <summary>
        /// Stores network interfaces, matched by MAC address for the asset. Scan names differ from
        /// column names in two places: Ip4 goes to Ipv4 and Mask to Subnetmask.
        /// </summary>
        private static void SaveNetworkDetection(ScanningAsset asset, int assetId, IDbConnection connection)
        {
            DataRow dataRow;
            DataTable dataTable;
            var dbDataAdapter = DB.Instance.NewDbDataAdapter();
            dataTable = new DataTable();
            var dataTable2 = new DataTable();
            try
            {
                dbDataAdapter.SelectCommand = DB.Instance.NewDbCommand("select * from tblLinuxNetworkDetection where AssetID = @id", connection, Array.Empty<DbParameter>());
                dbDataAdapter.SelectCommand.Parameters.Add(DB.Instance.NewDBParameter("@id", assetId));
                dbDataAdapter.Fill(dataTable);
                dataTable.Columns["lastchanged"].AllowDBNull = true;
                dataTable2 = dataTable.Clone();
                foreach (var linuxNetworkDetection in asset.DeprecatedLinuxScanResult.NetworkDetection)
                {
                    dataRow = dataTable2.NewRow();
                    dataRow["AssetID"] = assetId;
                    dataRow["Name"] = linuxNetworkDetection.Name;
                    dataRow["LinkEncap"] = linuxNetworkDetection.LinkEncap;
                    dataRow["Mac"] = linuxNetworkDetection.Mac;
                    dataRow["Ipv4"] = linuxNetworkDetection.Ip4;
                    dataRow["Ipv6"] = linuxNetworkDetection.Ip6;
                    dataRow["Broadcast"] = linuxNetworkDetection.Broadcast;
                    dataRow["Subnetmask"] = linuxNetworkDetection.Mask;
                    dataRow["Scope"] = linuxNetworkDetection.Scope;
                    dataRow["Gateway"] = linuxNetworkDetection.Gateway;
                    dataTable2.Rows.Add(dataRow);
                }
                // Rows match on AssetID and Mac, so two entries that share a MAC map to the same
                // key.
                DataSetSync.CompareDatasets("LINUX", dataTable, dataTable2, "tblLinuxNetworkDetection", asset, connection, ["AssetID", "Mac"], null, null);
                DataTableSaver.UpdateTable(dbDataAdapter, "LINUXNETWORKDETECTION", dataTable, connection, false);
            }
            catch (Exception ex)
            {
                Logger.Info(asset, ex, "Linux Networks");
            }
            dataTable.Dispose();
            dataTable2.Dispose();
            dbDataAdapter.Dispose();
        }
        /// <summary>
        /// Stores graphics cards, matched on AssetID and DeviceID. It has the same shape as
        /// SavePciCards and writes to its own table.
        /// </summary>
        private static void SaveGraphicsCards(ScanningAsset asset, int assetId, IDbConnection connection)
        {
            DataRow dataRow;
            DataTable dataTable;
            var dbDataAdapter = DB.Instance.NewDbDataAdapter();
            dataTable = new DataTable();
            var dataTable2 = new DataTable();
            try
            {
                dbDataAdapter.SelectCommand = DB.Instance.NewDbCommand("select * from tblLinuxGraphicsCards where AssetID = @id", connection, Array.Empty<DbParameter>());
                dbDataAdapter.SelectCommand.Parameters.Add(DB.Instance.NewDBParameter("@id", assetId));
                dbDataAdapter.Fill(dataTable);
                dataTable.Columns["lastchanged"].AllowDBNull = true;
                dataTable2 = dataTable.Clone();
                foreach (var linuxPciCard in asset.DeprecatedLinuxScanResult.GraphicsCards)
                {
                    dataRow = dataTable2.NewRow();
                    dataRow["AssetID"] = assetId;
                    dataRow["Name"] = linuxPciCard.Name;
                    dataRow["Manufacturer"] = linuxPciCard.Manufacturer;
                    dataRow["SubsystemName"] = linuxPciCard.SubsystemName;
                    dataRow["SubsystemManufacturer"] = linuxPciCard.SubsystemManufacturer;
                    dataRow["Type"] = linuxPciCard.Type;
                    dataRow["DeviceID"] = linuxPciCard.DeviceId;
                    dataTable2.Rows.Add(dataRow);
                }
                // The match is on DeviceID alone within the asset. A card's name or subsystem
                // fields can change and it still counts as the same row.
                DataSetSync.CompareDatasets("LINUX", dataTable, dataTable2, "tblLinuxGraphicsCards", asset, connection, ["AssetID", "DeviceID"], null, null);
                DataTableSaver.UpdateTable(dbDataAdapter, "LINUXGRAPHICSCARDS", dataTable, connection, false);
            }
            catch (Exception ex)
            {
                Logger.Info(asset, ex, "Linux Graphics Cards");
            }
            dataTable.Dispose();
            dataTable2.Dispose();
            dbDataAdapter.Dispose();
        }
        /// <summary>
        /// Stores PCI cards with the same columns and the same AssetID plus DeviceID key as the
        /// graphics-card table.
        /// </summary>
        private static void SavePciCards(ScanningAsset asset, int assetId, IDbConnection connection)
        {
            DataRow dataRow;
            DataTable dataTable;
            var dbDataAdapter = DB.Instance.NewDbDataAdapter();
            dataTable = new DataTable();
            var dataTable2 = new DataTable();
            try
            {
                dbDataAdapter.SelectCommand = DB.Instance.NewDbCommand("select * from tblLinuxPciCards where AssetID = @id", connection, Array.Empty<DbParameter>());
                dbDataAdapter.SelectCommand.Parameters.Add(DB.Instance.NewDBParameter("@id", assetId));
                dbDataAdapter.Fill(dataTable);
                dataTable.Columns["lastchanged"].AllowDBNull = true;
                dataTable2 = dataTable.Clone();
                foreach (var linuxPciCard in asset.DeprecatedLinuxScanResult.PciCards)
                {
                    dataRow = dataTable2.NewRow();
                    dataRow["AssetID"] = assetId;
                    dataRow["Name"] = linuxPciCard.Name;
                    dataRow["Manufacturer"] = linuxPciCard.Manufacturer;
                    dataRow["SubsystemName"] = linuxPciCard.SubsystemName;
                    dataRow["SubsystemManufacturer"] = linuxPciCard.SubsystemManufacturer;
                    dataRow["Type"] = linuxPciCard.Type;
                    dataRow["DeviceID"] = linuxPciCard.DeviceId;
                    dataTable2.Rows.Add(dataRow);
                }
                DataSetSync.CompareDatasets("LINUX", dataTable, dataTable2, "tblLinuxPciCards", asset, connection, ["AssetID", "DeviceID"], null, null);
                DataTableSaver.UpdateTable(dbDataAdapter, "LINUXPCICARDS", dataTable, connection, false);
            }
            catch (Exception ex)
            {
                Logger.Info(asset, ex, "Linux Pci Cards");
            }
            dataTable.Dispose();
            dataTable2.Dispose();
            dbDataAdapter.Dispose();
        }
        /// <summary>
        /// Deletes every row the asset has in the named table. SaveLinuxInfo calls it when a
        /// category is null, so data reported earlier is removed. The table name is joined into the
        /// SQL text from the literals passed by SaveLinuxInfo. A failure is logged without the
        /// asset and does not stop the caller.
        /// </summary>
        private static void ClearTable(string tableName, int assetId, IDbConnection sqlcon)
        {
            try
            {
                DB.Instance.ExecuteNonQuery(sqlcon, "Delete from " + tableName + " where assetID = @assetID", DB.Instance.NewDBParameter("@assetID", assetId));
            }
            catch (Exception ex)
            {
                Logger.Info(ex, "Empty table " + tableName);
            }
        }
    }
}
