/*
 * Priority queue of scanning assets that can report whether an asset's unique key is already
 * queued.
 */
using PrineMex.Domain.Scanning;
using PrineMex.Utilities.BaseClasses;
using PrineMex.Utilities.Collections;

namespace PrineMex.Queue;

public interface IComputerWaitQueue : IPriorityQueue<ScanningAsset>
{
    bool AlreadyInQueue(ScanMethod scanMethod, string assetUnique);

    bool AlreadyInQueueForNonPerformanceCounterScan(string assetUnique);
}
