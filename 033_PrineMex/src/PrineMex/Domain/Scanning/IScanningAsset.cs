using System;
using System.Collections.Generic;
using System.Security;
using PrineMex.BaseClasses;
using PrineMex.Domain.Enums;
using PrineMex.Domain.Mac;
using PrineMex.Logging;
using PrineMex.Utilities;
using PrineMex.Utilities.BaseClasses;
using PrineMex.Utilities.Credentials;
using PrineMex.Utilities.MacAddresses;

namespace PrineMex.Domain.Scanning;

/// <summary>
/// What the scanners read and fill of an asset while it is being scanned; <see cref="ScanningAsset"/> holds it.
/// </summary>
public partial interface IScanningAsset : IHasLoggingDescription
{
    /// <summary>
    /// AssetID is text. Its numeric form is read-only through this interface.
    /// </summary>
    string AssetID { get; set; }
    int AssetIdNumeric { get; }
    string AssetName { get; set; }
    string AssetUnique { get; set; }
    AssetTypes AssetType { get; set; }
    string Domain { get; set; }
    string FQDN { get; set; }
    string DNSName { get; set; }
    bool AlreadyCheckedDnsName { get; set; }
    bool IsAssetNameDerivedFromDns { get; set; }
    string Hostname { get; set; }
    string NetbiosName { get; set; }
    string NetbiosDomain { get; set; }
    string VersionMajor { get; set; }
    string VersionMinor { get; set; }
    string IpAddress { get; set; }
    string Mac { get; set; }
    MacAddressCollection MacAddresses { get; set; }
    bool SameSubnet { get; set; }
    int PingTTL { get; set; }
    string Description { get; set; }
    string Manufacturer { get; set; }
    string Model { get; set; }
    string SerialNumber { get; set; }
    string SystemSKU { get; set; }
    string HardwareVersion { get; set; }
    string SoftwareVersion { get; set; }
    string Location { get; set; }
    string ObjectID { get; set; }
    long Uptime { get; set; }
    string OSVersion { get; set; }
    WinOsVersion WindowsVersion { get; set; }
    /// <summary>
    /// These two are read-only here, unlike IsWindows10OrLater and Is64Bit, which a scanner sets.
    /// </summary>
    bool IsWin2000 { get; }
    bool IsVistaOrLater { get; }
    bool IsWindows10OrLater { get; set; }
    bool Is64Bit { get; set; }
    bool IsSolaris { get; set; }
    bool PartOfDomain { get; set; }
    DateTime LoggedOn { get; set; }
    string LoggedOnUserSID { get; set; }
    string UserName { get; set; }
    string UserDomain { get; set; }
    string Login { get; set; }
    /// <summary>
    /// This is a SecureString, so the password is never held as a plain string here.
    /// </summary>
    SecureString Password { get; set; }
    bool LoginSucceeded { get; set; }
    string ScanDestination { get; set; }
    string SystemDrive { get; set; }
    string Windir { get; set; }
    string Programfiles { get; set; }
    string ProgramfilesX86 { get; set; }
    string ProgramData { get; set; }
    string AllUsersProfile { get; set; }
    bool IsCisco { get; set; }
    bool IsNetwork { get; set; }
    bool IsPrinter { get; set; }
    bool JetDirect { get; set; }
    bool SIP { get; set; }
    /// <summary>
    /// The ports sit beside their flags, and a port is read only when its flag is set.
    /// </summary>
    int SipPort { get; set; }
    bool SNMP { get; set; }
    bool SSH { get; set; }
    int SshPort { get; set; }
    bool NoSsh { get; set; }
    string SSHServer { get; set; }
    bool FTP { get; set; }
    string FtpHeader { get; set; }
    bool SMTP { get; set; }
    string SMTPHeader { get; set; }
    bool HTTP { get; set; }
    bool HTTPS { get; set; }
    string HttpServer { get; set; }
    string HttpsServer { get; set; }
    string HttpTitle { get; set; }
    bool Port135Open { get; set; }
    bool Port139Open { get; set; }
    bool Port445Open { get; set; }
    bool FirstScan { get; set; }
    AssetCreatedBy CreatedBy { get; set; }
    ScannedBy ScannedBy { get; set; }
    HostType HostType { get; set; }
    bool ScanSuccessful { get; set; }
    bool StopScanning { get; set; }
    /// <summary>
    /// These have no setter, so scanners add to these lists and key ring rather than replace them.
    /// </summary>
    List<AssetError> AssetErrors { get; }
    KeyRing Credentials { get; }
    List<ICredential> CredentialsTried { get; }
    List<ICredential> CredentialsUsed { get; }
    /// <summary>
    /// Wait times are keyed by name and section scan times by number; both dictionaries can be
    /// replaced whole.
    /// </summary>
    Dictionary<string, ScannedItemInterval> TblWaitTime { get; set; }
    Dictionary<int, LastScannedField> SectionLastScannedTimes { get; set; }
    /// <summary>
    /// WmiInfo and DebugInfo are read-only, so each asset keeps the same instances.
    /// </summary>
    WmiInfo WmiInfo { get; }
    ExtraDebugInfo DebugInfo { get; }
    Printer MyPrinterInfo { get; set; }
    List<Relation> Relations { get; set; }
    MacScanResult MacScanResult { get; set; }
    bool OkToScan(string section);
}
