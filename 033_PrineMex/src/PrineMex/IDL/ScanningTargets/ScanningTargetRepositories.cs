using PrineMex.Domain.AzureAd;
using PrineMex.Domain.ScanningTargets;
using PrineMex.IDL.Base;

namespace PrineMex.IDL.ScanningTargets
{
    /// <summary>
    /// These add no members to IRepository. Each scanning target type gets its own interface, so
    /// each can be resolved apart.
    /// </summary>
    public interface IAzureScanningTargetRepository : IRepository<AzureScanningTarget>;
    public interface IIntuneScanningTargetRepository : IRepository<IntuneScanningTarget>;
    public interface IIntuneV2ScanningTargetRepository : IRepository<IntuneV2ScanningTarget>;
    public interface IChromeOsScanningTargetRepository : IRepository<ChromeOsScanningTarget>;
    public interface ISccmScanningTargetRepository : IRepository<SccmScanningTarget>;
    public interface IOffice365ScanningTargetRepository : IRepository<Office365ScanningTarget>;
    public interface IOffice365V2ScanningTargetRepository : IRepository<Office365V2ScanningTarget>;
    public interface IAirWatchScanningTargetRepository : IRepository<AirWatchScanningTarget>;
    public interface IAwsScanningRegionRepository : IRepository<AwsScanningRegion>;
    public interface ILdapConfigurationRepository : IRepository<LdapConfiguration>;
}

namespace PrineMex.IDL.AzureAd
{
    /// <summary>
    /// Adds no members to IRepository.
    /// </summary>
    public interface IAzureAdScanningTargetRepository : IRepository<AzureAdScanningTarget>;
}

namespace PrineMex.IDL.PerformanceCounters
{
    /// <summary>
    /// Adds no members to IRepository.
    /// </summary>
    public interface IPerformanceCounterTargetRepository : IRepository<PerformanceCounterTarget>;
}
