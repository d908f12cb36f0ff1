using System;
using PrineMex.Utilities.BaseClasses;

namespace PrineMex.Domain.Recognition;

/// <summary>
/// What device recognition knows of a device by its MAC address: type, brand, model, serial and OS.
/// </summary>
public class DeviceRecognition
{
    public int Id { get; set; }
    public DateTime LastChanged { get; set; }
    public string MacAddress { get; set; }
    public AssetTypes Type { get; set; }
    public string Brand { get; set; }
    public string Model { get; set; }
    public string Serial { get; set; }
    public int? OsId { get; set; }
    public string OsName { get; set; }
    public string OsVersion { get; set; }
    public string OsBuild { get; set; }
}
