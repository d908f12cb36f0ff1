using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using log4net;
using log4net.Appender;
using log4net.Config;
using PrineMex;
using PrineMex.BL.DatabaseCache;
using PrineMex.DL.Infrastructure;
using PrineMex.Domain.Scanning;
using PrineMex.Jobs;
using PrineMex.Logging;
using PrineMex.Utilities;
using PrineMex.Utilities.BaseClasses;
using PrineMex.Utilities.Credentials;
using PrineMex.Utilities.Encryption;
using PrineMex.Utilities.Jobs;
using PrineMex.Utilities.License;
using Xunit;

namespace Tests.Service
{
    /// <summary>
    /// The configuration (ServiceStart.ScanConfig) on the database that the service's schema upgrade made, its
    /// licence, and the stored secrets' encoding.
    /// </summary>
    [Collection("Service")]
    public class ConfigurationTests
    {
        private readonly ServiceFixture service;

        public ConfigurationTests(ServiceFixture service)
        {
            this.service = service;
            service.Use();
        }

        [Fact]
        public void RefreshLoadsEveryCacheAndAChangedRowOnceItsTableIsMarkedChanged()
        {
            var config = service.Config;
            // Secrets are encoded under the running configuration's key. KeyHash records that key
            // so the loaded credentials can be decoded.
            string Secret(string text) => config.CredentialEncryption.EncodePassword(text);
            // 'lab' is excluded on this server only. The 'pc' row belongs to another server.
            service.Execute("INSERT INTO tsysDoNotScan (Servername, Assetname) VALUES (@p0, 'lab'), ('other', 'pc')", config.ThisServer);
            service.Execute("INSERT INTO tsysCredentials (Credname, Credtype, Username, Password, KeyHash) VALUES ('admin', 1, 'admin', @p0, @p2), ('root', 3, 'root', @p1, @p2)",
                Secret("pw1"), Secret("pw2"), config.CredentialEncryptionHash);
            var ids = service.Rows("SELECT CredID FROM tsysCredentials WHERE Credname IN ('admin', 'root') ORDER BY Credname").Rows.Cast<System.Data.DataRow>().Select(r => (int)r[0]).ToArray();
            // Two spellings of the domain with different priorities. The lookup below expects
            // both, ordered by priority, whatever the case.
            service.Execute("INSERT INTO tsysDomainCredentials (Domain, CredID, Priority) VALUES ('CORP', @p1, 2), ('corp', @p0, 1); INSERT INTO tsysAwsScanningRegionCredentials (ScanningRegionID, CredID) VALUES (5, @p1)", ids[0], ids[1]);
            service.Execute("UPDATE tsysASServers SET NACOMPDAYS = 30 WHERE Servername = @p0", config.ThisServer);

            var log = new MemoryAppender();
            // BasicConfigurator adds this appender to the root logger. The finally block removes
            // it again so later tests do not log into it.
            BasicConfigurator.Configure(log);
            // The flag is static. It is reset in finally so a failing assert cannot leave debug
            // mode on for the other tests.
            Logger.IsInDebugMode = true;
            try
            {
                // Marking every ConfigUpdateItem table changed makes the single Refresh reload
                // every cache.
                foreach (var table in Enum.GetNames(typeof(ConfigUpdateItem)))
                {
                    service.Touch(table);
                }

                service.Refresh();
            }
            finally
            {
                Logger.IsInDebugMode = false;
                ((log4net.Repository.Hierarchy.Hierarchy)LogManager.GetRepository()).Root.RemoveAppender(log);
            }

            // A line for each of the 64 caches it loads, and no error.
            var lines = log.GetEvents().Select(e => e.RenderedMessage + e.ExceptionObject).ToList();
            Assert.DoesNotContain(lines, l => l.Contains("Error") || l.Contains("Exception"));
            // 64 is the number of caches one full refresh loads. Adding or removing a cache
            // changes it.
            Assert.Equal(64, lines.Count(l => l.Contains(" rows loaded.")));
            // 'lab' excludes "LAB-PC01", so the match is neither exact nor case-sensitive.
            Assert.True(config.AssetIsExcluded("LAB-PC01", null, null, AssetTypes.Printer));
            Assert.False(config.AssetIsExcluded("pc", null, null, AssetTypes.Printer));
            Assert.Equal(new[] { ("admin", CredentialType.Windows), ("root", CredentialType.Ssh) },
                config.CredentialManager.GetAllCredentialsForDomain("Corp").Select(c => (c.Username, c.Type)));
            // Region 5 maps only to the 'root' credential, ids[1].
            Assert.Equal(new[] { ids[1] }, config.TsysAwsScanningRegionCredentials.GetData(5).Relations);
            Assert.Equal(30, config.TsysAsServersCache.ThisServer.NACOMPDAYS);

            // A changed row stays unseen while its table's update time stands, and shows once it moves.
            service.Execute("UPDATE tsysASServers SET NACOMPDAYS = 7 WHERE Servername = @p0", config.ThisServer);
            service.Refresh();
            // No Touch, so Refresh skips the table and the old value of 30 stays.
            Assert.Equal(30, config.TsysAsServersCache.ThisServer.NACOMPDAYS);
            service.Touch("AsServers");
            service.Refresh();
            Assert.Equal(7, config.TsysAsServersCache.ThisServer.NACOMPDAYS);
        }

