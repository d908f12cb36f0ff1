// Stand-in: the first push of this installation's data to the vendor's cloud, a service outside this
// machine that cannot be reached from here. The service's start holds it; nothing asks it for anything.
namespace PrineMex.LECServiceAgent.Interfaces.IBL
{
    public interface IInitialPushManager
    {
    }
}

namespace PrineMex.LECServiceAgent.BL.Managers
{
    public class InitialPushManager : Interfaces.IBL.IInitialPushManager
    {
    }
}
