// The jobs that ServiceStart.GetJobs starts whose work is in no file of the first commit (the asset radar, active
// scanning of the directory's computers, device recognition, the warranty and directory prerequisites, mailing of
// reports and event alerts, the agents' configuration sync, the cloud scanning targets, notifications, the import
// folder, the device and software catalogs, extended displays, the resource API): each is the thinnest job that fits
// GetJobs, run every 5 minutes and doing nothing.
using System;
using PrineMex.Utilities.Jobs;

namespace PrineMex.Jobs;

/// <summary>
/// A job run every 5 minutes that does nothing.
/// </summary>
public abstract class IdleJob() : JobDefinition(TimeSpan.FromMinutes(5))
{
    public override void Execute(JobExecutionResultEventArgs e)
    {
    }
}

public class AssetRadarJob : IdleJob { }
public class ActiveScanJob : IdleJob { }
public class CreateDefaultPerformanceScanningTargetJob : IdleJob { }
public class RecognitionPrerequisitesJob : IdleJob { }
public class RecognitionDispatchJob : IdleJob { }
public class RecognitionFillQueueJob : IdleJob { }
public class RecognitionNewInstallDispatchJob : IdleJob { }
public class WarrantyPrerequisitesJob : IdleJob { }
public class LdapConfigurationTestJob : IdleJob { }
public class MailProcessingJob : IdleJob { }
public class EventLogMailingJob : IdleJob { }
public class ReportMailingJob : IdleJob { }
public class SyncEchoConfigurationJob : IdleJob { }
public class AzureScanningJob : IdleJob { }
public class IntuneScanningJob : IdleJob { }
public class IntuneV2ScanningJob : IdleJob { }
public class Office365ScanningJob : IdleJob { }
public class Office365V2ScanningJob : IdleJob { }
public class AzureAdScanningJob : IdleJob { }
public class AwsScanningJob : IdleJob { }
public class ChromeOsScanningJob : IdleJob { }
public class SccmScanningJob : IdleJob { }
public class AirWatchScanningJob : IdleJob { }
public class NotificationsJob : IdleJob { }
public class JsonImportJob : IdleJob { }
public class UpdateDeviceCatalogDataJob : IdleJob { }
public class ExtendedDisplayScanningJob : IdleJob { }
public class ResourceApiJob : IdleJob { }
public class UpdateCatalogSoftwareDataJob : IdleJob { }
