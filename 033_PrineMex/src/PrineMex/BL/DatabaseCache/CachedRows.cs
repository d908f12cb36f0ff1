using System;
using System.Collections.Generic;
using System.Net;
using PrineMex.IBL.DatabaseCache;
using PrineMex.Utilities.BaseClasses;
using PrineMex.Utilities.IpAddresses;

namespace PrineMex.BL.DatabaseCache;

// The rows of the cached configuration tables. Each property is filled from the column of its
// name (see RowReader); a table that no code reads beyond its overview is held as CachedRow.

/// <summary>
/// A row as the table has it: each column's value by its name (null for NULL).
/// </summary>
public class CachedRow : Dictionary<string, object>
{
    public CachedRow() : base(StringComparer.OrdinalIgnoreCase)
    {
    }
}

public class TsysASServersCachedRow : ITsysASServersCachedRow
{
    public string Servername { get; set; }
    public bool SADDCOMP { get; set; }
    public bool SADDUSER { get; set; }
    public bool ScanLastLogon { get; set; }
    public bool MAKEACTIVE { get; set; }
    public bool ClearQueue { get; set; }
    public bool DoFallbackScanning { get; set; }
    public bool EnableAssetRecognition { get; set; }
    public bool MergeAzureAdDevice { get; set; }
    public bool renamedComputerDetection { get; set; }
    public bool RenamedComputerDetectionWithoutMac { get; set; }
    public bool enableWarrantyScanning { get; set; }
    public bool EVfailure { get; set; }
    public bool EVinfo { get; set; }
    public bool EVsuccess { get; set; }
    public bool EVwarning { get; set; }
    public bool EnableProxy { get; set; }
    public bool EnableProxyAuth { get; set; }
    public string ProxyName { get; set; }
    public int ProxyPort { get; set; }
    public int ProxyTimeout { get; set; }
    public string ProxyLogin { get; set; }
    public string ProxyDomain { get; set; }
    public string ProxyPassword { get; set; }
    public int? ProxyPasswordEncryptionKeyHash { get; set; }
    public bool RMADCOMP { get; set; }
    public bool RMADUSER { get; set; }
    public bool RMDICOMP { get; set; }
    public bool RMDIUSER { get; set; }
    public bool REFRADCOMP { get; set; }
    public bool REFRADUSERS { get; set; }
    public bool NAADCOMP { get; set; }
    public bool NADICOMP { get; set; }
    public bool NACOMP { get; set; }
    public int NACOMPDAYS { get; set; }
    public bool DELCOMP { get; set; }
    public int DELCOMPDAYS { get; set; }
    public bool DELHIST { get; set; }
    public int DELHISTDAYS { get; set; }
    public bool DELSCCMCOMP { get; set; }
    public int DelSccmDataDays { get; set; }
    public int DELDEPLOYMENTLOGDAYS { get; set; }
    public int DELEVENTDAYS { get; set; }
    public int DELSYSLOGDAYS { get; set; }
    public int DELLOGONINFO { get; set; }
    public int DELUptimeDays { get; set; }
    public int DelConfigurationLogDays { get; set; }
    public int DelLoginLogDays { get; set; }
    public int DelPerformanceCounterDays { get; set; }
    public int DelWindowsClusterLogsDays { get; set; }
    public int DelHyperVLogsDays { get; set; }
    public int DelAssetRadarLogDays { get; set; }
    public int DelLapsDays { get; set; }
    public int UniTableCleanupDays { get; set; }
    public int ScanHistoryDays { get; set; }
    public bool NonActiveAssetRadarComp { get; set; }
    public int NonActiveAssetRadarCompDays { get; set; }
    public bool NonActiveAssetRadarCompUnknownOnly { get; set; }
    public int NonActiveAssetRadarCompUnknownOnlyDays { get; set; }
    public bool DelAssetRadarComp { get; set; }
    public int DelAssetRadarDays { get; set; }
    public bool DelAssetRadarCompUnknownOnly { get; set; }
    public int DelAssetRadarCompUnknownOnlyDays { get; set; }
    public bool RemoveNotFoundAdGroups { get; set; }
    public bool RemoveDisabledAzureAdDevices { get; set; }
    public bool RemoveNotFoundAzureAdDevices { get; set; }
    public bool SetNotFoundAzureAdDevicesToNonActive { get; set; }
    public bool SetDisabledAzureAdDevicesToNonActive { get; set; }
    public bool RefreshAzureAdDeviceDetails { get; set; }
    public bool RemoveDisabledAzureAdUsers { get; set; }
    public bool RefreshAzureAdUserDetails { get; set; }
    public bool RemoveNotFoundAzureAdUsers { get; set; }
    public bool RemoveNotFoundAzureAdGroups { get; set; }
}

