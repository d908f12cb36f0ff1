namespace PrineMex.Utilities.BaseClasses;

/// <summary>
/// An asset's type, stored as the number in tblAssets.Assettype and tsysAssetTypes. Names that
/// mean the same type share its number.
/// </summary>
public enum AssetTypes
{
    /// <summary>
    /// The number is what is stored, so an existing value must not change. Aliases share a number,
    /// and ToString of such a value may give any of its names.
    /// </summary>
    Windows = -1,
    Unknown = 0, NoType = Unknown,
    Printer = 1,
    Router = 2, CiscoRouter = Router,
    Device = 3,
    Switch = 4, CiscoSwitch = Switch,
    Firewall = 5,
    NetworkDevice = 6, Network = NetworkDevice,
    NetworkPrintServer = 7,
    NonregisteredDevice = 8,
    UnclassifiedNonWindows = 9,
    Unix = 10,
    Linux = 11, Linux_Host = Linux,
    XenServer = 12, CitrixXenServer = XenServer,
    Mac = 13, MacOSX = Mac,
    CitrixPool = 14,
    VmwareGuest = 15,
    VMwareVirtualPlatform = 16,
    vCenter = 17,
    VMware = 18, ESX = VMware, Esx = VMware, VMwareESXi = VMware,
    VoIPPhone = 19, Voip = VoIPPhone, IPPhone = VoIPPhone,
    SipGateway = 20,
    IPCamera = 21,
    Nas = 22,
    SAN = 23,
    iLO = 24,
    WebServer = 25,
    MailServer = 26,
    FtpServer = 27,
    Sonos = 28,
    Chromecast = 29,
    ChromecastDisplay = 30,
    ChromecastGoogleTv = 31,
    ComputerAws = 32,
    Datacenter = 33,
    iDevice = 68,
    HyperVGuestComputer = 92,
    ChromeOS = 200, SAIL_Chrome_OS_Device = ChromeOS,
    Monitor = 208
}
