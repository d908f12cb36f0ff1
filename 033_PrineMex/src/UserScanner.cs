using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using PrineMex.BL;
using PrineMex.Interfaces;
using PrineMex.Logging;
using PrineMex.Utilities;
using PrineMex.Utilities.Data;

/// <summary>
/// The schedules of directory user scans (tsysUserSchedule) of this server: each due one scans a user
/// (type 1, a user name) or the users under a directory path (type 2) in its domain, and records its
/// run (lastscanned, the error text, ScanNow cleared); the schedules are then read again
/// (tsysupdate.UserSchedule), so that a run is not repeated.
/// </summary>
internal sealed class UserScanner : IUserScanning
{
	private readonly IScanConfig _scanConfig;
	private readonly IDB _db;
	private readonly IActiveDirectory _activeDirectory;
	private readonly IDateTimeService _dateTimeService;

	public UserScanner(IScanConfig scanConfig, IDB db, IActiveDirectory activeDirectory, IDateTimeService dateTimeService)
	{
		_scanConfig = scanConfig ?? throw new ArgumentNullException(nameof(scanConfig));
		_db = db ?? throw new ArgumentNullException(nameof(db));
		_activeDirectory = activeDirectory ?? throw new ArgumentNullException(nameof(activeDirectory));
		_dateTimeService = dateTimeService ?? throw new ArgumentNullException(nameof(dateTimeService));
	}

	public void UserSchedule()
	{
		Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		try
		{
			if (!_scanConfig.LicenseCache.HasLicense) return;
			var now = _dateTimeService.GetDatabaseDateTime();
			var due = _scanConfig.TsysUserSchedule.GetData().Where(s => s.IsScheduledNow(now)).ToList();
			if (due.Count == 0) return;
			using (var connection = _db.NewDbConnection())
			{
				_db.OpenConn(connection);
				foreach (var schedule in due)
				{
					var error = string.Empty;
					try
					{
						Logger.LogSection(LogSection.ADSISchedule, LogLevel.Verbose, $"Scanning users of {schedule.ScanTarget} in domain {schedule.NetbiosDomain}", LoggingType.Instance);
						if (schedule.ScanType == 1) _activeDirectory.UserLookup(schedule.ScanTarget, schedule.NetbiosDomain, connection);
						else if (schedule.ScanType == 2) _activeDirectory.EnqueueScheduleUserAdsiPath(schedule.ScanTarget, schedule.NetbiosDomain, connection, out error);
						else error = $"Unknown scan type {schedule.ScanType}";
					}
					catch (Exception ex)
					{
						error = ex.Message;
						Logger.Info(ex, "Error during the user schedule");
					}

					_db.ExecuteNonQuery(connection, "UPDATE tsysUserSchedule SET LastScanned = @time, ScanNow = 0, ErrorText = @error WHERE ScheduleID = @id",
						_db.NewDBParameter("@time", _dateTimeService.GetDatabaseDateTime()), _db.NewDBParameter("@error", error ?? string.Empty), _db.NewDBParameter("@id", schedule.Id));
				}

				_db.ExecuteNonQuery(connection, "UPDATE tsysupdate SET UserSchedule = @time", _db.NewDBParameter("@time", _dateTimeService.GetDatabaseDateTime()));
			}
		}
		catch (Exception ex)
		{
			Logger.Info(ex, "Error during the user schedule");
		}
	}
}
