using System.Collections.Generic;
using PrineMex.IBL;
using PrineMex.Utilities.BaseClasses;

namespace PrineMex.BL;

/// <summary>
/// Each list goes with the lock object of the matching name.
/// </summary>
public class ThreadListManager : IThreadListManager
{
    public object LockMyThreadList { get; } = new object();

    public object LockIpThreadList { get; } = new object();

    public List<ScanThread> MyThreadList { get; } = new List<ScanThread>();

    public List<ScanThread> IpThreadList { get; } = new List<ScanThread>();
}
