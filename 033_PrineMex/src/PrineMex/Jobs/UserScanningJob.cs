/*
 * Calls the user scanning schedule every 15 seconds, starting at service startup. The job keeps no
 * timing or state of its own.
 */
using System;
using PrineMex.Utilities.Jobs;
using PrineMex.Interfaces;

namespace PrineMex.Jobs
{

    public class UserScanningJob : JobDefinition
    {
        private readonly IUserScanning userScanning;

        public UserScanningJob(IUserScanning userScanning)
            : base(TimeSpan.FromSeconds(15))
        {
            base.TriggerOnStartup = true;
            this.userScanning = userScanning ?? throw new ArgumentNullException(nameof(userScanning));
        }

        public override void Execute(JobExecutionResultEventArgs e)
        {
            userScanning.UserSchedule();
        }
    }
}
