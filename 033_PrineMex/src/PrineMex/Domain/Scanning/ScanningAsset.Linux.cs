using System.Collections.Generic;
using PrineMex.Domain.Linux;

namespace PrineMex.Domain.Scanning;

public partial class ScanningAsset
{
    /// <summary>
    /// What a Linux scan in the older format found, saved by LinuxScanningRepository.
    /// </summary>
    public DeprecatedLinuxScanResult DeprecatedLinuxScanResult { get; set; }

    /// <summary>
    /// The disks a Linux scan listed, let go once the asset is saved.
    /// </summary>
    public List<LinuxHardDisk> HardDisks { get; set; }
}
