using System;
using System.Threading;

namespace PrineMex.Utilities.BaseClasses;

/// <summary>
/// A running scan: its thread, the IP address or asset it scans, and when it started (UTC).
/// </summary>
public class ScanThread
{
    public ScanThread(Thread thread, string uniqueScanId)
    {
        TheThread = thread;
        UniqueScanId = uniqueScanId;
    }

    public Thread TheThread { get; }

    public string UniqueScanId { get; }

    public DateTime StartTime { get; } = DateTime.UtcNow;
}
