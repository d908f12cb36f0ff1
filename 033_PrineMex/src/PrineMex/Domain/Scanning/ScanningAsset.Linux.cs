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

    /// <summary>
    /// How sudo is used on the Linux host of the SSH login.
    /// </summary>
    public Utilities.DataSource.Sudo Sudo { get; set; }
}
