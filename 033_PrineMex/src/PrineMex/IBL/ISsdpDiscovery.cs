using PrineMex.Domain.Scanning;

namespace PrineMex.IBL;

/// <summary>
/// The SSDP search of the network for UPnP devices (SsdpDiscovery), run by its job; the IP scan
/// waits for the first one and uses what it found for the devices that do not answer themselves.
/// </summary>
public interface ISsdpDiscovery
{
    /// <summary>
    /// True until the job's first search is over; setting it false lets the waiting scans go on.
    /// </summary>
    bool FirstSsdpRun { get; set; }

    void DiscoverOnce(int secondsToTimeout);

    void WaitForFirstDiscovery();

    /// <summary>
    /// Fills the asset from the UPnP description of the device found at its address, if any.
    /// </summary>
    void CheckSsdp(IScanningAsset asset);

    /// <summary>
    /// Where the description of the device found at the address is; null when none was found.
    /// </summary>
    string GetLocation(string ipAddress);
}
