namespace PrineMex.Domain.Enums;

/// <summary>
/// The asset fields whose changes are tracked by source (recognition, agent, scanner...).
/// </summary>
public enum AssetField
{
    AssetName, DeviceType, Manufacturer, Model, SerialNumber, OsCode, Version, BuildNumber
}

/// <summary>
/// Where the value of an asset field last came from.
/// </summary>
public enum AssetChangeSource
{
    Scanner, Uploaded, Recognition, AgentAddress, DnsSd, Upnp
}

/// <summary>
/// The operating system a software title is for (tblSoftwareUni.OSType).
/// </summary>
public enum OsType
{
    Unknown, Windows, Linux, Mac, ChromeOS, Other, AnyOS
}
