using System;
using System.Collections.Generic;
using System.Security;
using PrineMex.BaseClasses;
using PrineMex.Domain.Enums;
using PrineMex.Domain.Mac;
using PrineMex.Domain.PerformanceCounters;
using PrineMex.Utilities;
using PrineMex.Utilities.BaseClasses;
using PrineMex.Utilities.Credentials;
using PrineMex.Utilities.MacAddresses;

namespace PrineMex.Domain.Scanning;

/// <summary>
/// An asset while it is scanned: what the scan found so far, how to reach it and what is left to
/// scan. Text fields start empty rather than null, as the code that saves them trims them as they are.
/// </summary>
public partial class ScanningAsset : IScanningAsset
{
    public string AssetID { get; set; } = "";

    /// <summary>
    /// The database id; 0 while the asset has none.
    /// </summary>
    public int AssetIdNumeric => int.TryParse(AssetID, out var id) ? id : 0;

    public string AssetName { get; set; } = "";
    public string AssetUnique { get; set; } = "";
    public AssetTypes AssetType { get; set; }
    public string Domain { get; set; } = "";
    public string FQDN { get; set; } = "";
    public string DNSName { get; set; } = "";
    public bool AlreadyCheckedDnsName { get; set; }
    public bool IsAssetNameDerivedFromDns { get; set; }
    public string Hostname { get; set; } = "";
    public string NetbiosName { get; set; } = "";
    public string NetbiosDomain { get; set; } = "";
    public string VersionMajor { get; set; } = "";
    public string VersionMinor { get; set; } = "";
    public string IpAddress { get; set; } = "";
    public string IpAddressV6 { get; set; } = "";
    public string OldIpAddress { get; set; } = "";
    /// <summary>
    /// The address the asset is known by: the first of its MAC addresses, where the scanners put it.
    /// </summary>
    public string Mac { get => MacAddresses.GetFirst() ?? ""; set => MacAddresses.AddFirst(value); }
    public MacAddressCollection MacAddresses { get; set; } = new MacAddressCollection();
    public bool SameSubnet { get; set; }
    public bool IpForwarding { get; set; }
    public int PingTTL { get; set; }
    public int PingTimeoutSeconds { get; set; }
    public bool DontPing { get; set; }
    public bool SavePingedIP { get; set; }
    public bool IPIgnoreWindows { get; set; }
    public bool IPIgnoreKnownWindows { get; set; }
    public bool ForceFullRescan { get; set; }
    public string Description { get; set; } = "";
    public string Manufacturer { get; set; } = "";
    public string Model { get; set; } = "";
    public string SerialNumber { get; set; } = "";
    public string SystemSKU { get; set; } = "";
    public string ComputerSystemProductVersion { get; set; } = "";
    public string HardwareVersion { get; set; } = "";
    public string SoftwareVersion { get; set; } = "";
    public string FirmwareVersion { get; set; } = "";
    public string DeviceVersion { get; set; } = "";
    public string Contact { get; set; } = "";
    public string Location { get; set; } = "";
    public string ObjectID { get; set; } = "";
    public string CiscoName { get; set; } = "";
    public long Uptime { get; set; }
    public string OSVersion { get; set; } = "";
    public string OSBuildNumber { get; set; } = "";
    public string OScode { get; set; } = "";
    public string OtherTypeDescription { get; set; } = "";
    public string WindowsServicePack { get; set; } = "";

    /// <summary>
    /// 1 workstation, 2 domain controller, 3 server, as Win32_OperatingSystem's ProductType; 0 unknown.
    /// </summary>
    public int WindowsProductType { get; set; }

