/*
 * Every 10 seconds, and once at startup, pings the queued IP addresses through IpMasterScanner.
 * The job only stores its dependencies, checks they are not null, and passes them to that call, so
 * all of the ping logic lives in the scanner.
 */
using System;
using PrineMex.BL;
using PrineMex.IBL.Helper;
using PrineMex.Utilities;
using PrineMex.Utilities.Data;
using PrineMex.Utilities.Jobs;
using Ralvorix.Scanning;

namespace PrineMex.Jobs
{
	/// <summary>
	/// Job used to periodically ping the queued IP addresses to determine whether they are in use.
	/// </summary>
	public class IpMasterJob : JobDefinition
	{
		private readonly PrineMex.IBL.Helper.IFirstRunHelper _firstRunHelper;

		private readonly IScanConfig _scanConfig;

		private readonly IDB _db;

		private readonly IDateTimeService _dateTimeService;

		private readonly IAssetFactory _assetFactory;

		public IpMasterJob(IScanConfig scanConfig, IDB db, IDateTimeService dateTimeService, IAssetFactory assetFactory, IFirstRunHelper firstRunHelper)
			: base(TimeSpan.FromSeconds(10.0))
		{
			_firstRunHelper = firstRunHelper ?? throw new ArgumentNullException("firstRunHelper");
			_scanConfig = scanConfig ?? throw new ArgumentNullException("scanConfig");
			_db = db ?? throw new ArgumentNullException("db");
			_dateTimeService = dateTimeService ?? throw new ArgumentNullException("dateTimeService");
			_assetFactory = assetFactory ?? throw new ArgumentNullException("assetFactory");
			// Startup triggering means the first ping pass does not wait for the first 10-second
			// interval.
			base.TriggerOnStartup = true;
		}

		public override void Execute(JobExecutionResultEventArgs e)
		{
			IpMasterScanner.PingQueuedIpAddresses(_scanConfig, _db, _dateTimeService, _assetFactory, _firstRunHelper);
		}
	}
}
