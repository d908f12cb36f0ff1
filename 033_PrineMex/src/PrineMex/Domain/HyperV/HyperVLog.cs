using System.Collections.Generic;

namespace PrineMex.Domain.HyperV;

/// <summary>
/// A Hyper-V event log entry of a host; its text is stored once as an <see cref="NtlogMessage"/>.
/// </summary>
public class HyperVLog
{
    public int? HyperVGuestId { get; set; }
    public int EventCode { get; set; }
    public int EventType { get; set; }
    public string SourceName { get; set; }
    public System.DateTime TimeGenerated { get; set; }
    public string MessageContent { get; set; }
    public NtlogMessage NtlogMessage { get; set; }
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
