using System;
using System.Collections.Generic;
using System.Threading;
using PrineMex.Logging;

namespace PrineMex.Utilities.Jobs;

/// <summary>
/// Runs each job on a background thread of its own: at once when it triggers on startup, otherwise
/// after its initial delay (its interval when it has none), then an interval after each run ends,
/// so that no job overlaps itself. A run that throws is logged and the job runs on. Disposing the
/// runner (the container does, on the service stop) ends the waits; a run under way finishes.
/// </summary>
public sealed class JobRunner : IJobRunner, IDisposable
{
    private readonly ManualResetEvent stopped = new ManualResetEvent(false);

    public void AddJobs(IEnumerable<IJobDefinition> jobs)
    {
        foreach (var job in jobs)
        {
            var name = job.GetType().Name;
            Logger.LogSection(LogSection.ServiceManager, LogLevel.Info, $"Starting job {name}, every {job.Interval}");
            new Thread(() => Run(job, name)) { IsBackground = true, Name = name }.Start();
        }
    }

    public void Dispose() => stopped.Set();

    private void Run(IJobDefinition job, string name)
    {
        var wait = job.TriggerOnStartup ? TimeSpan.Zero : job.InitialDelay ?? job.Interval;
        while (!stopped.WaitOne(wait))
        {
            try
            {
                Logger.LogSection(LogSection.ServiceManager, LogLevel.Debug, "Running job " + name);
                job.Execute(new JobExecutionResultEventArgs());
            }
            catch (Exception ex)
            {
                Logger.Error("Error running job " + name, ex);
            }

            wait = job.Interval;
        }
    }
}
