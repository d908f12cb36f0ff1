using System.Collections.Generic;

namespace PrineMex.Domain.HyperV;

/// <summary>
/// A Hyper-V event log entry of a host.
/// </summary>
public class HyperVLog : NtlogEntry
{
}

public class HyperVLogScanResult
{
    public List<HyperVLog> Logs { get; set; } = new List<HyperVLog>();
}

/// <summary>
/// A Hyper-V guest as stored, linked to its asset.
/// </summary>
public class HyperVGuest
{
    public int Id { get; set; }
    public int AssetId { get; set; }
}
