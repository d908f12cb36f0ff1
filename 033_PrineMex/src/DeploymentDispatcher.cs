/*
 * Both entry points branch on the same toggle value, so one process uses the V2 implementation for
 * the deployment loop and the per-package rescan-or-shutdown step together, or it uses the legacy
 * ones for both.
 */
using PrineMex.Domain.Deployment;

/// <summary>
/// Chooses between the legacy and the new deployment logic, depending on a feature toggle.
/// </summary>
static class DeploymentDispatcher
{
    /// <summary>
    /// A static readonly field is read once, when the class initializes, so later changes in the
    /// provider are not seen here.
    /// </summary>
    private static readonly bool IsNewDeploymentLogicToggledOn =
        Ralvorix.FeatureToggles.FeatureTogglesProvider.UseDeploymentsV2;

    public static void ExecuteDeployments(PrineMex.Utilities.Data.IDB db, PrineMex.BL.IScanConfig scanConfig, PrineMex.Utilities.IDateTimeService dateTimeService)
    {
        if (IsNewDeploymentLogicToggledOn)
        {
            // This blocks synchronously on the async queue processing; ConfigureAwait(false) keeps
            // the continuation off any captured context, which avoids a deadlock for a caller on a
            // single-threaded context.
            DeploymentTasks.ProcessDeploymentQueueAsync(db, scanConfig, dateTimeService).ConfigureAwait(continueOnCapturedContext: false).GetAwaiter().GetResult();
        }
        else
        {
            DeploymentProcessor.RunDeploymentLoop(db, scanConfig, dateTimeService);
        }
    }
    
    public static bool ProcessDeploymentPackage(DeploymentPackage psdeploy, PrineMex.Utilities.BaseClasses.DeploymentLogging logging, PrineMex.Utilities.Data.IDB db, PrineMex.BL.IScanConfig scanConfig)
    {
        if (IsNewDeploymentLogicToggledOn)
        {
            return DeploymentTasks.RescanOrShutdownAsset(psdeploy, logging, db, scanConfig);
        }

        return DeploymentProcessor.RescanOrShutdown(psdeploy, logging, db, scanConfig);
    }
}
