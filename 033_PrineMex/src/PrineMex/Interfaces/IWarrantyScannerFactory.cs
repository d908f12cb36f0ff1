/*
 * Contract that returns a warranty scanner chosen by manufacturer.
 */
using Ralvorix.WarrantyScanning;

namespace PrineMex.Interfaces;

public interface IWarrantyScannerFactory
{
    IWarrantyScanner GetWarrantyScanner(WarrantyManufacturer manufacturer);
}
