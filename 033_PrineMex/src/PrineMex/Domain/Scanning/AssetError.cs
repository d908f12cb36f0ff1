using PrineMex.Utilities.BaseClasses;

namespace PrineMex.Domain.Scanning;

/// <summary>
/// An error met while scanning an asset, saved to tblAssetErrors with the asset.
/// </summary>
public class AssetError
{
    public int AssetId { get; set; }
    public AssetErrorType Errortype { get; set; }
    public string ErrorText { get; set; }
}
