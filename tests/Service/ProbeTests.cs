using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using PrineMex.BL.SNMP;
using PrineMex.Domain.Scanning;
using PrineMex.IpScanning.Hardware;
using PrineMex.SnmpScanning;
using PrineMex.Utilities.BaseClasses;
using PrineMex.Utilities.IpScanning;
using SnmpSharpNet;
using Xunit;

namespace Tests.Service
{
    /// <summary>
    /// Debian's snmpd on udp:127.0.0.1:161 with a configuration of its own (community public, community
    /// system that sees the system group alone, a v3 user), stopped by its process id.
    /// </summary>
    public sealed class SnmpdFixture : IDisposable
    {
        /// <summary>
        /// Each fixture gets its own folder, which is also snmpd's persistentDir, so the agent's
        /// stored state, the v3 user included, stays in it and is deleted with it.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "snmpd-" + Guid.NewGuid().ToString("N"));
        private readonly Process snmpd;

        public SnmpdFixture()
        {
            Directory.CreateDirectory(folder);
            var conf = Path.Combine(folder, "snmpd.conf");
            File.WriteAllLines(conf, new[]
            {
                "agentAddress udp:127.0.0.1:161", "rocommunity public 127.0.0.1", "rocommunity system 127.0.0.1 .1.3.6.1.2.1.1",
                "sysName probe-host", "sysLocation test-lab", "sysDescr Linux probe-host (edge router)",
                "createUser probeuser SHA probe-auth-pass AES probe-priv-pass", "rouser probeuser priv", "persistentDir " + folder,
            });
            // -f keeps snmpd in the foreground, so the started process is the agent whose id
            // Dispose kills. -C skips the default configuration files, which leaves only the one
            // written here.
            snmpd = Process.Start(new ProcessStartInfo("/usr/sbin/snmpd", $"-f -C -Lf {folder}/log -c {conf}") { UseShellExecute = false });
            // Polls sysName at most 50 times, 100 ms apart, until the agent answers. If it never
            // answers, the constructor still returns and the tests fail on their own asserts.
            for (var i = 0; i < 50 && new SnmpRequestProvider(SnmpVersion.Ver2, "127.0.0.1", "public", 200).Get("1.3.6.1.2.1.1.5.0") == null; i++)
                Thread.Sleep(100);
        }

        public void Dispose()
        {
            // kill without a signal sends SIGTERM. The wait after it is bounded at 5 seconds, and
            // the folder is removed only after that.
            Process.Start("kill", snmpd.Id.ToString())?.WaitForExit();
            snmpd.WaitForExit(5000);
            Directory.Delete(folder, true);
        }
    }

    /// <summary>
    /// xUnit runs the tests of one named collection one after another, never in parallel with each
    /// other.
    /// </summary>
    [Collection("Service")]
    public class ProbeTests
    {
        private const string SysName = "1.3.6.1.2.1.1.5.0";

        [Fact]
        public void SnmpProvidersReadTheAgentsInterfacesAndWalkItsSystemGroupInEachVersion()
        {
            // The system group through SnmpAssetScanner: IpScanTests.
            var v2 = new SnmpRequestProvider(SnmpVersion.Ver2, "127.0.0.1", "public");
            var asset = new ScanningAsset { IpAddress = "127.0.0.1" };
            asset.SnmpInterfaceInfo = new SnmpInterfaceScanner().GetSnmpInterfaces(v2);
            // Single fails both when no interface and when more than one interface carries
            // 127.0.0.1.
            var loopback = asset.SnmpInterfaceInfo.Single(i => i.IpAddress == "127.0.0.1");
            Assert.Equal("lo", loopback.Name);
            Assert.Equal("255.0.0.0", loopback.Mask);

            // v1 walks with GetNext, v2c with GetBulk, v3 (SHA, AES-128) with GetNext: the same rows.
            var system = v2.Walk("1.3.6.1.2.1.1");
            Assert.Contains(new Oid(SysName), system.Keys);
            // Only the first eight rows of each walk are compared.
            Assert.Equal(system.Keys.Take(8), new SnmpRequestProvider(SnmpVersion.Ver1, "127.0.0.1", "public").Walk("1.3.6.1.2.1.1").Keys.Take(8));
            var v3 = new SnmpV3Provider("127.0.0.1", "probeuser", "probe-auth-pass", "probe-priv-pass", 0x22, "");
            Assert.True(v3.Valid);
            Assert.Equal("probe-host", v3.Get(SysName).GetSnmpString());
            Assert.Equal(system.Keys.Take(8), v3.Walk("1.3.6.1.2.1.1", "", 1).Keys.Take(8));
            // A bulk walk keeps to its subtree: the interfaces' ifIndex column, none of ifInOctets (...2.2.1.10) and later.
            var ifIndex = v2.GetBulk("1.3.6.1.2.1.2.2.1.1", 100);
            Assert.NotEmpty(ifIndex);
            // The trailing dot keeps the prefix from matching other columns:
            // 1.3.6.1.2.1.2.2.1.10.1 starts with 1.3.6.1.2.1.2.2.1.1 but not with
            // 1.3.6.1.2.1.2.2.1.1. followed by a digit of this column.
            Assert.All(ifIndex.Keys, oid => Assert.StartsWith("1.3.6.1.2.1.2.2.1.1.", oid.ToString()));

            // No UPS MIB: the asset stays as it was. A wrong community or password gets no answer.
            Ups.UpsSnmp(asset, v2);
            Assert.Null(asset.UpsSnmpInfo);
            Assert.Null(new SnmpRequestProvider(SnmpVersion.Ver2, "127.0.0.1", "wrong", 500).Get(SysName));
            Assert.Null(new SnmpV3Provider("127.0.0.1", "probeuser", "wrong-password", "probe-priv-pass", 0x22, "", 500).Get(SysName));
        }

