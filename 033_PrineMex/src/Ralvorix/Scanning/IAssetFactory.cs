using PrineMex.Domain.Scanning;

namespace Ralvorix.Scanning;

/// <summary>
/// Makes the asset objects the scanners fill; <see cref="PrineMex.BaseClasses.AssetFactory"/> is the service's.
/// </summary>
public interface IAssetFactory
{
    ScanningAsset Create();
}
