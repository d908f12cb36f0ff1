using System;

namespace PrineMex.Utilities.BaseClasses;

/// <summary>
/// When a section of an asset was last scanned (TsysLastscan), and how many seconds it took.
/// </summary>
public class LastScannedField
{
    public LastScannedField(DateTime lastScan, double scanTime)
    {
        LastScan = lastScan;
        ScanTime = scanTime;
    }

    public DateTime LastScan { get; }
    public double ScanTime { get; }
}