        [Fact]
        public void PortAndBannerProbesFillTheAsset()
        {
            var web = new HttpListener();
            // HttpListener prefixes need an explicit port, so a free one is taken from FreePort
            // first.
            var port = FreePort();
            web.Prefixes.Add($"http://127.0.0.1:{port}/");
            web.Start();
            // The callback is registered once and never again, so the listener answers a single
            // request.
            web.BeginGetContext(r =>
            {
                var c = web.EndGetContext(r);
                var body = Encoding.UTF8.GetBytes("<html><head><title>Probe page</title></head></html>");
                c.Response.OutputStream.Write(body, 0, body.Length);
                c.Response.Close();
            }, null);
            var ssh = new TcpListener(IPAddress.Loopback, 0);
            ssh.Start();
            // This is a background thread, so it never keeps the test process alive. Stop makes
            // AcceptTcpClient throw, which ends the loop and is swallowed.
            new Thread(() =>
            {
                try
                {
                    while (true)
                        using (var c = ssh.AcceptTcpClient()) c.GetStream().Write(Encoding.ASCII.GetBytes("SSH-2.0-OpenSSH_9.2p1 Debian-2\r\n"), 0, 32);
                }
                catch (Exception)
                {
                }
            }) { IsBackground = true }.Start();
            var sshPort = ((IPEndPoint)ssh.LocalEndpoint).Port;
            try
            {
                var asset = new ScanningAsset { IpAddress = "127.0.0.1" };
                asset.PortScanner = new PortScanner(asset.IpAddress, 2);
                // This port is released again right away and nothing listens on it. It must be
                // absent from the open ports, and a download from it gives null.
                var closed = FreePort();
                asset.PortScanner.ScanOpenPortTCP(port, sshPort, closed);
                // Open ports come as "tcp/" plus the number, in ascending order, whatever order
                // they were passed in.
                Assert.Equal(new[] { "tcp/" + Math.Min(port, sshPort), "tcp/" + Math.Max(port, sshPort) }, asset.PortScanner.GetCheckedOpenPorts());
                Assert.Contains("<title>Probe page</title>", HttpUtils.DownloadString($"http://127.0.0.1:{port}/"));
                Assert.Null(HttpUtils.DownloadString($"http://127.0.0.1:{closed}/"));

                MacAddressHelper.GetSshInformation(asset, sshPort);
                Assert.True(asset.SSH);
                Assert.Equal("SSH-2.0-OpenSSH_9.2p1 Debian-2", asset.SSHServer);
                // A fresh asset, so the SSH flag set on the first one cannot carry over.
                var silent = new ScanningAsset { IpAddress = "127.0.0.1" };
                MacAddressHelper.GetSshInformation(silent, closed);
                Assert.False(silent.SSH);
            }
            finally
            {
                web.Close();
                ssh.Stop();
            }
        }

        [Theory]
        [InlineData("00 1A 2B 3C 4D 5E", "00 1A 2B 3C 4D 5E")]
        [InlineData("00:1a:2b:3c:4d:5e", "00 1A 2B 3C 4D 5E")]
        [InlineData("ABCDEF", "41 42 43 44 45 46")]
        [InlineData("", "")]
        public void SnmpMacAddressesAreHexPairs(string value, string expected) => Assert.Equal(expected, MacAddressHelper.ParseBytesDevice(value));

        [Fact]
        public void DeviceClassification()
        {
            var camera = new ScanningAsset { FtpHeader = "220 IP Camera FTP server" };
            Assert.True(FtpChecks.CheckCamera(camera));
            Assert.Equal(AssetTypes.IPCamera, camera.AssetType);
            // An empty Model takes the FTP header; a Model already set is kept.
            Assert.Equal("220 IP Camera FTP server", camera.Model);
            var known = new ScanningAsset { FtpHeader = "220 camera", Model = "M1065" };
            FtpChecks.CheckCamera(known);
            Assert.Equal("M1065", known.Model);
            Assert.False(FtpChecks.CheckCamera(new ScanningAsset { FtpHeader = "220 ProFTPD Server" }));

            var ups = new ScanningAsset();
            ups.HttpData.Add(new HttpInfo { HttpTitle = "Smart-UPS 1500" });
            Assert.True(Ups.CheckUps(ups));
            var groups = new ScanningAsset();
            groups.HttpData.Add(new HttpInfo { HttpTitle = "Groups" });
            // "Groups" ends in "ups", so the check is not a case-insensitive search for that
            // substring.
            Assert.False(Ups.CheckUps(groups));

            // A vendor other than Apple, or a TTL above macOS's 64, is no Apple device; no port is probed then.
            Assert.False(AppleDeviceDetector.IsAppleDevice(new ScanningAsset { Manufacturer = "Cisco Systems" }));
            Assert.False(AppleDeviceDetector.IsAppleDevice(new ScanningAsset { Manufacturer = "Apple, Inc.", PingTTL = 128 }));
            // With no vendor set and a TTL of 64, neither refusal above applies, and the answer is
            // still false here.
            Assert.False(AppleDeviceDetector.IsAppleDevice(new ScanningAsset { IpAddress = "127.0.0.1", PingTTL = 64, PortScanner = new PortScanner("127.0.0.1", 1) }));
        }

        /// <summary>
        /// Binding to port 0 lets the system pick a free port, which is read and released. The port
        /// is free at that moment but is not held.
        /// </summary>
        internal static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            var port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }
    }
}
