using System;
using System.Collections.Generic;
using System.Net;
using PrineMex.Domain.Scanning;
using PrineMex.WarrantyScanning;

namespace Ralvorix.WarrantyScanning;

/// <summary>
/// Stand-ins for the manufacturers' warranty sites, which are services outside this machine: each
/// lookup reports that its site cannot be reached (a lookup to try again later).
/// </summary>
public abstract class ManufacturerSite : IWarrantyScanner
{
    protected ManufacturerSite(WarrantyManufacturer manufacturer) => Manufacturer = manufacturer;

    public WarrantyManufacturer Manufacturer { get; }

    public List<Warranty> GetWarranty(IScanningAsset asset, IWebProxy proxy, int timeout) =>
        throw new WarrantyScraper.ScrapingException($"The {Manufacturer} warranty site cannot be reached from this machine.", true);
}

public class DellSite() : ManufacturerSite(WarrantyManufacturer.Dell);
public class HpSite() : ManufacturerSite(WarrantyManufacturer.Hp);
public class HpeSite() : ManufacturerSite(WarrantyManufacturer.Hpe);
public class LenovoSite() : ManufacturerSite(WarrantyManufacturer.Lenovo);
public class FujitsuSite() : ManufacturerSite(WarrantyManufacturer.Fujitsu);
public class MicrosoftSite() : ManufacturerSite(WarrantyManufacturer.Microsoft);
public class ToshibaSite() : ManufacturerSite(WarrantyManufacturer.Toshiba);
