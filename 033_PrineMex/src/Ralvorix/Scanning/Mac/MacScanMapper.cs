using System.Linq;
using PrineMex.Domain.Mac;
using PrineMex.Domain.Scanning;

namespace Ralvorix.Scanning.Mac;

/// <summary>
/// A Mac agent's scan onto the asset: kept whole for MacRepository's save, and its name, model, serial, system and
/// addresses.
/// </summary>
public class MacScanMapper
{
    public IScanningAsset MapMacScanResultToAsset(MacScanResult result, ScanningAsset asset)
    {
        asset.MacScanResult = result;
        // Manufacturer is always Apple, whatever the asset held.
        asset.Manufacturer = "Apple";
        // The computer name wins over the machine name. A null result keeps every field but
        // Manufacturer and sets MacScanResult to null.
        asset.AssetName = result?.MacOSInfo?.ComputerName ?? result?.MacHwOverview?.MachineName ?? asset.AssetName;
        asset.Model = result?.MacHwOverview?.MachineModel ?? asset.Model;
        asset.SerialNumber = result?.MacHwOverview?.SerialNumber ?? asset.SerialNumber;
        asset.OSVersion = result?.MacOSInfo?.SystemVersion ?? asset.OSVersion;
        foreach (var network in result?.MacNetworks ?? Enumerable.Empty<MacNetwork>())
        {
            // MACs are appended per network. Only the first IPv4 address of a network is
            // considered, and only while the asset has none.
            if (!string.IsNullOrWhiteSpace(network.Ethernet?.MacAddress)) asset.MacAddresses.AddLast(network.Ethernet.MacAddress);
            var ip = network.IPv4?.Addresses?.FirstOrDefault();
            if (string.IsNullOrWhiteSpace(asset.IpAddress) && !string.IsNullOrWhiteSpace(ip)) asset.IpAddress = ip;
        }

        return asset;
    }
}
