using System.Diagnostics;
using System.IO;

namespace PrineMex.Utilities.Network;

/// <summary>
/// This machine's network tables.
/// </summary>
public static class IPInfo
{
    /// <summary>
    /// The ARP table as text (MAC addresses as its system writes them): /proc/net/arp where there is one, else what arp -a prints.
    /// </summary>
    public static string GetARPResult()
    {
        if (File.Exists("/proc/net/arp")) return File.ReadAllText("/proc/net/arp");
        using var arp = Process.Start(new ProcessStartInfo("arp", "-a") { RedirectStandardOutput = true, UseShellExecute = false, CreateNoWindow = true });
        var output = arp.StandardOutput.ReadToEnd();
        arp.WaitForExit();
        return output;
    }
}
