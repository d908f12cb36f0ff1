using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using PrineMex.DL.Infrastructure;

namespace Tests.SqlServer
{
    /// <summary>
    /// Starts the SQL Server stand-in (stubs/SqlServer, built beside the tests) on a free port with a
    /// data folder of its own, and stops it by its process.
    /// </summary>
    public sealed class SqlServerFixture : IDisposable
    {
        private const string Password = "Stand-in.1";
        private readonly string folder = Path.Combine(Path.GetTempPath(), "sqlserver-" + Guid.NewGuid().ToString("N"));
        private readonly Process server;
        private readonly int port;

        public SqlServerFixture()
        {
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SqlServer.exe");
            this.server = Process.Start(new ProcessStartInfo("mono", $"\"{exe}\" -Port:0 -User:sa -Password:{Password} \"-DataFolder:{this.folder}\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            });
            this.port = int.Parse(Regex.Match(this.server.StandardOutput.ReadLine() ?? string.Empty, @"127\.0\.0\.1:(\d+)").Groups[1].Value);
        }

        public string ConnectionString(string database, string password = Password)
        {
            return $"Data Source=127.0.0.1,{this.port};Initial Catalog={database};User ID=sa;Password={password}";
        }

        /// <summary>
        /// Runs SQL through SqlClient, the values given as @p0, @p1, ...
        /// </summary>
        public void Execute(string database, string sql, params object[] values)
        {
            using (var connection = new SqlConnection(this.ConnectionString(database)))
            using (var command = new SqlCommand(sql, connection))
            {
                for (var i = 0; i < values.Length; i++)
                {
                    command.Parameters.AddWithValue($"@p{i}", values[i]);
                }

                connection.Open();
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Makes a new database from the service's schema scripts, as UpgradeManager runs them on a new database (batches cut
        /// at the lines holding only GO), and points the service's DB at it
        /// </summary>
        public void CreateSchemaDatabase(string prefix)
        {
            var name = prefix + Guid.NewGuid().ToString("N");
            this.Execute("master", "CREATE DATABASE " + name);
            DB.Instance.ConnectionString = this.ConnectionString(name);
            var root = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!Directory.Exists(Path.Combine(root.FullName, "033_PrineMex", "Schema"))) root = root.Parent;
            using var conn = DB.Instance.NewDbConnection();
            foreach (var script in new[] { "tables", "views", "procedures", "populatedata" })
            {
                var batch = new StringBuilder();
                foreach (var line in File.ReadAllLines(Path.Combine(root.FullName, "033_PrineMex", "Schema", script + ".sql")))
                {
                    if (line.Trim() != "GO") batch.AppendLine(line);
                    else if (batch.ToString().Trim().Length > 0) { DB.Instance.ExecuteUpgradeQueryBreakingNetwork(conn, batch.ToString()); batch.Clear(); }
                }
            }
        }

        public void Dispose()
        {
            this.server.Kill();
            this.server.WaitForExit();
            Directory.Delete(this.folder, true);
        }
    }
}
