// Stand-ins: the parts of the link with the vendor's cloud that DiContainer registers beyond CloudManagers.cs (the
// sync of this installation's data, the cloud's messages and commands, the site installations, licence tokens,
// metrics, the cloud's master data, the agents' configuration service). The cloud is outside this machine and cannot
// be reached; no file of the first commit calls these parts, except the import of a file of connection details at
// the start, which reports that the cloud cannot be reached. The others are the thinnest types that let the
// container build and verify.

namespace PrineMex.LECServiceAgent.Interfaces.IBL
{
    public interface IRegularSyncManager { }
    public interface IAssetJournalManager { }
    public interface ICloudSiteInstallationsManager { }
    public interface ILecCommandManager { }
    public interface IScanningQueueStatusManager { }
    public interface IInstallationDataManager { }
    public interface ILecAuthenticationManager { }
    public interface ICloudJobStatusManager { }
    public interface IMetricsCloudCommunicator { }
    public interface ILecConnectionManager
    {
        void ImportLecConnectionDetails(string filePath);
    }
}

namespace PrineMex.LECServiceAgent.BL
{
    using PrineMex.LECServiceAgent.BL.Managers;
    using PrineMex.LECServiceAgent.Interfaces.IBL;
    using System.IO;

    public class RegularSyncManager : IRegularSyncManager { }
    public class AssetJournalManager : IAssetJournalManager { }
    public class CloudSiteInstallationsManager : ICloudSiteInstallationsManager { }
    public class LecCommandManager : ILecCommandManager { }
    public class ScanningQueueStatusManager : IScanningQueueStatusManager { }
    public class InstallationDataManager : IInstallationDataManager { }
    public class LecAuthenticationManager : ILecAuthenticationManager { }
    public class CloudJobStatusManager : ICloudJobStatusManager { }
    public class MetricsCloudCommunicator : IMetricsCloudCommunicator { }
    public class LecConnectionManager : ILecConnectionManager
    {
        /// <summary>
        /// The file of connection details that links this installation with a cloud site: the cloud cannot be reached, so a
        /// file found stays where it is.
        /// </summary>
        public void ImportLecConnectionDetails(string filePath)
        {
            if (File.Exists(filePath))
            {
                Cloud.Unreachable("import the connection details of " + filePath);
            }
        }
    }
}

namespace PrineMex.LECServiceAgent.Interfaces.IBL.Factories
{
    public interface ILecMessageHandlerFactory { }
    public interface IRoundTripJobExecutorFactory { }
    public interface IServiceIntegrationConfigurationFactory { }
    public interface IStatusJobExecutorFactory { }
}

namespace PrineMex.LECServiceAgent.BL.Factories
{
    using PrineMex.LECServiceAgent.Interfaces.IBL.Factories;

    public class LecMessageHandlerFactory : ILecMessageHandlerFactory { }
    public class JobExecutorFactory : IRoundTripJobExecutorFactory, IStatusJobExecutorFactory { }
    public class ServiceIntegrationConfigurationFactory : IServiceIntegrationConfigurationFactory { }
}

namespace PrineMex.LECServiceAgent.Interfaces.IBL.MasterData
{
    public interface IAssetTypeManager { }
    public interface IAssetStateManager { }
}

namespace PrineMex.LECServiceAgent.BL.MasterData
{
    using PrineMex.LECServiceAgent.Interfaces.IBL.MasterData;

    public class AssetTypeManager : IAssetTypeManager { }
    public class AssetStateManager : IAssetStateManager { }
}

namespace PrineMex.LECServiceAgent.Interfaces.IBL.MessageHandling
{
    public interface IMessageHandler { }
    public interface IAssetFieldStrategy { }
}

namespace PrineMex.LECServiceAgent.BL.MessageHandling
{
    using PrineMex.LECServiceAgent.Interfaces.IBL.MessageHandling;

    public class AssetMessageHandler : IMessageHandler { }
}

namespace PrineMex.LECServiceAgent.Interfaces.ISA
{
    public interface IEnterpriseServiceAgent { }
    public interface IGrpcChannelFactory { }
}

namespace PrineMex.LECServiceAgent.SA
{
    using PrineMex.LECServiceAgent.Interfaces.ISA;

    public class EnterpriseServiceAgent : IEnterpriseServiceAgent { }
    public class GrpcChannelFactory : IGrpcChannelFactory { }
}

namespace PrineMex.IDL.Lec
{
    public interface ITableInfoReader { }
    public interface IDatabaseSqlRepository { }
}

namespace PrineMex.DL.Lec
{
    using PrineMex.IDL.Lec;

    public class TableInfoReader : ITableInfoReader { }
    public class DatabaseSqlRepository : IDatabaseSqlRepository { }
}

namespace PrineMex.Utilities.License.LicenseFactories
{
    public interface ILicenseTokenManager { }
    public interface ICreateLicenseTokenManager { }
}

namespace PrineMex.BL.Licenses.LicenseFactories
{
    using PrineMex.Utilities.License.LicenseFactories;

    public class LicenseTokenManager : ILicenseTokenManager { }
    public class CreateLicenseTokenManager : ICreateLicenseTokenManager { }
}

namespace PrineMex.IBL.Configuration
{
    public interface ICloudConfigurationManager { }
    public interface ICloudEncryptionManager { }
}

namespace PrineMex.BL.Configuration
{
    using PrineMex.IBL.Configuration;

    public class CloudConfigurationManager : ICloudConfigurationManager { }
    public class CloudEncryptionManager : ICloudEncryptionManager { }
}

namespace PrineMex.LECServiceAgent.BL.MessageHandling.AssetFieldStrategy
{
    using PrineMex.LECServiceAgent.Interfaces.IBL.MessageHandling;

    public class AssetTypeFieldStrategy : IAssetFieldStrategy { }
}

namespace PrineMex.LECServiceAgent.BL.Jobs
{
}
