using PrineMex.Domain.Scanning;
using PrineMex.Logging;
using PrineMex.Utilities.BaseClasses;

// What the IP scanner asks of MacAddressHelper with the service's configuration (ServiceStart.ScanConfig):
// out of the build until ServiceStart is in it.
internal static partial class MacAddressHelper
{
    /// <summary>
    /// The asset type that the configuration's OID list (tsysOidLookup) gives the device's SNMP
    /// system object, for an asset that has none yet.
    /// </summary>
    public static void ExecuteSnmpScript(string objectId, IScanningAsset asset)
    {
        var lookup = ServiceStart.ScanConfig.TsysOidLookup.GetData(objectId?.Trim() ?? string.Empty);
        if (lookup == null || asset.AssetType != AssetTypes.NoType) return;
        asset.AssetType = lookup.ItemType;
        Logger.LogSection(LogSection.IPScan, LogLevel.Normal, asset, $"Type {lookup.ItemType} from the OID list for {objectId}");
    }
}
