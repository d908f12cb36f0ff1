using System;

namespace PrineMex.Utilities.BaseClasses;

/// <summary>
/// A monitor read from a computer's EDID: maker, product code, model, serial and week of manufacture.
/// </summary>
public class Monitor
{
    public string KeyManufacturer { get; set; }
    public string VesaManufacturer { get; set; }
    public string DeviceId { get; set; }
    public string Model { get; set; }
    public string SerialNumber { get; set; }
    public DateTime ManufactureDate { get; set; }
    public string PNPDEviceID { get; set; }
}

/// <summary>
/// A monitor as Win32_DesktopMonitor lists it.
/// </summary>
public class DesktopMonitor
{
    public string Model { get; set; }
    public string MonitorManufacturer { get; set; }
    public string PNPDEviceID { get; set; }
}
