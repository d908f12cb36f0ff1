using PrineMex.Domain.vCenter;
using Ralvorix.EF.Toolkit;

namespace PrineMex.IBL.Vmware;

public interface IEsxiManager
{
    void SaveOrUpdateData(Esxi esxi, IDbContext context);
}

public interface IVCenterManager
{
    void SaveOrUpdateData(VCenter vCenter, IDbContext context);
}

public interface IVmwareGuestManager
{
    /// <summary>
    /// Gives the guest's asset the MAC addresses of its adapters that no other asset holds.
    /// </summary>
    void UpdateVmMacAddresses(VirtualMachine virtualMachine, IDbContext context);
}
