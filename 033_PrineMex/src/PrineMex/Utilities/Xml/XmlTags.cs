namespace PrineMex.Utilities.Xml;

/// <summary>
/// The elements of a scan file's details section, named as in the file.
/// </summary>
public enum XmlTags
{
    AgentEngine, AgentVersion, AssetType, AssetUnique, Bias, ComputerManufacturer, Computername, Description,
    Domain, IpAddress, IsAzureAdJoined, LoggedOn, LoggedOnUserSid, LsAgentVersion, MAC, OSBuildNumber,
    OSVersion, OScode, PartOfDomain, SerialNumber, Uptime, User, UserDomain, UserUpn, WindowsModel,
    WindowsServicePack, WmiScanSuccess
}
