using System;
using System.Collections.Generic;

namespace PrineMex.Domain.PerformanceCounters;

/// <summary>
/// One performance scan of an asset (tblPerformanceCountersScan).
/// </summary>
public class PerformanceCountersScan
{
    public int AssetId { get; set; }
    public DateTime ScanDateTime { get; set; }

    /// <summary>
    /// The counters read, by name ("cpu", "memory", "disk", ...), as percentages.
    /// </summary>
    public Dictionary<string, double> Metrics { get; set; } = new Dictionary<string, double>();
}
