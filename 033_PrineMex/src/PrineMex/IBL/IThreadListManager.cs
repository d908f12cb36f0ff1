using System.Collections.Generic;
using PrineMex.Utilities.BaseClasses;

namespace PrineMex.IBL;

/// <summary>
/// The running computer scans (MyThreadList) and IP scans, each list changed under its lock.
/// </summary>
public interface IThreadListManager
{
    object LockMyThreadList { get; }

    object LockIpThreadList { get; }

    List<ScanThread> MyThreadList { get; }

    List<ScanThread> IpThreadList { get; }
}
