using System;
using System.Threading;
using PrineMex.Interfaces;
using PrineMex.Jobs;
using PrineMex.Utilities.Jobs;
using Xunit;

namespace Tests.Service
{
    /// <summary>
    /// The service's jobs run through its job runner.
    /// </summary>
    public class JobRunnerTests
    {
        [Fact]
        public void UserScanningJobRunsTheUserScheduleAtStartup()
        {
            var scanning = new UserScanning();
            using (var runner = new JobRunner())
            {
                runner.AddJobs(new[] { new UserScanningJob(scanning) });
                // The schedule runs once as the job is added; the wait gives it up to 5 seconds.
                Assert.True(scanning.Ran.WaitOne(TimeSpan.FromSeconds(5)));
            }
        }

        [Fact]
        public void AJobWaitsForItsInitialDelayRunsOnItsIntervalAfterAFailedRunAndStopsWithTheRunner()
        {
            var job = new FailingJob();
            int runs;
            using (var runner = new JobRunner())
            {
                runner.AddJobs(new[] { job });
                // At 300 ms the initial delay of 300 ms has only just run out, so no run has
                // happened yet.
                Thread.Sleep(300);
                Assert.Equal(0, job.Runs);
                Thread.Sleep(1050);
                // Runs fall at about 300 and 900 ms and then every 600 ms. That gives two by 1350
                // ms, with a third allowed for timer slack.
                runs = job.Runs;
            }

            Assert.InRange(runs, 2, 3);
            // The 700 ms wait is longer than the 600 ms interval, so one more run would show if
            // disposing had not stopped the job.
            Thread.Sleep(700);
            Assert.Equal(runs, job.Runs);
        }

        private sealed class UserScanning : IUserScanning
        {
            public AutoResetEvent Ran { get; } = new AutoResetEvent(false);

            public void UserSchedule() => this.Ran.Set();
        }

        private sealed class FailingJob : JobDefinition
        {
            public FailingJob()
                : base(TimeSpan.FromMilliseconds(300), TimeSpan.FromMilliseconds(600))
            {
            }

            public int Runs { get; private set; }

            public override void Execute(JobExecutionResultEventArgs e)
            {
                this.Runs++;
                // Each run throws, which shows that a failed run keeps the job on its schedule.
                throw new InvalidOperationException("run failed");
            }
        }
    }
}
