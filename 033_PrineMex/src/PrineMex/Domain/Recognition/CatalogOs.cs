namespace PrineMex.Domain.Recognition;

/// <summary>
/// An operating system of the device catalog, by the id recognition gives.
/// </summary>
public class CatalogOs
{
    public string FullName { get; set; }
}

/// <summary>
/// A device that asset radar (passive scanning) saw on the network, to be prefilled into recognition.
/// </summary>
public class AssetRadarDevice
{
}
