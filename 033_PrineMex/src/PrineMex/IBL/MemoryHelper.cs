using System;

namespace PrineMex.IBL;

/// <summary>
/// Collects the garbage of every generation and waits for the finalizers, as the cleanup asks.
/// </summary>
public class MemoryHelper : IMemoryHelper
{
    public void ForceGarbageCollector()
    {
        GC.Collect();
        GC.WaitForPendingFinalizers();
        GC.Collect();
    }
}
