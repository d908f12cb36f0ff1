using System;
using System.Data;
using System.Linq;
using PrineMex.BL;
using PrineMex.Domain.PerformanceCounters;
using PrineMex.Interfaces;
using PrineMex.Logging;
using PrineMex.Queue;
using PrineMex.Utilities;
using PrineMex.Utilities.BaseClasses;
using PrineMex.Utilities.Data;

/// <summary>
/// The performance scan's schedule: each performance counter target of the configuration whose
/// Windows asset was last performance-scanned longer ago than the target's interval (minutes), or
/// never, is queued for a performance counter scan, once. Out of the build until the configuration's
/// performance counter targets (PerformanceCounterTarget: AssetId, Interval) and RescanQueue are in it.
/// </summary>
internal sealed class PerformanceCounterScanning : IPerformanceCounterScanning
{
	private static volatile bool _interrupt;

	private readonly IScanConfig _scanConfig;
	private readonly IDB _db;
	private readonly IComputerWaitQueue _computerWaitQueue;
	private readonly IDateTimeService _dateTimeService;

	public PerformanceCounterScanning(IScanConfig scanConfig, IDB db, IComputerWaitQueue computerWaitQueue, IDateTimeService dateTimeService)
	{
		_dateTimeService = dateTimeService ?? throw new ArgumentNullException(nameof(dateTimeService));
		_scanConfig = scanConfig ?? throw new ArgumentNullException(nameof(scanConfig));
		_db = db ?? throw new ArgumentNullException(nameof(db));
		_computerWaitQueue = computerWaitQueue ?? throw new ArgumentNullException(nameof(computerWaitQueue));
	}

	public void Interrupt() => _interrupt = true;

	public void Continue() => _interrupt = false;

	public void Scan(IDbConnection dbConnection)
	{
		foreach (var target in _scanConfig.PerformanceCounterTargetsCache.CachedItems.ToList())
		{
			if (_interrupt) return;
			var rows = _db.ExecuteDataset(dbConnection, "SELECT AssetUnique, LastPerformanceScan FROM tblAssets WHERE AssetID = @a AND Assettype = @windows",
				_db.NewDBParameter("@a", target.AssetId), _db.NewDBParameter("@windows", (int)AssetTypes.Windows)).Rows;
			if (rows.Count == 0) continue;
			var last = rows[0]["LastPerformanceScan"] as DateTime?;
			var unique = rows[0]["AssetUnique"].ToString();
			if (last.HasValue && last.Value.AddMinutes(target.Interval) > _dateTimeService.GetDatabaseDateTime() ||
			    _computerWaitQueue.AlreadyInQueue(ScanMethod.PerformanceCounters, unique)) continue;
			Logger.LogSection(LogSection.PerformanceCounters, LogLevel.Detail, $"Queueing the performance scan of {unique}");
			RescanQueue.ScanAssetById(target.AssetId, ScanMethod.PerformanceCounters, false, dbConnection, 0, 15, PerformanceMetrics.All);
		}
	}
}
