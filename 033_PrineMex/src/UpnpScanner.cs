/*
 * Probes an asset for UPnP on port 1900; when the device answers, it sets the ref flag and stores
 * the general dump and formatted services XML as debug fields.
 */
using PrineMex.IpScanning;
using PrineMex.BaseClasses;
using PrineMex.BL;
using PrineMex.Domain.Scanning;
using PrineMex.IBL;

internal static class UpnpScanner
{
    public static void ScanUpnp(IScanningAsset asset, IScanConfig scanConfig, ISsdpDiscovery ssdpDiscovery, ref bool isUpnpDevice)
    {
        var upnp = new UpnpDevice(asset.IpAddress, 1900);

        if (!upnp.GetUPNPOutput(asset, ssdpDiscovery))
            return;

        isUpnpDevice = true;

        ExtraDebugInfoEx.SetDebugField(ref asset.DebugInfo.CustUPNPOutput, upnp.GetGeneralDump(), scanConfig);
        ExtraDebugInfoEx.SetDebugField(ref asset.DebugInfo.CustUPNPXml, SsdpParser.FormatXml(upnp.GetServicesXmlDoc()), scanConfig);
    }
}
