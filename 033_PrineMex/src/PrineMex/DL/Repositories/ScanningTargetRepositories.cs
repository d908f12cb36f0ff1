using PrineMex.DL.Repositories.Base;
using PrineMex.Domain.AzureAd;
using PrineMex.Domain.ScanningTargets;
using PrineMex.IDL.AzureAd;
using PrineMex.IDL.PerformanceCounters;
using PrineMex.IDL.ScanningTargets;

namespace PrineMex.DL.Repositories;

/// <summary>
/// The scanning targets' tables (tsys...ScanningTargets), one row a target.
/// </summary>
public abstract class ScanningTargetRepository<T>(string table, string key = "ScanningTargetID") : RepositoryBase<T>
    where T : class
{
    /// <summary>
    /// Each subclass passes its table name, so one generic class serves every scanning target
    /// table.
    /// </summary>
    protected override string Table => table;

    /// <summary>
    /// The key column defaults to ScanningTargetID. The AWS regions, the performance counter
    /// targets and the LDAP configuration pass their own.
    /// </summary>
    protected override string Key => key;
}

/// <summary>
/// Each repository is only its table name. Callers ask RepositoryBuilder for the interface, and it
/// finds the class.
/// </summary>
public class AzureScanningTargetRepository() : ScanningTargetRepository<AzureScanningTarget>("tsysAzureScanningTargets"), IAzureScanningTargetRepository;
public class AzureAdScanningTargetRepository() : ScanningTargetRepository<AzureAdScanningTarget>("tsysAzureAdScanningTargets"), IAzureAdScanningTargetRepository;
public class IntuneScanningTargetRepository() : ScanningTargetRepository<IntuneScanningTarget>("tsysIntuneScanningTargets"), IIntuneScanningTargetRepository;
public class IntuneV2ScanningTargetRepository() : ScanningTargetRepository<IntuneV2ScanningTarget>("tsysIntuneV2ScanningTargets"), IIntuneV2ScanningTargetRepository;
public class ChromeOsScanningTargetRepository() : ScanningTargetRepository<ChromeOsScanningTarget>("tsysChromeOsScanningTargets"), IChromeOsScanningTargetRepository;
public class SccmScanningTargetRepository() : ScanningTargetRepository<SccmScanningTarget>("tsysSccmScanningTargets"), ISccmScanningTargetRepository;
public class Office365ScanningTargetRepository() : ScanningTargetRepository<Office365ScanningTarget>("tsysO365ScanningTargets"), IOffice365ScanningTargetRepository;
public class Office365V2ScanningTargetRepository() : ScanningTargetRepository<Office365V2ScanningTarget>("tsysO365V2ScanningTargets"), IOffice365V2ScanningTargetRepository;
public class AirWatchScanningTargetRepository() : ScanningTargetRepository<AirWatchScanningTarget>("tsysAirWatchScanningTargets"), IAirWatchScanningTargetRepository;
/// <summary>
/// This table's key column is ScanningRegionID, not the default.
/// </summary>
public class AwsScanningRegionRepository() : ScanningTargetRepository<AwsScanningRegion>("tsysAwsScanningRegions", "ScanningRegionID"), IAwsScanningRegionRepository;
/// <summary>
/// The key is passed as each table spells it: "ID" here, "Id" for the LDAP configuration.
/// </summary>
public class PerformanceCounterTargetRepository() : ScanningTargetRepository<PerformanceCounterTarget>("tsysPerformanceCounterTargets", "ID"), IPerformanceCounterTargetRepository;
public class LdapConfigurationRepository() : ScanningTargetRepository<LdapConfiguration>("tsysLdapConfiguration", "Id"), ILdapConfigurationRepository;
