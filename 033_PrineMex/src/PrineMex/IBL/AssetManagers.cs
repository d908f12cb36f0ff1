using System;
using System.Collections.Generic;
using System.Data;
using PrineMex.Domain;
using PrineMex.Domain.Enums;
using PrineMex.Domain.LocalInstallationNotifications;
using PrineMex.Domain.Scanning;
using PrineMex.Logging;
using PrineMex.Utilities.BaseClasses;
using PrineMex.Utilities.Data;
using Ralvorix.EF.Toolkit;

namespace PrineMex.IBL;

/// <summary>
/// The stored assets (tblAssets) and their last scans per section (tsysLastscan).
/// </summary>
public interface IAssetManager
{
    Dictionary<int, LastScannedField> GetLastScannedTimes(int assetId, IDbContext context);

    bool IsScanNow(int assetId, int waitDays, ScanItemMode mode, LogSection section, IDbContext context);

    Asset GetAsset(int assetId, IDbContext context);

    Asset GetAssetAsNoTracking(int assetId, IDbContext context);

    Asset GetAssetByAssetUnique(string assetUnique, IDbContext context);

    Asset GetAssetByMacAddress(string macAddress, IDbContext context);

    IList<Asset> GetAssetRadarAssetsNotLastSeen(DateTime notSeenSince, List<AssetTypes> assetTypes, IDbContext context);

    IList<Asset> GetAssetsNotYetAddedToRecognition(IDbContext context);

    Asset AddAndSaveHyperV(IDbContext context, string name, DateTime lastSeen, string macAddress, string assetUnique, int locationId,
        decimal? memory, string manufacturer, string model, string scanServer);

    void Remove(List<int> assetIds, IDbContext context);

    void RemoveBy(int assetId, IDbContext context);
}

/// <summary>
/// The scanning servers (tsysASServers).
/// </summary>
public interface IAsServerManager
{
    AsServer GetAsServerByName(string serverName, IDbContext context = null);

    IList<AsServer> GetAsServers(IDbContext context);

    AsServer UpdateAsServer(AsServer asServer, IDbContext context);

    void UpdateMultipleConfigProperties(string serverName, IDictionary<string, object> values);
}

/// <summary>
/// The assets' custom fields (tblAssetCustom).
/// </summary>
public interface IAssetCustomManager
{
    AssetCustom GetAssetCustomByAssetIdAsNoTracking(int assetId, IDbContext context);

    void SetAssetCustomState(List<int> assetIds, AssetCustomStateEnum state, IDbContext context);
}

/// <summary>
/// The errors of an asset's last scan (tblAssetErrors).
/// </summary>
public interface IAssetErrorManager
{
    void Add(AssetError error, IDbContext context);

    void DeleteOldScanErrors(int assetId, IDB database, IDbConnection connection);
}

/// <summary>
/// An asset's network: the MAC address of the adapter that holds its IP address.
/// </summary>
public interface IAssetNetworkManager
{
    string GetMacAddress(int assetId, string ipAddress, IDbContext context);
}

/// <summary>
/// The links between assets and the users seen on them (tblAssetUserRelations).
/// </summary>
public interface IAssetUserRelationManager
{
    void RemoveBy(string username, string userdomain, IDbContext context);
}

/// <summary>
/// The assets waiting for an agent-based fallback scan, by lower-cased AssetUnique.
/// </summary>
public interface ILsFallBackListManager
{
    object LockLsFallBackList { get; }

    Dictionary<string, FallBackClass> LsFallBackProcessList { get; }
}

/// <summary>
/// The notifications that the web console shows to the installation's users (tblNotification).
/// </summary>
public interface ILocalInstallationNotificationManager
{
    LocalInstallationNotification AddAndSave(LocalInstallationNotification notification, IDbContext context = null);

    LocalInstallationNotification GetLocalInstallationNotification(LocalInstallationNotification notification);

    void AddAndSaveNonExistingHighMemoryUsageNotification(string title, string description, IDbContext context);

    void DeleteLocalInstallationNotifications(IDbContext context);
}

/// <summary>
/// The data a new installation starts with, added on its first run.
/// </summary>
public interface IFirstRunManager
{
    List<Tuple<string, Exception>> Run();
}

/// <summary>
/// An asset queued for a fallback scan, and since when.
/// </summary>
public class FallBackClass
{
    public FallBackClass(DateTime date, IScanningAsset asset)
    {
        Date = date;
        MyScanningAsset = asset;
    }

    public DateTime Date { get; }

    public IScanningAsset MyScanningAsset { get; }

    /// <summary>
    /// Whether the agent's scan file was already fetched from the asset.
    /// </summary>
    public bool Import { get; set; }
}
