using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using PrineMex.BaseClasses;
using PrineMex.Domain.Deployment;
using PrineMex.Domain.Scanning;
using PrineMex.Logging;
using PrineMex.Utilities;
using PrineMex.Utilities.BaseClasses;
using PrineMex.Utilities.Credentials;
using PrineMex.Utilities.Data;
using Ralvorix.Scanning;

namespace PrineMex.BL.Deployment;

/// <summary>
/// What both deployment logics share: the package lists (a package is one schedule's run on one
/// asset), the deployment log (tsysPackageLogs) and the schedule's execution on this server.
/// </summary>
public static class DeploymentConfig
{
    /// <summary>
    /// The kind of a deployment log entry (tsysPackageLogs.TypeID).
    /// </summary>
    public enum Type
    {
        Package = 1,
        Schedule = 2,
        Deployment = 3,
        General = 4,
        Remote = 5,
    }

    /// <summary>
    /// Adds the package unless the list holds the same schedule's run on the same asset.
    /// </summary>
    public static void CheckList(List<DeploymentPackage> list, DeploymentPackage package, IScanConfig scanConfig)
    {
        if (CheckListBool(list, package)) list.Add(package);
        else Logger.LogSection(LogSection.Deployment, LogLevel.Verbose, $"Package {package.PackageName} for asset {package.AssetID} is already queued");
    }

    /// <summary>
    /// True when the list holds no run of the package's schedule on its asset.
    /// </summary>
    public static bool CheckListBool(List<DeploymentPackage> list, DeploymentPackage package) =>
        !list.Any(p => p.PackageScheduleID == package.PackageScheduleID && p.AssetID == package.AssetID);

    /// <summary>
    /// Ends the package's run: it leaves the lists of both logics, and the schedule is no longer
    /// running on this server.
    /// </summary>
    public static void EndDeployment(DeploymentPackage package, IDB db, IScanConfig scanConfig, IDateTimeService dateTimeService)
    {
        Predicate<DeploymentPackage> same = p => p.PackageScheduleID == package.PackageScheduleID && p.AssetID == package.AssetID;
        var v2 = scanConfig.PackageDeploymentQueuesV2;
        scanConfig.PackageScheduleList.RemoveAll(same);
        scanConfig.PackageProcessList.RemoveAll(same);
        lock (v2.PackageScheduleListLock) v2.PackageScheduleList.RemoveAll(same);
        lock (v2.PackageProcessListLock) v2.PackageProcessList.RemoveAll(same);
        try
        {
            using (var conn = db.NewDbConnection())
                SetRunning(db, conn, package.PackageScheduleID, 0, scanConfig.ThisServer);
        }
        catch (Exception ex)
        {
            Logger.LogSection(LogSection.Deployment, LogLevel.Error, ex, "End of deployment " + package.Guid);
        }
    }

    /// <summary>
    /// Records that the schedule ran (its LastRun) and whether it runs on this server now.
    /// </summary>
    public static void UpdatePackageExecution(IDbConnection conn, DeploymentPackage package, int running, IDB db, IScanConfig scanConfig, IDateTimeService dateTimeService)
    {
        try
        {
            db.ExecuteNonQuery(conn, "UPDATE tsysPackageSchedule SET LastRun = @lastRun WHERE PackageScheduleID = @id",
                db.NewDBParameter("@lastRun", package.LastRun), db.NewDBParameter("@id", package.PackageScheduleID));
            SetRunning(db, conn, package.PackageScheduleID, running, scanConfig.ThisServer);
        }
        catch (Exception ex)
        {
            Logger.LogSection(LogSection.Deployment, LogLevel.Error, ex, "Package execution of schedule " + package.PackageScheduleID);
        }
    }

    public static void StartDeploymentLog(DeploymentLogging log, IDB db) => WriteDeploymentLog(log, db, null);

    /// <summary>
    /// Writes the entry; a failure is logged, not thrown.
    /// </summary>
    public static void WriteDeploymentLog(DeploymentLogging log, IDB db, IDateTimeService dateTimeService)
    {
        try
        {
            db.ExecuteNonQuery("INSERT INTO tsysPackageLogs (AssetID, PackageID, Success, Errorcode, Errormessage, LastStepID, TypeID, ServerName, Ipaddress, Guid, Version, Executor, PackageScheduleID, Destination, Added) " +
                "VALUES (@AssetID, @PackageID, @Success, @Errorcode, @Errormessage, @LastStepID, @TypeID, @ServerName, @Ipaddress, @Guid, @Version, @Executor, @PackageScheduleID, @Destination, @Added)",
                db.NewDBParameter("@AssetID", log.AssetID == 0 ? DBNull.Value : log.AssetID), db.NewDBParameter("@PackageID", log.PackageID),
                db.NewDBParameter("@Success", log.Success), db.NewDBParameter("@Errorcode", log.Errorcode),
                db.NewDBParameter("@Errormessage", log.Errormessage ?? ""), db.NewDBParameter("@LastStepID", log.LastStepID ?? DBNull.Value),
                db.NewDBParameter("@TypeID", log.TypeID), db.NewDBParameter("@ServerName", log.Servername ?? ""),
                db.NewDBParameter("@Ipaddress", log.Ipaddress ?? ""), db.NewDBParameter("@Guid", log.Guid ?? ""),
                db.NewDBParameter("@Version", log.Version ?? ""), db.NewDBParameter("@Executor", log.Executor ?? ""),
                db.NewDBParameter("@PackageScheduleID", log.PackageScheduleID), db.NewDBParameter("@Destination", log.Destination ?? ""),
                db.NewDBParameter("@Added", dateTimeService?.GetDatabaseDateTime() ?? db.GetDBDate()));
        }
        catch (Exception ex)
        {
            Logger.LogSection(LogSection.Deployment, LogLevel.Error, ex, "Deployment log: " + log.Errormessage);
        }
    }