        [Fact]
        public void TheCleanupRemovesTheErrorsAndScanHistoryOlderThanTheServersRetentionAndKeepsTheNewer()
        {
            var now = DateTime.Now;
            // Each pair sits one day either side of its limit: errors at 31 and 29 days against
            // 30, history at 11 and 9 days against 10.
            service.Execute("UPDATE tsysASServers SET DELSYSLOGDAYS = 30, ScanHistoryDays = 10 WHERE Servername = @p0", service.Config.ThisServer);
            service.Execute("INSERT INTO tsysErrors (Errortext, Added) VALUES ('old error', @p0), ('new error', @p1); INSERT INTO tblScanHistory (AssetID, ScanTime) VALUES (-1, @p2), (-2, @p3)",
                now.AddDays(-31), now.AddDays(-29), now.AddDays(-11), now.AddDays(-9));
            // Without this the refresh would not read the new retention values.
            service.Touch("AsServers");
            service.Refresh();

            // The cleanup job's run, until it waits for its next day (it waits on its own thread, ended here)
            var log = new MemoryAppender();
            BasicConfigurator.Configure(log);
            // Execute never returns, because it waits for its next day. A background thread keeps
            // it from holding the test process open.
            var cleanup = new Thread(() => DiContainer.GetInstance<CleanUpJob>().Execute(new JobExecutionResultEventArgs())) { IsBackground = true };
            try
            {
                cleanup.Start();
                // The loop polls for at most 120 × 500 ms, which is one minute, for the final log
                // line.
                for (var waited = 0; waited < 120 && !log.GetEvents().Any(e => e.RenderedMessage.EndsWith("Cleanup complete")); waited++)
                {
                    Thread.Sleep(500);
                }
            }
            finally
            {
                // Abort ends the job's wait. The job would otherwise stay in its wait.
                cleanup.Abort();
                ((log4net.Repository.Hierarchy.Hierarchy)LogManager.GetRepository()).Root.RemoveAppender(log);
            }

            // Each step without an SQL error but the shrink's, which the stand-in cannot run
            var lines = log.GetEvents().Select(e => e.RenderedMessage + e.ExceptionObject).ToList();
            // Except leaves the expected lines that were not logged, so an empty result means all
            // three appeared exactly as written.
            Assert.Empty(new[] { "[cmdLogCleanup] Cleanup DELSYSLOGDAYS", "[cmdLogCleanup] Cleanup Scan history", "[cmdLogCleanup] Cleanup complete" }.Except(lines));
            Assert.Empty(lines.Where(l => l.Contains("Exception") && !l.StartsWith("CLEANUP SHRINK")));
            Assert.Equal(new[] { "new error" }, service.Rows("SELECT Errortext FROM tsysErrors WHERE Errortext IN ('old error', 'new error')").Rows.Cast<System.Data.DataRow>().Select(r => (string)r[0]));
            // Negative AssetIDs are this test's own rows, so other history rows do not count.
            Assert.Equal(new[] { -2 }, service.Rows("SELECT AssetID FROM tblScanHistory WHERE AssetID < 0").Rows.Cast<System.Data.DataRow>().Select(r => (int)r[0]));
        }

