using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace PrineMex.Utilities.IpAddresses;

public static class IPInterval
{
    /// <summary>
    /// The IPv4 addresses of a range as the scan queue names it ("192.168.1.10-192.168.1.20" or "192.168.1.0/24",
    /// the network and broadcast addresses left out); null when the text is no range.
    /// </summary>
    public static IEnumerable<string> Parse(string text)
    {
        var parts = (text ?? string.Empty).Split('-', '/');
        if (parts.Length != 2 || !IPAddress.TryParse(parts[0].Trim(), out var first) || parts[0].Count(c => c == '.') != 3) return null;
        long start = first.IPAddressToNumber(), end;
        if (text.Contains("/"))
        {
            if (!int.TryParse(parts[1], out var bits) || bits < 16 || bits > 30) return null;
            var size = 1L << (32 - bits);
            start = start / size * size + 1;
            end = start + size - 3;
        }
        else if (IPAddress.TryParse(parts[1].Trim(), out var last) && parts[1].Count(c => c == '.') == 3 && last.IPAddressToNumber() >= start)
        {
            end = last.IPAddressToNumber();
        }
        else
        {
            return null;
        }

        return Enumerable.Range(0, (int)(end - start + 1)).Select(i => (start + i).NumberToIPAddress());
    }
}
