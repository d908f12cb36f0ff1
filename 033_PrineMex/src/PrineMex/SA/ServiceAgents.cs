// Stand-ins: the service agents that DiContainer registers for services outside this machine (Microsoft's, Amazon's,
// Google's and VMware's clouds and management servers, the vendor's licence-token, sign-in, recognition and agent
// configuration services) and for reads of other Windows machines (LAPS passwords, Hyper-V and cluster event logs).
// None can be reached from here and no file of the first commit calls them: each is the thinnest type that lets the
// container build and verify.

namespace PrineMex.ISA
{
    public interface IAzureServiceAgent { }
    public interface ISccmServiceAgent { }
    public interface IAwsServiceAgent { }
    public interface IS3ServiceAgentFactory { }
    public interface IChromeOsServiceAgent { }
    public interface IAirWatchServiceAgent { }
    public interface IEchoConfigurationServiceAgentFactory { }
    public interface ILapsClient { }
    public interface IIntuneAgent { }
    public interface IIntuneV2Agent { }
    public interface IEchoConfigurationServiceAgent { }
}

namespace PrineMex.SA
{
    using PrineMex.ISA;

    public class AzureServiceAgent : IAzureServiceAgent { }
    public class SccmServiceAgent : ISccmServiceAgent { }
}

namespace PrineMex.BL.AWS
{
    using PrineMex.ISA;

    public class AwsServiceAgent : IAwsServiceAgent { }
    public class S3ServiceAgentFactory : IS3ServiceAgentFactory { }
}

namespace PrineMex.SA.ChromeOs
{
    using PrineMex.ISA;

    public class ChromeOsServiceAgent : IChromeOsServiceAgent { }
}

namespace PrineMex.SA.AirWatch
{
    using PrineMex.ISA;

    public class AirWatchServiceAgent : IAirWatchServiceAgent { }
}

namespace PrineMex.SA.Echo
{
    using PrineMex.ISA;

    public class EchoConfigurationServiceAgentFactory : IEchoConfigurationServiceAgentFactory { }
    public class WcfEchoConfigurationServiceAgent : IEchoConfigurationServiceAgent
    {
        /// <summary>
        /// The agents' configuration service at the address, port and with the credentials given (the container gives none).
        /// </summary>
        public WcfEchoConfigurationServiceAgent(bool useSsl, string host, int port, bool useProxy, string proxy, string userName, string password)
        {
        }
    }
}

namespace PrineMex.SA.Laps
{
    using PrineMex.ISA;

    public class LapsClient : ILapsClient { }
}

namespace PrineMex.BL.Intune
{
    using PrineMex.ISA;

    public class IntuneAgent : IIntuneAgent { }
    public class IntuneV2Agent : IIntuneV2Agent { }
}

namespace PrineMex.ISA.AzureAd
{
    public interface IAzureAdAgent { }
}

namespace PrineMex.SA.AzureAd
{
    using PrineMex.ISA.AzureAd;

    public class AzureAdAgent : IAzureAdAgent { }
}

namespace PrineMex.ISA.CreateLicenseToken
{
    public interface ICreateLicenseTokenServiceAgent { }
}

namespace PrineMex.SA.CreateLicenseToken
{
    using PrineMex.ISA.CreateLicenseToken;

    public class CreateLicenseTokenServiceAgent : ICreateLicenseTokenServiceAgent { }
}

namespace PrineMex.ISA.OAuthToken
{
    public interface IOAuthTokenServiceAgent { }
}

namespace PrineMex.SA.OAuthToken
{
    using PrineMex.ISA.OAuthToken;

    public class OAuthTokenServiceAgent : IOAuthTokenServiceAgent { }
}

namespace PrineMex.ISA.Recognition
{
    public interface IRecognitionApiCommunicator { }
}

namespace PrineMex.SA.Recognition
{
    using PrineMex.ISA.Recognition;

    public class RecognitionApiCommunicator : IRecognitionApiCommunicator { }
}

namespace PrineMex.ISA.HyperV
{
    public interface IHyperVLogClient { }
}

namespace PrineMex.SA.HyperV
{
    using PrineMex.ISA.HyperV;

    public class HyperVLogClient : IHyperVLogClient { }
}

namespace PrineMex.ISA.WindowsCluster
{
    public interface IWindowsClusterLogClient { }
}

namespace PrineMex.SA.WindowsCluster
{
    using PrineMex.ISA.WindowsCluster;

    public class WindowsClusterLogClient : IWindowsClusterLogClient { }
}

namespace PrineMex.IBL
{
    public interface IMsCloudServiceHelper { }
}

namespace PrineMex.BL.AzureAd
{
    using PrineMex.IBL;

    public class MsCloudServiceHelper : IMsCloudServiceHelper { }
}

namespace PrineMex.IBL.Office365
{
    public interface IOffice365Manager { }
    public interface IOffice365Client { }
    public interface IOffice365V2Manager { }
    public interface IOffice365V2ScanningManager { }
    public interface IOffice365V2Agent { }
    public interface IOffice365V2Client { }
}

namespace PrineMex.BL.Office365
{
    using PrineMex.IBL.Office365;

    public class Office365Manager : IOffice365Manager { }
    public class Office365Client : IOffice365Client { }
    public class Office365V2Manager : IOffice365V2Manager { }
    public class Office365V2ScanningManager : IOffice365V2ScanningManager { }
    public class Office365V2Agent : IOffice365V2Agent { }
    public class Office365V2Client : IOffice365V2Client { }
}

namespace PrineMex.BL.ChromeOs
{
}
