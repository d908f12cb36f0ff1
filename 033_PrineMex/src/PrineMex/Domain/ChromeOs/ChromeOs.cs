using System;

namespace PrineMex.Domain.ChromeOs;

/// <summary>
/// A Chrome OS device's data as stored (tblChromeOs).
/// </summary>
public class ChromeOs
{
    public int Id { get; set; }
    public int AssetId { get; set; }
    public string DeviceId { get; set; }
    public string SerialNumber { get; set; }
    public string Model { get; set; }
    public string OsVersion { get; set; }
    public string Status { get; set; }
    public DateTime LastChanged { get; set; }
}
