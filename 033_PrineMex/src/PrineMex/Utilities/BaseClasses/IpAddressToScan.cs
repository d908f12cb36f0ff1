namespace PrineMex.Utilities.BaseClasses;

/// <summary>
/// An IP address waiting for its scan, with how it is to be scanned.
/// </summary>
public class IpAddressToScan
{
    public string IPToPing { get; set; }

    public int PingTimeOut { get; set; }

    public bool Dontping { get; set; }

    public bool IPIgnoreWindows { get; set; }

    public bool IPIgnoreKnownWindows { get; set; }

    public bool NoSsh { get; set; }

    public int SshPort { get; set; }

    public int SipPort { get; set; }

    public bool SavePingedIP { get; set; }

    public ScanMethod ScanMethod { get; set; }

    public string ScanMethodDescription { get; set; }

    public bool ForceFullRescan { get; set; }

    /// <summary>
    /// Found by the ping, when the address answers.
    /// </summary>
    public string MacAddress { get; set; }
}
