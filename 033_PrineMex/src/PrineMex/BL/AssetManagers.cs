using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using PrineMex.DL;
using PrineMex.DL.Infrastructure;
using PrineMex.Domain;
using PrineMex.Domain.Enums;
using PrineMex.Domain.Enums.LocalInstallationNotification;
using PrineMex.Domain.LocalInstallationNotifications;
using PrineMex.Domain.Scanning;
using PrineMex.IBL;
using PrineMex.IDL;
using PrineMex.Logging;
using PrineMex.Utilities;
using PrineMex.Utilities.BaseClasses;
using PrineMex.Utilities.Data;
using Ralvorix.EF.Toolkit;

namespace PrineMex.BL;

public class AssetManager : IAssetManager
{
    private readonly IAssetRepository assets;
    private readonly IDateTimeService dateTimeService;

    public AssetManager(IAssetRepository assets, IDateTimeService dateTimeService)
    {
        this.assets = assets;
        this.dateTimeService = dateTimeService;
    }

    /// <summary>
    /// One entry per CFGcode. If several rows share a code, only the first is kept, so ToDictionary
    /// never meets a duplicate key.
    /// </summary>
    public Dictionary<int, LastScannedField> GetLastScannedTimes(int assetId, IDbContext context) =>
        DB.Instance.ExecuteDataset(context.Connection, "SELECT CFGcode, lasttime, Scantime FROM tsysLastscan WHERE AssetID = @a", DB.Instance.NewDBParameter("@a", assetId))
            .Rows.Cast<DataRow>().GroupBy(r => r["CFGcode"].FixDbNullInt())
            .ToDictionary(g => g.Key, g => new LastScannedField(Utils.FixDbNullDateTime(g.First()["lasttime"]), g.First()["Scantime"].FixDbNull<double>()));

    /// <summary>
    /// Whether the section is due: not disabled, and not scanned within its wait days (Hyper-V's
    /// last scan for the Hyper-V sections, the cluster log's for the others).
    /// </summary>
    public bool IsScanNow(int assetId, int waitDays, ScanItemMode mode, LogSection section, IDbContext context)
    {
        // Disabled modes return before any query, so a disabled section never reaches the
        // database.
        if (mode == ScanItemMode.Disabled || mode == ScanItemMode.DisabledForLsAgent || mode == ScanItemMode.DisabledForLsPush)
        {
            Logger.LogSection(section, LogLevel.Debug, $"Asset {assetId}: section disabled");
            return false;
        }

        // Only the two Hyper-V sections read the HyperV scan time; every other section falls back
        // to WindowsClusterLog.
        var item = section == LogSection.HyperV || section == LogSection.ScanResultHYPERV ? ScanItem.HyperV : ScanItem.WindowsClusterLog;
        // Due when the item has no scan row, or its wait has passed on the database clock. A last
        // scan 3 days ago is not due with waitDays 7, and is due with waitDays 3.
        var due = !GetLastScannedTimes(assetId, context).TryGetValue((int)item, out var last) || last.LastScan.AddDays(waitDays) <= dateTimeService.GetDatabaseDateTime();
        Logger.LogSection(section, LogLevel.Debug, $"Asset {assetId}: {(due ? "due" : "not due")} for {item}");
        return due;
    }

    public Asset GetAsset(int assetId, IDbContext context) => assets.FindById(assetId, context);

    public Asset GetAssetAsNoTracking(int assetId, IDbContext context) => assets.FindById(assetId, context);

    public Asset GetAssetByAssetUnique(string assetUnique, IDbContext context) => assets.GetAssetByAssetUnique(assetUnique, context);

    /// <summary>
    /// The match ignores case. With several assets on one MAC the first returned wins, and none
    /// gives null.
    /// </summary>
    public Asset GetAssetByMacAddress(string macAddress, IDbContext context) =>
        assets.FindBy(a => string.Equals(a.Mac, macAddress, StringComparison.OrdinalIgnoreCase), context).FirstOrDefault();

    /// <summary>
    /// The assets that only asset radar saw, last seen before the date, of the types given (all when none).
    /// </summary>
    public IList<Asset> GetAssetRadarAssetsNotLastSeen(DateTime notSeenSince, List<AssetTypes> assetTypes, IDbContext context) =>
        Query(context, "SELECT AssetID FROM tblAssets WHERE ScannedBy = @by AND Lastseen < @d", DB.Instance.NewDBParameter("@by", ScannedBy.QuickScanNetwork), DB.Instance.NewDBParameter("@d", notSeenSince))
            .Select(id => GetAsset(id, context)).Where(a => assetTypes.Count == 0 || assetTypes.Contains(a.Assettype)).ToList();

