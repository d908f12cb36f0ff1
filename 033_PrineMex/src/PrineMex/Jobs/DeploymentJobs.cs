using System;
using PrineMex.BL;
using PrineMex.Deployment;
using PrineMex.Utilities;
using PrineMex.Utilities.Data;
using PrineMex.Utilities.Jobs;
using Ralvorix.Scanning;

namespace PrineMex.Jobs
{
    /// <summary>
    /// The steps of a deployment, each a job: the schedules read, those due started, the packages processed, the
    /// deployer run and waited for. The V1 jobs hand on to PackageScheduler and the V2 jobs to DeploymentScheduler;
    /// DeploymentDispatcher and PackageDeployer choose the engine themselves.
    /// </summary>
    public abstract class DeploymentJob : JobDefinition
    {
        /// <summary>
        /// Every dependency is checked here, so the properties below are never null.
        /// </summary>
        protected DeploymentJob(IScanConfig scanConfig, IDB db, IDateTimeService dateTimeService, IAssetFactory assetFactory, TimeSpan interval)
            : base(interval)
        {
            ScanConfig = scanConfig ?? throw new ArgumentNullException(nameof(scanConfig));
            Db = db ?? throw new ArgumentNullException(nameof(db));
            DateTimeService = dateTimeService ?? throw new ArgumentNullException(nameof(dateTimeService));
            AssetFactory = assetFactory ?? throw new ArgumentNullException(nameof(assetFactory));
        }

        protected IScanConfig ScanConfig { get; }

        protected IDB Db { get; }

        protected IDateTimeService DateTimeService { get; }

        protected IAssetFactory AssetFactory { get; }
    }

    public class DeploymentScheduleJobV1(IScanConfig c, IDB db, IDateTimeService d, IAssetFactory a) : DeploymentJob(c, db, d, a, TimeSpan.FromMinutes(1))
    {
        public override void Execute(JobExecutionResultEventArgs e)
        {
            // This version passes the connection on as NewDbConnection made it. The using block
            // disposes it when the call returns or throws.
            using (var connection = Db.NewDbConnection())
            {
                PackageScheduler.ProcessDeploymentSchedules(connection, Db, ScanConfig, DateTimeService, AssetFactory);
            }
        }
    }

    public class DeploymentScheduleStarterJobV1(IScanConfig c, IDB db, IDateTimeService d, IAssetFactory a) : DeploymentJob(c, db, d, a, TimeSpan.FromSeconds(10))
    {
        public override void Execute(JobExecutionResultEventArgs e)
        {
            PackageScheduler.CheckPackageSchedule(Db, ScanConfig, DateTimeService);
            PackageScheduler.StartRunNowDeployments(Db, ScanConfig, DateTimeService, AssetFactory);
        }
    }

    public class DeploymentScheduleJobV2(IScanConfig c, IDB db, IDateTimeService d, IAssetFactory a) : DeploymentJob(c, db, d, a, TimeSpan.FromMinutes(1))
    {
        public override void Execute(JobExecutionResultEventArgs e)
        {
            using (var connection = Db.NewDbConnection())
            {
                // Opened before the scheduler gets it. The using block disposes it after the run,
                // also when the run throws.
                Db.OpenConn(connection);
                DeploymentScheduler.RunScheduledDeployments(connection, Db, ScanConfig, DateTimeService, AssetFactory);
            }
        }
    }

    public class DeploymentScheduleStarterJobV2(IScanConfig c, IDB db, IDateTimeService d, IAssetFactory a) : DeploymentJob(c, db, d, a, TimeSpan.FromSeconds(10))
    {
        /// <summary>
        /// Blocks the job thread until the asynchronous work ends. GetResult rethrows the original
        /// exception, not an AggregateException.
        /// </summary>
        public override void Execute(JobExecutionResultEventArgs e) => DeploymentScheduler.ProcessPackageSchedulesAsync(Db, ScanConfig, DateTimeService).GetAwaiter().GetResult();
    }

    public class DeploymentProcessJobV1(IScanConfig c, IDB db, IDateTimeService d, IAssetFactory a) : DeploymentJob(c, db, d, a, TimeSpan.FromSeconds(10))
    {
        public override void Execute(JobExecutionResultEventArgs e) => DeploymentDispatcher.ExecuteDeployments(Db, ScanConfig, DateTimeService);
    }

    /// <summary>
    /// The V1 work on the same ten-second interval; only the type differs.
    /// </summary>
    public class DeploymentProcessJobV2(IScanConfig c, IDB db, IDateTimeService d, IAssetFactory a) : DeploymentProcessJobV1(c, db, d, a);

    /// <summary>
    /// The deployer and folderConnecter must not be null; only the base dependencies are checked.
    /// </summary>
    public class DeploymentDeployerJobV1(IScanConfig c, IDB db, IDateTimeService d, IAssetFactory a, PackageDeployer deployer, IFolderConnecter folderConnecter)
        : DeploymentJob(c, db, d, a, TimeSpan.FromSeconds(10))
    {
        public override void Execute(JobExecutionResultEventArgs e) => deployer.CheckPackageDeployer(Db, ScanConfig, folderConnecter, DateTimeService);
    }

    /// <summary>
    /// The V1 work on the same interval; only the type differs.
    /// </summary>
    public class DeploymentDeployerJobV2(IScanConfig c, IDB db, IDateTimeService d, IAssetFactory a, PackageDeployer deployer, IFolderConnecter folderConnecter)
        : DeploymentDeployerJobV1(c, db, d, a, deployer, folderConnecter);

    public class DeploymentWaitForDeployerJobV1(IScanConfig c, IDB db, IDateTimeService d, IAssetFactory a, PackageDeployer deployer)
        : DeploymentJob(c, db, d, a, TimeSpan.FromSeconds(10))
    {
        public override void Execute(JobExecutionResultEventArgs e) => deployer.DeploymentWaitForDeployer(ScanConfig, DateTimeService);
    }

    /// <summary>
    /// The V1 work on the same interval; only the type differs.
    /// </summary>
    public class DeploymentWaitForDeployerJobV2(IScanConfig c, IDB db, IDateTimeService d, IAssetFactory a, PackageDeployer deployer)
        : DeploymentWaitForDeployerJobV1(c, db, d, a, deployer);
}
