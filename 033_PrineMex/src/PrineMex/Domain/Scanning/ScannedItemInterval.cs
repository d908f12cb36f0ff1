using PrineMex.Domain.Enums;

namespace PrineMex.Domain.Scanning;

/// <summary>
/// A wait-time row (tsysWaitTime): how often a scan section is scanned, and whether its changes are kept.
/// </summary>
public class ScannedItemInterval
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string SDescriptor { get; set; }

    /// <summary>
    /// Days between two scans of the section; 0 scans it every time.
    /// </summary>
    public int WaitDays { get; set; }

    public ScanItemMode Mode { get; set; }
    public bool? Trackchanges { get; set; }
}
