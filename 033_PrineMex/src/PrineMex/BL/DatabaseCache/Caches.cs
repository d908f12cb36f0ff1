using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Security;
using PrineMex.Domain.Scanning;
using PrineMex.IBL;
using PrineMex.IBL.DatabaseCache;
using PrineMex.IBL.Helpdesk;
using PrineMex.Logging;
using PrineMex.Utilities.Data;
using PrineMex.Utilities.IpAddresses;

namespace PrineMex.BL.DatabaseCache;

// The cached configuration tables that ScanConfiguration refreshes. A cache given the
// configuration holds this scanning server's rows of a table kept per server (@ThisServer).

public class TblAssetGroupsCache : TableCache<CachedRow>
{
    public TblAssetGroupsCache() : base("SELECT * FROM tblAssetGroups") { }
}

public class TsysAdsiScheduleCache : TableCache<TsysAdsiScheduleCachedRow>
{
    /// <summary>
    /// ScheduleID is selected a second time as Id, so each row carries an Id column beside its own
    /// ScheduleID. The same holds for the other schedule tables.
    /// </summary>
    public TsysAdsiScheduleCache(IScanConfig config) : base("SELECT *, ScheduleID AS Id FROM tsysAdsiSchedule WHERE Servername = @ThisServer", config) { }
}

public class TsysUserScheduleCache : TableCache<TsysUserScheduleCachedRow>
{
    public TsysUserScheduleCache(IScanConfig config) : base("SELECT *, ScheduleID AS Id FROM tsysUserSchedule WHERE Servername = @ThisServer", config) { }
}

public class TsysLogScheduleCache : TableCache<TsysLogScheduleCachedRow>
{
    public TsysLogScheduleCache(IScanConfig config) : base("SELECT *, ScheduleID AS Id FROM tsysLogSchedule WHERE Servername = @ThisServer", config) { }
}

public class TsysAsWorkgroupsCache : TableCache<TsysAsWorkgroupsCachedRow>
{
    /// <summary>
    /// The workgroup name is the row's Id. Only the scan columns are read.
    /// </summary>
    public TsysAsWorkgroupsCache(IScanConfig config) : base("SELECT Workgroup AS Id, LastScanned, ScanNow FROM tsysASWorkgroups WHERE Servername = @ThisServer", config) { }
}

/// <summary>
/// This server's domains, looked up by DNS name.
/// </summary>
public class TsysAsDomainsCache : KeyedCache<string, TsysAsDomainsCachedRow>
{
    public TsysAsDomainsCache(IScanConfig config) : base("SELECT * FROM tsysASDomains WHERE Servername = @ThisServer", r => r.DnsName, config) { }
}

public class TsysAsOUCache : TableCache<CachedRow>
{
    public TsysAsOUCache(IScanConfig config) : base("SELECT * FROM tsysASOU WHERE Servername = @ThisServer", config) { }
}

/// <summary>
/// The AD sites this server scans in a domain, by NetBIOS domain name.
/// </summary>
public class TsysAsSitesCache : CaseInsensitiveRelationsCache<string>
{
    /// <summary>
    /// One row per site, so a domain this server scans in several sites gives several values under
    /// the same key.
    /// </summary>
    public TsysAsSitesCache(IScanConfig config) : base("SELECT Domain AS [Key], Site AS Value FROM tsysASSites WHERE Servername = @ThisServer", config) { }
}

public class TsysAssetGroupScanCache : TableCache<CachedRow>
{
    public TsysAssetGroupScanCache(IScanConfig config) : base("SELECT * FROM tsysAssetGroupScan WHERE Servername = @ThisServer", config) { }
}

public class TsysASServersCache : TableCache<ITsysASServersCachedRow>, ITsysASServersCache
{
    public TsysASServersCache(IScanConfig config) : base("SELECT * FROM tsysASServers", config) { }

