namespace PrineMex.BL.DatabaseCache;

/// <summary>
/// The columns of tsysUpdate: each holds the time its configuration last changed, and the cache
/// that holds it reloads when that time moves.
/// </summary>
public enum ConfigUpdateItem
{
    Config, IPScanRanges, RemoteConfiguration, CloudConfiguration, CloudEncryption, Credentials, WaitTime, Files, Registry,
    Serials, EventIgnore, EventAlerts, MacBlacklist, ManufacturerTranslation, ModelTranslation, SerialTranslation,
    SystemSkuTranslation, AsServers, AssetGroups, AssetGroupScan, AsOU, AdsiSchedule, UserSchedule, DomainExclude,
    IPExclude, AssetTypeExclude, AsWorkgroups, LogSchedule, OidLookup, DoNotScan, DomainControllers, AsDomains, AsSites,
    MailConfig, EmailAccounts, EmailFilters, EmailTemplates, AgentOptions, License, IPLocations, FooterAttachments,
    Office365ScanningTargets, Office365V2ScanningTargets, AwsScanningRegions, AzureScanningTargets, IntuneScanningTargets,
    IntuneV2ScanningTargets, ChromeOsScanningTargets, PerformanceCounterTargets, SccmScanningTargets,
    AirWatchScanningTargets, AzureAdScanningTargets, LdapConfiguration, InitialNetworkInterfaces, Deployment
}
