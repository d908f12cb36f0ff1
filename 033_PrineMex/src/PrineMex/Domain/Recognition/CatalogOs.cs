namespace PrineMex.Domain.Recognition;

/// <summary>
/// An operating system of the device catalog, by the id recognition gives.
/// </summary>
public class CatalogOs
{
    public int Id { get; set; }
    public string FullName { get; set; }
}

/// <summary>
/// A device that asset radar (passive scanning) saw on the network, to be prefilled into recognition.
/// </summary>
public class AssetRadarDevice
{
    public int Id { get; set; }
    public string MacAddress { get; set; }
    public string Ipv4Address { get; set; }
    public string Ipv6Address { get; set; }
    public bool DetectedDuringFreshInstall { get; set; }
}
