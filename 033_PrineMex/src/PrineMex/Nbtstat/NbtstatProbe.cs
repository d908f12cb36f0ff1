using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace PrineMex.Nbtstat
{
    /// <summary>
    /// What a host's NetBIOS name service says of it.
    /// </summary>
    public class NbtstatInfo
    {
        public string ComputerName { get; set; } = "";
        public string DomainName { get; set; } = "";

        /// <summary>
        /// The MAC address as colon-separated hex pairs; empty when the host gave none (all zeros).
        /// </summary>
        public string MacAddress { get; set; } = "";
    }

    public static class NbtstatProbe
    {
        /// <summary>
        /// A NetBIOS node status request ("nbtstat -A", RFC 1002) to UDP 137 of the host: its
        /// computer name is its first unique name of type 00, its domain or workgroup its first
        /// group name of type 00; null when it does not answer within 2 seconds.
        /// </summary>
        public static NbtstatInfo NetbiosProbe(IPAddress address, int timeout = 2000)
        {
            var request = new byte[] { 0x13, 0x37, 0, 0, 0, 1, 0, 0, 0, 0, 0, 0, 0x20, (byte)'C', (byte)'K' }
                .Concat(Enumerable.Repeat((byte)'A', 30)).Concat(new byte[] { 0, 0, 0x21, 0, 1 }).ToArray();
            try
            {
                using (var udp = new UdpClient(address.AddressFamily))
                {
                    udp.Client.ReceiveTimeout = timeout;
                    udp.Send(request, request.Length, new IPEndPoint(address, 137));
                    var from = new IPEndPoint(IPAddress.Any, 0);
                    var r = udp.Receive(ref from);
                    var p = 56;
                    if (r.Length < p + 1 || (r[2] & 0x80) == 0) return null;
                    var info = new NbtstatInfo();
                    int count = r[p++];
                    for (var i = 0; i < count && p + 18 <= r.Length; i++, p += 18)
                    {
                        var name = Encoding.ASCII.GetString(r, p, 15).Trim();
                        var group = (r[p + 16] & 0x80) != 0;
                        if (r[p + 15] != 0) continue;
                        if (!group && info.ComputerName == "") info.ComputerName = name;
                        if (group && info.DomainName == "") info.DomainName = name;
                    }
                    if (p + 6 <= r.Length && r.Skip(p).Take(6).Any(b => b != 0))
                        info.MacAddress = string.Join(":", r.Skip(p).Take(6).Select(b => b.ToString("X2")));
                    return info;
                }
            }
            catch (SocketException)
            {
                return null;
            }
        }
    }
}
