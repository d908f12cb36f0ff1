using System;

namespace PrineMex.Domain.Enums;

/// <summary>
/// How a wait-time row (tsysWaitTime.Mode) lets its section be scanned. Plain sections use
/// Active and the Disabled kinds, warranty Active and ScanOnceATime, logs SingleEvent and
/// RecurringTimed, Hyper-V Enabled and Default, Exchange Always and AlwaysAllowFailOver.
/// </summary>
public enum ScanItemMode
{
    Active, Disabled, DisabledForLsAgent, DisabledForLsPush, ScanOnceATime, SingleEvent, RecurringTimed,
    Enabled, Default, Always, AlwaysAllowFailOver, Deferred
}

/// <summary>
/// Wait-time rows that the code asks for by id (tsysWaitTime.ID).
/// </summary>
public enum ScanItem
{
    HyperV = 85,
    WindowsClusterLog = 86
}

/// <summary>
/// The scans that have seen an asset (tblAssets.ScannedBy), one bit each.
/// </summary>
[Flags]
public enum ScannedBy
{
    NotScanned = 0, Ip = 1, Active = 2, ScheduledAdsi = 4, Workgroup = 8, QuickScanNetwork = 16, ScanServer = 32,
    Sccm = 64, OptionalAsset = 128
}

/// <summary>
/// What made an asset (tblAssets.CreatedBy).
/// </summary>
public enum AssetCreatedBy
{
    Unknown, IpScan, WindowsScan, ScannerIp
}

/// <summary>
/// Where an asset is hosted when it is not a plain network device (tblAssets.HostTypeId).
/// </summary>
public enum HostType
{
    None, Aws, AzureManagementPortal, AzureAD, Intune, AirWatch
}

/// <summary>
/// How an agent's scan reached the server.
/// </summary>
public enum LsAgentScanSource
{
    Database, Service, Relay, Update
}

public static class LsAgentScanSourceMethods
{
    /// <summary>
    /// Where an agent's scan came from, as the log names it (its Description, else its name).
    /// </summary>
    public static string GetDescription(LsAgentScanSource source) => PrineMex.Utilities.EnumHelper.GetDescription(source);
}

/// <summary>
/// The state of a scanned asset's row (tblAssetCustom.State); a new asset starts New.
/// </summary>
public enum ScanningState
{
    New = 1
}

/// <summary>
/// The custom-field state of an asset (tblAssetCustom.State) that the cleanup sets.
/// </summary>
public enum AssetCustomStateEnum
{
    Active = 1, NonActive = 2
}

/// <summary>
/// Where an asset's data lives (tblAssets.CloudStatusId); a scan server's assets are local.
/// </summary>
public enum CloudStatus
{
    Local
}

/// <summary>
/// The protocol whose answer device recognition is given, with the text it saw.
/// </summary>
public enum CaptureProtocol
{
    Wmi, Windows, Linux, Unix, Mac, Snmp, Http, Ftp, Smb, Netbios, RawSSH, TelnetBanner, UdpProbe, DnsSd, Upnp
}

/// <summary>
/// How an auto-update of the service ended.
/// </summary>
public enum AutoUpdateStatus
{
    UptoDate, Applied, FailedBackup, RevertedVersion
}

/// <summary>
/// The extra values an Active Directory user scan hands on, under these names: the domain's
/// password ages are added under the names that a user's expiration and changeable dates read.
/// </summary>
public enum ExtraAdUserParameter
{
    [System.ComponentModel.Description("domainControllers")] DomainControllers, LogonDomainControllers, LastLogon,
    [System.ComponentModel.Description("minpwdage")] PasswordMinAge, [System.ComponentModel.Description("maxpwdage")] PasswordMaxAge,
    [System.ComponentModel.Description("maxpwdage")] PwdExpiration, [System.ComponentModel.Description("minpwdage")] PwdChangeable
}

/// <summary>
/// Wait-time rows that last-scan records are kept under (TsysLastscan.CFGcode).
/// </summary>
public enum WaitTimeType
{
    ScanInfoSeconds = 87
}

/// <summary>
/// Win32_OperatingSystem's ProductType.
/// </summary>
public static class VersionNT
{
    public const int WorkStation = 1;
}

/// <summary>
/// The web console permissions that an access group is given (PermissionId).
/// </summary>
public enum SystemPermission
{
    SuperAdministration = 1, Configuration, Scanning, GroupMemberOnly
}
