using System.Collections.Generic;
using PrineMex.Domain;
using Ralvorix.EF.Toolkit;

namespace PrineMex.IBL;

/// <summary>
/// The MAC addresses stored for assets (tblAssetMacAddress).
/// </summary>
public interface IAssetMacAddressManager
{
    List<int> GetAllAssetIdsByMacAddress(string macAddress, IDbContext context);

    void CreateMacAddress(AssetMacAddress macAddress, IDbContext context);

    void RemoveMacAddressesForAssetId(int assetId, IDbContext context);
}
