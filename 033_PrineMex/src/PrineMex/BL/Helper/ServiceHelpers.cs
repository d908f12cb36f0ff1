using System;
using System.Collections.Generic;
using System.Data;
using PrineMex.BL;
using PrineMex.DL.Infrastructure;
using PrineMex.Domain.Echo;
using PrineMex.Domain.Scanning;
using PrineMex.IBL;
using PrineMex.Utilities;

namespace PrineMex.BL.Helper;

/// <summary>
/// The agents' scans waiting for the push scanner: one queue for the service, changed under its lock.
/// </summary>
public class PushWaitQueueManager : IPushWaitQueueManager
{
    public Queue<LsScanInfo> PushWaitQueue { get; } = new Queue<LsScanInfo>();

    public object LockPushWaitQueue { get; } = new object();
}

/// <summary>
/// Whether the machine has the 500 MB of free physical memory that taking a large scan file needs.
/// </summary>
public class SystemInfoHelper : ISystemInfoHelper
{
    public const ulong RequiredMemory = 500UL * 1024 * 1024;

    public bool IsEnoughMemoryAvailable(Action<string> log)
    {
        var available = new Microsoft.VisualBasic.Devices.ComputerInfo().AvailablePhysicalMemory;
        if (available >= RequiredMemory) return true;
        log?.Invoke($"Insufficient memory: {available / (1024 * 1024)} MB available, 500 MB needed.");
        return false;
    }
}

/// <summary>
/// The scan history: one row a saved scan of an asset (tblScanHistory), kept as long as the scanning
/// server's ScanHistoryDays say (the cleanup removes older rows).
/// </summary>
public class ScanHistory : IScanHistory
{
    private readonly IScanConfig scanConfig;
    private readonly IDateTimeService dateTimeService;

    public ScanHistory(IScanConfig scanConfig, IDateTimeService dateTimeService)
    {
        this.scanConfig = scanConfig ?? throw new ArgumentNullException(nameof(scanConfig));
        this.dateTimeService = dateTimeService ?? throw new ArgumentNullException(nameof(dateTimeService));
    }

    public void LogScan(IScanningAsset asset, IDbConnection connection) =>
        DB.Instance.ExecuteNonQuery(connection, "INSERT INTO tblScanHistory (AssetID, Servername, ScanTime) VALUES (@a, @s, @t)",
            DB.Instance.NewDBParameter("@a", asset.AssetIdNumeric), DB.Instance.NewDBParameter("@s", scanConfig.ThisServer),
            DB.Instance.NewDBParameter("@t", dateTimeService.GetDatabaseDateTime()));
}
