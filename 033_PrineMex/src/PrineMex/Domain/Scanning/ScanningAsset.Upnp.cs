namespace PrineMex.Domain.Scanning;

// What UPnP and SSDP (issue 15) set through the interface; ScanningAsset holds it.
public partial interface IScanningAsset
{
    IUpnp UpnpInfo { get; set; }
}