    /// <summary>
    /// Only assets that have a MAC address. Each match is loaded again, one by one, through
    /// GetAsset.
    /// </summary>
    public IList<Asset> GetAssetsNotYetAddedToRecognition(IDbContext context) =>
        Query(context, "SELECT AssetID FROM tblAssets WHERE Mac <> '' AND Mac NOT IN (SELECT MacAddress FROM tblDeviceFingerPrint)").Select(id => GetAsset(id, context)).ToList();

    /// <summary>
    /// Firstseen, Lasttried and LastChanged take the database time, while Lastseen keeps the
    /// caller's value. A null memory is stored as 0, and the custom row starts Active.
    /// </summary>
    public Asset AddAndSaveHyperV(IDbContext context, string name, DateTime lastSeen, string macAddress, string assetUnique, int locationId,
        decimal? memory, string manufacturer, string model, string scanServer)
    {
        var now = dateTimeService.GetDatabaseDateTime();
        var asset = new Asset
        {
            AssetName = name, AssetUnique = assetUnique, Mac = macAddress, Assettype = AssetTypes.HyperVGuestComputer, LocationID = locationId,
            Memory = memory ?? 0, Scanserver = scanServer, Firstseen = now, Lastseen = lastSeen, Lasttried = now, LastChanged = now,
            AssetCustom = { new AssetCustom { Manufacturer = manufacturer, Model = model, State = (int)AssetCustomStateEnum.Active, Lastchanged = now } }
        };
        return assets.AddOrUpdateAndSave(asset, context);
    }

    /// <summary>
    /// The statements are handed to context.Add rather than run here, unlike RemoveBy, which runs
    /// each DELETE on the connection at once.
    /// </summary>
    public void Remove(List<int> assetIds, IDbContext context) => assetIds.ForEach(id => Delete(id, context.Add));

    public void RemoveBy(int assetId, IDbContext context) => Delete(assetId, (sql, p) => DB.Instance.ExecuteNonQuery(context.Connection, sql, p));

    /// <summary>
    /// tblAssets comes last, after the rows that carry the same AssetID. The table names are fixed
    /// literals; only the ID is a parameter.
    /// </summary>
    private static void Delete(int assetId, Action<string, object[]> run)
    {
        foreach (var table in new[] { "tblAssetCustom", "tblAssetMacAddress", "tblAssets" })
        {
            run($"DELETE FROM {table} WHERE AssetID = @a", new object[] { DB.Instance.NewDBParameter("@a", assetId) });
        }
    }

    /// <summary>
    /// Reads the first column of each row as an int. ToList runs the query once, here, rather than
    /// on each enumeration.
    /// </summary>
    private static IEnumerable<int> Query(IDbContext context, string sql, params object[] parameters) =>
        DB.Instance.ExecuteDataset(context.Connection, sql, parameters).Rows.Cast<DataRow>().Select(r => r[0].FixDbNullInt()).ToList();
}

public class AsServerManager : IAsServerManager
{
    private readonly IAsServerRepository servers;

    public AsServerManager(IAsServerRepository servers)
    {
        this.servers = servers;
    }

    public AsServer GetAsServerByName(string serverName, IDbContext context = null) =>
        DL.Repositories.AssetRepository.Own(context, c => servers.GetAsServerByServerName(serverName, c));

    public IList<AsServer> GetAsServers(IDbContext context) => servers.GetAll(context);

    public AsServer UpdateAsServer(AsServer asServer, IDbContext context) => servers.UpdateAndSave(asServer, context);

    /// <summary>
    /// An unknown server name changes nothing. The null result only fills the value Own expects
    /// back.
    /// </summary>
    public void UpdateMultipleConfigProperties(string serverName, IDictionary<string, object> values) =>
        DL.Repositories.AssetRepository.Own<object>(null, c =>
        {
            var server = servers.GetAsServerByServerName(serverName, c);
            if (server != null)
            {
                servers.UpdateMultipleConfigProperties(server, values, c);
            }

            return null;
        });
}

public class AssetCustomManager : IAssetCustomManager
{
    private readonly PrineMex.IDL.Recognition.IAssetCustomRepository customs;

    public AssetCustomManager(PrineMex.IDL.Recognition.IAssetCustomRepository customs)
    {
        this.customs = customs;
    }

    public AssetCustom GetAssetCustomByAssetIdAsNoTracking(int assetId, IDbContext context) => customs.GetByAssetId(assetId, context);

    /// <summary>
    /// One UPDATE per ID, handed to context.Add; an empty list adds nothing.
    /// </summary>
    public void SetAssetCustomState(List<int> assetIds, AssetCustomStateEnum state, IDbContext context) =>
        assetIds.ForEach(id => context.Add("UPDATE tblAssetCustom SET State = @s WHERE AssetID = @a", DB.Instance.NewDBParameter("@s", state), DB.Instance.NewDBParameter("@a", id)));
}

