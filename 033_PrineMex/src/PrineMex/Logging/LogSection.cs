namespace PrineMex.Logging;

/// <summary>
/// The part of the service a log line comes from; it heads the line.
/// </summary>
public enum LogSection
{
    /// <summary>
    /// Members number by position from ACTIVE = 0, so inserting one renumbers all that follow. The
    /// line shows the member's name: NONE and None print differently, and renaming a member changes
    /// the log text.
    /// </summary>
    ACTIVE, ADSISchedule, AdScanUser, AdminDatabaseUpdater, AssetExclusions, AssetScanning, AutoUpdate, BATCH,
    CSADLookAheadDetail, CSADLookAheadDetail_User, CertificateScanning, ComputerScanning, Critical,
    DataBaseUpdate, Debug, DeployDashboard, Deployment, Deployment_v2, Discovery, DomainControllerScanning,
    EchoManager, EchoManager_Listen, EventLogScanning, EventLogSchedule, HostDiscovery, Http, HyperV, IPScan,
    KustodianFallback, License, Licensing, Loading, LoggerSectionDetection, LoggerSectionScanSoftware,
    LoggerSectionScanType, LsAgentAssetSync, LsAgentScanning, MAC, MAC_Deployment, MergingAwsAssets, Monitor,
    NONE, Network_AssetScan, Network_LinuxPerformanceServerSession, None, NtActiveDirSchema, PRINTER_SCANNING,
    PackageScheduleWorker, PerformanceCounters, QueueScanning, RECOGNITION, Report, SCANNING, SNMP, SNMP_V3,
    ScanADsiObject, ScanADsiObject_ShowDetails, ScanResultHYPERV, ScanServer, ScanSnmepCrendential, Scanners,
    Scanning, ScanningAsset, ScanningStopped, ScanningTroubleshooting, ServiceManager, ServiceWmi, Software,
    SolarWindsLogs, Ssh, StPrefillRecognition, Starting, SystemScanning, TSysCaching, Threading, Tsys,
    UnknownException, UpgradeActions, WindowsComputerScanning, WindowsDetection, WindowsNetworkScan,
    WindowsScanning, WithScanning, Wmi, XenAPI, cmdLogCleanup, rsBackgroundTask, stAssetChangeLog, stCloud,
    stUpgradeActions}
