using System.Collections.Concurrent;
using System.Collections.Generic;
using PrineMex.BL.Deployment;
using PrineMex.Domain.Deployment;
using PrineMex.Utilities.Collections;

namespace PrineMex.BL;

// The members whose types come with the deployment (issue 15): out of the build until it is in it.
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
}
