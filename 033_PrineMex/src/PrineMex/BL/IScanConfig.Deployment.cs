using System.Collections.Concurrent;
using System.Collections.Generic;
using PrineMex.BL.Deployment;
using PrineMex.Domain.Deployment;
using PrineMex.Utilities.Collections;

namespace PrineMex.BL;

// The deployment's lists: the first logic's here, the second's in PackageDeploymentQueuesV2.
public partial interface IScanConfig
{
    /// <summary>
    /// The second logic keeps its queues together in this one object; the lists below belong to the
    /// first.
    /// </summary>
    PackageDeploymentQueuesV2 PackageDeploymentQueuesV2 { get; }
    List<DeploymentPackage> PackageScheduleList { get; }
    List<DeploymentPackage> PackageProcessList { get; }
    List<DeploymentPackage> DeploymentScheduleList { get; }
    List<DeploymentPackage> DeploymentAfterScanList { get; }
    List<DeploymentPackage> DeploymentRunNowList { get; }
    IHeap<long, DeploymentPackage> DeploymentProcessPriorityQueue { get; }
    ConcurrentQueue<string> AfterScanDeployQueue { get; }
}
