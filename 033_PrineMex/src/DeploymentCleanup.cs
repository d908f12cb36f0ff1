using System.Data;
using PrineMex.BL;
using PrineMex.Utilities;
using PrineMex.Utilities.Data;
using Ralvorix.FeatureToggles;
using Ralvorix.Scanning;

/// <summary>
/// The deployment's schedules read again after its lists were emptied (the schedules changed, or the deployment
/// queue was cleared), by the engine the feature toggle DeploymentsV2 chooses.
/// </summary>
internal static class DeploymentCleanup
{
    public static void RefreshPackageSchedules(IDbConnection connection, IDB db, IScanConfig scanConfig, IDateTimeService dateTimeService, IAssetFactory assetFactory)
    {
        if (FeatureTogglesProvider.UseDeploymentsV2)
        {
            db.OpenConn(connection);
            DeploymentScheduler.RunScheduledDeployments(connection, db, scanConfig, dateTimeService, assetFactory);
        }
        else
        {
            PackageScheduler.ProcessDeploymentSchedules(connection, db, scanConfig, dateTimeService, assetFactory);
        }
    }

    /// <summary>
    /// The tasks that deployments left on the assets are the deployer's, which is not rebuilt (see PackageDeployers):
    /// what is left to do after a cleared queue is to read the schedules again.
    /// </summary>
    public static void ClearDeploymentTasks(IDbConnection connection, IDB db, IScanConfig scanConfig, IDateTimeService dateTimeService, IAssetFactory assetFactory) =>
        RefreshPackageSchedules(connection, db, scanConfig, dateTimeService, assetFactory);
}
