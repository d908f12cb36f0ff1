using System;
using System.Data;
using System.Linq;
using PrineMex.BL;
using PrineMex.Domain.PerformanceCounters;
using PrineMex.Queue;
using PrineMex.Interfaces;
using PrineMex.Logging;
using PrineMex.Utilities;
using PrineMex.Utilities.BaseClasses;
using PrineMex.Utilities.Data;
using Ralvorix.Scanning;

/// <summary>
/// The performance scan's round: the Windows asset of each performance counter target of the
/// configuration (tsysPerformanceCounterTargets) is queued for a performance counter scan of the
/// target's metrics, once: not while a performance scan of it waits in the computer queue (other scans
/// of the asset do not count). Held while the scan queue is cleared.
/// </summary>
internal sealed class PerformanceCounterScanning : IPerformanceCounterScanning
{
	private static volatile bool _interrupt;

	private readonly IScanConfig _scanConfig;
	private readonly IDB _db;
	private readonly IAssetFactory _assetFactory;
	private readonly IComputerWaitQueue _computerWaitQueue;
	private readonly IDateTimeService _dateTimeService;

	public PerformanceCounterScanning(IScanConfig scanConfig, IDB db, IAssetFactory assetFactory, IComputerWaitQueue computerWaitQueue, IDateTimeService dateTimeService)
	{
		_scanConfig = scanConfig ?? throw new ArgumentNullException(nameof(scanConfig));
		_db = db ?? throw new ArgumentNullException(nameof(db));
		_assetFactory = assetFactory ?? throw new ArgumentNullException(nameof(assetFactory));
		_computerWaitQueue = computerWaitQueue ?? throw new ArgumentNullException(nameof(computerWaitQueue));
		_dateTimeService = dateTimeService ?? throw new ArgumentNullException(nameof(dateTimeService));
	}

	public void Interrupt() => _interrupt = true;

	public void Continue() => _interrupt = false;

	public void Scan(IDbConnection dbConnection)
	{
		foreach (var target in _scanConfig.PerformanceCounterTargetsCache.CachedItems.ToList())
		{
			if (_interrupt) return;
			var rows = _db.ExecuteDataset(dbConnection, "SELECT AssetUnique, AssetName, Domain, IPAddress FROM tblAssets WHERE AssetID = @a AND Assettype = @windows",
				_db.NewDBParameter("@a", target.AssetID), _db.NewDBParameter("@windows", (int)AssetTypes.Windows)).Rows;
			if (rows.Count == 0) continue;
			var asset = _assetFactory.Create();
			asset.AssetID = target.AssetID.ToString();
			asset.AssetUnique = rows[0]["AssetUnique"].ToString();
			asset.AssetName = rows[0]["AssetName"].ToString();
			asset.Domain = rows[0]["Domain"].ToString();
			asset.IpAddress = rows[0]["IPAddress"].ToString();
			asset.ScanMethod = ScanMethod.PerformanceCounters;
			asset.ScanMethodDescription = "AssetId: " + target.AssetID;
			asset.PerformanceMetrics = (PerformanceMetrics)target.PerformanceMetrics;
			asset.LoggedOn = _dateTimeService.GetDatabaseDateTime();
			lock (_computerWaitQueue.LockObject)
			{
				if (_computerWaitQueue.AlreadyInQueue(ScanMethod.PerformanceCounters, asset.AssetUnique)) continue;
				Logger.LogSection(LogSection.PerformanceCounters, LogLevel.Detail, asset, "Queueing the performance counter scan");
				_computerWaitQueue.Enqueue(asset, 1);
			}
		}
	}
}
