using System;
using System.Data;
using PrineMex.BL;
using PrineMex.DL.Infrastructure;
using PrineMex.Utilities.Data;
using PrineMex.Logging;

/// <summary>
/// The cleanup at the service's start: the scans shown in progress (tsysCurrentScans) that no running
/// scan stands behind any more, those of this server, which is starting, and those of servers that
/// are no longer scanning servers (tsysASServers).
/// </summary>
internal sealed class DatabaseCleaner : IDatabaseCleanup
{
	private readonly IScanConfig _scanConfig;
	private readonly IDB _db;

	public DatabaseCleaner(IScanConfig scanConfig, IDB db)
	{
		_scanConfig = scanConfig ?? throw new ArgumentNullException(nameof(scanConfig));
		_db = db ?? throw new ArgumentNullException(nameof(db));
	}

	public void CleanupDatabase(IDbConnection connection)
	{
		try
		{
			var removed = _db.ExecuteNonQuery(connection, "DELETE FROM tsysCurrentScans WHERE scanserver = @s OR scanserver NOT IN (SELECT Servername FROM tsysASServers WHERE Servername IS NOT NULL)",
				_db.NewDBParameter("@s", _scanConfig.ThisServer));
			Logger.LogSection(LogSection.Starting, LogLevel.Debug, $"Removed {removed} scans left in progress");
		}
		catch (Exception ex)
		{
			Logger.LogSection(LogSection.Starting, LogLevel.Error, ex, "Cleaning up the scans in progress");
		}
	}
}
