using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Newtonsoft.Json;
using PrineMex;
using PrineMex.IBL.Recognition;
using PrineMex.DL.Infrastructure;
using PrineMex.Domain.Enums;
using PrineMex.Domain.Scanning;
using PrineMex.IpScanning.Hardware;
using PrineMex.Jobs;
using PrineMex.Utilities;
using PrineMex.Utilities.BaseClasses;
using PrineMex.Utilities.Credentials;
using PrineMex.Utilities.Data;
using PrineMex.Utilities.IpScanning;
using PrineMex.Utilities.Jobs;
using Ralvorix.EF.Toolkit;
using Ralvorix.Scanning;
using Xunit;

namespace Tests.Service
{
    /// <summary>
    /// The IP scanner's probes against this machine (snmpd, a listening port) with the credentials stored for the
    /// address, and its save (IpScanner.UpdateAssetRecord) of what they found. Without a licence the save may
    /// update a stored asset but add none, so each device is stored first, as an earlier scan left it.
    /// </summary>
    [Collection("Service")]
    public class IpScanTests
    {
        private readonly ServiceFixture service;

        public IpScanTests(ServiceFixture service)
        {
            this.service = service;
            service.Use();
            // xUnit builds the class once per test, so the loopback range marks the setup as done
            // and keeps the rows from being inserted twice.
            if (service.Rows("SELECT * FROM tsysIPScanRanges WHERE Description = 'loopback'").Rows.Count > 0) return;

            // The loopback range's credentials in order: SSH, Windows, an SNMPv3 user snmpd lacks, the community that answers.
            var config = service.Config;
            service.Execute("INSERT INTO tsysIPScanRanges (Servername, StartIP, EndIP, Description) VALUES (@p0, 2130706432, 2130706687, 'loopback')", config.ThisServer);
            var types = new[] { ("ssh", 3), ("windows", 1), ("v3 user", 5), ("system", 2) };
            foreach (var (name, type) in types)
            {
                service.Execute("INSERT INTO tsysCredentials (Credname, Credtype, Username, Password, KeyHash) VALUES (@p0, @p1, 'nobody', @p2, @p3)",
                    name, type, config.CredentialEncryption.EncodePassword(name), config.CredentialEncryptionHash);
                // Priority takes the CredID, so the credentials rank in the order they are
                // inserted here.
                service.Execute("INSERT INTO tsysIPRangeCredentials (RangeID, CredID, Priority) SELECT r.RangeID, c.CredID, c.CredID FROM tsysIPScanRanges r, tsysCredentials c WHERE r.Description = 'loopback' AND c.Credname = @p0", name);
            }

            // The scanner reads ranges and credentials through service.Config, so the changed
            // tables are reloaded before any test asks for an address's credentials.
            service.Touch("IPScanRanges");
            service.Touch("Credentials");
            service.Refresh();
        }

        [Fact]
        public void SnmpScanTriesTheAddressesSnmpCredentialsInTurnAndRemembersTheOneThatAnswers()
        {
            var asset = Asset("127.0.0.1", null);
            Snmp(asset);

            // Only the SNMP family is passed in, so SSH and Windows are never tried. The v3 user
            // fails first and the community answers.
            Assert.Equal(new[] { "v3 user", "system" }, asset.CredentialsTried.Select(c => c.DisplayName));
            Assert.Equal("system", asset.CredentialsUsed.Single().DisplayName);
            Assert.True(asset.SNMP);
            Assert.Equal(("1.3.6.1.4.1.8072.3.2.10", "probe-host", "test-lab", "Linux probe-host (edge router)"), (asset.ObjectID, asset.Hostname, asset.Location, asset.Description));
            // The answering credential is stored against the address.
            Assert.Equal(new[] { "127.0.0.1 system" }, Strings("SELECT u.IpAddress, c.Credname FROM tsysUniqueIpCredentials u JOIN tsysCredentials c ON c.CredID = u.CredID"));
        }

