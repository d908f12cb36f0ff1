using System;
using System.Collections.Concurrent;
using System.Linq;
using System.ServiceProcess;
using PrineMex.Logging;

// What the start and the configuration ask of ServiceStart beside its own file.
internal sealed partial class ServiceStart
{
    /// <summary>
    /// The OS codes whose rows were already brought up to date in this process.
    /// </summary>
    public static ConcurrentDictionary<string, string> ProcessedOsCodes { get; } = new ConcurrentDictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);

    /// <summary>
    /// On an installation with SQL LocalDB, sees that its service (RalvorixLocalDbService) is there
    /// and running, starting it when it is stopped.
    /// </summary>
    private void EnsureSqlLocalDbRunsAsService()
    {
        try
        {
            var service = ServiceController.GetServices().FirstOrDefault(x => x.ServiceName == "RalvorixLocalDbService");
            if (service == null)
                Logger.LogSection(LogSection.Starting, LogLevel.Debug, "RalvorixLocalDbService not found");
            else if (service.Status == ServiceControllerStatus.Stopped)
                StartLocalDbService();
        }
        catch (Exception exception)
        {
            Logger.LogSection(LogSection.Starting, LogLevel.Debug, exception, "RalvorixLocalDbService");
        }
    }
}
