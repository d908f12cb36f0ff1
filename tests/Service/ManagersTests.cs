using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using PrineMex.BL.ActiveDirectory;
using PrineMex.BL.HyperV;
using PrineMex.BL.WindowsCluster;
using PrineMex.BL;
using PrineMex.DL;
using PrineMex.DL.Repositories;
using PrineMex.DL.Infrastructure;
using PrineMex.Domain.HyperV;
using PrineMex.Domain.Scanning;
using PrineMex.Domain.WindowsCluster;
using PrineMex.Utilities;
using PrineMex.Utilities.BaseClasses;
using Ralvorix.Scanning.Extensions;
using Tests.SqlServer;
using Xunit;

namespace Tests.Service
{
    /// <summary>
    /// The rules of the managers that the cleanup, the scanners and the agent's scans save through, on a
    /// database that the schema scripts made in the SQL Server stand-in. Their first-commit
    /// callers (DatabaseCleanup, AdUserCleanup, PushScanner, ComputerScanner) join the build with ServiceStart.
    /// </summary>
    public class ManagersTests : IClassFixture<SqlServerFixture>
    {
        private readonly DB db = DB.Instance;

        public ManagersTests(SqlServerFixture sql)
        {
            sql.CreateSchemaDatabase("managers");
        }

        private string[] Strings(string sql) => db.ExecuteDataset(sql).Rows.Cast<DataRow>().Select(r => string.Join(" ", r.ItemArray)).ToArray();

        [Fact]
        public void StoredDirectoryUsersOfUnreachableDomainsAreLeftOutAndARemovedUserTakesItsObjectRelationsAndAttributes()
        {
            // Ids 1 to 3 match the identity values of the fresh tables. CORP and corp are
            // different stored domains.
            foreach (var (id, user, domain) in new[] { (1, "ann", "CORP"), (2, "bob", "LAB"), (3, "cy", "corp") })
            {
                db.ExecuteNonQuery($"INSERT INTO tblADObjects (sAMAccountName, Domain) VALUES ('{user}', '{domain}')");
                db.ExecuteNonQuery($"INSERT INTO tblADusers (ADObjectID, username, userdomain) VALUES ({id}, '{user}', '{domain}')");
            }

            db.ExecuteNonQuery("INSERT INTO tblADMembership (ChildAdObjectID, ParentAdObjectID) VALUES (1, 2), (3, 1)");
            db.ExecuteNonQuery("INSERT INTO tblADObjectProperties (ADObjectID, TypeID, Value) VALUES (1, 1, 'x'), (2, 1, 'y')");
            var users = new AdUserManager();
            using var context = new DatabaseContext();

            // The cleanup hands in the domains it could not reach, lower-cased
            Assert.Equal(new[] { "LAB\\bob" }, users.GetAll(context, new List<string> { "corp" }).Select(u => u.Userdomain + "\\" + u.Username));
            // The domain list keeps CORP and corp apart, but leaving out "corp" above dropped both
            // of them. An ordinal sort puts the upper-case name first.
            Assert.Equal(new[] { "CORP", "LAB", "corp" }, users.GetAllUserDomains(context).OrderBy(d => d, StringComparer.Ordinal));

            // Removing ann removes object 1 and every membership where it is child or parent, so
            // both memberships go, along with its properties.
            users.RemoveBy("ann", "CORP", context);
            Assert.Equal(new[] { "2 bob", "3 cy" }, Strings("SELECT ADObjectID, sAMAccountName FROM tblADObjects ORDER BY 1"));
            Assert.Empty(Strings("SELECT * FROM tblADMembership"));
            Assert.Equal(new[] { "2" }, Strings("SELECT ADObjectID FROM tblADObjectProperties"));

            // A group is found again by its object; one without an object row comes without it
            db.ExecuteNonQuery("INSERT INTO tblADObjects (sAMAccountName, Domain) VALUES ('staff', 'CORP')");
            // Orphan points to object 9, which does not exist.
            db.ExecuteNonQuery("INSERT INTO tblADGroups (ADObjectID, Name) VALUES (4, 'Staff'), (9, 'Orphan')");
            var groups = new AdGroupManager();
            var all = groups.GetAll(context);
            Assert.Null(all.Single(g => g.Name == "Orphan").AdObject);
            groups.Remove(all.Single(g => g.Name == "Staff"), context);
            Assert.Equal(new[] { "Orphan" }, Strings("SELECT Name FROM tblADGroups"));
        }