public class AssetErrorManager : IAssetErrorManager
{
    private readonly IDateTimeService dateTimeService;

    public AssetErrorManager(IDateTimeService dateTimeService)
    {
        this.dateTimeService = dateTimeService;
    }

    /// <summary>
    /// A null error text is stored as an empty string, and Added takes the database time.
    /// </summary>
    public void Add(AssetError error, IDbContext context) =>
        DL.Repositories.AssetRepository.Own(context, c => DB.Instance.ExecuteNonQuery(c.Connection,
            "INSERT INTO tblAssetErrors (AssetID, Errortype, Errortext, Added) VALUES (@a, @t, @x, @d)", DB.Instance.NewDBParameter("@a", error.AssetId),
            DB.Instance.NewDBParameter("@t", error.Errortype), DB.Instance.NewDBParameter("@x", error.ErrorText ?? string.Empty), DB.Instance.NewDBParameter("@d", dateTimeService.GetDatabaseDateTime())));

    /// <summary>
    /// Removes every error row of the asset, whatever its age.
    /// </summary>
    public void DeleteOldScanErrors(int assetId, IDB database, IDbConnection connection) =>
        database.ExecuteNonQuery(connection, "DELETE FROM tblAssetErrors WHERE AssetID = @a", database.NewDBParameter("@a", assetId));
}

/// <summary>
/// The IPAddress column can hold several addresses split by commas or spaces. A value "a, b" splits
/// into "a", "" and "b", and only an exact piece matches. The first matching adapter wins; no
/// match, or a null IP, gives null.
/// </summary>
public class AssetNetworkManager : IAssetNetworkManager
{
    /// <summary>
    /// The MAC address of the asset's network adapter that holds the IP address (tblNetwork), or null.
    /// </summary>
    public string GetMacAddress(int assetId, string ipAddress, IDbContext context) =>
        DB.Instance.ExecuteDataset(context.Connection, "SELECT IPAddress, MACAddress FROM tblNetwork WHERE AssetID = @a AND MACAddress <> ''", DB.Instance.NewDBParameter("@a", assetId))
            .Rows.Cast<DataRow>().Where(r => (r["IPAddress"] as string ?? string.Empty).Split(',', ' ').Contains(ipAddress))
            .Select(r => r["MACAddress"] as string).FirstOrDefault();
}

public class AssetUserRelationManager : IAssetUserRelationManager
{
    /// <summary>
    /// Both username and domain must match exactly as stored.
    /// </summary>
    public void RemoveBy(string username, string userdomain, IDbContext context) =>
        DB.Instance.ExecuteNonQuery(context.Connection, "DELETE FROM tblAssetUserRelations WHERE Username = @u AND Userdomain = @d",
            DB.Instance.NewDBParameter("@u", username), DB.Instance.NewDBParameter("@d", userdomain));
}

public class LocalInstallationNotificationManager : ILocalInstallationNotificationManager
{
    private readonly ILocalInstallationNotificationRepository notifications;

    public LocalInstallationNotificationManager(ILocalInstallationNotificationRepository notifications)
    {
        this.notifications = notifications;
    }

    /// <summary>
    /// An unset EventDate takes the local clock, not the database time the other managers use; a
    /// date already set is kept.
    /// </summary>
    public LocalInstallationNotification AddAndSave(LocalInstallationNotification notification, IDbContext context = null)
    {
        notification.EventDate ??= DateTime.Now;
        return DL.Repositories.AssetRepository.Own(context, c => notifications.AddAndSave(notification, c));
    }

    /// <summary>
    /// The stored notification with the same title, or null.
    /// </summary>
    public LocalInstallationNotification GetLocalInstallationNotification(LocalInstallationNotification notification) =>
        DL.Repositories.AssetRepository.Own(null, c => notifications.FindBy(n => n.Title == notification.Title, c).FirstOrDefault());

    /// <summary>
    /// Checks by title only, so a second notification with the same title but another description
    /// is not added.
    /// </summary>
    public void AddAndSaveNonExistingHighMemoryUsageNotification(string title, string description, IDbContext context)
    {
        if (!notifications.FindBy(n => n.Title == title, context).Any())
        {
            AddAndSave(new LocalInstallationNotification
            {
                Title = title, Description = description, Icon = "memory.png", Criticality = Criticality.High, Category = Category.Performance,
                IsDismissable = true, PermissionId = (int)SystemPermission.SuperAdministration
            }, context);
        }
    }

    /// <summary>
    /// Removes the notifications older than a month.
    /// </summary>
    public void DeleteLocalInstallationNotifications(IDbContext context) =>
        DB.Instance.ExecuteNonQuery(context.Connection, "DELETE FROM tsysLocalInstallationNotifications WHERE EventDate < DATEADD(day, -30, GETDATE())");
}
