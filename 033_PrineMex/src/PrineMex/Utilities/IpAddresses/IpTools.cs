using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace PrineMex.Utilities.IpAddresses;

/// <summary>
/// The scanners' IPv4 helpers; the arithmetic is <see cref="IpAddressExtensions"/>'.
/// </summary>
public static class IpTools
{
    public static string GetIpAddress(string hostNameOrAddress) => hostNameOrAddress.GetIpAddress();

    /// <summary>
    /// The address of the FQDN, else of the host name; empty when neither resolves.
    /// </summary>
    public static string GetIpAddressForFqdnOrHostName(string fqdn, string hostName)
    {
        var ip = string.IsNullOrWhiteSpace(fqdn) ? "" : fqdn.GetIpAddress();
        return ip != "" || string.IsNullOrWhiteSpace(hostName) ? ip : hostName.GetIpAddress();
    }

    /// <summary>
    /// The broadcast address of the IPv4 address's network; null when either is no IPv4 address.
    /// </summary>
    public static IPAddress GetBroadcastAddress(string ipAddress, string mask) =>
        IPAddress.TryParse(ipAddress ?? "", out var ip) && IPAddress.TryParse(mask ?? "", out var m) &&
        ip.AddressFamily == AddressFamily.InterNetwork && m.AddressFamily == AddressFamily.InterNetwork
            ? ip.GetBroadcastAddress(m) : null;

    /// <summary>
    /// The address as a number (a*2^24 + b*2^16 + c*2^8 + d); null when it is no IPv4 address.
    /// </summary>
    public static long? IPtoIPnumeric(string ipAddress) =>
        IPAddress.TryParse(ipAddress ?? "", out var ip) && ip.AddressFamily == AddressFamily.InterNetwork ? ip.IPAddressToNumber() : null;

    /// <summary>
    /// Whether the address is in a private range (RFC 1918: 10/8, 172.16/12, 192.168/16).
    /// </summary>
    public static bool IsPrivateIp(string ipAddress) =>
        new[] { "10.0.0.0/8", "172.16.0.0/12", "192.168.0.0/16" }.Any(ipAddress.IsAddressAssignableToRange);

    /// <summary>
    /// Whether the address is a routable IPv4 address outside the private, loopback, link-local and multicast ranges.
    /// </summary>
    public static bool IsPublicIp(string ipAddress) =>
        IPtoIPnumeric(ipAddress) != null && !IsPrivateIp(ipAddress) &&
        !new[] { "0.0.0.0/8", "127.0.0.0/8", "169.254.0.0/16", "224.0.0.0/3" }.Any(ipAddress.IsAddressAssignableToRange);

    /// <summary>
    /// The reverse DNS name of the address, unless it is the scan server's own name (an address
    /// that resolves to this server tells nothing); empty then and when there is none.
    /// </summary>
    public static string GetDnsNameForIpAddressExcludeScanServerName(string ipAddress, string scanServerName)
    {
        try
        {
            var name = Dns.GetHostEntry(IPAddress.Parse(ipAddress)).HostName;
            return name == ipAddress || !string.IsNullOrEmpty(scanServerName) &&
                   name.Split('.')[0].Equals(scanServerName.Split('.')[0], StringComparison.OrdinalIgnoreCase) ? "" : name;
        }
        catch (Exception)
        {
            return "";
        }
    }
}
