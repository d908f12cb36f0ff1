using System;
using System.Collections.Generic;
using System.Security;
using PrineMex.Domain.Scanning;

namespace PrineMex.Domain.Deployment;

/// <summary>
/// A deployment package scheduled for an asset (tsysPackageSchedule with its package), and the
/// state of its run there: credentials, retries, wake-on-LAN and steps.
/// </summary>
public class DeploymentPackage
{
    /// <summary>
    /// From a schedule row. The schedule id and four texts are taken and not kept: nothing reads them.
    /// </summary>
    public DeploymentPackage(int packageScheduleId, int linkType, int scheduleId, DateTime lastRun, int packageId, string reportquery,
        int assetGroupId, long startTime, byte weekDays, int monthDays, long interval, int timeout, bool rescan, bool runNow,
        bool isDynamic, bool isVisible, string packageName, string scheduleName, string version, string executor, int shutDown,
        int shutDownTime, string guid, bool wakeOnLan, int wakeOnLanTime, DateTime wakeOnLanEndTime, bool wakeOnLanSend,
        string reportParams, string filters, bool deployAfterScan, int retryTime, DateTime retryDate, DateTime retryEndDate,
        ExecutionMode executionMode, int assetId, int stepCount, ScanningAsset thisScanningAsset, string destination,
        string domainName, string userName, string credShowName, SecureString password, string shareUserName, string sharePath,
        int loops, string text1, string text2, string text3, string text4, bool hasChanged, int assetCount, int otherAssetCount,
        Dictionary<int, string> commandDic)
    {
        // Values are stored as given; null strings, a null asset or a null CommandDic are not
        // replaced.
        PackageScheduleID = packageScheduleId; LinkType = linkType; LastRun = lastRun; PackageID = packageId; Reportquery = reportquery;
        AssetGroupID = assetGroupId; StartTime = startTime; WeekDays = weekDays; MonthDays = monthDays; Interval = interval;
        Timeout = timeout; Rescan = rescan; RunNow = runNow; IsDynamic = isDynamic; IsVisible = isVisible; PackageName = packageName;
        ScheduleName = scheduleName; Version = version; Executor = executor; ShutDown = shutDown; ShutDownTime = shutDownTime;
        Guid = guid; WakeOnLan = wakeOnLan; WakeOnLanTime = wakeOnLanTime; WakeOnLanEndTime = wakeOnLanEndTime;
        WakeOnLanSend = wakeOnLanSend; ReportParams = reportParams; Filters = filters; DeployAfterScan = deployAfterScan;
        RetryTime = retryTime; RetryDate = retryDate; RetryEndDate = retryEndDate; ExecutionMode = executionMode; AssetID = assetId;
        StepCount = stepCount; ThisScanningAsset = thisScanningAsset; Destination = destination; DomainName = domainName;
        UserName = userName; CredShowName = credShowName; Password = password; ShareUserName = shareUserName; SharePath = sharePath;
        Loops = loops; HasChanged = hasChanged; AssetCount = assetCount; OtherAssetCount = otherAssetCount; CommandDic = commandDic;
    }

    /// <summary>
    /// A copy for one run; the asset and the step commands are shared with the original.
    /// </summary>
    public DeploymentPackage(DeploymentPackage other)
    {
        // This copies every public property by reflection, so a property added later is copied
        // with no change here. A property without a setter would make SetValue throw.
        foreach (var property in typeof(DeploymentPackage).GetProperties()) property.SetValue(this, property.GetValue(other));
    }

    public int PackageScheduleID { get; set; }
    public int LinkType { get; set; }
    public DateTime LastRun { get; set; }
    public int PackageID { get; set; }
    public string Reportquery { get; set; }
    public int AssetGroupID { get; set; }
    public long StartTime { get; set; }
    public byte WeekDays { get; set; }
    public int MonthDays { get; set; }
    public long Interval { get; set; }
    public int Timeout { get; set; }
    public bool Rescan { get; set; }
    public bool RunNow { get; set; }
    public bool IsDynamic { get; set; }
    public bool IsVisible { get; set; }
    public string PackageName { get; set; }
    public string ScheduleName { get; set; }
    public string Version { get; set; }
    public string Executor { get; set; }
    public int ShutDown { get; set; }
    public int ShutDownTime { get; set; }
    /// <summary>
    /// This is a string, not a System.Guid.
    /// </summary>
    public string Guid { get; set; }
    public bool WakeOnLan { get; set; }
    public int WakeOnLanTime { get; set; }
    public DateTime WakeOnLanEndTime { get; set; }
    public bool WakeOnLanSend { get; set; }
    public string ReportParams { get; set; }
    public string Filters { get; set; }
    public bool DeployAfterScan { get; set; }
    public int RetryTime { get; set; }
    public DateTime RetryDate { get; set; }
    public DateTime RetryEndDate { get; set; }
    public ExecutionMode ExecutionMode { get; set; }
    public int AssetID { get; set; }
    public int StepCount { get; set; }
    /// <summary>
    /// Copies share this asset object, so a change made during one run shows in the original and in
    /// other copies.
    /// </summary>
    public ScanningAsset ThisScanningAsset { get; set; }
    public string Destination { get; set; }
    public string DomainName { get; set; }
    public string UserName { get; set; }
    public string CredShowName { get; set; }
    /// <summary>
    /// Copies share this SecureString. Disposing or changing it in one run affects every copy.
    /// </summary>
    public SecureString Password { get; set; }
    public string ShareUserName { get; set; }
    public string SharePath { get; set; }
    public int Loops { get; set; }
    public bool HasChanged { get; set; }
    public int AssetCount { get; set; }
    public int OtherAssetCount { get; set; }
    /// <summary>
    /// Copies share this dictionary. Steps added or removed by one run are seen by all of them.
    /// </summary>
    public Dictionary<int, string> CommandDic { get; set; }
}
