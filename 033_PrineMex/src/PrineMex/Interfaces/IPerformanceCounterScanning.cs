using System.Data;

namespace PrineMex.Interfaces;

/// <summary>
/// Performs a scan that retrieves performance counters from a windows asset.
/// </summary>
public interface IPerformanceCounterScanning
{
	/// <summary>
	/// Interrupt a running performance counter scan
	/// </summary>
	void Interrupt();

	/// <summary>
	/// Continue after an interrupt
	/// </summary>
	void Continue();

	/// <summary>
	/// Perform a performance count scan.
	/// </summary>
	void Scan(IDbConnection dbConnection);
}
