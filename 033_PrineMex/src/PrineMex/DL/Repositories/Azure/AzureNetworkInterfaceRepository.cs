using System.Collections.Generic;
using System.Linq;
using PrineMex.DL.Infrastructure;
using Ralvorix.EF.Toolkit;

namespace PrineMex.DL.Repositories.Azure;

/// <summary>
/// The network interfaces of Azure's virtual machines and resource groups (tblAzureNetworkInterface), unlinked from
/// them before the cleanup removes them; each call works on a context of its own.
/// </summary>
public class AzureNetworkInterfaceRepository
{
    private readonly IDbContextFactory contextFactory;

    public AzureNetworkInterfaceRepository(IDbContextFactory contextFactory)
    {
        this.contextFactory = contextFactory;
    }

    public void UnlinkVirtualMachineInterfaces(List<int> virtualMachineIds) => Unlink("AzureVirtualMachineId", virtualMachineIds);

    public void UnlinkResourceGroupInterfaces(List<int> resourceGroupIds) => Unlink("AzureResourceGroupId", resourceGroupIds);

    private void Unlink(string column, List<int> ids)
    {
        if (ids.Count == 0) return;
        using (var context = contextFactory.Create())
        {
            var parameters = ids.Select((id, i) => (object)DB.Instance.NewDBParameter("@p" + i, id)).ToArray();
            DB.Instance.ExecuteNonQuery(context.Connection, $"UPDATE tblAzureNetworkInterface SET {column} = NULL WHERE {column} IN ({string.Join(", ", ids.Select((id, i) => "@p" + i))})", parameters);
        }
    }
}
