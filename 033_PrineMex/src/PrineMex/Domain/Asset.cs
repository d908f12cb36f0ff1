using System;
using System.Collections.Generic;
using PrineMex.Utilities.BaseClasses;

namespace PrineMex.Domain;

/// <summary>
/// An asset as stored (tblAssets), with its custom fields and MAC addresses.
/// </summary>
public class Asset
{
    public int Id { get; set; }
    public string AssetUnique { get; set; }
    public string AssetName { get; set; }
    public string Domain { get; set; }
    public string FQDN { get; set; }
    public string IPAddress { get; set; }
    public string Mac { get; set; }
    public bool ManualMAC { get; set; }
    public AssetTypes Assettype { get; set; }
    public bool AssetTypeLock { get; set; }
    public string OScode { get; set; }
    public string Version { get; set; }
    public string BuildNumber { get; set; }
    public decimal Memory { get; set; }
    public int LocationID { get; set; }
    public string Scanserver { get; set; }
    public string ServiceVersion { get; set; }
    public DateTime Firstseen { get; set; }
    public DateTime Lastseen { get; set; }
    public DateTime Lasttried { get; set; }
    public DateTime LastChanged { get; set; }
    public List<AssetCustom> AssetCustom { get; set; } = new List<AssetCustom>();
    public List<AssetMacAddress> AssetMacAddresses { get; set; } = new List<AssetMacAddress>();
}

/// <summary>
/// An asset's custom fields (tblAssetCustom); a lock keeps the value a user entered.
/// </summary>
public class AssetCustom
{
    public int AssetID { get; set; }
    public int State { get; set; }
    public string Manufacturer { get; set; }
    public bool ManufacturerLock { get; set; }
    public string Model { get; set; }
    public bool ModelLock { get; set; }
    public string Serialnumber { get; set; }
    public bool SerialnumberLock { get; set; }
    public DateTime Lastchanged { get; set; }
}

/// <summary>
/// A MAC address of an asset (tblAssetMacAddress).
/// </summary>
public class AssetMacAddress
{
    public int AssetID { get; set; }
    public string Mac { get; set; }
    public DateTime LastChanged { get; set; }
}

/// <summary>
/// Where a scan target stands in the scan progress list.
/// </summary>
public enum ScanProgressType
{
    Queued, Ip, IpScanning, ComputerScanning, Scanning
}
