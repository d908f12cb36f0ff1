using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PrineMex.DL.Infrastructure;
using PrineMex.Domain.Deployment;
using PrineMex.Domain.Scanning;
using PrineMex.Utilities;
using Xunit;

namespace Tests.Service
{
    /// <summary>
    /// The deployments' dispatch (DeploymentsV2) on the service's configuration and container.
    /// </summary>
    [Collection("Service")]
    public class DeploymentTests
    {
        private readonly ServiceFixture service;

        public DeploymentTests(ServiceFixture service)
        {
            this.service = service;
            service.Use();
        }

        [Fact]
        public async Task TheDispatchPassEndsOnceItHasHandedOnTheOnlyDuePackage()
        {
            // A run-now package for one asset, due a minute ago; with no worker slot its task is only queued.
            var package = new DeploymentPackage(1, 0, 1, DateTime.MinValue, 1, null, 0, 0, 0, 0, 0, 60, false, true, false, true, "package", "now", "", "test", 0, 0, "guid", false, 0,
                DateTime.MinValue, false, null, null, false, 0, DateTime.MinValue, DateTime.MinValue, default, 1, 0, new ScanningAsset { AssetName = "pc" }, "", "", "", "", null, "", "",
                0, "", "", "", "", false, 1, 0, new Dictionary<int, string>());
            var config = service.Config;
            var slots = config.MaxDeploymentThreads;
            // With zero slots the package can only be queued. The old count is restored before the
            // asserts so a failure cannot leave it at zero for the collection.
            config.MaxDeploymentThreads = 0;
            config.PackageDeploymentQueuesV2.PackageProcessList.Add(package);
            // The queue key is the due time in ticks. A minute ago means the package is due now.
            config.PackageDeploymentQueuesV2.DeploymentProcessPriorityQueue.Add(DateTime.Now.AddMinutes(-1).Ticks, package);

            var dispatch = DeploymentTasks.ProcessDeploymentQueueAsync(DB.Instance, config, new DateTimeService());
            // The delay caps the wait at 10 seconds, so a pass that never ends fails the test
            // instead of hanging it.
            var ended = await Task.WhenAny(dispatch, Task.Delay(TimeSpan.FromSeconds(10))) == dispatch;
            config.MaxDeploymentThreads = slots;

            Assert.True(ended);
            // Handing the package on removes it from the process list.
            Assert.Empty(config.PackageDeploymentQueuesV2.PackageProcessList);
        }
    }
}
