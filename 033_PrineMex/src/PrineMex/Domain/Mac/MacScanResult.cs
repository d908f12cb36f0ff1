using System;
using System.Collections.Generic;
using PrineMex.Domain.Softwares;

namespace PrineMex.Domain.Mac;

/// <summary>
/// A Mac agent's scan (JSON): the system profiler's sections as text, as the agent sends them;
/// yes/no flags stay "yes"/"no".
/// </summary>
public class MacScanResult
{
    /// <summary>
    /// This is the same field a current-format Linux scan carries.
    /// </summary>
    public string LsAgentVersion { get; set; }
    public MacHwOverview MacHwOverview { get; set; }
    public MacOsInfo MacOSInfo { get; set; }
    public List<MacApplication> MacApplicationList { get; set; }
    public List<MacDiscBurning> MacDiscBurning { get; set; }
    public List<MacDisplayDataType> MacDisplays { get; set; }
    public List<MacFireWire> MacFireWires { get; set; }
    public List<MacHardDisk> MacHardDisks { get; set; }
    public List<MacMemory> MacMemories { get; set; }
    public List<MacModem> MacModems { get; set; }
    public List<MacNetwork> MacNetworks { get; set; }
    public List<MacNetworkVolume> MacNetworkVolumes { get; set; }
}

public class MacHwOverview
{
    public string MachineName { get; set; }
    public string MachineModel { get; set; }
    public string CPUType { get; set; }
    /// <summary>
    /// Counts and speeds stay text as the agent sends them, so parse them before any arithmetic.
    /// </summary>
    public string NrOfCPUs { get; set; }
    public string CPUSpeed { get; set; }
    public string L2CachePerCPU { get; set; }
    public string Memory { get; set; }
    public string BusSpeed { get; set; }
    public string BootROMVersion { get; set; }
    public string SerialNumber { get; set; }
    public string Packages { get; set; }
    public string PlatformUUID { get; set; }
    public string SMCVersionSystem { get; set; }
}

/// <summary>
/// The Mac's operating system: from the scan, and as stored (tblMacOSInfo).
/// </summary>
public class MacOsInfo
{
    /// <summary>
    /// Id, AssetId and LastChanged belong to the stored row; the other fields are the scanned text.
    /// </summary>
    public int Id { get; set; }
    public int AssetId { get; set; }
    public DateTime LastChanged { get; set; }
    public string SystemVersion { get; set; }
    public string KernelVersion { get; set; }
    public string BootVolume { get; set; }
    public string BootMode { get; set; }
    public string ComputerName { get; set; }
    public string UserName { get; set; }
    public string SecureVirtualMemory { get; set; }
    /// <summary>
    /// This flag stays "yes"/"no" text like the others, not a bool.
    /// </summary>
    public string SixtyFourBitKernelAndExts { get; set; }
}

/// <summary>
/// An application on a Mac, from the scan and as stored (tblMacApplications), with its title (tblSoftwareUni).
/// </summary>
public class MacApplication
{
    public int Id { get; set; }
    public int AssetId { get; set; }
    /// <summary>
    /// SoftwareUniId and SoftwareUni both point at the title, and nothing here keeps them in step.
    /// </summary>
    public int SoftwareUniId { get; set; }
    public SoftwareUni SoftwareUni { get; set; }
    public string Version { get; set; }
    public string Description { get; set; }
    public string Path { get; set; }
    public string RuntimeEnvironment { get; set; }
    /// <summary>
    /// These three are nullable, so null means no value. It is not the same as 0 or false.
    /// </summary>
    public DateTime? InstallDate { get; set; }
    public long? CatalogSoftwareId { get; set; }
    public bool? Has64BitIntelCode { get; set; }
    /// <summary>
    /// This is not nullable, so an unset value is DateTime.MinValue.
    /// </summary>
    public DateTime LastChanged { get; set; }
}

public class MacDiscBurning
{
    public string Name { get; set; }
    public string Firmware { get; set; }
    public string Interconnect { get; set; }
    public string BurnSupport { get; set; }
    public string BurnUnderrunProt { get; set; }
    public string Cache { get; set; }
    public string CDWrite { get; set; }
    public string DVDWrite { get; set; }
    public string Media { get; set; }
    public string ReadDVD { get; set; }
    public string WriteStrategies { get; set; }
}

/// <summary>
/// A graphics card and the displays on it.
/// </summary>
public class MacDisplayDataType
{
    public string Name { get; set; }
    /// <summary>
    /// This starts as an empty list, so adding needs no null check unless it is set to null.
    /// </summary>
    public List<MacDisplay> displays { get; set; } = new List<MacDisplay>();
}

public class MacDisplay
{
    public string DeviceType { get; set; }
    public string DisplayType { get; set; }
    public string BuiltIn { get; set; }
    public string Depth { get; set; }
    public string Main { get; set; }
    public string Mirror { get; set; }
    public string Online { get; set; }
    public string Resolution { get; set; }
    public string CoreImage { get; set; }
    public string QuartzExtreme { get; set; }
}

public class MacFireWire
{
    public string Name { get; set; }
    public string MaxSpeed { get; set; }
}

public class MacHardDisk
{
    /// <summary>
    /// This has the same fields as LinuxHardDisk.
    /// </summary>
    public string Filesystem { get; set; }
    public string Size { get; set; }
    public string Used { get; set; }
    public string Available { get; set; }
    public string Percentage { get; set; }
    public string MountedOn { get; set; }
}

public class MacMemory
{
    public string Name { get; set; }
    public string Size { get; set; }
    public string Speed { get; set; }
    public string Type { get; set; }
    public string Status { get; set; }
}

public class MacModem
{
    public string Model { get; set; }
    public string InterfaceType { get; set; }
    public string Modulation { get; set; }
    public string HwVersion { get; set; }
    public string DriverInfo { get; set; }
    public string CountryInfo { get; set; }
}

/// <summary>
/// A network service of the Mac; a router is the gateway of its addresses.
/// </summary>
public class MacNetwork
{
    public string Name { get; set; }
    public string ServiceOrder { get; set; }
    public string Hardware { get; set; }
    public string BSDDeviceName { get; set; }
    public string Type { get; set; }
    /// <summary>
    /// Ethernet, IPv4 and IPv6 have no default and stay null unless set. Only the lists inside
    /// IpInfo start empty.
    /// </summary>
    public EthernetInfo Ethernet { get; set; }
    public IpInfo IPv4 { get; set; }
    public IpInfo IPv6 { get; set; }

    public class EthernetInfo
    {
        public string MacAddress { get; set; }
    }

    public class IpInfo
    {
        /// <summary>
        /// Both lists start empty, never null unless set so.
        /// </summary>
        public List<string> Addresses { get; set; } = new List<string>();
        public List<string> SubnetMasks { get; set; } = new List<string>();
        /// <summary>
        /// A service has a single router, while it can have several addresses and masks.
        /// </summary>
        public string Router { get; set; }
    }
}

public class MacNetworkVolume
{
    public string Name { get; set; }
    public string AutoMounted { get; set; }
    public string mntfromname { get; set; }
    public string Fsmtnonname { get; set; }
    public string Fstypename { get; set; }
}
