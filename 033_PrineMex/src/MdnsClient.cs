using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Xml.Linq;
using PrineMex.Domain.Scanning;
using PrineMex.Logging;
using PrineMex.Utilities.BaseClasses;

/// <summary>
/// Asks one host over multicast DNS (RFC 6762, DNS-SD RFC 6763) which services it announces and
/// what they tell of it: its name, model, serial, vendor and MAC addresses.
/// </summary>
internal sealed class MdnsClient
{
    private const string ServicesName = "_services._dns-sd._udp.local";
    private readonly IPAddress address;
    private readonly int port;
    private readonly List<(string Name, int Type, object Data)> records = new List<(string, int, object)>();

    public MdnsClient(IPAddress address, int port)
    {
        this.address = address;
        this.port = port;
    }

    public MdnsInfo Info { get; } = new MdnsInfo();
    public List<DnsSdService> Services { get; } = new List<DnsSdService>();

    /// <summary>
    /// The records the host answered, as XML.
    /// </summary>
    public string RawXml { get; private set; } = "";

    /// <summary>
    /// Asks for the host's name and service types, then for each type's instances; true when the
    /// host answered. multicast sends the questions to the mDNS group instead of the host itself;
    /// only the host's answers count either way.
    /// </summary>
    public bool TryResolveHost(int tries, bool multicast, int timeoutSeconds)
    {
        var reverse = string.Join(".", address.GetAddressBytes().Reverse()) + ".in-addr.arpa";
        try
        {
            using (var udp = new UdpClient(address.AddressFamily))
            {
                udp.Client.ReceiveTimeout = timeoutSeconds * 1000;
                var to = new IPEndPoint(multicast ? IPAddress.Parse("224.0.0.251") : address, port);
                // Only this first round is retried, and only until some record has been parsed.
                // The later rounds are sent once.
                for (var i = 0; i < tries && records.Count == 0; i++) Ask(udp, to, reverse, ServicesName);
                foreach (var type in Ptrs(ServicesName).ToList()) Ask(udp, to, type);
                // Targets of all PTR records except the host name. Those already answered with an
                // SRV (33) record are not asked again.
                foreach (var instance in Ptrs(null).Where(n => n != reverse && !n.StartsWith("_services.")).Distinct().ToList())
                    if (!records.Any(r => r.Name == instance && r.Type == 33)) Ask(udp, to, instance);
            }
        }
        catch (Exception ex)
        {
            Logger.DBG(ex, "mDNS query of " + address);
        }
        if (records.Count == 0) return false;
        Fill(reverse);
        return true;
    }

    /// <summary>
    /// A DNS query message for name and record type (12 PTR, 16 TXT, 33 SRV, 255 any).
    /// </summary>
    public static byte[] Query(string name, int type)
    {
        // Header: ID 0, flags 0, one question, and no answer, authority or additional records.
        var m = new List<byte> { 0, 0, 0, 0, 0, 1, 0, 0, 0, 0, 0, 0 };
        foreach (var label in name.Split('.')) { m.Add((byte)label.Length); m.AddRange(Encoding.UTF8.GetBytes(label)); }
        // The zero byte ends the name. Then comes QTYPE, whose high byte is 0, so type must be
        // below 256, then QCLASS 1 (IN).
        m.AddRange(new byte[] { 0, 0, (byte)type, 0, 1 });
        return m.ToArray();
    }

    private void Ask(UdpClient udp, IPEndPoint to, params string[] names)
    {
        foreach (var name in names)
        {
            // Reverse names and names starting with '_' are asked for PTR (12). Instance names are
            // asked for any (255).
            var q = Query(name, name.EndsWith(".arpa") || name.StartsWith("_") ? 12 : 255);
            udp.Send(q, q.Length, to);
        }
        try
        {
            // Waits for one reply per question sent. A receive timeout throws SocketException and
            // ends the wait for this batch.
            for (var n = 0; n < names.Length; n++)
            {
                var from = new IPEndPoint(IPAddress.Any, 0);
                var answer = udp.Receive(ref from);
                // Replies from other addresses use up a receive but are dropped.
                if (from.Address.Equals(address)) Parse(answer);
            }
        }
        catch (SocketException)
        {
        }
    }

    private IEnumerable<string> Ptrs(string name) => records.Where(r => r.Type == 12 && (name == null || r.Name == name)).Select(r => (string)r.Data);

    private void Parse(byte[] m)
    {
        var p = 12;
        // Skips the questions: each is a name followed by 4 bytes of type and class.
        for (var q = m[4] << 8 | m[5]; q > 0; q--) { Name(m, ref p); p += 4; }
        // Answer, authority and additional counts are summed, so all three sections are read
        // alike. Reading stops at the end of the message.
        for (var n = (m[6] << 8 | m[7]) + (m[8] << 8 | m[9]) + (m[10] << 8 | m[11]); n > 0 && p < m.Length; n--)
        {
            var name = Name(m, ref p);
            // After the name come type (2 bytes), class (2), TTL (4) and data length (2), then the
            // data at p + 10.
            int type = m[p] << 8 | m[p + 1], length = m[p + 8] << 8 | m[p + 9], start = p + 10, end = start + length;
            p = start;
            // SRV data holds priority, weight and port (2 bytes each), then the target name. The
            // port is at start + 4.
            if (type == 33) p += 6;
            object data = type == 12 ? Name(m, ref p)
                : type == 33 ? ((m[start + 4] << 8 | m[start + 5]), Name(m, ref p))
                : type == 16 ? Strings(m, start, end)
                : type == 1 && length == 4 ? new IPAddress(m.Skip(start).Take(4).ToArray()).ToString() : (object)null;
            if (data != null) records.Add((name.TrimEnd('.'), type, data));
            // Continues at the end of the data, whatever Name consumed.
            p = end;
        }
    }

