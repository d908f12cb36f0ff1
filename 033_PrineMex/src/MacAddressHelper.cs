using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using PrineMex.Domain.Scanning;
using PrineMex.Domain.Scanning.IpScanning;
using PrineMex.Logging;
using PrineMex.Nbtstat;
using PrineMex.Utilities.IpAddresses;
using PrineMex.Utilities.IpScanning;
using PrineMex.Utilities.MacAddresses;
using PrineMex.Win32;

/// <summary>
/// The network probes of an address that the scanners share: ping, MAC address (ARP, NetBIOS),
/// host name, RPC, SSH and NetBIOS server information.
/// </summary>
internal static partial class MacAddressHelper
{
    /// <summary>
    /// A MAC address as the six upper-case hex pairs separated by spaces that SNMP devices show
    /// ("00 1A 2B 3C 4D 5E"): from hex pairs with separators, else from the text's own bytes (an
    /// octet string that happened to be readable text); empty for none.
    /// </summary>
    public static string ParseBytesDevice(string value)
    {
        if (string.IsNullOrEmpty(value)) return string.Empty;
        var bytes = Regex.IsMatch(value.Trim(), "^[0-9A-Fa-f]{1,2}([ :-][0-9A-Fa-f]{1,2})+$")
            ? value.Trim().Split(' ', ':', '-').Select(b => Convert.ToByte(b, 16))
            : value.Select(c => (byte)c);
        return string.Join(" ", bytes.Select(b => b.ToString("X2")));
    }

    /// <summary>
    /// A MAC address written as colon-separated upper-case hex pairs; empty when it is none.
    /// </summary>
    public static string CleanMacAddress(string mac) => new MacAddressConverter().Convert(mac ?? "") ?? string.Empty;

    public static string ConvertMacToFormattedWithColons(string mac) => CleanMacAddress(mac);

    /// <summary>
    /// The MAC address that ARP gives for the address (Windows' SendARP, or the system's ARP table
    /// elsewhere), colon-separated; empty when there is none. isArp tells whether the address is on
    /// a subnet of this machine, where ARP can answer. nudge first sends the address a datagram,
    /// so that the system resolves it.
    /// </summary>
    public static string GetMacAddress(IPAddress address, out bool isArp, int tries, bool nudge)
    {
        isArp = NetworkInterface.GetAllNetworkInterfaces().SelectMany(n => n.GetIPProperties().UnicastAddresses)
            .Any(u => u.Address.AddressFamily == AddressFamily.InterNetwork && u.IPv4Mask != null &&
                      ((BitConverter.ToUInt32(u.Address.GetAddressBytes(), 0) ^ BitConverter.ToUInt32(address.GetAddressBytes(), 0)) &
                       BitConverter.ToUInt32(u.IPv4Mask.GetAddressBytes(), 0)) == 0);
        for (var i = 0; i < Math.Max(tries, 1); i++)
        {
            if (nudge)
            {
                try
                {
                    using (var udp = new UdpClient()) udp.Send(new byte[1], 1, new IPEndPoint(address, 137));
                    System.Threading.Thread.Sleep(200);
                }
                catch (SocketException)
                {
                }
            }
            var mac = Arp(address);
            if (mac != "") return mac;
        }
        return string.Empty;
    }

    private static string Arp(IPAddress address)
    {
        try
        {
            var bytes = new byte[6];
            uint length = 6;
            return Winapi.SendARP(BitConverter.ToUInt32(address.GetAddressBytes(), 0), 0, bytes, ref length) == 0
                ? CleanMacAddress(BitConverter.ToString(bytes, 0, (int)length)) : "";
        }
        catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException)
        {
            // /proc/net/arp: IP address, HW type, flags, HW address, mask, device
            return !File.Exists("/proc/net/arp") ? "" : File.ReadLines("/proc/net/arp").Skip(1)
                .Select(l => l.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                .Where(f => f.Length > 3 && f[0] == address.ToString() && f[2] != "0x0").Select(f => CleanMacAddress(f[3])).FirstOrDefault(m => m != "" && m != "00:00:00:00:00:00") ?? "";
        }
    }

    public static string GetSingleMacFromAssetIP(IPAddress address, out bool isArp, int tries, bool nudge) => GetMacAddress(address, out isArp, tries, nudge);

    /// <summary>
    /// The MAC address that the host's NetBIOS name service gives (a node status request).
    /// </summary>
    public static string GetMacAddressNbt(IPAddress address, out bool isMacAddress, int tries, bool nudge)
    {
        for (var i = 0; i < Math.Max(tries, 1); i++)
        {
            var mac = NbtstatProbe.NetbiosProbe(address)?.MacAddress ?? "";
            if (mac == "") continue;
            isMacAddress = true;
            return CleanMacAddress(mac);
        }
        isMacAddress = false;
        return string.Empty;
    }

    /// <summary>
    /// Whether the address answers a ping within timeoutSeconds (1 when not above 0); ttl is the reply's time to live.
    /// </summary>
    public static bool PingIpAddress(string ipAddress, int timeoutSeconds, out int ttl)
    {
        ttl = 0;
        try
        {
            using (var ping = new Ping())
            {
                var reply = ping.Send(ipAddress, Math.Max(timeoutSeconds, 1) * 1000);
                if (reply?.Status != IPStatus.Success) return false;
                ttl = reply.Options?.Ttl ?? 0;
                return true;
            }
        }
        catch (Exception ex)
        {
            Logger.DBG(ex, "Ping of " + ipAddress);
            return false;
        }
    }

