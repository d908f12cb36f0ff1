/*
 * Writes this server's service status and total processed count every 60 seconds. On every 31st
 * run it also checks the shared thread list for threads started more than an hour ago. Each such
 * thread is reported twice: as a warning in the database log and in the service manager log
 * section. The run counter is the only state kept between runs.
 */
using System;
using PrineMex.BL;
using PrineMex.DL.Infrastructure;
using PrineMex.IBL;
using PrineMex.Logging;
using PrineMex.Utilities;
using PrineMex.Utilities.Data;
using PrineMex.Utilities.Jobs;
using PrineMex.Utilities.Strings;
using PrineMex.Domain;

namespace PrineMex.Jobs
{
    public class ServiceStatusJob : JobDefinition
    {
        private readonly IDB db;
        private readonly IScanConfig scanConfig;
        private readonly IThreadListManager threadListManager;
        private readonly ISqlRepository sqlRepository;
        private readonly IDateTimeService dateTimeService;

        /// <summary>
        /// Counts runs since the last thread check. It reaches 31 on the 31st run, which triggers
        /// the check and resets it to zero, so at the 60-second interval checks happen about every
        /// 31 minutes.
        /// </summary>
        private int executionCount;

        public ServiceStatusJob(IDB db, IScanConfig scanConfig, IThreadListManager threadListManager, ISqlRepository sqlRepository, IDateTimeService dateTimeService)
            : base(TimeSpan.FromSeconds(60))
        {
            this.db = db ?? throw new ArgumentNullException(nameof(db));
            this.scanConfig = scanConfig ?? throw new ArgumentNullException(nameof(scanConfig));
            this.threadListManager = threadListManager ?? throw new ArgumentNullException(nameof(threadListManager));
            this.sqlRepository = sqlRepository ?? throw new ArgumentNullException(nameof(sqlRepository));
            this.dateTimeService = dateTimeService ?? throw new ArgumentNullException(nameof(dateTimeService));
            executionCount = 0;
        }

        public override void Execute(JobExecutionResultEventArgs e)
        {
            WriteServiceStatus();
            executionCount++;

            if (executionCount > 30)
            {
                executionCount = 0;
                WarnLongRunningThreads();
            }
        }

        public void WarnLongRunningThreads()
        {
            // The manager's lock is held for the whole scan, so the list can't change between
            // reading Count and the indexed reads. The catch inside keeps any failure from
            // escaping to the job runner.
            lock (threadListManager.LockMyThreadList)
            {
                try
                {
                    // The cutoff is in UTC, so the comparison assumes StartTime is UTC too. At
                    // 12:00 UTC a thread started at 10:55 is reported and one started at 11:05 is
                    // not.
                    DateTime sixtyMinutesAgo = dateTimeService.GetUtcDateTime().AddMinutes(-60);
                    // The list is walked backwards, but nothing is removed, so the direction only
                    // affects the order of the log entries.
                    for (int i = threadListManager.MyThreadList.Count - 1; i >= 0; i--)
                    {
                        if (threadListManager.MyThreadList[i].StartTime < sixtyMinutesAgo)
                        {
                            string text = threadListManager.MyThreadList[i].TheThread.Name;
                            DbLogging.LogToDB(ScanningErrorType.Warning, MyStrings.LCase(text + " scanning takes longer than 1 hour, repair wmi on this machine!"), scanConfig.ThisServer);
                            Logger.LogSection(LogSection.ServiceManager, LogLevel.High, "Thread " + text + " is taking more than 1 hour to complete!");
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.DBG(ex, $"Error during warn long running threads");
                }
            }
        }

        private void WriteServiceStatus()
        {
            sqlRepository.WriteServiceStatus(db, scanConfig.ThisServer, scanConfig.TotalProcessed);
        }
    }
}
