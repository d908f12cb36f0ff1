using System.Data;
using PrineMex.Domain.Scanning;

internal sealed partial class ComputerScanner
{
    /// <summary>
    /// The scan's id written to a numeric custom field of the asset. No file of the first commit gives a scan an id or
    /// names that field, so nothing is written.
    /// </summary>
    private void InsertScanIdInCustomNumericField(ScanningAsset asset, IDbConnection connection)
    {
    }
}
