using System;
using System.Collections.Generic;
using PrineMex.Domain.Scanning;

namespace Ralvorix.WarrantyScanning;

/// <summary>
/// One warranty line that a manufacturer's site gives for an asset.
/// </summary>
public class Warranty
{
    public DateTime? WarrantyStartDate { get; set; }
    public DateTime? WarrantyEndDate { get; set; }
    public DateTime? ShipDate { get; set; }
    public string ServiceType { get; set; }
    public string PurchaseCountry { get; set; }
}

/// <summary>
/// An asset queued for a lookup of its own; ForceHpe looks it up as HPE, ForceStartDate saves the start date given.
/// </summary>
public class NormalWarranty
{
    public NormalWarranty(IScanningAsset scanningAsset, bool forceHpe, bool forceStartDate)
    {
        ScanningAsset = scanningAsset;
        ForceHpe = forceHpe;
        ForceStartDate = forceStartDate;
    }

    public IScanningAsset ScanningAsset { get; }
    public bool ForceHpe { get; }
    public bool ForceStartDate { get; }
}

/// <summary>
/// The warranties found for one asset of a batch lookup.
/// </summary>
public class AssetWarranty
{
    public IScanningAsset ScanningAsset { get; set; }
    public List<Warranty> Warranties { get; set; } = new List<Warranty>();
}

public enum WarrantyManufacturer
{
    Dell, Hp, Hpe, Lenovo, Fujitsu, Microsoft, Toshiba
}

/// <summary>
/// The warranty lookup of one manufacturer's site.
/// </summary>
public interface IWarrantyScanner
{
    WarrantyManufacturer Manufacturer { get; }

    List<Warranty> GetWarranty(IScanningAsset asset, System.Net.IWebProxy proxy, int timeout);
}
