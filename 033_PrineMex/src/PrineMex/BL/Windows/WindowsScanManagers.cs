using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Management;
using System.Security.Cryptography.X509Certificates;
using PrineMex.DL;
using PrineMex.Domain.CertificateScanning;
using PrineMex.Domain.DriverScanning;
using PrineMex.Domain.PerformanceCounters;
using PrineMex.Domain.Scanning;
using PrineMex.IBL.CertificateScanning;
using PrineMex.IBL.DriverScanning;
using PrineMex.IBL.PerformanceCounters;
using PrineMex.Logging;
using PrineMex.Utilities.Credentials;
using PrineMex.Utilities.Strings;
using PrineMex.Utilities.Wmi;
using Ralvorix.EF.Toolkit;
using Ralvorix.Scanning.DataSource;

namespace PrineMex.BL.CertificateScanning
{
    /// <summary>
    /// The certificates in the machine's certificate stores, read from its registry over WMI
    /// (HKLM\SOFTWARE\Microsoft\SystemCertificates\store\Certificates\thumbprint, value Blob); stored in
    /// tblCertificate once each by thumbprint, and tblCertificateLocation per asset and store.
    /// </summary>
    public class CertificateScanningManager : ICertificateScanningManager
    {
        /// <summary>
        /// The root key whose subkeys are the store names; each store lists its certificates under
        /// Certificates, one subkey per thumbprint.
        /// </summary>
        private const string StoresKey = @"SOFTWARE\Microsoft\SystemCertificates";

        /// <summary>
        /// Returns one Certificate per thumbprint, with a location for every store that holds it. A
        /// value that is missing or not binary, or a blob with no readable certificate, is skipped.
        /// </summary>
        public IEnumerable<Certificate> ScanCertificates(IScanningAsset asset, ICredential credential)
        {
            var options = new ConnectionOptions { Username = credential.Username, Password = credential.Password.SecureStringToString() };
            var scope = new ManagementScope($@"\\{asset.ScanDestination}\root\cimv2", options);
            scope.Connect();
            // Keyed case-insensitively, so a certificate found in several stores becomes one entry
            // with several locations.
            var found = new Dictionary<string, Certificate>(StringComparer.OrdinalIgnoreCase);
            foreach (var store in WmiUtils.GetRegistryKeysWithWmi(StoresKey, scope, options))
            {
                foreach (var thumbprint in WmiUtils.GetRegistryKeysWithWmi($@"{StoresKey}\{store}\Certificates", scope, options))
                {
                    if (WmiUtils.GetRegistryValueWithWmi($@"{StoresKey}\{store}\Certificates\{thumbprint}", "Blob", scope, options, false) is not byte[] blob) continue;
                    var certificate = ReadBlob(blob);
                    if (certificate == null) continue;
                    // The first store that holds a thumbprint supplies serial, subject and issuer;
                    // later stores only add a location.
                    if (!found.TryGetValue(thumbprint, out var known))
                    {
                        found[thumbprint] = known = new Certificate { Thumbprint = thumbprint, Serial = certificate.SerialNumber, SubjectName = certificate.Subject, IssuerName = certificate.Issuer };
                    }

                    known.Locations.Add(new CertificateLocation { AssetId = asset.AssetIdNumeric, Folder = store });
                }
            }

            return found.Values;
        }

        /// <summary>
        /// A store's blob is a list of properties (id, reserved, length, data); property 32 is the encoded certificate.
        /// </summary>
        internal static X509Certificate2 ReadBlob(byte[] blob)
        {
            // Each property has a 12-byte header: id at offset 0, a reserved field at 4, the data
            // length at 8. The loop stops when no full header is left.
            for (var i = 0; i + 12 <= blob.Length;)
            {
                int id = BitConverter.ToInt32(blob, i), length = BitConverter.ToInt32(blob, i + 8);
                // A negative length or one that runs past the end means a truncated blob, and
                // nothing further is read.
                if (length < 0 || i + 12 + length > blob.Length) return null;
                // For example, with property 32 first and a length of 900, the certificate is
                // bytes 12 to 911.
                if (id == 32) return new X509Certificate2(blob.Skip(i + 12).Take(length).ToArray());
                i += 12 + length;
            }

            return null;
        }

