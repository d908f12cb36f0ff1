using System.Data;
using System.Linq;
using PrineMex.Domain.Enums;
using PrineMex.Utilities;
using PrineMex.Utilities.Data;

namespace PrineMex.DL.Infrastructure;

/// <summary>
/// The service's own statements on the installation's settings and bookkeeping tables, each run on
/// the connection given. The two date members give T-SQL expressions to build conditions with.
/// </summary>
public interface ISqlRepository
{
    string GetCurrentDateSql { get; }

    /// <summary>
    /// The database's time moved by the days, e.g. "DATEADD(day, -14, GETDATE())".
    /// </summary>
    string GetCurrentDateCondition(int days);

    DataTable GetTsysConfigData(IDB db, IDbConnection conn);

    void UpdateTsysConfig(IDB db, IDbConnection conn, string serverName, int schemaVersion);

    void UpdateServiceOnlyTsysConfig(IDB db, IDbConnection conn, string serverName, int schemaVersion, string licenseKey);

    void UpdateActionPath(IDB db, IDbConnection conn, string serverName);

    void UpdateDefaultPackageShare(IDB db, IDbConnection conn, string serverName);

    void UpdateTsysConfigUpdateDate(IDB db, IDbConnection conn);

    DataTable GetTsysUpdateData(IDB db, IDbConnection conn);

    void InsertTsysUpdate(IDB db, IDbConnection conn);

    void UpdateAsServersUpdateDate(IDB db, IDbConnection conn);

    void InsertMissingDefaultGroups(IDB db, IDbConnection conn);

    void InsertMissingTblAssetCustom(IDB db, IDbConnection conn);

    void DeleteEmptyOUUsers(IDB db, IDbConnection conn);

    void RemoveOldCurrentScans(IDB db, IDbConnection conn, string serverName);

    void ClearQueueForServer(IDB db, IDbConnection conn, string serverName);

    DataTable GetTsysAsServer(IDB db, IDbConnection conn, string serverName);

    int GetNumberOfServers(IDB db, IDbConnection conn);

    DataTable GetPackageScheduleIds(IDB db, IDbConnection conn, string serverName);

    void InsertPackageExecutionForPackageSchedule(IDB db, IDbConnection conn, int packageScheduleId, string serverName);

    DataTable GetPackageExecutionIds(IDB db, IDbConnection conn, string serverName);

    void UpdatePackageExecution(IDB db, IDbConnection conn, int executionId, string serverName);

    void DeleteOldPackageExecutions(IDB db, IDbConnection conn);

    object GetSadduserColumn(IDB db, IDbConnection conn);

    void AddMissingTSysASServersDisabledADColumns(IDB db, IDbConnection conn);

    InstallationMode GetInstallationMode(IDB db, IDbConnection conn);

    void UpdateInstallationMode(IDB db, IDbConnection conn, InstallationMode mode);

    int GetCloudConfigurationCount(IDB db, IDbConnection conn);

    bool IsAdminLoginEnabled(IDB db, IDbConnection conn);

    void TruncateDeviceRecognition(IDB db, IDbConnection conn);

    void TruncateRecognitionQueue(IDB db, IDbConnection conn);

    void WriteServiceStatus(IDB db, string serverName, long totalProcessed);

    object GetFirstTsysWarranty(IDB db, IDbConnection conn);

    int GetAdObjectId(IDB db, IDbConnection conn, string samAccountName, string domain);

    void UpdateAdObjectLastScanned(IDB db, IDbConnection conn, int adObjectId);

    void UpdateAdObjectId(IDB db, IDbConnection conn, int adObjectId, string username, string domain);

    DataTable GetAdObjectRelations(IDB db, IDbConnection conn, int adObjectId);

    DataTable GetAdObject(IDB db, IDbConnection conn, int adObjectId);

    void DeleteAdObjectRelation(IDB db, IDbConnection conn, int parent, int child);

    void InsertAdObjectRelation(IDB db, IDbConnection conn, int parent, int child);

    int GetEmailAddressCount(IDB db, IDbConnection conn, string email);

    void SetEmailForUser(IDB db, IDbConnection conn, string email, int userId);
}

public class SqlRepository : ISqlRepository
{
    // The asset group every installation has: the network assets that IP scans fill.
    private static readonly string[] DefaultGroups = { "Network assets" };

    public string GetCurrentDateSql => "GETDATE()";

    public string GetCurrentDateCondition(int days) => $"DATEADD(day, {days}, GETDATE())";