    public WinOsVersion WindowsVersion { get; set; }
    public bool IsWin2000 => WindowsVersion == WinOsVersion.Win2000;
    public bool IsVistaOrLater => WindowsVersion >= WinOsVersion.WinVista;
    public bool IsWindows10OrLater { get; set; }
    public bool Is64Bit { get; set; }
    public bool IsSolaris { get; set; }
    public bool IsAzureAdJoined { get; set; }
    public bool PartOfDomain { get; set; }
    public string OU { get; set; } = "";
    public string Bias { get; set; } = "";
    public DateTime LoggedOn { get; set; }
    public string LoggedOnUserSID { get; set; } = "";
    public string UserName { get; set; } = "";
    public string UserDomain { get; set; } = "";
    public string UserUpn { get; set; } = "";
    public string Login { get; set; } = "";
    public SecureString Password { get; set; }
    public bool LoginSucceeded { get; set; }
    public string ScanDestination { get; set; } = "";
    public bool ScanOnIP { get; set; }
    public bool FallBack { get; set; }
    public List<string> FallBackTargets { get; set; } = new List<string>();
    public bool IsRPCUnavailable { get; set; }
    public string SystemRoot { get; set; } = "";
    public string SystemDrive { get; set; } = "";
    public string Windir { get; set; } = "";
    public string Programfiles { get; set; } = "";
    public string ProgramfilesX86 { get; set; } = "";
    public string ProgramData { get; set; } = "";
    public string AllUsersProfile { get; set; } = "";
    public bool IsCisco { get; set; }
    public bool IsNetwork { get; set; }
    public bool IsPrinter { get; set; }
    public bool IsWindowsSnmp { get; set; }
    public bool JetDirect { get; set; }
    public bool SIP { get; set; }
    public int SipPort { get; set; }
    public bool SNMP { get; set; }
    public bool SSH { get; set; }
    public int SshPort { get; set; }
    public bool NoSsh { get; set; }
    public string SSHServer { get; set; } = "";
    public bool FTP { get; set; }
    public string FtpHeader { get; set; } = "";
    public bool SMTP { get; set; }
    public string SMTPHeader { get; set; } = "";
    public bool HTTP { get; set; }
    public bool HTTPS { get; set; }
    public string HttpServer { get; set; } = "";
    public string HttpsServer { get; set; } = "";
    public string HttpTitle { get; set; } = "";
    public bool Port135Open { get; set; }
    public bool Port139Open { get; set; }
    public bool Port445Open { get; set; }
    public bool DmidecodeNotInstalled { get; set; }
    public string LsAgentVersion { get; set; } = "";
    public string LsAgentVersionDirect { get; set; } = "";
    public string LsAgentVersionThroughRelay { get; set; } = "";
    public string LsPushVersion { get; set; } = "";
    public DateTime LastLsAgent { get; set; }
    public DateTime LastLsAgentDirect { get; set; }
    public DateTime LastLsAgentThroughRelay { get; set; }
    public LsAgentScanSource LsAgentScanSource { get; set; }
    public bool FirstScan { get; set; }
    public AssetCreatedBy CreatedBy { get; set; }
    public ScannedBy ScannedBy { get; set; }
    public HostType HostType { get; set; }
    public ScanMethod ScanMethod { get; set; }
    public string ScanMethodDescription { get; set; } = "";
    public PerformanceMetrics PerformanceMetrics { get; set; }

    /// <summary>
    /// After the scan: 0 nothing, 1 shut the asset down, 2 restart it, after <see cref="ShutdownTime"/> seconds.
    /// </summary>
    public int RebootShutdownAfterScan { get; set; }

    public int ShutdownTime { get; set; }
    public bool ScanSuccessful { get; set; }
    public bool StopScanning { get; set; }
    public List<AssetError> AssetErrors { get; } = new List<AssetError>();
    public KeyRing Credentials { get; } = new KeyRing();
    public List<ICredential> CredentialsTried { get; } = new List<ICredential>();
    public List<ICredential> CredentialsUsed { get; } = new List<ICredential>();

    /// <summary>
    /// The wait-time rows (tsysWaitTime) by lower-case section name.
    /// </summary>
    public Dictionary<string, ScannedItemInterval> TblWaitTime { get; set; } = new Dictionary<string, ScannedItemInterval>();

    /// <summary>
    /// When each section was last scanned, by wait-time row id; null until loaded.
    /// </summary>
    public Dictionary<int, LastScannedField> SectionLastScannedTimes { get; set; }

    public WmiInfo WmiInfo { get; } = new WmiInfo();
    public ExtraDebugInfo DebugInfo { get; } = new ExtraDebugInfo();
    public Printer MyPrinterInfo { get; set; } = new Printer();
    public ISnmp SnmpInfo { get; set; }
    public IUpnp UpnpInfo { get; set; }
    public List<Relation> Relations { get; set; }
    public MacScanResult MacScanResult { get; set; }

    public string LoggingDescription =>
        string.IsNullOrEmpty(AssetName) ? IpAddress : string.IsNullOrEmpty(IpAddress) ? AssetName : AssetName + " (" + IpAddress + ")";

    /// <summary>
    /// Whether a section is due: not when its wait-time row disables it or when it was scanned
    /// fewer than its wait days ago, unless a full rescan is forced. A section without a row, or
    /// never scanned, is due.
    /// </summary>
    public bool OkToScan(string section)
    {
        if (TblWaitTime == null || !TblWaitTime.TryGetValue(section.ToLowerInvariant(), out var interval)) return true;
        if (interval.Mode == ScanItemMode.Disabled) return false;
        if (ForceFullRescan || SectionLastScannedTimes == null || !SectionLastScannedTimes.TryGetValue(interval.Id, out var last)) return true;
        return last.LastScan.AddDays(interval.WaitDays) <= DateTime.Now;
    }
}