        public void RemoveCertificatesByAssetId(int assetId, IDbContext context = null) =>
            DL.Repositories.AssetRepository.Own(context, c => Sql.Run(c.Connection, "DELETE FROM tblCertificateLocation WHERE AssetID = @a", "@a", assetId));

        /// <summary>
        /// Certificates are matched on thumbprint, so one already stored is reused. Location rows
        /// are only inserted and never matched, so an asset's earlier rows stay unless
        /// RemoveCertificatesByAssetId runs first.
        /// </summary>
        public void SaveCertificates(IList<Certificate> certificates, IDbContext context = null) => DL.Repositories.AssetRepository.Own(context, c =>
        {
            foreach (var certificate in certificates)
            {
                // An insert runs only when no row has this thumbprint yet; its new id is what the
                // locations use.
                var id = Sql.Value(c.Connection, "SELECT CertificateID FROM tblCertificate WHERE Thumbprint = @t", "@t", certificate.Thumbprint)
                         ?? Sql.Insert(c.Connection, "INSERT INTO tblCertificate (Thumbprint, Serial, SubjectName, IssuerName) VALUES (@t, @s, @su, @i)",
                             "@t", certificate.Thumbprint, "@s", certificate.Serial, "@su", certificate.SubjectName, "@i", certificate.IssuerName);
                foreach (var location in certificate.Locations)
                {
                    Sql.Run(c.Connection, "INSERT INTO tblCertificateLocation (AssetID, CertificateID, Folder, LastChanged) VALUES (@a, @c, @f, GETDATE())",
                        "@a", location.AssetId, "@c", id, "@f", location.Folder);
                }
            }

            // The result is unused; Own needs a value to return.
            return 0;
        });
    }
}

namespace PrineMex.BL.DriverScanning
{
    /// <summary>
    /// The drivers an agent listed (tblWindowsDrivers): the asset's drivers of each section the file held are replaced.
    /// </summary>
    public class DriverScanningManager : IDriverScanningManager
    {
        /// <summary>
        /// For each section the file holds, the asset's existing rows are deleted and the file's
        /// drivers are inserted. Sections the file does not list keep their rows.
        /// </summary>
        public void SaveWindowsDriverDataRetrievedFromXml(IScanningAsset asset, XmlDriverData driverData) => DL.Repositories.AssetRepository.Own(null, c =>
        {
            foreach (var section in driverData.Sections)
            {
                Sql.Run(c.Connection, "DELETE FROM tblWindowsDrivers WHERE AssetID = @a AND Section = @s", "@a", asset.AssetIdNumeric, "@s", section);
            }

            // Drivers whose section is not in the section list are ignored. Otherwise they would
            // be added beside rows that were never deleted.
            foreach (var driver in driverData.Drivers.Where(d => driverData.Sections.Contains(d.Section)))
            {
                Sql.Run(c.Connection, "INSERT INTO tblWindowsDrivers (AssetID, Section, Name, Version, Provider, DriverDate, LastChanged) VALUES (@a, @s, @n, @v, @p, @d, GETDATE())",
                    "@a", asset.AssetIdNumeric, "@s", driver.Section, "@n", driver.Name, "@v", driver.Version, "@p", driver.Provider, "@d", driver.DriverDate);
            }

            return 0;
        });
    }
}

namespace PrineMex.BL
{
    /// <summary>
    /// A performance scan reads the use of processor, memory and disk in percent: a Windows asset's from WMI,
    /// another's by the commands of its data source (/proc/stat sampled twice, /proc/meminfo, df of /). Each scan is
    /// a row of tblPerformanceCountersScan and its values rows of tblPerformanceCounters.
    /// </summary>
    public class PerformanceCountersManager : IPerformanceCountersManager
    {
        public PerformanceCountersScan Scan(ManagementScope scope, PerformanceMetrics metrics)
        {
            var scan = new PerformanceCountersScan();
            // Each counter is read on its own, so one failing query leaves out only that value.
            Read(scan, "cpu", () => Value(scope, "SELECT PercentProcessorTime FROM Win32_PerfFormattedData_PerfOS_Processor WHERE Name = '_Total'", "PercentProcessorTime"));
            // Both values are in kilobytes. For example, 2,000,000 free of 8,000,000 gives 75.
            Read(scan, "memory", () => 100 - 100 * Value(scope, "SELECT FreePhysicalMemory FROM Win32_OperatingSystem", "FreePhysicalMemory")
                                              / Value(scope, "SELECT TotalVisibleMemorySize FROM Win32_OperatingSystem", "TotalVisibleMemorySize"));
            Read(scan, "disk", () => Value(scope, "SELECT PercentDiskTime FROM Win32_PerfFormattedData_PerfDisk_LogicalDisk WHERE Name = '_Total'", "PercentDiskTime"));
            return scan;
        }

