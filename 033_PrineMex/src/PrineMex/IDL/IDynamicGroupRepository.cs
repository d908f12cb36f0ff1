using System.Data;

namespace PrineMex.IDL;

/// <summary>
/// The members of a dynamic asset group on this or the other scanning servers; an asset id above 0
/// narrows them to that asset.
/// </summary>
public interface IDynamicGroupRepository
{
    DataTable Querybuilder(int assetGroupId, string serverName, int assetId, bool thisServer, bool deploymentsV2);
}