    /// <summary>
    /// The name is compared without regard to case. The result is null when no row names this
    /// server.
    /// </summary>
    public ITsysASServersCachedRow ThisServer => GetData().FirstOrDefault(r => string.Equals(r.Servername, Config.ThisServer, StringComparison.OrdinalIgnoreCase));

    /// <summary>
    /// The rows are built as the concrete class, because the cache's element type is only the
    /// interface. The overrides of Read below do the same.
    /// </summary>
    protected override List<ITsysASServersCachedRow> Read(IEnumerable<DataRow> table) => ReadAs<TsysASServersCachedRow>(table);
}

public class TsysConfigCache : TableCache<TsysConfigCachedRow>
{
    public TsysConfigCache() : base("SELECT * FROM tsysConfig") { }

    /// <summary>
    /// The settings row; null until the table is loaded.
    /// </summary>
    public TsysConfigCachedRow Config => GetData().FirstOrDefault();
}

public class TsysDomainControllersCache : KeyedCache<string, TsysDomainControllersCachedRow>
{
    public TsysDomainControllersCache(IScanConfig config) : base("SELECT * FROM tsysDomainControllers WHERE Servername = @ThisServer", r => r.Domain, config) { }
}

public class TsysDoNotScanCache : TableCache<ITsysDoNotScanCachedRow>, ITsysDoNotScanCache
{
    /// <summary>
    /// The asset name is the row's Id.
    /// </summary>
    public TsysDoNotScanCache(IScanConfig config) : base("SELECT Assetname AS Id FROM tsysDoNotScan WHERE Servername = @ThisServer", config) { }

    protected override List<ITsysDoNotScanCachedRow> Read(IEnumerable<DataRow> table) => ReadAs<TsysDoNotScanCachedRow>(table);
}

public class TsysDomainExcludeCache : KeyedCache<string, ITsysDomainExcludeCachedRow>, ITsysDomainExcludeCache
{
    public TsysDomainExcludeCache(IScanConfig config) : base("SELECT Domain AS Id FROM tsysDomainExclude WHERE Servername = @ThisServer", r => r.Id, config) { }

    protected override List<ITsysDomainExcludeCachedRow> Read(IEnumerable<DataRow> table) => ReadAs<TsysDomainExcludeCachedRow>(table);
}

public class TsysIPExcludeCache : TableCache<ITsysIPExcludeCachedRow>, ITsysIPExcludeCache
{
    /// <summary>
    /// Only the address is read; these rows get no Id column.
    /// </summary>
    public TsysIPExcludeCache(IScanConfig config) : base("SELECT Ipaddress FROM tsysIPExclude WHERE Servername = @ThisServer", config) { }

    protected override List<ITsysIPExcludeCachedRow> Read(IEnumerable<DataRow> table) => ReadAs<TsysIPExcludeCachedRow>(table);
}

public class TsysAssetTypeExcludeCache : KeyedCache<int, ITsysAssetTypeExcludeCachedRow>, ITsysAssetTypeExcludeCache
{
    public TsysAssetTypeExcludeCache(IScanConfig config) : base("SELECT AssetType AS Id FROM tsysAssetTypeExclude WHERE Servername = @ThisServer", r => r.Id, config) { }

    protected override List<ITsysAssetTypeExcludeCachedRow> Read(IEnumerable<DataRow> table) => ReadAs<TsysAssetTypeExcludeCachedRow>(table);
}

public class TsysIPScanRangesCache : TableCache<TsysIPScanRangesCachedRow>
{
    public TsysIPScanRangesCache(IScanConfig config) : base("SELECT * FROM tsysIPScanRanges WHERE Servername = @ThisServer", config) { }
}

public class TsysIPLocationsCache : TableCache<TsysIPLocationsCachedRow>, ITsysIpLocations
{
    public TsysIPLocationsCache() : base("SELECT * FROM tsysIPLocations") { }

