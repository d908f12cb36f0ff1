using System.Collections;
using System.Collections.Generic;
using System.Data;
using PrineMex.Domain.Scanning;
using Ralvorix.EF.Toolkit;

namespace PrineMex.Interfaces;

/// <summary>
/// The service's start and stop (ServiceStart).
/// </summary>
public interface IServiceStart
{
    void StartSweeper();

    void StopSweeper();

    void StopService();
}

/// <summary>
/// The IP scanner (IpScanner): whether an asset type is excluded from scanning.
/// </summary>
public interface IIpScan
{
    bool AssetTypeIsExcluded(PrineMex.Utilities.BaseClasses.AssetTypes assetType);
}

/// <summary>
/// The database cleanup (DatabaseCleanup).
/// </summary>
public interface ICleanup
{
    void CleanUp();

    void DeleteAssetList(IDbConnection cn, IDbContext dbContext, List<int> assetIds);

    void RemoveMachinesNotInAd(IDbConnection cn, Hashtable domainsCannotBecontacted);
}

/// <summary>
/// The warranty scan (WarrantyScanner).
/// </summary>
public interface IWarrantyScanning
{
    void StartScanning();

    void AddAssetIfNeeded(IScanningAsset scanningAsset, IDbConnection conn);
}

/// <summary>
/// The push scans of the agents (PushScanner).
/// </summary>
public interface IPushScanning
{
    void PushIt();

    void GetScanFallBackFile();

    void ScanFallBack();
}
