using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PrineMex.IBL;
using PrineMex.Logging;
using PrineMex.Threading;
using PrineMex.Utilities.BaseClasses;

namespace PrineMex.Utilities.Jobs;

/// <summary>
/// Writes the service's threads to the log: the process's own, and the IP and computer scans.
/// </summary>
public static class ThreadLogger
{
    /// <summary>
    /// Writes one line per thread: the process's threads first, then the IP scans, then the
    /// computer scans, in the order GetThreads gathers them.
    /// </summary>
    public static void LogThreads(IThreadListManager threadListManager)
    {
        foreach (var thread in GetThreads(threadListManager))
        {
            Logger.LogSection(LogSection.Threading, LogLevel.Info, $"{thread.Type} {thread.Id} '{thread.Name}': alive {thread.IsAlive}, {thread.Status}, started {thread.StartTime}");
        }
    }

    /// <summary>
    /// Logs how many threads of each type there are, every ten seconds until the process ends.
    /// </summary>
    public static void StartAndLoopLogNumberOfThreadsSeparatedByTypeTask(IThreadListManager threadListManager) =>
        Task.Factory.StartNew(() =>
        {
            // The loop never ends. LongRunning gives it a thread of its own, so it does not hold a
            // pool thread while it sleeps.
            while (true)
            {
                var counts = GetThreads(threadListManager).GroupBy(t => t.Type).Select(g => $"{g.Key}: {g.Count()}");
                Logger.LogSection(LogSection.Threading, LogLevel.Info, "Threads: " + string.Join(", ", counts));
                Thread.Sleep(TimeSpan.FromSeconds(10));
            }
        }, TaskCreationOptions.LongRunning);

    private static List<ThreadLogInfo> GetThreads(IThreadListManager threadListManager)
    {
        // The process's threads are read before either lock is taken, so each lock is held only
        // while its scan list is copied.
        var threads = Process.GetCurrentProcess().Threads.Cast<ProcessThread>().Select(ProcessThreadInfo).ToList();
        // The two lists are read one after the other, each under its own lock, so both locks are
        // never held at once.
        lock (threadListManager.LockIpThreadList)
        {
            threads.AddRange(threadListManager.IpThreadList.Select(t => ScanThreadInfo(ThreadLogInfoType.IpThread, t)));
        }

        lock (threadListManager.LockMyThreadList)
        {
            threads.AddRange(threadListManager.MyThreadList.Select(t => ScanThreadInfo(ThreadLogInfoType.ComputerThread, t)));
        }

        return threads;
    }

    private static ThreadLogInfo ScanThreadInfo(ThreadLogInfoType type, ScanThread thread) => new ThreadLogInfo
    {
        Type = type.ToString(),
        Id = thread.TheThread.ManagedThreadId,
        Name = thread.TheThread.Name,
        IsAlive = thread.TheThread.IsAlive,
        Status = thread.TheThread.ThreadState.ToString(),
        StartTime = thread.StartTime,
    };

    private static ThreadLogInfo ProcessThreadInfo(ProcessThread thread)
    {
        // These defaults stand when reading a detail throws. IsAlive is true and Status is
        // "unknown", while Id and StartTime keep their defaults. A value read before the throw is
        // kept.
        var info = new ThreadLogInfo { Type = ThreadLogInfoType.Processthread.ToString(), IsAlive = true, Status = "unknown" };
        try
        {
            info.Id = thread.Id;
            info.Status = thread.ThreadState.ToString();
            info.StartTime = thread.StartTime;
        }
        catch (Exception)
        {
            // Mono on Linux reads no details of the process's threads.
        }

        return info;
    }
}
