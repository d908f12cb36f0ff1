using System.Collections.Generic;
using PrineMex.Domain;

namespace PrineMex.IBL;

/// <summary>
/// The scans in progress and the scan queue's run (ScanProgress).
/// </summary>
public interface IScanProgress
{
    List<string> IpProcessList { get; }

    void NewScan(string target, bool priority, ScanProgressType scanType, string ipAddress);

    void UpdateScan(string target, ScanProgressType scanType);

    void DeleteScan(string target);

    void ProcessScanQueue(out bool interrupted);
}
