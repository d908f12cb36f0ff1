using System.Data;

namespace PrineMex.IDL.Repositories;

/// <summary>
/// The deployment schedules (tsysPackageSchedule) that a scanning server runs.
/// </summary>
public interface ISystemPackageScheduleRepository
{
    /// <summary>
    /// The schedules the server queues (its assets are sorted out later), one row a schedule with
    /// the columns of tsysPackageSchedule.
    /// </summary>
    DataTable GetDeploymentSchedules(string serverName);
}