        [Fact]
        public void TheSaveWritesTheProbedDeviceOverTheStoredAssetWithItsMacAddress()
        {
            const string Mac = "02:AA:00:00:00:09";
            // Assettype 3 and the old address are what the save has to overwrite. The row must
            // exist beforehand because the save adds no asset without a licence.
            service.Execute("INSERT INTO tblAssets (AssetName, AssetUnique, IPAddress, Mac, Assettype, Firstseen, Lastseen) VALUES ('old', '10.9.9.9\\1', '10.9.9.9', @p0, 3, @p1, @p1)", Mac, DateTime.Now.AddDays(-1));
            // Port 0 lets the system pick a free port. The listener stops right after the probe,
            // so only the recorded result counts.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;

            // As the IP scanner: ARP's MAC address (127.0.0.1 has none), the ports, SNMP, the device checks, the name.
            var asset = Asset("127.0.0.1", "02-aa-00-00-00-09");
            asset.PortScanner = new PortScanner(asset.IpAddress, 2);
            asset.PortScanner.ScanOpenPortTCP(port);
            listener.Stop();
            Snmp(asset);
            Hardware.CheckSpecialHardware(asset, service.Config, new DateTimeService());
            asset.AssetName = IpScanner.ResolveAssetName(asset);
            asset.AssetUnique = asset.IpAddress + "\\" + service.Config.SiteId;
            using (var conn = DB.Instance.NewDbConnection())
            using (var context = DiContainer.GetInstance<IDbContextFactory>().Create(conn))
            {
                // The same asset comes back when the save writes it. The other test shows that
                // null comes back when it leaves the rows alone.
                Assert.Same(asset, IpScanner.UpdateAssetRecord(asset, conn, new DateTimeService(), false, false, new Dictionary<AssetField, AssetChangeSource>()));
                DiContainer.GetInstance<IRecognitionManager>().UpdateDeviceData(asset, CaptureProtocol.UdpProbe, JsonConvert.SerializeObject(asset.PortScanner.GetCheckedOpenPorts()), context);
            }

            Assert.Equal(new[] { $"probe-host {(int)AssetTypes.Router} 127.0.0.1 Linux probe-host (edge router)" },
                Strings($"SELECT AssetName, Assettype, IPAddress, Description FROM tblAssets WHERE Mac = '{Mac}'"));
            Assert.Equal(new[] { "1.3.6.1.4.1.8072.3.2.10 test-lab" }, Strings($"SELECT c.SnmpOID, c.Location FROM tblAssetCustom c JOIN tblAssets a ON a.AssetID = c.AssetID WHERE a.Mac = '{Mac}'"));
            // The queued data is the JSON array of checked open ports, written as "tcp/<port>".
            Assert.Equal(new[] { $"[\"tcp/{port}\"]" }, Strings($"SELECT Data FROM tblSystemRecognitionQueue WHERE MacAddress = '{Mac}' AND Protocol = {(int)CaptureProtocol.UdpProbe}"));
        }

        [Fact]
        public void AStoredWindowsAssetOrSeveralAssetsWithTheMacAddressKeepTheirRowsAndAnExcludedRangeIsSkipped()
        {
            // The Windows asset holds MAC address A. MAC address B belongs to two assets: p1
            // through tblAssets.Mac and p2 through tblAssetMacAddress.
            service.Execute("INSERT INTO tblAssets (AssetName, AssetUnique, Mac, Assettype) VALUES ('pc', 'DOM\\pc\\1', '02:00:00:00:00:0A', -1), ('p1', 'p1', '02:00:00:00:00:0B', 1), ('p2', 'p2', '', 1)");
            service.Execute("INSERT INTO tblAssetMacAddress (AssetID, Mac) SELECT AssetID, '02:00:00:00:00:0B' FROM tblAssets WHERE AssetName = 'p2'");
            using (var conn = DB.Instance.NewDbConnection())
            {
                foreach (var mac in new[] { "02:00:00:00:00:0A", "02:00:00:00:00:0B" })
                {
                    var asset = Asset("10.0.0.9", mac);
                    (asset.AssetUnique, asset.AssetName, asset.AssetType) = ("10.0.0.9\\1", "scanned", AssetTypes.Printer);
                    // In both cases the save returns null and writes nothing.
                    Assert.Null(IpScanner.UpdateAssetRecord(asset, conn, new DateTimeService(), false, false, null));
                }
            }

            // No "scanned" row appears, and the stored names and unique names stay as they were.
            Assert.Equal(new[] { "p1 p1", "p2 p2", "pc DOM\\pc\\1" }, Strings("SELECT AssetName, AssetUnique FROM tblAssets WHERE AssetName IN ('pc', 'p1', 'p2', 'scanned') ORDER BY AssetName"));

            service.Execute("INSERT INTO tsysIPExclude (Ipaddress, Servername) VALUES ('192.168.5.0/24', @p0)", service.Config.ThisServer);
            service.Touch("IPExclude");
            service.Refresh();
            Assert.True(service.Config.AssetIsExcluded(null, null, "192.168.5.7", AssetTypes.Printer));
            Assert.False(service.Config.AssetIsExcluded(null, null, "192.168.6.7", AssetTypes.Printer));
        }

