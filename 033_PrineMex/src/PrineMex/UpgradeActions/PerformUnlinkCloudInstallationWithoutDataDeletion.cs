/*
 * Upgrade step that unlinks this server's cloud installation if one is configured. It reads the
 * cloud configuration for the current server name. When there is none, it logs that and returns
 * without calling the unlinking manager. Otherwise it logs the intent, asks the unlinking manager
 * to unlink the server, and logs success or failure from the returned flag. A false result is only
 * logged, never raised.
 */
namespace PrineMex.UpgradeActions
{
    using PrineMex.BL;
    using PrineMex.LECServiceAgent.Interfaces.IBL;
    using PrineMex.Logging;

    using System;

    public class PerformUnlinkCloudInstallationWithoutDataDeletion : IPerformUnlinkCloudInstallationWithoutDataDeletion, IUpgradeAction
    {
        private readonly ICloudApiManager cloudApiManager;

        private readonly ICloudUnlinkingManager cloudUnlinkingManager;

        private readonly IScanConfig scanConfig;

        public PerformUnlinkCloudInstallationWithoutDataDeletion(ICloudApiManager cloudApiManager, ICloudUnlinkingManager cloudUnlinkingManager, IScanConfig scanConfig)
        {
            this.cloudApiManager = cloudApiManager ?? throw new ArgumentNullException(nameof(cloudApiManager));
            this.cloudUnlinkingManager = cloudUnlinkingManager ?? throw new ArgumentNullException(nameof(cloudUnlinkingManager));
            this.scanConfig = scanConfig ?? throw new ArgumentNullException(nameof(scanConfig));
        }

        public void Execute(string version)
        {
            var cloudConfiguration = this.cloudApiManager.GetCloudConfiguration(this.scanConfig.ThisServer);
            // A null configuration is the only case that skips unlinking; any non-null
            // configuration leads to an unlink attempt.
            if (cloudConfiguration is null)
            {
                Logger.AlwaysLogSection(
                LogSection.stCloud,
                LogLevel.llStatus,
                "Upgraded from version " + version + " to " + this.scanConfig.ServiceVersion + " - current scan server has no active cloud configuration");

                return;
            }

            Logger.AlwaysLogSection(
                LogSection.stCloud,
                LogLevel.llStatus,
                "Upgraded from version " + version + " to " + this.scanConfig.ServiceVersion + " with existing cloud installation - going to unlink the installation");

            // Uses the same server name, scanConfig.ThisServer, that was used for the
            // configuration lookup; the boolean result only selects which log message is written.
            bool unlinkResult = this.cloudUnlinkingManager.Unlink(this.scanConfig.ThisServer);

            Logger.AlwaysLogSection(
                LogSection.stCloud,
                LogLevel.llStatus,
                unlinkResult ? ("Unlinking after upgrade from version " + version + " to " + this.scanConfig.ServiceVersion + " successful.") : ("Unlinking after upgrade from version " + version + " to " + this.scanConfig.ServiceVersion + " failed."));
        }
    }
}