    private static string Name(byte[] m, ref int p)
    {
        var labels = new List<string>();
        // Caps compression pointers at 20, so a pointer loop ends.
        for (int at = p, jumps = 0; at < m.Length && m[at] != 0 && jumps < 20;)
        {
            if ((m[at] & 0xC0) == 0xC0)
            {
                // After the first pointer, the caller resumes 2 bytes past it. Later jumps leave p
                // alone.
                if (jumps++ == 0) p = at + 2;
                // The pointer's low 14 bits are an offset from the start of the message.
                at = (m[at] & 0x3F) << 8 | m[at + 1];
                continue;
            }
            labels.Add(Encoding.UTF8.GetString(m, at + 1, m[at]));
            at += m[at] + 1;
            if (jumps == 0) p = at + 1;
        }
        // An empty name is just its zero byte.
        if (labels.Count == 0) p++;
        return string.Join(".", labels);
    }

    private static List<string> Strings(byte[] m, int p, int end)
    {
        var list = new List<string>();
        // TXT data is a run of length-prefixed strings. Empty strings are skipped.
        for (; p < end; p += m[p] + 1) if (m[p] > 0) list.Add(Encoding.UTF8.GetString(m, p + 1, m[p]));
        return list;
    }

    private void Fill(string reverse)
    {
        foreach (var instance in Ptrs(null).Distinct().Where(n => n != reverse && !n.StartsWith("_")))
        {
            // SRV data is stored as a (port, host) tuple. This is null when the instance has no
            // SRV record.
            var srv = records.FirstOrDefault(r => r.Name == instance && r.Type == 33).Data as (int Port, string Host)?;
            // The type is the name of the PTR record that points to the instance, or empty when
            // none does.
            var type = records.FirstOrDefault(r => r.Type == 12 && (string)r.Data == instance).Name ?? "";
            Services.Add(new DnsSdService
            {
                Name = instance.EndsWith("." + type) ? instance.Substring(0, instance.Length - type.Length - 1) : instance,
                Type = type, Port = srv?.Port ?? 0,
                Txt = records.Where(r => r.Name == instance && r.Type == 16).SelectMany(r => (List<string>)r.Data).ToList()
            });
            // The SRV target serves as the name only until one is set.
            if (string.IsNullOrEmpty(Info.AssetName) && srv?.Host != null) Info.AssetName = srv.Value.Host.Replace(".local", "");
        }
        var host = Ptrs(reverse).FirstOrDefault();
        // The reverse-lookup answer overrides any name taken from an SRV target.
        if (host != null) Info.AssetName = host.TrimEnd('.').Replace(".local", "");
        // key=value pairs of all services. Key case is ignored, empty values are dropped, and for
        // a repeated key the first value wins.
        var txt = Services.SelectMany(s => s.Txt).Select(t => t.Split(new[] { '=' }, 2)).Where(t => t.Length == 2 && t[1] != "")
            .GroupBy(t => t[0].ToLowerInvariant()).ToDictionary(g => g.Key, g => g.First()[1]);
        // The first key, in the given order, that has a value.
        string Txt(params string[] keys) => keys.Where(txt.ContainsKey).Select(k => txt[k]).FirstOrDefault();
        Info.Model = Txt("model", "md", "ty", "product") ?? "";
        Info.Vendor = Txt("manufacturer", "usb_mfg", "mfg") ?? "";
        Info.Serial = Txt("serialnumber", "serial", "sn") ?? "";
        // Only values shaped like six hex pairs, such as 00:1A:2B:3C:4D:5E, are kept as MACs.
        foreach (var mac in new[] { Txt("macaddress", "mac"), Txt("deviceid") }.Where(m => m != null && System.Text.RegularExpressions.Regex.IsMatch(m, "^([0-9A-Fa-f]{2}[:-]){5}[0-9A-Fa-f]{2}$")))
            Info.MACs.Add(mac);
        var types = Services.Select(s => s.Type).ToList();
        // Printer service types take precedence over Chromecast. Only then does the model text
        // decide.
        Info.AssetType = types.Any(t => t.StartsWith("_ipp.") || t.StartsWith("_ipps.") || t.StartsWith("_printer.") || t.StartsWith("_pdl-datastream."))
            ? AssetTypes.Printer
            : types.Any(t => t.StartsWith("_googlecast.")) ? AssetTypes.Chromecast
            : Info.Model.StartsWith("Mac") || Info.Model.StartsWith("iMac") ? AssetTypes.Mac
            : Info.Model.StartsWith("iPhone") || Info.Model.StartsWith("iPad") ? AssetTypes.iDevice : AssetTypes.Unknown;
        // List values are joined with spaces.
        RawXml = new XElement("mdns", records.Select(r => new XElement("record", new XAttribute("name", r.Name), new XAttribute("type", r.Type),
            r.Data is List<string> l ? string.Join(" ", l) : r.Data.ToString()))).ToString();
    }
}

/// <summary>
/// What a host's mDNS answers tell of it.
/// </summary>
internal sealed class MdnsInfo
{
    public AssetTypes AssetType { get; set; }
    public string AssetName { get; set; } = "";
    public string Vendor { get; set; } = "";
    public string Serial { get; set; } = "";
    public string Model { get; set; } = "";
    public List<string> MACs { get; } = new List<string>();
}
