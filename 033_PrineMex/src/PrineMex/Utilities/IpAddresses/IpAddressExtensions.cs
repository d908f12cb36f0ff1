using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace PrineMex.Utilities.IpAddresses;

/// <summary>
/// IPv4 arithmetic: an address as a number (a.b.c.d = a*2^24 + b*2^16 + c*2^8 + d), networks and ranges.
/// </summary>
public static class IpAddressExtensions
{
    public static long IPAddressToNumber(this IPAddress address) =>
        address.GetAddressBytes().Aggregate(0L, (n, b) => n * 256 + b);

    public static string NumberToIPAddress(this long number) =>
        string.Join(".", new[] { 24, 16, 8, 0 }.Select(shift => (number >> shift) & 255));

    public static IPAddress GetNetworkAddress(this IPAddress address, IPAddress mask) =>
        Combine(address, mask, (a, m) => (byte)(a & m));

    public static IPAddress GetBroadcastAddress(this IPAddress address, IPAddress mask) =>
        Combine(address, mask, (a, m) => (byte)(a | ~m));

    private static IPAddress Combine(IPAddress address, IPAddress mask, Func<byte, byte, byte> f) =>
        new IPAddress(address.GetAddressBytes().Zip(mask.GetAddressBytes(), f).ToArray());

    /// <summary>
    /// Whether the IPv4 address lies in the range: "first-last", "network/bits" or one address.
    /// </summary>
    public static bool IsAddressAssignableToRange(this string ipAddress, string range)
    {
        if (!IPAddress.TryParse(ipAddress?.Trim() ?? "", out var ip) || string.IsNullOrWhiteSpace(range)) return false;
        var n = ip.IPAddressToNumber();
        var parts = range.Split('-', '/');
        if (!IPAddress.TryParse(parts[0].Trim(), out var first)) return false;
        var start = first.IPAddressToNumber();
        if (parts.Length == 1) return n == start;
        if (range.Contains("/"))
        {
            var size = 1L << (32 - int.Parse(parts[1].Trim()));
            return n / size == start / size;
        }

        return IPAddress.TryParse(parts[1].Trim(), out var last) && n >= start && n <= last.IPAddressToNumber();
    }

    /// <summary>
    /// The text itself when it is an IP address, else the first IPv4 address its DNS name resolves
    /// to; empty when it resolves to none.
    /// </summary>
    public static string GetIpAddress(this string hostNameOrAddress)
    {
        if (IPAddress.TryParse(hostNameOrAddress ?? "", out var ip)) return ip.ToString();
        try
        {
            return Dns.GetHostAddresses(hostNameOrAddress).FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork)?.ToString() ?? string.Empty;
        }
        catch (Exception)
        {
            return string.Empty;
        }
    }
}