    public int GetLocationIdForIp(string ipAddress)
    {
        // A null address is parsed as an empty string, which fails. So a null or unparsable
        // address gives -1, as does an address that lies in no range.
        if (!IPAddress.TryParse(ipAddress ?? string.Empty, out IPAddress ip)) return -1;
        long number = ip.IPAddressToNumber();
        // Both StartIP and EndIP belong to the range. Where ranges overlap, the first matching row
        // wins.
        return GetData().FirstOrDefault(r => number >= r.StartIP && number <= r.EndIP)?.LocationID ?? -1;
    }
}

public class TsysEventAlertsCache : TableCache<TsysEventAlertsCachedRow>
{
    public TsysEventAlertsCache() : base("SELECT *, AlertID AS Id FROM tsysEventAlerts") { }
}

public class TsysEventfilterCache : TableCache<TsysEventfilterCachedRow>
{
    public TsysEventfilterCache() : base("SELECT * FROM tsysEventfilter") { }
}

public class TsysEventIgnoreCache : TableCache<TsysEventIgnoreCachedRow>
{
    public TsysEventIgnoreCache() : base("SELECT * FROM tsysEventIgnore") { }
}

public class TsysFilesCache : TableCache<TsysFilesCachedRow>
{
    public TsysFilesCache() : base("SELECT * FROM tsysFiles") { }

    /// <summary>
    /// Each row adds its path to the string.
    /// </summary>
    public string CreateString() => CreateString(r => new object[] { r.Path });
}

public class TsysRegistryCache : TableCache<TsysRegistryCachedRow>
{
    public TsysRegistryCache() : base("SELECT * FROM tsysRegistry") { }

    /// <summary>
    /// Each row adds these columns in this order.
    /// </summary>
    public string CreateString() => CreateString(r => new object[] { r.RootKey, r.Path, r.Value });
}

public class TsysSerialsCache : TableCache<TsysSerialsCachedRow>
{
    public TsysSerialsCache() : base("SELECT * FROM tsysSerials") { }

    /// <summary>
    /// Each row adds these columns in this order.
    /// </summary>
    public string CreateString() => CreateString(r => new object[] { r.Id, r.SerialID, r.RegKey, r.Value, r.Variations });
}

public class TsysManufacturerTranslationCache : TableCache<TsysManufacturerTranslationCachedRow>
{
    public TsysManufacturerTranslationCache() : base("SELECT * FROM tsysManufacturerTranslation") { }
}

public class TsysModelTranslationCache : TableCache<TsysModelTranslationCachedRow>
{
    public TsysModelTranslationCache() : base("SELECT * FROM tsysModelTranslation") { }
}

public class TsysSerialTranslationCache : TableCache<TsysSerialTranslationCachedRow>
{
    public TsysSerialTranslationCache() : base("SELECT * FROM tsysSerialTranslation") { }
}

public class TsysSystemSkuTranslationCache : TableCache<TsysSystemSkuTranslationCachedRow>
{
    public TsysSystemSkuTranslationCache() : base("SELECT * FROM tsysSystemSkuTranslation") { }
}

public class TsysOidLookupCache : KeyedCache<string, TsysOidLookupCachedRow>
{
    public TsysOidLookupCache() : base("SELECT * FROM tsysOidLookup", r => r.Oid) { }
}

/// <summary>
/// How often each section of a scan is scanned (tsysWaitTime), by its Id.
/// </summary>
public class TsysWaitTimeCache : KeyedCache<int, ScannedItemInterval>
{
    public TsysWaitTimeCache() : base("SELECT * FROM tsysWaitTime", r => r.Id) { }
}

public class TsysMacBlacklistCache : TableCache<TsysMacBlacklistCachedRow>
{
    public TsysMacBlacklistCache() : base("SELECT * FROM tsysMacBlacklist") { }
}

public class TsysMailConfigCache : TableCache<TsysMailConfigCachedRow>
{
    public TsysMailConfigCache(IScanConfig config) : base("SELECT * FROM tsysMailConfig") { }
}

