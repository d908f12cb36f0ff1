using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using PrineMex.BL;
using PrineMex.BL.AssetChangeLog;
using PrineMex.DL;
using PrineMex.DL.Infrastructure;
using PrineMex.DL.Repositories;
using PrineMex.Domain;
using PrineMex.Domain.Enums;
using PrineMex.Domain.Scanning;
using PrineMex.Utilities;
using PrineMex.Utilities.BaseClasses;
using Tests.SqlServer;
using Xunit;

namespace Tests.Service
{
    /// <summary>
    /// The managers and repositories that the IP scanner's save (IpScanner.UpdateAssetRecord) calls,
    /// against the SQL Server stand-in with a database made from the service's schema scripts; the
    /// save itself is in IpScanTests.
    /// </summary>
    public class ManagerTests : IClassFixture<SqlServerFixture>
    {
        private readonly SqlServerFixture sql;

        public ManagerTests(SqlServerFixture sql)
        {
            this.sql = sql;
            var name = "managers" + Guid.NewGuid().ToString("N");
            sql.Execute("master", "CREATE DATABASE " + name);
            DB.Instance.ConnectionString = sql.ConnectionString(name);
            var root = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!Directory.Exists(Path.Combine(root.FullName, "033_PrineMex", "Schema"))) root = root.Parent;
            using (var conn = DB.Instance.NewDbConnection())
            {
                // As UpgradeManager runs the scripts on a new database: batches cut at the lines holding only GO
                foreach (var script in new[] { "tables", "views", "procedures", "populatedata" })
                {
                    var batch = new StringBuilder();
                    foreach (var line in File.ReadAllLines(Path.Combine(root.FullName, "033_PrineMex", "Schema", script + ".sql")).Concat(new[] { "GO" }))
                    {
                        if (line.Trim() != "GO")
                        {
                            batch.AppendLine(line);
                        }
                        else if (batch.ToString().Trim().Length > 0)
                        {
                            DB.Instance.ExecuteUpgradeQueryBreakingNetwork(conn, batch.ToString());
                            batch.Clear();
                        }
                    }
                }
            }
        }

        [Fact]
        public void TheChangeLogHoldsTheFieldsASaveChangedWithTheirSourceAndNothingWhenTheSaveFails()
        {
            var tracker = new AssetChangeTracker(new DateTimeService());
            var table = new DataTable();
            table.Columns.Add("AssetName");
            table.Columns.Add("Assettype", typeof(int));
            table.Columns.Add("OScode");
            var row = table.Rows.Add("printer", (int)AssetTypes.Printer, null);
            var recognized = new Dictionary<AssetField, AssetChangeSource> { { AssetField.DeviceType, AssetChangeSource.Recognition } };
            tracker.AddChangeLogForNewAsset(row, 7, AssetChangeSource.Scanner, recognized);
            table.AcceptChanges();

            row["AssetName"] = "renamed";
            Assert.Throws<InvalidOperationException>(() => tracker.AddChangeLogForChangedAsset(row, 7, AssetChangeSource.Scanner, () => throw new InvalidOperationException(), null));
            tracker.AddChangeLogForChangedAsset(row, 7, AssetChangeSource.Scanner, table.AcceptChanges, null);

            var log = DB.Instance.ExecuteDataset("SELECT Field, OldValue, NewValue, Source FROM tblAssetChangeLog WHERE AssetID = 7 ORDER BY ID").Rows.Cast<DataRow>()
                .Select(r => $"{(AssetField)Convert.ToInt32(r[0])} {r[1]}>{r[2]} {(AssetChangeSource)Convert.ToInt32(r[3])}");
            Assert.Equal(new[] { "AssetName >printer Scanner", "DeviceType >1 Recognition", "AssetName printer>renamed Scanner" }, log);
            Assert.True(tracker.IsAssetFieldUpdatedBySource(7, AssetField.DeviceType, AssetChangeSource.Recognition));
            Assert.False(tracker.IsAssetFieldUpdatedBySource(7, AssetField.AssetName, AssetChangeSource.Recognition));
        }

        [Fact]
        public void RepositoriesWriteTheirEntitiesToTheColumnsOfTheirTable()
        {
            using (var context = new DatabaseContext())
            {
                var assets = new AssetRepository();
                var asset = new Asset { AssetName = "guest", AssetUnique = "00:15:5D:01:02:03", Assettype = AssetTypes.HyperVGuestComputer, Memory = 2048, AssetCustom = { new AssetCustom { Model = "Virtual Machine" } } };
                assets.AddOrUpdateAndSave(asset, context);
                Assert.True(asset.Id > 0);
                Assert.Equal("Virtual Machine", new AssetCustomRepository().GetByAssetId(asset.Id, context).Model);

                // The same unique name updates the stored row rather than adding one.
                assets.AddOrUpdateAndSave(new Asset { AssetName = "renamed", AssetUnique = "00:15:5D:01:02:03" }, context);
                Assert.Equal(new[] { "renamed" }, assets.GetAll(context).Select(a => a.AssetName));

                // Only the properties named are written, under the server's key.
                DB.Instance.ExecuteNonQuery("INSERT INTO tsysASServers (Servername, Version, EnableAssetRecognition) VALUES ('SCAN1', '1.0', 0)");
                var servers = new AsServerRepository();
                servers.UpdateMultipleConfigProperties(servers.GetAsServerByServerName("SCAN1", context), new Dictionary<string, object> { { "EnableAssetRecognition", true } }, context);
                Assert.True(servers.HasAnyServerAssetRecognitionEnabled(context));
                Assert.Equal("1.0", servers.GetAsServerByServerName("SCAN1", context).Version);
            }
        }

        [Fact]
        public void AScheduleGivesItsNextTimeOnTheAllowedDaysAndOnlyTheLastOfTheMissedOnes()
        {
            var monday = new DateTime(2024, 1, 1, 9, 0, 0);
            var daily = Schedule.CreateSchedule(monday.Ticks, TimeSpan.FromDays(1).Ticks);
            Assert.Equal(monday.AddDays(1), daily.GetNextSchedule(monday));
            Assert.Equal(monday, daily.GetNextSchedule(monday.AddDays(-3)));
            Assert.Equal(monday.AddDays(4), daily.GetNextSchedule(monday, monday.AddDays(4).AddHours(1)));

            // Weekdays: bit 0 Sunday; Saturday and Sunday are left out.
            var workdays = Schedule.CreateSchedule(monday.Ticks, TimeSpan.FromDays(1).Ticks, 0b0111110);
            Assert.Equal(monday.AddDays(7), workdays.GetNextSchedule(monday.AddDays(4)));
            var once = Schedule.CreateSchedule(monday.Ticks, 0);
            Assert.Equal(DateTime.MaxValue, once.GetNextSchedule(monday));
        }
    }
}
