/*
 * Contract with two operations on an asset interface, each taking a section name and a connection.
 */
using System.Data;
using PrineMex.Domain.Scanning;

internal interface IScanningAssetUpdater
{
	void UpdateScanningAsset(IScanningAsset asset, string section, IDbConnection connection);

	void LSSoftware(IScanningAsset asset, string section, IDbConnection connection);
}
