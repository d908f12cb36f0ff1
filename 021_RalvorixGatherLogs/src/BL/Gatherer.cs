/*
 * Runs the selected diagnostic scans and packs their output into one zip file. The constructor
 * finds the install folder in the registry. When the config there yields a connection string, it
 * also builds a Database wrapper. PerformScans walks the chosen parameters and screens each one
 * with PreFlightCheck. It then dispatches on ScanItem to a collector that appends file contents,
 * oversized-file references or DataTables to three instance lists. SaveScans only zips whatever
 * those lists hold at that moment, so it belongs after PerformScans.
 */
using Ralvorix.GatherLogs.DL;
using Ralvorix.GatherLogs.Domain;
using Ralvorix.GatherLogs.Encryption;
using Ralvorix.GatherLogs.Enums;
using Ralvorix.GatherLogs.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;

namespace Ralvorix.GatherLogs.BL
{
    [SuppressMessage("ReSharper", "UnusedMember.Local")]
    internal class Gatherer
    {
        #region ClassVars

#pragma warning disable SA1201 // Eases readability

        /// <summary>
        /// These helpers are static, so every Gatherer instance shares the same logger, printer,
        /// fetchers, registry reader and encryptor.
        /// </summary>
        private static readonly Logger Log = new Logger();
        private static readonly Print Printer = new Print();
        private static readonly ConfigFileMethods ConfigFile = new ConfigFileMethods();
        private static readonly LogFilesFetcher LogFileFetcher = new LogFilesFetcher();
        private static readonly ZipStreamMethods ZipMethods = new ZipStreamMethods();
        private static readonly RegistryMethods RegistryMethods = new RegistryMethods();
        private static readonly EventViewer EventViewer = new EventViewer();
        private static readonly DataEncryption Encryptor = new DataEncryption();

#pragma warning restore SA1201 // Eases readability

        /// <summary>
        /// GetLsAgentLogs looks up these names directly under the agent install folder and fetches
        /// each one by exact name, not by pattern.
        /// </summary>
        private readonly string[] _agenttxtFiles = { "Agent_Caught_Exceptions.txt", "Agent_Status_Report.txt", "DeploymentAssistantCaughtExceptions.txt" };

        private readonly string _ralvorixInstallLocation;
        private readonly string _ralvorixScanFolder;
        private readonly List<InputParameter> _setScans;
        private readonly Database _sqlDb;

        /// <summary>
        /// These scans read files under the install folder, so PreFlightCheck skips them when no
        /// install location was found.
        /// </summary>
        private readonly List<ScanItem> _fileScanTypes = new List<ScanItem>
        {
            ScanItem.ServiceErrorLog,
            ScanItem.WebsiteErrorLog,
            ScanItem.SyncErrorLog,
            ScanItem.LocalDbLogs,
            ScanItem.InstallLogs,
        };

        /// <summary>
        /// These scans query the database, so they are skipped both when the install location is
        /// empty and when no Database could be built.
        /// </summary>
        private readonly List<ScanItem> _dbScanTypes = new List<ScanItem>
        {
            ScanItem.LargestTables,
            ScanItem.ConfigurationInformation,
            ScanItem.LicenseInformation,
        };

        /// <summary>
        /// Together with the next two lines, this holds the collected results: file contents,
        /// database tables keyed by result name, and (relative path, label) pairs for files too big
        /// to embed. SaveScans passes all three to the zip writer.
        /// </summary>
        private List<LogFileResult> _fileListResult = new List<LogFileResult>();
        private Dictionary<string, DataTable> _dbResultsList = new Dictionary<string, DataTable>();
        private List<Tuple<string, string>> _bigFileList = new List<Tuple<string, string>>();

        #endregion

        #region Constructor

        /// <summary>
        /// The connection string is read from the config under the install folder. When it comes
        /// back null or empty, _sqlDb stays null, and PreFlightCheck later uses that to drop
        /// database scans.
        /// </summary>
        internal Gatherer(string ralvorixScanFolder, List<InputParameter> setScans)
        {
            this._ralvorixScanFolder = ralvorixScanFolder;
            this._ralvorixInstallLocation = RegistryMethods.GetRalvorixInstallLocation();

            this._setScans = setScans;

            var connString = ConfigFile.FetchConnectionString(this._ralvorixInstallLocation);

            if (!string.IsNullOrEmpty(connString))
            {
                this._sqlDb = new Database(connString);
            }

        }
        #endregion

