using System;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Microsoft.Win32;
using Ralvorix.GatherLogs;
using Tests.SqlServer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests.GatherLogs
{
    /// <summary>
    /// Runs the log gatherer from its arguments on an install folder made here, found through
    /// Mono's file-backed registry; the database scans read the SQL Server stand-in.
    /// </summary>
    public class GathererTests : IDisposable, IClassFixture<SqlServerFixture>
    {
        /// <summary>
        /// The gatherer is expected to find the install folder through InstallLocation under this
        /// key.
        /// </summary>
        private const string UninstallKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\Ralvorix_is1";
        private readonly string root = Path.Combine(Path.GetTempPath(), "gather-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Console output and the registry are shared by the whole process, which is why the
        /// assembly turns off parallel tests.
        /// </summary>
        private readonly StringWriter console = new StringWriter();
        private readonly TextWriter previousConsole = Console.Out;
        private readonly SqlServerFixture sql;

        public GathererTests(SqlServerFixture sql)
        {
            this.sql = sql;
            // The registry folder is shared by all tests, so each constructor sets InstallLocation
            // again.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), "gather-registry"));
            this.SetInstallLocation(Path.Combine(this.root, "Service"));
            this.Write("Service/log/service.txt", "service started");
            // A .log file in the service log folder is expected to be left out; only .txt files
            // are gathered from there.
            this.Write("Service/log/service.log", "not a txt file");
            this.Write("Service/log/InfraAgents/agent.txt", "infra agent");
            // Website logs sit next to the install folder, not inside it, and -w is expected to
            // find them there.
            this.Write("logfiles/site.log", "website");
            // This file is expected only in a full run, stored under its Service folder path.
            this.Write("Service/Installer_1.txt", "installed");
            Console.SetOut(this.console);
        }

        public void Dispose()
        {
            Console.SetOut(this.previousConsole);
            Directory.Delete(this.root, true);
        }

        [Fact]
        public void MainGathersTheChosenScansIntoTheZip()
        {
            // Agent logs land at the top of the zip as InfraAgents/, not under log/.
            Assert.Equal(0, Program.Main(new[] { "-s", "-w", $"-d:{this.Out("run")}" }));

            using (var zip = this.OpenZip("run"))
            {
                Assert.Equal(new[] { "InfraAgents/agent.txt", "log/service.txt", "logfiles/site.log" }, Entries(zip));
                using (var reader = new StreamReader(zip.GetEntry("log/service.txt").Open()))
                {
                    Assert.Equal("service started", reader.ReadToEnd());
                }
            }
        }

        [Fact]
        public void ArgumentsChooseTheScansAndRefuseInputErrors()
        {
            Assert.Equal(0, Program.Main(new[] { "-h", $"-d:{this.Out("help")}" }));
            Assert.Contains("-ldb", this.console.ToString());
            Assert.Equal(1, Program.Main(new[] { "-x" }));
            Assert.Equal(1, Program.Main(new[] { "-d" }));
            Assert.Equal(1, Program.Main(new[] { "-s:yes" }));
            // Help and refused arguments must not create the output folder.
            Assert.False(Directory.Exists(this.Out("help")));

            // The switches file holds one switch per line, and its path may be quoted.
            var configFile = this.Write("switches.txt", $"-w{Environment.NewLine}-d:'{this.Out("config")}'");
            Assert.Equal(0, Program.Main(new[] { $"-c:'{configFile}'" }));
            using (var zip = this.OpenZip("config"))
            {
                Assert.Equal(new[] { "logfiles/site.log" }, Entries(zip));
            }

            // With no scan switches, every scan runs.
            Assert.Equal(0, Program.Main(new[] { $"-d:{this.Out("all")}" }));
            using (var zip = this.OpenZip("all"))
            {
                Assert.Contains("log/service.txt", Entries(zip));
                Assert.Contains("logfiles/site.log", Entries(zip));
                Assert.Contains("Service/Installer_1.txt", Entries(zip));
            }
        }

        [Fact]
        public void AFileOverTheSizeLimitIsZippedSeparately()
        {
            using (var big = File.Create(Path.Combine(this.root, "Service/log/big.txt")))
            {
                // 157286401 bytes is 150 × 1048576 + 1, one byte over the limit; SetLength makes
                // the file without writing its data.
                big.SetLength(157286401L);
            }

            Assert.Equal(0, Program.Main(new[] { "-s", $"-d:{this.Out("big")}" }));

            using (var zip = this.OpenZip("big"))
            {
                Assert.DoesNotContain("log/big.txt", Entries(zip));
                Assert.Contains("log/service.txt", Entries(zip));
            }

            // The oversized file gets its own zip, named after the file plus a suffix.
            var separate = Directory.GetFiles(this.Out("big"), "big.txt_*.zip").Single();
            using (var zip = ZipFile.OpenRead(separate))
            {
                Assert.Equal(157286401L, zip.GetEntry("big.txt").Length);
            }
        }

        [Fact]
        public void ScansAreSkippedWithoutAnInstallOrADatabase()
        {
            // No service config has been written yet, so the database scans are skipped, yet the
            // exit code is still 0.
            Assert.Equal(0, Program.Main(new[] { "-l", "-cf", $"-d:{this.Out("nodb")}" }));
            Assert.Contains("Skipping License because the SQL connection failed!", this.console.ToString());
            Assert.Contains("Skipping Configuration because the SQL connection failed!", this.console.ToString());

            // An empty InstallLocation counts as not installed.
            this.SetInstallLocation(string.Empty);
            Assert.Equal(0, Program.Main(new[] { "-s", "-i", $"-d:{this.Out("none")}" }));
            Assert.Contains("Skipping ServiceLog because Ralvorix is not installed!", this.console.ToString());
            Assert.Contains("Skipping Install because Ralvorix is not installed!", this.console.ToString());

            using (var zip = this.OpenZip("none"))
            {
                // The zip is still made; it holds only the entries that Entries leaves out.
                Assert.Empty(Entries(zip));
            }
        }

        [Fact]
        public void DatabaseScansGiveTheLicenceTheLargestTablesAndTheConfigurationWithoutSecrets()
        {
            this.sql.Execute("master", "CREATE DATABASE ralvorix");
            this.sql.Execute("ralvorix", @"CREATE TABLE tblAssets (AssetID int, AssetName nvarchar(100), Exclude bit);
CREATE TABLE tblConfiguration (Setting nvarchar(100), Value nvarchar(max), Username nvarchar(100), Password nvarchar(100));
CREATE TABLE domain (name nvarchar(100), password nvarchar(100), accesstoken nvarchar(max));
CREATE TABLE tblRtrSettings (Url nvarchar(200), HashPassword nvarchar(200), HashSalt nvarchar(50));
CREATE TABLE tblRtrSync (Name nvarchar(100), Password nvarchar(100), LastSync datetime);
CREATE TABLE tblSyncErrors (ErrorText nvarchar(max), Occurred datetime)");
            this.sql.Execute("ralvorix", "INSERT INTO tblConfiguration VALUES (@p0, @p1, @p2, @p3)", "license", "NOT-A-VERIFIED-KEY", "admin", "config-secret");
            this.sql.Execute("ralvorix", "INSERT INTO domain VALUES (@p0, @p1, @p2)", "corp.example", "domain-secret", "token");
            this.sql.Execute("ralvorix", "INSERT INTO tblRtrSettings VALUES (@p0, @p1, @p2)", "https://127.0.0.1", "hash", "salt");
            this.sql.Execute("ralvorix", "INSERT INTO tblRtrSync VALUES (@p0, @p1, @p2)", "relay", "sync-secret", DateTime.Now);
            for (var i = 0; i < 3; i++)
            {
                this.sql.Execute("ralvorix", "INSERT INTO tblAssets VALUES (@p0, @p1, @p2)", i, $"PC{i}", i == 2);
            }

            this.WriteServiceConfig(this.sql.ConnectionString("ralvorix"));
            Assert.Equal(0, Program.Main(new[] { "-l", "-t", "-cf", $"-d:{this.Out("db")}" }));

            using (var zip = this.OpenZip("db"))
            {
                var licence = Table(zip, "LicenseInformation").Rows[0];
                Assert.Equal("InvalidKey", licence["Status"]);
                // Three assets were inserted, but the one with Exclude true is not counted, giving
                // 2.
                Assert.Equal("2", licence["AssetsDbCount"]);
                Assert.Contains(Table(zip, "Top10LargestTables").Rows.Cast<DataRow>(), row => (string)row["Table"] == "tblAssets" && (int)row["RowCounts"] == 3);
                // Of the four tblConfiguration columns, only Setting survives the export.
                Assert.Equal(new[] { "Setting" }, Columns(Table(zip, "ConfigInfo_tblConfiguration")));
                Assert.Equal(new[] { "name" }, Columns(Table(zip, "ConfigInfo_domain")));
                Assert.Equal(new[] { "Url" }, Columns(Table(zip, "ConfigInfo_tblRtrSettings")));
                Assert.Empty(Table(zip, "ConfigInfo_tblSyncErrors").Rows);
                // The sync password is exported, but only in Base64-encoded form that differs from
                // the plain text.
                var password = (string)Table(zip, "ConfigInfo_tblRtrSync").Rows[0]["Password"];
                Assert.NotEqual("sync-secret", password);
                Assert.NotEmpty(Convert.FromBase64String(password));
            }

            // A refused login has to stop only the database scans; -s still fills the zip.
            this.WriteServiceConfig(this.sql.ConnectionString("ralvorix", "wrong"));
            Assert.Equal(0, Program.Main(new[] { "-l", "-t", "-cf", "-s", $"-d:{this.Out("refused")}" }));
            foreach (var scan in new[] { "License", "Tables", "Configuration" })
            {
                Assert.Contains($"Let's do a {scan} scan...{Environment.NewLine}Login failed for user 'sa'.", this.console.ToString());
            }

            using (var zip = this.OpenZip("refused"))
            {
                Assert.Equal(new[] { "InfraAgents/agent.txt", "log/service.txt" }, Entries(zip));
            }
        }

        private static string[] Entries(ZipArchive zip)
        {
            // Entries starting with GatherLogs_ are left out of every comparison.
            return zip.Entries.Select(e => e.FullName).Where(n => !n.StartsWith("GatherLogs_")).OrderBy(n => n).ToArray();
        }

        private static DataTable Table(ZipArchive zip, string name)
        {
            var table = new DataTable();
            table.ReadXml(zip.GetEntry($"Database/{name}.xml").Open());
            return table;
        }

        private static string[] Columns(DataTable table) => table.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray();

        private ZipArchive OpenZip(string run)
        {
            return ZipFile.OpenRead(Directory.GetFiles(this.Out(run), "GatherLogOutput_*.zip").Single());
        }

        private string Out(string run) => Path.Combine(this.root, "out", run);

        private string Write(string relativePath, string text)
        {
            var path = Path.Combine(this.root, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        private void WriteServiceConfig(string connectionString)
        {
            // The gatherer is expected to read the connection string from this file in the install
            // folder.
            this.Write("Service/PrineMex.exe.config", $"<configuration><connectionStrings><add name=\"ralvorix\" connectionString=\"{connectionString}\" /></connectionStrings></configuration>");
        }

        private void SetInstallLocation(string location)
        {
            using (var key = Registry.LocalMachine.CreateSubKey(UninstallKey))
            {
                key.SetValue("InstallLocation", location);
            }
        }
    }
}
