using System.Data;
using PrineMex.DL.Infrastructure;
using PrineMex.IDL;
using PrineMex.IDL.Repositories;
using Ralvorix.EF.Toolkit;

namespace PrineMex.DL.Repositories;

/// <summary>
/// tsysPackageSchedule: the schedules, except the run-now ones that already ran (they have a LastRun).
/// </summary>
public class SystemPackageScheduleRepository : Base.RepositoryBase<Domain.Deployment.SystemPackageSchedule>, ISystemPackageScheduleRepository
{
    protected override string Table => "tsysPackageSchedule";

    protected override string Key => "PackageScheduleID";

    private readonly IDbContextFactory contextFactory;

    public SystemPackageScheduleRepository(IDbContextFactory contextFactory) => this.contextFactory = contextFactory;

    public DataTable GetDeploymentSchedules(string serverName)
    {
        using (var context = contextFactory.Create())
            return DB.Instance.ExecuteDataset(context.Connection,
                "SELECT * FROM tsysPackageSchedule WHERE RunNow = 0 OR RunNow IS NULL OR LastRun IS NULL ORDER BY PackageScheduleID");
    }
}

/// <summary>
/// The members of a dynamic asset group, as the console keeps them in tblAssetGroupLink, with the
/// columns of a static group's: those this server scans, or those other servers scan.
/// </summary>
public class DynamicGroupRepository : IDynamicGroupRepository
{
    public DataTable Querybuilder(int assetGroupId, string serverName, int assetId, bool thisServer, bool deploymentsV2) =>
        DB.Instance.ExecuteDataset(
            "SELECT A.AssetName, A.AssetID, T.AssetTypeIcon10 AS icon, A.IPAddress AS [IP Address], T.AssetTypename AS Type, A.Domain, A.Description, " +
            "C.Manufacturer, C.Model, C.Location, L.IPLocation, C.State AS Thestate, A.Lastseen AS [Last successful scan] " +
            "FROM tblAssetGroupLink G INNER JOIN tblAssets A ON G.AssetID = A.AssetID INNER JOIN tblAssetCustom C ON A.AssetID = C.AssetID " +
            "INNER JOIN tsysAssetTypes T ON A.Assettype = T.AssetType LEFT OUTER JOIN tsysIPLocations L ON A.LocationID = L.LocationID " +
            "WHERE G.AssetGroupID = @group AND (@asset = 0 OR A.AssetID = @asset) AND " + (thisServer ? "A.Scanserver = @server" : "A.Scanserver <> @server"),
            DB.Instance.NewDBParameter("@group", assetGroupId), DB.Instance.NewDBParameter("@asset", assetId), DB.Instance.NewDBParameter("@server", serverName));
}
