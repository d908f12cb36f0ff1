/*
 * Queues assets for warranty lookups and then works through that queue. AddAssetIfNeeded uses the
 * asset's tblWarranty timestamps and wait-time settings to decide whether a lookup is due, and if
 * so adds the asset ID to TsysWarrantyQueue. StartScanning takes IDs off that queue one at a time,
 * loads each asset's details and sorts it into a batch queue or a per-asset (normal) queue. Both
 * queues are static dictionaries shared by every instance and keyed case-insensitively by
 * AssetUnique. When no asset comes back, or a queue reaches its size threshold, StartScanning
 * refreshes the proxy settings and starts a background thread for each non-empty queue. Those
 * threads call the scraper, store results or errors in tblWarranty, tblWarrantyDetails and
 * tblAssetCustom, and record the scan duration in TsysLastscan.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading;
using PrineMex.BL;
using PrineMex.Domain;
using PrineMex.Domain.Enums;
using PrineMex.Domain.Scanning;
using PrineMex.IBL;
using PrineMex.IBL.DatabaseCache;
using PrineMex.Logging;
using PrineMex.Utilities;
using PrineMex.Utilities.BaseClasses;
using PrineMex.Utilities.Data;
using PrineMex.Utilities.Strings;
using PrineMex.Utilities.Threading;
using Ralvorix.WarrantyScanning;
using PrineMex.Interfaces;
using PrineMex.WarrantyScanning;
using PrineMex.WarrantyScanning.Helper;

/// <summary>
/// Implements IWarrantyScanning with two entry points: AddAssetIfNeeded to queue an asset and
/// StartScanning to drain the queue.
/// </summary>
internal sealed class WarrantyScanner : IWarrantyScanning
{
    #region fields
    /// <summary>
    /// Built in the constructor. ReadProxyConfig pushes proxy settings into it, and both worker
    /// threads use it for lookups.
    /// </summary>
    private readonly IWarrantyScraper _warrantyScraper;
    private readonly IScanConfig _scanConfig;
    private readonly IDB _db;
    /// <summary>
    /// Holds the tsysUpdate proxy timestamp that was last applied. It starts at the DateTime
    /// default, so the first ReadProxyConfig call applies the settings.
    /// </summary>
    private DateTime _lastProxyCheck;
    private readonly IDateTimeService _dateTimeService;
    private readonly Ralvorix.Scanning.IAssetFactory _assetFactory;

    /// <summary>
    /// Per-asset lookups waiting for StartNormalWarrantyProcessing. StartScanning adds to it, and
    /// so does the batch fallback path. Keys compare case-insensitively, so "abc" and "ABC" count
    /// as the same asset.
    /// </summary>
    private static readonly ConcurrentDictionary<string, NormalWarranty> NormalWarranties =
        new ConcurrentDictionary<string, NormalWarranty>(StringComparer.InvariantCultureIgnoreCase);

    /// <summary>
    /// This class only reads it. When StartScanning dispatches, each entry is put back into
    /// NormalWarranties with the second constructor flag set to true. Assets found here are skipped
    /// by the normal thread when it saves results and scan times.
    /// </summary>
    public static readonly ConcurrentDictionary<string, NormalWarranty> ProcessedWarranties =
        new ConcurrentDictionary<string, NormalWarranty>(StringComparer.InvariantCultureIgnoreCase);

    /// <summary>
    /// Assets waiting for the batch lookup. StartScanning dispatches once this holds exactly 100
    /// entries.
    /// </summary>
    private static readonly ConcurrentDictionary<string, IScanningAsset> BatchWarrantyQueue =
        new ConcurrentDictionary<string, IScanningAsset>(StringComparer.InvariantCultureIgnoreCase);

    /// <summary>
    /// Set to true by each worker thread when it starts and back to false when it ends.
    /// StartScanning checks these before starting another thread for the same queue.
    /// </summary>
    private bool _isNormalWarrantyProcessing;
    private bool _isBatchWarrantyProcessing;
    /// <summary>
    /// Read from the registry once at construction and passed to every batch lookup.
    /// </summary>
    private readonly string _assetState;

    #endregion

    #region constructor

    /// <summary>
    /// Validates every dependency. registryManager is not kept; it is used only to read the asset
    /// state. The scraper is created here from the factory.
    /// </summary>
    public WarrantyScanner(IScanConfig scanConfig, IDB db, IRegistryManager registryManager,
        IDateTimeService dateTimeService, Ralvorix.Scanning.IAssetFactory assetFactory, IWarrantyScannerFactory warrantyScannerFactory)
    {
        if (registryManager == null)
            throw new ArgumentNullException(nameof(registryManager));

        _scanConfig = scanConfig ?? throw new ArgumentNullException(nameof(scanConfig));
        _db = db ?? throw new ArgumentNullException(nameof(db));
        _dateTimeService = dateTimeService ?? throw new ArgumentNullException(nameof(dateTimeService));
        _assetFactory = assetFactory ?? throw new ArgumentNullException(nameof(assetFactory));
        _assetState = registryManager.GetAssetStateFromRegistry();
        _warrantyScraper = new WarrantyScraper(_dateTimeService,
            warrantyScannerFactory ?? throw new ArgumentNullException(nameof(warrantyScannerFactory)));
    }

  #endregion
    #region IWarrantyScanning implementation

    /// <summary>
    /// One draining pass over TsysWarrantyQueue. It returns immediately when there is no license or
    /// when warranty scanning is disabled for this server. Otherwise it loops until GetCounter
    /// returns null, a queue reaches its threshold, or an exception occurs, and only then
    /// dispatches the worker threads.
    /// </summary>
    public void StartScanning()
    {
        // Uses the invariant culture on this thread so that conversions do not depend on the
        // machine's regional settings.
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;

        if (!_scanConfig.LicenseCache.HasLicense)
            return;

        if (!_scanConfig.TsysAsServersCache.ThisServer.enableWarrantyScanning)
            return;

        ScanningAsset scanningAsset;

        // One connection serves the whole pass and is disposed in the finally block, whichever way
        // the loop exits.
        var conn = _db.NewDbConnection(91, "StartScanning", @"Service\WarrantyScanning\WarrantyScanning.cs");
        try
        {
            while (true)
            {
                try
                {
                    _db.OpenConn(conn);
                    // GetCounter has already deleted the row from TsysWarrantyQueue. It returns
                    // null both when the queue is empty and when it fails, and either case ends
                    // the loop.
                    scanningAsset = GetCounter(conn);
                    if (scanningAsset != null)
                    {
                        // GetCounter sets only the ID. The monitor and batch checks below depend
                        // on the type, manufacturer and AssetUnique filled in here.
                        CheckIfAssetTypeIsServerForCollector(scanningAsset);

                        // Lets check if the asset is supported for Batch Processing or not.
                        if (scanningAsset.AssetType == AssetTypes.Monitor && !WarrantyScraper.SupportedMonitorManufacturer(scanningAsset))
                            continue;

                        if (WarrantyScraper.BatchSupportedManufacturer(scanningAsset))
                        {
                            // An asset that is already pending keeps its earlier entry; the new
                            // copy is discarded.
                            if (!BatchWarrantyQueue.ContainsKey(scanningAsset.AssetUnique))
                                BatchWarrantyQueue.TryAdd(scanningAsset.AssetUnique, scanningAsset);
                        }
                        else
                        {
                            if (!NormalWarranties.ContainsKey(scanningAsset.AssetUnique))
                                NormalWarranties.TryAdd(scanningAsset.AssetUnique, new NormalWarranty(scanningAsset, false, false));
                        }
                    }

                    // The thresholds use exact equality. For example, with 9 normal lookups
                    // pending, adding the 10th triggers dispatch in the same iteration, and the
                    // loop then ends.
                    if (scanningAsset == null || NormalWarranties.Count == 10 || BatchWarrantyQueue.Count == 100)
                    {
                        // Proxy settings are refreshed before the threads start, so the new
                        // threads scrape with the current proxy.
                        ReadProxyConfig(conn);

                        // ToList takes a snapshot, so changes other threads make to
                        // ProcessedWarranties do not disturb this enumeration.
                        foreach (var nw in ProcessedWarranties.Values.ToList())
                        {
                            if (!NormalWarranties.ContainsKey(nw.ScanningAsset.AssetUnique))
                                NormalWarranties.TryAdd(nw.ScanningAsset.AssetUnique, new NormalWarranty(nw.ScanningAsset, true, false));
                        }

                        // A thread is started only when the flag shows none is running for this
                        // queue. Anything added meanwhile waits for a later pass. The threads are
                        // background threads, so they do not keep the process alive.
                        if (NormalWarranties.Any() && !_isNormalWarrantyProcessing)
                        {
                            var processNormalWarrantyThread = new Thread(StartNormalWarrantyProcessing)
                            {
                                IsBackground = true,
                                Name = "NormalWarrantyProcessing"
                            };
                            processNormalWarrantyThread.Start();
                        }

                        if (BatchWarrantyQueue.Any() && !_isBatchWarrantyProcessing)
                        {
                            var processBatchWarrantyThread = new Thread(StartBatchWarrantyProcessing)
                            {
                                IsBackground = true,
                                Name = "BatchWarrantyProcessing"
                            };
                            processBatchWarrantyThread.Start();
                        }

                        // Closed before leaving. The worker threads each create their own
                        // connection.
                        _db.CloseConn(conn);

                        break;
                    }

                }
                catch (Exception ex)
                {
                    // Any failure is logged and ends this pass. Assets still in the dictionaries
                    // stay there for the next call.
                    Logger.LogSection(LogSection.QueueScanning, LogLevel.Error, ex, "Start warranty scanning.", LoggingType.Service);
                    _db.CloseConn(conn);
                    break;
                }
            }

        }
        finally
        {
            conn?.Dispose();
        }

    }

    /// <summary>
    /// Fills the asset's name, manufacturer, serial, model, AssetUnique, type and SKU from
    /// tblAssetCustom joined to tblAssets. tblComputersystem is left-joined, so assets without a
    /// computer-system row still return a row. Only the first row is read. If there is no row,
    /// Rows[0] throws, the error is logged, and the asset keeps only what GetCounter set.
    /// </summary>
    private void CheckIfAssetTypeIsServerForCollector(IScanningAsset scanningAsset)
    {
        try
        {
            using var tableAsset = _db.ExecuteDataset(@"
                        SELECT a.AssetName, c.Manufacturer, c.Model, c.Serialnumber, a.assetunique, a.assetType, c.SystemSKU, s.Model ComputersystemModel
                        FROM tblAssetCustom c 
                          JOIN tblAssets a ON c.assetid = a.assetid 
                          LEFT join tblComputersystem s ON s.assetid = a.assetid
                        WHERE a.AssetID=@AssetID",
                _db.NewDBParameter("@AssetID", scanningAsset.AssetIdNumeric));

            scanningAsset.AssetName = tableAsset.Rows[0]["AssetName"].ToString();
            scanningAsset.Manufacturer = tableAsset.Rows[0]["Manufacturer"].ToString();
            scanningAsset.SerialNumber = tableAsset.Rows[0]["SerialNumber"].ToString(); 
            scanningAsset.Model = tableAsset.Rows[0]["Model"].ToString();
            scanningAsset.AssetUnique = tableAsset.Rows[0]["assetunique"].ToString();
            // The column value is cast straight to the enum, so it must come back as the enum's
            // underlying integer type.
            scanningAsset.AssetType = (AssetTypes)tableAsset.Rows[0]["assetType"];
            scanningAsset.SystemSKU = tableAsset.Rows[0]["SystemSKU"].ToString();
            var computerSystemModel = tableAsset.Rows[0]["ComputersystemModel"].ToString();

            // When both values are non-blank and the manufacturer contains the vendor string
            // tested here, the computer-system model replaces the custom-table model.
            if (!string.IsNullOrWhiteSpace(scanningAsset.Manufacturer) && !string.IsNullOrWhiteSpace(computerSystemModel) 
                                                                       && scanningAsset.Manufacturer.CaseInsensitiveContains("lenovo"))
                scanningAsset.Model = computerSystemModel;
        }
        catch (Exception ex)
        {
            Logger.LogSection(LogSection.QueueScanning, LogLevel.Error, ex, null, LoggingType.Service);
        }
    }

    /// <summary>
    /// Applies proxy settings to the scraper only when the proxy timestamp in tsysUpdate is newer
    /// than the one last applied. If the timestamp is unchanged, the call returns without touching
    /// the scraper. The finally block closes the caller's connection whichever way it exits.
    /// </summary>
    private void ReadProxyConfig(IDbConnection conn)
    {
        try
        {
            _db.OpenConn(conn);
            // A null or DBNull result makes this cast throw. The catch below logs it, and
            // _lastProxyCheck stays unchanged, so the next pass tries again.
            var lastmodified = (DateTime)_db.ExecuteScalar(conn, "SELECT proxy FROM tsysUpdate");

            if (lastmodified <= _lastProxyCheck)
                return;

            var tsysAsServersCachedRow = _scanConfig.TsysAsServersCache.ThisServer;
            if (tsysAsServersCachedRow.EnableProxy)
            {
                Logger.LogSection(LogSection.QueueScanning, LogLevel.Debug, "Using proxy to scan warranty.", LoggingType.Service);

                var proxyName = tsysAsServersCachedRow.ProxyName;
                var proxyPort = tsysAsServersCachedRow.ProxyPort;
                // The setting is multiplied by 1000. For example, 30 becomes 30000, the same scale
                // as the 100000 passed when no proxy is used.
                var proxyTimeout = tsysAsServersCachedRow.ProxyTimeout * 1000;

                if (tsysAsServersCachedRow.EnableProxyAuth)
                {
                    Logger.LogSection(LogSection.QueueScanning, LogLevel.Debug, "Proxy authorization enabled.", LoggingType.Service);

                    string proxyPass;
                    try
                    {
                        proxyPass =
                            _scanConfig.CredentialEncryption.DecodePassword(tsysAsServersCachedRow.ProxyPassword,
                                tsysAsServersCachedRow.ProxyPasswordEncryptionKeyHash);
                    }
                    catch (Exception ex)
                    {
                        Logger.LogSection(LogSection.QueueScanning, LogLevel.Error, ex, "Could not decode proxy credentials.", LoggingType.Service);
                        // If decoding fails, the proxy is still set with the login and domain but
                        // a null password.
                        proxyPass = null;
                    }

                    _warrantyScraper.SetProxy(proxyName, proxyPort, proxyTimeout,
                        tsysAsServersCachedRow.ProxyLogin, proxyPass, tsysAsServersCachedRow.ProxyDomain);
                }
                else
                {
                    Logger.LogSection(LogSection.QueueScanning, LogLevel.Debug, "Proxy authorization disabled.", LoggingType.Service);

                    _warrantyScraper.SetProxy(proxyName, proxyPort, proxyTimeout, null, null, null);
                }
            }
            else
                _warrantyScraper.SetProxy(null, 0, 100000, null, null, null);

            // Recorded only after SetProxy has been called. If anything earlier throws, the
            // settings are read again next time.
            _lastProxyCheck = lastmodified;
        }
        catch (Exception ex)
        {
            Logger.LogSection(LogSection.QueueScanning, LogLevel.Error, ex, "Warranty update scraper.", LoggingType.Service);
        }
        finally
        {
            _db.CloseConn(conn);
        }
    }

    /// <summary>
    /// Body of the normal-lookup thread. It works on a snapshot of NormalWarranties and scrapes
    /// each asset on its own. Each asset's duration is measured with database time. An exception
    /// other than ScrapingException is caught outside the loop and ends it. Snapshot entries not
    /// yet reached then remain in the dictionary for a later dispatch.
    /// </summary>
    private void StartNormalWarrantyProcessing()
    {
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        var threadExceptionHandler = new ThreadExceptionHandler();
        using var conn = _db.NewDbConnection(275, "StartNormalWarrantyProcessing", @"Service\WarrantyScanning\WarrantyScanning.cs");
        _isNormalWarrantyProcessing = true;

        try
        {
            foreach (var normalWarranty in NormalWarranties.Values.ToList())
            {
                var datetimeStart = _dateTimeService.GetDatabaseDateTime();
                try
                {
                    // The entry is removed before scraping and again at the end of the iteration.
                    // If StartScanning re-adds the asset during the scrape, that entry is cleared
                    // as well.
                    NormalWarranties.TryRemove(normalWarranty.ScanningAsset.AssetUnique, out var removed);
                    var warranties = _warrantyScraper.GetWarranty(normalWarranty,
                        _scanConfig, normalWarranty.ForceHpe);
                    Logger.LogSection(LogSection.QueueScanning, LogLevel.Debug, normalWarranty.ScanningAsset,
                        $@"{warranties?.Count ?? 0} warranty items found.", LoggingType.Service);

                    _db.OpenConn(conn);
                    // The lifted comparison is false for a null list, so both null and empty
                    // results skip saving. Assets in ProcessedWarranties are also not saved here.
                    if (warranties?.Count > 0 && !ProcessedWarranties.ContainsKey(normalWarranty.ScanningAsset.AssetUnique))
                    {
                        SaveWarranties(normalWarranty.ScanningAsset, warranties, conn, normalWarranty.ForceStartDate);
                    }
                }
                catch (WarrantyScraper.ScrapingException exception)
                {
                    // incomplete = means retry
                    if (!exception.Incomplete)
                    {
                        // Only complete failures write an error row. LogException decides
                        // separately whether the failure is also logged. Incomplete failures write
                        // nothing to tblWarranty, but the scan time below is still recorded.
                        SaveWarrantyError(normalWarranty.ScanningAsset, exception.Message);
                        if (exception.LogException)
                        {
                            Logger.LogSection(LogSection.QueueScanning, LogLevel.Error, normalWarranty.ScanningAsset,
                                exception, "Normal warranty processing, scraping exception.", LoggingType.Service);
                        }
                    }
                }

                // The duration is the difference between two database timestamps. For example, a
                // start of 10:00:00 and an end of 10:00:12 store 12 seconds.
                if (!ProcessedWarranties.ContainsKey(normalWarranty.ScanningAsset.AssetUnique))
                    SaveLastScanTime(conn, _dateTimeService.GetDatabaseDateTime() - datetimeStart, normalWarranty.ScanningAsset.AssetID);

                NormalWarranties.TryRemove(normalWarranty.ScanningAsset.AssetUnique, out var _);
            }
        }
        catch (Exception ex)
        {
            Logger.LogSection(LogSection.QueueScanning, LogLevel.Error, ex, "Normal warranty processing.", LoggingType.Service);
        }

        _isNormalWarrantyProcessing = false;
        _db.CloseConn(conn);
    }
    #endregion
          
    #region main  

    /// <summary>
    /// Body of the batch thread. It sends a snapshot of BatchWarrantyQueue to the batch lookup and,
    /// for each result, saves its warranties, records its scan time and removes it from the queue.
    /// Snapshot assets that get no result stay queued for a later pass.
    /// </summary>
    private void StartBatchWarrantyProcessing()
    {
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;

        var threadExceptionHandler = new ThreadExceptionHandler();
        using var conn = _db.NewDbConnection(334, "StartBatchWarrantyProcessing", @"Service\WarrantyScanning\WarrantyScanning.cs");

        _isBatchWarrantyProcessing = true;
        // The same snapshot is used both for the lookup and for the fallback below, so assets
        // added after this point are left for the next run.
        var scanningAssets = BatchWarrantyQueue.Values.ToList();

        try
        {
            foreach (var assetWarranty in _warrantyScraper.GetWarrantyHp(scanningAssets, _assetState))
            {
                var datetimeStart = _dateTimeService.GetDatabaseDateTime();
                try
                {
                    _db.OpenConn(conn);
                    SaveWarranties(assetWarranty.Value.ScanningAsset, assetWarranty.Value.Warranties, conn);
                }
                catch (WarrantyScraper.ScrapingException exception)
                {
                    // incomplete = means retry
                    if (!exception.Incomplete)
                    {
                        SaveWarrantyError(assetWarranty.Value.ScanningAsset, exception.Message);
                        Logger.LogSection(LogSection.QueueScanning, LogLevel.Error, exception, "Batch warranty scraping exception.", LoggingType.Service);
                    }
                }

                // The asset ID is used for TsysLastscan and the asset unique value as the batch
                // queue key, both taken from the scanning asset of the result.
                SaveLastScanTime(conn, _dateTimeService.GetDatabaseDateTime() - datetimeStart, assetWarranty.Value.ScanningAsset.AssetID);

                BatchWarrantyQueue.TryRemove(assetWarranty.Value.ScanningAsset.AssetUnique, out var _);
            }
        }
        catch (WarrantyScraper.ScrapingException exception)
        {
            // A ScrapingException raised while enumerating the results falls back to per-asset
            // lookups. Each snapshot asset not already in NormalWarranties is moved there. An
            // asset already present there stays in BatchWarrantyQueue.
            Logger.LogSection(LogSection.QueueScanning, LogLevel.Debug, exception, "HP API currently unavailable. Fallback to HTML scraping.", LoggingType.Service);

            foreach (var scanningAsset in scanningAssets)
            {
                if (!NormalWarranties.ContainsKey(scanningAsset.AssetUnique))
                {
                    NormalWarranties.TryAdd(scanningAsset.AssetUnique, new NormalWarranty(scanningAsset, false, false));
                    BatchWarrantyQueue.TryRemove(scanningAsset.AssetUnique, out var _);
                }
            }
        }
        catch (Exception ex)
        {
            Logger.LogSection(LogSection.QueueScanning, LogLevel.Error, ex, "Batch warranty.", LoggingType.Service);
        }

        // The connection is closed before the flag is cleared, so StartScanning can dispatch a new
        // batch thread only after this one has released its connection.
        _db.CloseConn(conn);
        _isBatchWarrantyProcessing = false;
    }
    #endregion

    #region Saving Warranty
    /// <summary>
    /// Ensures a tblWarranty row exists and then sets LastWarrantyTry and Error. The insert-select
    /// skips assets that already have a row, so repeated calls add no duplicates.
    /// LastWarrantySuccess is left alone, so CheckIfScanIsNeeded later sees a try newer than the
    /// last success and applies the retry interval. Both statements run through _db's own
    /// connection, not a caller's.
    /// </summary>
    private void SaveWarrantyError(IScanningAsset scanningAsset, string error)
    {
        try
        {
            _db.ExecuteNonQuery(@"INSERT INTO tblWarranty (AssetID) select AssetID from tblAssets " +
                                @"where AssetID = @AssetID and AssetID not in (select AssetID from tblWarranty)",
                _db.NewDBParameter("@AssetID", scanningAsset.AssetID));

            _db.ExecuteNonQuery("UPDATE tblWarranty set LastWarrantyTry=@LastWarrantyTry, Error=@Error where AssetID = @AssetID",
                _db.NewDBParameter("@LastWarrantyTry", _dateTimeService.GetDatabaseDateTime()),
                _db.NewDBParameter("@Error", error),
                _db.NewDBParameter("@AssetID", scanningAsset.AssetIdNumeric));
        }
        catch (Exception)
        {
            Logger.LogSection(LogSection.QueueScanning, LogLevel.Error, "Saving warranty errors.", LoggingType.Service);
        }
    }

    /// <summary>
    /// Stores one lookup result. It finds or creates the asset's tblWarranty row, builds detail
    /// rows, syncs tblWarrantyDetails, marks the row successful, and updates the purchase and
    /// warranty dates in tblAssetCustom unless those fields are locked. Any exception is logged and
    /// recorded as "Database error" through SaveWarrantyError.
    /// </summary>
    private void SaveWarranties(IScanningAsset scanningAsset, IEnumerable<Ralvorix.WarrantyScanning.Warranty> warranties,
        IDbConnection conn, bool forceStartDate = false)
    {
        try
        {
            // Create warranty history record
            var warrantyId = Utils.FixDbNullInt(_db.ExecuteScalar(conn, "select WarrantyId from tblWarranty where AssetID=@AssetID",
                _db.NewDBParameter("@AssetID", scanningAsset.AssetID)));

            // FixDbNullInt gives 0 when there is no row. The insert then fills warrantyId through
            // the ref argument, so the detail rows below get the new ID.
            if (warrantyId == 0)
            {
                _db.ExecuteInsert("INSERT INTO tblWarranty (AssetId ,LastWarrantyTry) VALUES (@AssetID, @LastWarrantyTry)",
                    ref warrantyId,
                    _db.NewDBParameter("@LastWarrantyTry", _dateTimeService.GetDatabaseDateTime()),
                    _db.NewDBParameter("@AssetID", scanningAsset.AssetID));
            }

            // Insert warranty details            
            DateTime? shipDate = null;
            string purchaseCountry = null;
            DateTime? maxEndDate = null;
            DateTime? minStartDate = null;

            using var tableWarrantyDetails = new DataTable();
            using var warrantyDetailAdapter = _db.NewDbDataAdapter();
            warrantyDetailAdapter.SelectCommand = _db.NewDbCommand(
                "select * from tblWarrantyDetails where WarrantyId in ( select WarrantyId from tblWarranty where AssetId=@AssetId)", conn);
            warrantyDetailAdapter.SelectCommand.Parameters.Add(_db.NewDBParameter("@AssetId", scanningAsset.AssetID));

            // Fill the table with most up to date info.
            warrantyDetailAdapter.Fill(tableWarrantyDetails);

            // Clone copies only the schema, so this table holds just the rows built from the
            // current warranties, with columns matching the stored ones.
            using var newWarrantyDetails = tableWarrantyDetails.Clone();
            newWarrantyDetails.Clear();
            // Across all entries it tracks the latest end date and the earliest start date. For
            // ship date and purchase country, the last non-empty value wins. For example, start
            // dates A then an earlier B leave minStartDate at B.
            foreach (var warranty in warranties)
            {
                // save most recent warranty date
                if (maxEndDate == null || maxEndDate < warranty.WarrantyEndDate)
                    maxEndDate = warranty.WarrantyEndDate;

                // save start warranty date
                if (minStartDate == null || minStartDate > warranty.WarrantyStartDate)
                    minStartDate = warranty.WarrantyStartDate;

                // save ship date
                if (warranty.ShipDate != null)
                    shipDate = warranty.ShipDate;

                // save purchase country
                if (!string.IsNullOrWhiteSpace(warranty.PurchaseCountry))
                    purchaseCountry = warranty.PurchaseCountry;

                // Only entries with both an end date and a service type become detail rows.
                if (warranty.WarrantyEndDate.HasValue && warranty.ServiceType != null)
                {
                    // ...check if this record already exists
                    var exists = false;
                    // Duplicates are checked only against rows built in this call, by end date
                    // plus service type. For example, (D1, "Base"), (D1, "Base"), (D2, "Onsite")
                    // produce two rows.
                    foreach (DataRow existingRow in newWarrantyDetails.Rows)
                    {
                        var endDate = Utils.FixDbNullNullableDateTime(existingRow["WarrantyEndDate"]);
                        var serviceType = Utils.FixDbNull<string>(existingRow["ServiceType"]);

                        if (endDate == warranty.WarrantyEndDate && serviceType == warranty.ServiceType)
                        {
                            exists = true;
                            break;
                        }

                    }
                    if (exists)
                        continue;

                    var newRow = newWarrantyDetails.NewRow();
                    foreach(var newValue in BuildWarrantyValues(warranty, newWarrantyDetails.Columns))
                    {
                        newRow[newValue.Key] = newValue.Value;
                    }

                    newRow["WarrantyId"] = warrantyId;
                    newWarrantyDetails.Rows.Add(newRow);
                }
            }
            // The freshly built rows and the stored rows are reconciled here. The stored table is
            // what gets written back next.
            DataSetSync.ReplaceMissingRows(tableWarrantyDetails, newWarrantyDetails, "tblWarrantyDetails", null);

            //Update the local db.
            DataTableSaver.UpdateTable(warrantyDetailAdapter, "tblwarrantydetails", tableWarrantyDetails, conn, false);

            // Update warranty date
            var command = "update tblwarranty set LastWarrantyTry=@LastWarrantyTry, LastWarrantySuccess=@LastWarrantySuccess, Error=NULL ";
            // Both timestamps come from the database clock, and the base SET clause also clears
            // Error. Ship date and country are appended only when a value was found, so stored
            // values are not overwritten with null.
            var parameters = new List<IDbDataParameter>
            {
                _db.NewDBParameter("@LastWarrantyTry", _dateTimeService.GetDatabaseDateTime()),
                _db.NewDBParameter("@LastWarrantySuccess", _dateTimeService.GetDatabaseDateTime()),
                _db.NewDBParameter("@AssetId", scanningAsset.AssetID)
            };
            if (shipDate != null)
            {
                command += ", shipDate=@shipDate ";
                parameters.Add(_db.NewDBParameter("@shipDate", shipDate.Value));
            }
            if (!string.IsNullOrWhiteSpace(purchaseCountry))
            {
                command += ", purchaseCountry=@purchaseCountry ";
                parameters.Add(_db.NewDBParameter("@purchaseCountry", purchaseCountry));
            }
            command += "where AssetId=@AssetId";

            _db.ExecuteNonQuery(conn, command, parameters.ToArray());

            // Set date in customtab
            using var assets = new DataTable();
            using var assetAdapter = _db.NewDbDataAdapter();
            assetAdapter.SelectCommand = _db.NewDbCommand("select * from tblAssetCustom where AssetID = @assetId", conn);
            assetAdapter.SelectCommand.Parameters.Add(_db.NewDBParameter("@assetId", scanningAsset.AssetID));
            assetAdapter.Fill(assets);

            var updated = false;

            // If the PurchaseDateLock is not set, update purchase date
            var purchaseDateLock = assets.Rows[0]["PurchaseDateLock"];
            if (purchaseDateLock is DBNull || !Convert.ToBoolean(purchaseDateLock))
            {
                // The ship date is preferred over the earliest start date. forceStartDate
                // overrides this and always uses the earliest start date.
                var purchaseDate = shipDate ?? minStartDate;
                if (purchaseDate != null)
                {
                    if (forceStartDate)
                    {
                        assets.Rows[0]["PurchaseDate"] = minStartDate.Value;
                    }
                    else
                    {
                        assets.Rows[0]["PurchaseDate"] = shipDate ?? minStartDate;
                    }
                    
                    updated = true;
                }
            }

            // if warrantydatelock is not checked update warrantydate.
            var warrantyDateLock = assets.Rows[0]["WarrantydateLock"];
            // A null lock column counts as unlocked, the same as for the purchase date.
            if (warrantyDateLock is DBNull || !Convert.ToBoolean(warrantyDateLock))
            {
                if (maxEndDate != null)
                {
                    assets.Rows[0]["Warrantydate"] = maxEndDate.Value;
                    updated = true;
                }
            }

            // The asset row is written back only when at least one date actually changed.
            if (updated)
                DataTableSaver.UpdateTable(assetAdapter, "warranty_tblAssetCustom", assets, conn, false);
        }
        catch (Exception ex)
        {
            Logger.LogSection(LogSection.QueueScanning, LogLevel.Error, ex, "Saving warranties.", LoggingType.Service);
            SaveWarrantyError(scanningAsset, "Database error");
        }

    }

    /// <summary>
    /// Produces column/value pairs for one detail row. A field is included only when it has a value
    /// and the target table has a matching column, so absent fields keep the row's defaults.
    /// ServiceType goes through MyStrings.Left with a limit of 1024.
    /// </summary>
    public IEnumerable<KeyValuePair<string, object>> BuildWarrantyValues(Ralvorix.WarrantyScanning.Warranty warranty, DataColumnCollection columns)
    {
        var values = new List<KeyValuePair<string, object>>();

        if (warranty.WarrantyStartDate != null && columns.Contains("warrantyStartDate"))
            values.Add(new KeyValuePair<string, object>("warrantyStartDate", warranty.WarrantyStartDate));

        if (warranty.WarrantyEndDate != null && columns.Contains("warrantyEndDate"))
            values.Add(new KeyValuePair<string, object>("warrantyEndDate", warranty.WarrantyEndDate));

        if (warranty.ServiceType != null && columns.Contains("serviceType"))
            values.Add(new KeyValuePair<string, object>("serviceType", MyStrings.Left(warranty.ServiceType, 1024)));

        if (warranty.PurchaseCountry != null && columns.Contains("PurchaseCountry"))
            values.Add(new KeyValuePair<string,object>("PurchaseCountry",warranty.PurchaseCountry));

        if (warranty.ShipDate != null && columns.Contains("ShipDate"))
            values.Add(new KeyValuePair<string, object>("ShipDate", warranty.ShipDate));

        return values;
    }

    #endregion


    #region addAssetIfNeeded
    /// <summary>
    /// Entry point for queueing. A null asset is ignored. Missing manufacturer or serial values are
    /// filled first, because the need check depends on them.
    /// </summary>
    public void AddAssetIfNeeded(IScanningAsset scanningAsset, IDbConnection conn)
    {
        if (scanningAsset == null)
            return;
        
        CheckManufacturerAndSerial(scanningAsset);

        if (CheckIfScanIsNeeded(scanningAsset, conn))
        {
            InsertAssetIntoWarrantyQueue(scanningAsset, conn);
        }
    }

    /// <summary>
    /// Queries the database only when the manufacturer or the serial is blank, and then overwrites
    /// both. If there is no row, the error is logged and the asset is left unchanged.
    /// </summary>
    private void CheckManufacturerAndSerial(IScanningAsset scanningAsset)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(scanningAsset.Manufacturer) || string.IsNullOrWhiteSpace(scanningAsset.SerialNumber))
            {
                using var table =
                    _db.ExecuteDataset(
                        "SELECT c.Manufacturer, c.Serialnumber FROM tblAssetCustom c WHERE c.AssetID=@AssetID",
                        _db.NewDBParameter("@AssetID", scanningAsset.AssetIdNumeric));

                scanningAsset.Manufacturer = table.Rows[0]["Manufacturer"].ToString();
                scanningAsset.SerialNumber = table.Rows[0]["SerialNumber"].ToString();
            }
        }
        catch (Exception ex)
        {
            Logger.LogSection(LogSection.QueueScanning, LogLevel.Error, ex, null, LoggingType.Service);
        }
    }

    /// <summary>
    /// Decides whether a lookup is due. Unsupported manufacturers, blank serials, serials with the
    /// excluded prefix and unsupported monitors are rejected first. Then the wait-time mode, the
    /// first-scan and force flags, and the success and retry intervals are checked in order. Any
    /// exception returns false, so the asset is not queued.
    /// </summary>
    private bool CheckIfScanIsNeeded(IScanningAsset scanningAsset, IDbConnection conn)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(scanningAsset.Manufacturer) || !WarrantyScraper.SupportedManufacturer(scanningAsset))
                return false;

            if (string.IsNullOrWhiteSpace(scanningAsset.SerialNumber) || scanningAsset.SerialNumber.StartsWith("vmware", StringComparison.InvariantCultureIgnoreCase))
                return false;

            // Check if the scan is required. ON-6366. If Monitor then we need to check if manufacturer supported or not
            if (scanningAsset.AssetType == AssetTypes.Monitor && !WarrantyScraper.SupportedMonitorManufacturer(scanningAsset))
            {
                return false;
            }

            // If either key is missing, both entries are reloaded from TsysWaitTime. This also
            // replaces one that was already present.
            if (!scanningAsset.TblWaitTime.ContainsKey("warranty") || !scanningAsset.TblWaitTime.ContainsKey("warrantyretry"))
            {
                scanningAsset.TblWaitTime["warranty"] = _scanConfig.TsysWaitTime.GetData(69);
                scanningAsset.TblWaitTime["warrantyretry"] = _scanConfig.TsysWaitTime.GetData(70);
            }

            using var tableLastScan =
                _db.ExecuteDataset(conn,
                    "SELECT LastWarrantyTry, LastWarrantySuccess, ForceUpdate, " +
                    "case when exists (select 1 from tblWarranty where AssetId=@AssetId) then 0 else 1 end as firstScan" +
                    " FROM tblWarranty where AssetId=@AssetId",
                    _db.NewDBParameter("@AssetId", scanningAsset.AssetID));

            var warrantyInterval = scanningAsset.TblWaitTime["warranty"].WaitDays;
            var warrantyRetryInterval = scanningAsset.TblWaitTime["warrantyretry"].WaitDays;
            // This check runs before ForceUpdate, so a forced asset is still skipped when the mode
            // is neither Active nor ScanOnceATime.
            if (scanningAsset.TblWaitTime["warranty"].Mode != ScanItemMode.Active
                && scanningAsset.TblWaitTime["warranty"].Mode !=
                ScanItemMode.ScanOnceATime) // only scan minimum once a time so if there is no result we won;t continue to scan
                return false;

            // An asset with no tblWarranty row has never been tried, so it is due.
            if (tableLastScan.Rows.Count == 0)
                return true;

            var rowLastScan = tableLastScan.Rows[0];

            // These casts need a non-null ForceUpdate value. A DBNull there throws and lands in
            // the catch, which returns false.
            if ((int)rowLastScan["firstScan"] > 0 || (bool)rowLastScan["ForceUpdate"]) // if force update is checked
                return true;

            // An interval of 0 means every check is due.
            if (warrantyInterval == 0)
                return true;

            if (!(rowLastScan["LastWarrantySuccess"] is DBNull))
            {
                // Example: with a 30-day interval, a success 40 days ago is at or before now minus
                // 30 days, so the asset is due. A success 10 days ago is not.
                if (((DateTime)rowLastScan["LastWarrantySuccess"]) <=
                    _dateTimeService.GetDatabaseDateTime().AddDays(Convert.ToDouble(-warrantyInterval))) // no success lately
                    return true;
            }

            if (rowLastScan["LastWarrantyTry"] is DBNull) // no try yet
                return true;

            // A try newer than the last success, or no success at all, means the last attempt
            // failed. For example, with a 7-day retry interval, a try 3 days ago returns false and
            // one 8 days ago returns true.
            if (rowLastScan["LastWarrantySuccess"] is DBNull ||
                ((DateTime)rowLastScan["LastWarrantySuccess"]) < // success older then last try -> try again
                ((DateTime)rowLastScan["LastWarrantyTry"]))
            {
                if (warrantyRetryInterval == 0)
                    return true;

                if (((DateTime)rowLastScan["LastWarrantyTry"]) <=
                    _dateTimeService.GetDatabaseDateTime().AddDays(Convert.ToDouble(-warrantyRetryInterval))) // no try in a while
                    return true;
            }                

            return false;
        }
        catch (Exception ex)
        {
            Logger.LogSection(LogSection.QueueScanning, LogLevel.Error, ex, "Warranty check needs.", LoggingType.Service);
            return false;
        }
    }

    /// <summary>
    /// The NOT EXISTS guard means this insert adds nothing if the asset is already queued.
    /// Selecting from tblassets means an unknown ID also inserts nothing.
    /// </summary>
    private void InsertAssetIntoWarrantyQueue(IScanningAsset scanningAsset, IDbConnection conn)
    {
        try
        {
            _db.ExecuteNonQuery(conn, @"INSERT INTO TsysWarrantyQueue (AssetId) " +
              @"SELECT AssetId FROM tblassets " +
              @"WHERE AssetId=@assetid and NOT EXISTS (SELECT 1 FROM TsysWarrantyQueue WHERE AssetId=@assetid)",
                _db.NewDBParameter("@assetid", scanningAsset.AssetIdNumeric));
        }
        catch (Exception ex)
        {
            Logger.LogSection(LogSection.QueueScanning, LogLevel.Error, ex, null, LoggingType.Service);
        }
    }


    #region GetCounterFromQueue
    /// <summary>
    /// Takes the first queued asset ID from the repository and deletes its queue row before
    /// processing. An asset that fails later is therefore not retried unless it is queued again.
    /// Every exception returns null, which StartScanning treats the same as an empty queue.
    /// </summary>
    private ScanningAsset GetCounter(IDbConnection conn)
    {
        try
        {
            _db.OpenConn(conn);
            var assetId = _scanConfig.SqlRepository.GetFirstTsysWarranty(_db, conn);
            if (assetId == null)
                return null;

            _db.ExecuteNonQuery(conn, "delete from TsysWarrantyQueue where assetId = @assetId", _db.NewDBParameter("@assetId", assetId.ToString()));

            // The asset carries only its ID and scan method. CheckIfAssetTypeIsServerForCollector
            // loads the rest.
            var scanningAsset = _assetFactory.Create();
            scanningAsset.AssetID = assetId.ToString();
            scanningAsset.ScanMethod = ScanMethod.Counter;
            scanningAsset.ScanMethodDescription = "Warranty";

            return scanningAsset;
        }
        catch (Exception)
        {
            return null;
        }


    }
    #endregion


    #endregion

    #region LastScanTime

    /// <summary>
    /// Upserts the warranty entry in TsysLastscan: a count decides between UPDATE and INSERT. The
    /// duration is stored as TotalSeconds, so 1.5 seconds is stored as 1.5. Failures are logged and
    /// do not stop the calling loop.
    /// </summary>
    private void SaveLastScanTime(IDbConnection conn, TimeSpan scanTime, string assetID)
    {
        try
        {
            _db.OpenConn(conn);
            string sql;
            // The cast to int means the COUNT result must come back as an int.
            if ((int)_db.ExecuteScalar(conn, "select COUNT(1) from TsysLastscan s where s.AssetID =@AssetId and CFGCode = @cfgcode",
                _db.NewDBParameter("@AssetId", assetID), _db.NewDBParameter("@cfgcode", 69)) > 0)
            {
                sql = "UPDATE TsysLastscan SET lasttime=@lasttime,scantime=@scantime WHERE AssetID=@AssetID AND CFGcode=@cfgcode";
            }
            else
            {
                sql = "INSERT INTO TsysLastscan (AssetID, CFGcode, lasttime, Scantime) VALUES (@AssetID, @cfgcode, @lasttime, @scantime)";
            }

            _db.ExecuteNonQuery(conn, sql,
                 _db.NewDBParameter("@lasttime", _dateTimeService.GetDatabaseDateTime()),
                 _db.NewDBParameter("@AssetID", assetID),
                 _db.NewDBParameter("@cfgcode", 69), //Warranty ID
                 _db.NewDBParameter("@scantime", scanTime.TotalSeconds)
                 );
        }
        catch (Exception ex)
        {
            Logger.LogSection(LogSection.QueueScanning, LogLevel.Error, ex, "Warranty last scanned.", LoggingType.Service);
        }
    }

    #endregion
}
