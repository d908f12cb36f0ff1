using System.Net;

namespace PrineMex.Utilities.BaseClasses;

/// <summary>
/// An IPv4 address of this machine with its subnet mask.
/// </summary>
public class IPv4AndMask
{
    public IPAddress IPv4Address { get; set; }

    public IPAddress SubnetMask { get; set; }
}
