using System;

namespace PrineMex.Domain.PerformanceCounters;

/// <summary>
/// One performance scan of an asset (tblPerformanceCountersScan).
/// </summary>
public class PerformanceCountersScan
{
    public int AssetId { get; set; }
    public DateTime ScanDateTime { get; set; }
}
