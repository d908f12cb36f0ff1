// What DiContainer registers beside the installation's notifications and the performance counter scan (the
// notifications' source, the performance counters' reader of other Windows machines): no file of the first commit
// calls these, so each is the thinnest type that lets the container build and verify.

namespace PrineMex.IBL
{
    public interface ILocalInstallationNotifications { }
}

namespace PrineMex.BL
{
    using PrineMex.IBL;
    using PrineMex.IBL.PerformanceCounters;

    public class LocalInstallationNotifications : ILocalInstallationNotifications { }
    public class PerformanceCountersAgent : IPerformanceCountersAgent { }
}

namespace PrineMex.IBL.PerformanceCounters
{
    public interface IPerformanceCountersAgent { }
}
