namespace PrineMex.Domain.PerformanceCounters;

/// <summary>
/// The performance counters a performance scan reads.
/// </summary>
public enum PerformanceMetrics
{
    All
}
