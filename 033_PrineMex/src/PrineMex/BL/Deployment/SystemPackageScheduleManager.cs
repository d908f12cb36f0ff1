using System.Data;
using PrineMex.IDL.Repositories;
using PrineMex.Utilities.Data;

namespace PrineMex.BL.Deployment;

/// <summary>
/// The deployment schedules that a scanning server handles.
/// </summary>
public interface ISystemPackageScheduleManager
{
    DataTable GetDeploymentSchedulesToHandle(string serverName);

    DataTable GetDeploymentSchedulesToHandleV2(string serverName);
}

/// <summary>
/// Every schedule that is due to be queued: the timed and after-scan ones, and the run-now ones
/// that have not run yet (no LastRun), for both deployment logics alike.
/// </summary>
public class SystemPackageScheduleManager : ISystemPackageScheduleManager
{
    private readonly ISystemPackageScheduleRepository repository;

    public SystemPackageScheduleManager(ISystemPackageScheduleRepository repository) => this.repository = repository;

    public DataTable GetDeploymentSchedulesToHandle(string serverName) => repository.GetDeploymentSchedules(serverName);

    public DataTable GetDeploymentSchedulesToHandleV2(string serverName) => repository.GetDeploymentSchedules(serverName);
}

/// <summary>
/// What the deployment asks of the database beside IDB: the reports that a schedule deploys to
/// (a report is a view of that name), and a connection to a connection string of its own.
/// </summary>
public static class DeploymentDb
{
    /// <summary>
    /// A closed connection to the connection string; the line and member name the caller.
    /// </summary>
    public static IDbConnection NewDbConnection(this IDB db, string connectionString, int line, string member) => db.NewDbConnection(connectionString);

    /// <summary>
    /// A built-in report (web30rep..., web40rep..., web50rep...).
    /// </summary>
    public static string GetReportSQL(this IDB db, string reportQuery) => "SELECT * FROM [" + reportQuery.Replace("]", "]]") + "]";

    /// <summary>
    /// A report of the user's own; its parameters are the schedule's and @server.
    /// </summary>
    public static string GetNoReportSQL(this IDB db, string reportQuery) => db.GetReportSQL(reportQuery);
}
