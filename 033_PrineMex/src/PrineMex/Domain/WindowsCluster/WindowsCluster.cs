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

public class WindowsClusterLog : NtlogEntry
{
}

public class WindowsClusterLogScanResult
{
    public List<WindowsClusterLog> Logs { get; set; } = new List<WindowsClusterLog>();
}