/// <summary>
/// The helpdesk's mailboxes; the queue that reads them is the helpdesk's.
/// </summary>
public class HtblEmailAccountsCache : TableCache<CachedRow>
{
    public HtblEmailAccountsCache(IScanConfig config, IDB db, IEmailQueue emailQueue) : base("SELECT * FROM htblEmailAccounts", null, db) { }
}

public class HtblEmailFiltersCache : TableCache<CachedRow>
{
    public HtblEmailFiltersCache() : base("SELECT * FROM htblEmailFilters") { }
}

public class HtblEmailTemplateCache : TableCache<CachedRow>
{
    public HtblEmailTemplateCache() : base("SELECT * FROM htblEmailTemplates") { }
}

public class HtblAgentOptionsCache : TableCache<CachedRow>
{
    public HtblAgentOptionsCache() : base("SELECT * FROM htblAgentOptions") { }
}

public class HtblFooterAttachmentsCache : TableCache<CachedRow>
{
    public HtblFooterAttachmentsCache() : base("SELECT * FROM htblFooterAttachments") { }
}

/// <summary>
/// The scanning credentials, their secrets decoded with the key whose hash is stored beside them;
/// a credential of another key keeps none and is logged.
/// </summary>
public class TsysCredentialsCache : KeyedCache<int, TsysCredentialsCachedRow>
{
    /// <summary>
    /// The stored columns are read under Stored* names, so the decoded secrets can be kept in the
    /// SecureString properties. KeyHash is read so each row is decoded with its own key.
    /// </summary>
    public TsysCredentialsCache(IScanConfig config)
        : base("SELECT CredID AS Id, Credname, Credtype, Username, Password AS StoredPassword, Password2 AS StoredPassword2, SSHKey AS StoredSSHKey, KeyHash FROM tsysCredentials", r => r.Id) => Configuration = config;

    private IScanConfig Configuration { get; }

    /// <summary>
    /// Secrets are decoded once, when the table is loaded. When a row throws, it is logged and
    /// still kept: secrets set before the throw stay, and the rest stay null.
    /// </summary>
    protected override void Loaded(List<TsysCredentialsCachedRow> read)
    {
        foreach (TsysCredentialsCachedRow row in read)
        {
            try
            {
                row.Password = Secure(row.StoredPassword, row.KeyHash);
                row.Password2 = Secure(row.StoredPassword2, row.KeyHash);
                row.SSHKey = Secure(row.StoredSSHKey, row.KeyHash);
            }
            catch (Exception ex)
            {
                Logger.LogSection(LogSection.TSysCaching, LogLevel.Error, ex, "Cannot decrypt credential: " + row.Credname);
            }
        }

        // This runs after decoding, so the rows handed on already carry their secrets.
        base.Loaded(read);
    }

    private SecureString Secure(string stored, int? keyHash)
    {
        // A credential without that secret gets null, not an empty SecureString.
        if (string.IsNullOrEmpty(stored)) return null;
        var secure = new SecureString();
        foreach (char c in Configuration.CredentialEncryption.DecodePassword(stored, keyHash)) secure.AppendChar(c);
        // Once read-only, any further AppendChar throws.
        secure.MakeReadOnly();
        return secure;
    }
}

/// <summary>
/// The Stored* properties hold the columns as read. Password, Password2 and SSHKey are set only by
/// TsysCredentialsCache.Loaded.
/// </summary>
public class TsysCredentialsCachedRow
{
    public int Id { get; set; }
    public string Credname { get; set; }
    public int Credtype { get; set; }
    public string Username { get; set; }
    public string StoredPassword { get; set; }
    public string StoredPassword2 { get; set; }
    public string StoredSSHKey { get; set; }
    public int? KeyHash { get; set; }
    public SecureString Password { get; set; }
    public SecureString Password2 { get; set; }
    public SecureString SSHKey { get; set; }
}

// The credentials to try, in order (Priority), per IP range, domain, asset, address or cloud
// scanning target; the unique ones are those that worked last for an asset or an address.

