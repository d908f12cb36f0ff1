/*
 * Looks up a device's mDNS/DNS-SD record at its IP on port 5353 and merges the answer into the
 * asset. When resolution fails the asset is left untouched. Identity fields are only filled where
 * still empty.
 */
using System;
using System.Net;

using PrineMex.Logging;

internal static class BonjourAssetScanner
{
    /// <summary>
    /// Get MDNS info
    /// </summary>
    /// <param name="asset"></param>
    public static void ScanBonjour(PrineMex.Domain.Scanning.IScanningAsset asset, PrineMex.BL.IScanConfig scanConfig)
    {
        var mdns = new MdnsClient(System.Net.IPAddress.Parse(asset.IpAddress), 5353);

        if (!mdns.TryResolveHost(2, false, 1))
            return;

        if (mdns.Info.AssetType != PrineMex.Utilities.BaseClasses.AssetTypes.Unknown)
            asset.AssetType = mdns.Info.AssetType;

        asset.AssetName = Nullcheck(asset.AssetName, mdns.Info.AssetName);

        asset.DnsSdServices = mdns.Services;

        asset.Manufacturer = Nullcheck(asset.Manufacturer, mdns.Info.Vendor);
        asset.SerialNumber = Nullcheck(asset.SerialNumber, mdns.Info.Serial);
        asset.Model = Nullcheck(asset.Model, mdns.Info.Model);

        foreach (string mac in mdns.Info.MACs)
        {
            asset.MacAddresses.AddLast(mac);
        }

        // A vendor lookup from the first mDNS MAC runs only when neither the existing asset nor
        // the mDNS answer supplied a manufacturer.
        if (mdns.Info.MACs.Count > 0 && string.IsNullOrEmpty(asset.Manufacturer))
        {
            asset.Manufacturer = MacAddressHelper.GetVendor(mdns.Info.MACs[0].ToUpperInvariant(), scanConfig);
        }

        PrineMex.BaseClasses.ExtraDebugInfoEx.SetDebugField(ref asset.DebugInfo.CustDNSSDOutput, mdns.RawXml, scanConfig);
    }

    /// <summary>
    /// Keeps a non-empty current value. For example, ("", "X") gives "X" and ("A", "X") gives "A".
    /// </summary>
    private static string Nullcheck(string currentValue, string newValue)
    {
        return string.IsNullOrEmpty(currentValue) ? newValue : currentValue;
    }
}
