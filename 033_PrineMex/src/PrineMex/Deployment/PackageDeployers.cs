// Stand-in: the deployer that runs a package's steps on a Windows asset (over WMI, its
// administrative share and its Task Scheduler) is not in the first commit and commands other
// machines; it is not rebuilt. Each package that the checks put in the schedule list is ended here
// with a log entry that says so, and nothing waits for the deployer.
using System.Collections.Generic;
using System.Linq;
using PrineMex.BL;
using PrineMex.BL.Deployment;
using PrineMex.Domain.Deployment;
using PrineMex.Utilities;
using PrineMex.Utilities.BaseClasses;
using PrineMex.Utilities.Data;
using Ralvorix.Scanning;

namespace PrineMex.Deployment
{
    public class PackageDeployerV1
    {
        public void CheckPackageDeployer(IDB db, IScanConfig scanConfig, IFolderConnecter folderConnecter, IDateTimeService dateTimeService) =>
            PackageDeployerV2.EndAll(scanConfig.PackageScheduleList.ToList(), db, scanConfig, dateTimeService);

        public void DeploymentWaitForDeployer(IScanConfig scanConfig, IDateTimeService dateTimeService)
        {
        }
    }

    public class PackageDeployerV2
    {
        public void CheckPackageDeployer(IDB db, IScanConfig scanConfig, IFolderConnecter folderConnecter, IDateTimeService dateTimeService)
        {
            var queues = scanConfig.PackageDeploymentQueuesV2;
            List<DeploymentPackage> packages;
            lock (queues.PackageScheduleListLock)
                packages = queues.PackageScheduleList.ToList();
            EndAll(packages, db, scanConfig, dateTimeService);
        }

        public void DeploymentWaitForDeployer(IScanConfig scanConfig, IDateTimeService dateTimeService)
        {
        }

        internal static void EndAll(List<DeploymentPackage> packages, IDB db, IScanConfig scanConfig, IDateTimeService dateTimeService)
        {
            foreach (var package in packages)
            {
                DeploymentConfig.WriteDeploymentLog(new DeploymentLogging
                {
                    AssetID = package.AssetID, PackageID = package.PackageID, PackageScheduleID = package.PackageScheduleID, Guid = package.Guid,
                    TypeID = (int)DeploymentConfig.Type.Package, Servername = scanConfig.ThisServer, Ipaddress = package.ThisScanningAsset?.IpAddress,
                    Executor = package.Executor, Destination = package.Destination, Version = package.Version, Errorcode = -1,
                    Errormessage = "Deployment canceled. This scanning server cannot run package steps on the asset.",
                }, db, dateTimeService);
                DeploymentConfig.EndDeployment(package, db, scanConfig, dateTimeService);
            }
        }
    }
}
