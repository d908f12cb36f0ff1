using System.Collections.Generic;

namespace PrineMex.Domain.Citrix;

/// <summary>
/// A XenServer pool, its hosts and their network interfaces.
/// </summary>
public class CitrixPool
{
    public List<CitrixHost> Hosts { get; set; } = new List<CitrixHost>();
}

public class CitrixHost
{
    public bool IsMaster { get; set; }
    public List<CitrixPhysicalInterface> PhysicalInterfaces { get; set; } = new List<CitrixPhysicalInterface>();
}

public class CitrixPhysicalInterface
{
    public string Ip { get; set; }
    public string Mac { get; set; }
}

/// <summary>
/// How logging on to a XenServer went (NotReachable: no answer from its API).
/// </summary>
public enum CitrixConnectionResult
{
    Success, WrongUserPass, HostIsSlave, NoPolicies, NotReachable
}
