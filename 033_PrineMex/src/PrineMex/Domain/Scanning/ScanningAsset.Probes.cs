using System.Collections.Generic;
using PrineMex.Utilities.IpScanning;

namespace PrineMex.Domain.Scanning;

/// <summary>
/// What the IP scanner's network probes found: open ports, web servers, SNMP interfaces, UPS and DNS-SD services.
/// </summary>
public partial interface IScanningAsset
{
    PortScanner PortScanner { get; set; }
    List<HttpInfo> HttpData { get; set; }
    List<InterfaceInfo> SnmpInterfaceInfo { get; set; }
    UpsSnmpInfo UpsSnmpInfo { get; set; }
    List<DnsSdService> DnsSdServices { get; set; }
}

public partial class ScanningAsset
{
    public PortScanner PortScanner { get; set; }
    public List<HttpInfo> HttpData { get; set; } = new List<HttpInfo>();

    /// <summary>
    /// The device's interfaces as SNMP gave them; null when they were not read.
    /// </summary>
    public List<InterfaceInfo> SnmpInterfaceInfo { get; set; }

    public UpsSnmpInfo UpsSnmpInfo { get; set; }
    public List<DnsSdService> DnsSdServices { get; set; }
}

/// <summary>
/// A service that a device announces over multicast DNS (DNS-SD).
/// </summary>
public class DnsSdService
{
    public string Name { get; set; } = "";
    public string Type { get; set; } = "";
    public int Port { get; set; }
    public List<string> Txt { get; set; } = new List<string>();
}
