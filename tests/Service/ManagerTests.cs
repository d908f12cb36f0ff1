using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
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
        public ManagerTests(SqlServerFixture sql)
        {
            sql.CreateSchemaDatabase("managers");
        }

        [Fact]
        public void TheChangeLogHoldsTheFieldsASaveChangedWithTheirSourceAndNothingWhenTheSaveFails()
        {
            var tracker = new AssetChangeTracker(new DateTimeService());
            var table = new DataTable();
            table.Columns.Add("AssetName");
            table.Columns.Add("Assettype", typeof(int));
            table.Columns.Add("OScode");
            // OScode stays null, so a new asset logs only the fields that have values.
            var row = table.Rows.Add("printer", (int)AssetTypes.Printer, null);
            var recognized = new Dictionary<AssetField, AssetChangeSource> { { AssetField.DeviceType, AssetChangeSource.Recognition } };
            // The DeviceType change is logged with the source given in the recognised map, not the
            // scanner source.
            tracker.AddChangeLogForNewAsset(row, 7, AssetChangeSource.Scanner, recognized);
            // Accepting the changes makes "printer" the original value of the later rename.
            table.AcceptChanges();

            row["AssetName"] = "renamed";
            // When the save throws, the exception passes through and no log row is written; the
            // log below holds only three rows.
            Assert.Throws<InvalidOperationException>(() => tracker.AddChangeLogForChangedAsset(row, 7, AssetChangeSource.Scanner, () => throw new InvalidOperationException(), null));
            tracker.AddChangeLogForChangedAsset(row, 7, AssetChangeSource.Scanner, table.AcceptChanges, null);

            // An empty old value shows as nothing before the ">".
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
                // Saving assigns the new asset its key.
                Assert.True(asset.Id > 0);
                Assert.Equal("Virtual Machine", new AssetCustomRepository().GetByAssetId(asset.Id, context).Model);

                // The same unique name updates the stored row rather than adding one.
                assets.AddOrUpdateAndSave(new Asset { AssetName = "renamed", AssetUnique = "00:15:5D:01:02:03" }, context);
                Assert.Equal(new[] { "renamed" }, assets.GetAll(context).Select(a => a.AssetName));

                // Only the properties named are written, under the server's key.
                DB.Instance.ExecuteNonQuery("INSERT INTO tsysASServers (Servername, Version, EnableAssetRecognition) VALUES ('SCAN1', '1.0', 0)");
                var servers = new AsServerRepository();
                // Only EnableAssetRecognition is written; Version stays "1.0".
                servers.UpdateMultipleConfigProperties(servers.GetAsServerByServerName("SCAN1", context), new Dictionary<string, object> { { "EnableAssetRecognition", true } }, context);
                Assert.True(servers.HasAnyServerAssetRecognitionEnabled(context));
                Assert.Equal("1.0", servers.GetAsServerByServerName("SCAN1", context).Version);
            }
        }
    }
}
