using System;

namespace PrineMex.Utilities.Jobs;

/// <summary>
/// Handed to each run of a job.
/// </summary>
public class JobExecutionResultEventArgs : EventArgs
{
}
