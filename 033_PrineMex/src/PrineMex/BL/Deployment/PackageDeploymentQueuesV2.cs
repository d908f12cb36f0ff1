using System.Collections.Concurrent;
using System.Collections.Generic;
using PrineMex.Domain.Deployment;
using PrineMex.Utilities.Collections;

namespace PrineMex.BL.Deployment;

/// <summary>
/// The lists of the second deployment logic (DeploymentsV2), each with the lock its users take:
/// the schedules by kind, the packages checked and waiting to run, those waiting for their result
/// (by due time in ticks of the database clock), and the assets scanned since the last pass.
/// </summary>
public class PackageDeploymentQueuesV2
{
    public List<DeploymentPackage> DeploymentScheduleList { get; } = new List<DeploymentPackage>();
    public object DeploymentScheduleListLock { get; } = new object();
    public List<DeploymentPackage> DeploymentAfterScanList { get; } = new List<DeploymentPackage>();
    public object DeploymentAfterScanListLock { get; } = new object();
    public List<DeploymentPackage> DeploymentRunNowList { get; } = new List<DeploymentPackage>();
    public object DeploymentRunNowListLock { get; } = new object();
    public List<DeploymentPackage> PackageScheduleList { get; } = new List<DeploymentPackage>();
    public object PackageScheduleListLock { get; } = new object();
    public List<DeploymentPackage> PackageProcessList { get; } = new List<DeploymentPackage>();
    public object PackageProcessListLock { get; } = new object();
    public IHeap<long, DeploymentPackage> DeploymentProcessPriorityQueue { get; } = new FibonacciHeap<long, DeploymentPackage>();
    public object DeploymentProcessPriorityQueueLock { get; } = new object();
    public ConcurrentQueue<string> AfterScanDeployQueue { get; } = new ConcurrentQueue<string>();
}
