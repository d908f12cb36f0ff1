using System;

namespace PrineMex.Utilities.Jobs;

/// <summary>
/// The base of the service's jobs.
/// </summary>
public abstract class JobDefinition : IJobDefinition
{
    /// <summary>
    /// Interval is fixed once built; InitialDelay stays null and TriggerOnStartup false unless
    /// given, and a subclass may change either later.
    /// </summary>
    protected JobDefinition(TimeSpan interval, TimeSpan? initialDelay = null, bool triggerOnStartup = false)
    {
        Interval = interval;
        InitialDelay = initialDelay;
        TriggerOnStartup = triggerOnStartup;
    }

    public TimeSpan Interval { get; }

    public TimeSpan? InitialDelay { get; protected set; }

    public bool TriggerOnStartup { get; protected set; }

    public abstract void Execute(JobExecutionResultEventArgs e);
}
