using System;

namespace PrineMex.Domain.Echo;

/// <summary>
/// The relay (cloud) link through which agents outside the network send their scans; the
/// Request flags are set while its setup is pending.
/// </summary>
public class EchoRelayConfig
{
    public Guid AgentKey { get; set; }
    public Guid? RelayKey { get; set; }
    public bool Enabled { get; set; }
    public bool RequestValidation { get; set; }
    public bool OverrideAvailable { get; set; }
    public bool RequestOverride { get; set; }
    public bool RequestDisable { get; set; }
    public AsServer ScanServer { get; set; }
    public DateTime? LastDataSync { get; set; }
}
