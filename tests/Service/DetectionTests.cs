using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Text;
using System.Threading;
using PrineMex.BL;
using PrineMex.Domain.Scanning;
using PrineMex.IpScanning.Hardware;
using PrineMex.Utilities.BaseClasses;
using PrineMex.Utilities.IpScanning;
using Xunit;

namespace Tests.Service
{
    /// <summary>
    /// What the IP scanner's web probe (HttpAssetDetector) and the device checks (Hardware) make of a device.
    /// </summary>
    public class DetectionTests
    {
        /// <summary>
        /// Only WWWHeaders is set. Every other member returns null.
        /// </summary>
        private static readonly IScanConfig Config = Fake<IScanConfig>(("WWWHeaders", true));

        [Fact]
        public void HttpDetectionReadsTitleServerAndRealmAndTypesTheDevice()
        {
            // The title's surrounding spaces are trimmed in HttpTitle.
            var apache = Probe("200 OK", "Server: Apache/2.4.62 (Debian)", "<html><head><title> Printer status </title></head></html>", out var looksLikeWindows);
            var page = Assert.Single(apache.HttpData);
            Assert.Equal("Printer status", page.HttpTitle);
            Assert.Equal("Apache/2.4.62 (Debian)", page.HttpServer);
            Assert.Equal(AssetTypes.SAN, apache.AssetType);
            Assert.False(looksLikeWindows);
            Assert.Contains("Printer status", apache.DebugInfo.CustHTTPBODY);

            // IIS looks like Windows only when the ping's TTL does; an answer with SNMP keeps its type.
            Assert.True(Probe("200 OK", "Server: Microsoft-IIS/10.0", "", out looksLikeWindows, ttl: 128).HttpData.Count == 1 && looksLikeWindows);
            Probe("200 OK", "Server: Microsoft-IIS/10.0", "", out looksLikeWindows, ttl: 64);
            Assert.False(looksLikeWindows);
            Assert.Equal(AssetTypes.Unknown, Probe("200 OK", "Server: Apache", "", out _, snmp: true).AssetType);

            // An error reply still gives its headers: a DSL router's login realm.
            var router = Probe("401 Unauthorized", "WWW-Authenticate: Basic realm=\"DSL Router\"", "", out _);
            // The realm header is kept whole, including its scheme.
            Assert.Equal("Basic realm=\"DSL Router\"", Assert.Single(router.HttpData[0].HttpHeaderWwwAuthenticate));
            Assert.Equal(AssetTypes.Router, router.AssetType);

            Assert.Equal(AssetTypes.ESX, Probe("200 OK", "Server: x", "<title>ID_ESX_Welcome</title>", out _).AssetType);
            var cisco = Probe("200 OK", "Server: cisco-IOS", "", out _);
            Assert.True(cisco.IsCisco && cisco.AssetType == AssetTypes.Firewall && cisco.Manufacturer == "Cisco Systems");

            // A closed port adds nothing.
            var closed = new ScanningAsset { IpAddress = "127.0.0.1", PortScanner = new PortScanner("127.0.0.1", 1) };
            // FreePort gives a port nothing listens on, so the probe finds it closed.
            var port = ProbeTests.FreePort();
            var windows = false;
            HttpAssetDetector.ScanHttp(port, HTTPProtocol.Http, closed, Config, ref windows);
            Assert.Empty(closed.HttpData);
        }

