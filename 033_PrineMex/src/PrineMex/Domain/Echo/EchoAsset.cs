using System;

namespace PrineMex.Domain.Echo;

/// <summary>
/// An agent (LsAgent) installation as the server knows it, linked to the asset its scans fill.
/// </summary>
public class EchoAsset
{
    public Guid Id { get; set; }
    public string ComputerUnique { get; set; }
    public int? AssetID { get; set; }
    public int? AssetType { get; set; }
    public string Version { get; set; }
    public EchoAssetStatus Status { get; set; }
    public Guid EchoGroupID { get; set; }
    public DateTime Created { get; set; }
    public DateTime LastChanged { get; set; }
}

public enum EchoAssetStatus
{
    Valid, Active, Disabled
}

public enum EchoAssetGroupStatus
{
    Enabled, Disabled
}
