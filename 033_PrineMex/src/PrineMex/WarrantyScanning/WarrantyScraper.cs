using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using PrineMex.BL;
using PrineMex.Domain.Scanning;
using PrineMex.Interfaces;
using PrineMex.Utilities;
using PrineMex.Utilities.BaseClasses;
using Ralvorix.WarrantyScanning;

namespace PrineMex.WarrantyScanning;

/// <summary>
/// Finds an asset's manufacturer by its name and hands the lookup to that manufacturer's scanner.
/// </summary>
public class WarrantyScraper : IWarrantyScraper
{
    /// <summary>
    /// Names are tried in this order against the start of the trimmed, lower-cased manufacturer,
    /// and the first hit wins. "hewlett packard enterprise" must stay before "hewlett", and "hpe"
    /// before "hp", or HPE assets would map to HP.
    /// </summary>
    private static readonly (string Name, WarrantyManufacturer Manufacturer)[] Names =
    {
        ("dell", WarrantyManufacturer.Dell), ("hewlett packard enterprise", WarrantyManufacturer.Hpe), ("hpe", WarrantyManufacturer.Hpe),
        ("hewlett", WarrantyManufacturer.Hp), ("hp", WarrantyManufacturer.Hp), ("lenovo", WarrantyManufacturer.Lenovo), ("ibm", WarrantyManufacturer.Lenovo),
        ("fujitsu", WarrantyManufacturer.Fujitsu), ("microsoft", WarrantyManufacturer.Microsoft), ("toshiba", WarrantyManufacturer.Toshiba)
    };

    private readonly IDateTimeService dateTimeService;
    private readonly IWarrantyScannerFactory factory;

    public WarrantyScraper(IDateTimeService dateTimeService, IWarrantyScannerFactory factory)
    {
        this.dateTimeService = dateTimeService;
        this.factory = factory;
    }

    public IWebProxy Proxy { get; private set; }

    /// <summary>
    /// Stays 100000 until SetProxy replaces it with the proxy timeout.
    /// </summary>
    public int TimeOut { get; private set; } = 100000;

    /// <summary>
    /// A null manufacturer counts as empty and matches nothing. " Dell Inc." gives Dell, and "Acer"
    /// gives null.
    /// </summary>
    public static WarrantyManufacturer? ManufacturerOf(IScanningAsset asset) =>
        Names.Where(n => (asset.Manufacturer ?? "").Trim().ToLowerInvariant().StartsWith(n.Name)).Select(n => (WarrantyManufacturer?)n.Manufacturer).FirstOrDefault();

    public static bool SupportedManufacturer(IScanningAsset asset) => ManufacturerOf(asset) != null;

    /// <summary>
    /// Monitors: Dell, HP and Lenovo only.
    /// </summary>
    public static bool SupportedMonitorManufacturer(IScanningAsset asset) =>
        ManufacturerOf(asset) is WarrantyManufacturer.Dell or WarrantyManufacturer.Hp or WarrantyManufacturer.Lenovo;

    /// <summary>
    /// HP computers are looked up in batches.
    /// </summary>
    public static bool BatchSupportedManufacturer(IScanningAsset asset) => ManufacturerOf(asset) == WarrantyManufacturer.Hp && asset.AssetType != AssetTypes.Monitor;

    public void SetProxy(string proxyAddress, int proxyPort, int proxyTimeout, string login = null, string password = null, string domain = null)
    {
        TimeOut = proxyTimeout;
        // A blank address clears the proxy, though TimeOut is still taken from proxyTimeout.
        // Credentials are set only when a login is given.
        Proxy = string.IsNullOrWhiteSpace(proxyAddress) ? null
            : new WebProxy(proxyAddress, proxyPort) { Credentials = login == null ? null : new NetworkCredential(login, password, domain) };
    }

    public List<Warranty> GetWarranty(NormalWarranty assetWarranty, IScanConfig scanConfig, bool forceManufacturer = false)
    {
        // forceManufacturer skips the name lookup and always uses the HPE scanner. Both failures
        // here carry Incomplete false.
        var manufacturer = forceManufacturer ? WarrantyManufacturer.Hpe : ManufacturerOf(assetWarranty.ScanningAsset)
            ?? throw new ScrapingException("No warranty lookup for manufacturer " + assetWarranty.ScanningAsset.Manufacturer, false);
        var scanner = factory.GetWarrantyScanner(manufacturer) ?? throw new ScrapingException("No warranty lookup for " + manufacturer, false);
        return scanner.GetWarranty(assetWarranty.ScanningAsset, Proxy, TimeOut);
    }

    public Dictionary<string, AssetWarranty> GetWarrantyHp(List<IScanningAsset> assetList, string instanceId)
    {
        var scanner = factory.GetWarrantyScanner(WarrantyManufacturer.Hp) ?? throw new ScrapingException("No warranty lookup for HP", false);
        // Each asset is looked up one by one with the HP scanner. A duplicate AssetUnique makes
        // ToDictionary throw, and one failing lookup ends the whole batch.
        return assetList.ToDictionary(a => a.AssetUnique, a => new AssetWarranty { ScanningAsset = a, Warranties = scanner.GetWarranty(a, Proxy, TimeOut) });
    }

    /// <summary>
    /// A lookup that failed; an incomplete one is tried again later.
    /// </summary>
    public class ScrapingException : Exception
    {
        public ScrapingException(string message, bool incomplete)
            : base(message) => Incomplete = incomplete;

        public bool Incomplete { get; }

        /// <summary>
        /// Whether the failure goes to the log beside the asset's warranty error.
        /// </summary>
        public bool LogException { get; set; } = true;
    }
}