        [Fact]
        public void DeviceChecksRunInOrderAndTheFirstMatchWins()
        {
            // The SNMP description of a Cisco router; of an HP switch, with its part number as model.
            var router = Check(new ScanningAsset { Description = "Cisco IOS Software, C2900 Software (C2900-UNIVERSALK9-M)" });
            Assert.True(router.IsCisco && router.AssetType == AssetTypes.Router && router.Manufacturer == "Cisco Systems");
            var hp = Check(new ScanningAsset { Description = "ProCurve J9019A Switch 2510-24, revision Q.10.01" });
            Assert.Equal((AssetTypes.Switch, "Hewlett Packard", "J9019A"), (hp.AssetType, hp.Manufacturer, hp.Model));
            var huawei = Check(new ScanningAsset { ObjectID = "1.3.6.1.4.1.2011.2.23.94", Description = "S5720 Huawei Versatile Routing Platform Switch" });
            Assert.Equal(AssetTypes.Switch, huawei.AssetType);
            var pix = Check(new ScanningAsset { Description = "Cisco Adaptive Security Appliance Version 9.8" });
            Assert.Equal(AssetTypes.Firewall, pix.AssetType);

            // From the web pages: a login realm names a Netgear switch; a D-Link model in a title; a
            // maker already known stays.
            var netgear = Web("", "Basic realm=\"NETGEAR GS108Tv2\"");
            Assert.Equal((AssetTypes.Switch, "Netgear", "GS108Tv2"), (netgear.AssetType, netgear.Manufacturer, netgear.Model));
            Assert.Equal(AssetTypes.Router, Web("", "Basic realm=\"NETGEAR R7000\"").AssetType);
            var dlink = Web("DGS-1210-28 Web Management");
            // The first check has already run inside Web. Clearing the maker lets the second check
            // set it again, and the model from the first check stays.
            dlink.Manufacturer = "";
            Assert.Equal(("D-Link", "DGS-1210-28"), (Check(dlink).Manufacturer, dlink.Model));
            Assert.Equal(AssetTypes.Switch, Web("SG300-28 28-Port Gigabit Stackable Managed Switch").AssetType);
            Assert.Equal(AssetTypes.Router, Web("Cisco Small Business RV340").AssetType);
            // A maker that is already set is never replaced.
            var known = new ScanningAsset { Manufacturer = "Acme", Description = "Cisco IOS Software" };
            Assert.Equal("Acme", Check(known).Manufacturer);

            // The kind named in a description or title; a UPS page stops the checks before them.
            Assert.Equal(AssetTypes.Firewall, Check(new ScanningAsset { Description = "FortiGate firewall 60E" }).AssetType);
            Assert.Equal(AssetTypes.Switch, Web("Managed switch login").AssetType);
            // The title says "switch", yet the UPS check runs first and stops the later checks, so
            // the type stays Unknown.
            var ups = Web("Smart-UPS 1500 switch");
            Assert.Equal(AssetTypes.Unknown, ups.AssetType);
            Assert.Equal(AssetTypes.Unknown, Web("Welcome").AssetType);
        }

        [Fact]
        public void UpnpScanReadsTheDescriptionThatTheDeviceNames()
        {
            var description = "<?xml version=\"1.0\"?><root xmlns=\"urn:schemas-upnp-org:device-1-0\"><device><deviceType>urn:schemas-upnp-org:device:MediaRenderer:1</deviceType>" +
                "<friendlyName>Living room</friendlyName><manufacturer>Acme Audio</manufacturer><modelName>Speaker One</modelName><serialNumber>SN-42</serialNumber>" +
                "<serviceList><service><serviceType>urn:schemas-upnp-org:service:RenderingControl:1</serviceType></service></serviceList></device></root>";
            var web = Serve("200 OK", "Server: upnp", description);
            // The fake device listens on the loopback UPnP port, 1900. The test fails if another
            // process holds it.
            using (var device = new UdpClient(new IPEndPoint(IPAddress.Loopback, 1900)))
            {
                // The callback is armed once, so only the first datagram is ever answered.
                device.BeginReceive(r =>
                {
                    IPEndPoint from = null;
                    var search = Encoding.ASCII.GetString(device.EndReceive(r, ref from));
                    var answer = Encoding.ASCII.GetBytes($"HTTP/1.1 200 OK\r\nST: upnp:rootdevice\r\nLOCATION: http://127.0.0.1:{((IPEndPoint)web.LocalEndpoint).Port}/desc.xml\r\n\r\n");
                    // Only an M-SEARCH for ssdp:all is answered. Its LOCATION points at the local
                    // web server that holds the description.
                    if (search.StartsWith("M-SEARCH") && search.Contains("ssdp:all")) device.Send(answer, answer.Length, from);
                }, null);

                // An empty maker is filled from the description. A model already set stays
                // "Known".
                var asset = new ScanningAsset { IpAddress = "127.0.0.1", Manufacturer = "", Model = "Known" };
                var found = false;
                UpnpScanner.ScanUpnp(asset, Config, null, ref found);
                Assert.True(found);
                Assert.Equal(("Living room", "Speaker One", "SN-42"), (asset.UpnpInfo.FriendlyName, asset.UpnpInfo.ModelName, asset.SerialNumber));
                Assert.Equal(("Acme Audio", "Known"), (asset.Manufacturer, asset.Model));
                Assert.Equal(new[] { "urn:schemas-upnp-org:service:RenderingControl:1" }, asset.UpnpInfo.ServiceTypeList);
                Assert.Contains("LOCATION: http://127.0.0.1", asset.DebugInfo.CustUPNPOutput);
                Assert.Contains("<friendlyName>Living room</friendlyName>", asset.DebugInfo.CustUPNPXml);
            }

            // With the web server stopped and the device socket closed, the second search gets no
            // answer.
            web.Stop();

            // No answer and no location from the network search: nothing is set.
            var silent = new ScanningAsset { IpAddress = "127.0.0.1" };
            var none = false;
            UpnpScanner.ScanUpnp(silent, Config, null, ref none);
            Assert.False(none);
            Assert.Null(silent.UpnpInfo);
        }

