using System.Collections.Generic;
using System.Linq;
using PrineMex.Vmware;

namespace PrineMex.Domain.vCenter;

/// <summary>
/// What the scan of a VMware ESXi host found (the asset's Esxi), saved to tblVmwareInfo and its networks.
/// </summary>
public class Esxi
{
    public int AssetId { get; set; }
    public string Hostname { get; set; }
    public string Model { get; set; }
    public string Vendor { get; set; }
    public string Serial { get; set; }
    public string Version { get; set; }
    public long? UpTime { get; set; }
    public List<Network> NetworkDevices { get; set; } = new List<Network>();
}

/// <summary>
/// What the scan of a VMware vCenter found (the asset's VCenter), saved to tblVmwareVcenters and its product row.
/// </summary>
public class VCenter
{
    public int AssetId { get; set; }
    public VmwareProductInfo ProductInfo { get; set; }
}

public class VmwareProductInfo
{
    public string Vendor { get; set; }
    public string FullName { get; set; }
}

/// <summary>
/// A guest of a VMware host, with its network adapters; the asset it is, when known.
/// </summary>
public class VirtualMachine
{
    public string MacAddress { get; set; }
    public List<VmwareGuestNetwork> NetworkDevices { get; set; } = new List<VmwareGuestNetwork>();
    public Asset Asset { get; set; }

    /// <summary>
    /// The guest's MAC address, else its first adapter's.
    /// </summary>
    public string GetMacAddress => !string.IsNullOrWhiteSpace(MacAddress) ? MacAddress : NetworkDevices.Select(n => n.Mac).FirstOrDefault(m => !string.IsNullOrWhiteSpace(m));
}

public class VmwareGuestNetwork
{
    public string Mac { get; set; }
}

/// <summary>
/// Whose network a tblVmwareNetwork row is.
/// </summary>
public enum NetworkType
{
    VMWareHost = 1
}
