using System;
using System.Collections.Generic;

namespace PrineMex.Domain.DriverScanning;

/// <summary>
/// The drivers an agent's scan file lists, by section (signed PnP, printer and system drivers).
/// </summary>
public class XmlDriverData
{
    public List<WindowsDriver> Drivers { get; set; } = new List<WindowsDriver>();

    /// <summary>
    /// The sections the file held; the asset's stored drivers of these sections are replaced.
    /// </summary>
    public List<string> Sections { get; set; } = new List<string>();
}

public class WindowsDriver
{
    public string Section { get; set; }
    public string Name { get; set; }
    public string Version { get; set; }
    public string Provider { get; set; }
    public DateTime? DriverDate { get; set; }
}
