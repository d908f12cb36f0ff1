using PrineMex.IpScanning;
using PrineMex.BaseClasses;
using PrineMex.BL;
using PrineMex.Domain.Scanning;
using PrineMex.IBL;

/// <summary>
/// Queries UPnP on port 1900 and stores the dumps as debug fields.
/// </summary>
internal static class UpnpScanner
{
    public static void ScanUpnp(IScanningAsset ast, IScanConfig scanConfig, ISsdpDiscovery ssdpDiscovery, ref bool isUpnpDevice)
    {
        var upnp = new UpnpDevice(ast.IpAddress, 1900);

        if (!upnp.GetUPNPOutput(ast, ssdpDiscovery))
            return;

        // Set only after a successful query; on failure the caller's flag stays unchanged.
        isUpnpDevice = true;

        ExtraDebugInfoEx.SetDebugField(ref ast.DebugInfo.CustUPNPOutput, upnp.GetGeneralDump(), scanConfig);
        ExtraDebugInfoEx.SetDebugField(ref ast.DebugInfo.CustUPNPXml, SsdpParser.FormatXml(upnp.GetServicesXmlDoc()), scanConfig);
    }
}
