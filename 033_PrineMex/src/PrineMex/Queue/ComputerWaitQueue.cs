using System;
using PrineMex.Domain.Scanning;
using PrineMex.Utilities.BaseClasses;
using PrineMex.Utilities.Collections;

namespace PrineMex.Queue;

/// <summary>
/// The assets waiting for their computer scan, prioritised ones (0) first; assets match on
/// AssetUnique without regard to case.
/// </summary>
public class ComputerWaitQueue : PriorityQueue<ScanningAsset>, IComputerWaitQueue
{
    public ComputerWaitQueue()
        : base((int)ComputerQueue.NormalQueue)
    {
    }

    public bool AlreadyInQueue(ScanMethod scanMethod, string assetUnique) =>
        AlreadyInQueue(a => a.ScanMethod == scanMethod && Same(a, assetUnique));

    public bool AlreadyInQueueForNonPerformanceCounterScan(string assetUnique) =>
        AlreadyInQueue(a => a.ScanMethod != ScanMethod.PerformanceCounters && Same(a, assetUnique));

    private static bool Same(ScanningAsset asset, string assetUnique) => string.Equals(asset.AssetUnique, assetUnique, StringComparison.InvariantCultureIgnoreCase);
}