public class TsysIPRangeCredentialsCache : RelationsCache<int, int>
{
    /// <summary>
    /// The rows come by ascending Priority.
    /// </summary>
    public TsysIPRangeCredentialsCache() : base("SELECT RangeID AS [Key], CredID AS Value FROM tsysIPRangeCredentials ORDER BY Priority") { }
}

public class TsysDomainCredentialsCache : CaseInsensitiveRelationsCache<int>
{
    public TsysDomainCredentialsCache() : base("SELECT Domain AS [Key], CredID AS Value FROM tsysDomainCredentials ORDER BY Priority") { }
}

public class TsysUniqueWindowsCredentialsCache : CaseInsensitiveRelationsCache<int>
{
    /// <summary>
    /// No ORDER BY here, so the credentials of one asset come in whatever order the database
    /// returns them.
    /// </summary>
    public TsysUniqueWindowsCredentialsCache() : base("SELECT AssetUnique AS [Key], CredID AS Value FROM tsysUniqueWindowsCredentials") { }
}

public class TsysUniqueIPCredentialsCache : CaseInsensitiveRelationsCache<int>
{
    public TsysUniqueIPCredentialsCache() : base("SELECT IpAddress AS [Key], CredID AS Value FROM tsysUniqueIpCredentials") { }
}

public class ScanningTargetCredentialCache : RelationsCache<int, int>
{
    /// <summary>
    /// A target's credentials in the order they were given (the tables hold no priority).
    /// </summary>
    protected ScanningTargetCredentialCache(string table, string key = "ScanningTargetID") : base($"SELECT {key} AS [Key], CredID AS Value FROM {table} ORDER BY ID") { }
}

public class TsysO365ScanningTargetCredentialCache : ScanningTargetCredentialCache
{
    public TsysO365ScanningTargetCredentialCache() : base("tsysO365ScanningTargetCredentials") { }
}

public class TsysO365V2ScanningTargetCredentialCache : ScanningTargetCredentialCache
{
    public TsysO365V2ScanningTargetCredentialCache() : base("tsysO365V2ScanningTargetCredentials") { }
}

public class TsysAwsScanningRegionCredentialCache : ScanningTargetCredentialCache
{
    /// <summary>
    /// This table's rows are keyed by region, not by target.
    /// </summary>
    public TsysAwsScanningRegionCredentialCache() : base("tsysAwsScanningRegionCredentials", "ScanningRegionID") { }
}

public class TsysAzureScanningTargetCredentialCache : ScanningTargetCredentialCache
{
    public TsysAzureScanningTargetCredentialCache() : base("tsysAzureScanningTargetCredentials") { }
}

public class TsysAzureAdScanningTargetCredentialCache : ScanningTargetCredentialCache
{
    public TsysAzureAdScanningTargetCredentialCache() : base("tsysAzureAdScanningTargetCredentials") { }
}

public class TsysIntuneScanningTargetCredentialCache : ScanningTargetCredentialCache
{
    public TsysIntuneScanningTargetCredentialCache() : base("tsysIntuneScanningTargetCredentials") { }
}

public class TsysIntuneV2ScanningTargetCredentialCache : ScanningTargetCredentialCache
{
    public TsysIntuneV2ScanningTargetCredentialCache() : base("tsysIntuneV2ScanningTargetCredentials") { }
}

public class TsysChromeOsScanningTargetCredentialCache : ScanningTargetCredentialCache
{
    public TsysChromeOsScanningTargetCredentialCache() : base("tsysChromeOsScanningTargetCredentials") { }
}

public class TsysSccmScanningTargetCredentialCache : ScanningTargetCredentialCache
{
    public TsysSccmScanningTargetCredentialCache() : base("tsysSccmScanningTargetCredentials") { }
}

public class TsysAirWatchScanningTargetCredentialCache : ScanningTargetCredentialCache
{
    public TsysAirWatchScanningTargetCredentialCache() : base("tsysAirWatchScanningTargetCredentials") { }
}