        [Fact]
        public void TheIpMasterQueuesTheAnsweringAddressesOfTheDueRangesOnceOnlyBehindTheLicenceAndNotWhileCleared()
        {
            var server = service.Config.ThisServer;
            // DayOfWeek counts Sunday as 0; this maps Monday to 1 and Sunday to 7, e.g. (0 + 6) %
            // 7 + 1 = 7.
            var today = ((int)DateTime.Now.DayOfWeek + 6) % 7 + 1;
            service.Execute("INSERT INTO tsysIPExclude (Ipaddress, Servername) VALUES ('127.0.0.2', @p0)", server);
            service.Execute($"INSERT INTO tsysIPScanRanges (Servername, StartIP, EndIP, Day{today}, Day{today}time) VALUES (@p0, 2130706433, 2130706435, 1, '2024-01-01')", server);
            // This recurring range was scanned just now, so it is not yet due and none of its
            // addresses are queued.
            service.Execute("INSERT INTO tsysIPScanRanges (Servername, StartIP, EndIP, Recurring, Waittime, LastScanned) VALUES (@p0, 2130706437, 2130706438, 1, 1, GETDATE())", server);
            service.Touch("IPScanRanges");
            service.Touch("IPExclude");
            service.Refresh();
            var waiting = RescanQueue.IpWaitQueue;

            // Without a licence the job queues nothing.
            DiContainer.GetInstance<IpMasterJob>().Execute(new JobExecutionResultEventArgs());
            Assert.Empty(waiting);

            // After ClearQueue, pinging queues nothing until Continue is called.
            IpMasterScanner.ClearQueue(service.Config, DB.Instance);
            IpMasterScanner.PingDueRanges(service.Config, DB.Instance, new DateTimeService());
            Assert.Empty(waiting);

            IpMasterScanner.Continue();
            IpMasterScanner.PingDueRanges(service.Config, DB.Instance, new DateTimeService());
            Assert.Equal(new[] { "127.0.0.1", "127.0.0.3" }, waiting.Select(ip => ip.IPToPing).OrderBy(ip => ip));

            // After one pass the range counts as scanned today, so a reload followed by another
            // ping queues nothing.
            waiting.Clear();
            service.Touch("IPScanRanges");
            service.Refresh();
            IpMasterScanner.PingDueRanges(service.Config, DB.Instance, new DateTimeService());
            Assert.Empty(waiting);
        }

        /// <summary>
        /// An asset as the IP scanner's thread makes it (the service's asset factory), with the address and MAC address found.
        /// </summary>
        private static ScanningAsset Asset(string ipAddress, string mac)
        {
            var asset = DiContainer.GetInstance<IAssetFactory>().Create();
            (asset.IpAddress, asset.ScanMethod) = (ipAddress, ScanMethod.Ipscan);
            // A null mac leaves the list empty, as ARP leaves it for 127.0.0.1.
            if (mac != null) asset.MacAddresses.AddFirst(mac);
            return asset;
        }

        /// <summary>
        /// The SNMP scan as the IP scanner runs it: the SNMP credentials for the address through SnmpAssetScanner.
        /// </summary>
        private void Snmp(ScanningAsset asset)
        {
            // All credentials for the address are loaded, but only the SNMP ones go to the
            // scanner.
            asset.Credentials.AddAll(service.Config.CredentialManager.GetAllCredentialsForIp(asset.IpAddress, asset.Mac));
            using (var conn = DB.Instance.NewDbConnection())
            using (var context = DiContainer.GetInstance<IDbContextFactory>().Create(conn))
            {
                DiContainer.GetInstance<ICredentialScanner>().ScanWithCredentials(asset, asset.Credentials.Get(CredentialFamily.Snmp), conn, context, false, false);
            }
        }

        /// <summary>
        /// Columns are joined by spaces and a NULL becomes an empty string, so "OTHER " means OTHER
        /// with a null second column.
        /// </summary>
        private string[] Strings(string query) => service.Rows(query).Rows.Cast<DataRow>().Select(r => string.Join(" ", r.ItemArray)).ToArray();
    }
}
