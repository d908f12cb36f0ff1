/*
 * Contract for scanning a single computer and keeping its database record current. A thread info
 * drives ScanOneComputer. The other members initialize the asset, record last-seen, last-tried and
 * last-scan data, check WMI access, resolve addresses, and merge or rename matching asset records.
 * Most members receive the asset and a connection, so their database work runs on whatever
 * connection the caller passes.
 */
using System;
using System.Data;
using System.Net;
using PrineMex.BaseClasses;
using PrineMex.Threading;
using PrineMex.Domain.Deployment;
using PrineMex.Domain.Scanning;
using PrineMex.Utilities;
using PrineMex.Utilities.BaseClasses;

namespace PrineMex.Interfaces;

public interface IComputerScanning
{
    void ScanOneComputer(ThreadInfo myThreadInfo);

    void AwsAssetCheckAndMerge(ScanningAsset myScanningAsset, IDbConnection sqlConThread);

    bool AssetIsExcluded(string assetName, string domain, string ipAddress);

    void DeleteUnknownDevice(ScanningAsset myScanningAsset, IDbConnection SQLcon);

    /// <summary>
    /// InitAsset both takes and returns a ScanningAsset, so callers should use the returned
    /// reference, which may differ from the argument.
    /// </summary>
    ScanningAsset InitAsset(ScanningAsset myScanningAsset, IDbConnection sqlcon);

    void WriteLastSeen(IScanningAsset myScanningAsset, IDbConnection sqlcon);

    void WriteLastPerformanceScan(IScanningAsset myScanningAsset, IDbConnection sqlcon);

    void InsertCompCustomTable(IScanningAsset myScanningAsset, IDbConnection sqlcon);

    bool IsAssetValidForEventLogOnly(IScanningAsset myScanningAsset, IDbConnection sqlcon);

    bool GetComputernameForLsTrigger(IScanningAsset myScanningAsset, IDbConnection sqlcon);

    void WriteLastTried(IScanningAsset myScanningAsset, IDbConnection sqlcon);

    void WriteLastTriedForLsTrigger(IScanningAsset myScanningAsset, IDbConnection sqlcon);

    /// <summary>
    /// The scan's start date is passed in by the caller.
    /// </summary>
    void UpdateLastScan(IScanningAsset myScanningAsset, string section, DateTime startdate, IDbConnection sqlcon);

    void WriteScannedBy(IScanningAsset myScanningAsset, IDbConnection sqlcon);

    /// <summary>
    /// The caller supplies the access test as a Func over the asset.
    /// </summary>
    bool CheckWMIAccessIP(ScanningAsset myScanningAsset, Func<ScanningAsset, bool> checkFunction);

    /// <summary>
    /// GetClosestLocalIP returns object rather than IPAddress, so callers must cast or check the
    /// type.
    /// </summary>
    object GetClosestLocalIP(IPAddress remoteIP);

    IPAddress GetNextHop(IPAddress destination);

    bool NameResolvesToCorrectIP(string hostname, string ipaddress);

    /// <summary>
    /// Same inputs as CheckWMI plus a deployment package and log, but it yields a DeploymentAccess
    /// value instead of a bool.
    /// </summary>
    DeploymentAccess DeploymentCheckWMI(string wmisection, ScanningAsset myScanningAsset, IDbConnection sqlcon,
        Func<ScanningAsset, bool> checkFunction, DeploymentPackage package, DeploymentLogging DepLog);

    bool CheckWMI(string wmisection, ScanningAsset myScanningAsset, IDbConnection sqlcon,
        Func<ScanningAsset, bool> checkFunction);

    bool CheckWMIInitialAccessOK(ScanningAsset myScanningAsset);

    void DeleteOldScanErrors(IScanningAsset myScanningAsset, IDbConnection sqlCon);

    void DeleteLastScanned(IScanningAsset myScanningAsset, IDbConnection sqlcon);
    
    void WritePremiumOnly(IScanningAsset myScanningAsset, IDbConnection sqlcon);

    void MakeAssetActive(IScanningAsset myScanningAsset, IDbConnection sqlcon);

    void GetAssetIDFromAssetUnique(IScanningAsset myScanningAsset, IDbConnection sqlcon);

    bool CompareIpAddressFromFQDNAndName(string fqdn, string name);

    /// <summary>
    /// GetIpAddress returns nothing while RefreshIpAddress returns a string, so any result of
    /// GetIpAddress can surface only through the asset or other side effects.
    /// </summary>
    void GetIpAddress(ScanningAsset myScanningAsset);

    string RefreshIpAddress(ScanningAsset myScanningAsset);

    void CheckRenamedComputer(ScanningAsset scanningAsset, IDbConnection conn);

    /// <summary>
    /// The three merge checks share one shape: an asset and a connection, with no return value.
    /// </summary>
    void CheckAndMergeHyperVGuestVmIntoWindowsAsset(ScanningAsset scanningAsset, IDbConnection conn);

    void CheckAndMergeAzureAssetIntoWindowsAsset(ScanningAsset scanningAsset, IDbConnection conn);

    void CheckAndMergeAzureAdAssetIntoWindowsAsset(ScanningAsset scanningAsset, IDbConnection conn);

    bool CheckNewerScan(ScanningAsset scanningAsset, DateTime date, IDbConnection conn);
}
