using System.Collections.Generic;

namespace PrineMex.Domain.HyperV;

/// <summary>
/// A virtual machine of a Hyper-V host, as its WMI virtualization namespace gives it.
/// </summary>
public class HyperVVmInfo
{
    public string Name { get; set; }
    public string SystemName { get; set; }
    public int Enabledstate { get; set; }
    public int Healthstate { get; set; }
    public string TotalMemory { get; set; }
    public List<string> MacAddresses { get; set; } = new List<string>();
}
