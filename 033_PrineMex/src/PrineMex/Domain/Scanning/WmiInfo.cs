using System;
using System.Management;
using PrineMex.Utilities;

namespace PrineMex.Domain.Scanning;

/// <summary>
/// The WMI connections to an asset being scanned: the cimv2, registry and virtualization scopes,
/// the registry provider (StdRegProv) and the parameter objects of its methods, made once per scan.
/// </summary>
public sealed class WmiInfo : IDisposable
{
    public ConnectionOptions Options { get; set; }
    public ManagementScope OmsWMI { get; set; }
    public ManagementScope OmsRegistry { get; set; }
    public ManagementScope OmsVirtualization { get; set; }
    public ManagementClass Objregistry { get; set; }
    public ManagementBaseObject MboParamsString { get; set; }
    public ManagementBaseObject MboParamsExpanded { get; set; }
    public ManagementBaseObject MboParamsMulti { get; set; }
    public ManagementBaseObject MboParamsDword { get; set; }
    public ManagementBaseObject MboParamsQword { get; set; }
    public ManagementBaseObject MboParamsBIN { get; set; }
    public ManagementBaseObject MboParamsEnumKey { get; set; }
    public ManagementBaseObject MboParamsEnumValues { get; set; }

    /// <summary>
    /// A binary registry value through the registry provider; null when it is not there.
    /// </summary>
    public byte[] GetBinaryValue(RegHive hive, string key, string value)
    {
        MboParamsBIN["hDefKey"] = (uint)hive;
        MboParamsBIN["sSubKeyName"] = key;
        MboParamsBIN["sValueName"] = value;
        return Objregistry.InvokeMethod("GetBinaryValue", MboParamsBIN, null)?["uValue"] as byte[];
    }

    public void Dispose()
    {
        foreach (var mbo in new[] { MboParamsString, MboParamsExpanded, MboParamsMulti, MboParamsDword, MboParamsQword, MboParamsBIN, MboParamsEnumKey, MboParamsEnumValues })
            mbo?.Dispose();
        Objregistry?.Dispose();
        MboParamsString = MboParamsExpanded = MboParamsMulti = MboParamsDword = MboParamsQword = MboParamsBIN = MboParamsEnumKey = MboParamsEnumValues = null;
        Objregistry = null;
        OmsWMI = OmsRegistry = OmsVirtualization = null;
    }
}
