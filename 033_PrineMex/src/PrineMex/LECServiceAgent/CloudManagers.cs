// Stand-ins: the managers of the link with the vendor's cloud (its API, the sync of this
// installation's data, the unlinking). The cloud is a service outside this machine and cannot be
// reached: each call that needs it reports so in the log and does nothing; what is stored here about
// the link (tsysCloudConfiguration) is read as it is.
using System.Threading.Tasks;
using PrineMex.DL;
using PrineMex.DL.Repositories;
using PrineMex.Domain.Lec;
using PrineMex.LECServiceAgent.Interfaces.IBL;
using PrineMex.Logging;
using PrineMex.Syncer.Resync;

namespace PrineMex.LECServiceAgent.Interfaces.IBL
{
    public interface ICloudApiManager
    {
        CloudConfiguration GetCloudConfiguration(string serverName);

        void CheckIfNewCredentialsAreAvailableAndSaveOrUpdate(CloudConfiguration cloudConfiguration);
    }

    public interface ICloudSyncStatusManager
    {
        void AlignJournalSyncSettings(CloudConfiguration cloudConfiguration);

        void AlignInstallationDetails(CloudConfiguration cloudConfiguration);
    }

    public interface ICloudUnlinkingManager
    {
        bool Unlink(string serverName);
    }
}

namespace PrineMex.LECServiceAgent.BL.Managers
{
    public class CloudApiManager : ICloudApiManager
    {
        /// <summary>
        /// The stored link with a cloud site, or null when this installation has none.
        /// </summary>
        public CloudConfiguration GetCloudConfiguration(string serverName)
        {
            using (var context = new DatabaseContext())
            {
                return new CloudConfigurationRepository().FirstOrDefault(context);
            }
        }

        public void CheckIfNewCredentialsAreAvailableAndSaveOrUpdate(CloudConfiguration cloudConfiguration) => Cloud.Unreachable("fetch new credentials");
    }

    public class CloudSyncStatusManager : ICloudSyncStatusManager
    {
        public void AlignJournalSyncSettings(CloudConfiguration cloudConfiguration) => Cloud.Unreachable("align the journal sync settings");

        public void AlignInstallationDetails(CloudConfiguration cloudConfiguration) => Cloud.Unreachable("align the installation details");
    }

    public class CloudUnlinkingManager : ICloudUnlinkingManager
    {
        public bool Unlink(string serverName)
        {
            Cloud.Unreachable("unlink the installation");
            return false;
        }
    }

    internal static class Cloud
    {
        internal static void Unreachable(string what) =>
            Logger.LogSection(LogSection.stCloud, LogLevel.Warn, $"The vendor's cloud cannot be reached from this installation: cannot {what}.");
    }
}

namespace PrineMex.Syncer.Resync
{
    /// <summary>
    /// Where and how the installation's data is synced to its cloud site.
    /// </summary>
    public class SyncConfiguration
    {
        public string ConnectionString { get; set; }
        public string DateTimeInfo { get; set; }
    }

    public interface IResyncService
    {
        Task ResyncAll(string connectionString, string dateTimeInfo);
    }

    public class ResyncService : IResyncService
    {
        public Task ResyncAll(string connectionString, string dateTimeInfo)
        {
            LECServiceAgent.BL.Managers.Cloud.Unreachable("resync the installation's data");
            return Task.FromResult(0);
        }
    }
}

namespace PrineMex.LECServiceAgent.Interfaces.IBL
{
    using PrineMex.Syncer.Resync;

    public interface ISyncConfigurationFactory
    {
        SyncConfiguration GetSyncConfiguration(CloudConfiguration cloudConfiguration, string connectionString);
    }
}

namespace PrineMex.LECServiceAgent.BL.Factories
{
    using PrineMex.Syncer.Resync;

    public class SyncConfigurationFactory : ISyncConfigurationFactory
    {
        public SyncConfiguration GetSyncConfiguration(CloudConfiguration cloudConfiguration, string connectionString) =>
            new SyncConfiguration { ConnectionString = connectionString, DateTimeInfo = System.TimeZoneInfo.Local.Id };
    }
}

namespace PrineMex.Syncer.Extensions
{
    public static class SyncerRegistration
    {
        /// <summary>
        /// Registers the syncer's parts with the service's container.
        /// </summary>
        public static void RegisterSyncer(this SimpleInjector.Container container)
        {
            container.Register<IResyncService, ResyncService>();
        }
    }
}
