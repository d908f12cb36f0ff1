using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PrineMex.DL.Infrastructure;
using PrineMex.DL.Repositories.Base;
using PrineMex.Domain;
using PrineMex.Domain.Echo;
using PrineMex.Domain.Enums;
using PrineMex.Domain.Lec;
using PrineMex.Domain.LocalInstallationNotifications;
using PrineMex.Domain.Recognition;
using PrineMex.Domain.Scanning;
using PrineMex.Domain.Softwares;
using PrineMex.IDL;
using PrineMex.IDL.AssetChangeLog;
using PrineMex.IDL.Echo;
using PrineMex.IDL.Recognition;
using PrineMex.IDL.Softwares;
using PrineMex.Utilities.BaseClasses;
using Ralvorix.EF.Toolkit;

namespace PrineMex.DL.Repositories;

public class AssetRepository : RepositoryBase<Asset>, IAssetRepository
{
    protected override string Table => "tblAssets";

    protected override string Key => "AssetID";

    public Asset GetAssetByAssetUnique(string assetUnique, IDbContext context = null) =>
        Own(context, c => Query(c, "SELECT * FROM tblAssets WHERE AssetUnique = @u", P("@u", assetUnique)).FirstOrDefault());

    public Asset UpdateAndSave(Asset asset) => Own(null, c => UpdateAndSave(asset, c));

    public Asset AddOrUpdateAndSave(Asset asset, IDbContext context)
    {
        var existing = GetAssetByAssetUnique(asset.AssetUnique, context);
        if (existing == null)
        {
            AddAndSave(asset, context);
            foreach (var custom in asset.AssetCustom)
            {
                custom.AssetID = asset.Id;
                new AssetCustomRepository().AddAndSave(custom, context);
            }

            foreach (var mac in asset.AssetMacAddresses)
            {
                mac.AssetID = asset.Id;
                new AssetMacAddressRepository().AddAndSave(mac, context);
            }

            return asset;
        }

        asset.Id = existing.Id;
        return UpdateAndSave(asset, context);
    }

    /// <summary>
    /// The assets whose MAC address device recognition knows.
    /// </summary>
    public List<Asset> GetAssetsWithDeviceRecognition(IDbContext context) =>
        Query(context, "SELECT a.* FROM tblAssets a WHERE a.Mac IN (SELECT MacAddress FROM tblDeviceRecognition)");

    public bool DoAnyLsAgentWindowsAssetsExist(IDbContext context) =>
        Scalar(context, "SELECT COUNT(*) FROM tblAssets WHERE Assettype = @t AND LastLsAgent IS NOT NULL", P("@t", AssetTypes.Windows)) is var n && Convert.ToInt32(n) > 0;

    internal static TResult Own<TResult>(IDbContext context, Func<IDbContext, TResult> work)
    {
        if (context != null)
        {
            return work(context);
        }

        using (var own = new DatabaseContext())
        {
            return work(own);
        }
    }
}

public class AssetCustomRepository : RepositoryBase<AssetCustom>, IAssetCustomRepository
{
    protected override string Table => "tblAssetCustom";

    protected override string Key => "AssetID";

    public AssetCustom GetByAssetId(int assetId, IDbContext context) => FindById(assetId, context);
}

public class AsServerRepository : RepositoryBase<AsServer>, IAsServerRepository
{
    protected override string Table => "tsysASServers";

    protected override string Key => "Servername";

    public AsServer GetAsServerByServerName(string serverName, IDbContext context) => FindById(serverName, context);

    public bool HasAnyServerAssetRecognitionEnabled(IDbContext context) =>
        Convert.ToInt32(Scalar(context, "SELECT COUNT(*) FROM tsysASServers WHERE EnableAssetRecognition = 1")) > 0;
}

public class SystemConfigRepository : RepositoryBase<SystemConfig>, ISystemConfigRepository
{
    protected override string Table => "tsysConfig";

    protected override string Key => "Config";

    public SystemConfig GetConfig(IDbContext context) => FirstOrDefault(context);

    public void SetInstallStatus(InstallStatus installStatus, IDbContext context) =>
        Execute(context, "UPDATE tsysConfig SET InstallStatus = @s", P("@s", installStatus));

    public void SetIsExtendedDisplayScanningEnabled(bool enabled, IDbContext context) =>
        Execute(context, "UPDATE tsysConfig SET IsExtendedDisplayScanningEnabled = @e", P("@e", enabled));
}

public class SystemUpdateRepository : RepositoryBase<SystemConfig>, ISystemUpdateRepository
{
    protected override string Table => "tsysUpdate";

    public void UpdateCacheItems(IDbContext context, params SystemUpdate[] items) => UpdateCacheItemsWithOffset(context, 0, items);

