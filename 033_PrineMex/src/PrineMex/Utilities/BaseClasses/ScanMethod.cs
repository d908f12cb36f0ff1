namespace PrineMex.Utilities.BaseClasses;

/// <summary>
/// How an asset came to be scanned.
/// </summary>
public enum ScanMethod
{
    /// <summary>
    /// Numbers follow position from None = 0, so inserting a member renumbers every member after
    /// it.
    /// </summary>
    None, AdsiPathScan, Advanced, Agent, CMD_LINE, ComputernameViaRalvorixTrigger, Counter, Deployment,
    DeploymentScanningEngine, ExchangeScanning, InventoryEventLogScanning, IpScanWithDevice, Ipscan, Local,
    LocalComputer, LocalHv, LocalOrg, LocalTermDb, Logon, Normal, OnlyEventLogs, PerformanceCounters,
    Portscan, PowerShell, QuickScanNetwork, RescanByIp, SCAN_NETWORKDEVICE, ScanAsset, ScanDestination, Ssh,
    Startscan, UPnP, Workgroup, WakeOnLan, Push, LsAgent, LastSuccesfulScan
}
