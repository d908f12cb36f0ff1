using PrineMex.Domain;
using PrineMex.IBL.SNMP;

namespace PrineMex.IBL.SNMP
{
    public interface ISnmpInterfaceManager
    {
        bool IsUplink(InterfaceInfo interfaceInfo, AsServer asServer);
    }
}

namespace PrineMex.BL.SNMP
{
    /// <summary>
    /// A switch port is an uplink when it leads to more devices than the scanning server's limit
    /// (NumberOfDevicesToSetInterfaceAsUplink, 4 when unset): those sit behind another switch.
    /// </summary>
    public class SnmpInterfaceManager : ISnmpInterfaceManager
    {
        public bool IsUplink(InterfaceInfo interfaceInfo, AsServer asServer) =>
            interfaceInfo.connectedDevices.Count >= (asServer?.NumberOfDevicesToSetInterfaceAsUplink ?? 4);
    }
}
