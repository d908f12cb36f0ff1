using System.Linq;
using System.Threading;
using PrineMex.BaseClasses;
using PrineMex.Domain.Scanning;
using PrineMex.IBL;
using PrineMex.IpScanning;
using PrineMex.Logging;

namespace PrineMex.BL;

/// <summary>
/// Searches the network over SSDP multicast and keeps each device that answers, by address, in
/// the configuration's SsdpDevices.
/// </summary>
public class SsdpDiscovery : ISsdpDiscovery
{
    private readonly IScanConfig scanConfig;
    private readonly ManualResetEventSlim firstRunDone = new ManualResetEventSlim();

    public SsdpDiscovery(IScanConfig scanConfig) => this.scanConfig = scanConfig;

    /// <summary>
    /// True until the first discovery run is marked done. Setting it to true resets the event, so
    /// WaitForFirstDiscovery blocks again until it is set to false.
    /// </summary>
    public bool FirstSsdpRun
    {
        get => !firstRunDone.IsSet;
        set
        {
            if (value) firstRunDone.Reset();
            else firstRunDone.Set();
        }
    }

    public void DiscoverOnce(int secondsToTimeout)
    {
        var answers = SsdpParser.Search(SsdpParser.Multicast, secondsToTimeout);
        // The search runs before the lock is taken, so the network wait never holds the devices
        // lock.
        lock (scanConfig.LockSsdpDevices)
            foreach (var answer in answers)
            {
                var ip = answer.Key.ToString();
                if (!scanConfig.SsdpDevices.TryGetValue(ip, out var device))
                    scanConfig.SsdpDevices[ip] = device = new SsdpDevice { IpAddress = ip };
                // A header missing from this answer keeps the value from an earlier answer.
                device.Location = SsdpParser.Header(answer.Value, "LOCATION") ?? device.Location;
                device.Server = SsdpParser.Header(answer.Value, "SERVER") ?? device.Server;
                var target = SsdpParser.Header(answer.Value, "ST");
                // Each search target is kept once, so a device answering for several targets lists
                // each of them.
                if (target != null && !device.SearchTargets.Contains(target)) device.SearchTargets.Add(target);
                // Every answer is appended, separated by CRLF. The outer Trim drops the leading
                // break on the first answer: "" + "\r\n" + "HTTP/1.1 200 OK" gives "HTTP/1.1 200
                // OK".
                device.Responses = (device.Responses + "\r\n" + answer.Value.Trim()).Trim();
            }

        Logger.LogSection(LogSection.IPScan, LogLevel.Verbose, $"SSDP search: {answers.Count} answers, {scanConfig.SsdpDevices.Count} devices known");
    }

    public void WaitForFirstDiscovery() => firstRunDone.Wait();

    public string GetLocation(string ipAddress)
    {
        lock (scanConfig.LockSsdpDevices)
            return scanConfig.SsdpDevices.TryGetValue(ipAddress, out var device) ? device.Location : null;
    }

    public void CheckSsdp(IScanningAsset asset)
    {
        SsdpDevice device;
        // Only the lookup runs under the lock. The UPnP description request below runs after the
        // lock is released.
        lock (scanConfig.LockSsdpDevices)
            if (!scanConfig.SsdpDevices.TryGetValue(asset.IpAddress, out device) || device.Location == null)
                return;
        var upnp = new UpnpDevice(asset.IpAddress, 1900);
        // The debug fields are set only when the description succeeded.
        if (!upnp.Describe(asset, device.Location)) return;
        ExtraDebugInfoEx.SetDebugField(ref asset.DebugInfo.CustSSDPOutput, device.Responses, scanConfig);
        ExtraDebugInfoEx.SetDebugField(ref asset.DebugInfo.CustSSDPXML, SsdpParser.FormatXml(upnp.GetServicesXmlDoc()), scanConfig);
        ExtraDebugInfoEx.SetDebugField(ref asset.DebugInfo.CustSSDPDevices, string.Join("\r\n", device.SearchTargets), scanConfig);
    }
}
