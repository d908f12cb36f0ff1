/*
 * Forwards NewScan, UpdateScan, DeleteScan and IpProcessList to the injected IScanProgress and
 * adds assets to the computer wait queue. AddComputerToQueue holds the wait queue's lock for its
 * whole run, and for non-UPnP assets also the process table lock, so its duplicate checks and the
 * enqueue act as one step against other holders of those locks.
 */
namespace PrineMex.Helper;

using System;
using System.Collections.Generic;
using System.Diagnostics;

using PrineMex.Domain;
using PrineMex.Domain.Scanning;
using PrineMex.IBL;
using PrineMex.Utilities.BaseClasses;

using Queue;

public class ScanProgressManager : IScanProgressManager
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IScanProgress _scanProgress;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IComputerWaitQueue _computerWaitQueue;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IProcessTableManager _processTableManager;

    public ScanProgressManager(
        IScanProgress scanProgress, 
        IComputerWaitQueue computerWaitQueue,
        IProcessTableManager processTableManager)
    {
        _scanProgress = scanProgress ?? throw new ArgumentNullException(nameof(scanProgress));
        _computerWaitQueue = computerWaitQueue ?? throw new ArgumentNullException(nameof(computerWaitQueue));
        _processTableManager = processTableManager ?? throw new ArgumentNullException(nameof(processTableManager));
    }

    public List<string> IpProcessList => _scanProgress.IpProcessList;

    public void NewScan(string target, bool priority, ScanProgressType scanType, string ipAddress)
    {
        _scanProgress.NewScan(target, priority, scanType, ipAddress);
    }

    public void UpdateScan(string target, ScanProgressType scanType)
    {
        _scanProgress.UpdateScan(target, scanType);
    }

    public void DeleteScan(string target)
    {
        _scanProgress.DeleteScan(target);
    }

    /// <summary>
    /// Priority true enqueues with 0 and false with 1. UPnP and other scan methods are deduplicated
    /// separately, e.g. an asset queued for UPnP can also be queued for another method, and the
    /// reverse.
    /// </summary>
    public void AddComputerToQueue(ScanningAsset myScanningAsset, bool priority)
    {
        var newTargetAsset = myScanningAsset;

        var target = false;

        lock (_computerWaitQueue.LockObject)
        {
            switch (newTargetAsset.ScanMethod)
            {
                case ScanMethod.UPnP:
                    // UPnP assets skip the process table check and get no progress record.
                    if (!_computerWaitQueue.AlreadyInQueue(n =>
                            n.ScanMethod == ScanMethod.UPnP &&
                            newTargetAsset.AssetUnique.Equals(n.AssetUnique, StringComparison.InvariantCultureIgnoreCase)))
                    {
                        _computerWaitQueue.Enqueue(newTargetAsset, priority ? 0 : 1);
                    }

                    break;
                default:
                    if (_computerWaitQueue.AlreadyInQueue(n =>
                            n.ScanMethod != ScanMethod.UPnP &&
                            newTargetAsset.AssetUnique.Equals(n.AssetUnique, StringComparison.InvariantCultureIgnoreCase)))
                    {
                        break;
                    }

                    //only check proccess table when not an UPnP scan
                    lock (_processTableManager.LockProcessTable)
                    {
                        // The process table is looked up by the lowercased AssetUnique, so an
                        // asset already being processed is not queued again.
                        if (!_processTableManager.ProcessTable.ContainsKey(newTargetAsset.AssetUnique.ToLower()))
                        {
                            target = true;
                        }
                    }

                    if (target)
                    {
                        // The Queued record is requested before the enqueue; NewScan does nothing
                        // if a request is already pending or the scan queue is disabled, but the
                        // asset is still enqueued.
                        _scanProgress.NewScan(newTargetAsset.AssetUnique, priority,
                            ScanProgressType.Queued, newTargetAsset.IpAddress);

                        _computerWaitQueue.Enqueue(newTargetAsset, priority ? 0 : 1);
                    }

                    break;
            }
        }
    }
}