    public DataTable GetTsysConfigData(IDB db, IDbConnection conn) => db.ExecuteDataset(conn, "SELECT * FROM tsysConfig");

    /// <summary>
    /// A new installation's settings: the schema version, and the actions and package shares on this server.
    /// </summary>
    public void UpdateTsysConfig(IDB db, IDbConnection conn, string serverName, int schemaVersion)
    {
        db.ExecuteNonQuery(conn, "UPDATE tsysConfig SET Schemaversion = @v", db.NewDBParameter("@v", schemaVersion));
        UpdateActionPath(db, conn, serverName);
        UpdateDefaultPackageShare(db, conn, serverName);
    }

    /// <summary>
    /// As <see cref="UpdateTsysConfig"/>, for an installation of the service alone, with the licence key it came with.
    /// </summary>
    public void UpdateServiceOnlyTsysConfig(IDB db, IDbConnection conn, string serverName, int schemaVersion, string licenseKey)
    {
        UpdateTsysConfig(db, conn, serverName, schemaVersion);
        db.ExecuteNonQuery(conn, "DELETE FROM tblConfiguration WHERE Setting = 'license'; INSERT INTO tblConfiguration (Setting, Value) VALUES ('license', @k)",
            db.NewDBParameter("@k", licenseKey.Trim()));
    }

    public void UpdateActionPath(IDB db, IDbConnection conn, string serverName) =>
        db.ExecuteNonQuery(conn, "UPDATE tsysConfig SET actionpath = @p", db.NewDBParameter("@p", $@"\\{serverName}\PrineMex$\Actions"));

    public void UpdateDefaultPackageShare(IDB db, IDbConnection conn, string serverName) =>
        db.ExecuteNonQuery(conn, "UPDATE tsysConfig SET DefaultPackageShare = @p", db.NewDBParameter("@p", $@"\\{serverName}\PrineMex$\Packages"));

    public void UpdateTsysConfigUpdateDate(IDB db, IDbConnection conn) => db.ExecuteNonQuery(conn, "UPDATE tsysUpdate SET Config = GETDATE()");

    public DataTable GetTsysUpdateData(IDB db, IDbConnection conn) => db.ExecuteDataset(conn, "SELECT * FROM tsysUpdate");

    public void InsertTsysUpdate(IDB db, IDbConnection conn) => db.ExecuteNonQuery(conn, "INSERT INTO tsysUpdate (Config) VALUES (GETDATE())");

    public void UpdateAsServersUpdateDate(IDB db, IDbConnection conn) => db.ExecuteNonQuery(conn, "UPDATE tsysUpdate SET AsServers = GETDATE()");

    public void InsertMissingDefaultGroups(IDB db, IDbConnection conn)
    {
        foreach (var group in DefaultGroups)
        {
            db.ExecuteNonQuery(conn, "INSERT INTO tblAssetGroups (AssetGroup) SELECT @n WHERE NOT EXISTS (SELECT 1 FROM tblAssetGroups WHERE AssetGroup = @n)",
                db.NewDBParameter("@n", group));
        }
    }

    /// <summary>
    /// Gives every asset without custom fields its (empty, active) row.
    /// </summary>
    public void InsertMissingTblAssetCustom(IDB db, IDbConnection conn) =>
        db.ExecuteNonQuery(conn, "INSERT INTO tblAssetCustom (AssetID, State) SELECT AssetID, @s FROM tblAssets WHERE AssetID NOT IN (SELECT AssetID FROM tblAssetCustom WHERE AssetID IS NOT NULL)",
            db.NewDBParameter("@s", AssetCustomStateEnum.Active));

    /// <summary>
    /// Removes the users of organisational units that have no user name.
    /// </summary>
    public void DeleteEmptyOUUsers(IDB db, IDbConnection conn) => db.ExecuteNonQuery(conn, "DELETE FROM tblADusers WHERE username IS NULL OR username = ''");

    public void RemoveOldCurrentScans(IDB db, IDbConnection conn, string serverName) =>
        db.ExecuteNonQuery(conn, "DELETE FROM tsysCurrentScans WHERE scanserver = @s", db.NewDBParameter("@s", serverName));

    /// <summary>
    /// Removes the server's scans in progress (the scan progress writes the ones still running again) and
    /// takes back the request to clear its queue.
    /// </summary>
    public void ClearQueueForServer(IDB db, IDbConnection conn, string serverName) =>
        db.ExecuteNonQuery(conn, "DELETE FROM tsysCurrentScans WHERE scanserver = @s; UPDATE tsysASServers SET ClearQueue = 0 WHERE Servername = @s",
            db.NewDBParameter("@s", serverName));