        public PerformanceCountersScan Scan(object dataSource, PerformanceMetrics metrics)
        {
            var scan = new PerformanceCountersScan();
            // Without a command data source the scan stays empty.
            if (dataSource is not IDataSource source) return scan;
            Read(scan, "cpu", () =>
            {
                var first = Cpu(source.ExecuteCommand("cat /proc/stat"));
                // The /proc/stat counters only grow, so load is the change over this one-second
                // gap.
                System.Threading.Thread.Sleep(1000);
                var second = Cpu(source.ExecuteCommand("cat /proc/stat"));
                // For example, an idle change of 300 out of a total change of 400 gives 25.
                // Math.Max keeps a zero change from dividing by zero.
                return 100.0 * (1 - (second.idle - first.idle) / Math.Max(1, second.total - first.total));
            });
            Read(scan, "memory", () =>
            {
                // Only "key: value" lines are kept, with the unit after the number dropped. A
                // missing MemAvailable or a repeated key throws, and Read then leaves memory out.
                var info = source.ExecuteCommand("cat /proc/meminfo").Split('\n').Select(l => l.Split(':')).Where(p => p.Length == 2)
                    .ToDictionary(p => p[0].Trim(), p => double.Parse(p[1].Trim().Split(' ')[0], CultureInfo.InvariantCulture));
                // For example, 2,000,000 available of 8,000,000 total gives 75.
                return 100.0 * (1 - info["MemAvailable"] / info["MemTotal"]);
            });
            // The second line of df -P is the root file system. Its fifth column is the capacity
            // used, such as "42%", which gives 42.
            Read(scan, "disk", () => double.Parse(source.ExecuteCommand("df -P /").Split('\n')[1].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)[4].TrimEnd('%'), CultureInfo.InvariantCulture));
            return scan;
        }

        /// <summary>
        /// The scan row is inserted first because its id is the key of every value row.
        /// </summary>
        public void Save(PerformanceCountersScan scan, IDbConnection connection = null) => DL.Repositories.AssetRepository.Own(connection == null ? null : new DatabaseContext(connection), c =>
        {
            var id = Sql.Insert(c.Connection, "INSERT INTO tblPerformanceCountersScan (AssetID, ScanDateTime) VALUES (@a, @d)", "@a", scan.AssetId, "@d", scan.ScanDateTime);
            foreach (var metric in scan.Metrics)
            {
                Sql.Run(c.Connection, "INSERT INTO tblPerformanceCounters (ScanID, Name, Value) VALUES (@s, @n, @v)", "@s", id, "@n", metric.Key, "@v", metric.Value);
            }

            return 0;
        });

        private static (double idle, double total) Cpu(string stat)
        {
            var values = stat.Split('\n').First(l => l.StartsWith("cpu ")).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Skip(1).Select(double.Parse).ToList();
            // Idle time is the fourth field plus iowait, the fifth, when present. Total is the sum
            // of all fields after "cpu".
            return (values[3] + (values.Count > 4 ? values[4] : 0), values.Sum());
        }

        private static double Value(ManagementScope scope, string query, string property)
        {
            using var objects = WmiUtils.GetForwardOnlyObjectCollection(query, scope);
            // First throws when the query returns no object; Read catches this.
            return objects.Cast<ManagementBaseObject>().Select(o => Convert.ToDouble(o[property])).First();
        }

        // A counter that cannot be read is left out of the scan.
        private static void Read(PerformanceCountersScan scan, string name, Func<double> read)
        {
            try
            {
                // Rounded to two decimals. A second read of the same name replaces the first.
                scan.Metrics[name] = Math.Round(read(), 2);
            }
            catch (Exception ex)
            {
                Logger.DBG(ex, $"Performance counter {name} not read");
            }
        }
    }
}
