/*
 * Sends package-deployer checks and deployer waits to either the V1 or the V2 implementation,
 * chosen by a feature toggle. Both methods read the same captured flag, so all calls on one
 * instance go to one version, though the constructor takes both.
 */
using Ralvorix.FeatureToggles;
using Ralvorix.Scanning;
using PrineMex.BL;
using PrineMex.Utilities;
using PrineMex.Utilities.Data;

namespace PrineMex.Deployment
{
    public class PackageDeployer
    {
        /// <summary>
        /// Copied once during construction, so a later change to the toggle does not reroute an
        /// existing instance.
        /// </summary>
        private readonly bool _useDeploymentsV2 = FeatureTogglesProvider.UseDeploymentsV2;
        private readonly PackageDeployerV1 _packageDeployerV1;
        private readonly PackageDeployerV2 _packageDeployerV2;

        public PackageDeployer(PackageDeployerV1 packageDeployerV1, PackageDeployerV2 packageDeployerV2)
        {
            _packageDeployerV1 = packageDeployerV1;
            _packageDeployerV2 = packageDeployerV2;
        }

        public void CheckPackageDeployer(IDB db, IScanConfig scanConfig, IFolderConnecter folderConnecter, IDateTimeService dateTimeService)
        {
            if (_useDeploymentsV2)
            {
                _packageDeployerV2.CheckPackageDeployer(db, scanConfig, folderConnecter, dateTimeService);
                // Returning here keeps the V1 check from also running.
                return;
            }

            _packageDeployerV1.CheckPackageDeployer(db, scanConfig, folderConnecter, dateTimeService);
        }

        public void DeploymentWaitForDeployer(IScanConfig scanConfig, IDateTimeService dateTimeService)
        {
            if (_useDeploymentsV2)
            {
                _packageDeployerV2.DeploymentWaitForDeployer(scanConfig, dateTimeService);
                return;
            }

            _packageDeployerV1.DeploymentWaitForDeployer(scanConfig, dateTimeService);
        }
    }
}
