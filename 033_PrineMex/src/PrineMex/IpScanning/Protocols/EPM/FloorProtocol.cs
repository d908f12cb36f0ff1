namespace PrineMex.IpScanning.Protocols.EPM;

/// <summary>
/// A valid value for floors in MSRPCTowerInformation objects
/// </summary>
public enum FloorProtocol : byte
{
    /// <summary>
    /// Values are numbered by hand and stored as bytes: TCP 7, UDP 8, IP 9, NamedPipes 16, NetBIOS
    /// 17, UUID 13. Source order is not value order, so do not add a member without an explicit
    /// number.
    /// </summary>
    DOD_TCP = 7,
    DOD_UDP,
    DOD_IP,
    NamedPipes = 16,
    NetBIOS,
    UUID = 13
}
