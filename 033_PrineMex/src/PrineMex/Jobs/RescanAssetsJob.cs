/*
 * Calls the static RescanQueue.RescanAssets every ten seconds, starting at service startup, and
 * holds no state of its own.
 */
using System;
using PrineMex;
using PrineMex.Utilities.Jobs;

namespace PrineMex.Jobs
{

    public class RescanAssetsJob : JobDefinition
    {
        public RescanAssetsJob() : base(TimeSpan.FromSeconds(10))
        {
            base.TriggerOnStartup = true;
        }

        public override void Execute(JobExecutionResultEventArgs e)
        {
            RescanQueue.RescanAssets();
        }
    }
}
