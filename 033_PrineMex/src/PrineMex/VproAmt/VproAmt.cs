using System.Data;
using PrineMex.Domain.Scanning;
using PrineMex.Logging;

namespace PrineMex.VproAmt;

/// <summary>
/// The Intel vPro AMT state of a Windows computer, read over its WMI. The read is in no file of the first commit
/// (only the states, ProvisioningState): the scan logs that it reads nothing.
/// </summary>
public static class VproAmt
{
    public static void GetVproAMT(ScanningAsset asset, IDbConnection connection) =>
        Logger.LogSection(LogSection.Scanning, LogLevel.Debug, asset, "Intel vPro AMT is not read.");
}
