using PrineMex.Domain.ScanningTargets;

namespace PrineMex.BL;

// The cloud scanning targets' and performance scan targets' caches.
public partial interface IScanConfig
{
    Office365ScanningTargetCache Office365ScanningTargetCache { get; }
    Office365V2ScanningTargetCache Office365V2ScanningTargetCache { get; }
    AwsScanningRegionCache AwsScanningRegions { get; }
    /// <summary>
    /// Azure, Intune and performance targets are reached through the generic interface; the others
    /// through their own cache types.
    /// </summary>
    IScanningTargetCache<AzureScanningTarget> AzureScanningTargetCache { get; }
    IScanningTargetCache<IntuneScanningTarget> IntuneScanningTargetCache { get; }
    IScanningTargetCache<PerformanceCounterTarget> PerformanceCounterTargetsCache { get; }
}