        [Fact]
        public void EventLogTextsAreStoredOnceAndHostLogsAreSavedKeptByAgeAndRemovedWithTheirTexts()
        {
            var messages = new NtlogMessageManager();
            var first = messages.GetOrCreateNtLogMessage("Disk Full");
            // Texts are matched regardless of case, so "disk full" reuses the stored "Disk Full".
            Assert.Equal(first.Id, messages.GetOrCreateNtLogMessage("disk full").Id);

            var logs = new HyperVLogManager(messages);
            using var context = new DatabaseContext();
            var now = DateTime.Now;
            logs.SaveHyperVLogsOfAsset(new HyperVLogScanResult
            {
                Logs =
                {
                    new HyperVLog { MessageContent = "Disk Full", EventCode = 1, TimeGenerated = now.AddDays(-40) },
                    new HyperVLog { MessageContent = "VM started", EventCode = 2, TimeGenerated = now.AddHours(-1), HyperVGuestId = 7 }
                }
            }, 5, now, context);
            Assert.Equal(new[] { "5 1", "5 2" }, Strings("SELECT HyperVHostScannedId, EventCode FROM tblHyperVLog ORDER BY EventCode"));

            // The 30-day limit removes the 40-day-old log. Cleaning up guest 7 clears the guest on
            // the remaining log but keeps the log.
            logs.RemoveOlderThanAndSave(30, context);
            logs.CleanupHyperVLogForHyperVGuestId(7, context);
            Assert.Equal(new[] { "2 " }, Strings("SELECT EventCode, HyperVGuestId FROM tblHyperVLog"));

            logs.RemoveAndCleanupHyperVLogForAssetIds(new List<int> { 5 }, context);
            Assert.Empty(Strings("SELECT * FROM tblHyperVLog"));
            // Removing the host's logs also removes their message texts.
            Assert.Empty(Strings("SELECT * FROM tblNtlogMessage"));
        }

        [Fact]
        public void AClusterIsStoredOnceWithItsNodesLinkedToTheAssetsOfTheirNamesAndUnlinkedWhenTheAssetGoes()
        {
            foreach (var name in new[] { "NODE1", "NODE2", "OTHER" })
                db.ExecuteNonQuery($"INSERT INTO tblAssets (AssetName, Domain) VALUES ('{name}', '{(name == "OTHER" ? "LAB" : "CORP")}')");
            var nodes = new WindowsClusterNodeManager();
            using var context = new DatabaseContext();
            // The node names differ in case from the asset names and still link to them.
            var cluster = new WindowsCluster { Name = "CL1", NodeNames = { "node2", "OTHER" } };

            nodes.ScanAndSaveWindowsClusterNodeOfAsset(1, true, "CORP", null, null, cluster, context);
            // Saving the same cluster from a second node keeps one cluster row.
            nodes.ScanAndSaveWindowsClusterNodeOfAsset(2, true, "CORP", null, null, cluster, context);
            Assert.Equal(new[] { "CL1" }, Strings("SELECT Name FROM tblWindowsCluster"));
            // OTHER is in another domain, so its node has no asset
            Assert.Equal(new[] { "NODE1 1", "OTHER ", "node2 2" }, Strings("SELECT Name, AssetID FROM tblWindowsClusterNode ORDER BY Name"));
            // Asset 2 sees every node of its cluster, not only its own.
            Assert.Equal(3, nodes.GetWindowsClusterNodeByAssetId(2, context).Count);

            // Unlinking clears AssetId but keeps the node row.
            nodes.UnlinkWindowsClusterNodesByAssetIds(new List<int> { 1 }, context);
            Assert.Equal(new[] { 2 }, nodes.GetAll(context).Where(n => n.AssetId.HasValue).Select(n => n.AssetId.Value));
        }

