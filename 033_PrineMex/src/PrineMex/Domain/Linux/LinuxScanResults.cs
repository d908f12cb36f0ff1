using System.Collections.Generic;

namespace PrineMex.Domain.Linux;

/// <summary>
/// A Linux scan in the older format (over SSH, or from an agent before the current format): its sections as
/// LinuxScanningRepository saves them, each item's fields as the columns of its table.
/// </summary>
public class DeprecatedLinuxScanResult
{
    /// <summary>
    /// Only System starts non-null. SmBiosInfo and the lists stay null unless set, so readers must
    /// check each for null.
    /// </summary>
    public LinuxSystemInfo System { get; set; } = new LinuxSystemInfo();
    public LinuxSmBiosInfo SmBiosInfo { get; set; }
    public List<LinuxHardDisk> HardDisks { get; set; }
    public List<LinuxSoftware> Software { get; set; }
    public List<LinuxVolume> Volumes { get; set; }
    public List<LinuxSoundCard> SoundCards { get; set; }
    public List<LinuxOpticalDrive> OpticalDrives { get; set; }
    public List<LinuxNetworkDetection> NetworkDetection { get; set; }
    /// <summary>
    /// Graphics cards use the PCI card shape, so both lists have the same fields.
    /// </summary>
    public List<LinuxPciCard> GraphicsCards { get; set; }
    public List<LinuxPciCard> PciCards { get; set; }
}

/// <summary>
/// A Linux agent's scan in the current format: the older sections and what the current agents add.
/// </summary>
public class LinuxScanResult : DeprecatedLinuxScanResult
{
    /// <summary>
    /// Only the current format carries the agent version.
    /// </summary>
    public string LsAgentVersion { get; set; }
}

public class LinuxSystemInfo
{
    public string NetworkNodeHostname { get; set; }
    public string KernelName { get; set; }
    public string KernelRelease { get; set; }
    public string KernelVersion { get; set; }
    public string MachineHardwareName { get; set; }
    public string ProcessorType { get; set; }
    public string HardwarePlatform { get; set; }
    public string OperatingSystem { get; set; }
    public string OsRelease { get; set; }
    public string Serial { get; set; }
    public string Manufacturer { get; set; }
    /// <summary>
    /// Memory stays text as reported, while CpuCount is a number. An unset CpuCount reads as 0, not
    /// as absent.
    /// </summary>
    public string TotalMemory { get; set; }
    public int CpuCount { get; set; }
    public string CpuName { get; set; }
}

/// <summary>
/// The SMBIOS structures of a Linux computer (dmidecode).
/// </summary>
public class LinuxSmBiosInfo
{
    public SMBiosItem SystemInfo { get; set; }
    public SMBiosItem BootStatus { get; set; }
    public SMBiosItem BaseBoardInfo { get; set; }
    public SMBiosItem BiosBiosInfo { get; set; }
    public SMBiosItem MemoryControllerInfo { get; set; }
    public SMBiosItem Enclosure { get; set; }
    /// <summary>
    /// Processors and memory modules and devices can be several, so they are lists. Each other
    /// structure appears once.
    /// </summary>
    public List<SMBiosItem> ProcessorInfo { get; set; }
    public List<SMBiosItem> MemoryModuleInfo { get; set; }
    public List<SMBiosItem> MemoryDeviceInfo { get; set; }
}

public class LinuxHardDisk
{
    public string Filesystem { get; set; }
    /// <summary>
    /// Sizes and the percentage are kept as reported, not parsed. This matches MacHardDisk.
    /// </summary>
    public string Size { get; set; }
    public string Used { get; set; }
    public string Available { get; set; }
    public string Percentage { get; set; }
    public string MountedOn { get; set; }
}

public class LinuxSoftware
{
    public string Name { get; set; }
    public string Version { get; set; }
    public string Release { get; set; }
    public string Architecture { get; set; }
    public string InstallDate { get; set; }
}

public class LinuxVolume
{
    public string Type { get; set; }
    public string Size { get; set; }
    public string Mounted { get; set; }
    public string Path { get; set; }
    public string MountPoint { get; set; }
    public string Label { get; set; }
}

public class LinuxSoundCard
{
    public string Name { get; set; }
    public string Manufacturer { get; set; }
    public string Parent { get; set; }
}

public class LinuxOpticalDrive
{
    public string Vendor { get; set; }
    public string Path { get; set; }
    public string Product { get; set; }
    public string Bus { get; set; }
    public string Mount { get; set; }
}

public class LinuxNetworkDetection
{
    public string Name { get; set; }
    public string LinkEncap { get; set; }
    public string Mac { get; set; }
    public string Ip4 { get; set; }
    public string Ip6 { get; set; }
    public string Broadcast { get; set; }
    public string Mask { get; set; }
    public string Scope { get; set; }
    public string Gateway { get; set; }
}

public class LinuxPciCard
{
    public string Name { get; set; }
    public string Manufacturer { get; set; }
    public string SubsystemName { get; set; }
    public string SubsystemManufacturer { get; set; }
    public string Type { get; set; }
    public string DeviceId { get; set; }
}