        #region Public methods
        internal void PerformScans()
        {
            // Only the file and database results are reset here; _bigFileList keeps entries added
            // by earlier calls on the same instance.
            this._fileListResult = new List<LogFileResult>();
            this._dbResultsList = new Dictionary<string, DataTable>();

            Printer.ConsoleMessage(string.Empty);

            foreach (var scan in this._setScans)
            {
                // A scan that is unselected, set to None, or missing a prerequisite is skipped
                // without a success message.
                if (!this.PreFlightCheck(scan))
                {
                    continue;
                }

                Printer.Info($"Let's do a {scan.Name} scan...");

                // scanResult only drives the success message, so a scan that found nothing prints
                // no success line. Any exception is caught below, so one failing scan does not
                // stop the remaining ones.
                var scanResult = false;
                try
                {
                    switch (scan.ScanItem)
                    {

                        case ScanItem.ServiceErrorLog:
                            // Both service folders are collected, but only the first folder's
                            // outcome sets scanResult; the InfraAgents files are still added to
                            // the results.
                            scanResult = this.GetLogFiles(Path.Combine(this._ralvorixInstallLocation, @"log"), @"*.txt");
                            this.GetLogFiles(Path.Combine(this._ralvorixInstallLocation, @"log\InfraAgents"), @"*.txt");
                            break;
                        case ScanItem.WebsiteErrorLog:
                            // The path climbs one level above the install folder to a sibling
                            // logfiles folder and gathers .log files rather than .txt.
                            scanResult = this.GetLogFiles(Path.Combine(this._ralvorixInstallLocation, @"..\logfiles"), @"*.log");
                            break;
                        case ScanItem.SyncErrorLog:
                            scanResult = this.GetLogFiles(Path.Combine(this._ralvorixInstallLocation, @"log\syncService"), @"*.txt");
                            break;
                        case ScanItem.LicenseInformation:
                            scanResult = this.GetLicenseInformation();
                            break;
                        case ScanItem.LargestTables:
                            scanResult = this.GetTop10Tables();
                            break;
                        case ScanItem.LocalDbLogs:
                            scanResult = this.GetLogFiles(Path.Combine(this._ralvorixInstallLocation, @"Server\SQL Server"), @"*.txt");
                            break;
                        case ScanItem.InstallLogs:
                            scanResult = this.GetInstallLogs();
                            break;
                        case ScanItem.EventViewerLogs:
                            scanResult = this.GetEventViewerLogs();
                            break;
                        case ScanItem.ConfigurationInformation:
                            scanResult = this.GetConfigInfo();
                            break;
                        case ScanItem.LsAgentLogs:
                            scanResult = this.GetLsAgentLogs();
                            break;
                        // TestToolsLog is in neither _fileScanTypes nor _dbScanTypes, so
                        // PreFlightCheck lets it run even when no install location was found.
                        case ScanItem.TestToolsLog:
                            scanResult = this.GetLogFiles(Path.Combine(this._ralvorixInstallLocation, "TestTools"), @"*.txt");
                            break;
                    }

                    if (scanResult)
                    {
                        Printer.Success($"{scan.Name} scan done...");
                    }

                    Printer.ConsoleMessage(string.Empty);
                }
                catch (Exception ex)
                {
                    Printer.Error(ex);
                }
            }
        }

