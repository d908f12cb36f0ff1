using System.Collections.Generic;
using PrineMex.BL.Echo.Enums;

namespace PrineMex.Domain.Echo;

/// <summary>
/// What every agent's JSON scan holds: which system it is of, the agent's version and the MAC addresses.
/// </summary>
public class ComputerScanResult
{
    public ScanResultType ScanResultType { get; set; }
    public string LsAgentVersion { get; set; }
    public LinkedList<string> MacAddresses { get; set; } = new LinkedList<string>();
}
