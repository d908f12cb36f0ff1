using PrineMex.Domain.Linux;

namespace PrineMex.Domain.Scanning;

public partial class ScanningAsset
{
    /// <summary>
    /// What a Linux scan in the older format found, saved by LinuxScanningRepository.
    /// </summary>
    public DeprecatedLinuxScanResult DeprecatedLinuxScanResult { get; set; }
}
