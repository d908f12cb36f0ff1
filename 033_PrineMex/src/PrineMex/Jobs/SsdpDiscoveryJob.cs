/*
 * Runs one SSDP discovery pass every two minutes, starting at service startup. The first pass
 * waits 10 seconds and every later pass waits 30. After the first pass, whether it succeeded or
 * threw, the discovery object's FirstSsdpRun flag is cleared once.
 */
using System;
using System.Threading;
using PrineMex.IBL;
using PrineMex.Logging;
using PrineMex.Utilities.Jobs;
using PrineMex.Utilities.Threading;

namespace PrineMex.Jobs
{
    public class SsdpDiscoveryJob : JobDefinition
    {
        private readonly ISsdpDiscovery ssdpDiscovery;
        private int numberOfSecondsToTimeout = 10;
        private bool isFirstRun = true;

        public SsdpDiscoveryJob(ISsdpDiscovery ssdpDiscovery)
            : base(TimeSpan.FromMinutes(2))
        {
            this.ssdpDiscovery = ssdpDiscovery ?? throw new ArgumentNullException(nameof(ssdpDiscovery));
            base.TriggerOnStartup = true;
        }

        public override void Execute(JobExecutionResultEventArgs e)
        {
            // These thread settings are applied to the current thread on every run, not once for
            // the job.
            Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
            new ThreadExceptionHandler();
            Thread.CurrentThread.IsBackground = true;

            try
            {
                ssdpDiscovery.DiscoverOnce(numberOfSecondsToTimeout);
            }
            catch (Exception ex)
            {
                // Discovery errors are logged at info level and not rethrown. The finally block
                // still raises the timeout and clears the first-run flags.
                Logger.Info(ex, $"Error during discover once");
            }
            finally
            {
                numberOfSecondsToTimeout = 30;

                if (isFirstRun)
                {
                    isFirstRun = false;
                    ssdpDiscovery.FirstSsdpRun = false;
                }
            }
        }
    }
}
