using System;

namespace PrineMex.Domain.Scanning;

/// <summary>
/// When a section of an asset was last scanned and how many seconds it took (TsysLastscan), by
/// wait-time row (CFGcode).
/// </summary>
public class LastScan
{
    public int AssetID { get; set; }
    public int CFGcode { get; set; }
    public DateTime Lasttime { get; set; }
    public decimal Scantime { get; set; }
}