    /// <summary>
    /// Moves the refresh times of the items' caches to the database's time plus the days.
    /// </summary>
    public void UpdateCacheItemsWithOffset(IDbContext context, int days, params SystemUpdate[] items)
    {
        var columns = items.Select(i => i switch { SystemUpdate.SystemConfig => "Config", SystemUpdate.GetAssets => "AsServers", _ => "License" }).Distinct();
        Execute(context, $"UPDATE tsysUpdate SET {string.Join(", ", columns.Select(c => c + " = DATEADD(day, @d, GETDATE())"))}", P("@d", days));
    }
}

public class CloudConfigurationRepository : RepositoryBase<CloudConfiguration>, ICloudConfigurationRepository
{
    protected override string Table => "tsysCloudConfiguration";

    public Task<CloudConfiguration> GetPartialCloudConfiguration(string connectionString, string serverName)
    {
        using (var context = new DatabaseContext(DB.Instance.NewDbConnection(connectionString), true))
        {
            return Task.FromResult(FirstOrDefault(context));
        }
    }
}

public class EmailAccountRepository : RepositoryBase<EmailAccount>, IEmailAccountRepository
{
    protected override string Table => "htblEmailAccounts";

    protected override string Key => "AccountID";

    public IList<EmailAccount> GetAll() => AssetRepository.Own(null, GetAll);
}

public class MailConfigRepository : RepositoryBase<MailConfig>, IMailConfigRepository
{
    protected override string Table => "tsysMailConfig";

    protected override string Key => "ConfigID";

    public IList<MailConfig> GetAll() => AssetRepository.Own(null, GetAll);
}

public class LoginPopupRepository : RepositoryBase<LoginPopup>, ILoginPopupRepository
{
    protected override string Table => "tsysLoginPopups";
}

public class ScannedItemIntervalRepository : RepositoryBase<ScannedItemInterval>, IScannedItemIntervalRepository
{
    protected override string Table => "tsysWaitTime";
}

public class LastScanRepository : RepositoryBase<LastScan>, ILastScanRepository
{
    protected override string Table => "tsysLastscan";

    protected override string Key => "AssetID,CFGcode";

    public LastScan GetLastScanByAssetIdAndCode(int assetId, WaitTimeType code, IDbContext context) =>
        Query(context, "SELECT * FROM tsysLastscan WHERE AssetID = @a AND CFGcode = @c", P("@a", assetId), P("@c", code)).FirstOrDefault();
}

public class LocalInstallationNotificationRepository : RepositoryBase<LocalInstallationNotification>, ILocalInstallationNotificationRepository
{
    protected override string Table => "tsysLocalInstallationNotifications";

    protected override string Key => "Id";
}

public class SystemInitialNetworkInterfaceRepository : RepositoryBase<SystemInitialNetworkInterface>, ISystemInitialNetworkInterfaceRepository
{
    protected override string Table => "tsysInitialNetworkInterfaces";

    protected override string Key => "InterfaceId";
}

public class CatalogOsRepository : RepositoryBase<CatalogOs>, ICatalogOsRepository
{
    protected override string Table => "tsysCatalogOs";
}

public class AssetRadarDeviceRepository : RepositoryBase<AssetRadarDevice>, IAssetRadarDeviceRepository
{
    protected override string Table => "tblAssetRadarDevice";

    public IList<AssetRadarDevice> GetAssetRadarDevicesNotYetAddedToRecognition(IDbContext context) =>
        Query(context, "SELECT * FROM tblAssetRadarDevice WHERE MacAddress <> '' AND MacAddress NOT IN (SELECT MacAddress FROM tblDeviceFingerPrint)");
}

public class DeviceRecognitionRepository : RepositoryBase<DeviceRecognition>, IDeviceRecognitionRepository
{
    public IList<DeviceRecognition> FindByMacAddresses(IList<string> macAddresses, IDbContext context)
    {
        var parameters = new List<object>();
        return Query(context, $"SELECT * FROM tblDeviceRecognition WHERE MacAddress IN ({In(macAddresses, parameters)})", parameters.ToArray());
    }

    /// <summary>
    /// Recognitions not changed since the date whose device has no fingerprint any more.
    /// </summary>
    public int RemoveOldAndUnlinked(DateTime olderThan, IDbContext context) =>
        Execute(context, "DELETE FROM tblDeviceRecognition WHERE LastChanged < @d AND MacAddress NOT IN (SELECT MacAddress FROM tblDeviceFingerPrint)", P("@d", olderThan));
}

public class DeviceFingerPrintRepository : RepositoryBase<DeviceFingerPrint>, IDeviceFingerPrintRepository
{
    protected override string Key => "MacAddress";

    /// <summary>
    /// Fingerprints not seen since the date whose MAC address no asset holds.
    /// </summary>
    public int RemoveOldAndUnlinked(DateTime olderThan, IDbContext context) =>
        Execute(context, "DELETE FROM tblDeviceFingerPrint WHERE LastSeen < @d AND MacAddress NOT IN (SELECT Mac FROM tblAssetMacAddress WHERE Mac IS NOT NULL) AND MacAddress NOT IN (SELECT Mac FROM tblAssets WHERE Mac IS NOT NULL)", P("@d", olderThan));