    public DataTable GetTsysAsServer(IDB db, IDbConnection conn, string serverName) =>
        db.ExecuteDataset(conn, "SELECT * FROM tsysASServers WHERE Servername = @s", db.NewDBParameter("@s", serverName));

    public int GetNumberOfServers(IDB db, IDbConnection conn) => db.ExecuteScalar(conn, "SELECT COUNT(*) FROM tsysASServers").FixDbNullInt();

    public DataTable GetPackageScheduleIds(IDB db, IDbConnection conn, string serverName) =>
        db.ExecuteDataset(conn, "SELECT PackageScheduleID FROM tsysPackageSchedule WHERE PackageScheduleID NOT IN (SELECT PackageScheduleID FROM tsysPackageExecution WHERE Servername = @s)",
            db.NewDBParameter("@s", serverName));

    /// <summary>
    /// Gives a schedule its execution row on this server, so that it runs here from now on.
    /// </summary>
    public void InsertPackageExecutionForPackageSchedule(IDB db, IDbConnection conn, int packageScheduleId, string serverName) =>
        db.ExecuteNonQuery(conn, "INSERT INTO tsysPackageExecution (PackageScheduleID, Servername, Running) VALUES (@p, @s, 0)",
            db.NewDBParameter("@p", packageScheduleId), db.NewDBParameter("@s", serverName));

    public DataTable GetPackageExecutionIds(IDB db, IDbConnection conn, string serverName) =>
        db.ExecuteDataset(conn, "SELECT ExecutionID FROM tsysPackageExecution WHERE Servername = @s AND Running = 1", db.NewDBParameter("@s", serverName));

    /// <summary>
    /// An execution still marked running when the service starts was cut off: it is not running any more.
    /// </summary>
    public void UpdatePackageExecution(IDB db, IDbConnection conn, int executionId, string serverName) =>
        db.ExecuteNonQuery(conn, "UPDATE tsysPackageExecution SET Running = 0 WHERE ExecutionID = @e AND Servername = @s",
            db.NewDBParameter("@e", executionId), db.NewDBParameter("@s", serverName));

    /// <summary>
    /// Removes the executions of schedules that no longer exist.
    /// </summary>
    public void DeleteOldPackageExecutions(IDB db, IDbConnection conn) =>
        db.ExecuteNonQuery(conn, "DELETE FROM tsysPackageExecution WHERE PackageScheduleID NOT IN (SELECT PackageScheduleID FROM tsysPackageSchedule)");

    public object GetSadduserColumn(IDB db, IDbConnection conn) =>
        db.ExecuteScalar(conn, "SELECT 1 FROM sys.columns WHERE Name = N'SADDUSER' AND Object_ID = OBJECT_ID(N'tsysASServers')");

    public void AddMissingTSysASServersDisabledADColumns(IDB db, IDbConnection conn)
    {
        foreach (var column in new[] { "SADDUSER", "SADDCOMP", "RMDIUSER", "RMDICOMP", "NADICOMP" })
        {
            db.ExecuteNonQuery(conn, $"ALTER TABLE tsysASServers ADD {column} bit NULL");
        }
    }

    public InstallationMode GetInstallationMode(IDB db, IDbConnection conn) =>
        (InstallationMode)db.ExecuteScalar(conn, "SELECT TOP 1 InstallationMode FROM tsysConfig").FixDbNullInt();

    public void UpdateInstallationMode(IDB db, IDbConnection conn, InstallationMode mode) =>
        db.ExecuteNonQuery(conn, "UPDATE tsysConfig SET InstallationMode = @m", db.NewDBParameter("@m", mode));

    public int GetCloudConfigurationCount(IDB db, IDbConnection conn) => db.ExecuteScalar(conn, "SELECT COUNT(*) FROM tsysCloudConfiguration").FixDbNullInt();

    /// <summary>
    /// Whether the web console's own sign-in (tblConfiguration's setting AdminLogin) is on.
    /// </summary>
    public bool IsAdminLoginEnabled(IDB db, IDbConnection conn) =>
        string.Equals(db.ExecuteScalar(conn, "SELECT Value FROM tblConfiguration WHERE Setting = 'AdminLogin'") as string, "1");

    public void TruncateDeviceRecognition(IDB db, IDbConnection conn) => db.ExecuteNonQuery(conn, "DELETE FROM tblDeviceRecognition");

    public void TruncateRecognitionQueue(IDB db, IDbConnection conn) => db.ExecuteNonQuery(conn, "DELETE FROM tblSystemRecognitionQueue");

