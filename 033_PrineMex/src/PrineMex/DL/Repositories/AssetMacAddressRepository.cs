using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using PrineMex.DL.Repositories.Base;
using PrineMex.Domain;
using PrineMex.IDL;
using Ralvorix.EF.Toolkit;

namespace PrineMex.DL.Repositories;

public class AssetMacAddressRepository : RepositoryBase<AssetMacAddress>, IAssetMacAddressRepository
{
    public List<int> GetAllAssetIdsByMacAddress(string macAddress, IDbContext context) =>
        Sql.Rows(context.Connection, "SELECT DISTINCT AssetID FROM tblAssetMacAddress WHERE UPPER(Mac) = UPPER(@m)", "@m", macAddress ?? "")
            .Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r[0])).ToList();

    public void RemoveByAssetId(int assetId, IDbContext context) => Execute(context, "DELETE FROM tblAssetMacAddress WHERE AssetID = @a", P("@a", assetId));
}
