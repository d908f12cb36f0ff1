using System.Collections.Generic;

namespace PrineMex.Domain.WindowsCluster;

/// <summary>
/// A Windows failover cluster, its nodes and its event log entries.
/// </summary>
public class WindowsCluster
{
    public int Id { get; set; }
    public string Name { get; set; }
    public List<string> NodeNames { get; set; } = new List<string>();
}

public class WindowsClusterNode
{
    public int Id { get; set; }
    public int? AssetId { get; set; }
    public int WindowsClusterId { get; set; }
    public string Name { get; set; }
}

public class WindowsClusterLog
{
    public int? HyperVGuestId { get; set; }
    public int EventCode { get; set; }
    public int EventType { get; set; }
    public string SourceName { get; set; }
    public System.DateTime TimeGenerated { get; set; }
    public string MessageContent { get; set; }
    public NtlogMessage NtlogMessage { get; set; }
}

public class WindowsClusterLogScanResult
{
    public List<WindowsClusterLog> Logs { get; set; } = new List<WindowsClusterLog>();
}
