using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Security.Cryptography;
using System.Threading.Tasks;
using PrineMex;
using PrineMex.BL;
using PrineMex.BL.DatabaseCache;
using PrineMex.DL.Infrastructure;
using PrineMex.IBL.Helper;
using PrineMex.Interfaces;
using PrineMex.Jobs;
using PrineMex.Utilities;
using PrineMex.Utilities.Encryption;
using PrineMex.Utilities.Jobs;
using PrineMex.Utilities.License;
using Tests.SqlServer;
using Xunit;

namespace Tests.Service
{
    /// <summary>
    /// The configuration caches, the licence and the stored secrets' encoding, against the SQL Server
    /// stand-in. ScanConfiguration is not in the build yet, so the caches are refreshed as its
    /// Refresh does: each with the time of its column in tsysUpdate.
    /// </summary>
    public class ConfigurationTests : IClassFixture<SqlServerFixture>
    {
        private readonly SqlServerFixture sql;
        private readonly string database = "config" + Guid.NewGuid().ToString("N");

        public ConfigurationTests(SqlServerFixture sql)
        {
            this.sql = sql;
            sql.Execute("master", "CREATE DATABASE " + this.database);
            DB.Instance.ConnectionString = sql.ConnectionString(this.database);
        }

        [Fact]
        public void TheCachesLoadThisServersRowsAndShowAChangedRowAfterTheNextRefresh()
        {
            this.sql.Execute(this.database, "CREATE TABLE tsysUpdate (AsServers datetime, DoNotScan datetime, Credentials datetime)");
            this.sql.Execute(this.database, "INSERT INTO tsysUpdate VALUES ('2024-01-01', '2024-01-01', NULL)");
            this.sql.Execute(this.database, "CREATE TABLE tsysASServers (Servername nvarchar(150), MAKEACTIVE bit, NACOMPDAYS int, ProxyPasswordEncryptionKeyHash int)");
            this.sql.Execute(this.database, "INSERT INTO tsysASServers VALUES ('OTHER', 0, 5, NULL), ('scan1', 1, 30, NULL)");
            this.sql.Execute(this.database, "CREATE TABLE tsysDoNotScan (Servername nvarchar(150), Assetname nvarchar(150))");
            this.sql.Execute(this.database, "INSERT INTO tsysDoNotScan VALUES ('SCAN1', 'lab'), ('OTHER', 'pc')");
            this.sql.Execute(this.database, "CREATE TABLE tsysDomainCredentials (Domain nvarchar(150), CredID int, Priority int)");
            this.sql.Execute(this.database, "INSERT INTO tsysDomainCredentials VALUES ('CORP', 7, 2), ('corp', 3, 1), ('LAB', 9, 1)");
            var config = Fake<IScanConfig>(("ThisServer", "SCAN1"));
            var servers = new TsysASServersCache(config);
            var doNotScan = new TsysDoNotScanCache(config);
            var domainCredentials = new TsysDomainCredentialsCache();

            Action refresh = () =>
            {
                using (var conn = DB.Instance.NewDbConnection())
                {
                    DataRow update = DB.Instance.ExecuteDataset(conn, "SELECT * FROM tsysUpdate").Rows[0];
                    servers.Update(conn, update[nameof(ConfigUpdateItem.AsServers)].FixDbNullNullableDateTime());
                    doNotScan.Update(conn, update[nameof(ConfigUpdateItem.DoNotScan)].FixDbNullNullableDateTime());
                    domainCredentials.Update(conn, update[nameof(ConfigUpdateItem.Credentials)].FixDbNullNullableDateTime());
                }
            };
            refresh();

            Assert.Equal(2, servers.GetData().Count());
            Assert.True(servers.ThisServer.MAKEACTIVE);
            Assert.Equal(30, servers.ThisServer.NACOMPDAYS);
            Assert.Equal(new[] { "lab" }, doNotScan.GetData().Select(r => r.Id));
            Assert.True(doNotScan.GetData().Single().IsMatch("LAB-PC01"));
            Assert.Equal(new[] { 3, 7 }, domainCredentials.GetData("Corp").Relations);

            // A changed row stays unseen while its table's update time stands, and shows once it moves.
            this.sql.Execute(this.database, "UPDATE tsysASServers SET MAKEACTIVE = 0 WHERE Servername = 'scan1'");
            refresh();
            Assert.True(servers.ThisServer.MAKEACTIVE);
            this.sql.Execute(this.database, "UPDATE tsysUpdate SET AsServers = '2024-01-02'");
            refresh();
            Assert.False(servers.ThisServer.MAKEACTIVE);
        }

