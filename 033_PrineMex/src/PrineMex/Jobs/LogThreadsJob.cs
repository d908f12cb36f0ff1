using System;
using PrineMex.IBL;
using PrineMex.Utilities.Jobs;

namespace PrineMex.Jobs
{
	/// <summary>
	/// Job used to emit log messages containing information about currently running scanning threads.
	/// </summary>
	public class LogThreadsJob : JobDefinition
	{
		private readonly IThreadListManager _threadListManager;

		/// <summary>
		/// Logs threads hourly. Unlike the other jobs, a null manager is not rejected here.
		/// </summary>
		public LogThreadsJob(IThreadListManager threadListManager)
			: base(TimeSpan.FromMinutes(60.0))
		{
			_threadListManager = threadListManager;
		}

		public override void Execute(JobExecutionResultEventArgs e)
		{
			ThreadLogger.LogThreads(_threadListManager);
		}
	}
}
