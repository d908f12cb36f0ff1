using System;
using System.Collections.Generic;
using PrineMex.Domain;
using PrineMex.Domain.Echo;
using PrineMex.Utilities.BaseClasses;
using Ralvorix.EF.Toolkit;

namespace PrineMex.IBL;

/// <summary>
/// The agents' scans waiting for the push scanner (PushWaitQueueManager), under its lock.
/// </summary>
public interface IPushWaitQueueManager
{
    Queue<LsScanInfo> PushWaitQueue { get; }

    object LockPushWaitQueue { get; }
}

/// <summary>
/// The machine's memory, checked before a large scan file is taken (SystemInfoHelper); the
/// shortage is written to the log given.
/// </summary>
public interface ISystemInfoHelper
{
    bool IsEnoughMemoryAvailable(Action<string> log);
}

/// <summary>
/// The custom SNMP values of an asset's type, maker and model (OidManager): read from the device
/// and kept with the asset; false when none is configured or read.
/// </summary>
public interface IOidManager
{
    bool Process(int assetId, AssetTypes assetType, string manufacturer, string model, int snmpVersion, SnmpProvider snmp,
        string ipAddress, bool isSqlServer, string serverName, IDbContext dbContext);
}

/// <summary>
/// The record of the scans saved (ScanHistory).
/// </summary>
public interface IScanHistory
{
    void LogScan(PrineMex.Domain.Scanning.IScanningAsset asset, System.Data.IDbConnection connection);
}

/// <summary>
/// The agents' scan files that the relay keeps for this installation (ScanFileManager): each is
/// handed to processScan (file, agent key, scan date), which tells whether it was saved.
/// </summary>
public interface IScanFileManager
{
    void ProcessScans(Guid relayKey, bool isOverAssetLimit, Func<byte[], Guid, DateTime, bool> processScan);
}
