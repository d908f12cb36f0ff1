/*
 * Buffers scan-progress changes per target in memory and writes them to the tsysCurrentScans
 * table. NewScan, UpdateScan and DeleteScan keep one pending ScanRequest per target in a static,
 * case-insensitive table and push the target onto a static priority queue, all under one static
 * lock, so every instance shares the same pending work. ProcessScanQueue drains that queue over
 * one connection, running an insert, update or delete per request and remembering inserted ScanIDs
 * so later updates and deletes can address rows by id. When this server's ClearQueue flag is set,
 * ClearQueue interrupts the scanners, empties the wait queues and re-queues inserts for work still
 * in progress before the drain.
 */
namespace PrineMex.Helper;

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

using Interfaces;

using PrineMex.BL;
using PrineMex.DL.Infrastructure;
using PrineMex.Domain;
using PrineMex.IBL;
using PrineMex.Logging;
using PrineMex.Utilities.Collections;
using PrineMex.Utilities.Data;

using Queue;

public partial class ScanProgress : IScanProgress
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IDB _db;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IScanConfig _scanConfig;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IComputerWaitQueue _computerWaitQueue;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IIpWaitQueue _ipWaitQueue;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IActiveScanning _activeScanning;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IAdsiScheduleScanning _adsiScheduleScanning;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IPerformanceCounterScanning _performanceCounterScanning;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IProcessTableManager _processTableManager;

    /// <summary>
    /// Exposed through IpProcessList; ClearQueue copies it under the IP wait queue's lock and
    /// re-inserts each entry as an IP scan.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly List<string> _ipProcessList = new List<string>();

    /// <summary>
    /// Guards ScanProgressQueue and ScanProgressTable together; both change under it so each queued
    /// key and its table entry stay in step.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly object ScanProgressTableLock = new object();

    /// <summary>
    /// New scans enqueue with priority 1; updates, deletes and re-queued work use 0. A key can sit
    /// in the queue more than once while the table holds one request for it, so the first dequeue
    /// handles the request and later dequeues of that key find nothing and are skipped.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PriorityQueue<string> ScanProgressQueue = new PriorityQueue<string>(1);

    /// <summary>
    /// One pending request per target; later calls change it in place instead of adding a second
    /// one.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly Dictionary<string, ScanRequest> ScanProgressTable = 
        new Dictionary<string, ScanRequest>(StringComparer.InvariantCultureIgnoreCase);

    /// <summary>
    /// ScanIDs returned by this process's inserts, keyed by target; deletes remove them and a new
    /// insert replaces them.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly ConcurrentDictionary<string, long> ScanIds =
        new ConcurrentDictionary<string, long>(StringComparer.InvariantCultureIgnoreCase);

    public ScanProgress(
        IDB db,
        IScanConfig scanConfig,
        IComputerWaitQueue computerWaitQueue,
        IIpWaitQueue ipWaitQueue,
        IActiveScanning activeScanning, 
        IAdsiScheduleScanning adsiScheduleScanning,
        IPerformanceCounterScanning performanceCounterScanning,
        IProcessTableManager processTableManager)
    {
        _db = db ?? throw new ArgumentNullException(nameof(db));
        _scanConfig = scanConfig ?? throw new ArgumentNullException(nameof(scanConfig));
        _computerWaitQueue = computerWaitQueue ?? throw new ArgumentNullException(nameof(computerWaitQueue));
        _ipWaitQueue = ipWaitQueue ?? throw new ArgumentNullException(nameof(ipWaitQueue));
        _activeScanning = activeScanning ?? throw new ArgumentNullException(nameof(activeScanning));
        _adsiScheduleScanning = adsiScheduleScanning ?? throw new ArgumentNullException(nameof(adsiScheduleScanning));
        _performanceCounterScanning = performanceCounterScanning ?? throw new ArgumentNullException(nameof(performanceCounterScanning));
        _processTableManager = processTableManager ?? throw new ArgumentNullException(nameof(processTableManager));
    }

    public List<string> IpProcessList => _ipProcessList;

    /// <summary>
    /// Does nothing when the scan queue is disabled or a request for target is already pending,
    /// whatever its action, e.g. DeleteScan("pc1") followed by NewScan("pc1") before a drain leaves
    /// only the delete.
    /// </summary>
    public void NewScan(string target, bool priority, ScanProgressType scanType, string ipAddress)
    {
        if (_scanConfig.DisableScanQueue)
        {
            return;
        }

        lock (ScanProgressTableLock)
        {
            if (ScanProgressTable.ContainsKey(target))
            {
                return;
            }

            ScanProgressQueue.Enqueue(target, 1);
            ScanProgressTable[target] = new ScanRequest
            {
                Action = ScanAction.Insert,
                Priority = priority,
                ScanType = scanType,
                Target = target,
                IpAddress = ipAddress
            };
        }
    }

    public void UpdateScan(string target, ScanProgressType scanType)
    {
        if (_scanConfig.DisableScanQueue)
        {
            return;
        }

        lock (ScanProgressTableLock)
        {
            // A pending request keeps its action and only takes the new scan type, so an unwritten
            // insert is written with the latest type and a pending delete still deletes.
            if (ScanProgressTable.ContainsKey(target))
            {
                ScanProgressQueue.Enqueue(target, 0);
                ScanProgressTable[target].ScanType = scanType;
            }
            else
            {
                // With nothing pending, an Update request without priority or IP address is
                // queued; it changes only the scan type of an existing row.
                ScanProgressQueue.Enqueue(target, 0);
                ScanProgressTable[target] = new ScanRequest
                {
                    Action = ScanAction.Update,
                    ScanType = scanType,
                    Target = target
                };
            }
        }
    }

    public void DeleteScan(string target)
    {
        if (_scanConfig.DisableScanQueue)
        {
            return;
        }

        Logger.LogSection(
            LogSection.Scanners,
            LogLevel.Trace,
            "About to delete scan for Target='" + target + "'");

        lock (ScanProgressTableLock)
        {
            // Any pending action becomes Delete, e.g. NewScan then DeleteScan before a drain
            // inserts nothing; with no stored ScanID the delete falls back to matching target and
            // this server.
            if (ScanProgressTable.ContainsKey(target))
            {
                ScanProgressQueue.Enqueue(target, 0);
                ScanProgressTable[target].Action = ScanAction.Delete;
            }
            else
            {
                ScanProgressQueue.Enqueue(target, 0);
                ScanProgressTable[target] = new ScanRequest
                {
                    Action = ScanAction.Delete,
                    Target = target
                };
            }
        }

        Logger.LogSection(
            LogSection.Scanners,
            LogLevel.Trace,
            "Deleted scan for Target='" + target + "'");
    }

    /// <summary>
    /// Does one unit of work and returns, sleeping 5 s when disabled or unlicensed and 1 s when
    /// idle. interrupted is true only when the clear flag was set on entry.
    /// </summary>
    public void ProcessScanQueue(out bool interrupted)
    {
        interrupted = false;
        try
        {
            if (_scanConfig.DisableScanQueue)
            {
                Thread.Sleep(5000);
                return;
            }

            if (!_scanConfig.LicenseCache.HasLicense)
            {
                Thread.Sleep(5000);
                return;
            }

            // ClearQueue rebuilds the in-memory queue, and the loop below then writes the
            // re-queued inserts in this same call.
            if (_scanConfig.TsysAsServersCache.ThisServer.ClearQueue)
            {
                interrupted = true;

                ClearQueue();
            }

            if (ScanProgressQueue.Count <= 0)
            {
                Thread.Sleep(1000);
                return;
            }

            using (var conn = _db.NewDbConnection())
            {
                _db.OpenConn(conn);

                while (true)
                {
                    // The lock is taken per item and released for the sleep, so producers can add
                    // requests while a long queue drains.
                    lock (ScanProgressTableLock)
                    {
                        if (ScanProgressQueue.Count <= 0)
                        {
                            // Every table entry is added together with a queued key, so the table
                            // is expected to be empty here as well; the clear drops any leftover.
                            ScanProgressTable.Clear();

                            break;
                        }

                        var key = ScanProgressQueue.Dequeue();

                        // A key with no entry is a duplicate whose request was already handled.
                        if (!ScanProgressTable.ContainsKey(key))
                        {
                            continue;
                        }

                        var item = ScanProgressTable[key];

                        // Removing the entry before the database call means a request whose call
                        // throws is not retried; the exception ends this drain and the remaining
                        // keys wait for the next call.
                        ScanProgressTable.Remove(key);

                        switch (item.Action)
                        {
                            case ScanAction.Delete:
                            {
                                long scanId;
                                // Deleting by stored ScanID hits exactly the inserted row; without
                                // one the delete matches this server's rows for the target.
                                if (ScanIds.TryRemove(item.Target, out scanId))
                                {
                                    _db.ExecuteNonQuery(
                                        conn,
                                        "delete from tsysCurrentScans where ScanID=@ScanId",
                                        _db.NewDBParameter("@ScanId", scanId));
                                }
                                else
                                {
                                    _db.ExecuteNonQuery(
                                        conn,
                                        "delete from tsysCurrentScans where target=@target and scanserver=@scanserver",
                                        _db.NewDBParameter("@target", item.Target),
                                        _db.NewDBParameter("@scanserver", _scanConfig.ThisServer));
                                }

                                break;
                            }

                            case ScanAction.Insert:
                            {
                                var output = _db.ExecuteScalar(
                                    conn,
                                    @"insert into tsysCurrentScans (target,scanserver,priority,scantype,IPAddress) 
            values (@target,@scanserver,@priority,@scantype,@ipaddress);SELECT SCOPE_IDENTITY();",
                                    _db.NewDBParameter("@target", item.Target),
                                    _db.NewDBParameter("@scanserver", _scanConfig.ThisServer),
                                    _db.NewDBParameter("@priority", item.Priority),
                                    _db.NewDBParameter("@scantype", (int)item.ScanType),
                                    _db.NewDBParameter("@ipaddress", item.IpAddress ?? ""));

                                // If SCOPE_IDENTITY does not parse as a long, no ScanID is stored
                                // and later updates and deletes for the target match by target and
                                // server.
                                long scanId = 0;

                                if (long.TryParse(output?.ToString(), out scanId))
                                {
                                    // The newest id replaces any existing id for the target.
                                    ScanIds[item.Target] = scanId;
                                }

                                break;
                            }

                            case ScanAction.Update:
                            {
                                long scanId;
                                // Same id-first, target-and-server fallback as deletes.
                                if (ScanIds.TryGetValue(item.Target, out scanId))
                                {
                                    _db.ExecuteNonQuery(
                                        conn,
                                        "update tsysCurrentScans set scantype=@scantype where ScanID=@ScanId",
                                        _db.NewDBParameter("@scantype", (int)item.ScanType),
                                        _db.NewDBParameter("@ScanId", scanId));
                                }
                                else
                                {
                                    _db.ExecuteNonQuery(
                                        conn,
                                        "update tsysCurrentScans set scantype=@scantype where target=@target and scanserver=@scanserver",
                                        _db.NewDBParameter("@target", item.Target),
                                        _db.NewDBParameter("@scanserver", _scanConfig.ThisServer),
                                        _db.NewDBParameter("@scantype", (int)item.ScanType));
                                }

                                break;
                            }
                        }
                    }

                    // Throttles writes to about 100 items per second at most, e.g. 500 pending
                    // items take at least 5 s.
                    Thread.Sleep(10);

                    // A clear request raised during the drain stops it; the remaining keys stay
                    // queued and the next call runs ClearQueue first.
                    if (_scanConfig.TsysAsServersCache.ThisServer.ClearQueue)
                    {
                        break;
                    }
                }
            }
        }
        catch(Exception ex)
        {
            Logger.Info(ex, "Error during process scan queue");
        }
    }

    /// <summary>
    /// Order matters: rescans and scanners are interrupted before the queues are emptied, the
    /// in-memory progress is rebuilt before the repository calls run, and the finally block resumes
    /// everything even if a step throws, so scanners are not left paused.
    /// </summary>
    private void ClearQueue()
    {
        try
        {
            RescanQueue.ClearScanQueue();
            IpMasterScanner.ClearQueue(_scanConfig, _db);

            _activeScanning.Interrupt();
            _adsiScheduleScanning.Interrupt();
            _performanceCounterScanning.Interrupt();

            // Clear the queues
            lock (_computerWaitQueue.LockObject)
            {
                _computerWaitQueue.Clear();
            }

            string[] ipProcesses;
            lock (_ipWaitQueue.LockObject)
            {
                _ipWaitQueue.Clear();
                // Snapshot the IP list under the same lock as the IP wait queue so it can be read
                // after that lock is released.
                ipProcesses = IpProcessList.ToArray();
            }

            lock (ScanProgressTableLock)
            {
                _ = ScanProgressQueue.Clear();
                ScanProgressTable.Clear();

                // Add items as scanning again
                foreach (var process in _processTableManager.ProcessTable)
                {
                    _ = ScanProgressQueue.Enqueue(process.Key, 0);
                    ScanProgressTable[process.Key] = new ScanRequest
                    {
                        Target = process.Key,
                        ScanType = ScanProgressType.Scanning,
                        Action = ScanAction.Insert,
                        Priority = true,
                        IpAddress = process.Value,
                    };
                }

                // IP scan targets are their own IP address.
                foreach (var process in ipProcesses)
                {
                    _ = ScanProgressQueue.Enqueue(process, 0);
                    ScanProgressTable[process] = new ScanRequest
                    {
                        Target = process,
                        ScanType = ScanProgressType.IpScanning,
                        Action = ScanAction.Insert,
                        Priority = true,
                        IpAddress = process,
                    };
                }
            }

            // The re-queued inserts reach the database only in the drain that follows this method,
            // after these repository calls.
            using (var conn = _db.NewDbConnection())
            {
                DB.Instance.OpenConn(conn);

                _scanConfig.SqlRepository.ClearQueueForServer(DB.Instance, conn, ServiceStart.ScanConfig.ThisServer);

                _scanConfig.SqlRepository.UpdateAsServersUpdateDate(DB.Instance, conn);
            }
        }
        catch (Exception ex)
        {
            Logger.LogSection(
                LogSection.Scanners,
                LogLevel.Error,
                ex,
                "Error clearing scan queue");
        }
        finally
        {
            RescanQueue.ResumeRescans();
            IpMasterScanner.Continue();

            _activeScanning.Continue();
            _adsiScheduleScanning.Continue();
            _performanceCounterScanning.Continue();
        }
    }

    /// <summary>
    /// Mutable pending change for one target; UpdateScan and DeleteScan edit its fields in place.
    /// </summary>
    private sealed class ScanRequest
    {
        public ScanAction Action;

        public bool Priority;

        public ScanProgressType ScanType;

        public string Target;

        public string IpAddress;
    }
}
