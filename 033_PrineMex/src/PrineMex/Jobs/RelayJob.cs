/*
 * Asks for relay validation on a period read from the RelayJobCycleInMinutes setting (default 60),
 * with a first run at startup. It does so only when the relay configuration for this server exists
 * and is enabled.
 */
using System;
using Ralvorix.EF.Toolkit;
using PrineMex.IBL.Echo;
using PrineMex.Utilities;
using PrineMex.Utilities.Jobs;

namespace PrineMex.Jobs
{

    public class RelayJob : JobDefinition
    {
        private readonly IEchoRelayConfigManager echoRelayConfigManager;
        private readonly IDbContextFactory dbContextFactory;

        public RelayJob(IEchoRelayConfigManager echoRelayConfigManager, IDbContextFactory dbContextFactory)
            : base(TimeSpan.FromMinutes(ConfigurationReader.GetIntSetting("RelayJobCycleInMinutes", 60)))
        {
            this.echoRelayConfigManager = echoRelayConfigManager ?? throw new ArgumentNullException(nameof(echoRelayConfigManager));
            this.dbContextFactory = dbContextFactory ?? throw new ArgumentNullException(nameof(dbContextFactory));
            base.TriggerOnStartup = true;
        }

        public override void Execute(JobExecutionResultEventArgs e)
        {
            using (var dbContext = dbContextFactory.Create(24, "Execute", "C:\\TeamCity\\buildAgent\\work\\b3ba9e5f7c4c8471\\Service\\Jobs\\RelayJob.cs"))
            {
                // The null-conditional with == true treats a missing configuration the same as a
                // disabled one, so no validation is requested in either case.
                if (echoRelayConfigManager.GetEchoRelayConfig(dbContext, ServiceStart.ScanConfig.ThisServer)?.Enabled == true)
                {
                    echoRelayConfigManager.RequestRelayValidation(dbContext);
                }
            }
        }
    }
}