    /// <summary>
    /// Logs that the schedule's report gives no AssetID column.
    /// </summary>
    public static void NoAssetId(DeploymentPackage package, IDB db, IScanConfig scanConfig) =>
        ScheduleLog(package, db, scanConfig, $"Report - Package: {package.PackageName} With Schedule: {package.ScheduleName} Does Not Contain AssetID's");

    /// <summary>
    /// Logs that the schedule finds no asset to deploy to.
    /// </summary>
    public static void NoAssets(DeploymentPackage package, IDB db, IScanConfig scanConfig) =>
        ScheduleLog(package, db, scanConfig, $"Package: {package.PackageName} With Schedule: {package.ScheduleName} found no assets");

    /// <summary>
    /// Empties every list of both logics, as when the deployments are reloaded.
    /// </summary>
    public static void ClearDeploymentQueue(IScanConfig scanConfig)
    {
        var v2 = scanConfig.PackageDeploymentQueuesV2;
        foreach (var list in new[] { scanConfig.DeploymentScheduleList, scanConfig.DeploymentAfterScanList, scanConfig.DeploymentRunNowList,
                     scanConfig.PackageScheduleList, scanConfig.PackageProcessList })
            list.Clear();
        foreach (var (list, gate) in new[] { (v2.DeploymentScheduleList, v2.DeploymentScheduleListLock), (v2.DeploymentAfterScanList, v2.DeploymentAfterScanListLock),
                     (v2.DeploymentRunNowList, v2.DeploymentRunNowListLock), (v2.PackageScheduleList, v2.PackageScheduleListLock), (v2.PackageProcessList, v2.PackageProcessListLock) })
            lock (gate)
                list.Clear();
        while (scanConfig.DeploymentProcessPriorityQueue.Pop() != null)
        {
        }

        lock (v2.DeploymentProcessPriorityQueueLock)
            while (v2.DeploymentProcessPriorityQueue.Pop() != null)
            {
            }
    }

    /// <summary>
    /// The text of a Windows error code.
    /// </summary>
    public static string FailErrorMsg(int errorCode) => new FolderConnecter().FailErrorMsg(errorCode);

    /// <summary>
    /// Copies a file to the asset's administrative share, into folder\LSDeployment ("C:\Windows"
    /// gives \\host\C$\Windows\LSDeployment), with the credential given. The file's path on the
    /// share, or empty when it could not be copied (the reason is in the log entry).
    /// </summary>
    public static string FileTransfer(IScanningAsset asset, string folder, string sourceFile, string fileName, DeploymentLogging log, string target,
        ICredential credential, IScanConfig scanConfig, IFolderConnecter folderConnecter)
    {
        var share = $@"\\{target}\{folder.Substring(0, 1)}$";
        try
        {
            var result = folderConnecter.Connect(share, credential?.Username, credential?.Password, asset.AssetName);
            if (result != 0)
            {
                log.Errorcode = result;
                log.Errormessage = $"Could not connect to {share}: {FailErrorMsg(result)}";
                return string.Empty;
            }

            var destination = Path.Combine(share + folder.Substring(2), "LSDeployment");
            Directory.CreateDirectory(destination);
            File.Copy(sourceFile, Path.Combine(destination, fileName), true);
            return Path.Combine(destination, fileName);
        }
        catch (Exception ex)
        {
            log.Errormessage = ex.Message;
            Logger.LogSection(LogSection.Deployment, LogLevel.Error, ex, "File transfer to " + share);
            return string.Empty;
        }
        finally
        {
            folderConnecter.Dispose(share);
        }
    }

    /// <summary>
    /// Closes the share connection that the package's run opened on the asset.
    /// </summary>
    public static void ServiceReset(DeploymentPackage package, DeploymentLogging log, IScanConfig scanConfig)
    {
        if (string.IsNullOrEmpty(package.SharePath)) return;
        try
        {
            new FolderConnecter().Dispose(package.SharePath);
        }
        catch (Exception ex)
        {
            Logger.LogSection(LogSection.Deployment, LogLevel.Verbose, ex, "Share " + package.SharePath);
        }
    }

    private static void ScheduleLog(DeploymentPackage package, IDB db, IScanConfig scanConfig, string message) =>
        WriteDeploymentLog(new DeploymentLogging
        {
            PackageID = package.PackageID, Errorcode = -1, Errormessage = message, TypeID = (int)Type.Schedule, Servername = scanConfig.ThisServer,
            Version = package.Version, Executor = package.Executor, PackageScheduleID = package.PackageScheduleID, Destination = package.Destination,
        }, db, null);

    private static void SetRunning(IDB db, IDbConnection conn, int packageScheduleId, int running, string server) =>
        db.ExecuteNonQuery(conn, "UPDATE tsysPackageExecution SET Running = @running WHERE PackageScheduleID = @id AND Servername = @server",
            db.NewDBParameter("@running", running), db.NewDBParameter("@id", packageScheduleId), db.NewDBParameter("@server", server));
}
