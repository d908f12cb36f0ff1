/*
 * Runs an endless background loop that purges or deactivates stale inventory data in the scan
 * database, then waits until the next pass is due. Each pass opens one connection, rebuilds a
 * shared table of domains that cannot be contacted, and starts AD user and group cleanup on two
 * threads. Meanwhile it runs a fixed sequence of steps on the calling thread, each switched on by
 * a flag or day count on this server's cached row, a feature toggle or the database type. Asset
 * deletions from several rules go through DeleteAssetList, which removes the rows each source
 * keeps for an asset (VMware, cloud, Hyper-V, cluster, AirWatch, fingerprints) before the
 * tblAssets rows. Most steps catch and log their own exceptions, so one failing rule does not stop
 * the rest of the pass. The pass ends by joining both threads, forcing a garbage collection and
 * sleeping in five-minute steps until _schedule reports that the next run is due.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Ralvorix.EF.Toolkit;
using Ralvorix.FeatureToggles;
using Ralvorix.Scanning;
using PrineMex.BL;
using PrineMex.BL.Credentials;
using PrineMex.DL;
using PrineMex.DL.Repositories.Azure;
using PrineMex.DL.Toolkit;
using PrineMex.Domain.Enums;
using PrineMex.Domain.HyperV;
using PrineMex.Domain.WindowsCluster;
using PrineMex.IBL;
using PrineMex.IBL.ActiveDirectory;
using PrineMex.IBL.AutoUpdater;
using PrineMex.IBL.AzureAd;
using PrineMex.IBL.DatabaseCache;
using PrineMex.IBL.ExtendedDisplay;
using PrineMex.IBL.HyperV;
using PrineMex.IBL.Recognition;
using PrineMex.IBL.UniTables;
using PrineMex.IBL.WindowsCluster;
using PrineMex.IDL.AssetChangeLog;
using PrineMex.IDL.Recognition;
using PrineMex.Logging;
using PrineMex.Utilities;
using PrineMex.Utilities.BaseClasses;
using PrineMex.Utilities.Data;
using PrineMex.Utilities.ELinq;
using PrineMex.Utilities.Strings;
using PrineMex.AdCleanup;
using PrineMex.Interfaces;

/// <summary>
/// All collaborators are readonly fields set once in the constructor; the only field that changes
/// afterwards is _lastNewYearsDate, written by the CleanUp loop after each pass.
/// </summary>
internal sealed class DatabaseCleanup : ICleanup
{
	/// <summary>
	/// Built in the constructor from the database time at that moment and a 24-hour interval;
	/// CleanUp asks it when the next pass is due.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly Schedule _schedule;
	/// <summary>
	/// Database time in ticks taken when a pass finishes; it is the reference value handed to
	/// _schedule.GetNextSchedule while waiting.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private long _lastNewYearsDate;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly IMemoryHelper _memoryHelper;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly IScanConfig _scanConfig;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly IDB _db;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly IActiveDirectory _activeDirectory;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly IWindowsClusterLogManager _windowsClusterLogManager;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly IHyperVLogManager _hyperVLogManager;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly IWindowsClusterManager _windowsClusterManager;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly IWindowsClusterNodeManager _windowsClusterNodeManager;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly IAssetManager _assetManager;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly IAssetCustomManager _assetCustomManager;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly IHyperVGuestManager _hyperVGuestManager;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly IAssetUserRelationManager _assetUserRelationManager;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly IAdUserManager _adUserManager;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly IAdGroupManager _adGroupManager;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly IAssetRadarManager _assetRadarManager;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly IDbContextFactory _dbContextFactory;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly IDateTimeService _dateTimeService;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly IDeviceFingerPrintRepository _deviceFingerPrintRepository;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly IDeviceRecognitionRepository _deviceRecognitionRepository;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly ISystemRecognitionQueueRepository _systemRecognitionQueueRepository;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly IAzureAdManager _azureAdManager;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly IAsServerAutoUpdateManager _asServerAutoUpdateManager;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly IAssetChangeLogRepository _assetChangeLogRepository;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly ILocalInstallationNotificationManager _localInstallationNotificationManager;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly IExtendedDisplayManager _extendedDisplayManager;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly ILapsCredentialManager _lapsCredentialManager;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly IUniTableManager _uniTableManager;

	/// <summary>
	/// Every dependency is required: a null argument throws ArgumentNullException naming that
	/// parameter, so no partly built instance exists. The schedule is created last because it reads
	/// the database time through _dateTimeService, which must already be assigned.
	/// </summary>
	public DatabaseCleanup(IMemoryHelper memoryHelper, IScanConfig scanConfig, IDB db, IActiveDirectory activeDirectory, IWindowsClusterLogManager windowsClusterLogManager, IHyperVLogManager hyperVLogManager,
				   IWindowsClusterManager windowsClusterManager, IWindowsClusterNodeManager windowsClusterNodeManager, IAssetManager assetManager, IHyperVGuestManager hyperVGuestManager, IAssetUserRelationManager assetUserRelationManager,
				   IAdUserManager adUserManager, IAdGroupManager adGroupManager, IAssetRadarManager assetRadarManager, IDbContextFactory dbContextFactory, IDateTimeService dateTimeService, IAssetCustomManager assetCustomManager, IDeviceFingerPrintRepository deviceFingerPrintRepository,
				   IDeviceRecognitionRepository deviceRecognitionRepository, ISystemRecognitionQueueRepository systemRecognitionQueueRepository, IAzureAdManager azureAdManager, IAsServerAutoUpdateManager asServerAutoUpdateManager, IAssetChangeLogRepository assetChangeLogRepository,
				   ILocalInstallationNotificationManager localInstallationNotificationManager, IExtendedDisplayManager extendedDisplayManager, ILapsCredentialManager lapsCredentialManager, IUniTableManager uniTableManager )
	{
		_memoryHelper = memoryHelper ?? throw new ArgumentNullException("memoryHelper");
		_scanConfig = scanConfig ?? throw new ArgumentNullException("scanConfig");
		_db = db ?? throw new ArgumentNullException("db");
		_activeDirectory = activeDirectory ?? throw new ArgumentNullException("activeDirectory");
		_windowsClusterLogManager = windowsClusterLogManager ?? throw new ArgumentNullException("windowsClusterLogManager");
		_hyperVLogManager = hyperVLogManager ?? throw new ArgumentNullException("hyperVLogManager");
		_windowsClusterManager = windowsClusterManager ?? throw new ArgumentNullException("windowsClusterManager");
		_windowsClusterNodeManager = windowsClusterNodeManager ?? throw new ArgumentNullException("windowsClusterNodeManager");
		_assetManager = assetManager ?? throw new ArgumentNullException("assetManager");
		_hyperVGuestManager = hyperVGuestManager ?? throw new ArgumentNullException("hyperVGuestManager");
		_assetUserRelationManager = assetUserRelationManager ?? throw new ArgumentNullException("assetUserRelationManager");
		_adUserManager = adUserManager ?? throw new ArgumentNullException("adUserManager");
		_adGroupManager = adGroupManager ?? throw new ArgumentNullException("adGroupManager");
		_assetRadarManager = assetRadarManager ?? throw new ArgumentNullException("assetRadarManager");
		_dbContextFactory = dbContextFactory ?? throw new ArgumentNullException("dbContextFactory");
		_dateTimeService = dateTimeService ?? throw new ArgumentNullException("dateTimeService");
		_assetCustomManager = assetCustomManager ?? throw new ArgumentNullException("assetCustomManager");
		_deviceFingerPrintRepository = deviceFingerPrintRepository ?? throw new ArgumentNullException("deviceFingerPrintRepository");
		_deviceRecognitionRepository = deviceRecognitionRepository ?? throw new ArgumentNullException("deviceRecognitionRepository");
		_systemRecognitionQueueRepository = systemRecognitionQueueRepository ?? throw new ArgumentNullException("systemRecognitionQueueRepository");
		_azureAdManager = azureAdManager ?? throw new ArgumentNullException("azureAdManager");
		_asServerAutoUpdateManager = asServerAutoUpdateManager ?? throw new ArgumentNullException("asServerAutoUpdateManager");
		_assetChangeLogRepository = assetChangeLogRepository ?? throw new ArgumentNullException("assetChangeLogRepository");
		_localInstallationNotificationManager = localInstallationNotificationManager ?? throw new ArgumentNullException("localInstallationNotificationManager");
		_extendedDisplayManager = extendedDisplayManager ?? throw new ArgumentNullException("extendedDisplayManager");
		_lapsCredentialManager = lapsCredentialManager ?? throw new ArgumentNullException("lapsCredentialManager");
		_uniTableManager = uniTableManager ?? throw new ArgumentNullException("uniTableManager");
		// The interval is new TimeSpan(24, 0, 0).Ticks, which is 24 × 3,600 × 10,000,000 =
		// 864,000,000,000 ticks.
		_schedule = Schedule.CreateSchedule(_dateTimeService.GetDatabaseDateTime().Ticks, new TimeSpan(24, 0, 0).Ticks);
	}

	/// <summary>
	/// Never returns: each iteration runs one full cleanup pass and then blocks until the schedule
	/// says the next one is due. Exceptions inside a pass are logged at Info level and the loop
	/// continues, so a broken step or an unreachable database only costs that pass.
	/// </summary>
	public void CleanUp()
	{
		// Created once and reused across passes; SetUnavailableDomains clears and refills it at
		// the start of every pass, and the same instance is handed to both AD threads and to every
		// AD-based rule below, keyed by lower-case domain name.
		var domainsCannotBecontacted = new Hashtable();
		while (true)
		{
			Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, "Starting cleanup");
			try
			{
				// One connection serves every step on this thread for the whole pass and is
				// disposed when the pass ends, also after an exception.
				using (IDbConnection cn = _db.NewDbConnection())
				{
					_db.OpenConn(cn);
					// The cached settings row for this scan server; the optional steps below are
					// switched on or off by its flags and day counts.
					ITsysASServersCachedRow thisAsServersRow = _scanConfig.TsysAsServersCache.ThisServer;
					// Must run before the AD threads start and before the AD-based rules, because
					// all of them skip domains found in the table.
					SetUnavailableDomains(domainsCannotBecontacted, cn);

					//VARIABLES USED FOR MULTI THREADING
					Thread adUserCleanupThread, adGroupCleanupThread;

					try
					{
						// The AD user cleanup runs in parallel with everything below on its own
						// thread; it receives _db rather than cn, so it does not use this pass's
						// connection.
						adUserCleanupThread = new Thread(new AdUserCleanup(_db, thisAsServersRow, _activeDirectory, _adUserManager, _assetUserRelationManager, domainsCannotBecontacted).Cleanup);
						adUserCleanupThread.Start();

						//ADGROUPCLEANUP WITH MULTITHREADING
						var adGroupCleanUp = new AdGroupCleanup(_db, thisAsServersRow, _activeDirectory, _adGroupManager, domainsCannotBecontacted);
						// Same pattern for AD groups; both threads are joined at the end of this
						// block, so a normal pass does not finish while they still run.
						adGroupCleanupThread = new Thread(adGroupCleanUp.Cleanup);
						adGroupCleanupThread.Start();

						// RMADCOMP deletes computers no longer found in AD; it runs before
						// REFRADCOMP and NAADCOMP, so assets removed here are no longer picked up
						// by their queries.
						if (thisAsServersRow.RMADCOMP)
						{
							RemoveMachinesNotInAd(cn, domainsCannotBecontacted);
						}

						//REFRAD CLEANUP
						if (thisAsServersRow.REFRADCOMP)
						{
							RefreshAdComputers(cn, domainsCannotBecontacted);
						}

						//NAADCOMP
						if (thisAsServersRow.NAADCOMP)
						{
							SetMachinesNotInAdToNonActive(cn, domainsCannotBecontacted);
						}

						//NACOMP
						if (thisAsServersRow.NACOMP && thisAsServersRow.NACOMPDAYS > 0)
						{
							SetMachinesNotSeenToNonActive(cn);
						}

						//RMDICOMP
						if (thisAsServersRow.RMDICOMP)
						{
							RemoveMachinesDisabledInAD(cn, domainsCannotBecontacted);
						}

						//NADICOMP
						if (thisAsServersRow.NADICOMP)
						{
							SetMachinesDisabledInAdToNonActive(cn, domainsCannotBecontacted);
						}

						//DELHIST
						if (thisAsServersRow.DELHIST && thisAsServersRow.DELHISTDAYS > 0)
						{
							// History tables are trimmed by their lastchanged column against
							// DELHISTDAYS.
							RemoveOldHistory(thisAsServersRow, cn);
						}

						//REMOVE LOGS
						if (thisAsServersRow.DELDEPLOYMENTLOGDAYS > 0)
						{
							RemovePackageDeploymentLogs(thisAsServersRow.DELDEPLOYMENTLOGDAYS, cn);
						}

						//REMOVE SCCM DATA
						if (thisAsServersRow.DELSCCMCOMP && thisAsServersRow.DelSccmDataDays > 0)
						{
							// This cutoff is computed from UTC time, while the other day-based
							// cutoffs use database time; with DelSccmDataDays = 30 it is 30 days
							// before the current UTC time.
							DeleteSccmAssets(cn, _dateTimeService.GetUtcDateTime().AddDays(-thisAsServersRow.DelSccmDataDays));
						}

						//REMOVE MACHINES NOT SEEN FOR LONG TIME
						if (thisAsServersRow.DELCOMP && thisAsServersRow.DELCOMPDAYS > 0)
						{
							RemoveMachinesNotSeenForLong(cn, thisAsServersRow);
						}

						//REMOVE SCAN EVENTS
						if (thisAsServersRow.DELEVENTDAYS > 0)
						{
							RemoveOldEventLogData(thisAsServersRow.DELEVENTDAYS, cn);
						}

						// Runs on every pass with no setting; it removes only messages no log
						// table references, and does nothing unless exactly one scan server is
						// registered.
						RemoveOldNtlogMessages(cn);

						//REMOVE LOGS
						if (thisAsServersRow.DELSYSLOGDAYS > 0)
						{
							RemoveOldLogs(thisAsServersRow.DELSYSLOGDAYS, cn);
						}

						if (thisAsServersRow.DELLOGONINFO > 0)
						{
							RemoveUserLogin(thisAsServersRow.DELLOGONINFO, cn);
						}

						if(thisAsServersRow.DELUptimeDays > 0)
						{
							RemoveUptimeEvents(thisAsServersRow.DELUptimeDays, cn);
						}

						if (thisAsServersRow.DelConfigurationLogDays > 0)
						{
							RemoveOldConfigurationLog(thisAsServersRow.DelConfigurationLogDays, cn);
						}

						if (thisAsServersRow.DelLoginLogDays > 0)
						{
							RemoveOldLoginLog(thisAsServersRow.DelLoginLogDays, cn);
						}

						if (thisAsServersRow.DelPerformanceCounterDays > 0)
						{
							// _scanConfig.ThisServer is passed as the server name, which limits
							// the delete to counters of assets scanned by this server.
							RemoveOldPerformanceCounters(thisAsServersRow.DelPerformanceCounterDays, _scanConfig.ThisServer, cn);
						}

						if (thisAsServersRow.DelWindowsClusterLogsDays > 0)
						{
							RemoveOldWindowsClusterLogs(thisAsServersRow.DelWindowsClusterLogsDays, cn);
						}

						if (thisAsServersRow.DelHyperVLogsDays > 0)
						{
							RemoveOldHyperVLogs(thisAsServersRow.DelHyperVLogsDays, cn);
						}

						if (thisAsServersRow.DelAssetRadarLogDays > 0)
						{
							DeleteAssetRadarLogs(thisAsServersRow.DelAssetRadarLogDays, cn);
						}

						if (thisAsServersRow.UniTableCleanupDays > 0)
						{
							Cleanup_UniTableHistory(thisAsServersRow.UniTableCleanupDays, cn);
						}

						// When both the all-types option and the unknown-only option are set, only
						// the all-types rule runs; the same precedence applies to Asset Radar
						// deletion below.
						if (thisAsServersRow.NonActiveAssetRadarComp && thisAsServersRow.NonActiveAssetRadarCompDays > 0)
						{
							DeactivateAssetRadarAssets(thisAsServersRow.NonActiveAssetRadarCompDays, false, cn);
						}
						else if (thisAsServersRow.NonActiveAssetRadarCompUnknownOnly && thisAsServersRow.NonActiveAssetRadarCompUnknownOnlyDays > 0)
						{
							DeactivateAssetRadarAssets(thisAsServersRow.NonActiveAssetRadarCompUnknownOnlyDays, true, cn);
						}

						if (thisAsServersRow.DelAssetRadarComp && thisAsServersRow.DelAssetRadarDays > 0)
						{
							DeleteAssetRadarAssets(thisAsServersRow.DelAssetRadarDays, false, cn);
						}
						else if (thisAsServersRow.DelAssetRadarCompUnknownOnly && thisAsServersRow.DelAssetRadarCompUnknownOnlyDays > 0)
						{
							DeleteAssetRadarAssets(thisAsServersRow.DelAssetRadarCompUnknownOnlyDays, true, cn);
						}

						// LAPS cleanup runs only while the feature toggle is on, and then only for
						// a positive DelLapsDays.
						if (FeatureTogglesProvider.IsLapsEnabled)
						{
							//REMOVE LAPS
							if (thisAsServersRow.DelLapsDays > 0)
							{
								Cleanup_Laps(thisAsServersRow.DelLapsDays, cn);
							}
						}


						// Shrinking applies to SQL Server only; Shrink itself also checks the
						// DoNotShrinkLogFiles setting and the recovery model.
						if (_scanConfig.IsSqlServer)
						{
							//SHRINK
							Shrink(cn);
						}

						// The Azure AD rules are checked one by one against their own flags inside
						// DoAzureAdCleanup.
						if (FeatureTogglesProvider.IsMsGraphAzureAdScanningEnabled)
						{
							//AZURE AD CLEANUP
							DoAzureAdCleanup(thisAsServersRow, cn); 
						}

						// The steps from here on run on every pass; each applies its own retention
						// rule inside the called method (a configured value, a fixed 14 days or a
						// row count).
						RemoveOldAssetChangeLogs(cn);

						RemoveOldScanHistory(thisAsServersRow, cn);

						//REMOVE OLD MESSAGES
						CleanUp_CheckedNotifications(cn);
						// Checked notifications and checked events both keep 14 days; plain
						// notifications are removed by their own ExpirationDate.
						RemoveCheckedEvents(cn);
						CleanUp_Notifications(cn);

						//CLEANUP OLD UPDATES
						CleanUpInstalledVersions(cn);
						// Follows the removal of version rows at or below the oldest server
						// version; next comes trimming this server's update history to its last 10
						// entries.
						CleanUpOldInstalledVersionLinks();
						CleanupPackageDeploymentHistory(cn);

						// Recognition data uses a fixed 14-day cutoff and is not tied to any
						// setting.
						RemoveUnusedRecognitionData(cn);

						CleanUpOldLocalInstallationNotifications(cn);
						RemoveUnusedCloudData(cn);

						if (FeatureTogglesProvider.IsProductivityDisplaysEnabled)
						{
							RemoveEmptyExtendedDisplayAssets(cn);
						}

						// Waits for the AD user and group threads started at the top of the block
						// before the connection is disposed.
						adUserCleanupThread.Join();
						adGroupCleanupThread.Join();
					}
					catch (Exception ex)
					{
						// Failures that escape individual steps land here; the connection is still
						// disposed and the wait below still runs.
						Logger.Info(ex, "CLEANUP ");
					}
				}
			}
			catch (Exception ex)
			{
				// Catches failures while opening the connection or rebuilding the domain table, so
				// the loop survives a database outage.
				Logger.Info(ex, "CLEANUP");
			}
			
			Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, "Finishing cleanup operations");
			// Runs after every pass, successful or not.
			_memoryHelper.ForceGarbageCollector();
			Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, "Cleanup complete");
			// The finish time of the pass is recorded as the reference value for the wait below.
			_lastNewYearsDate = _dateTimeService.GetDatabaseDateTime().Ticks;
			long newYearCheck;
			do
			{
				Thread.Sleep(300000); //Sleep for 5 minutes before retrying
				// GetNextSchedule is asked each time for the same recorded finish time; the loop
				// exits only once that value is earlier than the current database time. Because
				// the test comes after the sleep, at least one five-minute sleep always happens
				// and the pass can start up to 300,000 ms after the due time.
				long newYearsDate = _schedule.GetNextSchedule(_lastNewYearsDate);
				newYearCheck = newYearsDate;
			} while (newYearCheck >= _dateTimeService.GetDatabaseDateTime().Ticks);
		}
	}

	/// <summary>
	/// Picks one of two manager calls by the extended display scanning setting; the context is
	/// built directly on the pass connection instead of through _dbContextFactory and is disposed
	/// in the finally block on every path.
	/// </summary>
	private void RemoveEmptyExtendedDisplayAssets(IDbConnection cn)
	{
		var db = new DatabaseContext(cn);
		try
		{
			var serverRow = _scanConfig.TsysConfig.Config;
			if (!serverRow.IsExtendedDisplayScanningEnabled)
			{
				//This will also delete unlinked extended displays
				_extendedDisplayManager.RemoveAllExtendedDisplayData(db);
			}
			else
			{
				// With scanning enabled only the uni data no longer linked to a display is
				// removed.
				_extendedDisplayManager.RemoveUnlinkedExtendedDisplayUniData(db);
			}
		}
		finally
		{
			db.Dispose();
		}
	}

	/// <summary>
	/// Rebuilds the table of domains to skip: 'workgroup' is always present, then every user domain
	/// from the database that is not already a key is passed to GetDomainCanBeContacted together
	/// with the table. Clearing first means results of an earlier pass do not carry over.
	/// </summary>
	private void SetUnavailableDomains(Hashtable hashtable, IDbConnection cn)
	{
		//HASH WITH DOMAINS ALWAYS UNAVAILABLE
		hashtable.Clear();
		hashtable.Add("workgroup", string.Empty);
		using (var db = _dbContextFactory.Create(cn))
		{
			var allDomains = _adUserManager.GetAllUserDomains(db);
			// The key test lower-cases the domain, so 'WORKGROUP' is skipped like 'workgroup'.
			// Where is evaluated lazily while the loop runs, so any key added to the table during
			// the loop is seen when later domains are checked.
			foreach (string currentDomain in allDomains.Where(d => !hashtable.ContainsKey(d.ToLowerInvariant())))
			{
				_activeDirectory.GetDomainCanBeContacted(currentDomain, hashtable, LogSection.cmdLogCleanup);
			}
		}
	}

	/// <summary>
	/// Removes old and unlinked rows of three recognition repositories and then old HUA rows, all
	/// in one context on the pass connection; the text labels only feed the log entries.
	/// </summary>
	private void RemoveUnusedRecognitionData(IDbConnection cn)
	{
		using (var db = _dbContextFactory.Create(cn))
		{
			RemoveOldRecognitionData("fingerprints", _deviceFingerPrintRepository, db);
			RemoveOldRecognitionData("device recognitions", _deviceRecognitionRepository, db);
			RemoveOldRecognitionData("queue items", _systemRecognitionQueueRepository, db);
			RemoveOldHua(db);
		}
	}

	/// <summary>
	/// Shared by the three repositories through ICanRemoveOldAndUnlinked; the cutoff is 14 days
	/// before database time, and a log entry is written only when at least one row went. Example: 3
	/// removed with details 'fingerprints' logs 'Deleting 3 old &amp; unlinked fingerprints from
	/// DB'.
	/// </summary>
	private void RemoveOldRecognitionData(String details, ICanRemoveOldAndUnlinked repository, IDbContext db)
	{
		var removed = repository.RemoveOldAndUnlinked(_dateTimeService.GetDatabaseDateTime().AddDays(-14), db);

		if (removed > 0)
		{
			Logger.LogSection(LogSection.rsBackgroundTask, LogLevel.Cleanup, string.Format("Deleting {0} old & unlinked {1} from DB", removed, details));
		}
	}


	private void RemoveOldHua(IDbContext db)
	{
		// The repository applies its own rule for which HUA rows count as old; only a positive
		// count is logged.
		int deletedHuaCount = _deviceFingerPrintRepository.RemoveOldHua(db);
		if (deletedHuaCount > 0)
		{
			Logger.LogSection(LogSection.rsBackgroundTask, LogLevel.Cleanup, string.Format("Deleting {0} old HUA's from DB", deletedHuaCount));
		}
	}

	/// <summary>
	/// nrOfDays above 0 removes logs older than that many days, -1 removes all of them, and any
	/// other value changes nothing before SaveChanges. Errors are logged so the pass goes on.
	/// </summary>
	private void RemoveOldWindowsClusterLogs(int nrOfDays, IDbConnection cn)
	{
		try
		{
			Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, "Cleanup Windows cluster logs.");
			using (IDbContext db = _dbContextFactory.Create(cn))
			{
				if (nrOfDays > 0)
				{
					_windowsClusterLogManager.RemoveOlderThanAndSave(nrOfDays, db);
				}
				else if (nrOfDays == -1)
				{
					_windowsClusterLogManager.RemoveAllAndSave(db);
				}
				// SaveChanges runs on every path, including the one where no branch matched.
				db.SaveChanges();
			}
		}
		catch (Exception ex)
		{
			Logger.Info(ex, "Cleanup Windows cluster logs.");
		}
	}

	/// <summary>
	/// Same day rules as RemoveOldWindowsClusterLogs, applied to Hyper-V logs through their own
	/// manager.
	/// </summary>
	private void RemoveOldHyperVLogs(int nrOfDays, IDbConnection cn)
	{
		try
		{
			Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, "Cleanup Hyper-V logs.");
			using (IDbContext db = _dbContextFactory.Create(cn))
			{
				if (nrOfDays > 0)
				{
					_hyperVLogManager.RemoveOlderThanAndSave(nrOfDays, db);
				}
				else if (nrOfDays == -1)
				{
					_hyperVLogManager.RemoveAllAndSave(db);
				}
				db.SaveChanges();
			}
		}
		catch (Exception ex)
		{
			Logger.Info(ex, "Cleanup Hyper-V logs.");
		}
	}

	/// <summary>
	/// Deletes checked events whose datechanged is more than 14 days before now, with
	/// htblscheduleinfo handed to ExecuteDelete as a joined table keyed on InfoID.
	/// </summary>
	private void RemoveCheckedEvents(IDbConnection cn)
	{
		try
		{
			Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, "Cleanup Checked events");
			_db.ExecuteDelete("htbleventinfochecks", "EventCheckID", "datechanged < " + _scanConfig.SqlRepository.GetCurrentDateCondition(-14), cn,
						new JoinTable("htblscheduleinfo", "InfoID", null));

		}
		catch (Exception ex)
		{
			Logger.Info(ex, "CLEANUP CHECKED EVENTS");
		}
	}

	/// <summary>
	/// GetCurrentDateCondition(0) stands for the current date, so every notification whose
	/// ExpirationDate lies before now is deleted regardless of age.
	/// </summary>
	private void CleanUp_Notifications(IDbConnection cn)
	{
		try
		{
			Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, "Cleanup old notifications");
			_db.ExecuteNonQuery(cn, "DELETE FROM tblNotification WHERE ExpirationDate < " + _scanConfig.SqlRepository.GetCurrentDateCondition(0));
		}
		catch (Exception ex)
		{
			Logger.Info(ex, "CLEANUP NOTIFICATIONS");
		}
	}

	/// <summary>
	/// Same 14-day rule for checked notifications, compared on their date column, with htblhistory
	/// handed to ExecuteDelete as a joined table keyed on histid.
	/// </summary>
	private void CleanUp_CheckedNotifications(IDbConnection cn)
	{
		try
		{
			Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, "Cleanup Checked notifications");
			_db.ExecuteDelete("htblnotificationschecked", "checkid", "date < " + _scanConfig.SqlRepository.GetCurrentDateCondition(-14), cn,
				new JoinTable("htblhistory", "histid", null));
		}
		catch (Exception ex)
		{
			Logger.Info(ex, "CLEANUP CHECKED NOTIFICATIONS");
		}
	}

	/// <summary>
	/// ScanHistoryDays follows the usual rule: a positive value keeps that many days, -1 empties
	/// tblScanHistory, and 0 or any other value keeps everything.
	/// </summary>
	private void RemoveOldScanHistory(ITsysASServersCachedRow thisAsServersRow, IDbConnection cn)
	{
		try
		{
			Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, "Cleanup Scan history");
			var time = thisAsServersRow.ScanHistoryDays;
			if (time > 0)
			{
				_db.ExecuteDelete("tblScanHistory", "ScanHistoryId", "ScanTime < " + _scanConfig.SqlRepository.GetCurrentDateCondition(-thisAsServersRow.ScanHistoryDays),
					cn);
			}
			else if (time == -1)
			{
				// Deletes the whole table; reached only with the -1 setting.
				_db.ExecuteNonQuery(cn, "DELETE FROM tblScanHistory");
			}
		}
		catch (Exception ex)
		{
			Logger.Info(ex, "CLEANUP SCANHISTORY");
		}
	}

	/// <summary>
	/// Deletes auto-update rows whose version is at or below the oldest version any server reports.
	/// When no server version parses, the minimum is null and the method returns without deleting.
	/// </summary>
	private void CleanUpInstalledVersions(IDbConnection cn)
	{
		try
		{
			Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, "Cleanup old updates");
			var minAsServerVersion = GetMinimalAsServerVersion(cn);
			if (minAsServerVersion == null)
			{
				return;
			}

			//Select all versions with version <= minimal asserver version, so we don't delete newer versions
			var oldUpdateVersions = new List<string>();
			using (DataTable dt = _db.ExecuteDataset(cn, "SELECT [Version] FROM tsysAutoUpdate"))
			{
				foreach (DataRow dr in dt.Rows)
				{
					Version currentVersion;
					if (Version.TryParse(dr[0].ToString(), out currentVersion) && currentVersion <= minAsServerVersion)
					{
						oldUpdateVersions.Add(dr[0].ToString());
					}
				}
			}

			var versions = string.Join(",", oldUpdateVersions);
			versions = "('" + versions.Replace(",", "','") + "')";
			_db.ExecuteNonQuery(cn, "DELETE FROM tsysAutoUpdate WHERE [Version] IN " + versions);
		}
		catch (Exception ex)
		{
			Logger.Info(ex, "CLEANUP OLD UPDATES");
		}
	}

	private void CleanUpOldInstalledVersionLinks()
	{
		try
		{
			Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, "Cleanup installed update links to AsServer");
			// Removes the auto-update links of every server whose status is UptoDate; it takes no
			// connection and works only through the manager.
			_asServerAutoUpdateManager.RemoveAllAutoUpdateLinksForServersByStatus(AutoUpdateStatus.UptoDate);
		}
		catch (Exception ex)
		{
			Logger.Info(ex, "CLEANUP INSTALLED UPDATE LINKS TO ASSERVER");
		}
	}

	private void CleanUpOldLocalInstallationNotifications(IDbConnection cn)
	{
		try
		{
			Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, "Cleanup old local installation notifications");
			using (var db = _dbContextFactory.Create(cn))
			{
				// The manager decides which local installation notifications are deleted; this
				// method only supplies a context on the pass connection.
				_localInstallationNotificationManager.DeleteLocalInstallationNotifications(db);
			}
		}
		catch (Exception ex)
		{
			Logger.Info(ex, "CLEANUP OLD UPDATE LINKS TO ASSERVER");
		}
	}

	/// <summary>
	/// Three separate deletes of cloud-sourced lookup rows (CloudId set) that no asset data refers
	/// to; each catches its own errors, so one failing table does not block the others.
	/// </summary>
	private void RemoveUnusedCloudData(IDbConnection cn)
	{
		RemoveUnusedAssetStates(cn);
		RemoveUnusedAssetTypes(cn);
		RemoveUnusedAssetRelationTypes(cn);
	}

	private void RemoveUnusedAssetStates(IDbConnection cn)
	{
		try
		{
			// A state stays while any tblAssetCustom row still uses it; rows without a CloudId are
			// never touched.
			var deletedStates = _db.ExecuteNonQuery(cn, $@"DELETE FROM tblState WHERE CloudId IS NOT NULL AND NOT EXISTS(SELECT 1 FROM tblAssetCustom ac WHERE ac.[State] = tblState.[State])");
			if (deletedStates > 0)
			{
				Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, $"Deleted {deletedStates} unused cloud asset states");
			}
		}
		catch (Exception ex)
		{
			Logger.Info(ex, "CLEANUP UNUSED CLOUD ASSET STATES");
		}
	}

	private void RemoveUnusedAssetRelationTypes(IDbConnection cn)
	{
		try
		{
			// A relation type stays while any asset relation or asset-user relation uses it.
			var deletedRelationTypes = _db.ExecuteNonQuery(cn, $@"DELETE FROM tsysAssetRelationTypes 
                                WHERE CloudId IS NOT NULL
                                    AND NOT EXISTS(SELECT 1 FROM tblAssetRelations ar WHERE ar.[Type] = tsysAssetRelationTypes.RelationTypeID) 
                                    AND NOT EXISTS(SELECT 1 FROM tblAssetUserRelations aur WHERE aur.[Type] = tsysAssetRelationTypes.RelationTypeID)");
			if (deletedRelationTypes > 0)
			{
				Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, $"Deleted {deletedRelationTypes} unused cloud asset relation types");
			}
		}
		catch (Exception ex)
		{
			Logger.Info(ex, "CLEANUP UNUSED CLOUD ASSET RELATION TYPES");
		}
	}

	private void RemoveUnusedAssetTypes(IDbConnection cn)
	{
		try
		{
			// An asset type stays while an asset, an exclusion entry or a device recognition row
			// refers to it.
			var deletedAssetTypes = _db.ExecuteNonQuery(cn, $@"DELETE FROM tsysAssetTypes 
	                            WHERE CloudId IS NOT NULL 
	                            AND NOT EXISTS(SELECT 1 FROM tblAssets a WHERE a.Assettype = tsysAssetTypes.AssetType) 
	                            AND NOT EXISTS(SELECT 1 FROM tsysAssetTypeExclude e WHERE e.AssetType = tsysAssetTypes.AssetType) 
	                            AND NOT EXISTS(SELECT 1 FROM tblDeviceRecognition dr WHERE dr.[Type] = tsysAssetTypes.AssetType)");
			if (deletedAssetTypes > 0)
			{
				Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, $"Deleted {deletedAssetTypes} unused cloud asset types");
			}
		}
		catch (Exception ex)
		{
			Logger.Info(ex, "CLEANUP UNUSED CLOUD ASSET TYPES");
		}
	}

	/// <summary>
	/// Returns the lowest AsServer version of all AsServers in the tsysAsServers table.
	/// </summary>
	/// <returns>Lowest AsServer version, null if version can't be determined</returns>
	private Version GetMinimalAsServerVersion(IDbConnection cn)
	{
		Version minimalAsServerVersion = null;

		using (DataTable dt = _db.ExecuteDataset(cn, "SELECT [Version] FROM tsysASServers"))
		{
			foreach (DataRow dr in dt.Rows)
			{
				Version currentVersion;
				if (Version.TryParse(dr[0].ToString(), out currentVersion))
				{
					if (minimalAsServerVersion == null || currentVersion < minimalAsServerVersion)
					{
						minimalAsServerVersion = currentVersion;
					}
				}
			}
		}

		return minimalAsServerVersion;
	}

	/// <summary>
	/// Cleans up 'update history' of this scanserver (only latest 10 items are kept)
	/// </summary>
	private void CleanupPackageDeploymentHistory(IDbConnection cn)
	{
		try
		{
			Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, "Cleanup old update history for this scanserver");
			// The CTE picks this server's 10 highest Id values and the delete removes the server's
			// other rows; rows of other servers are untouched. Example: Ids 1 to 25 keep 16 to 25
			// and delete 15 rows. One @scanServer parameter serves both references.
			_db.ExecuteNonQuery(cn,
								@"WITH scope AS
                                                               (
                                                                  SELECT TOP 10 Id
                                                                  FROM tsysAutoUpdateHistory
                                                                  WHERE ScanServer = @scanServer
                                                                  ORDER BY Id desc
                                                               )
                                                               DELETE
                                                               FROM tsysAutoUpdateHistory
                                                               WHERE ScanServer = @scanServer
                                                               AND Id NOT IN (SELECT Id FROM scope)",
								new IDbDataParameter[] { _db.NewDBParameter("@scanServer", _scanConfig.ThisServer) });
		}
		catch (Exception ex)
		{
			Logger.Info(ex, "CLEANUP OLD UPDATE HISTORY");
		}
	}

	/// <summary>
	/// Returns early when shrinking is switched off in the config; otherwise only a database in
	/// SIMPLE recovery is touched, and it gets a CHECKPOINT followed by DBCC SHRINKFILE on every
	/// file whose name contains LOG.
	/// </summary>
	private void Shrink(IDbConnection cn)
	{
		if (_scanConfig.TsysConfig.Config.DoNotShrinkLogFiles)
			return;

		Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, "Cleanup SQL Server");
		try
		{
			bool isSimpleRecovery = false;
			// databasepropertyex(name,'Recovery') returns the recovery model name; it is
			// lower-cased before the comparison, so 'SIMPLE' matches.
			using (DataTable dt = _db.ExecuteDataset(cn, "SELECT name, databasepropertyex (name,'Recovery') AS rc FROM master..sysdatabases WHERE name = db_name()"))
			{
				foreach (DataRow dr in dt.Rows)
				{
					if (MyStrings.LCase(dr["rc"].ToString()) == "simple")
						isSimpleRecovery = true;
				}
			}

			if (!isSimpleRecovery)
			{
				return;
			}

			// In SIMPLE recovery a checkpoint lets SQL Server mark log space as reusable, which
			// the shrink that follows depends on to free space.
			_db.ExecuteNonQuery("checkpoint");
			using (DataTable dt = _db.ExecuteDataset(cn, "SELECT Name FROM sysfiles WHERE name LIKE '%LOG%'"))
			{
				foreach (DataRow dr in dt.Rows)
				{
					// Single quotes in the file name are doubled so the name stays one N'...'
					// literal; 50 is the target size in megabytes.
					_db.ExecuteNonQuery("DBCC SHRINKFILE (N'" + dr["Name"].ToString().Replace("'", "''") + "',50)");
				}
			}
		}
		catch (Exception ex)
		{
			Logger.Info(ex, "CLEANUP SHRINK");
		}
	}

	/// <summary>
	/// Deletes login log rows whose Date is more than days before now; CleanUp only calls this with
	/// a positive value.
	/// </summary>
	private void RemoveOldLoginLog(int days, IDbConnection cn)
	{
		try
		{
			Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, "Cleanup Delloginlogdays");
			_db.ExecuteDelete("tblLoginLog", "LogID", "Date < " + _scanConfig.SqlRepository.GetCurrentDateCondition(-days), cn);
		}
		catch (Exception ex)
		{
			Logger.Info(ex, "CLEANUP DelLoginLogDays ");
		}
	}

	private void RemoveOldPerformanceCounters(int days, string thisAsServerName, IDbConnection cn)
	{
		try
		{
			Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, "Cleanup performance counters");
			// Only rows of assets whose Scanserver equals this server's name and whose
			// PreventCleanup is 0 or null are deleted; a null server name becomes an empty string
			// and quotes in it are doubled. Both joins use AssetId on the counter table and
			// AssetID on the joined table.
			_db.ExecuteDelete("tblPerformanceCountersScan", "Id",
				"tblAssets.Scanserver='" + (thisAsServerName ?? string.Empty).Replace("'", "''") + "' AND tblPerformanceCountersScan.ScanDateTime < (" +
				_scanConfig.SqlRepository.GetCurrentDateCondition(-days) + ") AND (tblAssetCustom.PreventCleanup = 0 OR tblAssetCustom.PreventCleanup IS NULL)", cn,
				new JoinTable("tblAssets", "AssetId", "AssetID"), new JoinTable("tblAssetCustom", "AssetId", "AssetID"));
		}
		catch (Exception ex)
		{
			Logger.Info(ex, "CLEANUP performance counters");
		}
	}

	private void RemoveOldConfigurationLog(int days, IDbConnection cn)
	{
		try
		{
			Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, "Cleanup DelConfigurationLogDays");
			// Same day-based delete for the configuration log, compared on its Date column.
			_db.ExecuteDelete("tblConfigLog", "LogID", "Date < " + _scanConfig.SqlRepository.GetCurrentDateCondition(-days), cn);
		}
		catch (Exception ex)
		{
			Logger.Info(ex, "CLEANUP DelConfigurationLogDays ");
		}
	}

	private void RemoveUptimeEvents(int days, IDbConnection cn)
	{
		try
		{
			Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, "Cleanup DELUptimeDays");
			// Uptime rows are compared on EventTime.
			_db.ExecuteDelete("tblUptime", "UptimeID", "EventTime < " + _scanConfig.SqlRepository.GetCurrentDateCondition(-days), cn);
		}
		catch (Exception ex)
		{
			Logger.Info(ex, "CLEANUP DELUptimeDays ");
		}
	}

	private void RemoveUserLogin(int days, IDbConnection cn)
	{
		try
		{
			Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, "Cleanup DELLOGONINFO");

			// Windows and Linux logon rows share one cutoff; when the first delete throws, the
			// Linux delete is skipped for this pass.
			_db.ExecuteDelete("tblCPlogoninfo", "ID", "logontime < " + _scanConfig.SqlRepository.GetCurrentDateCondition(-days), cn);
			_db.ExecuteDelete("tblLinuxUserLogon", "Id", "logontime < " + _scanConfig.SqlRepository.GetCurrentDateCondition(-days), cn);
		}
		catch (Exception ex)
		{
			Logger.Info(ex, "CLEANUP DELLOGONINFO ");
		}
	}

	private void RemoveOldLogs(int days, IDbConnection cn)
	{
		try
		{
			Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, "Cleanup DELSYSLOGDAYS");
			// System error rows are compared on their added column.
			_db.ExecuteDelete("tsyserrors", "Errorid", "added < " + _scanConfig.SqlRepository.GetCurrentDateCondition(-days), cn);
		}
		catch (Exception ex)
		{
			Logger.Info(ex, "CLEANUP DELSYSLOGDAYS ");
		}
	}

	/// <summary>
	/// Deletes tblNtlogMessage rows that no event log, cluster log or Hyper-V log refers to, in
	/// batches of 100, repeating until a batch deletes nothing; then empties the in-memory message
	/// table.
	/// </summary>
	private void RemoveOldNtlogMessages(IDbConnection cn)
	{
		try
		{
			// A count of 0 also returns, since the test is for exactly one server.
			if (_scanConfig.SqlRepository.GetNumberOfServers(_db, cn) != 1)
			{
				//Do not delete anything if more than 1 scanserver is running because of temp table
				return;
			}

			var rowCount = 0;
			do
			{
				// Example: 250 orphaned messages take three deleting rounds (100, 100, 50) and a
				// fourth that returns 0 and ends the loop.
				rowCount = _db.ExecuteNonQuery(cn, @"DELETE FROM tblNtlogMessage WHERE MessageID IN (
                            SELECT TOP (100) tblNtlogMessage.MessageID FROM tblNtlogMessage 
                            LEFT OUTER JOIN tblNtlog ON tblNtlogMessage.MessageID = tblNtlog.MessageID 
                            LEFT OUTER JOIN tblWindowsClusterLog ON tblNtlogMessage.MessageID = tblWindowsClusterLog.EventMessageId   
                            LEFT OUTER JOIN tblHyperVLog ON tblNtlogMessage.MessageID = tblHyperVLog.EventMessageId      
                            WHERE (tblNtlog.MessageID IS NULL AND tblWindowsClusterLog.EventMessageId IS NULL AND tblHyperVLog.EventMessageId IS NULL)
                        )");
			} while (rowCount > 0);

			// Clears while holding _scanConfig.LockNTLogMessageTable, so the clear is serialized
			// with any code that locks the same object.
			lock (_scanConfig.LockNTLogMessageTable)
			{
				_scanConfig.NTLogMessageTable.Clear();
			}
		}
		catch (Exception ex)
		{
			Logger.Info(ex, "CLEANUP tblntlogmessage ");
		}
	}

	/// <summary>
	/// Deletes event log rows older than days, except rows whose message is also referenced by a
	/// Windows cluster log or a Hyper-V log; those rows stay.
	/// </summary>
	private void RemoveOldEventLogData(int days, IDbConnection cn)
	{
		try
		{
			Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, "Cleanup DELEVENTDAYS");
			try
			{
				// The inner catch logs a failed delete under DELEVENTDAYS; the outer catch is
				// reached only when the log call before it throws.
				_db.ExecuteDelete("tblntlog", "EventlogID", "timegenerated < " + _scanConfig.SqlRepository.GetCurrentDateCondition(-days) + @" AND EventLogId NOT IN (
                    SELECT EventlogID FROM tblNtlog LEFT OUTER JOIN tblNtlogMessage ON tblNtlogMessage.MessageID = tblNtlog.MessageID
                    INNER JOIN tblWindowsClusterLog ON tblWindowsClusterLog.EventMessageId = tblNtlogMessage.MessageID)
                    AND EventLogId NOT IN (
                    SELECT EventlogID FROM tblNtlog LEFT OUTER JOIN tblNtlogMessage ON tblNtlogMessage.MessageID = tblNtlog.MessageID 
                    INNER JOIN tblHyperVLog ON tblHyperVLog.EventMessageId = tblNtlogMessage.MessageID)", cn);
			}
			catch (Exception ex2)
			{
				Logger.Info(ex2, "DELEVENTDAYS");
			}
		}
		catch (Exception ex2)
		{
			Logger.Info(ex2, "CLEANUP DELEVENTDAYS ");
		}
	}

	private void RemovePackageDeploymentLogs(int days, IDbConnection cn)
	{
		// The delete is wrapped twice; the inner catch handles delete errors, so the outer one is
		// reached only through the outer block itself.
		try
		{
			try
			{
				_db.ExecuteDelete("tsysPackageLogs", "PackageLogID", "Added < " + _scanConfig.SqlRepository.GetCurrentDateCondition(-days), cn);
			}
			catch (Exception ex)
			{
				Logger.Info(ex, "Error deleting packagelog during remove old event logs");
			}
		}
		catch (Exception ex)
		{
			Logger.Info(ex, "CLEANUP DELDEPLOYMENTLOGDAYS");
		}
	}

	/// <summary>
	/// Selects assets whose three activity timestamps are all null or older than DELCOMPDAYS before
	/// database time and whose PreventCleanup is unset, then deletes them through DeleteAssetList
	/// in batches, logging a failed batch and going on with the next.
	/// </summary>
	private void RemoveMachinesNotSeenForLong(IDbConnection cn, ITsysASServersCachedRow thisASServerRow)
	{
		try
		{
			Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, "Cleanup DELCOMP");
			DateTime nearDateTime = _dateTimeService.GetDatabaseDateTime().AddDays(-thisASServerRow.DELCOMPDAYS);
			// AirWatch devices, ChromeOS devices and VMware-type assets qualify by themselves; the
			// other listed types, Intune, Azure resource group or AWS rows, or any asset with an
			// IP address, qualify only when AssetUnique does not fit the 8-4-4-4-12 pattern of
			// single-character wildcards. The enum values are written into the SQL text as
			// integers and the cutoff goes in as @DATE, used three times.
			string sql = string.Format(@"SELECT tblAssets.AssetID FROM tblAssets 
                            INNER JOIN tblAssetCustom ON tblAssetCustom.AssetID = tblAssets.AssetID
                            LEFT OUTER JOIN tblAirWatchDevice ON tblAirWatchDevice.AssetId = tblAssets.AssetID
                            LEFT OUTER JOIN tblIntuneDevice ON tblIntuneDevice.AssetId = tblAssets.AssetID
                            LEFT OUTER JOIN tblAzureResourceGroup ON tblAzureResourceGroup.AssetId = tblAssets.AssetID
                            LEFT OUTER JOIN tblAWSContainer ON tblAWSContainer.AssetId = tblAssets.AssetID
                            LEFT OUTER JOIN tblAWSInstance ON tblAWSInstance.AssetId = tblAssets.AssetID
                            LEFT OUTER JOIN tblChromeOs ON tblChromeOs.AssetId = tblAssets.AssetID
                            WHERE 
                            (
                                tblAirWatchDevice.AirWatchDeviceId IS NOT NULL OR tblChromeOs.ChromeOsId IS NOT NULL OR tblAssets.AssetType = {0} OR
                                (
                                    (tblAssets.AssetUnique NOT LIKE '________-____-____-____-____________') AND 
                                    (
                                        tblAssets.AssetType IN ({1}, {2}, {3}) OR
                                        tblIntuneDevice.Id IS NOT NULL OR 
                                        tblAzureResourceGroup.Id IS NOT NULL OR 
                                        tblAWSContainer.AWSContainerId IS NOT NULL OR 
                                        tblAWSInstance.AWSInstanceId IS NOT NULL OR 
                                        tblAssets.ipAddress IS NOT NULL
                                    )
                                )
                            )
                            AND (tblAssets.Lastseen IS NULL OR tblAssets.Lastseen < @DATE)
                            AND (tblAssets.LastActiveScan IS NULL OR tblAssets.LastActiveScan < @DATE)
                            AND (tblAssets.LastIPScan IS NULL OR tblAssets.LastIPScan < @DATE)
                            AND (tblAssetCustom.PreventCleanup=0 or tblAssetCustom.PreventCleanup IS NULL)
                            ORDER BY tblAssets.AssetID", (int)AssetTypes.VMware, (int)AssetTypes.NetworkDevice, (int)AssetTypes.Device, (int)AssetTypes.NonregisteredDevice);

			using (DataTable dataTable = _db.ExecuteDataset(cn, sql, _db.NewDBParameter("@DATE", nearDateTime)))
			{
				// No candidates means no context is created and nothing is deleted.
				if (dataTable.Rows.Count == 0)
				{
					return;
				}

				var assetIds = dataTable
					.AsEnumerable()
					.Select(dr => Utils.FixDbNullInt(dr.Field<int>("AssetID")))
					.ToList();

				// One EF context serves all batches, each run on the pass connection. Example: 250
				// ids give batches of 100, 100 and 50.
				using (var dbContext = _dbContextFactory.Create(cn))
				{
					//Remove all assets in a chunkSize of 100
					foreach (var slice in assetIds.Slice(100))
					{
						try
						{
							DeleteAssetList(cn, dbContext, slice.ToList());
						}
						catch (Exception ex)
						{
							Logger.Info(ex, "DELCOMP");
						}
					}
				}

			}
		}
		catch (Exception ex)
		{
			Logger.Info(ex, "CLEANUP DELCOMP ");
		}
	}

	/// <summary>
	/// Removes assets and the rows other sources keep for them, in a set order: VMware guests,
	/// hosts and vCenters, Azure VMs then resource groups, Azure AD devices when toggled on,
	/// Intune, AWS, ChromeOS, Hyper-V and Windows cluster data, AirWatch, fingerprints, and last
	/// the tblAssets rows. Callers in this class pass one id or batches of up to 100.
	/// </summary>
	public void DeleteAssetList(IDbConnection cn, IDbContext dbContext, List<int> assetIds)
	{
		//Delete VMWare
		DeleteVmwareGuests(cn, assetIds);
		DeleteVmwareServer(cn, assetIds);
		DeleteVmwareVCenter(cn, assetIds);

		//Azure
		DeleteAzureVm(cn, assetIds);
		// Runs after DeleteAzureVm because the resource group query skips any group that still has
		// a virtual machine row.
		DeleteAzureResourceGroup(cn, assetIds);

		//Azure Ad
		if (FeatureTogglesProvider.IsMsGraphAzureAdScanningEnabled)
		{ 
			DeleteAzureAdDevices(assetIds);
		}

		//Intune
		DeleteIntune(cn, assetIds);

		DeleteAwsInstances(cn, assetIds);
		DeleteAwsContainers(cn, assetIds);
		DeleteChromeOsDevices(cn, assetIds);

		// The only step here that goes through the EF context; the others use SQL on cn.
		DeleteHyperVGuestsAndWindowsClusterData(assetIds, dbContext);

		DeleteAirWatchDevices(cn, assetIds);
		// Must run before DeleteAssets, because it reads tblAssets.Mac for these ids to decide
		// which fingerprints to drop.
		DeleteUnusedFingerprints(cn, assetIds);
		// Last, so the rows of every source above are gone before the asset row itself.
		DeleteAssets(cn, assetIds);
	}

	private void DeleteAzureAdDevices(List<int> assetIds)
	{
		_azureAdManager.DeleteAzureAdDevices(assetIds);
	}

	/// <summary>
	/// Deletes each AirWatch device of the given assets together with its tblAssets row, then
	/// sweeps the whole database for AirWatch users with no device and organization groups used by
	/// neither a device nor a user.
	/// </summary>
	private void DeleteAirWatchDevices(IDbConnection cn, List<int> assetIds)
	{
		string sql = "SELECT AirWatchDeviceId AS AirWatchDeviceId, AssetID AS AssetId FROM tblAirWatchDevice WHERE AssetID IN(" + string.Join(",", assetIds) + ")";
		using (DataTable dataTable = _db.ExecuteDataset(cn, sql))
		{
			foreach (DataRow dr in dataTable.Rows)
			{
				var airWatchDeviceId = dr["AirWatchDeviceId"];
				var assetId = dr["AssetId"];
				Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, string.Format("Delete AirWatch Device with AirWatchDeviceId {0} (AssetId {1})", airWatchDeviceId, assetId));
				_db.ExecuteDelete("tblAirWatchDevice", "AirWatchDeviceId", string.Format("AirWatchDeviceId = {0}", airWatchDeviceId), cn);
				// The asset row is deleted here already, so DeleteAssets later finds no row for
				// these ids.
				_db.ExecuteDelete("tblAssets", "AssetID", string.Format("AssetID={0}", assetId), cn);
			}
		}

		// The IS NOT NULL filter in the subquery matters: a single NULL in a NOT IN list makes the
		// test unknown for every row, and no user would be selected.
		using (DataTable userTable = _db.ExecuteDataset(cn, @"SELECT AirWatchUserId
                                                FROM tblAirWatchUser
                                                WHERE 
                                                AirWatchUserId NOT IN (SELECT tblAirWatchDevice.AirWatchUserId 
                                                FROM tblAirWatchDevice Where tblAirWatchDevice.AirWatchUserId IS NOT NULL)"))
		{
			foreach (DataRow dr in userTable.Rows)
			{
				var airWatchUserId = dr["AirWatchUserId"];
				Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, string.Format("Delete unlinked AirWatch User with AirWatchUserId {0}", airWatchUserId));
				_db.ExecuteDelete("tblAirWatchUser", "AirWatchUserId", string.Format("AirWatchUserId = {0}", airWatchUserId), cn);
			}
		}

		// Runs after the user sweep, so a group that only the users deleted just before still
		// referenced is removed in the same call.
		using (DataTable groupTable = _db.ExecuteDataset(cn, @"SELECT AirWatchOrganizationGroupId
                                                            FROM tblAirWatchOrganizationGroup
                                                            WHERE 
                                                            AirWatchOrganizationGroupId NOT IN 
                                                            (SELECT tblAirWatchDevice.AirWatchOrganizationGroupId 
                                                            FROM tblAirWatchDevice Where tblAirWatchDevice.AirWatchOrganizationGroupId IS NOT NULL)
                                                            AND AirWatchOrganizationGroupId NOT IN 
                                                            (SELECT tblAirWatchUser.AirWatchOrganizationGroupId 
                                                            FROM tblAirWatchUser Where tblAirWatchUser.AirWatchOrganizationGroupId IS NOT NULL)"))
		{
			foreach (DataRow dr in groupTable.Rows)
			{
				var organizationGroupId = dr["AirWatchOrganizationGroupId"];
				Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, string.Format("Delete unlinked AirWatch Organization Group with AirWatchOrganizationGroupId {0}", organizationGroupId));
				_db.ExecuteDelete("tblAirWatchOrganizationGroup", "AirWatchOrganizationGroupId", string.Format("AirWatchOrganizationGroupId = {0}", organizationGroupId), cn);
			}
		}
	}

	/// <summary>
	/// Collects (asset id, Hyper-V guest id) pairs for guests whose asset is in the list, then
	/// clears cluster logs and Hyper-V logs, unlinks cluster nodes, removes clusters left without
	/// linked nodes, and deletes the guests with their assets. Logs and node links are removed
	/// before the records they point to.
	/// </summary>
	private void DeleteHyperVGuestsAndWindowsClusterData(List<int> assetIds, IDbContext dbContext)
	{
		List<KeyValuePair<int, int>> hyperVAssetIdGuestIdsList = GetHyperVGuestIdAssetGuestIdsList(assetIds, dbContext);

		DeleteWindowsClusterLogWithHyperVGuestAssetIds(hyperVAssetIdGuestIdsList, assetIds, dbContext);
		DeleteHyperVLogWithHyperVGuestAssetIds(hyperVAssetIdGuestIdsList, assetIds, dbContext);
		UnlinkWindowsClusterNodes(assetIds, dbContext);
		DeleteWindowClusterAndWindowsClusterLogsCount(dbContext);
		DeleteHyperVGuests(hyperVAssetIdGuestIdsList, dbContext);
	}

	/// <summary>
	/// Applies one cutoff, DELHISTDAYS before now, to every listed history table by lastchanged;
	/// each table has its own try, so a failure on one is logged and the rest still run.
	/// </summary>
	private void RemoveOldHistory(ITsysASServersCachedRow thisAsServersRow, IDbConnection cn)
	{
		try
		{
			Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, "Cleanup DELHIST");
			var historyTables = new List<string>
			{
				"tblAutorunhist", "tblBaseBoardhist", "tblBatteryhist", "tblBIOShist", "tblBootConfigurationhist", "tblBushist", "tblCDROMDrivehist",
				"tblCodecFilehist", "tblCOMApplicationhist", "tblComponentCategoryhist", "tblComputersystemhist", "tblComputerSystemProducthist",
				"tblDCOMApplicationhist", "tblDesktopMonitorhist", "tblDiskPartitionhist", "tblDisplayConfigurationhist", "tblDisplayControllerConfigurationhist",
				"tblFloppyhist", "tblGroupshist", "tblIDEControllerhist", "tblIEActiveXhist", "tblIEBarshist", "tblIEBHOhist", "tblIEExtensionshist",
				"tblInfraredDevicehist", "tblKeyboardhist", "tblNetworkClienthist", "tblNetworkhist", "tblOnBoardDevicehist", "tblOperatingsystemhist",
				"tblOSRecoveryConfigurationhist", "tblPageFilehist", "tblParallelPorthist", "tblPCMCIAControllerhist", "tblPhysicalMemoryArrayhist",
				"tblPhysicalMemoryhist", "tblPointingDevicehist", "tblPortableBatteryhist", "tblPortConnectorhist", "tblPOTSModemhist", "tblPrintershist",
				"tblPROCESSORhist", "tblQuickFixEngineeringhist", "tblScsicontrollerhist", "tblSerialPorthist", "tblShareshist", "tblSoftwareHist",
				"tblSoundDevicehist", "tblSystemEnclosurehist", "tblTapeDrivehist", "tblUSBControllerhist", "tblUsersInGrouphist", "tblVideoControllerhist",
				"tblmonitorhist"
			};

			foreach (string historyTable in historyTables)
			{
				try
				{
					_db.ExecuteDelete(historyTable, "Trackercode", "lastchanged < " + _scanConfig.SqlRepository.GetCurrentDateCondition(-thisAsServersRow.DELHISTDAYS), cn);
				}
				catch (Exception ex)
				{
					Logger.Info(ex, "Error in DELHIST for table " + historyTable);
				}
			}
		}
		catch (Exception ex)
		{
			Logger.Info(ex, "CLEANUP DELHIST ");
		}
	}

	/// <summary>
	/// For each asset of the selected types in state 1 without PreventCleanup, in a reachable
	/// domain, that AD reports as disabled, loads its tblAssetCustom row and writes state 2. The
	/// account name is the asset name plus '$', the form AD uses for computer account names.
	/// </summary>
	private void SetMachinesDisabledInAdToNonActive(IDbConnection cn, Hashtable domainsCannotBecontacted)
	{
		try
		{
			Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, "Cleanup NADICOMP");
			using (DataTable dataTable = _db.ExecuteDataset(cn, @"SELECT        tblAssets.AssetName, tblAssets.Domain, tblAssets.AssetID
                            FROM            tblAssets INNER JOIN
                                                     tblAssetCustom ON tblAssets.AssetID = tblAssetCustom.AssetID
                            WHERE        (tblAssets.Assettype IN ( -1, 11, 13 ) AND (tblAssetCustom.State = 1) AND (tblAssetCustom.PreventCleanup = 0 OR
                                                     tblAssetCustom.PreventCleanup IS NULL))"))
			{
				foreach (DataRow dr in dataTable.Rows)
				{
					// Skips domains recorded as unreachable; the domain is lower-cased to match
					// the table's keys.
					if (domainsCannotBecontacted.ContainsKey(MyStrings.LCase(dr["domain"].ToString())))
					{
						continue;
					}

					if (!_activeDirectory.ObjectDisabledInAD(dr["AssetName"] + "$", dr["domain"].ToString(), domainsCannotBecontacted, LogSection.cmdLogCleanup))
					{
						continue;
					}

					try
					{
						using (DbDataAdapter adapter = _db.NewDbDataAdapter())
						{
							adapter.SelectCommand = _db.NewDbCommand("SELECT * FROM tblassetcustom WHERE AssetID=@AssetID", cn);
							_db.AddParameterWithValue(adapter.SelectCommand, "@AssetID", dr["AssetID"]);
							using (var assetCustomTable = new DataTable())
							{
								adapter.Fill(assetCustomTable);
								// The selection used an INNER JOIN on tblAssetCustom, so an empty
								// result here means the row was removed after the first query; a
								// new row with state 2 is then inserted.
								if (assetCustomTable.Rows.Count == 0)
								{
									try
									{
										DataRow newRow = assetCustomTable.NewRow();
										newRow["AssetID"] = dr["AssetID"];
										newRow["state"] = 2;
										assetCustomTable.Rows.Add(newRow);
										DataTableSaver.UpdateTable(adapter, "NADICOMP", assetCustomTable, cn, false);
										Logger.DBG(dr["AssetName"] + " set to non-active by AD computer cleanup (disabled in AD) (new assetcustom row)");
									}
									catch (Exception ex)
									{
										Logger.Info(ex, "NADICOMP");
									}
								}
								else if (Convert.ToInt32(assetCustomTable.Rows[0]["state"]) <= 1)
								{
									// Only a state of 1 or below is changed to 2; a row moved to a
									// higher state since the first query is left alone.
									try
									{
										assetCustomTable.Rows[0].BeginEdit();
										assetCustomTable.Rows[0]["state"] = 2;
										assetCustomTable.Rows[0].EndEdit();
										DataTableSaver.UpdateTable(adapter, "NADICOMP", assetCustomTable, cn, false);
										Logger.DBG(dr["AssetName"] + " set to non-active AD computer cleanup (disabled in AD)");
									}
									catch (Exception ex)
									{
										Logger.Info(ex, "NADICOMP");
									}
								}
							}
						}
					}
					catch (Exception ex)
					{
						Logger.Info(ex, "NADICOMP");
					}
				}
			}
		}
		catch (Exception ex)
		{
			Logger.Info(ex, "CLEANUP NADICOMP.");
		}
	}

	/// <summary>
	/// Deletes, through DeleteAssetList, every type -1 asset without PreventCleanup whose computer
	/// account AD reports as disabled; unreachable domains are skipped, and each asset gets its own
	/// context and try so one failure does not stop the next.
	/// </summary>
	private void RemoveMachinesDisabledInAD(IDbConnection cn, Hashtable domainsCannotBecontacted)
	{
		try
		{
			Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, "Cleanup RMDICOMP");
			using (DataTable dataTable = _db.ExecuteDataset(cn, @"SELECT a.AssetName, a.Domain, a.AssetID FROM tblAssets AS a INNER JOIN tblAssetCustom AS c ON a.AssetID = c.AssetID 
                                                                    WHERE (a.Assettype = - 1) AND (c.PreventCleanup = 0 OR c.PreventCleanup IS NULL)"))
			{
				foreach (DataRow dr in dataTable.Rows)
				{
					if (domainsCannotBecontacted.ContainsKey(MyStrings.LCase(dr["domain"].ToString())))
					{
						continue;
					}

					if (!_activeDirectory.ObjectDisabledInAD(string.Format("{0}$", dr["AssetName"]), dr["domain"].ToString(), domainsCannotBecontacted, LogSection.cmdLogCleanup))
					{
						continue;
					}

					try
					{
						int assetId = Utils.FixDbNullInt(dr["AssetID"]);
						using (var dbContext = _dbContextFactory.Create(cn))
						{
							DeleteAssetList(cn, dbContext, new List<int> { assetId });
						}
						Logger.DBG(string.Format("Asset {0}\\{1} (ID {2}) removed permanently by AD computer cleanup (disabled in AD)", dr["domain"], dr["AssetName"], assetId));
					}
					catch (Exception ex)
					{
						Logger.Info(ex, "RMDICOMP");
					}
				}
			}
		}
		catch (Exception ex)
		{
			Logger.Info(ex, "CLEANUP RMDICOMP.");
		}
	}

	/// <summary>
	/// Writes state 2 for every asset in state 1 without PreventCleanup whose Lastseen,
	/// LastActiveScan and LastIPScan are all null or older than NACOMPDAYS; only ChromeOS devices
	/// and assets whose AssetUnique does not fit the 8-4-4-4-12 wildcard pattern qualify. No domain
	/// check is involved.
	/// </summary>
	private void SetMachinesNotSeenToNonActive(IDbConnection cn)
	{
		// Read from the cache again rather than passed in; CleanUp only calls this when the value
		// is positive.
		int days = _scanConfig.TsysAsServersCache.ThisServer.NACOMPDAYS;
		try
		{
			Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, "Cleanup NACOMP");
			// The three date tests embed the same GetCurrentDateCondition(-days) text; with days =
			// 30 each compares against 30 days before now.
			string sql = @"SELECT tblAssets.AssetID, tblAssets.AssetName 
                            FROM tblAssets INNER JOIN tblAssetCustom ON tblAssets.AssetID = tblAssetCustom.AssetID
                            LEFT OUTER JOIN tblChromeOs ON tblChromeOs.AssetId = tblAssets.AssetID
                            WHERE (tblChromeOs.ChromeOsId IS NOT NULL OR tblAssets.AssetUnique NOT LIKE '________-____-____-____-____________') AND state = 1 AND 
                              (PreventCleanup = 0 OR PreventCleanup is null) AND 
                             ((tblAssets.Lastseen IS NULL OR tblAssets.Lastseen < " + _scanConfig.SqlRepository.GetCurrentDateCondition(-days) + @") 
                            AND (tblAssets.LastActiveScan IS NULL OR tblAssets.LastActiveScan < " + _scanConfig.SqlRepository.GetCurrentDateCondition(-days) + @") 
                            AND (tblAssets.LastIPScan IS NULL OR tblAssets.LastIPScan < " + _scanConfig.SqlRepository.GetCurrentDateCondition(-days) + "))";

			using (DbDataAdapter assetAdapter = _db.NewDbDataAdapter())
			using (var assetTable = new DataTable())
			{
				assetAdapter.SelectCommand = _db.NewDbCommand(sql, cn);
				assetAdapter.Fill(assetTable);
				// Each asset gets its own adapter and table, and a failure is logged at debug
				// level before the loop moves on.
				foreach (DataRow dr in assetTable.Rows)
				{
					using (DbDataAdapter adapter = _db.NewDbDataAdapter())
					using (var assetCustomTable = new DataTable())
					{
						try
						{
							adapter.SelectCommand = _db.NewDbCommand("SELECT * FROM tblassetcustom WHERE AssetID =@AssetID", cn, _db.NewDBParameter("@AssetID", dr["AssetID"]));
							adapter.Fill(assetCustomTable);
							if (assetCustomTable.Rows.Count == 0)
							{
								try
								{
									DataRow newRow = assetCustomTable.NewRow();
									newRow["AssetID"] = dr["AssetID"];
									newRow["state"] = 2;
									assetCustomTable.Rows.Add(newRow);
									DataTableSaver.UpdateTable(adapter, "NACOMP", assetCustomTable, cn, false);
									Logger.DBG(dr["AssetName"] + " set to non-active by AD computer cleanup (not seen in x days) (new assetcustom row)");
								}
								catch (Exception ex)
								{
									Logger.Info(ex, "NACOMP");
								}
							}
							else if (string.CompareOrdinal(assetCustomTable.Rows[0]["state"].ToString(), "1") <= 0)
							{
								// The state is compared as text: '0' and '1' order at or below '1'
								// and are changed, while '2' or '10' order above it and stay as
								// they are.
								try
								{
									assetCustomTable.Rows[0].BeginEdit();
									assetCustomTable.Rows[0]["state"] = 2;
									assetCustomTable.Rows[0].EndEdit();
									DataTableSaver.UpdateTable(adapter, "NACOMP", assetCustomTable, cn, false);
									Logger.DBG(dr["AssetName"] + " set to non-active by AD computer cleanup (not seen in x days)");
								}
								catch (Exception ex)
								{
									Logger.Info(ex, "NACOMP");
								}
							}
						}
						catch (Exception ex)
						{
							Logger.DBG(ex, "Error during inactivate unused machines: NACOMP");
						}
					}
				}
			}
		}
		catch (Exception ex)
		{
			Logger.Info(ex, "CLEANUP NACOMP ");
		}
	}

	/// <summary>
	/// Same pattern as the disabled-in-AD rule, but the test is ObjectExistsInAD: an asset whose
	/// computer account is not found in a reachable domain gets state 2. Candidates are type -1
	/// assets in state 1 whose Domainrole is 1, 3, 4, 5 or null.
	/// </summary>
	private void SetMachinesNotInAdToNonActive(IDbConnection cn, Hashtable domainsCannotBecontacted)
	{
		try
		{
			Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, "Cleanup NAADCOMP");
			using (DataTable dataTable = _db.ExecuteDataset(cn, @"SELECT        tblAssets.AssetID, tblAssets.Domain, tblAssets.AssetName
                                    FROM            tblAssets INNER JOIN
                                                             tblAssetCustom ON tblAssets.AssetID = tblAssetCustom.AssetID LEFT OUTER JOIN
                                                             tblComputersystem ON tblAssets.AssetID = tblComputersystem.AssetID
                                    WHERE        (tblComputersystem.Domainrole = 1 OR
                                                             tblComputersystem.Domainrole = 3 OR
                                                             tblComputersystem.Domainrole = 4 OR
                                                             tblComputersystem.Domainrole = 5 OR
                                                             tblComputersystem.Domainrole IS NULL) AND (tblAssets.Assettype = - 1) 
                                                AND (tblAssetCustom.PreventCleanup = 0 or tblAssetCustom.PreventCleanup is null) AND (tblAssetCustom.State = 1)"))
			{
				foreach (DataRow dr in dataTable.Rows)
				{
					if (domainsCannotBecontacted.ContainsKey(MyStrings.LCase(dr["domain"].ToString())))
					{
						continue;
					}

					// An account found in AD keeps the asset untouched.
					if (_activeDirectory.ObjectExistsInAD(dr["AssetName"] + "$", dr["domain"].ToString(), domainsCannotBecontacted, LogSection.cmdLogCleanup))
					{
						continue;
					}

					try
					{
						using (DbDataAdapter adapter = _db.NewDbDataAdapter())
						{
							adapter.SelectCommand = _db.NewDbCommand("select * from tblassetcustom where AssetID=@AssetID", cn);
							_db.AddParameterWithValue(adapter.SelectCommand, "@AssetID", dr["AssetID"]);
							using (var assetCustomTable = new DataTable())
							{
								adapter.Fill(assetCustomTable);
								if (assetCustomTable.Rows.Count == 0)
								{
									try
									{
										DataRow newRow = assetCustomTable.NewRow();
										newRow["AssetID"] = dr["AssetID"];
										newRow["state"] = 2;
										assetCustomTable.Rows.Add(newRow);
										DataTableSaver.UpdateTable(adapter, "NAADCOMP", assetCustomTable, cn, false);
										Logger.DBG(dr["AssetName"] + " set to non-active by AD computer cleanup (does not exist in AD) (new assetcustom row)");
									}
									catch (Exception ex)
									{
										Logger.Info(ex, "NAADCOMP");
									}
								}
								else if (Convert.ToInt32(assetCustomTable.Rows[0]["state"]) <= 1)
								{
									try
									{
										assetCustomTable.Rows[0].BeginEdit();
										assetCustomTable.Rows[0]["state"] = 2;
										assetCustomTable.Rows[0].EndEdit();
										DataTableSaver.UpdateTable(adapter, "NAADCOMP", assetCustomTable, cn, false);
										Logger.DBG(dr["AssetName"] + " set to non-active AD computer cleanup (does not exist in AD)");
									}
									catch (Exception ex)
									{
										Logger.Info(ex, "NAADCOMP");
									}
								}
							}
						}
					}
					catch (Exception ex)
					{
						Logger.Info(ex, "NAADCOMP");
					}
				}
			}
		}
		catch (Exception ex)
		{
			Logger.Info(ex, "CLEANUP NAADCOMP ");
		}
	}

	/// <summary>
	/// Runs ComputerLookup for every asset in tblADComputers whose domain is reachable, passing the
	/// pass connection and the shared table of unreachable domains.
	/// </summary>
	private void RefreshAdComputers(IDbConnection cn, Hashtable domainsCannotBecontacted)
	{
		try
		{
			Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, "Cleanup REFRADCOMP");
			using (DataTable dataTable = _db.ExecuteDataset(cn, "SELECT tblADComputers.AssetID, tblAssets.Domain, tblAssets.Assetname, tblAssets.AssetUnique FROM  tblADComputers INNER JOIN tblAssets ON tblADComputers.AssetID = tblAssets.AssetID"))
			{
				foreach (DataRow dr in dataTable.Rows)
				{
					if (!domainsCannotBecontacted.ContainsKey(MyStrings.LCase(dr["domain"].ToString())))
					{
						_activeDirectory.ComputerLookup(dr["Assetname"].ToString(), dr["Domain"].ToString(), dr["AssetId"].ToString(), domainsCannotBecontacted, cn);
					}
				}
			}
		}
		catch (Exception ex)
		{
			Logger.Info(ex, "CLEANUP REFRADCOMP ");
		}
	}

	/// <summary>
	/// Deletes every type -1 asset without PreventCleanup, whose Domainrole is 1, 3, 4, 5 or null,
	/// when its computer account is not found in a reachable domain. Each delete uses its own
	/// context and try, so one failing asset is logged and the loop continues.
	/// </summary>
	public void RemoveMachinesNotInAd(IDbConnection cn, Hashtable domainsCannotBecontacted)
	{
		try
		{
			Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, "Cleanup RMADCOMP");
			using (DataTable dataTable = _db.ExecuteDataset(cn, @"SELECT a.AssetID, a.Domain, a.AssetName
                                      FROM tblAssets AS a LEFT OUTER JOIN
                                           tblComputersystem AS s ON a.AssetID = s.AssetID INNER JOIN
                                           tblAssetCustom AS c ON a.AssetID = c.AssetID
                                      WHERE (s.Domainrole IS NULL OR s.Domainrole IN(1, 3, 4, 5)) AND (a.Assettype = - 1) AND (c.PreventCleanup = 0 OR c.PreventCleanup IS NULL)"))
			{
				foreach (DataRow dr in dataTable.Rows)
				{
					if (domainsCannotBecontacted.ContainsKey(MyStrings.LCase(dr["domain"].ToString())))
					{
						continue;
					}

					if (_activeDirectory.ObjectExistsInAD(dr["AssetName"] + "$", dr["domain"].ToString(), domainsCannotBecontacted, LogSection.cmdLogCleanup))
					{
						continue;
					}

					try
					{
						int assetId = Utils.FixDbNullInt(dr["AssetID"]);
						using (var dbContext = _dbContextFactory.Create(cn))
						{
							DeleteAssetList(cn, dbContext, new List<int> { assetId });
						}
						Logger.DBG(dr["domain"] + "\\" + dr["AssetName"] + " permanently removed by AD computer cleanup (does not exist in AD)");
					}
					catch (Exception ex)
					{
						Logger.Info(ex, "RMADCOMP");
					}
				}
			}
		}
		catch (Exception ex)
		{
			Logger.Info(ex, "CLEANUP RMADCOMP ");
		}
	}

	/// <summary>
	/// Deletes the tblAssets rows one at a time, logging name and type before each; a failing row
	/// is logged with its message and the rest go on. Ids already removed, such as AirWatch assets,
	/// are not returned by the select.
	/// </summary>
	private void DeleteAssets(IDbConnection cn, IEnumerable<int> assetIds)
	{
		string sql = "SELECT AssetID, AssetName, Assettype FROM tblAssets WHERE AssetID IN(" + string.Join(",", assetIds) + ")";
		using (DataTable dataTable = _db.ExecuteDataset(cn, sql))
		{
			foreach (DataRow dr in dataTable.Rows)
			{
				int assetId = Utils.FixDbNullInt(dr["AssetID"]);
				string assetName = Utils.FixDbNull<string>(dr["AssetName"]);
				// The stored type is cast to AssetTypes only for the log text.
				var assetType = (AssetTypes)Utils.FixDbNullInt(dr["Assettype"]);
				try
				{
					Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, string.Format("Delete asset '{0}' (Type {1}) with Id {2}", assetName, assetType, assetId));
					_db.ExecuteNonQuery(cn, string.Format("DELETE FROM tblAssets WHERE AssetID = {0}", assetId));
				}
				catch (Exception ex)
				{
					Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, string.Format("Error deleting asset '{0}' (Type {1}) with Id {2}: {3}", assetName, assetType, assetId, ex.Message));
				}
			}
		}
	}

	/// <summary>
	/// Deletes tblDeviceFingerPrint rows for MAC addresses used only by the given assets; a MAC
	/// also used by an asset outside the list, or known to an Asset Radar device, stays.
	/// </summary>
	private void DeleteUnusedFingerprints(IDbConnection cn, List<int> assetIds)
	{
		ILookup<string, int> assetIdsByMac = GetAssetIdsByMac(cn, assetIds);
		foreach (string mac in GetUnusedMacAddresses(cn, assetIdsByMac))
		{
			try
			{
				Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, "Delete fingerprints with MAC address '" + mac + "'");
				DbParameter macParameter = _db.NewDBParameter("@p1", mac);
				_db.ExecuteNonQuery(cn, "DELETE FROM tblDeviceFingerPrint WHERE MacAddress = @p1", macParameter);
			}
			catch (Exception ex)
			{
				Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, "Error deleting fingerprints with MAC address '" + mac + "': " + ex.Message);
			}
		}
	}

	private ILookup<string, int> GetAssetIdsByMac(IDbConnection cn, List<int> assetIds)
	{
		var macAssetIds = new List<Tuple<string, int>>();
		// MACs come from both tblAssets.Mac and tblAssetMacAddress; UNION drops duplicate (asset,
		// MAC) pairs. The lookup groups asset ids by MAC, so a MAC on assets 5 and 6 maps to {5,
		// 6}.
		string sql = "SELECT AssetID, Mac FROM tblAssets WHERE Mac IS NOT NULL AND AssetID IN(" + string.Join(",", assetIds) + ") UNION SELECT AssetId, Mac FROM tblAssetMacAddress WHERE AssetId IN(" + string.Join(",", assetIds) + ")";
		using (DataTable dataTable = _db.ExecuteDataset(cn, sql))
		{
			foreach (DataRow dr in dataTable.Rows)
			{
				int assetId = Utils.FixDbNullInt(dr["AssetID"]);
				string mac = Utils.FixDbNull<string>(dr["Mac"]);
				macAssetIds.Add(new Tuple<string, int>(mac, assetId));
			}
		}

		return macAssetIds.ToLookup(macAssetId => macAssetId.Item1, macAssetId => macAssetId.Item2);
	}

	private IEnumerable<string> GetUnusedMacAddresses(IDbConnection cn, ILookup<string, int> assetIdsByMac)
	{
		var excludedMacs = new List<string>();
		// Null keys are left out of the queries; with no MAC left the empty list is returned at
		// once and no query runs.
		List<string> macs = assetIdsByMac.Select(group => group.Key).Where(mac => mac != null).ToList();
		if (macs.Count == 0)
		{
			return macs;
		}

		// Builds placeholders @p0, @p1, ... in list order; the same names appear in both halves of
		// the UNION and are served by one parameter array numbered the same way.
		string macFilter = string.Join(",", macs.Select((mac, index) => "@p" + index));
		using (DataTable assetMacTable = _db.ExecuteDataset(cn, "SELECT AssetID, Mac FROM tblAssets WHERE Mac IN(" + macFilter + ") UNION SELECT AssetId, Mac FROM tblAssetMacAddress WHERE Mac IN(" + macFilter + ")", CreateMacParameters(macs)))
		{
			foreach (DataRow dr in assetMacTable.Rows)
			{
				int assetId = Utils.FixDbNullInt(dr["AssetID"]);
				string mac = Utils.FixDbNull<string>(dr["Mac"]);
				// A MAC is excluded as soon as one asset using it is outside the batch. Example:
				// batch {5, 6}, MAC A on assets 5 and 9 is kept; MAC B only on 6 has its
				// fingerprints deleted.
				if (assetIdsByMac.Contains(mac) && !assetIdsByMac[mac].Contains(assetId))
				{
					excludedMacs.Add(mac);
				}
			}
		}

		// A fresh parameter array is built for this second query instead of reusing the first one.
		using (DataTable assetRadarTable = _db.ExecuteDataset(cn, "SELECT MacAddress FROM tblAssetRadarDevice WHERE MacAddress IN(" + macFilter + ")", CreateMacParameters(macs)))
		{
			foreach (DataRow dr in assetRadarTable.Rows)
			{
				string mac = Utils.FixDbNull<string>(dr["MacAddress"]);
				if (assetIdsByMac.Contains(mac))
				{
					excludedMacs.Add(mac);
				}
			}
		}

		// Returns the remaining keys lazily; excludedMacs may hold a MAC more than once, which
		// does not change the Contains test.
		return assetIdsByMac.Where(group => !excludedMacs.Contains(group.Key)).Select(group => group.Key);
	}

	private IDbDataParameter[] CreateMacParameters(List<string> macs)
	{
		return macs.Select((mac, index) => (IDbDataParameter)_db.NewDBParameter("@p" + index, mac)).ToArray();
	}

	/// <summary>
	/// Deletes the network and snapshot rows of each VMware guest belonging to the given assets.
	/// </summary>
	private void DeleteVmwareGuests(IDbConnection cn, IEnumerable<int> assetIds)
	{
		string sql = "SELECT GuestID, AssetID FROM tblVmwareGuest WHERE AssetID IN(" + string.Join(",", assetIds) + ")";
		using (DataTable dataTable = _db.ExecuteDataset(cn, sql))
		{
			if (dataTable.Rows.Count > 0)
			{
				foreach (DataRow dr in dataTable.Rows)
				{
					var guestId = dr.ItemArray[0];
					Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, string.Format("Delete Vmware guest with Id {0} (AssetId {1})", guestId, dr.ItemArray[1]));
					_db.ExecuteNonQuery(cn, "DELETE FROM tblVmwareGuestNetwork WHERE GuestId = " + guestId);
					_db.ExecuteNonQuery(cn, "DELETE FROM tblVmwareGuestSnapShots WHERE GuestId = " + guestId);
				}
			}
		}
	}

	/// <summary>
	/// For each VMware host of the given assets: networks, then disks on its datastores, then
	/// datastores, product info and the host row itself, so rows go before the rows they refer to.
	/// </summary>
	private void DeleteVmwareServer(IDbConnection cn, IEnumerable<int> assetIds)
	{
		string sql = "SELECT VmwareID, AssetID FROM tblVmwareInfo WHERE AssetID IN(" + string.Join(",", assetIds) + ")";
		using (DataTable dataTable = _db.ExecuteDataset(cn, sql))
		{
			if (dataTable.Rows.Count > 0)
			{
				foreach (DataRow dr in dataTable.Rows)
				{
					var serverId = dr.ItemArray[0];
					_db.ExecuteDelete("tblVmwareNetwork", "NetworkId", "HostID = " + serverId, cn);
					using (DataTable datastoreDataTable = _db.ExecuteDataset(cn, "SELECT DatastoreID FROM tblVmwareDatastores WHERE HostID = @hostId", _db.NewDBParameter("@hostId", serverId)))
					{
						if (datastoreDataTable.Rows.Count > 0)
						{
							// Joins the datastore ids into an IN list; ids 4 and 7 give
							// DatastoreID in (4,7).
							_db.ExecuteDelete("tblVmwareDisk", "DiskID", "DatastoreID in (" + String.Join(",", datastoreDataTable.AsEnumerable().Select(row => row.Field<int>("DatastoreID"))) + ")", cn);
						}
					}

					Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, string.Format("Delete Vmware Server with Id {0} (AssetId {1})", serverId, dr.ItemArray[1]));
					_db.ExecuteNonQuery(cn, "DELETE FROM tblVmwareDatastores WHERE HostID = " + serverId);
					_db.ExecuteNonQuery(cn, "DELETE FROM tblVmwareProductInfo WHERE HostID = " + serverId);
					_db.ExecuteNonQuery(cn, "DELETE FROM tblVmwareInfo WHERE VmwareID = " + serverId);
				}
			}
		}
	}

	/// <summary>
	/// Walks vCenter to datacenters to datastore clusters to datastores to disks and deletes
	/// bottom-up: disks, cluster datastores, cluster rules and overrides, clusters; then disks and
	/// datastores left under the datacenters, ESXi clusters, datacenters, product info and the
	/// vCenter row.
	/// </summary>
	private void DeleteVmwareVCenter(IDbConnection cn, IEnumerable<int> assetIds)
	{
		string sql = "SELECT VcenterID, AssetID FROM tblVmwareVcenters WHERE AssetID IN(" + string.Join(",", assetIds) + ")";
		using (DataTable dataTable = _db.ExecuteDataset(cn, sql))
		{
			foreach (DataRow dr in dataTable.Rows)
			{
				var vCenterId = dr.ItemArray[0];
				using (DataTable datacenterDataTable = _db.ExecuteDataset(cn, "SELECT DatacenterID FROM tblVmwareDatacenters WHERE VcenterID = @vcenterId", _db.NewDBParameter("@vcenterId", vCenterId)))
				{
					if (datacenterDataTable.Rows.Count > 0)
					{
						var datacenterIdFilter = "DatacenterID IN (" + String.Join(",", datacenterDataTable.AsEnumerable().Select(row => row.Field<int>("DatacenterID"))) + ")";
						using (DataTable loadBalancingDataTable = _db.ExecuteDataset(cn, "SELECT DatastoreClusterID FROM tblVmwareDatastoreClusters WHERE " + datacenterIdFilter))
						{
							if (loadBalancingDataTable.Rows.Count > 0)
							{
								var datacastoreClusterIdFilter = "DatastoreClusterID IN (" + String.Join(",", loadBalancingDataTable.AsEnumerable().Select(row => row.Field<int>("DatastoreClusterID"))) + ")";
								using (DataTable clusterDatastoreDataTable = _db.ExecuteDataset(cn, "SELECT DatastoreID FROM tblVmwareDatastores WHERE " + datacastoreClusterIdFilter))
								{
									if (clusterDatastoreDataTable.Rows.Count > 0)
									{
										_db.ExecuteDelete("tblVmwareDisk", "DiskID", "DatastoreID IN (" + String.Join(",", clusterDatastoreDataTable.AsEnumerable().Select(row => row.Field<int>("DatastoreID"))) + ")", cn);
									}
								}
								_db.ExecuteNonQuery(cn, "DELETE FROM tblVmwareDatastores WHERE " + datacastoreClusterIdFilter);
								_db.ExecuteNonQuery(cn, "DELETE FROM tblVmwareDatastoreClusterConfigRules WHERE " + datacastoreClusterIdFilter);
								_db.ExecuteNonQuery(cn, "DELETE FROM tblVmwareDatastoreClusterVmOverrides WHERE " + datacastoreClusterIdFilter);
								// Datastore clusters are deleted by datacenter filter, the same
								// filter that selected them above.
								_db.ExecuteNonQuery(cn, "DELETE FROM tblVmwareDatastoreClusters WHERE " + datacenterIdFilter);
							}
						}

						// A second lookup finds datastores of these datacenters still present
						// after the cluster step.
						using (DataTable datastoreDataTable = _db.ExecuteDataset(cn, "SELECT DatastoreID FROM tblVmwareDatastores WHERE " + datacenterIdFilter))
						{
							if (datastoreDataTable.Rows.Count > 0)
							{
								_db.ExecuteDelete("tblVmwareDisk", "DiskID", "DatastoreID IN (" + String.Join(",", datastoreDataTable.AsEnumerable().Select(row => row.Field<int>("DatastoreID"))) + ")", cn);
							}
						}
						_db.ExecuteNonQuery(cn, "DELETE FROM tblVmwareDatastores WHERE " + datacenterIdFilter);
						_db.ExecuteNonQuery(cn, "DELETE FROM tblVmwareEsxiClusters WHERE " + datacenterIdFilter);
						_db.ExecuteNonQuery(cn, "DELETE FROM tblVmwareDatacenters WHERE VcenterID = " + vCenterId);
					}
				}

				Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, string.Format("Delete Vmware VCenter with Id {0} (AssetId {1})", vCenterId, dr.ItemArray[1]));
				_db.ExecuteNonQuery(cn, "DELETE FROM tblVmwareProductInfo WHERE VcenterID = " + vCenterId);
				_db.ExecuteNonQuery(cn, "DELETE FROM tblVmwareVcenters WHERE VcenterID = " + vCenterId);
			}
		}
	}

	/// <summary>
	/// Deletes the Intune device rows of the given assets, then every Intune container in the table
	/// that no device references, not only containers of these assets.
	/// </summary>
	private void DeleteIntune(IDbConnection cn, IEnumerable<int> assetIds)
	{
		string sql = "SELECT Id, AssetID FROM tblIntuneDevice WHERE AssetID IN(" + string.Join(",", assetIds) + ")";
		using (DataTable dataTable = _db.ExecuteDataset(cn, sql))
		{
			if (dataTable.Rows.Count > 0)
			{
				foreach (DataRow dr in dataTable.Rows)
				{
					var intuneDeviceId = dr.ItemArray[0];
					Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, string.Format("Delete Intune device with Id {0} (AssetId {1})", intuneDeviceId, dr.ItemArray[1]));
					_db.ExecuteNonQuery(cn, "DELETE FROM tblIntuneDevice WHERE Id=" + intuneDeviceId);
				}
			}
		}

		// Runs even when no device was deleted above.
		var deletedIntuneContainers = _db.ExecuteNonQuery(cn, "DELETE FROM tblIntuneContainer WHERE NOT EXISTS(SELECT 1 FROM tblIntuneDevice WHERE tblIntuneDevice.IntuneContainerId = tblIntuneContainer.Id)");
		if (deletedIntuneContainers > 0)
		{
			Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, $"Deleted {deletedIntuneContainers} empty Intune containers");
		}
	}

	/// <summary>
	/// Unlinks network interfaces from the VMs before deleting the VM rows. The repository is built
	/// with a new DbContextFactory, so that work does not go through cn or the caller's context.
	/// </summary>
	private void DeleteAzureVm(IDbConnection cn, List<int> assetIds)
	{
		string sql = "SELECT Id, AssetID FROM tblAzureVirtualMachine WHERE AssetID IN(" + string.Join(",", assetIds) + ")";
		using (DataTable dataTable = _db.ExecuteDataset(cn, sql))
		{
			if (dataTable.Rows.Count > 0)
			{
				//Update the NetworkInterface info to unlink it from the VM
				var vmIds = dataTable.AsEnumerable()
					.Select(r => (int)r.ItemArray.First())
					.ToList();

				var azureNetworkInterfaceRepository = new AzureNetworkInterfaceRepository(new DbContextFactory());
				azureNetworkInterfaceRepository.UnlinkVirtualMachineInterfaces(vmIds);

				foreach (DataRow dr in dataTable.Rows)
				{
					var id = dr.ItemArray[0];
					
					Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, string.Format("Delete Azure virtual machine with Id {0} (AssetId {1})", id, dr.ItemArray[1]));
					_db.ExecuteNonQuery(cn, "DELETE FROM tblAzureVirtualMachine WHERE Id = " + id);
				}
			}
		}
	}

	/// <summary>
	/// Resource groups still referenced by an Azure VM are skipped; the others get their network
	/// interfaces unlinked and are then deleted, as in DeleteAzureVm.
	/// </summary>
	private void DeleteAzureResourceGroup(IDbConnection cn, List<int> assetIds)
	{
		string sql = "SELECT rg.Id, rg.AssetID FROM tblAzureResourceGroup rg " +
					"WHERE rg.AssetID IN(" + string.Join(",", assetIds) + ") " +
			   "AND NOT EXISTS(SELECT 1 FROM tblAzureVirtualMachine avm WHERE avm.AzureResourceGroupId = rg.Id)";
		using (DataTable dataTable = _db.ExecuteDataset(cn, sql))
		{
			if (dataTable.Rows.Count > 0)
			{
				//Update the NetworkInterface info to unlink it from the Resourcegroup
				var resourceGroupIds = dataTable.AsEnumerable()
					.Select(r => (int)r.ItemArray.First())
					.ToList();

				var azureNetworkInterfaceRepository = new AzureNetworkInterfaceRepository(new DbContextFactory());
				azureNetworkInterfaceRepository.UnlinkResourceGroupInterfaces(resourceGroupIds);

				foreach (DataRow dr in dataTable.Rows)
				{
					var id = dr.ItemArray[0];

					Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, string.Format("Delete Azure resource group with Id {0} (AssetId {1})", id, dr.ItemArray[1]));
					_db.ExecuteNonQuery(cn, "DELETE FROM tblAzureResourceGroup WHERE Id = " + id);
				}
			}
		}
	}

	/// <summary>
	/// Deletes every tblSccmAsset row not scanned since minDate whose linked asset, if any, is also
	/// stale, not GUID-shaped and without PreventCleanup; linked assets are then deleted in batches
	/// unless their ScannedBy includes OptionalAsset.
	/// </summary>
	private void DeleteSccmAssets(IDbConnection cn, DateTime minDate)
	{
		using (DataTable dataTable = _db.ExecuteDataset(cn,
@"SELECT sa.SccmAssetId, a.AssetID, a.ScannedBy FROM tblSccmAsset sa 
                                    LEFT OUTER JOIN tblAssets a ON sa.AssetId = a.AssetID 
                                    LEFT OUTER JOIN tblAssetCustom ac ON a.AssetID = ac.AssetID 
                                    WHERE (a.AssetUnique IS NULL OR a.AssetUnique NOT LIKE '________-____-____-____-____________' )
                                    AND (a.Lastseen IS NULL OR a.Lastseen < @DATE) 
                                    AND (a.LastActiveScan IS NULL OR a.LastActiveScan < @DATE) 
                                    AND (ac.PreventCleanup IS NULL OR ac.PreventCleanup = 0)
                                    AND (sa.LastScanDate IS NULL OR sa.LastScanDate < @DATE)", _db.NewDBParameter("@DATE", minDate)))
		{
			if (dataTable.Rows.Count < 1)
			{
				return;
			}

			List<int> assetIdsWithLinkedAsset = new List<int>();
			int assetId;
			foreach (DataRow dr in dataTable.Rows)
			{
				// When AssetID is 0 the log omits the asset part; ids of 0 or below are skipped
				// after their SCCM row is deleted.
				var id = Utils.FixDbNullInt(dr["SccmAssetId"]);
				assetId = Utils.FixDbNullInt(dr["AssetID"]);

				Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup,
					string.Format("Delete SCCM asset with Id {0}{1}", id, assetId == 0 ? string.Empty : string.Format(" (AssetId {0})", assetId)));
				_db.ExecuteNonQuery(cn, "DELETE FROM tblSccmAsset WHERE SccmAssetId = " + id);

				if (assetId <= 0)
				{
					continue;
				}

				var scannedBy = (ScannedBy)Utils.FixDbNullInt(dr["ScannedBy"]);
				// Example: a ScannedBy value with the OptionalAsset flag keeps the asset and only
				// drops the SCCM row; any value without that flag, including 0, queues the asset
				// for deletion.
				var needsDeletion = (scannedBy & ScannedBy.OptionalAsset) != ScannedBy.OptionalAsset;
				if (needsDeletion)
				{
					assetIdsWithLinkedAsset.Add(assetId);
				}
			}

			if (assetIdsWithLinkedAsset.Count < 1)
			{
				return;
			}

			// One context serves all batches of up to 100 ids; a failed batch is logged and the
			// others still run.
			using (var db = _dbContextFactory.Create(cn))
			{
				foreach (var slice in assetIdsWithLinkedAsset.Slice(100))
				{
					try
					{
						DeleteAssetList(cn, db, slice.ToList());
					}
					catch (Exception ex)
					{
						Logger.Info(ex, "DelSccmDataDays");
					}
				}
			}
		}
	}

	/// <summary>
	/// Loads Asset Radar assets not seen since days before database time, sets their state to
	/// NonActive through the manager, saves and logs the ids. With the flag set only Unknown and
	/// Network types are passed; otherwise an empty type list is passed, which the log entry labels
	/// all device types.
	/// </summary>
	private void DeactivateAssetRadarAssets(int days, bool unknownAndNetworkDevicesOnly, IDbConnection cn)
	{
		try
		{
			DateTime nearDateTime = _dateTimeService.GetDatabaseDateTime().AddDays(-days);
			Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup,
				"Cleanup Asset Radar: set to non-active (" + (unknownAndNetworkDevicesOnly ? "unknown or network devices only" : "all device types") + ").");

			using (var db = _dbContextFactory.Create(cn))
			{
				var assetTypesToInclude = unknownAndNetworkDevicesOnly
										      ? new List<AssetTypes> { AssetTypes.Unknown, AssetTypes.Network }
										      : new List<AssetTypes>();

				var assetsToSetToNonActive = _assetManager.GetAssetRadarAssetsNotLastSeen(nearDateTime, assetTypesToInclude, db);
				if (assetsToSetToNonActive.Count > 0)
				{
					var assetIdsToSetToNonActive = assetsToSetToNonActive.Select(asset => asset.Id).ToList();
					_assetCustomManager.SetAssetCustomState(assetIdsToSetToNonActive, AssetCustomStateEnum.NonActive, db);
					db.SaveChanges();

					Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup,
									  "Asset(s) with the following AssetId(s) set to non-active by Asset Radar cleanup: " +
									  string.Join(", ", assetIdsToSetToNonActive) + ".");
				}
			}
		}
		catch (Exception ex)
		{
			Logger.Info(ex, "Error during cleanup Asset Radar: set to non-active.");
		}
	}

	/// <summary>
	/// Same selection as DeactivateAssetRadarAssets, but the assets are removed through
	/// _assetManager.Remove and saved; nothing is saved when the list is empty.
	/// </summary>
	private void DeleteAssetRadarAssets(int days, bool unknownAndNetworkDevicesOnly, IDbConnection cn)
	{
		try
		{
			DateTime nearDateTime = _dateTimeService.GetDatabaseDateTime().AddDays(-days);
			Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup,
				"Cleanup Asset Radar (" + (unknownAndNetworkDevicesOnly ? "unknown or network devices only" : "all device types") + ").");

			using (var db = _dbContextFactory.Create(cn))
			{
				var assetTypesToInclude = unknownAndNetworkDevicesOnly
										      ? new List<AssetTypes> { AssetTypes.Unknown, AssetTypes.Network }
										      : new List<AssetTypes>();

				var assetsToDelete = _assetManager.GetAssetRadarAssetsNotLastSeen(nearDateTime, assetTypesToInclude, db);
				if (assetsToDelete.Count > 0)
				{
					var assetIdsToDelete = assetsToDelete.Select(asset => asset.Id).ToList();

					_assetManager.Remove(assetIdsToDelete, db);
					db.SaveChanges();
					Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, "Deleted Asset Radar asset(s) with AssetId(s): " + string.Join(", ", assetIdsToDelete) + ".");
				}
			}
		}
		catch (Exception ex)
		{
			Logger.Info(ex, "Error during cleanup Asset Radar");
		}
	}

	private void DeleteAwsContainers(IDbConnection cn, IEnumerable<int> assetIds)
	{
		// Same shape as the other per-source deletes: look up the rows for the ids, log and delete
		// each one by its own key.
		string sql = $"SELECT AWSContainerId, AssetID FROM tblAWSContainer WHERE AssetID IN({string.Join(",", assetIds)})";
		using (DataTable dataTable = _db.ExecuteDataset(cn, sql))
		{
			if (dataTable.Rows.Count > 0)
			{
				foreach (DataRow dr in dataTable.Rows)
				{
					var awsContainerId = dr.ItemArray[0];
					Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, $"Delete AWS Container with Id {awsContainerId} (AssetId {dr.ItemArray[1]})");
					_db.ExecuteNonQuery(cn, "DELETE FROM tblAWSContainer WHERE AWSContainerId=" + awsContainerId);
				}
			}
		}
	}

	private void DeleteAwsInstances(IDbConnection cn, IEnumerable<int> assetIds)
	{
		string sql = $"SELECT AWSInstanceId, AssetID FROM tblAWSInstance WHERE AssetID IN({string.Join(",", assetIds)})";
		using (DataTable dataTable = _db.ExecuteDataset(cn, sql))
		{
			if (dataTable.Rows.Count > 0)
			{
				foreach (DataRow dr in dataTable.Rows)
				{
					var awsInstanceId = dr.ItemArray[0];
					Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, $"Delete AWS Instance with Id {awsInstanceId} (AssetId {dr.ItemArray[1]})");
					_db.ExecuteNonQuery(cn, "DELETE FROM tblAWSInstance WHERE AWSInstanceId = " + awsInstanceId);
				}
			}
		}
	}

	private void DeleteChromeOsDevices(IDbConnection cn, IEnumerable<int> assetIds)
	{
		string sql = $"SELECT ChromeOsId, AssetID FROM tblChromeOs WHERE AssetID IN({string.Join(",", assetIds)})";
		using (DataTable dataTable = _db.ExecuteDataset(cn, sql))
		{
			if (dataTable.Rows.Count > 0)
			{
				foreach (DataRow dr in dataTable.Rows)
				{
					var chromeOsId = dr.ItemArray[0];
					Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, $"Delete Chrome OS device with Id {chromeOsId} (AssetId {dr.ItemArray[1]})");
					_db.ExecuteNonQuery(cn, "DELETE FROM tblChromeOs WHERE ChromeOsId = " + chromeOsId);
				}
			}
		}
	}

	/// <summary>
	/// First removes cluster logs of cluster nodes belonging to the given assets, then, for each
	/// pair, the cluster log entries tied to that Hyper-V guest id. A null or empty pair list ends
	/// the method after the first part.
	/// </summary>
	private void DeleteWindowsClusterLogWithHyperVGuestAssetIds(IEnumerable<KeyValuePair<int, int>> hyperVAssetIdGuestIdsList,
																List<int> assetIds, IDbContext dbContext)
	{
		Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, "Delete Windows Cluster Logs (excepted Hyper-V Guests)");

		if (assetIds.IsNullOrEmpty() == false)
		{
			// Node ids are looked up without the passed context; only the removal uses dbContext.
			List<int> windowsClusterNodeIdList = _windowsClusterNodeManager.GetWindowsClusterNodeIdsByAssetIds(assetIds);
			_windowsClusterLogManager.RemoveAndCleanupWindowsClusterLogsForWindowsClusterNodeIds(windowsClusterNodeIdList, dbContext);
		}

		List<KeyValuePair<int, int>> hyperVAssetIdGuestIdsToBeDeleted = hyperVAssetIdGuestIdsList?.ToList() ?? new List<KeyValuePair<int, int>>(); //clone the list and change it while cleaning up!
		if (hyperVAssetIdGuestIdsToBeDeleted.IsNullOrEmpty())
		{
			return;
		}

		foreach (KeyValuePair<int, int> hyperVAssetIdGuestId in hyperVAssetIdGuestIdsToBeDeleted)
		{
			Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, string.Format("Delete Windows Cluster Log with HyperVGuestID {0} (AssetId {1})", hyperVAssetIdGuestId.Value, hyperVAssetIdGuestId.Key));
			_windowsClusterLogManager.CleanupWindowsClusterLogForHyperVGuestId(hyperVAssetIdGuestId.Value, dbContext);
		}
	}

	/// <summary>
	/// Hyper-V counterpart: removes Hyper-V logs for the assets, then cleans logs per guest id from
	/// the pairs, whose Key is the asset id and Value the guest id.
	/// </summary>
	private void DeleteHyperVLogWithHyperVGuestAssetIds(IEnumerable<KeyValuePair<int, int>> hyperVAssetIdGuestIdsList, List<int> assetIds,
														IDbContext dbContext)
	{
		Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, "Delete Hyper-V Logs (excepted Hyper-V Guests)");

		if (assetIds.IsNullOrEmpty() == false)
		{
			_hyperVLogManager.RemoveAndCleanupHyperVLogForAssetIds(assetIds, dbContext);
		}

		List<KeyValuePair<int, int>> hyperVAssetIdGuestIdsToBeDeleted = hyperVAssetIdGuestIdsList?.ToList() ?? new List<KeyValuePair<int, int>>(); //clone the list and change it while cleaning up!
		if (hyperVAssetIdGuestIdsToBeDeleted.IsNullOrEmpty())
		{
			return;
		}

		foreach(KeyValuePair<int, int> hyperVAssetIdGuestId in hyperVAssetIdGuestIdsToBeDeleted)
		{
			Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, string.Format("Delete Hyper-V Log with HyperVGuestID {0} (AssetId {1})", hyperVAssetIdGuestId.Value, hyperVAssetIdGuestId.Key));
			_hyperVLogManager.CleanupHyperVLogForHyperVGuestId(hyperVAssetIdGuestId.Value, dbContext);
		}
	}

	/// <summary>
	/// Passes the day count to the Asset Radar manager, which decides what counts as older; there
	/// is no try here, so an error propagates to the catch in CleanUp.
	/// </summary>
	private void DeleteAssetRadarLogs(int days, IDbConnection cn)
	{
		using (var db = _dbContextFactory.Create(cn))
		{
			Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, "Cleanup Asset Radar Logs");
			_assetRadarManager.CleanOlderDevices(days, db);
		}
	}

	/// <summary>
	/// Same shape for LAPS credentials: the manager applies the day count and errors propagate to
	/// CleanUp.
	/// </summary>
	private void Cleanup_Laps(int days, IDbConnection cn)
	{
		using (var db = _dbContextFactory.Create(cn))
		{
			Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, "Cleanup expired LAPS credentials");
			_lapsCredentialManager.CleanupExpired(days, db);
		}
	}

	/// <summary>
	/// Same shape for uni table history through _uniTableManager.
	/// </summary>
	private void Cleanup_UniTableHistory(int days, IDbConnection cn)
	{
		using (var db = _dbContextFactory.Create(cn))
		{
			Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, "Uni table cleanup");
			_uniTableManager.CleanUpUniTables(days, db);
		}
	}

	/// <summary>
	/// A null or empty list returns before anything is logged.
	/// </summary>
	private void UnlinkWindowsClusterNodes(List<int> assetIds, IDbContext dbContext)
	{
		if (assetIds.IsNullOrEmpty())
			return;

		Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, "Delete Windows Cluster Nodes");
		_windowsClusterNodeManager.UnlinkWindowsClusterNodesByAssetIds(assetIds, dbContext);
	}

	/// <summary>
	/// Keeps a cluster while at least one of its nodes has an AssetId and deletes the logs, nodes
	/// and cluster row of every other cluster. Example: clusters 1, 2 and 3 with linked nodes only
	/// in 1 and 3 remove cluster 2. If no node has an AssetId, or there are no clusters, it returns
	/// without deleting.
	/// </summary>
	private void DeleteWindowClusterAndWindowsClusterLogsCount(IDbContext dbContext)
	{
		List<WindowsClusterNode> allWindowsClusterNodes = _windowsClusterNodeManager.GetAll(dbContext);
		// The list holds WindowsClusterId values of nodes that have an AssetId, not asset ids.
		List<int> assetIdsCurrentWindowsClusterNodes = allWindowsClusterNodes?.Where(node => node.AssetId.HasValue)
																			  .Select(node => node.WindowsClusterId).ToList();

		List<WindowsCluster> allWindowsClusters = _windowsClusterManager.GetAll(dbContext);

		if (assetIdsCurrentWindowsClusterNodes.IsNullOrEmpty() || allWindowsClusters.IsNullOrEmpty())
			return;

		foreach (WindowsCluster windowsCluster in allWindowsClusters.Where(cluster => assetIdsCurrentWindowsClusterNodes.Contains(cluster.Id) == false))
		{
			Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, string.Format("Delete Windows Cluster Log and Windows Cluster log with WindowsClusterID {0}", windowsCluster.Id));
			_windowsClusterLogManager.RemoveByWindowsClusterId(windowsCluster.Id, dbContext);
			_windowsClusterNodeManager.RemoveByWindowsClusterIdAndSave(windowsCluster.Id, dbContext);
			_windowsClusterManager.RemoveAndSave(windowsCluster, dbContext);
		}
	}

	/// <summary>
	/// Removes each listed Hyper-V guest and then the asset given by the pair's Key through the
	/// asset manager; null or empty input does nothing.
	/// </summary>
	private void DeleteHyperVGuests(IEnumerable<KeyValuePair<int, int>> hyperVAssetIdGuestIdsList, IDbContext dbContext)
	{
		List<KeyValuePair<int, int>> hyperVAssetIdGuestIdsToBeDeleted = hyperVAssetIdGuestIdsList?.ToList() ?? new List<KeyValuePair<int, int>>(); //clone the list and change it while cleaning up!
		if (hyperVAssetIdGuestIdsToBeDeleted.IsNullOrEmpty())
		{
			return;
		}

		foreach(KeyValuePair<int, int> hyperVAssetIdGuestId in hyperVAssetIdGuestIdsToBeDeleted)
		{
			Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, string.Format("Delete Hyper-V Guest and asset with HyperVGuestID {0} (AssetId {1})", hyperVAssetIdGuestId.Value, hyperVAssetIdGuestId.Key));
			_hyperVGuestManager.RemoveByHyperVGuestId(hyperVAssetIdGuestId.Value, dbContext);
			_assetManager.RemoveBy(hyperVAssetIdGuestId.Key, dbContext);
		}
	}

	/// <summary>
	/// Pairs are (guest AssetId, guest Id); a null result from the manager is passed on as null,
	/// which every caller treats as empty.
	/// </summary>
	private List<KeyValuePair<int, int>> GetHyperVGuestIdAssetGuestIdsList(IEnumerable<int> assetIds, IDbContext dbContext)
	{
		List<HyperVGuest> hyperVGuests = _hyperVGuestManager.GetHyperVGuestByGuestAssetId(assetIds, dbContext);
		return hyperVGuests?.Select(t => new KeyValuePair<int, int>(t.AssetId, t.Id)).ToList();
	}

	/// <summary>
	/// Runs the Azure AD rules whose flags are set on this server's row in a fixed order: the two
	/// device deletions come before the non-active updates, so deleted assets are not selected
	/// again. Group removal also needs the AD groups cleanup toggle.
	/// </summary>
	private void DoAzureAdCleanup(ITsysASServersCachedRow thisAsServersRow, IDbConnection cn)
	{
		if (thisAsServersRow.RemoveDisabledAzureAdDevices)
		{
			RemoveDisabledAzureAdDevices(cn);
		}

		if (thisAsServersRow.RemoveNotFoundAzureAdDevices)
		{
			RemoveNotFoundAzureAdDevices(cn);
		}

		if (thisAsServersRow.SetNotFoundAzureAdDevicesToNonActive)
		{
			SetNotFoundAzureAdDevicesToNonActive(cn);
		}

		if (thisAsServersRow.RefreshAzureAdDeviceDetails)
		{
			RefreshAzureAdDeviceDetails();
		}

		if (thisAsServersRow.SetDisabledAzureAdDevicesToNonActive)
		{
			SetDisabledAzureAdDevicesToNonActive(cn);
		}

		if (thisAsServersRow.RemoveDisabledAzureAdUsers)
		{
			RemoveDisabledAzureAdUsers();
		}

		if (thisAsServersRow.RefreshAzureAdUserDetails)
		{
			RefreshAzureAdUserDetails();
		}

		if (thisAsServersRow.RemoveNotFoundAzureAdUsers)
		{
			RemoveNotFoundAzureAdUsers();
		}

		if (FeatureTogglesProvider.IsAdGroupsCleanupEnabled && thisAsServersRow.RemoveNotFoundAzureAdGroups)
		{
			RemoveNotFoundAzureAdGroups();
		}
	}

	/// <summary>
	/// Deletes, one asset at a time through DeleteAssetList, every asset whose Azure AD device has
	/// AccountEnabled = 0 and whose PreventCleanup is unset; each asset has its own context and
	/// try.
	/// </summary>
	private void RemoveDisabledAzureAdDevices(IDbConnection cn)
	{
		try
		{
			Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, "Cleanup RemoveDisabledAzureADComputers");
			using (DataTable dataTable = _db.ExecuteDataset(cn, @"SELECT AssetName,
                                        Domain,
                                        tblAssets.AssetID
                                        FROM tblAssets
                                        INNER JOIN tblAzureAdDevice ON tblAzureAdDevice.AssetId = tblAssets.AssetID
                                        INNER JOIN tblAssetCustom ON tblAssetCustom.AssetID = tblAssets.AssetID
                                        WHERE tblAzureAdDevice.AccountEnabled = 0 AND (tblAssetCustom.PreventCleanup = 0 OR tblAssetCustom.PreventCleanup IS NULL)"))
			{
				foreach (DataRow dr in dataTable.Rows)
				{
					try
					{
						int assetId = Utils.FixDbNullInt(dr["AssetID"]);
						using (var dbContext = _dbContextFactory.Create(cn))
						{
							DeleteAssetList(cn, dbContext, new List<int> { assetId });
						}
						Logger.DBG(string.Format("Asset {0}\\{1} (ID {2}) removed permanently by Azure AD computer cleanup (disabled in Azure AD)", dr["domain"], dr["AssetName"], assetId));
					}
					catch (Exception ex)
					{
						Logger.Info(ex, "RemoveDisabledAzureADComputers");
					}
				}
			}
		}
		catch (Exception ex)
		{
			Logger.Info(ex, "CLEANUP RemoveDisabledAzureADComputers.");
		}
	}

	/// <summary>
	/// Deletes assets of the listed types that have no tblAzureAdDevice row at all and no
	/// PreventCleanup flag; the LEFT JOIN with AssetId IS NULL selects the missing ones.
	/// </summary>
	private void RemoveNotFoundAzureAdDevices(IDbConnection cn)
	{
		try
		{
			Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, "Cleanup RemoveNotFoundAzureAdDevices");
			using (DataTable dataTable = _db.ExecuteDataset(cn, @"SELECT  tblAssets.AssetID,
                                        AssetName,
                                        Domain
                                        FROM    tblAssets
                                        LEFT JOIN tblAzureAdDevice ON tblAzureAdDevice.AssetId = tblAssets.AssetID
                                        INNER JOIN tblAssetCustom ON tblAssetCustom.AssetID = tblAssets.AssetID
                                        WHERE tblAzureAdDevice.AssetId IS NULL AND tblAssets.Assettype IN (-1, 0, 13, 68, 91, 200) AND (tblAssetCustom.PreventCleanup = 0 OR tblAssetCustom.PreventCleanup IS NULL)"))
			{
				foreach (DataRow dr in dataTable.Rows)
				{
					try
					{
						int assetId = Utils.FixDbNullInt(dr["AssetID"]);
						using (var dbContext = _dbContextFactory.Create(cn))
						{
							DeleteAssetList(cn, dbContext, new List<int> { assetId });
						}
						Logger.DBG(string.Format("Asset {0}\\{1} (ID {2}) removed permanently by Azure AD computer cleanup (disabled in Azure AD)", dr["domain"], dr["AssetName"], assetId));
					}
					catch (Exception ex)
					{
						Logger.Info(ex, "RemoveNotFoundAzureAdDevices");
					}
				}
			}
		}
		catch (Exception ex)
		{
			Logger.Info(ex, "CLEANUP RemoveNotFoundAzureAdDevices.");
		}
	}

	/// <summary>
	/// Same selection as RemoveNotFoundAzureAdDevices, but writes state 2 instead of deleting; any
	/// state other than 2 is overwritten, while the AD rules only change states of 1 or below.
	/// </summary>
	private void SetNotFoundAzureAdDevicesToNonActive(IDbConnection cn)
	{
		try
		{
			Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, "Cleanup SetNotFoundAzureAdDevicesToNonActive");
			using (DataTable dataTable = _db.ExecuteDataset(cn, @"SELECT tblAssets.AssetID, 
                                        tblAssets.Domain, 
                                        tblAssets.AssetName
                                        FROM tblAssets 
                                        INNER JOIN tblAssetCustom ON tblAssets.AssetID = tblAssetCustom.AssetID 
                                        LEFT JOIN tblAzureAdDevice ON tblAssets.AssetID = tblAzureAdDevice.AssetID
                                        WHERE tblAzureAdDevice.AssetId IS NULL AND tblAssets.Assettype IN (-1, 0, 13, 68, 91, 200) AND (tblAssetCustom.PreventCleanup = 0 or tblAssetCustom.PreventCleanup is null)"))
			{
				foreach (DataRow dr in dataTable.Rows)
				{
					try
					{
						using (DbDataAdapter adapter = _db.NewDbDataAdapter())
						{
							adapter.SelectCommand = _db.NewDbCommand("select * from tblassetcustom where AssetID=@AssetID", cn);
							_db.AddParameterWithValue(adapter.SelectCommand, "@AssetID", dr["AssetID"]);
							using (var assetCustomTable = new DataTable())
							{
								adapter.Fill(assetCustomTable);
								if (assetCustomTable.Rows.Count == 0)
								{
									try
									{
										DataRow newRow = assetCustomTable.NewRow();
										newRow["AssetID"] = dr["AssetID"];
										newRow["state"] = 2;
										assetCustomTable.Rows.Add(newRow);
										DataTableSaver.UpdateTable(adapter, "SetNotFoundAzureAdDevicesToNonActive", assetCustomTable, cn, false);
										Logger.DBG(string.Format("{0} set to non-active by Azure AD device cleanup (does not exist in Azure AD) (new assetcustom row)", dr["AssetName"]));
									}
									catch (Exception ex)
									{
										Logger.Info(ex, "SetNotFoundAzureAdDevicesToNonActive");
									}
								}
								else if (Convert.ToInt32(assetCustomTable.Rows[0]["state"]) != 2)
								{
									try
									{
										assetCustomTable.Rows[0].BeginEdit();
										assetCustomTable.Rows[0]["state"] = 2;
										assetCustomTable.Rows[0].EndEdit();
										DataTableSaver.UpdateTable(adapter, "SetNotFoundAzureAdDevicesToNonActive", assetCustomTable, cn, false);
										Logger.DBG(string.Format("{0} set to non-active Azure AD device cleanup (does not exist in Azure AD)", dr["AssetName"]));
									}
									catch (Exception ex)
									{
										Logger.Info(ex, "SetNotFoundAzureAdDevicesToNonActive");
									}
								}
							}
						}
					}
					catch (Exception ex)
					{
						Logger.Info(ex, "SetNotFoundAzureAdDevicesToNonActive");
					}
				}
			}
		}
		catch (Exception ex)
		{
			Logger.Info(ex, "CLEANUP SetNotFoundAzureAdDevicesToNonActive ");
		}
	}

	/// <summary>
	/// Delegates to the Azure AD manager, which reads and writes without the pass connection;
	/// errors are logged.
	/// </summary>
	private void RefreshAzureAdDeviceDetails()
	{
		try
		{
			Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, "Cleanup RefreshAzureAdDeviceDetails");
			_azureAdManager.RefreshAzureAdDeviceDetails();
		}
		catch (Exception ex)
		{
			Logger.Info(ex, "CLEANUP RefreshAzureAdDeviceDetails ");
		}
	}

	private void RefreshAzureAdUserDetails()
	{
		try
		{
			Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, "Cleanup RefreshAzureAdUserDetails");
			_azureAdManager.RefreshAzureAdUserDetails();
		}
		catch (Exception ex)
		{
			Logger.Info(ex, "CLEANUP RefreshAzureAdUserDetails ");
		}
	}

	/// <summary>
	/// Writes state 2 for assets whose Azure AD device has AccountEnabled = 0, with the same
	/// insert-or-update pattern and != 2 test as SetNotFoundAzureAdDevicesToNonActive.
	/// </summary>
	private void SetDisabledAzureAdDevicesToNonActive(IDbConnection cn)
	{
		try
		{
			Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, "Cleanup SetDisabledAzureAdDevicesToNonActive");
			using (DataTable dataTable = _db.ExecuteDataset(cn, @"SELECT tblAssets.AssetName,
                                tblAssets.Domain, 
                                tblAssets.AssetID
                                FROM tblAssets
                                INNER JOIN tblAssetCustom ON tblAssets.AssetID = tblAssetCustom.AssetID
                                INNER JOIN tblAzureAdDevice ON tblAssets.AssetID = tblAzureAdDevice.AssetId
                                WHERE (tblAssetCustom.PreventCleanup = 0 OR
                                tblAssetCustom.PreventCleanup IS NULL) AND tblAzureAdDevice.AccountEnabled = 0"))
			{
				foreach (DataRow dr in dataTable.Rows)
				{
					try
					{
						using (DbDataAdapter adapter = _db.NewDbDataAdapter())
						{
							adapter.SelectCommand = _db.NewDbCommand("SELECT * FROM tblassetcustom WHERE AssetID=@AssetID", cn);
							_db.AddParameterWithValue(adapter.SelectCommand, "@AssetID", dr["AssetID"]);
							using (var assetCustomTable = new DataTable())
							{
								adapter.Fill(assetCustomTable);
								if (assetCustomTable.Rows.Count == 0)
								{
									try
									{
										DataRow newRow = assetCustomTable.NewRow();
										newRow["AssetID"] = dr["AssetID"];
										newRow["state"] = 2;
										assetCustomTable.Rows.Add(newRow);
										DataTableSaver.UpdateTable(adapter, "SetDisabledAzureAdDevicesToNonActive", assetCustomTable, cn, false);
										Logger.DBG(string.Format("{0} set to non-active by Azure AD device cleanup (disabled in Azure AD) (new assetcustom row)", dr["AssetName"]));
									}
									catch (Exception ex)
									{
										Logger.Info(ex, "SetDisabledAzureAdDevicesToNonActive");
									}
								}
								else if (Convert.ToInt32(assetCustomTable.Rows[0]["state"]) != 2)
								{
									try
									{
										assetCustomTable.Rows[0].BeginEdit();
										assetCustomTable.Rows[0]["state"] = 2;
										assetCustomTable.Rows[0].EndEdit();
										DataTableSaver.UpdateTable(adapter, "SetDisabledAzureAdDevicesToNonActive", assetCustomTable, cn, false);
										Logger.DBG(string.Format("{0} set to non-active Azure AD device cleanup (disabled in Azure AD)", dr["AssetName"]));
									}
									catch (Exception ex)
									{
										Logger.Info(ex, "SetDisabledAzureAdDevicesToNonActive");
									}
								}
							}
						}
					}
					catch (Exception ex)
					{
						Logger.Info(ex, "SetDisabledAzureAdDevicesToNonActive");
					}
				}
			}
		}
		catch (Exception ex)
		{
			Logger.Info(ex, "CLEANUP SetDisabledAzureAdDevicesToNonActive.");
		}
	}

	/// <summary>
	/// This method and the two after it share one shape: a log entry, one Azure AD manager call
	/// without a connection, and a catch that logs any error.
	/// </summary>
	private void RemoveDisabledAzureAdUsers()
	{
		try
		{
			Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, "Cleanup RemoveDisabledAzureAdUsers");
			_azureAdManager.RemoveDisabledAzureAdUsers();
		}
		catch (Exception ex)
		{
			Logger.Info(ex, "CLEANUP RemoveDisabledAzureAdUsers.");
		}
	}

	private void RemoveNotFoundAzureAdUsers()
	{
		try
		{
			Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, "Cleanup RemoveNotFoundAzureAdUsers");
			_azureAdManager.RemoveNotFoundAzureAdUsers();
		}
		catch (Exception ex)
		{
			Logger.Info(ex, "CLEANUP RemoveNotFoundAzureAdUsers.");
		}
	}

	private void RemoveNotFoundAzureAdGroups()
	{
		try
		{
			Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, "Cleanup RemoveNotFoundAzureAdGroups");
			_azureAdManager.RemoveNotFoundAzureAdGroups();
		}
		catch (Exception ex)
		{
			Logger.Info(ex, "CLEANUP RemoveNotFoundAzureAdGroups.");
		}
	}

	/// <summary>
	/// Retention comes from the AssetChangeLogCleanupDays app setting; HasOldChangeLogs is checked
	/// first, so no log entries are written when no row is due.
	/// </summary>
	private void RemoveOldAssetChangeLogs(IDbConnection cn)
	{
		try
		{
			using (var db = _dbContextFactory.Create(cn))
			{
				int configuredDays;
				// A missing or non-integer setting falls back to 14 days: '30' keeps 30 days,
				// 'abc' keeps 14.
				int cleanupDays = int.TryParse(ConfigurationManager.AppSettings["AssetChangeLogCleanupDays"], out configuredDays) ? configuredDays : 14;
				DateTime olderThan = _dateTimeService.GetDatabaseDateTime().AddDays(-cleanupDays);
				if (_assetChangeLogRepository.HasOldChangeLogs(db, olderThan))
				{
					Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, "Cleanup AssetChangeLog");
					_assetChangeLogRepository.RemoveAllLogsOlderThan(db, olderThan);
					Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, "AssetChangeLog cleanup completed");
				}
			}
		}
		catch (Exception ex)
		{
			Logger.Info(ex, "CLEANUP RemoveOldAssetChangeLogs.");
		}
	}
}
