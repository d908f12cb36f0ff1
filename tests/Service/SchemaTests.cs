using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using PrineMex.DL.Infrastructure;
using PrineMex.Utilities.BaseClasses;
using Tests.SqlServer;
using Xunit;

namespace Tests.Service
{
    /// <summary>
    /// The service's schema scripts against the SQL Server stand-in, run as UpgradeManager runs them on a new
    /// database (until UpgradeManager builds and runs them itself).
    /// </summary>
    public class SchemaTests : IClassFixture<SqlServerFixture>
    {
        // UpgradeManager.GetCurrSchemaVersion's query: 0 means a new database, TargetSchemaVersion (800) a current one
        private const string VersionQuery = "IF (OBJECT_ID (N'TsysConfig', N'U') IS NOT NULL AND EXISTS(SELECT 1 FROM sys.columns WHERE Name = N'Schemaversion' AND Object_ID = OBJECT_ID (N'TsysConfig', N'U'))) " +
                                            "SELECT Schemaversion FROM TsysConfig ELSE SELECT 0";

        private readonly SqlServerFixture sql;

        public SchemaTests(SqlServerFixture sql)
        {
            this.sql = sql;
        }

        [Fact]
        public void TheFourScriptsMakeANewDatabaseCurrentWithTheRowsTheCodeAsksFor()
        {
            var root = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!Directory.Exists(Path.Combine(root.FullName, "033_PrineMex", "Schema"))) root = root.Parent;
            var name = "schema" + Guid.NewGuid().ToString("N");
            this.sql.Execute("master", "CREATE DATABASE " + name);
            var db = DB.Instance;
            db.ConnectionString = this.sql.ConnectionString(name);

            using (var conn = db.NewDbConnection())
            {
                db.OpenConnBreakingNetwork(conn);
                int Version()
                {
                    var attempts = 0;
                    return Convert.ToInt32(db.ExecuteScalarBreakingNetwork(conn, VersionQuery, ref attempts, true));
                }

                Assert.Equal(0, Version());

                // As UpgradeManager.ExecuteScript: the scripts in order, each cut into batches at the lines holding only GO
                foreach (var script in new[] { "tables", "views", "procedures", "populatedata" })
                {
                    var batch = new StringBuilder();
                    foreach (var line in File.ReadAllLines(Path.Combine(root.FullName, "033_PrineMex", "Schema", script + ".sql")))
                    {
                        if (!string.Equals(line.Trim(), "GO", StringComparison.OrdinalIgnoreCase))
                        {
                            batch.AppendLine(line);
                            continue;
                        }

                        if (batch.ToString().Trim().Length > 0) db.ExecuteUpgradeQueryBreakingNetwork(conn, batch.ToString().Trim());
                        batch.Clear();
                    }
                }

                // A second upgrade finds the schema at its target and changes nothing
                Assert.Equal(800, Version());
                int[] Numbers(string query) => db.ExecuteDataset(conn, query).Rows.Cast<DataRow>().Select(r => (int)r[0]).ToArray();
                Assert.Equal(Enum.GetValues(typeof(AssetTypes)).Cast<int>().Distinct().OrderBy(n => n), Numbers("SELECT AssetType FROM tsysAssetTypes ORDER BY AssetType"));
                Assert.Equal(new[] { 69, 70, 85, 86 }, Numbers("SELECT ID FROM tsysWaitTime ORDER BY ID"));
            }
        }
    }
}