/// <summary>
/// A computer or directory path scanned on a weekly schedule: on each day DayN (1 Monday to 7
/// Sunday) that is set, at the time of DayNtime, or at once when ScanNow is set.
/// </summary>
public class ScheduleCachedRow
{
    public int Id { get; set; }
    public string ScanTarget { get; set; }
    public string NetbiosDomain { get; set; }

    /// <summary>
    /// 1 a computer name, 2 a directory path.
    /// </summary>
    public int ScanType { get; set; }
    public DateTime? LastScanned { get; set; }
    public bool ScanNow { get; set; }
    public bool Day1 { get; set; }
    public bool Day2 { get; set; }
    public bool Day3 { get; set; }
    public bool Day4 { get; set; }
    public bool Day5 { get; set; }
    public bool Day6 { get; set; }
    public bool Day7 { get; set; }
    public DateTime? Day1time { get; set; }
    public DateTime? Day2time { get; set; }
    public DateTime? Day3time { get; set; }
    public DateTime? Day4time { get; set; }
    public DateTime? Day5time { get; set; }
    public DateTime? Day6time { get; set; }
    public DateTime? Day7time { get; set; }

    /// <summary>
    /// Whether the schedule is due at this time: ScanNow is set, or today's time has come and the
    /// target was not scanned since.
    /// </summary>
    public bool IsScheduledNow(DateTime now)
    {
        if (ScanNow) return true;
        int day = ((int)now.DayOfWeek + 6) % 7;
        DateTime? time = new[] { Day1time, Day2time, Day3time, Day4time, Day5time, Day6time, Day7time }[day];
        if (!new[] { Day1, Day2, Day3, Day4, Day5, Day6, Day7 }[day] || !time.HasValue) return false;
        DateTime due = now.Date + time.Value.TimeOfDay;
        return now >= due && !(LastScanned >= due);
    }
}

public class TsysAdsiScheduleCachedRow : ScheduleCachedRow
{
}

public class TsysUserScheduleCachedRow : ScheduleCachedRow
{
}

/// <summary>
/// A computer or directory path whose event logs are read every EveryXvalue minutes (EveryX "M")
/// or hours.
/// </summary>
public class TsysLogScheduleCachedRow
{
    public int Id { get; set; }
    public string ScanTarget { get; set; }
    public string NetbiosDomain { get; set; }
    public int ScanType { get; set; }
    public DateTime? LastScanned { get; set; }
    public bool ScanNow { get; set; }
    public string EveryX { get; set; }
    public int EveryXvalue { get; set; }

    public TimeSpan Interval => EveryX == "M" ? TimeSpan.FromMinutes(EveryXvalue) : TimeSpan.FromHours(EveryXvalue);
}

/// <summary>
/// A workgroup (Id) that this server scans.
/// </summary>
public class TsysAsWorkgroupsCachedRow
{
    public string Id { get; set; }
    public DateTime? LastScanned { get; set; }
    public bool ScanNow { get; set; }
}

/// <summary>
/// A DNS domain this server scans, with its NetBIOS name.
/// </summary>
public class TsysAsDomainsCachedRow
{
    public string DnsName { get; set; }
    public string NetBiosName { get; set; }
}

/// <summary>
/// The domain controller this server asks for a NetBIOS domain.
/// </summary>
public class TsysDomainControllersCachedRow
{
    public string Domain { get; set; }
    public string DomainControllerDns { get; set; }
}

/// <summary>
/// The installation's settings (tsysConfig, one row).
/// </summary>
public partial class TsysConfigCachedRow
{
    public string AssetState { get; set; }
    public bool? FirstRun { get; set; }
    public bool DoNotShrinkLogFiles { get; set; }
    public bool IsExtendedDisplayScanningEnabled { get; set; }
    public string LatestLsPushVersion { get; set; }
    public int WolPort { get; set; }
}

public class TsysEventAlertsCachedRow
{
    public int Id { get; set; }
    public string AlertName { get; set; }
    public string Recipients { get; set; }
}

