using System.Collections.Generic;
using PrineMex.Domain;
using PrineMex.IDL.Base;
using Ralvorix.EF.Toolkit;

namespace PrineMex.IDL;

public interface IAssetMacAddressRepository : IRepository<AssetMacAddress>
{
    /// <summary>
    /// The assets that hold the MAC address, whatever its case.
    /// </summary>
    List<int> GetAllAssetIdsByMacAddress(string macAddress, IDbContext context);

    void RemoveByAssetId(int assetId, IDbContext context);
}
