using System.Data;

namespace PrineMex.Domain.Scanning;

/// <summary>
/// What a UPS tells over SNMP in the UPS MIB (RFC 1628): its identity and its battery; a row of tblUps.
/// </summary>
public class UpsSnmpInfo
{
    public string Manufacturer { get; set; } = "";
    public string Model { get; set; } = "";
    public string UpsSoftwareVersion { get; set; } = "";
    public string AgentSoftwareVersion { get; set; } = "";
    public string Name { get; set; } = "";
    public string AttachedDevices { get; set; } = "";

    /// <summary>
    /// upsBatteryStatus: 1 unknown, 2 normal, 3 low, 4 depleted.
    /// </summary>
    public string BatteryStatus { get; set; } = "";

    public string MinutesRemaining { get; set; } = "";
    public string ChargeRemaining { get; set; } = "";

    public void FillDataRow(DataRow row)
    {
        row["Manufacturer"] = Manufacturer;
        row["Model"] = Model;
        row["UpsSoftwareVersion"] = UpsSoftwareVersion;
        row["AgentSoftwareVersion"] = AgentSoftwareVersion;
        row["Name"] = Name;
        row["AttachedDevices"] = AttachedDevices;
        row["BatteryStatus"] = BatteryStatus;
        row["MinutesRemaining"] = MinutesRemaining;
        row["ChargeRemaining"] = ChargeRemaining;
    }
}