    /// <summary>
    /// Fingerprints of hardware unique addresses not seen for 90 days, linked or not.
    /// </summary>
    public int RemoveOldHua(IDbContext context) =>
        Execute(context, "DELETE FROM tblDeviceFingerPrint WHERE LastSeen < DATEADD(day, -90, GETDATE())");
}

public class SystemRecognitionQueueRepository : RepositoryBase<SystemRecognitionQueueItem>, ISystemRecognitionQueueRepository
{
    protected override string Table => "tblSystemRecognitionQueue";

    public int RemoveOldAndUnlinked(DateTime olderThan, IDbContext context) =>
        Execute(context, "DELETE FROM tblSystemRecognitionQueue WHERE Added < @d", P("@d", olderThan));
}

public class AssetChangeLogRepository : RepositoryBase<AssetChangeLogEntry>, IAssetChangeLogRepository
{
    protected override string Table => "tblAssetChangeLog";

    public bool HasOldChangeLogs(IDbContext context, DateTime olderThan) =>
        Convert.ToInt32(Scalar(context, "SELECT COUNT(*) FROM tblAssetChangeLog WHERE Changed < @d", P("@d", olderThan))) > 0;

    public void RemoveAllLogsOlderThan(IDbContext context, DateTime olderThan) =>
        Execute(context, "DELETE FROM tblAssetChangeLog WHERE Changed < @d", P("@d", olderThan));
}

public class EchoAssetRepository : RepositoryBase<EchoAsset>, IEchoAssetRepository
{
    protected override string Table => "tblLsAgentAsset";

    protected override string Key => "LsAgentAssetID";

    protected override string[] Renames => new[] { "LsAgentGroupID=EchoGroupID" };

    public EchoAsset FindByAssetId(int assetId, IDbContext context) =>
        Query(context, "SELECT * FROM tblLsAgentAsset WHERE AssetID = @a", P("@a", assetId)).FirstOrDefault();
}

public class EchoGroupRepository : RepositoryBase<EchoGroup>, IEchoGroupRepository
{
    protected override string Table => "tblLsAgentGroup";

    protected override string Key => "LsAgentGroupID";

    public Guid GetDefaultGroupId(IDbContext context) => FindBy(g => g.IsDefault, context).Select(g => g.Id).FirstOrDefault();
}

public class EchoRelayConfigRepository : RepositoryBase<EchoRelayConfig>, IEchoRelayConfigRepository
{
    protected override string Table => "tsysLsAgentRelayConfig";

    protected override string Key => "AgentKey";

    public EchoRelayConfig GetEchoRelayConfig(IDbContext context) => FirstOrDefault(context);
}

public class SoftwareUniRepository : RepositoryBase<SoftwareUni>, ISoftwareUniRepository
{
    protected override string Table => "tblSoftwareUni";

    protected override string Key => "SoftID";

    public IList<SoftwareUni> GetSoftwareUnisByOsType(OsType osType, IDbContext context) =>
        Query(context, "SELECT * FROM tblSoftwareUni WHERE OSType = @o", P("@o", osType));

    public void BulkInsertAndSave(IEnumerable<SoftwareUni> softwareUnis, IDbContext context)
    {
        foreach (var uni in softwareUnis)
        {
            AddAndSave(uni, context);
        }
    }
}

public class SoftwareRepository : RepositoryBase<Software>, ISoftwareRepository
{
    protected override string Table => "tblSoftware";
}

public class SoftwareHistoryRepository : RepositoryBase<SoftwareHistory>
{
    protected override string Table => "tblSoftwareHist";

    protected override string Key => "Trackercode";

    protected override string[] Renames => new[] { "softID=SoftwareId" };
}

/// <summary>
/// The repository of an interface, outside the service's container: the class built on
/// RepositoryBase that implements it.
/// </summary>
public static class RepositoryBuilder
{
    public static T GetRepository<T>() where T : class =>
        (T)Activator.CreateInstance(typeof(AssetRepository).Assembly.GetTypes().First(t => !t.IsAbstract && typeof(T).IsAssignableFrom(t) && IsRepository(t)));

    /// <summary>
    /// The repository of the entity type, for a context to add entities with.
    /// </summary>
    internal static RepositoryBase<T> Of<T>() where T : class =>
        (RepositoryBase<T>)Activator.CreateInstance(typeof(AssetRepository).Assembly.GetTypes().First(t => !t.IsAbstract && typeof(RepositoryBase<T>).IsAssignableFrom(t)));

    private static bool IsRepository(Type type) =>
        type.BaseType != null && (type.BaseType.IsGenericType && type.BaseType.GetGenericTypeDefinition() == typeof(RepositoryBase<>) || IsRepository(type.BaseType));
}
