using PrineMex.Domain.Scanning;
using PrineMex.Domain.ScanningTargets;

namespace PrineMex.BL;

// The members whose types come with the cloud scanning targets (issue 16): out of the build until
// those are in it.
public partial interface IScanConfig
{
    Office365ScanningTargetCache Office365ScanningTargetCache { get; }
    Office365V2ScanningTargetCache Office365V2ScanningTargetCache { get; }
    AwsScanningRegionCache AwsScanningRegions { get; }
    IScanningTargetCache<AzureScanningTarget> AzureScanningTargetCache { get; }
    IScanningTargetCache<IntuneScanningTarget> IntuneScanningTargetCache { get; }
    IScanningTargetCache<PerformanceCounterTarget> PerformanceCounterTargetsCache { get; }
}
