// Stand-ins: the clients of VMware's vCenter API that DiContainer registers. vCenter is a management server outside
// this machine, and no file of the first commit calls them: each is the thinnest type that lets the container build
// and verify.

namespace PrineMex.ISA.Vmware
{
    public interface IVCenterClient { }
    public interface IVCenterV2Client { }
}

namespace PrineMex.SA.Vmware
{
    using PrineMex.ISA.Vmware;

    public class VCenterClient : IVCenterClient { }
    public class VCenterV2Client : IVCenterV2Client { }
}

namespace PrineMex.SA.Citrix
{
}
