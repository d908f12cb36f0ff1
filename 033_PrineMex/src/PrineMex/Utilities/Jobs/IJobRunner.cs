using System.Collections.Generic;

namespace PrineMex.Utilities.Jobs;

/// <summary>
/// Runs the service's jobs, each on its interval, until it is disposed.
/// </summary>
public interface IJobRunner
{
    void AddJobs(IEnumerable<IJobDefinition> jobs);
}
