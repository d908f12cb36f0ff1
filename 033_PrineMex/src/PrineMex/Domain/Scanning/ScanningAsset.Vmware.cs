using PrineMex.Domain.vCenter;

namespace PrineMex.Domain.Scanning;

/// <summary>
/// What the VMware scan of an ESXi host or a vCenter found; null when it found nothing.
/// </summary>
public partial interface IScanningAsset
{
    Esxi Esxi { get; set; }
    VCenter VCenter { get; set; }
}

public partial class ScanningAsset
{
    public Esxi Esxi { get; set; }
    public VCenter VCenter { get; set; }
}
