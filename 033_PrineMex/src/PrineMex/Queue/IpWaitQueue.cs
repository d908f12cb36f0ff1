using PrineMex.Utilities.BaseClasses;
using PrineMex.Utilities.Collections;

namespace PrineMex.Queue;

public class IpWaitQueue : PriorityQueue<IpAddressToScan>, IIpWaitQueue
{
    /// <summary>
    /// One queue for each priority from 0 through ComputerQueue.NormalQueue.
    /// </summary>
    public IpWaitQueue()
        : base((int)ComputerQueue.NormalQueue)
    {
    }
}
