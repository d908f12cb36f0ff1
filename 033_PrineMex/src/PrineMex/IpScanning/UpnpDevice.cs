using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Xml;
using PrineMex.BaseClasses;
using PrineMex.Domain.Scanning;
using PrineMex.IBL;
using PrineMex.Logging;
using PrineMex.Utilities.IpScanning;

namespace PrineMex.IpScanning
{
    /// <summary>
    /// A UPnP device: asked over SSDP (an M-SEARCH to its port 1900) where its description is, which
    /// gives its type, maker, model, serial number and services.
    /// </summary>
    public class UpnpDevice
    {
        private readonly string ipAddress;
        private readonly int port;
        private readonly StringBuilder dump = new StringBuilder();
        private XmlDocument description;

        public UpnpDevice(string ipAddress, int port)
        {
            this.ipAddress = ipAddress;
            this.port = port;
        }

        /// <summary>
        /// Asks the device, or takes the location the network search found for it, and fills the
        /// asset from the description; false when neither gives one.
        /// </summary>
        public bool GetUPNPOutput(IScanningAsset asset, ISsdpDiscovery ssdpDiscovery)
        {
            var answers = SsdpParser.Search(new IPEndPoint(IPAddress.Parse(ipAddress), port), 2);
            answers.ForEach(a => dump.AppendLine(a.Value));
            var location = answers.Select(a => SsdpParser.Header(a.Value, "LOCATION")).FirstOrDefault(l => l != null) ?? ssdpDiscovery?.GetLocation(ipAddress);
            return location != null && Describe(asset, location);
        }

        /// <summary>
        /// Reads the description at the location into the asset's UPnP data; maker, model and serial
        /// number fill blank fields only.
        /// </summary>
        public bool Describe(IScanningAsset asset, string location)
        {
            var xml = HttpUtils.DownloadString(location);
            if (string.IsNullOrEmpty(xml)) return false;
            try
            {
                description = new XmlDocument { XmlResolver = null };
                description.LoadXml(xml);
            }
            catch (XmlException ex)
            {
                Logger.LogSection(LogSection.IPScan, LogLevel.Verbose, asset, "UPnP description of " + location + ": " + ex.Message);
                return false;
            }

            string Text(string name) => description.GetElementsByTagName(name).Cast<XmlNode>().FirstOrDefault()?.InnerText.Trim() ?? "";
            var upnp = new Upnp
            {
                DeviceType = Text("deviceType"), FriendlyName = Text("friendlyName"), Manufacturer = Text("manufacturer"), ModelName = Text("modelName"),
                SerialNumber = Text("serialNumber"),
                ServiceTypeList = description.GetElementsByTagName("serviceType").Cast<XmlNode>().Select(n => n.InnerText.Trim()).Distinct().ToList(),
            };
            asset.UpnpInfo = upnp;
            if (string.IsNullOrEmpty(asset.Manufacturer)) asset.Manufacturer = upnp.Manufacturer;
            if (string.IsNullOrEmpty(asset.Model)) asset.Model = upnp.ModelName;
            if (string.IsNullOrEmpty(asset.SerialNumber)) asset.SerialNumber = upnp.SerialNumber;
            dump.AppendLine("Location: " + location).AppendLine("Friendly name: " + upnp.FriendlyName).AppendLine("Device type: " + upnp.DeviceType);
            return true;
        }

        /// <summary>
        /// The device's SSDP answers and what its description gave.
        /// </summary>
        public string GetGeneralDump() => dump.ToString().Trim();

        public XmlDocument GetServicesXmlDoc() => description;
    }

    /// <summary>
    /// SSDP (UDP 1900) messages: the search, the headers of an answer, and an XML document as text.
    /// </summary>
    public static class SsdpParser
    {
        public static readonly IPEndPoint Multicast = new IPEndPoint(IPAddress.Parse("239.255.255.250"), 1900);

        /// <summary>
        /// Sends an M-SEARCH for every device and service (ssdp:all) to the address, and gives the
        /// answers that come within the seconds, with the address each came from.
        /// </summary>
        public static List<KeyValuePair<IPAddress, string>> Search(IPEndPoint target, int seconds)
        {
            var answers = new List<KeyValuePair<IPAddress, string>>();
            using (var udp = new UdpClient(new IPEndPoint(IPAddress.Any, 0)))
            {
                var search = Encoding.ASCII.GetBytes($"M-SEARCH * HTTP/1.1\r\nHOST: 239.255.255.250:1900\r\nMAN: \"ssdp:discover\"\r\nMX: {seconds}\r\nST: ssdp:all\r\n\r\n");
                try
                {
                    udp.Send(search, search.Length, target);
                    var end = DateTime.UtcNow.AddSeconds(seconds);
                    for (var left = end - DateTime.UtcNow; left > TimeSpan.Zero; left = end - DateTime.UtcNow)
                    {
                        var receive = udp.ReceiveAsync();
                        if (!receive.Wait(left)) break;
                        answers.Add(new KeyValuePair<IPAddress, string>(receive.Result.RemoteEndPoint.Address, Encoding.UTF8.GetString(receive.Result.Buffer)));
                    }
                }
                catch (Exception ex) when (ex is SocketException || ex is AggregateException)
                {
                    Logger.LogSection(LogSection.IPScan, LogLevel.Verbose, "SSDP search of " + target + ": " + ex.Message);
                }
            }

            return answers;
        }

        /// <summary>
        /// The value of the header (named in any case) in an SSDP answer; null when it has none.
        /// </summary>
        public static string Header(string answer, string name) =>
            answer.Split('\n').Select(l => l.Split(new[] { ':' }, 2)).Where(p => p.Length == 2 && p[0].Trim().Equals(name, StringComparison.OrdinalIgnoreCase))
                .Select(p => p[1].Trim()).FirstOrDefault();

        /// <summary>
        /// The document indented; empty for none.
        /// </summary>
        public static string FormatXml(XmlDocument document)
        {
            if (document == null) return string.Empty;
            using (var text = new StringWriter())
            {
                using (var writer = XmlWriter.Create(text, new XmlWriterSettings { Indent = true, OmitXmlDeclaration = true }))
                    document.Save(writer);
                return text.ToString();
            }
        }
    }
}
