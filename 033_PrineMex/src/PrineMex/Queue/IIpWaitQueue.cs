using PrineMex.Utilities.BaseClasses;
using PrineMex.Utilities.Collections;

namespace PrineMex.Queue;

/// <summary>
/// The IP addresses waiting for their scan, prioritised ones (0) first.
/// </summary>
public interface IIpWaitQueue : IPriorityQueue<IpAddressToScan>
{
}
