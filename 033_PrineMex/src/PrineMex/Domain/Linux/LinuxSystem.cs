using System;
using System.Collections.Generic;

namespace PrineMex.Domain.Linux;

/// <summary>
/// A Linux asset's system data as stored (tblLinuxSystem).
/// </summary>
public class LinuxSystem
{
    public int Id { get; set; }
    public int AssetId { get; set; }
    public string OsRelease { get; set; }
    public DateTime LastChanged { get; set; }
}

/// <summary>
/// One SMBIOS structure of a Linux scan: its fields by name.
/// </summary>
public class SMBiosItem : Dictionary<string, SMBiosField>
{
}

/// <summary>
/// An SMBIOS field and the longest text its column takes.
/// </summary>
public class SMBiosField
{
    public string Value { get; set; }
    public int MaxLength { get; set; }
}
