using System;
using System.Collections.Generic;
using System.Data;
using PrineMex.Utilities.Caching;

namespace PrineMex.IBL.DatabaseCache;

/// <summary>
/// A configuration table held in memory (see PrineMex.BL.DatabaseCache.TableCache).
/// </summary>
public interface ICache<out TRow>
{
    IEnumerable<TRow> GetData();

    bool Update(IDbConnection conn, DateTime? updated = null);
}

public interface IKeyedCache<in TKey, out TRow> : ICache<TRow>
{
    TRow GetData(TKey key);
}

/// <summary>
/// An asset name that is not scanned: a name holding Id, whatever its case, is excluded.
/// </summary>
public interface ITsysDoNotScanCachedRow : ICachedData<string>
{
    bool IsMatch(string assetName);
}

/// <summary>
/// A domain that is not scanned.
/// </summary>
public interface ITsysDomainExcludeCachedRow : ICachedData<string>
{
}

/// <summary>
/// An IP range that is not scanned: Id is "first-last", "network/bits" or one address.
/// </summary>
public interface ITsysIPExcludeCachedRow : ICachedData<string>
{
    string Ipaddress { get; }

    bool InRange(string ipAddress);
}

/// <summary>
/// An asset type that is not scanned; Id is its number.
/// </summary>
public interface ITsysAssetTypeExcludeCachedRow : ICachedData<int>
{
}

public interface ITsysDoNotScanCache : ICache<ITsysDoNotScanCachedRow>
{
}

public interface ITsysDomainExcludeCache : IKeyedCache<string, ITsysDomainExcludeCachedRow>
{
}

public interface ITsysIPExcludeCache : ICache<ITsysIPExcludeCachedRow>
{
}

public interface ITsysAssetTypeExcludeCache : IKeyedCache<int, ITsysAssetTypeExcludeCachedRow>
{
}

/// <summary>
/// The scanning servers (tsysASServers); ThisServer is the row of the server this service runs
/// as, null while it has none.
/// </summary>
public interface ITsysASServersCache : ICache<ITsysASServersCachedRow>
{
    ITsysASServersCachedRow ThisServer { get; }
}

/// <summary>
/// A scanning server's settings (tsysASServers): its scanning options, the cleanup it does (the
/// Del*/RM*/NA* flags and day counts) and its proxy.
/// </summary>
public interface ITsysASServersCachedRow
{
    string Servername { get; }
    bool SADDCOMP { get; }
    bool SADDUSER { get; }
    bool ScanLastLogon { get; }
    bool MAKEACTIVE { get; }
    bool ClearQueue { get; }
    bool DoFallbackScanning { get; }
    bool EnableAssetRecognition { get; }
    bool MergeAzureAdDevice { get; }
    bool renamedComputerDetection { get; }
    bool RenamedComputerDetectionWithoutMac { get; }
    bool enableWarrantyScanning { get; }
    bool EVfailure { get; }
    bool EVinfo { get; }
    bool EVsuccess { get; }
    bool EVwarning { get; }
    bool EnableProxy { get; }
    bool EnableProxyAuth { get; }
    string ProxyName { get; }
    int ProxyPort { get; }
    int ProxyTimeout { get; }
    string ProxyLogin { get; }
    string ProxyDomain { get; }
    string ProxyPassword { get; }
    int? ProxyPasswordEncryptionKeyHash { get; }
    bool RMADCOMP { get; }
    bool RMADUSER { get; }
    bool RMDICOMP { get; }
    bool RMDIUSER { get; }
    bool REFRADCOMP { get; }
    bool REFRADUSERS { get; }
    bool NAADCOMP { get; }
    bool NADICOMP { get; }
    bool NACOMP { get; }
    int NACOMPDAYS { get; }
    bool DELCOMP { get; }
    int DELCOMPDAYS { get; }
    bool DELHIST { get; }
    int DELHISTDAYS { get; }
    bool DELSCCMCOMP { get; }
    int DelSccmDataDays { get; }
    int DELDEPLOYMENTLOGDAYS { get; }
    int DELEVENTDAYS { get; }
    int DELSYSLOGDAYS { get; }
    int DELLOGONINFO { get; }
    int DELUptimeDays { get; }
    int DelConfigurationLogDays { get; }
    int DelLoginLogDays { get; }
    int DelPerformanceCounterDays { get; }
    int DelWindowsClusterLogsDays { get; }
    int DelHyperVLogsDays { get; }
    int DelAssetRadarLogDays { get; }
    int DelLapsDays { get; }
    int UniTableCleanupDays { get; }
    int ScanHistoryDays { get; }
    bool NonActiveAssetRadarComp { get; }
    int NonActiveAssetRadarCompDays { get; }
    bool NonActiveAssetRadarCompUnknownOnly { get; }
    int NonActiveAssetRadarCompUnknownOnlyDays { get; }
    bool DelAssetRadarComp { get; }
    int DelAssetRadarDays { get; }
    bool DelAssetRadarCompUnknownOnly { get; }
    int DelAssetRadarCompUnknownOnlyDays { get; }
    bool RemoveNotFoundAdGroups { get; }
    bool RemoveDisabledAzureAdDevices { get; }
    bool RemoveNotFoundAzureAdDevices { get; }
    bool SetNotFoundAzureAdDevicesToNonActive { get; }
    bool SetDisabledAzureAdDevicesToNonActive { get; }
    bool RefreshAzureAdDeviceDetails { get; }
    bool RemoveDisabledAzureAdUsers { get; }
    bool RefreshAzureAdUserDetails { get; }
    bool RemoveNotFoundAzureAdUsers { get; }
    bool RemoveNotFoundAzureAdGroups { get; }
}
