using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PrineMex.Domain;
using PrineMex.Domain.Echo;
using PrineMex.Domain.Enums;
using PrineMex.Domain.Lec;
using PrineMex.Domain.LocalInstallationNotifications;
using PrineMex.Domain.Recognition;
using PrineMex.Domain.Scanning;
using PrineMex.Domain.Softwares;
using PrineMex.IDL.Base;
using Ralvorix.EF.Toolkit;

namespace PrineMex.IDL.Base
{
    /// <summary>
    /// What every repository does with its entities (RepositoryBase): the calls save at once.
    /// </summary>
    public interface IRepository<T>
        where T : class
    {
        /// <summary>
        /// Returns a list, so every row is loaded before the call returns.
        /// </summary>
        IList<T> GetAll(IDbContext context);

        /// <summary>
        /// The predicate is a delegate, not an expression tree, so it cannot be turned into SQL,
        /// only called on each entity.
        /// </summary>
        IList<T> FindBy(Func<T, bool> predicate, IDbContext context);

        T FirstOrDefault(IDbContext context);

        /// <summary>
        /// The key is typed object, so a key of the wrong type is not caught by the compiler.
        /// </summary>
        T FindById(object id, IDbContext context);

        T AddAndSave(T entity, IDbContext context);

        T UpdateAndSave(T entity, IDbContext context);

        void UpdateAndSaveMultiple(IList<T> entities, IDbContext context);

        void RemoveAndSave(T entity, IDbContext context);

        void RemoveById(object id, IDbContext context);
    }
}

namespace PrineMex.IDL
{
    public interface IAssetRepository : IRepository<Asset>
    {
        Asset GetAssetByAssetUnique(string assetUnique, IDbContext context = null);

        /// <summary>
        /// This overload takes no context, unlike the inherited UpdateAndSave(entity, context);
        /// both exist side by side.
        /// </summary>
        Asset UpdateAndSave(Asset asset);

        Asset AddOrUpdateAndSave(Asset asset, IDbContext context);

        List<Asset> GetAssetsWithDeviceRecognition(IDbContext context);

        bool DoAnyLsAgentWindowsAssetsExist(IDbContext context);
    }

    public interface IAsServerRepository : IRepository<AsServer>
    {
        AsServer GetAsServerByServerName(string serverName, IDbContext context);

        bool HasAnyServerAssetRecognitionEnabled(IDbContext context);

        void UpdateMultipleConfigProperties(AsServer asServer, IDictionary<string, object> values, IDbContext context);
    }

    public interface ISystemConfigRepository : IRepository<SystemConfig>
    {
        SystemConfig GetConfig(IDbContext context);

        void SetInstallStatus(InstallStatus installStatus, IDbContext context);

        void SetIsExtendedDisplayScanningEnabled(bool enabled, IDbContext context);
    }

    /// <summary>
    /// The refresh times of the cached configuration (tsysUpdate): a cache reloads once its time moves.
    /// </summary>
    public interface ISystemUpdateRepository
    {
        /// <summary>
        /// With params, a call that gives no items passes an empty array, not null.
        /// </summary>
        void UpdateCacheItems(IDbContext context, params SystemUpdate[] items);

        /// <summary>
        /// The offset is a number of days. As above, a call with no items passes an empty array.
        /// </summary>
        void UpdateCacheItemsWithOffset(IDbContext context, int days, params SystemUpdate[] items);
    }

    public interface ICloudConfigurationRepository : IRepository<CloudConfiguration>
    {
        /// <summary>
        /// Takes a connection string and a server name instead of an IDbContext. It is the one
        /// asynchronous call among these repositories.
        /// </summary>
        Task<CloudConfiguration> GetPartialCloudConfiguration(string connectionString, string serverName);
    }

    /// <summary>
    /// This is not an IRepository: it only reads, and takes no context.
    /// </summary>
    public interface IEmailAccountRepository
    {
        IList<EmailAccount> GetAll();
    }

    public interface IMailConfigRepository
    {
        IList<MailConfig> GetAll();
    }

    public interface ILoginPopupRepository : IRepository<LoginPopup>
    {
    }

    public interface IScannedItemIntervalRepository : IRepository<ScannedItemInterval>
    {
    }

    public interface ILastScanRepository : IRepository<LastScan>
    {
        LastScan GetLastScanByAssetIdAndCode(int assetId, WaitTimeType code, IDbContext context);
    }

    public interface ILocalInstallationNotificationRepository : IRepository<LocalInstallationNotification>
    {
    }

    public interface ISystemInitialNetworkInterfaceRepository : IRepository<SystemInitialNetworkInterface>
    {
    }
}

namespace PrineMex.IDL.Recognition
{
    /// <summary>
    /// A repository whose rows are dropped once old and no longer linked to an asset.
    /// </summary>
    public interface ICanRemoveOldAndUnlinked
    {
        int RemoveOldAndUnlinked(DateTime olderThan, IDbContext context);
    }
    public interface IAssetCustomRepository : IRepository<AssetCustom>
    {
        AssetCustom GetByAssetId(int assetId, IDbContext context);
    }

    public interface ICatalogOsRepository : IRepository<CatalogOs>
    {
    }

    public interface IAssetRadarDeviceRepository : IRepository<AssetRadarDevice>
    {
        IList<AssetRadarDevice> GetAssetRadarDevicesNotYetAddedToRecognition(IDbContext context);
    }

    public interface IDeviceRecognitionRepository : IRepository<DeviceRecognition>, ICanRemoveOldAndUnlinked
    {
        IList<DeviceRecognition> FindByMacAddresses(IList<string> macAddresses, IDbContext context);
    }

    public interface IDeviceFingerPrintRepository : IRepository<DeviceFingerPrint>, ICanRemoveOldAndUnlinked
    {
        int RemoveOldHua(IDbContext context);
    }

    public interface ISystemRecognitionQueueRepository : IRepository<SystemRecognitionQueueItem>, ICanRemoveOldAndUnlinked
    {
    }
}

namespace PrineMex.IDL.AssetChangeLog
{
    public interface IAssetChangeLogRepository : IRepository<AssetChangeLogEntry>
    {
        bool HasOldChangeLogs(IDbContext context, DateTime olderThan);

        void RemoveAllLogsOlderThan(IDbContext context, DateTime olderThan);
    }
}

namespace PrineMex.IDL.Echo
{
    public interface IEchoAssetRepository : IRepository<EchoAsset>
    {
        EchoAsset FindByAssetId(int assetId, IDbContext context);

        void UpdateAssetId(EchoAsset echoAsset, int assetId, IDbContext context);
    }

    public interface IEchoGroupRepository : IRepository<EchoGroup>
    {
        Guid GetDefaultGroupId(IDbContext context);
    }

    public interface IEchoRelayConfigRepository : IRepository<EchoRelayConfig>
    {
        EchoRelayConfig GetEchoRelayConfig(IDbContext context);
    }
}

namespace PrineMex.IDL.Softwares
{
    public interface ISoftwareUniRepository : IRepository<SoftwareUni>
    {
        IList<SoftwareUni> GetSoftwareUnisByOsType(OsType osType, IDbContext context);

        void BulkInsertAndSave(IEnumerable<SoftwareUni> softwareUnis, IDbContext context);
    }

    public interface ISoftwareRepository : IRepository<Software>
    {
    }
}
