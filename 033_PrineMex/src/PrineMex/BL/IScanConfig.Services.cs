using System.Collections.Concurrent;
using System.Collections.Generic;
using PrineMex.BL.Deployment;
using PrineMex.Domain.Deployment;
using PrineMex.Domain.Scanning;
using PrineMex.Domain.ScanningTargets;
using PrineMex.Utilities.Collections;

namespace PrineMex.BL;

// The members whose types come with the deployment (issue 15) and the cloud scanning targets
// (issue 16): out of the build until those are in it.
public partial interface IScanConfig
{
    PackageDeploymentQueuesV2 PackageDeploymentQueuesV2 { get; }
    List<DeploymentPackage> PackageScheduleList { get; }
    List<DeploymentPackage> PackageProcessList { get; }
    List<DeploymentPackage> DeploymentScheduleList { get; }
    List<DeploymentPackage> DeploymentAfterScanList { get; }
    List<DeploymentPackage> DeploymentRunNowList { get; }
    IHeap<long, DeploymentPackage> DeploymentProcessPriorityQueue { get; }
    ConcurrentQueue<string> AfterScanDeployQueue { get; }

    Office365ScanningTargetCache Office365ScanningTargetCache { get; }
    Office365V2ScanningTargetCache Office365V2ScanningTargetCache { get; }
    AwsScanningRegionCache AwsScanningRegions { get; }
    IScanningTargetCache<AzureScanningTarget> AzureScanningTargetCache { get; }
    IScanningTargetCache<IntuneScanningTarget> IntuneScanningTargetCache { get; }
    IScanningTargetCache<PerformanceCounterTarget> PerformanceCounterTargetsCache { get; }
}
