namespace PrineMex.Domain.Recognition;

/// <summary>
/// What a NetBIOS probe captured of a device, for its recognition.
/// </summary>
public class NetbiosData
{
    public string HostName { get; set; }
    public string NameInDomain { get; set; }
}

/// <summary>
/// What an SMB probe captured of a device (its server's system and LAN manager), for its recognition.
/// </summary>
public class SmbData
{
    public string NativeOs { get; set; }
    public string NativeLM { get; set; }
}
