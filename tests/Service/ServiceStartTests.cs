using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using Tests.SqlServer;
using Xunit;

namespace Tests.Service
{
    /// <summary>
    /// The service as a user starts it: PrineMex.exe under Debian's mono-service (ServiceHost, AppDomainDelegate,
    /// PrineMexService.Start, DiContainer, ServiceStart.StartSweeper) on an empty database of the SQL Server
    /// stand-in, then stopped as mono-service stops a service (SIGTERM).
    /// </summary>
    public class ServiceStartTests : IClassFixture<SqlServerFixture>
    {
        private readonly SqlServerFixture sql;
        private readonly string folder = Path.Combine(Path.GetTempPath(), "prinemex-" + Guid.NewGuid().ToString("N"));

        public ServiceStartTests(SqlServerFixture sql)
        {
            this.sql = sql;
        }

        [Fact]
        public void TheStartMakesTheSchemaRunsTheJobsAnswersAndStopsAndAStartAgainChangesNothing()
        {
            sql.Execute("master", "CREATE DATABASE svc");
            // This goes four levels up from the test output to the service's Release build. Its
            // files are copied so that the config edit below leaves the build untouched.
            var build = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "033_PrineMex", "bin", "Release", "net48");
            Directory.CreateDirectory(folder);
            foreach (var file in Directory.GetFiles(build))
            {
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
            }

            var config = Path.Combine(folder, "PrineMex.exe.config");
            // Every connectionString attribute is pointed at the svc database.
            File.WriteAllText(config, Regex.Replace(File.ReadAllText(config), "connectionString=\"[^\"]*\"", $"connectionString=\"{sql.ConnectionString("svc")}\""));
            var log = Path.Combine(folder, "log", "PrineMex.txt");
            try
            {
                var first = Run(log, () =>
                {
                    using (var client = new WebClient())
                    {
                        // This runs while the service is up: port 9524 answers with an empty body.
                        Assert.Equal(string.Empty, client.DownloadString("http://127.0.0.1:9524/"));
                    }
                });
                var steps = new[] { "Connecting to database", "Connected to database", "Updating database", "Starting update: Create Tables", "Starting update: Populate Data",
                    "Initiating and cleaning tables", "Loading config", "Starting threads", "Adding local computer to queue", "Service started successfully" };
                // The indexes must already be ascending, so a step logged out of order fails. The
                // whole log is the failure message.
                Assert.True(steps.Select(s => first.IndexOf(s, StringComparison.Ordinal)).SequenceEqual(steps.Select(s => first.IndexOf(s, StringComparison.Ordinal)).OrderBy(i => i)) && first.Contains(steps.Last()), first);
                Assert.Contains("Starting job ServiceStatusJob, every 00:01:00", first);
                Assert.Equal("800", Scalar("SELECT Schemaversion FROM tsysConfig"));
                var tables = Scalar("SELECT COUNT(*) FROM sys.tables");
                // Stopping writes a row to tsysErrors, and it is the newest one.
                Assert.Equal("Stopping service", Scalar("SELECT TOP 1 Errortext FROM tsysErrors ORDER BY Errorid DESC"));

                var second = Run(log, () => { });
                Assert.Contains("Service started successfully", second);
                // A second start on the same database runs no table creation, and the table count
                // stays the same.
                Assert.DoesNotContain("Starting update: Create Tables", second);
                Assert.Equal(tables, Scalar("SELECT COUNT(*) FROM sys.tables"));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// Starts the service, waits until its job runner has run the rescan queue twice (every 10 seconds), checks,
        /// stops it, and gives what it logged.
        /// </summary>
        private string Run(string log, Action check)
        {
            // The log is appended to across runs, and text before this offset belongs to earlier
            // runs.
            var start = File.Exists(log) ? File.ReadAllText(log).Length : 0;
            var lockFile = Path.Combine(folder, "PrineMex.lock");
            // mono-service returns once the service is started. -l names the lock file that holds
            // the service's process id, and -d names its working folder.
            Process.Start(new ProcessStartInfo("mono-service", $"\"-l:{lockFile}\" \"-d:{folder}\" PrineMex.exe") { UseShellExecute = false }).WaitForExit();
            string text = string.Empty;
            // Waits up to 120 seconds, re-reading the log each second, for the second run of
            // RescanAssetsJob.
            for (var waited = 0; waited < 120 && Regex.Matches(text, "Running job RescanAssetsJob").Count < 2; waited++)
            {
                Thread.Sleep(1000);
                text = File.Exists(log) ? File.ReadAllText(log).Substring(start) : string.Empty;
            }

            var pid = int.Parse(File.ReadAllText(lockFile).Trim());
            try
            {
                // The check runs inside try, so the service is stopped even when the check fails.
                check();
            }
            finally
            {
                Process.Start("kill", "-TERM " + pid).WaitForExit();
                // The lock file disappears once the service has stopped, and up to 30 seconds are
                // given for that.
                for (var waited = 0; waited < 30 && File.Exists(lockFile); waited++)
                {
                    Thread.Sleep(1000);
                }
            }

            Assert.False(File.Exists(lockFile));
            return text;
        }

        private string Scalar(string query)
        {
            using (var connection = new SqlConnection(sql.ConnectionString("svc")))
            using (var command = new SqlCommand(query, connection))
            {
                connection.Open();
                // Convert.ToString turns a null result into an empty string.
                return Convert.ToString(command.ExecuteScalar());
            }
        }
    }
}
