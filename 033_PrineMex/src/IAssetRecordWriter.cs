/*
 * Contract that takes a scanning asset, a section name and a database connection.
 */
using System.Data;
using PrineMex.Domain.Scanning;

internal interface IAssetRecordWriter
{
	void LSFiles(ScanningAsset asset, string section, IDbConnection connection);
}
