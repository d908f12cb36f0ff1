using System.Collections.Generic;

namespace PrineMex.Domain;

/// <summary>
/// One interface of an SNMP device (ifTable, ifXTable, ipAddrTable, routes, bridge tables), its values as the agent gave them as text.
/// </summary>
public class InterfaceInfo
{
    public string Index { get; set; } = "";
    public string Descr { get; set; } = "";
    public string Type { get; set; } = "";
    public string MTU { get; set; } = "";
    public string Speed { get; set; } = "";
    public string HighSpeed { get; set; } = "";

    /// <summary>
    /// The MAC address as hex bytes separated by spaces ("00 1A 2B 3C 4D 5E").
    /// </summary>
    public string PhysAddress { get; set; } = "";

    public string AdminStatus { get; set; } = "";
    public string OperStatus { get; set; } = "";
    public string Alias { get; set; } = "";
    public string Name { get; set; } = "";

    /// <summary>
    /// The interface's addresses and their masks, each joined with ";" in the same order.
    /// </summary>
    public string IpAddress { get; set; } = "";

    public string Mask { get; set; } = "";
    public string DefaultGateway { get; set; } = "";

    /// <summary>
    /// The MAC addresses the device learned on this port.
    /// </summary>
    public List<string> connectedDevices { get; set; } = new List<string>();

    public List<string> vlans { get; set; } = new List<string>();
}
