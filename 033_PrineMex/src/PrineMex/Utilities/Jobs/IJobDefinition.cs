using System;

namespace PrineMex.Utilities.Jobs;

/// <summary>
/// A job of the service: what it does, and when the <see cref="IJobRunner"/> runs it.
/// </summary>
public interface IJobDefinition
{
    /// <summary>
    /// The time from the end of one run to the start of the next.
    /// </summary>
    TimeSpan Interval { get; }

    /// <summary>
    /// The wait before the first run when it is not run at startup; the interval when unset.
    /// </summary>
    TimeSpan? InitialDelay { get; }

    bool TriggerOnStartup { get; }

    void Execute(JobExecutionResultEventArgs e);
}
