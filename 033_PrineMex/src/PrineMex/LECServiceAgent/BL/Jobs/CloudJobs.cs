// The jobs that ServiceStart.GetJobs starts for the vendor's cloud and its update server (the cloud prerequisites,
// site installations, auto-updates, the push to the cloud and its status reports, the cloud's messages, dual mode,
// encryption, metrics). Their work is in no file of the first commit, and the cloud cannot be reached from here: each
// is the thinnest job that fits GetJobs, run every 5 minutes and doing nothing.
using System;
using PrineMex.Utilities.Jobs;

namespace PrineMex.LECServiceAgent.BL.Jobs;

public class CloudPrerequisitesJob() : JobDefinition(TimeSpan.FromMinutes(5))
{
    public override void Execute(JobExecutionResultEventArgs e)
    {
    }
}

public class LecGetSiteInstallationsJob() : JobDefinition(TimeSpan.FromMinutes(5))
{
    public override void Execute(JobExecutionResultEventArgs e)
    {
    }
}

public class CheckForServiceUpdatesJob() : JobDefinition(TimeSpan.FromMinutes(5))
{
    public override void Execute(JobExecutionResultEventArgs e)
    {
    }
}

public class CheckForPendingUpdateJob() : JobDefinition(TimeSpan.FromMinutes(5))
{
    public override void Execute(JobExecutionResultEventArgs e)
    {
    }
}

public class CheckAutoUpdateRequisitesJob() : JobDefinition(TimeSpan.FromMinutes(5))
{
    public override void Execute(JobExecutionResultEventArgs e)
    {
    }
}

public class CheckForUserTriggersInAutoUpdatesJob() : JobDefinition(TimeSpan.FromMinutes(5))
{
    public override void Execute(JobExecutionResultEventArgs e)
    {
    }
}

public class AutoUpdatePhoneHomeJob() : JobDefinition(TimeSpan.FromMinutes(5))
{
    public override void Execute(JobExecutionResultEventArgs e)
    {
    }
}

public class EnablePushToCloudJob() : JobDefinition(TimeSpan.FromMinutes(5))
{
    public override void Execute(JobExecutionResultEventArgs e)
    {
    }
}

public class ScanningQueueStatusJob() : JobDefinition(TimeSpan.FromMinutes(5))
{
    public override void Execute(JobExecutionResultEventArgs e)
    {
    }
}

public class InstallationDataAndScanServerStatusJob() : JobDefinition(TimeSpan.FromMinutes(5))
{
    public override void Execute(JobExecutionResultEventArgs e)
    {
    }
}

public class LecMessageHandlerJob() : JobDefinition(TimeSpan.FromMinutes(5))
{
    public override void Execute(JobExecutionResultEventArgs e)
    {
    }
}

public class SetCloudDualModeJob() : JobDefinition(TimeSpan.FromMinutes(5))
{
    public override void Execute(JobExecutionResultEventArgs e)
    {
    }
}

public class CloudEncryptionJob() : JobDefinition(TimeSpan.FromMinutes(5))
{
    public override void Execute(JobExecutionResultEventArgs e)
    {
    }
}

public class MetricsJob() : JobDefinition(TimeSpan.FromMinutes(5))
{
    public override void Execute(JobExecutionResultEventArgs e)
    {
    }
}
