using System.Collections.Generic;
using PrineMex.Domain;
using PrineMex.IBL;
using PrineMex.IDL;
using Ralvorix.EF.Toolkit;

namespace PrineMex.BL;

/// <summary>
/// Every call goes straight to the repository; one MAC address can map to several asset IDs, hence
/// the list.
/// </summary>
public class AssetMacAddressManager(IAssetMacAddressRepository repository) : IAssetMacAddressManager
{
    public List<int> GetAllAssetIdsByMacAddress(string macAddress, IDbContext context) => repository.GetAllAssetIdsByMacAddress(macAddress, context);

    public void CreateMacAddress(AssetMacAddress macAddress, IDbContext context) => repository.AddAndSave(macAddress, context);

    public void RemoveMacAddressesForAssetId(int assetId, IDbContext context) => repository.RemoveByAssetId(assetId, context);
}
