using System.Collections.Generic;

namespace PrineMex.Domain.Scanning;

/// <summary>
/// A device that answered the SSDP search: where its UPnP description is, its server line, the
/// search targets (ST) it named, and its answers as they came.
/// </summary>
public class SsdpDevice
{
    public string IpAddress { get; set; }
    public string Location { get; set; }
    public string Server { get; set; }
    public List<string> SearchTargets { get; } = new List<string>();
    public string Responses { get; set; } = "";
}
