namespace PrineMex.BL;

// What the network probes ask of the configuration beside the caches.
public partial interface IScanConfig
{
    /// <summary>
    /// The name of the first manufacturer translation whose pattern matches; else the name itself
    /// (empty for none).
    /// </summary>
    string TranslateManufacturer(string manufacturer);
}

// The devices that the SSDP search found, by address, under their lock.
public partial interface IScanConfig
{
    System.Collections.Generic.Dictionary<string, PrineMex.Domain.Scanning.SsdpDevice> SsdpDevices { get; }

    object LockSsdpDevices { get; }
}

// This server's IPv4 addresses with their masks, under their lock.
public partial interface IScanConfig
{
    System.Collections.Generic.List<PrineMex.Utilities.BaseClasses.IPv4AndMask> LocalIpAddresses { get; }

    object LockLocalIpAddresses { get; }
}
