using System;

namespace PrineMex.Domain;

/// <summary>
/// The installation's settings row (tsysConfig) as the upgrade actions change it.
/// </summary>
public interface ISystemConfig
{
    string LatestLsAgentClientVersion { get; set; }
    string LatestLspushVersion { get; set; }
    int Schemaversion { get; set; }
    DateTime? LastUpdateCheck { get; set; }
    bool IsExtendedDisplayScanningEnabled { get; set; }
}

public class SystemConfig : ISystemConfig
{
    public int Config { get; set; }
    public string AssetState { get; set; }
    public PrineMex.Domain.Enums.InstallStatus InstallStatus { get; set; }
    public string WebsiteAccess { get; set; }
    public string LatestLsAgentClientVersion { get; set; }
    public string LatestLspushVersion { get; set; }
    public int Schemaversion { get; set; }
    public DateTime? LastUpdateCheck { get; set; }
    public bool IsExtendedDisplayScanningEnabled { get; set; }
    public NegotiatedTerms? NegotiatedTerms { get; set; }
}

/// <summary>
/// Whether the negotiated-terms licence rules apply; unset until first checked.
/// </summary>
public enum NegotiatedTerms
{
    Disabled, Enabled
}

/// <summary>
/// The cached data sets whose refresh time tsysUpdate keeps.
/// </summary>
public enum SystemUpdate
{
    SystemConfig, GetAssets, Licensing
}

/// <summary>
/// What to do with a target's row in the scan progress table.
/// </summary>
public enum ScanAction
{
    Insert, Update, Delete
}