        /// <summary>
        /// The archive name combines the machine name and a formatted date and is placed in the
        /// scan folder. The tool's own log file and the big-file references are written alongside
        /// the collected results.
        /// </summary>
        internal void SaveScans()
        {
            var zipFileName = $"GatherLogOutput_{Environment.MachineName}_{Utils.GetFormattedDate()}.zip";
            var destinationFile = Path.Combine(this._ralvorixScanFolder, zipFileName);

            Printer.Info($"Saving results to file: {destinationFile}");

            ZipMethods.SaveToZipFile(destinationFile, this._fileListResult, this._dbResultsList, Log.GetLogFileLocation(), this._bigFileList);
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Checks run in a fixed order. First come unselected or None scans, then file and database
        /// scans without an install location, then database scans without a Database. A database
        /// scan with no install location therefore gets the "not installed" warning, not the SQL
        /// one.
        /// </summary>
        private bool PreFlightCheck(InputParameter scan)
        {
            if (scan.ScanItem == ScanItem.None || !scan.IsSetToScan)
            {
                return false;
            }

            if (string.IsNullOrEmpty(this._ralvorixInstallLocation))
            {
                if (this._fileScanTypes.Contains(scan.ScanItem) || this._dbScanTypes.Contains(scan.ScanItem))
                {
                    Printer.Warning($"Skipping {scan.Name} because Ralvorix is not installed!");
                    return false;
                }
            }

            if (this._sqlDb == null && this._dbScanTypes.Contains(scan.ScanItem))
            {
                Printer.Warning($"Skipping {scan.Name} because the SQL connection failed!");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Accepts either a folder or a single file path. fileType serves as the search pattern for
        /// folders and is passed on as the label for single files.
        /// </summary>
        private bool GetLogFiles(string path, string fileType)
        {
            var output = false;

            if (Directory.Exists(path))
            {
                // Recurses once per matching file at the folder's top level. The non-short-circuit
                // | makes every file get processed, and the result is true if any one was
                // collected. Example: a.txt fetched and b.txt returning null gives false | true =
                // true.
                return Directory.GetFiles(path, fileType).Aggregate(output, (found, file) => this.GetLogFiles(file, fileType) | found);
            }

            // A path that is neither an existing folder nor a file only produces a warning and
            // returns false.
            if (!File.Exists(path))
            {
                Printer.Warning($"File not found... {path} skipping this...");
                return output;
            }

            var fileSize = new FileInfo(path).Length;

            // Files over 157286400 bytes are not read as text. They go to the zip helper as a
            // separate temp archive and are remembered by relative path, counting as collected
            // only when that path is non-empty.
            if (fileSize > 157286400L)
            {
                Printer.Info($"File is too large ({fileSize}), saving it as separate download [{path}]");
                var relativeFilePath = ZipMethods.AddTempZipFile(path);

                if (!string.IsNullOrEmpty(relativeFilePath))
                {
                    this._bigFileList.Add(new Tuple<string, string>(relativeFilePath, fileType));
                    output = true;
                }
            }
            else
            {
                // Smaller files are read through the fetcher; a null result adds nothing and
                // leaves the return value false.
                var logFileResult = LogFileFetcher.FetchSingleFile(path, fileType);

                if (logFileResult != null)
                {
                    output = true;
                    this._fileListResult.Add(logFileResult);
                }
            }

            return output;
        }

        /// <summary>
        /// Collects installer text files from the install folder, passing the same pattern as both
        /// arguments. Returns true when at least one result came back.
        /// </summary>
        private bool GetInstallLogs()
        {
            var output = false;

            var installLogs = LogFileFetcher.FetchMultipleFiles(this._ralvorixInstallLocation, @"Installer*.txt", @"Installer*.txt");

            foreach (var fileResult in installLogs)
            {
                this._fileListResult.Add(fileResult);
                output = true;
            }

            return output;
        }

        /// <summary>
        /// This runs only after PreFlightCheck has confirmed that _sqlDb exists. Any table that
        /// still has a Password column after Database has stripped its listed columns gets each
        /// value replaced by Base64 ciphertext before it is stored.
        /// </summary>
        private bool GetConfigInfo()
        {
            var output = false;

            var configInfo = this._sqlDb.GetConfigInfo();

            foreach (var config in configInfo)
            {
                if (config.Value.Columns.Contains("Password"))
                {
                    foreach (DataRow row in config.Value.Rows)
                    {
                        row["Password"] = Encryptor.Encrypt(row["Password"].ToString());
                    }
                }

                // Each table is stored under a ConfigInfo_ key. Dictionary.Add throws if that key
                // already exists, for example when the same scan appears twice in one run, and the
                // per-scan catch then reports it.
                this._dbResultsList.Add($"ConfigInfo_{config.Key}", config.Value);
                output = true;
            }

            return output;
        }

        /// <summary>
        /// With no agent install location the method returns false without any warning. Otherwise
        /// each of the three names is fetched with the label LsAgent, and output latches to true
        /// after the first success while later files are still fetched.
        /// </summary>
        private bool GetLsAgentLogs()
        {
            var output = false;

            var agentInstallLocation = RegistryMethods.GetLsAgentInstallLocation();

            if (!string.IsNullOrEmpty(agentInstallLocation))
            {
                foreach (var agentLog in this._agenttxtFiles)
                {
                    var agentOutput = this.GetLogFiles(Path.Combine(agentInstallLocation, agentLog), @"LsAgent");

                    if (!output)
                    {
                        output = agentOutput;
                    }
                }
            }

            return output;
        }

        /// <summary>
        /// Exports the system and then the application event log to CSV files in a temp folder,
        /// then collects each file through GetLogFiles. Both are always attempted, and the scan is
        /// true if either file was collected. It needs neither the install location nor the
        /// database.
        /// </summary>
        private bool GetEventViewerLogs()
        {
            var tempFile = Utils.GetTempDirectory();

            var fileSystemEventViewer = Path.Combine(tempFile, @"eventviewer_system.csv");
            var fileApplicationEventViewer = Path.Combine(tempFile, @"eventviewer_application.csv");

            Printer.Info(@"Gathering System Event Viewer logs..");
            EventViewer.GetSystemEventLogs(fileSystemEventViewer);
            var systemViewerResult = this.GetLogFiles(fileSystemEventViewer, @"EvenViewer Logs");
            Printer.Info(@"Gathering Application Event Viewer logs..");
            EventViewer.GetApplicationEventLogs(fileApplicationEventViewer);
            var applicationViewerResult = this.GetLogFiles(fileApplicationEventViewer, @"EvenViewer Logs");

            return systemViewerResult | applicationViewerResult;
        }

        /// <summary>
        /// Turns the stored license key into a one-row table of status, order details, expiry,
        /// grace days and asset counts. If no key is found, it warns and returns false.
        /// </summary>
        private bool GetLicenseInformation()
        {
            var output = false;

            var licenseKey = this._sqlDb.GetLicenseKey();

            if (string.IsNullOrEmpty(licenseKey))
            {
                Printer.Warning("! Could not retrieve license key !");
            }
            else
            {
                var licenceObject = new License(licenseKey);

                var resultsTable = new DataTable();
                resultsTable.Columns.Add("Status");
                resultsTable.Columns.Add("OrderReference");
                resultsTable.Columns.Add("OrderedBy");
                resultsTable.Columns.Add("ValidTo");
                resultsTable.Columns.Add("GraceDaysLeft");
                resultsTable.Columns.Add("Assets");
                resultsTable.Columns.Add("AssetsDbCount");

                var resultsRow = resultsTable.NewRow();

                resultsRow["Status"] = licenceObject.Status;
                resultsRow["OrderReference"] = licenceObject.OrderReference;
                resultsRow["OrderedBy"] = licenceObject.Orderedby;
                resultsRow["ValidTo"] = Utils.GetFormattedDate(licenceObject.Validto);
                // If ValidTo is on or before today's date, the license's own grace days are used.
                // Otherwise it shows the whole days until ValidTo, truncated by TimeSpan.Days: 10
                // days and 6 hours away gives "10", and ValidTo at the next midnight seen from
                // noon gives "0".
                resultsRow["GraceDaysLeft"] = (licenceObject.Validto <= DateTime.Now.Date)
                    ? licenceObject.GraceDaysLeft
                    : (licenceObject.Validto - DateTime.Now).Days.ToString();
                resultsRow["Assets"] = licenceObject.GetAssetLimit();
                // AssetsDbCount is -1 when the count query returns no row.
                resultsRow["AssetsDbCount"] = this._sqlDb.GetLicensedAssets();

                resultsTable.Rows.Add(resultsRow);

                this._dbResultsList.Add("LicenseInformation", resultsTable);

                output = true;
            }

            return output;
        }

        /// <summary>
        /// The table is stored only when at least one row came back; an empty result adds nothing
        /// and reports false.
        /// </summary>
        private bool GetTop10Tables()
        {
            var dataTable = this._sqlDb.GetTop10Tables();

            if (dataTable.Rows.Count > 0)
            {
                this._dbResultsList.Add("Top10LargestTables", dataTable);
                return true;
            }

            return false;
        }
        #endregion
    }
}
