/*
 * Runs the event log scanning schedule once a minute. It does not run at startup; the first run
 * comes after an initial one-minute delay.
 */
using System;
using PrineMex.Interfaces;
using PrineMex.Utilities.Jobs;

namespace PrineMex.Jobs
{
	/// <summary>
	/// Job used to periodically run the event log scanning schedule.
	/// </summary>
	public class EventLogScheduleJob : JobDefinition
	{
		private readonly IEventLogScanning _eventLogScanning;

		public EventLogScheduleJob(IEventLogScanning eventLogScanning)
			: base(TimeSpan.FromMinutes(1.0))
		{
			_eventLogScanning = eventLogScanning ?? throw new ArgumentNullException("eventLogScanning");
			base.TriggerOnStartup = false;
			base.InitialDelay = TimeSpan.FromMinutes(1.0);
		}

		public override void Execute(JobExecutionResultEventArgs e)
		{
			_eventLogScanning.EventLogSchedule();
		}
	}
}
