namespace PrineMex.Domain.Scanning;

// What UPnP and SSDP set through the interface; ScanningAsset holds it.
public partial interface IScanningAsset
{
    IUpnp UpnpInfo { get; set; }
}
