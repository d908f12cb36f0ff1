namespace PrineMex.Domain.Scanning;

/// <summary>
/// The SNMP system values (sysObjectID, sysContact, sysName, sysDescr, sysLocation) read from a device.
/// </summary>
public interface ISnmp
{
    string Sysoid { get; set; }
    string Contact { get; set; }
    string Name { get; set; }
    string Description { get; set; }
    string Location { get; set; }
}

/// <summary>
/// What a device's UPnP description says of it.
/// </summary>
public interface IUpnp
{
    string DeviceType { get; set; }
    string ModelName { get; set; }
    System.Collections.Generic.List<string> ServiceTypeList { get; set; }
    string FriendlyName { get; set; }
    string Manufacturer { get; set; }
    string SerialNumber { get; set; }
}
