// The jobs that ServiceStart.GetJobs starts whose work is in no file of the first commit (the asset radar, active
// scanning of the directory's computers, device recognition, the warranty and directory prerequisites, mailing of
// reports and event alerts, the agents' configuration sync, the cloud scanning targets, notifications, the import
// folder, the device and software catalogs, extended displays, the resource API): each is the thinnest job that fits
// GetJobs, run every 5 minutes and doing nothing.
using System;
using PrineMex.Utilities.Jobs;

namespace PrineMex.Jobs;

public class AssetRadarJob() : JobDefinition(TimeSpan.FromMinutes(5))
{
    public override void Execute(JobExecutionResultEventArgs e)
    {
    }
}

public class ActiveScanJob() : JobDefinition(TimeSpan.FromMinutes(5))
{
    public override void Execute(JobExecutionResultEventArgs e)
    {
    }
}

public class CreateDefaultPerformanceScanningTargetJob() : JobDefinition(TimeSpan.FromMinutes(5))
{
    public override void Execute(JobExecutionResultEventArgs e)
    {
    }
}

public class RecognitionPrerequisitesJob() : JobDefinition(TimeSpan.FromMinutes(5))
{
    public override void Execute(JobExecutionResultEventArgs e)
    {
    }
}

public class RecognitionDispatchJob() : JobDefinition(TimeSpan.FromMinutes(5))
{
    public override void Execute(JobExecutionResultEventArgs e)
    {
    }
}

public class RecognitionFillQueueJob() : JobDefinition(TimeSpan.FromMinutes(5))
{
    public override void Execute(JobExecutionResultEventArgs e)
    {
    }
}

public class RecognitionNewInstallDispatchJob() : JobDefinition(TimeSpan.FromMinutes(5))
{
    public override void Execute(JobExecutionResultEventArgs e)
    {
    }
}

public class WarrantyPrerequisitesJob() : JobDefinition(TimeSpan.FromMinutes(5))
{
    public override void Execute(JobExecutionResultEventArgs e)
    {
    }
}

public class LdapConfigurationTestJob() : JobDefinition(TimeSpan.FromMinutes(5))
{
    public override void Execute(JobExecutionResultEventArgs e)
    {
    }
}

public class MailProcessingJob() : JobDefinition(TimeSpan.FromMinutes(5))
{
    public override void Execute(JobExecutionResultEventArgs e)
    {
    }
}

public class EventLogMailingJob() : JobDefinition(TimeSpan.FromMinutes(5))
{
    public override void Execute(JobExecutionResultEventArgs e)
    {
    }
}

public class ReportMailingJob() : JobDefinition(TimeSpan.FromMinutes(5))
{
    public override void Execute(JobExecutionResultEventArgs e)
    {
    }
}

public class SyncEchoConfigurationJob() : JobDefinition(TimeSpan.FromMinutes(5))
{
    public override void Execute(JobExecutionResultEventArgs e)
    {
    }
}

public class AzureScanningJob() : JobDefinition(TimeSpan.FromMinutes(5))
{
    public override void Execute(JobExecutionResultEventArgs e)
    {
    }
}

public class IntuneScanningJob() : JobDefinition(TimeSpan.FromMinutes(5))
{
    public override void Execute(JobExecutionResultEventArgs e)
    {
    }
}

public class IntuneV2ScanningJob() : JobDefinition(TimeSpan.FromMinutes(5))
{
    public override void Execute(JobExecutionResultEventArgs e)
    {
    }
}

public class Office365ScanningJob() : JobDefinition(TimeSpan.FromMinutes(5))
{
    public override void Execute(JobExecutionResultEventArgs e)
    {
    }
}

public class Office365V2ScanningJob() : JobDefinition(TimeSpan.FromMinutes(5))
{
    public override void Execute(JobExecutionResultEventArgs e)
    {
    }
}

public class AzureAdScanningJob() : JobDefinition(TimeSpan.FromMinutes(5))
{
    public override void Execute(JobExecutionResultEventArgs e)
    {
    }
}

public class AwsScanningJob() : JobDefinition(TimeSpan.FromMinutes(5))
{
    public override void Execute(JobExecutionResultEventArgs e)
    {
    }
}

public class ChromeOsScanningJob() : JobDefinition(TimeSpan.FromMinutes(5))
{
    public override void Execute(JobExecutionResultEventArgs e)
    {
    }
}

public class SccmScanningJob() : JobDefinition(TimeSpan.FromMinutes(5))
{
    public override void Execute(JobExecutionResultEventArgs e)
    {
    }
}

public class AirWatchScanningJob() : JobDefinition(TimeSpan.FromMinutes(5))
{
    public override void Execute(JobExecutionResultEventArgs e)
    {
    }
}

public class NotificationsJob() : JobDefinition(TimeSpan.FromMinutes(5))
{
    public override void Execute(JobExecutionResultEventArgs e)
    {
    }
}

public class JsonImportJob() : JobDefinition(TimeSpan.FromMinutes(5))
{
    public override void Execute(JobExecutionResultEventArgs e)
    {
    }
}

public class UpdateDeviceCatalogDataJob() : JobDefinition(TimeSpan.FromMinutes(5))
{
    public override void Execute(JobExecutionResultEventArgs e)
    {
    }
}

public class ExtendedDisplayScanningJob() : JobDefinition(TimeSpan.FromMinutes(5))
{
    public override void Execute(JobExecutionResultEventArgs e)
    {
    }
}

public class ResourceApiJob() : JobDefinition(TimeSpan.FromMinutes(5))
{
    public override void Execute(JobExecutionResultEventArgs e)
    {
    }
}

public class UpdateCatalogSoftwareDataJob() : JobDefinition(TimeSpan.FromMinutes(5))
{
    public override void Execute(JobExecutionResultEventArgs e)
    {
    }
}