        [Fact]
        public void LogonsAreStoredOnceAndTheLastGivesTheAssetItsUserAndTheSectionScanIsRecorded()
        {
            var logons = new LogonManager();
            using var conn = db.NewDbConnection();
            var time = new DateTime(2024, 5, 1, 8, 0, 0);
            logons.Insertlogonuser(3, "10.0.0.3", "CORP", "ann", time, conn, db);
            logons.Insertlogonuser(3, "10.0.0.3", "CORP", "ann", time, conn, db);
            logons.Insertlogonuser(3, "10.0.0.3", "CORP", "bob", time.AddHours(1), conn, db);
            logons.Insertlogonuser(3, "10.0.0.3", "CORP", "", time.AddHours(2), conn, db);
            // The repeated logon and the one with an empty user name add no rows, which leaves ann
            // and bob.
            Assert.Equal(2, Strings("SELECT * FROM tblCPlogoninfo").Length);

            var asset = new ScanningAsset { AssetID = "3", UserName = "", TblWaitTime = new Dictionary<string, ScannedItemInterval> { ["logon"] = new ScannedItemInterval { Id = 9 } },
                SectionLastScannedTimes = new Dictionary<int, LastScannedField>() };
            logons.GetLastlogon(asset, conn, db);
            // The logon with an empty user is not stored, so the later of the stored logons,
            // bob's, sets the asset's user.
            Assert.Equal("CORP\\bob", asset.UserDomain + "\\" + asset.UserName);

            asset.UpdateLastScan("LOGON", DateTime.Now.AddSeconds(-5), conn, db);
            asset.UpdateLastScan("LOGON", DateTime.Now, conn, db);
            // Two scans of the same section keep one row per asset. CFGcode is the Id 9 of the
            // "logon" interval.
            Assert.Equal(new[] { "3 9" }, Strings("SELECT AssetID, CFGcode FROM TsysLastscan"));
        }
    
        [Fact]
        public void ARecognizedLinuxDeviceFillsItsStoredLinuxRowOnceAndAMismatchedSystemNone()
        {
            db.ExecuteNonQuery("INSERT INTO tblAssets (AssetUnique, AssetName, Assettype) VALUES ('00:11:22:33:44:55', 'nas', 11), ('00:11:22:33:44:66', 'pc', -1)");
            db.ExecuteNonQuery("INSERT INTO tblDeviceRecognition (MacAddress, Type, OsName, OsVersion) VALUES ('00:11:22:33:44:55', 11, 'Linux', '12'), ('00:11:22:33:44:66', 11, 'Linux', '12')");
            var recognition = new PrineMex.Recognition.ScannedAssetRecognitionManager(new PrineMex.BL.Recognition.RecognitionManager(new DateTimeService()), new DateTimeService(),
                new PrineMex.DL.Toolkit.DbContextFactory(), new AssetRepository(), new AssetCustomRepository(), new LinuxSystemRepository(), new MacOsInfoRepository(),
                new ChromeOsRepository(), new PrineMex.BL.AssetChangeLog.AssetChangeTracker(new DateTimeService()), new CatalogOsRepository());
            ScanningAsset Scanned(string id, string mac, AssetTypes type) => new ScanningAsset { AssetID = id, AssetUnique = mac, Mac = mac, AssetType = type };

            // The first recognition creates the Linux row with OsVersion "12".
            recognition.ReplaceFieldsFromRecognition(Scanned("1", "00:11:22:33:44:55", AssetTypes.Linux));
            Assert.Equal(new[] { "1 Linux 12" }, Strings("SELECT AssetID, OSRelease FROM tblLinuxSystem"));

            // A stored release is kept; a Windows asset that recognition calls Linux gets no Linux row
            db.ExecuteNonQuery("UPDATE tblDeviceRecognition SET OsVersion = '13'");
            recognition.ReplaceFieldsFromRecognition(Scanned("1", "00:11:22:33:44:55", AssetTypes.Linux));
            recognition.ReplaceFieldsFromRecognition(Scanned("2", "00:11:22:33:44:66", AssetTypes.Windows));
            Assert.Equal(new[] { "1 Linux 12" }, Strings("SELECT AssetID, OSRelease FROM tblLinuxSystem"));
        }
}
}