    public static bool IsAlive(string ipAddress, int timeoutSeconds, out IPStatus status)
    {
        var alive = PingIpAddress(ipAddress, timeoutSeconds, out _);
        status = alive ? IPStatus.Success : IPStatus.TimedOut;
        return alive;
    }

    /// <summary>
    /// The host name that reverse DNS gives for the address; empty, with the error, when none does.
    /// </summary>
    public static string TryResolveIP2HostName(IPAddress address, out string error, int tries, bool keepAddress)
    {
        error = "";
        for (var i = 0; i < Math.Max(tries, 1); i++)
        {
            try
            {
                var name = Dns.GetHostEntry(address).HostName;
                if (name != address.ToString() || keepAddress) return name;
            }
            catch (Exception ex)
            {
                error = ex.Message;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Whether the host's endpoint mapper on TCP 135 takes a DCE/RPC bind (a bind_ack comes back).
    /// </summary>
    public static bool CheckRpcBind(string ipAddress)
    {
        try
        {
            using (var client = new TcpClient())
            {
                if (!client.ConnectAsync(ipAddress, 135).Wait(3000)) return false;
                var stream = client.GetStream();
                stream.ReadTimeout = 3000;
                var bind = DceRpcMessages.GetBindMessage(1);
                stream.Write(bind, 0, bind.Length);
                var answer = new byte[1024];
                return stream.Read(answer, 0, answer.Length) > 2 && answer[2] == 12;
            }
        }
        catch (Exception ex)
        {
            Logger.DBG(ex, "RPC bind to " + ipAddress);
            return false;
        }
    }

    /// <summary>
    /// Reads the SSH server's identification line ("SSH-2.0-OpenSSH_9.2p1 Debian-2"): it marks
    /// the asset as SSH, with its port and server.
    /// </summary>
    public static void GetSshInformation(IScanningAsset asset, int port)
    {
        var banner = new PortScanner(asset.IpAddress, 3).GetPortHeader(asset.IpAddress, port, "");
        var line = banner.Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.StartsWith("SSH-"));
        if (line == null) return;
        asset.SSH = true;
        asset.SshPort = port;
        asset.SSHServer = line;
    }

    /// <summary>
    /// Name, domain and version of a Windows host from its server service (NetServerGetInfo,
    /// level 101); nothing is set where the call cannot be made or fails.
    /// </summary>
    public static void GetNetBiosInfo(IScanningAsset asset)
    {
        try
        {
            var info = Winapi.NetServerGetInfo<Winapi.SERVER_INFO_101>(asset.IpAddress);
            asset.NetbiosName = info.Name ?? "";
            asset.VersionMajor = (info.Version_Major & 0x0F).ToString();
            asset.VersionMinor = info.Version_Minor.ToString();
            asset.NetbiosDomain = Winapi.GetWorkstationInfo(asset.IpAddress)?.Domain ?? asset.NetbiosDomain;
        }
        catch (Exception ex)
        {
            Logger.DBG(ex, "NetServerGetInfo of " + asset.IpAddress);
        }
    }

    /// <summary>
    /// The vendor of a MAC address's OUI (its first three bytes, in any notation) from the vendor
    /// list, as the configuration's manufacturer translations name it; empty when none is known.
    /// </summary>
    public static string GetManufacturerFromMac(string mac, PrineMex.BL.IScanConfig scanConfig)
    {
        var hex = new string((mac ?? "").Where(Uri.IsHexDigit).ToArray()).ToUpperInvariant();
        return hex.Length >= 6 && PrineMex.Helper.MacVendors.TryGetValue(hex.Substring(0, 6), out var vendor)
            ? scanConfig.TranslateManufacturer(vendor)
            : string.Empty;
    }

    public static string GetVendor(string mac, PrineMex.BL.IScanConfig scanConfig) => GetManufacturerFromMac(mac, scanConfig);

    public static string GetManufacturerByMac(string mac, PrineMex.BL.IScanConfig scanConfig) => GetManufacturerFromMac(mac, scanConfig);

    public static string GetManufacturerFromMacAddress(string mac, PrineMex.BL.IScanConfig scanConfig) => GetManufacturerFromMac(mac, scanConfig);

    /// <summary>
    /// A Windows host's version ("6", "1") from its server service (NetServerGetInfo, level 101);
    /// throws where the call cannot be made or fails.
    /// </summary>
    public static void ReadWindowsVersion(string host, out string versionMajor, out string versionMinor)
    {
        var info = Winapi.NetServerGetInfo<Winapi.SERVER_INFO_101>(host);
        versionMajor = (info.Version_Major & 0x0F).ToString();
        versionMinor = info.Version_Minor.ToString();
    }

    public static void DecodeAssetIpAddress(string host, out string versionMajor, out string versionMinor) => ReadWindowsVersion(host, out versionMajor, out versionMinor);

    public static void GetNetworkStatus(string host, out string version, out string release) => ReadWindowsVersion(host, out version, out release);

    /// <summary>
    /// The address of this server on the network that holds the asset's address (the narrowest
    /// when several do); null when none does.
    /// </summary>
    public static PrineMex.Utilities.BaseClasses.IPv4AndMask GetClosestToAssetsNetwork(IPAddress assetAddress, PrineMex.BL.IScanConfig scanConfig)
    {
        lock (scanConfig.LockLocalIpAddresses)
            return scanConfig.LocalIpAddresses
                .Where(l => l.IPv4Address.GetNetworkAddress(l.SubnetMask).Equals(assetAddress.GetNetworkAddress(l.SubnetMask)))
                .OrderByDescending(l => BitConverter.ToUInt32(l.SubnetMask.GetAddressBytes().Reverse().ToArray(), 0)).FirstOrDefault();
    }
}
