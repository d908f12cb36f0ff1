/*
 * Calls the workgroup scan every 30 seconds, starting at service startup. The job keeps no state,
 * so each run depends only on the injected scanner.
 */
using System;
using PrineMex.Utilities.Jobs;
using PrineMex.Interfaces;

namespace PrineMex.Jobs
{

    public class WorkgroupScanningJob : JobDefinition
    {
        private readonly IWorkgroupScanning workgroupScanning;

        public WorkgroupScanningJob(IWorkgroupScanning workgroupScanning)
            : base(TimeSpan.FromSeconds(30))
        {
            base.TriggerOnStartup = true;
            this.workgroupScanning = workgroupScanning ?? throw new ArgumentNullException(nameof(workgroupScanning));
        }

        public override void Execute(JobExecutionResultEventArgs e)
        {
            workgroupScanning.WorkgroupScan();
        }
    }
}