        private static ScanningAsset Web(string title, string realm = null)
        {
            var asset = new ScanningAsset { Manufacturer = "" };
            asset.HttpData.Add(new HttpInfo { HttpTitle = title, HttpHeaderWwwAuthenticate = realm == null ? new List<string>() : new List<string> { realm } });
            return Check(asset);
        }

        private static ScanningAsset Check(ScanningAsset asset)
        {
            Hardware.CheckSpecialHardware(asset, Config, null);
            return asset;
        }

        /// <summary>
        /// The web probe of a server that gives the answer.
        /// </summary>
        private static ScanningAsset Probe(string status, string header, string body, out bool looksLikeWindows, int ttl = 0, bool snmp = false)
        {
            var server = Serve(status, header, body);
            try
            {
                // The maker starts empty so detection can set it.
                var asset = new ScanningAsset { IpAddress = "127.0.0.1", PingTTL = ttl, SNMP = snmp, Manufacturer = "" };
                asset.PortScanner = new PortScanner(asset.IpAddress, 2);
                looksLikeWindows = false;
                HttpAssetDetector.ScanHttp(((IPEndPoint)server.LocalEndpoint).Port, HTTPProtocol.Http, asset, Config, ref looksLikeWindows);
                return asset;
            }
            finally
            {
                server.Stop();
            }
        }

        /// <summary>
        /// An object of the interface whose named members give the values given; the others their default.
        /// </summary>
        private static T Fake<T>(params (string Member, object Value)[] values) =>
            (T)new FakeProxy(typeof(T), values.ToDictionary(v => v.Member, v => v.Value)).GetTransparentProxy();

        /// <summary>
        /// A web server on 127.0.0.1 that gives every request the same answer.
        /// </summary>
        private static TcpListener Serve(string status, string header, string body)
        {
            // Port 0 lets the system pick a free port. Callers read it back from LocalEndpoint.
            var server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        using (var client = server.AcceptTcpClient())
                        {
                            var stream = client.GetStream();
                            var request = new byte[4096];
                            var read = 0;
                            // Reads until the blank line that ends the headers. When the buffer is
                            // full the read asks for 0 bytes, gets 0 back, and the loop ends.
                            while (!Encoding.ASCII.GetString(request, 0, read).Contains("\r\n\r\n") && (read += stream.Read(request, read, request.Length - read)) > 0)
                            {
                            }

                            // Content-Length counts UTF-8 bytes, not characters, so non-ASCII
                            // bodies still match.
                            var answer = Encoding.UTF8.GetBytes($"HTTP/1.1 {status}\r\n{header}\r\nContent-Type: text/html\r\nContent-Length: {Encoding.UTF8.GetByteCount(body)}\r\nConnection: close\r\n\r\n{body}");
                            stream.Write(answer, 0, answer.Length);
                        }
                    }
                }
                catch (Exception)
                {
                }
            }) { IsBackground = true }.Start();
            return server;
        }

        private sealed class FakeProxy : RealProxy
        {
            private readonly Dictionary<string, object> values;

            public FakeProxy(Type type, Dictionary<string, object> values) : base(type) => this.values = values;

            public override IMessage Invoke(IMessage message)
            {
                var call = (IMethodCallMessage)message;
                // A property read arrives as get_Name. The prefix is dropped so it matches the
                // names given to Fake.
                string name = call.MethodName.StartsWith("get_") ? call.MethodName.Substring(4) : call.MethodName;
                // Members that were not given a value return null.
                return new ReturnMessage(this.values.TryGetValue(name, out object value) ? value : null, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
