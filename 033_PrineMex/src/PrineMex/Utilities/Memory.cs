using System;
using PrineMex.BL;

namespace PrineMex.Utilities;

public static class Memory
{
    /// <summary>
    /// Collects the garbage of every generation after a large piece of work, unless the setting NoGCCollect is 1.
    /// </summary>
    public static void ForceGarbageCollector(IScanConfig scanConfig)
    {
        if (!scanConfig.NoGCCollect)
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
    }
}
