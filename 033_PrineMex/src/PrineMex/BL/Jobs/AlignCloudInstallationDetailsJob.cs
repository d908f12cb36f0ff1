/*
 * A scheduled job that runs on an hour interval taken from configuration. It reads this server's
 * cloud configuration and, only when its status is Active or UpdatingCredentials, asks the sync
 * status manager to align installation details.
 */
using PrineMex.LECServiceAgent.Interfaces.IBL;
using PrineMex.Logging;
using PrineMex.Utilities;
using PrineMex.Utilities.Jobs;
using PrineMex;
using PrineMex.Config;
using System;

namespace PrineMex.BL.Jobs
{
    public class AlignCloudInstallationDetailsJob : JobDefinition
    {
        private readonly ICloudApiManager _cloudApiManager;
        private readonly ICloudSyncStatusManager _cloudSyncStatusManager;
        /// <summary>
        /// Static, so every constructed job overwrites the same shared value.
        /// </summary>
        public static ScanConfiguration ScanConfig;
        public AlignCloudInstallationDetailsJob(ICloudApiManager cloudApiManager, ICloudSyncStatusManager cloudSyncStatusManager) : base(TimeSpan.FromHours(ConfigurationReader.GetIntSetting("AlignCloudInstallationDetailsJobInHours", 24, 1)), null, true)
        {
            _cloudApiManager = cloudApiManager ?? throw new ArgumentNullException(nameof(cloudApiManager));
            _cloudSyncStatusManager = cloudSyncStatusManager ?? throw new ArgumentNullException(nameof(cloudSyncStatusManager));
            ScanConfig = DiContainer.GetInstance<ScanConfiguration>();
        }

        public override void Execute(JobExecutionResultEventArgs jobArgs)
        {
            // Exceptions from this fetch are not caught here, unlike the alignment call below.
            var cloudConfiguration = _cloudApiManager.GetCloudConfiguration(ScanConfig.ThisServer);
            // A null configuration ends the run silently, with nothing logged.
            if (cloudConfiguration != null )
            {
                if(cloudConfiguration.Status == Domain.Lec.Enums.CloudConfigurationStatus.Active ||
                    cloudConfiguration.Status == Domain.Lec.Enums.CloudConfigurationStatus.UpdatingCredentials)
                {
                    // Alignment failures are logged and swallowed, so Execute itself does not
                    // throw for them.
                    try
                    {
                        _cloudSyncStatusManager.AlignInstallationDetails(cloudConfiguration);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("Error aligning cloud installation details", ex);
                    }
                }
            }
        }
    }
}
