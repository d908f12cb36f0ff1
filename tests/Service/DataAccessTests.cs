using System;
using System.Data;
using System.Linq;
using PrineMex.DL.Infrastructure;
using Tests.SqlServer;
using Xunit;

namespace Tests.Service
{
    /// <summary>
    /// The service's data access against the SQL Server stand-in.
    /// </summary>
    public class DataAccessTests : IClassFixture<SqlServerFixture>
    {
        private readonly SqlServerFixture sql;

        public DataAccessTests(SqlServerFixture sql)
        {
            this.sql = sql;
        }

        [Fact]
        public void DataTableSaverSavesTheChangedTheAddedAndTheRemovedRowsOfWhatTheAdapterFilled()
        {
            var name = "save" + Guid.NewGuid().ToString("N");
            // Each run gets its own database, so its rows are never mixed with other runs.
            this.sql.Execute("master", "CREATE DATABASE " + name);
            this.sql.Execute(name, "CREATE TABLE tblMonitor (MonitorID integer PRIMARY KEY, AssetID int, Name nvarchar(50))");
            this.sql.Execute(name, "INSERT INTO tblMonitor (AssetID, Name) VALUES (1, 'kept'), (1, 'old'), (1, 'gone'), (2, 'other')");
            var db = DB.Instance;
            // DB.Instance is one shared object. This points every later use of it at the new
            // database.
            db.ConnectionString = this.sql.ConnectionString(name);

            // As the scanners do: fill the asset's rows, change them, and save the table.
            using (var conn = db.NewDbConnection())
            using (var adapter = db.NewDbDataAdapter())
            {
                adapter.SelectCommand = db.NewDbCommand("select * from tblMonitor where AssetID = @AssetID", conn);
                // Only AssetID 1 fills the table ('kept', 'old', 'gone'). The 'other' row must
                // survive the save untouched.
                db.AddParameterWithValue(adapter.SelectCommand, "@AssetID", 1);
                var table = new DataTable();
                adapter.Fill(table);
                table.Rows[1]["Name"] = "new";
                table.Rows[2].Delete();
                var added = table.NewRow();
                added["AssetID"] = 1;
                added["Name"] = "added";
                table.Rows.Add(added);

                // One call writes all three kinds of change: the modified row, the deleted row and
                // the added row.
                DataTableSaver.UpdateTable(adapter, "MONITOR", table, conn, true);
            }

            var saved = db.ExecuteDataset("SELECT AssetID, Name FROM tblMonitor ORDER BY MonitorID").Rows.Cast<DataRow>();
            // 'gone' is deleted. The added row takes the next key, so it comes last in MonitorID
            // order.
            Assert.Equal(new[] { "1 kept", "1 new", "2 other", "1 added" }, saved.Select(r => r["AssetID"] + " " + r["Name"]));
        }

        [Fact]
        public void EachSyncTheScannersUseKeepsASecondIdenticalScannedRowBesideTheStoredOne()
        {
            // As MacRepository merges displays, IpScanner replaces UPS rows and merges toners by key: one row stored,
            // the same row scanned twice (two identical displays).
            var syncs = new (string, Action<DataTable, DataTable>)[]
            {
                ("MergeRows", (stored, scanned) => DataSetSync.MergeRows("MAC", stored, scanned, "1", null, null)),
                ("ReplaceMissingRows", (stored, scanned) => DataSetSync.ReplaceMissingRows(stored, scanned, "tblUps", null)),
                ("MergeByKeys", (stored, scanned) => DataSetSync.MergeByKeys(stored, scanned, new[] { "AssetID", "Name" }, null)),
            };
            // Each sync must leave two rows: the stored one plus the second identical scanned one.
            // An identical duplicate is not collapsed.
            foreach (var (name, sync) in syncs)
            {
                var stored = Rows(1);
                sync(stored, Rows(2));
                Assert.Equal((name, 2), (name, stored.Select().Length));
            }
        }

        /// <summary>
        /// Rows as the adapter fills them: an identity first (never compared), then the asset's columns.
        /// </summary>
        private static DataTable Rows(int count)
        {
            var table = new DataTable();
            table.Columns.Add("ID", typeof(int));
            table.Columns.Add("AssetID", typeof(int));
            table.Columns.Add("Name");
            table.Columns.Add("lastchanged", typeof(DateTime));
            // The rows differ only in ID. AcceptChanges leaves them Unchanged, as after a fill, so
            // none counts as added.
            for (var i = 0; i < count; i++) table.Rows.Add(i + 1, 1, "Display", DateTime.Now);
            table.AcceptChanges();
            return table;
        }
    }
}
