/*
 * Runs several per-asset scan sections for a computer: Windows certificates, OS version and build,
 * event log, performance counters and Exchange detection, plus merging of AWS assets that share a
 * MAC address and memory-usage logging. Each section reads from the remote machine through
 * injected scanning services and writes results through the shared database connection passed in
 * by the caller. The event log and performance counter scans follow the same order: mark last
 * tried, clear old scan errors, check WMI, refresh the last-scanned times, scan, mark last seen.
 * Both of them always save the scanned credentials at the end, whether or not WMI connected.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Management;
using System.Security;
using System.Security.Principal;
using Ralvorix.Scanning.Extensions;
using PrineMex.DL;
using PrineMex.Domain;
using PrineMex.Domain.CertificateScanning;
using PrineMex.Domain.Enums;
using PrineMex.Domain.PerformanceCounters;
using PrineMex.Domain.Registry;
using PrineMex.Domain.Scanning;
using PrineMex.Logging;
using PrineMex.Utilities;
using PrineMex.Utilities.BaseClasses;
using PrineMex.Utilities.Credentials;
using PrineMex.Utilities.Encryption;
using PrineMex.Utilities.Strings;
using PrineMex.BaseClasses;
using PrineMex.Interfaces;
using Microsoft.VisualBasic.Devices;

internal sealed partial class ComputerScanner : IComputerScanning
{
    /// <summary>
    /// Tries each Windows credential in turn until one completes a certificate scan. The scan
    /// replaces the asset's stored certificates and then records the last scan time for the
    /// CERTIFICATES section.
    /// </summary>
    private void ScanWindowsCertificates(IScanningAsset scanAsset, IDbConnection connection)
    {
        // Stops before any work when scanning was cancelled or the CERTIFICATES section is not
        // due, so the last scan time is not touched in that case.
        if (scanAsset.StopScanning || !scanAsset.OkToScan("CERTIFICATES"))
        {
            return;
        }

        int currentCred = 0;
        List<ICredential> credentials = scanAsset.Credentials.Get(CredentialFamily.Windows);
        // With no Windows credentials the method also returns before UpdateLastScan, so the
        // section keeps its previous last scan time.
        if (credentials.Count <= 0)
        {
            return;
        }

        // The timestamp is taken from the database clock before any credential is tried, so the
        // recorded last scan time marks the start of the attempt, not its end.
        DateTime scanDateTime = dateTimeService.GetDatabaseDateTime();
        bool scanCompleted = false;
        // Makes sure the NoDataFound asset error is added at most once per call, even if several
        // credentials each hit the same network path error.
        bool authenticationFailedErrorCreated = false;
        // The loop ends either on the first success or once every credential has been tried. For
        // example, with three credentials where the first throws and the second succeeds, the
        // third is never used.
        while (!scanCompleted && credentials.Count != currentCred)
        {
            try
            {
                using (WindowsImpersonationContext wicCred = Token.Impersonate(scanAsset, credentials[currentCred].Username,
                           credentials[currentCred].Password))
                {
                    if (wicCred == null)
                    {
                        // The continue still runs the finally block, so currentCred advances and
                        // RevertToSelf is called; without that the loop would retry the same
                        // credential forever.
                        continue;
                    }

                    // Stored certificates are removed before the new scan runs. If the scan then
                    // throws, the asset keeps no certificates until a later credential or a later
                    // scan saves them.
                    certificateScanning.RemoveCertificatesByAssetId(scanAsset.AssetIdNumeric, null);

                    Logger.LogSection(LogSection.CertificateScanning, LogLevel.Detail, scanAsset,
                        "Starting Windows certificate scan.");

                    IList<Certificate> certificates = certificateScanning.ScanCertificates(scanAsset,
                        credentials[currentCred]).ToList();

                    // The scanner returns locations without an owner, so every location is stamped
                    // with this asset's numeric id before saving.
                    foreach (CertificateLocation certLocation in certificates.SelectMany(c => c.Locations))
                    {
                        certLocation.AssetId = scanAsset.AssetIdNumeric;
                    }

                    // The per-certificate detail log is only built when detail logging is enabled
                    // for this section. Every field is encrypted before it is written, so plain
                    // certificate data never reaches the log.
                    if (Logger.ShouldBeLogged(LogSection.CertificateScanning, LogLevel.Detail))
                    {
                        DataEncryption enc = new DataEncryption();
                        int totalScannedCountForLogging = 0;
                        foreach (Certificate c in certificates)
                        {
                            foreach (CertificateLocation location in c.Locations)
                            {
                                Logger.LogSection(
                                    LogSection.CertificateScanning,
                                    LogLevel.Detail,
                                    scanAsset,
                                    "Certificate Folder: " +
                                    enc.Encrypt(location.Folder) +
                                    " - Thumbprint: " +
                                    enc.Encrypt(c.Thumbprint) +
                                    " - Serial: " +
                                    enc.Encrypt(c.Serial) +
                                    " - Subject: " +
                                    enc.Encrypt(c.SubjectName) +
                                    " - Issuer: " +
                                    enc.Encrypt(c.IssuerName)
                                    + " was scanned.");

                                // The total counts locations, not certificates. A certificate
                                // found in two folders counts twice.
                                totalScannedCountForLogging++;
                            }
                        }

                        Logger.LogSection(LogSection.CertificateScanning, LogLevel.Detail, scanAsset,
                            $"Total scanned certificates: {totalScannedCountForLogging}.");
                    }

                    // The certificates are only saved once the scan and the id stamping have
                    // finished. After this point the loop ends, because scanCompleted is set.
                    certificateScanning.SaveCertificates(certificates, null);

                    Logger.LogSection(LogSection.CertificateScanning, LogLevel.Detail, scanAsset,
                        "Finished Windows certificate scan.");
                    scanCompleted = true;
                }
            }
            catch (UnauthorizedAccessException uaeEx)
            {
                Logger.LogSection(LogSection.CertificateScanning, LogLevel.Error,
                    scanAsset, uaeEx,
                    "Invalid credentials or insufficient permissions to scan the asset with asset id " + scanAsset.AssetID + ".");
            }
            catch (SecurityException seEx)
            {
                Logger.LogSection(LogSection.CertificateScanning, LogLevel.Error,
                    scanAsset, seEx,
                    "Invalid credentials or insufficient permissions to scan the asset with asset id " + scanAsset.AssetID + ".");
            }
            catch (IOException ioEx)
            {
                string msg = "An unexpected error occurred while scanning Windows certificates.";

                // some known ones
                if (ioEx.Message.CaseInsensitiveContains("The network path was not found"))
                {
                    if (!authenticationFailedErrorCreated)
                    {
                        AssetError authError = new AssetError()
                        {
                            AssetId = scanAsset.AssetIdNumeric,
                            Errortype = AssetErrorType.NoDataFound,
                            ErrorText = "No information found"
                        };
                        assetErrorManager.Add(authError, null);

                        authenticationFailedErrorCreated = true;
                    }

                    msg = "An error occurred while scanning Windows certificates for the asset with asset id " +
                          scanAsset.AssetID + ": cannot read System Certificates from the registry.";
                }

                Logger.LogSection(LogSection.CertificateScanning, LogLevel.Error, scanAsset, ioEx, msg);
            }
            catch (Exception e)
            {
                Logger.LogSection(LogSection.CertificateScanning, LogLevel.Error,
                    scanAsset, e, "An unexpected error occurred while scanning Windows certificates.");
            }
            finally
            {
                // Runs after every attempt, whether it succeeded, failed or skipped, so each
                // credential is tried exactly once and the impersonation is always undone before
                // the next attempt.
                currentCred++;
                Token.RevertToSelf();
            }
        }

        // Runs even when every credential failed, so a failed scan still counts as this section's
        // last scan at scanDateTime.
        scanAsset.UpdateLastScan("CERTIFICATES", scanDateTime, connection, database);
    }

    /// <summary>
    /// Reads the OS release and build from the remote registry, falling back from the WOW6432Node
    /// keys to the native keys, and then to DisplayVersion. The method stores both values on the
    /// asset and in tblAssets.
    /// </summary>
    private void ScanOsVersion(ScanningAsset scanAsset, IDbConnection connection)
    {
        // The WOW6432Node ReleaseId value is tried first. A missing value comes back as the text
        // "not found", which the checks below look for.
        scanAsset.OSVersion = registryScanning.GetRemoteVariable(scanAsset, RegistryValues.ReleaseId(useWow64Key: true).RegHive,
            RegistryValues.ReleaseId(useWow64Key: true).Key,
            RegistryValues.ReleaseId(useWow64Key: true).Value);
        scanAsset.OSBuildNumber = registryScanning.GetRemoteVariableDWORD(scanAsset,
            (uint)RegistryValues.Ubr(useWow64Key: true).RegHive,
            RegistryValues.Ubr(useWow64Key: true).Key,
            RegistryValues.Ubr(useWow64Key: true).Value);
        Logger.LogSection(LogSection.ComputerScanning, LogLevel.Detail, scanAsset,
            "OS version found in WOW6432Node for ReleaseId: " + scanAsset.OSVersion);
        Logger.LogSection(LogSection.ComputerScanning, LogLevel.Detail, scanAsset,
            "OS build found in WOW6432Node for CurrentVersion: " + scanAsset.OSBuildNumber);
        // The build falls back from the WOW64 UBR to the native UBR, then to "0", so a non-empty
        // build number is always written to the database.
        if (string.IsNullOrWhiteSpace(scanAsset.OSBuildNumber))
        {
            scanAsset.OSBuildNumber = registryScanning.GetRemoteVariableDWORD(scanAsset,
                (uint)RegistryValues.Ubr(useWow64Key: false).RegHive,
                RegistryValues.Ubr(useWow64Key: false).Key,
                RegistryValues.Ubr(useWow64Key: false).Value);
            Logger.LogSection(LogSection.ComputerScanning, LogLevel.Detail, scanAsset,
                "OS build found for CurrentVersion: " + scanAsset.OSBuildNumber);
            if (string.IsNullOrWhiteSpace(scanAsset.OSBuildNumber))
            {
                scanAsset.OSBuildNumber = "0";
            }
        }

        // The null-conditional chain makes a null OSVersion compare unequal here, so a null skips
        // this retry and is caught by the DisplayVersion check below.
        if (scanAsset.OSVersion?.ToLowerInvariant()?.Trim() == "not found")
        {
            scanAsset.OSVersion = registryScanning.GetRemoteVariable(scanAsset, RegistryValues.ReleaseId(useWow64Key: false).RegHive,
                RegistryValues.ReleaseId(useWow64Key: false).Key,
                RegistryValues.ReleaseId(useWow64Key: false).Value);
            Logger.LogSection(LogSection.ComputerScanning, LogLevel.Detail, scanAsset,
                "OS version found for ReleaseId: " + scanAsset.OSVersion);
            if (scanAsset.OSVersion?.ToLowerInvariant()?.Trim() == "not found")
            {
                // A value still reading "not found" after both keys becomes null, so that text is
                // never stored as the version.
                scanAsset.OSVersion = null;
            }
        }

        // Scan Display Version key if release id does not exist or is invalid
        if (string.IsNullOrEmpty(scanAsset.OSVersion) ||
            scanAsset.OSVersion.ToLowerInvariant().Trim() == "not found" ||
            scanAsset.OSVersion == "2009")
        {
            string releaseDisplayVersion = registryScanning.GetRemoteVariable(scanAsset,
                RegistryValues.DisplayVersion(useWow64Key: true).RegHive,
                RegistryValues.DisplayVersion(useWow64Key: true).Key,
                RegistryValues.DisplayVersion(useWow64Key: true).Value);
            Logger.LogSection(LogSection.ComputerScanning, LogLevel.Detail, scanAsset,
                "OS version found in WOW6432Node for DisplayVersion: " + releaseDisplayVersion);
            if (string.IsNullOrEmpty(releaseDisplayVersion) ||
                releaseDisplayVersion.ToLowerInvariant() == "not found")
            {
                releaseDisplayVersion = registryScanning.GetRemoteVariable(scanAsset,
                    RegistryValues.DisplayVersion(useWow64Key: false).RegHive,
                    RegistryValues.DisplayVersion(useWow64Key: false).Key,
                    RegistryValues.DisplayVersion(useWow64Key: false).Value);
                Logger.LogSection(LogSection.ComputerScanning, LogLevel.Detail, scanAsset,
                    "OS version found for DisplayVersion: " + releaseDisplayVersion);
            }

            // OSVersion is only overwritten when DisplayVersion gives a real value, so a failed
            // DisplayVersion lookup keeps whatever ReleaseId produced, which may be null.
            if (!string.IsNullOrEmpty(releaseDisplayVersion) &&
                releaseDisplayVersion.ToLowerInvariant().Trim() != "not found")
            {
                scanAsset.OSVersion = releaseDisplayVersion;
            }
        }

        // A failed update is only written to the debug log and not rethrown, so the caller's scan
        // carries on with the in-memory values already set on the asset.
        try
        {
            database.ExecuteNonQuery(connection,
                "UPDATE tblAssets SET buildnumber = @buildnumber, version = @version WHERE AssetID = @assetid",
                database.NewDBParameter("@buildnumber", scanAsset.OSBuildNumber),
                database.NewDBParameter("@version", scanAsset.OSVersion),
                database.NewDBParameter("@assetid", scanAsset.AssetIdNumeric));
        }
        catch (Exception ex)
        {
            Logger.DBG(ex, "Error updating build and version during normal scan");
        }
    }

    /// <summary>
    /// Scans the remote event log over WMI. Last seen is only written when the scan succeeds, while
    /// last tried and the saved credentials are written on every call.
    /// </summary>
    private void ScanEventLog(ScanningAsset scanAsset, IDbConnection connection)
    {
        Logger.LogSection(LogSection.EventLogScanning, LogLevel.Detail, scanAsset,
            "Starting eventlog scan");

        WriteLastTried(scanAsset, connection);

        DeleteOldScanErrors(scanAsset, connection);

        if (CheckWMI(@"root\cimv2", scanAsset, connection, CheckComputerNameMatch) == true)
        {
            try
            {
                // The Windows version is refreshed before the last scanned times are loaded, and
                // both happen before LsEventLog, which reads the asset's state.
                wmiScanning.GetWindowsVersion(scanAsset, connection, false);
                using (var scanContext = new DatabaseContext(connection))
                {
                    // The context only wraps the shared connection for this one query and is
                    // disposed straight after.
                    scanAsset.SectionLastScannedTimes = assetManager.GetLastScannedTimes(scanAsset.AssetIdNumeric, scanContext);
                }

                eventLogScanning.LsEventLog(scanAsset, "EVENTLOG", connection);

                WriteLastSeen(scanAsset, connection);
                Logger.LogSection(LogSection.EventLogScanning, LogLevel.Detail, scanAsset,
                    "Successfully scanned eventlog");
            }
            catch (Exception ex)
            {
                Logger.LogSection(LogSection.EventLogScanning, LogLevel.Detail, scanAsset,
                    "Error scanning eventlog");
                Logger.Info(scanAsset, ex, "Error during event scan");
            }
        }
        else
        {
            Logger.LogSection(LogSection.EventLogScanning, LogLevel.Detail, scanAsset,
                "Could not connect to perform eventlog scan");
        }

        // Runs on success, failure and WMI connection failure alike.
        scannedCredentialsManager.SaveScannedCredentials(scanAsset, connection);
    }

    /// <summary>
    /// Reads performance counters over the asset's WMI connection and saves them with the database
    /// time. The method then marks the asset seen and performance-scanned.
    /// </summary>
    private void ScanPerformanceCounters(ScanningAsset scanAsset, IDbConnection connection)
    {
        Logger.LogSection(LogSection.PerformanceCounters, LogLevel.Detail, scanAsset,
            "Starting performance counters scan");

        WriteLastTried(scanAsset, connection);

        DeleteOldScanErrors(scanAsset, connection);

        if (CheckWMI(@"root\cimv2", scanAsset, connection, CheckComputerNameMatch) == true)
        {
            try
            {
                using (var scanContext = new DatabaseContext(connection))
                {
                    scanAsset.SectionLastScannedTimes = assetManager.GetLastScannedTimes(scanAsset.AssetIdNumeric, scanContext);
                }

                // Uses the WMI connection set up by CheckWMI and the metrics chosen for this
                // asset, so it must run only after CheckWMI returned true.
                PerformanceCountersScan performanceCounterScan = performanceCounters
                    .Scan(scanAsset.WmiInfo.OmsWMI, scanAsset.PerformanceMetrics);
                performanceCounterScan.AssetId = scanAsset.AssetIdNumeric;
                // The database clock is used instead of the local clock, keeping the saved time
                // consistent with other timestamps written by the database.
                performanceCounterScan.ScanDateTime = dateTimeService.GetDatabaseDateTime();
                performanceCounters.Save(performanceCounterScan, connection);

                WriteLastSeen(scanAsset, connection);
                // Both timestamps are written only after the save succeeds. An exception anywhere
                // above skips them.
                WriteLastPerformanceScan(scanAsset, connection);

                Logger.LogSection(LogSection.PerformanceCounters, LogLevel.Detail, scanAsset,
                    "Successfully scanned performance counters");
            }
            catch (ManagementException wmiException)
            {
                AssetError assetError = new AssetError()
                {
                    AssetId = scanAsset.AssetIdNumeric,
                    Errortype = AssetErrorType.ScanIssueFound,
                    ErrorText = "Scan issue found during performance scanning: " + wmiException.Message + "."
                };
                assetErrorManager.Add(assetError, null);

                Logger.LogSection(LogSection.PerformanceCounters, LogLevel.Warning,
                    scanAsset, "Error executing performance counters scan");
                Logger.Info(scanAsset, wmiException, "Error during performance counters scan");
            }
            catch (Exception ex)
            {
                Logger.LogSection(LogSection.PerformanceCounters, LogLevel.Warning,
                    scanAsset, "Error executing performance counters scan");
                Logger.Info(scanAsset, ex, "Error during performance counters scan");
            }
        }
        else
        {
            Logger.LogSection(LogSection.PerformanceCounters, LogLevel.Detail, scanAsset,
                "Could not connect to perform performance counters scan");
        }

        scannedCredentialsManager.SaveScannedCredentials(scanAsset, connection);
    }

    /// <summary>
    /// Merges an existing AWS-type asset into this one when both share a MAC address and this asset
    /// has no AWS instance of its own. The method then marks this asset's host type as AWS.
    /// </summary>
    public void AwsAssetCheckAndMerge(ScanningAsset scanAsset, IDbConnection connection)
    {
        // The merge goes ahead only if at least one other asset of type ComputerAws has this MAC.
        if (HasDuplicateMacAddress(scanAsset, connection) == false)
        {
            return;
        }

        // An asset that already owns a tblAWSInstance row is left alone.
        if (HasAwsInstance(scanAsset, connection))
        {
            return;
        }

        Logger.LogSection(LogSection.MergingAwsAssets, LogLevel.Detail, scanAsset,
            "Checking if AWS asset " + scanAsset.AssetUnique + " with id " + scanAsset.AssetID +
            " needs to be merged");

        ScanningAsset existingWindowsAsset = FindAssetByMac(connection, scanAsset);
        // merge an existing asset with the same mac address into this one
        if (existingWindowsAsset != null && !string.IsNullOrEmpty(existingWindowsAsset.AssetID) &&
            !existingWindowsAsset.AssetID.Equals("-1"))
        {
            MergeAwsAssetInto(existingWindowsAsset, scanAsset, connection);
            scanAsset.HostType = HostType.Aws;
        }
    }

    /// <summary>
    /// Counts MAC address rows owned by other assets of type ComputerAws, excluding this asset by
    /// its AssetUnique. Any count above zero counts as a duplicate.
    /// </summary>
    private bool HasDuplicateMacAddress(IScanningAsset scanAsset, IDbConnection connection)
    {
        int count = Utils.FixDbNullInt(database.ExecuteScalar(connection, @"SELECT COUNT(1) FROM tblAssetMacAddress
                INNER JOIN tblAssets ON tblAssets.AssetID = tblAssetMacAddress.AssetID
                WHERE tblAssetMacAddress.Mac = @mac AND AssetUnique != @assetUnique AND Assettype = @Assettype",
            database.NewDBParameter("@mac", scanAsset.Mac),
            database.NewDBParameter("@assetUnique", scanAsset.AssetUnique),
            database.NewDBParameter("@Assettype", AssetTypes.ComputerAws)));
        return count > 0;
    }

    /// <summary>
    /// True when at least one AWS instance row is linked to this asset's numeric id.
    /// </summary>
    private bool HasAwsInstance(IScanningAsset scanAsset, IDbConnection connection)
    {
        using (DataTable dt = database.ExecuteDataset(connection,
                   "SELECT instanceId FROM tblAWSInstance WHERE AssetId = @AssetId",
                   database.NewDBParameter("@AssetId", scanAsset.AssetIdNumeric)))
        {
            return dt.Rows.Count > 0;
        }
    }

    /// <summary>
    /// Moves the AWS instance rows from oldAsset to newAsset and deletes oldAsset from tblAssets.
    /// Merge logging and a comment are added first.
    /// </summary>
    private void MergeAwsAssetInto(IScanningAsset oldAsset, IScanningAsset newAsset,
        IDbConnection connection)
    {
        string msg = "Merged asset " + oldAsset.AssetID + " with asset unique " + oldAsset.AssetUnique +
                     " into asset " + newAsset.AssetID + " with asset unique " + newAsset.AssetUnique;
        Logger.LogSection(LogSection.MergingAwsAssets, LogLevel.Detail, newAsset, msg);

        // The merge comment is recorded before the rows are changed, while oldAsset still exists
        // in the database.
        assetMerger.AddMergeLoggingAndComment(oldAsset, newAsset, connection,
            "[MERGE] Merged Aws Asset " + oldAsset.AssetUnique + " into asset " + newAsset.AssetUnique);

        Logger.Info("[MERGE] " + msg);

        //reassign the aws table
        database.ExecuteNonQuery(connection, "UPDATE tblAWSInstance SET AssetId = @newAssetId WHERE AssetID = @oldAssetID",
            database.NewDBParameter("@newAssetId", newAsset.AssetIdNumeric),
            database.NewDBParameter("@oldAssetID", oldAsset.AssetIdNumeric));

        //delete the old instance from tblassets
        database.ExecuteNonQuery(connection, "DELETE FROM tblAssets WHERE AssetId = @AssetId",
            database.NewDBParameter("@AssetId", oldAsset.AssetIdNumeric));

        Logger.Info("Merge AWS Asset into Windows: deleting asset " + oldAsset.AssetUnique + " with id " + oldAsset.AssetID + ", merging into " +
                    newAsset.AssetUnique + " with id " + newAsset.AssetID);

        int resultCount = database.ExecuteNonQuery(connection, "DELETE FROM tblAssets WHERE AssetId = @AssetId",
            database.NewDBParameter("@AssetId", oldAsset.AssetID));
        Logger.Info($"Merge AWS Asset into Windows: affected rows: {resultCount}");
    }

    /// <summary>
    /// Looks up the first other ComputerAws asset with this MAC and returns it as a new
    /// ScanningAsset holding only AssetID and AssetUnique. The MAC is lowercased for this query.
    /// </summary>
    private ScanningAsset FindAssetByMac(IDbConnection connection, IScanningAsset scanAsset)
    {
        using (DataTable dt = database.ExecuteDataset(connection, @"SELECT tblAssets.AssetId, tblAssets.AssetUnique FROM tblAssetMacAddress
                JOIN tblAssets on tblAssets.AssetId = tblAssetMacAddress.AssetId
                WHERE tblAssetMacAddress.Mac = @macAddress AND tblAssets.AssetUnique != @assetUnique AND tblAssets.Assettype = @Assettype",
            database.NewDBParameter("@macAddress", scanAsset.Mac?.ToLower()),
            database.NewDBParameter("@assetUnique", scanAsset.AssetUnique),
            database.NewDBParameter("@Assettype", AssetTypes.ComputerAws)))
        {
            // A fresh asset is created even when nothing matches, so callers never receive null
            // and must check AssetID instead.
            ScanningAsset existingInstance = assetFactory.Create();
            if (dt != null && dt.Rows.Count > 0)
            {
                // When several assets match, only the first row returned is used, and no ORDER BY
                // fixes which one that is.
                existingInstance.AssetID = dt.Rows[0]["AssetId"].ToString();
                existingInstance.AssetUnique = dt.Rows[0]["AssetUnique"].ToString();
            }
            else
            {
                Logger.Info("No instance could be found that has a Mac Address of " + scanAsset.Mac);
            }

            return existingInstance;
        }
    }

    private void LogMemoryUsage(IScanningAsset scanningAsset)
    {
        Logger.LogSection(LogSection.ComputerScanning, LogLevel.Detail, scanningAsset, $"App Memory usage: {GetAppMemoryUsageMb()} MB");
        Logger.LogSection(LogSection.ComputerScanning, LogLevel.Detail, scanningAsset, $"Sys Virtual Memory usage: {GetVirtualMemoryUsagePercent()} %");
    }

    /// <summary>
    /// GetTotalMemory(true) forces a garbage collection before measuring. Integer division
    /// truncates the result, so for example 52,428,800 bytes gives 50 and 1,048,575 bytes gives 0.
    /// </summary>
    private static long GetAppMemoryUsageMb() => GC.GetTotalMemory(true) / 1024 / 1024;

    /// <summary>
    /// Returns the share of virtual memory in use as a whole percentage.
    /// </summary>
    private static double GetVirtualMemoryUsagePercent()
    {
        ComputerInfo computerInfo = new ComputerInfo();
        // The arithmetic runs on integers before the result becomes a double, so the fraction is
        // dropped. For example, with total 8000 and available 2000: (6000 * 100) / 8000 = 75,
        // while available 2001 also gives 74 rather than 74.9875.
        return (((computerInfo.TotalVirtualMemory - computerInfo.AvailableVirtualMemory) * 100) /
                computerInfo.TotalVirtualMemory);
    }

    /// <summary>
    /// Decides whether this asset should get an Exchange scan and, if it runs an Exchange service,
    /// queues one. The method performs no Exchange scan itself.
    /// </summary>
    private void ScanExchange(ScanningAsset scanningAsset, IDbConnection connection)
    {
        // Returns without logging when the asset is missing, has no unique id or IP address, or
        // scanning was stopped.
        if (scanningAsset == null || string.IsNullOrWhiteSpace(scanningAsset.AssetUnique) || scanningAsset.StopScanning
            || string.IsNullOrWhiteSpace(scanningAsset.IpAddress))
        {
            return;
        }

        if (scanConfig.LicenseCache.License.HasAccessToFeatures())
        {
            ScannedItemInterval tsysWaitTimeData = scanConfig.TsysWaitTime.GetData(82);
            // Only the Always and AlwaysAllowFailOver modes allow Exchange scanning; any other
            // mode is logged as disabled.
            if (tsysWaitTimeData.Mode != ScanItemMode.Always && tsysWaitTimeData.Mode != ScanItemMode.AlwaysAllowFailOver)
            {
                Logger.LogSection(LogSection.ComputerScanning, LogLevel.Detail, scanningAsset, "Exchange scanning is disabled.");
                return;
            }

            using (DatabaseContext context = new DatabaseContext(connection))
            {
                // The wait days and mode decide through IsScanNow whether the interval has passed.
                // If not, the method returns without logging.
                if (!exchangeManager.IsScanNow(scanningAsset.AssetIdNumeric, tsysWaitTimeData.WaitDays,
                    tsysWaitTimeData.Mode, context))
                {
                    return;
                }
            }

            List<ICredential> credentialsCollection = scanningAsset.Credentials.Get(CredentialFamily.Windows);

            // if it has an exchange service then queue an exchange scan
            if (exchangeManager.HasRunningExchangeService(scanningAsset.IpAddress, credentialsCollection))
            {
                // Queues a rescan of this asset with the ExchangeScanning method and all
                // performance metrics, using the same connection.
                RescanQueue.ScanAssetById(scanningAsset.AssetIdNumeric, ScanMethod.ExchangeScanning, false, connection, 0, 15, PerformanceMetrics.All);
            }
            else
            {
                Logger.LogSection(LogSection.Tsys, LogLevel.Detail, scanningAsset, "No Exchange services found.");
            }
        }
        else
        {
            Logger.LogSection(LogSection.ComputerScanning, LogLevel.Detail, scanningAsset, "Skipping Exchange scan due to outdated unlimited asset license.");
        }
    }
}
