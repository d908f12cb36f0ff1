// The jobs that ServiceStart.GetJobs starts for the vendor's cloud and its update server (the cloud prerequisites,
// site installations, auto-updates, the push to the cloud and its status reports, the cloud's messages, dual mode,
// encryption, metrics). Their work is in no file of the first commit, and the cloud cannot be reached from here: each
// is the thinnest job that fits GetJobs, run every 5 minutes and doing nothing.
using PrineMex.Jobs;

namespace PrineMex.LECServiceAgent.BL.Jobs;

public class CloudPrerequisitesJob : IdleJob { }
public class LecGetSiteInstallationsJob : IdleJob { }
public class CheckForServiceUpdatesJob : IdleJob { }
public class CheckForPendingUpdateJob : IdleJob { }
public class CheckAutoUpdateRequisitesJob : IdleJob { }
public class CheckForUserTriggersInAutoUpdatesJob : IdleJob { }
public class AutoUpdatePhoneHomeJob : IdleJob { }
public class EnablePushToCloudJob : IdleJob { }
public class ScanningQueueStatusJob : IdleJob { }
public class InstallationDataAndScanServerStatusJob : IdleJob { }
public class LecMessageHandlerJob : IdleJob { }
public class SetCloudDualModeJob : IdleJob { }
public class CloudEncryptionJob : IdleJob { }
public class MetricsJob : IdleJob { }
