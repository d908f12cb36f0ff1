using System.Collections.Generic;

namespace PrineMex.Domain.WindowsCluster;

/// <summary>
/// A Windows failover cluster, its nodes and its event log entries.
/// </summary>
public class WindowsCluster
{
    public int Id { get; set; }
}

public class WindowsClusterNode
{
    public int AssetId { get; set; }
}

public class WindowsClusterLog
{
    public string MessageContent { get; set; }
    public NtlogMessage NtlogMessage { get; set; }
}

public class WindowsClusterLogScanResult
{
    public List<WindowsClusterLog> Logs { get; set; } = new List<WindowsClusterLog>();
}
