using PrineMex.Domain.Enums;
using PrineMex.Domain.Scanning;

namespace PrineMex.BL.DatabaseCache;

// The parts of the caches that hold the domain model's types (issue 12): out of the build until
// ScannedItemInterval, InstallStatus and InstallationMode are in it.

/// <summary>
/// How often each section of a scan is scanned (tsysWaitTime), by its Id.
/// </summary>
public class TsysWaitTimeCache : KeyedCache<int, ScannedItemInterval>
{
    public TsysWaitTimeCache() : base("SELECT * FROM tsysWaitTime", r => r.Id) { }
}

public partial class TsysConfigCachedRow
{
    public InstallStatus InstallStatus { get; set; }

    public InstallationMode InstallationMode { get; set; }
}
