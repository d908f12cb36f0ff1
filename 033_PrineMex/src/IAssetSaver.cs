/*
 * Contract for saving a scanning asset, and separately a list of monitors tied to that asset,
 * through a caller-supplied connection.
 */
using System.Collections.Generic;
using System.Data;
using PrineMex.Domain.Scanning;
using PrineMex.Utilities.BaseClasses;

internal interface IAssetSaver
{
	void SaveAsset(ScanningAsset asset, string section, IDbConnection connection);

	void SaveAssetMonitors(List<Monitor> monitors, ScanningAsset asset, IDbConnection connection, bool option1, bool option2);
}