public class TsysEventfilterCachedRow
{
    public int AlertID { get; set; }
    // A CompareEnum and an Operator, as the numbers that the event alert filters compare.
    public int Compare { get; set; }
    public int Operator { get; set; }
    public string CompareValue { get; set; }
}

/// <summary>
/// Events not stored: those of the source with this code, or with any code when EventCode is 0.
/// </summary>
public class TsysEventIgnoreCachedRow
{
    public string SourceName { get; set; }
    public int EventCode { get; set; }
}

public class TsysFilesCachedRow
{
    public string Path { get; set; }
}

public class TsysRegistryCachedRow
{
    public string RootKey { get; set; }
    public string Path { get; set; }
    public string Value { get; set; }
}

/// <summary>
/// Where a product's licence key is read from the registry.
/// </summary>
public class TsysSerialsCachedRow
{
    public string Id { get; set; }
    public int SerialID { get; set; }
    public string RegKey { get; set; }
    public string Value { get; set; }
    public bool Variations { get; set; }
}

/// <summary>
/// A text that matches Regex (any case) is shown as Name.
/// </summary>
public class TranslationCachedRow
{
    public string Regex { get; set; }
    public string Name { get; set; }
}

public class TsysManufacturerTranslationCachedRow : TranslationCachedRow
{
}

public class TsysModelTranslationCachedRow : TranslationCachedRow
{
}

public class TsysSerialTranslationCachedRow : TranslationCachedRow
{
}

public class TsysSystemSkuTranslationCachedRow : TranslationCachedRow
{
}

/// <summary>
/// The asset type of the devices whose SNMP system object is this OID.
/// </summary>
public class TsysOidLookupCachedRow
{
    public string Oid { get; set; }
    public AssetTypes ItemType { get; set; }
}

/// <summary>
/// An IP range of this server, as numbers (see IpAddressExtensions), with its SSH settings, its ping
/// timeout in seconds, and its schedule: the weekly days and times, or recurring every Waittime minutes
/// (Minutes) or hours after its last run.
/// </summary>
public class TsysIPScanRangesCachedRow : ScheduleCachedRow
{
    public int RangeID { get; set; }
    public decimal StartIP { get; set; }
    public decimal EndIP { get; set; }
    public bool NoSsh { get; set; }
    public int SshPort { get; set; }
    public int? Timeout { get; set; }
    public bool Enabled { get; set; }
    public bool Recurring { get; set; }
    public int Waittime { get; set; }
    public bool Minutes { get; set; }

    public bool InRange(IPAddress ip) => ip.IPAddressToNumber() >= StartIP && ip.IPAddressToNumber() <= EndIP;

    public bool IsDue(DateTime now) => Enabled && (Recurring
        ? !(LastScanned > now - (Minutes ? TimeSpan.FromMinutes(Waittime) : TimeSpan.FromHours(Waittime)))
        : IsScheduledNow(now));
}

/// <summary>
/// A named IP range (an office, a site), as numbers.
/// </summary>
public class TsysIPLocationsCachedRow
{
    public int LocationID { get; set; }
    public string IPLocation { get; set; }
    public decimal StartIP { get; set; }
    public decimal EndIP { get; set; }
}

public class TsysMailConfigCachedRow
{
    public bool? SendEventAlerts { get; set; }
}

/// <summary>
/// A MAC address, or a pattern (regular expression) of them, that names no single device.
/// </summary>
public class TsysMacBlacklistCachedRow
{
    public string Mac { get; set; }
}

public class TsysDoNotScanCachedRow : ITsysDoNotScanCachedRow
{
    public string Id { get; set; }

    public bool IsMatch(string assetName) => Id != null && assetName?.IndexOf(Id.Trim(), StringComparison.OrdinalIgnoreCase) >= 0;
}

public class TsysDomainExcludeCachedRow : ITsysDomainExcludeCachedRow
{
    public string Id { get; set; }
}

public class TsysIPExcludeCachedRow : ITsysIPExcludeCachedRow
{
    public string Ipaddress { get; set; }

    public string Id => Ipaddress;

    public bool InRange(string ipAddress) => ipAddress.IsAddressAssignableToRange(Ipaddress);
}

public class TsysAssetTypeExcludeCachedRow : ITsysAssetTypeExcludeCachedRow
{
    public int Id { get; set; }
}
