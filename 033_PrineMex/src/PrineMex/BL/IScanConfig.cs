using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using PrineMex.BL.DatabaseCache;
using PrineMex.Domain.Scanning;
using PrineMex.IBL.DatabaseCache;
using PrineMex.Utilities.BaseClasses;
using PrineMex.Utilities.Data;
using PrineMex.Utilities.Encryption;
using PrineMex.Utilities.License;

namespace PrineMex.BL;

/// <summary>
/// The service's configuration as its classes ask for it: this server and its settings, the
/// cached configuration tables, the licence, the encoders and the shared lookup tables.
/// ScanConfiguration holds it. The members whose types come with other parts of the service are
/// in the other IScanConfig.*.cs files.
/// </summary>
public partial interface IScanConfig : IDataTranslator
{
    string ThisServer { get; }
    string SiteId { get; }
    string ServiceVersion { get; }
    string ConnectionString { get; }
    bool IsSqlServer { get; }
    bool IsDomain { get; set; }
    string CurrentUser { get; set; }
    string CurrentDomain { get; set; }
    string CurrentDnsDomain { get; set; }
    int ListenPort { get; }
    bool WWWHeaders { get; }
    bool NoGCCollect { get; }
    bool ShowQueueStatus { get; }
    bool DisableScanQueue { get; }
    int ComputerThreads { get; }
    int IpScanThreads { get; }
    int MaxDeploymentThreads { get; }
    int DeploymentThreads { get; set; }
    long TotalProcessed { get; }

    void IncrementTotalProcessed();

    ILicenseCache LicenseCache { get; set; }

    ILicenseCache BuildLicenseCache();

    /// <summary>
    /// Whether this server has as many assets as its licence allows; false without a licence cache.
    /// </summary>
    bool IsOverAssetLimit(IDbConnection connection);

    IPasswordEncoder CredentialEncryption { get; }

    IMacAddressBlackListFilter MacAddressBlackListFilter { get; }

    /// <summary>
    /// Whether the asset's name, domain, IP address or type is excluded from scanning.
    /// </summary>
    bool AssetIsExcluded(IScanningAsset myAsset);

    TsysWaitTimeCache TsysWaitTime { get; }

    TblAssetGroupsCache TblAssetGroups { get; }
    TsysAdsiScheduleCache TsysAdsiSchedule { get; }
    TsysUserScheduleCache TsysUserSchedule { get; }
    TsysLogScheduleCache TsysLogSchedule { get; }
    TsysAsDomainsCache TsysAsDomainsCache { get; }
    TsysAsOUCache TsysAsOU { get; }
    TsysAsSitesCache TsysAsSites { get; }
    TsysAsWorkgroupsCache TsysAsWorkgroups { get; }
    TsysAssetGroupScanCache TsysAssetGroupScan { get; }
    ITsysASServersCache TsysAsServersCache { get; }
    TsysConfigCache TsysConfig { get; }
    TsysCredentialsCache TsysCredentials { get; }
    TsysDomainControllersCache TsysDomainControllers { get; }
    TsysDomainCredentialsCache TsysDomainCredentials { get; }
    TsysIPRangeCredentialsCache TsysIPRangeCredentials { get; }
    TsysUniqueIPCredentialsCache TsysUniqueIpCredentials { get; }
    TsysUniqueWindowsCredentialsCache TsysUniqueWindowsCredentials { get; }
    ITsysDoNotScanCache TsysDoNotScan { get; }
    ITsysDomainExcludeCache TsysDomainExclude { get; }
    ITsysIPExcludeCache TsysIPExclude { get; }
    ITsysAssetTypeExcludeCache TsysAssetTypeExclude { get; }
    TsysIPScanRangesCache TsysIpScanRanges { get; }
    TsysIPLocationsCache TsysIPLocations { get; }
    TsysEventAlertsCache TsysEventAlerts { get; }
    TsysEventfilterCache TsysEventfilter { get; }
    TsysEventIgnoreCache TsysEventIgnore { get; }
    TsysFilesCache TsysFiles { get; }
    TsysRegistryCache TsysRegistry { get; }
    TsysSerialsCache TsysSerialsCache { get; }
    TsysManufacturerTranslationCache TsysManufacturerTranslation { get; }
    TsysModelTranslationCache TsysModelTranslation { get; }
    TsysSerialTranslationCache TsysSerialTranslation { get; }
    TsysSystemSkuTranslationCache TsysSystemSkuTranslation { get; }
    TsysOidLookupCache TsysOidLookup { get; }
    TsysMacBlacklistCache TsysMacBlacklist { get; }
    TsysMailConfigCache TsysMailConfig { get; }
    HtblEmailAccountsCache HtblEmailAccounts { get; }
    HtblEmailFiltersCache HtblEmailFilters { get; }
    HtblEmailTemplateCache HtblEmailTemplates { get; }
    HtblAgentOptionsCache HtblAgentOptions { get; }
    HtblFooterAttachmentsCache HtblFooterAttachements { get; }
    TsysO365ScanningTargetCredentialCache TsysO365ScanningTargetCredentials { get; }
    TsysO365V2ScanningTargetCredentialCache TsysO365V2ScanningTargetCredentials { get; }
    TsysAwsScanningRegionCredentialCache TsysAwsScanningRegionCredentials { get; }
    TsysAzureScanningTargetCredentialCache TsysAzureScanningTargetCredentials { get; }
    TsysIntuneScanningTargetCredentialCache TsysIntuneScanningTargetCredentials { get; }

    /// <summary>
    /// The registry keys, files and licence keys the agents read, as text, zipped.
    /// </summary>
    MemoryStream GetMemConfigZippedStream();

    /// <summary>
    /// The AD sites that this server scans in a domain; none when it has no site filter.
    /// </summary>
    List<string> GetAllowedSites(string netBiosDomainName);

    // Lookup tables of values already stored (the uni tables), each with the lock its writers take.
    Hashtable SoftwareUniTable { get; }
    Hashtable ShareUniTable { get; }
    Hashtable GroupUniTable { get; }
    Hashtable BootConfigurationUniTable { get; }
    Hashtable AutorunUniTable { get; }
    Hashtable AutorunLocTable { get; }
    Hashtable ServiceUniTable { get; }
    Hashtable NTLogFileTable { get; }
    Hashtable NTLogMessageTable { get; }
    Hashtable NTLogSourceTable { get; }
    Hashtable NTLogUserTable { get; }
    Hashtable QFEinstalledByTable { get; }
    Hashtable QFEtable { get; }
    Hashtable FeatureUniTable { get; }
    object LockSoftwareUniTable { get; }
    object LockShareUniTable { get; }
    object LockGroupUniTable { get; }
    object LockBootConfigurationUniTable { get; }
    object LockAutorunUniTable { get; }
    object LockAutorunLocTable { get; }
    object LockServiceUniTable { get; }
    object LockNTLogFileTable { get; }
    object LockNTLogMessageTable { get; }
    object LockNTLogSourceTable { get; }
    object LockNTLogUserTable { get; }
    object LockQFEinstalledByTable { get; }
    object LockQFEtable { get; }
    object LockFeatureUniTable { get; }

    void SetLastScannedEvent(int assetId, DateTime lastEvent);

    DateTime? GetLastScannedEvent(int assetId, IDbConnection conn, IDB db);

    void SetLastScannedUptime(int assetId, DateTime lastEvent);

    DateTime? GetLastScannedUptime(int assetId, IDbConnection conn, IDB db);
}
