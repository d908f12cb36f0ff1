using System.Collections.Generic;
using System.Linq;
using PrineMex.Interfaces;
using Ralvorix.WarrantyScanning;

namespace PrineMex.WarrantyScanning;

/// <summary>
/// The warranty lookup of a manufacturer among those the container found; null when none serves it.
/// </summary>
public class WarrantyScannerFactory : IWarrantyScannerFactory
{
    private readonly IEnumerable<IWarrantyScanner> scanners;

    public WarrantyScannerFactory(IEnumerable<IWarrantyScanner> scanners)
    {
        this.scanners = scanners ?? Enumerable.Empty<IWarrantyScanner>();
    }

    public IWarrantyScanner GetWarrantyScanner(WarrantyManufacturer manufacturer) => scanners.FirstOrDefault(s => s.Manufacturer == manufacturer);
}