        [Fact]
        public void AKeyThatCannotBeVerifiedIsRefusedAndTheLicensedJobDoesNotRun()
        {
            this.sql.Execute(this.database, "CREATE TABLE tblConfiguration (Setting nvarchar(100), Value nvarchar(max))");
            this.sql.Execute(this.database, "INSERT INTO tblConfiguration VALUES ('license', @p0)", "ABCD-EFGH-IJKL-MNOP-QRST");
            var license = new LicenseCache(new TsysConfigLicenseInformationSource(), new LicenseInformationDecoder(), new DateTimeService());
            using (var conn = DB.Instance.NewDbConnection())
            {
                license.RefreshLicense(new DateTime(0), conn, 0, LicenseHashes.GetKnownHashes());

                Assert.Equal("ABCD-EFGH-IJKL-MNOP-QRST", license.License.Key);
                Assert.False(license.HasLicense);
                Assert.Equal(LicenseStatus.Invalid, license.LicenseStatus);
                Assert.False(license.License.HasAccessToFeatures());
                Assert.True(license.License.IsOverAssetLimit(conn));
            }

            var scanning = new CountingScanning();
            var job = new PerformanceCounterScanningJob(Fake<IScanConfig>(("LicenseCache", license)), DB.Instance, scanning, Fake<IFirstRunHelper>(("WaitForFirstRun", Task.FromResult(0))));
            job.Execute(new JobExecutionResultEventArgs());
            Assert.Equal(0, scanning.Scans);
        }

        [Fact]
        public void StoredSecretsComeBackWithTheKeyTheyWereStoredWithAndNoOther()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                var manager = new CredentialEncryptionManager(true, Path.Combine(folder, "a.key"));
                var again = new CredentialEncryptionManager(true, Path.Combine(folder, "a.key"));
                var other = new CredentialEncryptionManager(true, Path.Combine(folder, "b.key"));
                string stored = manager.CredentialEncryption.EncodePassword("pa$$wörd");
                string storedStatic = manager.StaticKeyEncryption.EncodePassword("static");

                Assert.NotEqual(stored, manager.CredentialEncryption.EncodePassword("pa$$wörd"));
                Assert.Equal(manager.CredentialEncryptionHash, again.CredentialEncryptionHash);
                Assert.Equal("pa$$wörd", again.CredentialEncryption.DecodePassword(stored, manager.CredentialEncryptionHash));
                Assert.Equal("static", manager.CredentialEncryption.DecodePassword(storedStatic, null));
                Assert.Throws<CryptographicException>(() => other.CredentialEncryption.DecodePassword(stored, manager.CredentialEncryptionHash));
                Assert.Null(new CredentialEncryptionManager(false).CredentialEncryptionHash);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void TheServiceResourcesServeTheVendorListThatMacVendorsReads()
        {
            Assert.True(PrineMex.Helper.MacVendors.TryGetValue("002272", out string vendor));
            Assert.Equal("American Micro-Fuel Device Corp.", vendor);
            Assert.Contains(LicenseHashes.GetResourceManager().GetResourceSet(System.Globalization.CultureInfo.CurrentUICulture, true, true).Cast<System.Collections.DictionaryEntry>(), e => (string)e.Key == "MacVendors");
        }

        /// <summary>
        /// An object of the interface whose named members give the values given; the others their default.
        /// </summary>
        internal static T Fake<T>(params (string Member, object Value)[] values) =>
            (T)new FakeProxy(typeof(T), values.ToDictionary(v => v.Member, v => v.Value)).GetTransparentProxy();

        private sealed class FakeProxy : RealProxy
        {
            private readonly Dictionary<string, object> values;

            public FakeProxy(Type type, Dictionary<string, object> values) : base(type) => this.values = values;

            public override IMessage Invoke(IMessage message)
            {
                var call = (IMethodCallMessage)message;
                string name = call.MethodName.StartsWith("get_") ? call.MethodName.Substring(4) : call.MethodName;
                return new ReturnMessage(this.values.TryGetValue(name, out object value) ? value : null, null, 0, call.LogicalCallContext, call);
            }
        }

        private sealed class CountingScanning : IPerformanceCounterScanning
        {
            public int Scans { get; private set; }

            public void Interrupt()
            {
            }

            public void Continue()
            {
            }

            public void Scan(IDbConnection dbConnection) => this.Scans++;
        }
    }
}