    /// <summary>
    /// Records that the server's service runs, and how many assets it processed since it started; a server
    /// that has no row yet is a scanning server from now on, which the caches of the servers load anew.
    /// </summary>
    public void WriteServiceStatus(IDB db, string serverName, long totalProcessed) =>
        db.ExecuteNonQuery("IF NOT EXISTS (SELECT 1 FROM tsysASServers WHERE Servername = @s) BEGIN INSERT INTO tsysASServers (Servername) VALUES (@s); " +
                           "UPDATE tsysUpdate SET AsServers = GETDATE() END; UPDATE tsysASServers SET LastSeen = GETDATE(), TotalProcessed = @t WHERE Servername = @s",
            db.NewDBParameter("@t", totalProcessed), db.NewDBParameter("@s", serverName));

    /// <summary>
    /// The asset first in the warranty queue, or null.
    /// </summary>
    public object GetFirstTsysWarranty(IDB db, IDbConnection conn) => db.ExecuteScalar(conn, "SELECT TOP 1 AssetID FROM tsysWarrantyQueue ORDER BY ID");

    public int GetAdObjectId(IDB db, IDbConnection conn, string samAccountName, string domain) =>
        db.ExecuteScalar(conn, "SELECT ADObjectID FROM tblADObjects WHERE sAMAccountName = @n AND Domain = @d", db.NewDBParameter("@n", samAccountName), db.NewDBParameter("@d", domain)).FixDbNullInt(-1);

    public void UpdateAdObjectLastScanned(IDB db, IDbConnection conn, int adObjectId) =>
        db.ExecuteNonQuery(conn, "UPDATE tblADObjects SET LastScanned = GETDATE() WHERE ADObjectID = @i", db.NewDBParameter("@i", adObjectId));

    /// <summary>
    /// Links the user's row to its directory object.
    /// </summary>
    public void UpdateAdObjectId(IDB db, IDbConnection conn, int adObjectId, string username, string domain) =>
        db.ExecuteNonQuery(conn, "UPDATE tblADusers SET ADObjectID = @i WHERE username = @u AND userdomain = @d AND ADObjectID <> @i",
            db.NewDBParameter("@i", adObjectId), db.NewDBParameter("@u", username), db.NewDBParameter("@d", domain));

    public DataTable GetAdObjectRelations(IDB db, IDbConnection conn, int adObjectId) =>
        db.ExecuteDataset(conn, "SELECT ChildAdObjectID, ParentAdObjectID FROM tblADMembership WHERE ChildAdObjectID = @i OR ParentAdObjectID = @i", db.NewDBParameter("@i", adObjectId));

    /// <summary>
    /// The object's manager, and the objects it manages, from the users', groups' and computers' rows.
    /// </summary>
    public DataTable GetAdObject(IDB db, IDbConnection conn, int adObjectId) =>
        db.ExecuteDataset(conn, string.Join(" UNION ", new[] { "tblADusers", "tblADGroups", "tblADComputers" }.Select(t =>
            $"SELECT ADObjectID, ManagerADObjectId FROM {t} WHERE (ADObjectID = @i OR ManagerADObjectId = @i) AND ManagerADObjectId IS NOT NULL")), db.NewDBParameter("@i", adObjectId));

    public void DeleteAdObjectRelation(IDB db, IDbConnection conn, int parent, int child) =>
        db.ExecuteNonQuery(conn, "DELETE FROM tblADMembership WHERE ParentAdObjectID = @p AND ChildAdObjectID = @c", db.NewDBParameter("@p", parent), db.NewDBParameter("@c", child));

    public void InsertAdObjectRelation(IDB db, IDbConnection conn, int parent, int child) =>
        db.ExecuteNonQuery(conn, "INSERT INTO tblADMembership (ParentAdObjectID, ChildAdObjectID) VALUES (@p, @c)", db.NewDBParameter("@p", parent), db.NewDBParameter("@c", child));

    public int GetEmailAddressCount(IDB db, IDbConnection conn, string email) =>
        db.ExecuteScalar(conn, "SELECT COUNT(*) FROM htblusers WHERE email = @e", db.NewDBParameter("@e", email)).FixDbNullInt();

    public void SetEmailForUser(IDB db, IDbConnection conn, string email, int userId) =>
        db.ExecuteNonQuery(conn, "UPDATE htblusers SET email = @e WHERE userid = @u", db.NewDBParameter("@e", email), db.NewDBParameter("@u", userId));
}