        [Fact]
        public void AKeyThatCannotBeVerifiedIsRefusedAndTheIpScannerAddsNoAsset()
        {
            // The old row is deleted first so only this key is stored under 'license'.
            service.Execute("DELETE FROM tblConfiguration WHERE Setting = 'license'; INSERT INTO tblConfiguration (Setting, Value) VALUES ('license', 'ABCD-EFGH-IJKL-MNOP-QRST')");
            service.Touch("License");
            service.Refresh();
            var license = service.Config.LicenseCache;
            Assert.Equal(("ABCD-EFGH-IJKL-MNOP-QRST", false, LicenseStatus.Invalid, false),
                (license.License.Key, license.HasLicense, license.LicenseStatus, license.License.HasAccessToFeatures()));

            // Over the asset limit at once: the IP scanner's save adds no new asset.
            var asset = new ScanningAsset { IpAddress = "10.20.30.40", AssetUnique = "10.20.30.40\\1", AssetName = "printer", AssetType = AssetTypes.Printer };
            using (var conn = DB.Instance.NewDbConnection())
            {
                // With no valid licence the asset limit is already reached.
                Assert.True(service.Config.IsOverAssetLimit(conn));
                // The save returns null and inserts nothing. The query below checks that no row
                // was added.
                Assert.Null(IpScanner.UpdateAssetRecord(asset, conn, new DateTimeService(), false, false, null));
            }

            Assert.Empty(service.Rows("SELECT * FROM tblAssets WHERE IPAddress = '10.20.30.40'").Rows);
        }

        [Fact]
        public void StoredSecretsComeBackWithTheKeyTheyWereStoredWithAndNoOther()
        {
            // A fresh folder keeps the key files apart from other runs. It is deleted in finally.
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                var manager = new CredentialEncryptionManager(true, Path.Combine(folder, "a.key"));
                // A second manager on the same key file loads the same key, so it gets the same
                // hash.
                var again = new CredentialEncryptionManager(true, Path.Combine(folder, "a.key"));
                var other = new CredentialEncryptionManager(true, Path.Combine(folder, "b.key"));
                string stored = manager.CredentialEncryption.EncodePassword("pa$$wörd");
                string storedStatic = manager.StaticKeyEncryption.EncodePassword("static");

                // The same text encodes differently each time. Compare secrets by decoding them,
                // never by their stored string.
                Assert.NotEqual(stored, manager.CredentialEncryption.EncodePassword("pa$$wörd"));
                Assert.Equal(manager.CredentialEncryptionHash, again.CredentialEncryptionHash);
                Assert.Equal("pa$$wörd", again.CredentialEncryption.DecodePassword(stored, manager.CredentialEncryptionHash));
                // A null hash decodes with the static key.
                Assert.Equal("static", manager.CredentialEncryption.DecodePassword(storedStatic, null));
                // A different key throws rather than returning wrong text.
                Assert.Throws<CryptographicException>(() => other.CredentialEncryption.DecodePassword(stored, manager.CredentialEncryptionHash));
                // Passing false gives a manager with no key hash.
                Assert.Null(new CredentialEncryptionManager(false).CredentialEncryptionHash);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void AMailAccountsIncomingAndOutgoingPasswordsUnderTheStaticKeyAreBothReadableAfterTheConversionToTheServersKey()
        {
            var config = service.Config;
            service.Execute("INSERT INTO htblEmailAccounts (Address, PasswordOutgoing, PasswordIncoming) VALUES ('helpdesk@corp.local', @p0, @p1)",
                config.StaticKeyEncryption.EncodePassword("out"), config.StaticKeyEncryption.EncodePassword("in"));
            using (var conn = DB.Instance.NewDbConnection())
            {
                DB.Instance.OpenConn(conn);
                // This converts passwords stored under the static key to the server's key and
                // records that key's hash on the row.
                config.InitCredentialEncryption(conn, DB.Instance);
            }

            var account = service.Rows("SELECT PasswordOutgoing, PasswordIncoming, PasswordKeyHash FROM htblEmailAccounts WHERE Address = 'helpdesk@corp.local'").Rows[0];
            // The hash is read from the row, as the service would read it.
            int? hash = Convert.ToInt32(account[2]);
            Assert.Equal(("out", "in"), (config.CredentialEncryption.DecodePassword((string)account[0], hash), config.CredentialEncryption.DecodePassword((string)account[1], hash)));
        }

        [Fact]
        public void TheServiceResourcesServeTheVendorListThatMacVendorsReads()
        {
            // MacVendors is read from the service's resources. The second assert checks that the
            // resource set has that entry.
            Assert.True(PrineMex.Helper.MacVendors.TryGetValue("002272", out string vendor));
            Assert.Equal("American Micro-Fuel Device Corp.", vendor);
            Assert.Contains(LicenseHashes.GetResourceManager().GetResourceSet(System.Globalization.CultureInfo.CurrentUICulture, true, true).Cast<System.Collections.DictionaryEntry>(), e => (string)e.Key == "MacVendors");
        }
    }
}
