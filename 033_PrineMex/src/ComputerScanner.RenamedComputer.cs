/*
 * Detects Windows computers that were renamed or re-registered, by matching serial number, model
 * and optionally MAC address against other asset rows, and merges the matches into one row.
 * CheckRenamedComputer does the lookup and then either renames the single older row to the current
 * identity or folds several older rows into the current one. CheckNewerScan reports whether
 * another row sharing a MAC, serial and model was seen at or after a given time. UpdateUserUpn
 * reads the logged-on user's UPN from the remote registry and stores it on the asset row.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.Common;
using PrineMex.DL;
using PrineMex.Domain.Scanning;
using PrineMex.Logging;
using PrineMex.Utilities;
using PrineMex.Utilities.BaseClasses;
using PrineMex.Interfaces;
using Utils = PrineMex.Utilities.Utils;

internal sealed partial class ComputerScanner : IComputerScanning
{
	public void CheckRenamedComputer(ScanningAsset asset, IDbConnection connection)
	{
		// Detection runs only with a serial number and the server's detection flag on; a MAC
		// address is also required unless this server is set to match without one.
		if (string.IsNullOrWhiteSpace(asset.SerialNumber) || !(scanConfig.TsysAsServersCache.ThisServer.renamedComputerDetection == true)
			|| !(scanConfig.TsysAsServersCache.ThisServer.RenamedComputerDetectionWithoutMac
				     ? true
				     : string.IsNullOrWhiteSpace(asset.Mac) == false))
		{
			return;
		}

		try
		{
			// The asset row must already exist here, because its id is looked up by AssetUnique; a
			// missing row leaves AssetID empty.
			if (string.IsNullOrWhiteSpace(asset.AssetID))
			{
				asset.AssetID = (database.ExecuteScalar(connection, "SELECT AssetId FROM tblAssets WHERE AssetUnique=@unique", database.NewDBParameter("@unique", asset.AssetUnique)) ?? string.Empty).ToString();
			}

			string text = string.Empty;
			// Both queries exclude the asset's own AssetUnique and restrict to Windows assets; the
			// MAC variant additionally joins the MAC address table, so a row with several MACs can
			// match only on the one equal to @mac.
			text = scanConfig.TsysAsServersCache.ThisServer.RenamedComputerDetectionWithoutMac
				       ? "SELECT a.AssetID, AssetUnique, a.Mac, Serialnumber, Model, Assettype\r\n                              FROM tblAssets a\r\n                              JOIN tblAssetCustom c ON a.AssetID = c.AssetID\r\n                              WHERE Serialnumber=@serial AND Model=@model AND AssetUnique <> @assetUnique AND AssetType=@type"
				       : "SELECT a.AssetID, AssetUnique, m.Mac, Serialnumber, Model, Assettype\r\n                              FROM tblAssets a\r\n                              JOIN tblAssetCustom c ON a.AssetID = c.AssetID\r\n                              JOIN tblAssetMacAddress m ON a.AssetID = m.AssetID\r\n                              WHERE Serialnumber=@serial AND Model=@model AND AssetUnique <> @assetUnique AND AssetType=@type AND m.Mac=@mac";
			using DataTable dataTable = database.ExecuteDataset(connection, text, database.NewDBParameter("@mac", asset.Mac), database.NewDBParameter("@serial", asset.SerialNumber), database.NewDBParameter("@model", asset.Model), database.NewDBParameter("@assetUnique", asset.AssetUnique), database.NewDBParameter("@type", AssetTypes.Windows));
			if (dataTable.Rows.Count > 0 && scanConfig.TsysAsServersCache.ThisServer.RenamedComputerDetectionWithoutMac)
			{
				Logger.Info("[MERGE] Renamed computer check performed without comparing mac address");
			}

			int i;
			// Exactly one match is treated as a rename: the older row survives and takes over the
			// new AssetUnique, name, FQDN and domain, and the freshly created row is deleted.
			if (dataTable.Rows.Count == 1)
			{
				Logger.Info("[MERGE] Renamed computer check: deleting " + asset.AssetUnique + ", renaming " + dataTable.Rows[0]["AssetUnique"] + " to " + asset.AssetUnique);
				assetMerger.LogWindowsAssetsToMerge(asset, dataTable.Rows[0]);
				database.ExecuteNonQuery(connection, "INSERT INTO tblAssetComments (AssetId, Comment, AddedBy) VALUES (@AssetId, @comment, 'Ralvorix')", database.NewDBParameter("@AssetId", Utils.FixDbNullInt(dataTable.Rows[0]["AssetID"])), database.NewDBParameter("@comment", "Renamed " + dataTable.Rows[0]["AssetUnique"] + " to " + asset.AssetUnique));
				// The arguments are in the opposite order from the multi-match loop below, since
				// here the current asset is folded into the older row.
				assetMerger.MergeAssets(asset.AssetIdNumeric, Utils.FixDbNullInt(dataTable.Rows[0]["AssetID"]), connection);
				// The delete must follow the merge, and the rename must follow the delete, or two
				// rows would share the same AssetUnique.
				int num = database.ExecuteNonQuery(connection, "DELETE FROM tblAssets WHERE AssetUnique=@AssetUnique", database.NewDBParameter("@AssetUnique", asset.AssetUnique));
				Logger.Info($"Renamed computer check: affected rows: {num}");
				database.ExecuteNonQuery(connection, "UPDATE tblAssets SET AssetUnique=@assetUnique, AssetName=@AssetName, fqdn=@fqdn, domain=@domain, mac = NULL WHERE AssetID=@assetId", database.NewDBParameter("@assetUnique", asset.AssetUnique), database.NewDBParameter("@AssetName", asset.AssetName), database.NewDBParameter("@fqdn", asset.FQDN), database.NewDBParameter("@domain", asset.Domain), database.NewDBParameter("@assetId", Utils.FixDbNullInt(dataTable.Rows[0]["AssetID"].ToString())));
				// From here on the asset refers to the surviving older row, so the section times
				// read next come from that row's history.
				asset.AssetID = dataTable.Rows[0]["AssetID"].ToString();
				DatabaseContext databaseContext = new DatabaseContext(connection);
				// Returning inside the try still disposes the context in the finally block.
				try
				{
					asset.SectionLastScannedTimes = assetManager.GetLastScannedTimes(asset.AssetIdNumeric, databaseContext);
					return;
				}
				finally
				{
					((IDisposable)databaseContext)?.Dispose();
				}
			}

			if (dataTable.Rows.Count == 0)
			{
				return;
			}

			// Two or more matches are each merged into the current asset and then deleted. For
			// example, three matches give three comments, three merges and three deletes, logged
			// as 1/3, 2/3 and 3/3.
			for (i = 0; i < dataTable.Rows.Count; i++)
			{
				Logger.Info("[MERGE] Renamed computer check: found multiple assets to merge into " + asset.AssetUnique);
				assetMerger.LogWindowsAssetsToMerge(asset, dataTable.Rows[i]);
				database.ExecuteNonQuery(connection, "INSERT INTO tblAssetComments (AssetId, Comment, AddedBy) VALUES (@AssetId, @comment, 'Ralvorix')", database.NewDBParameter("@AssetId", asset.AssetIdNumeric), database.NewDBParameter("@comment", string.Format("Merged {0} into {1}", dataTable.Rows[i]["AssetUnique"], asset.AssetUnique)));
				Logger.Info($"Renamed computer check: deleting {i + 1}/{dataTable.Rows.Count} {dataTable.Rows[i]["AssetUnique"]} {dataTable.Rows[i]["Serialnumber"]} {dataTable.Rows[i]["Mac"]}");
				assetMerger.MergeAssets(Utils.FixDbNullInt(dataTable.Rows[i]["AssetID"]), asset.AssetIdNumeric, connection);
				int num2 = database.ExecuteNonQuery(connection, "DELETE FROM tblAssets WHERE AssetUnique=@AssetUnique", database.NewDBParameter("@AssetUnique", dataTable.Rows[i]["AssetUnique"]));
				Logger.Info($"Renamed computer check: affected rows: {num2}");
			}
		}
		catch (Exception ex)
		{
			// Any failure is only logged, so merges and deletes already run stay in effect and
			// scanning continues.
			Logger.Info(asset, ex, "Error when checking for renamed computer");
		}
	}

	public bool CheckNewerScan(ScanningAsset asset, DateTime lastScan, IDbConnection connection)
	{
		// Returns false without querying when there is no MAC list, no serial number or detection
		// is off.
		if (asset.MacAddresses.Any() == false || string.IsNullOrWhiteSpace(asset.SerialNumber) || !(scanConfig.TsysAsServersCache.ThisServer.renamedComputerDetection == true))
		{
			return false;
		}

		// Builds one placeholder per MAC. For example, two MACs yield "cast(@mac_0 AS
		// nvarchar(300)),cast(@mac_1 AS nvarchar(300))" inside the IN clause.
		string arg = string.Join(",", asset.MacAddresses.Select((mac, index) => "cast(@mac_" + index + " AS nvarchar(300))"));
		try
		{
			using DbDataAdapter dbDataAdapter = database.NewDbDataAdapter();
			using DbCommand dbCommand = database.NewDbCommand($"SELECT DISTINCT a.AssetID from tblAssets a JOIN tblAssetCustom c ON a.AssetID = c.AssetID JOIN tblAssetMacAddress m ON a.AssetID = m.AssetID WHERE m.Mac IN ({arg}) AND Serialnumber=@serial AND Model=@model AND Lastseen >= @date", connection);
			dbDataAdapter.SelectCommand = dbCommand;
			dbDataAdapter.SelectCommand.Parameters.Add(database.NewDBParameter("@mac", asset.Mac));
			dbDataAdapter.SelectCommand.Parameters.Add(database.NewDBParameter("@serial", asset.SerialNumber));
			dbDataAdapter.SelectCommand.Parameters.Add(database.NewDBParameter("@model", asset.Model));
			dbDataAdapter.SelectCommand.Parameters.Add(database.NewDBParameter("@date", lastScan));
			foreach (var v in asset.MacAddresses.Select((e, index) => new
				{
					Param = e,
					MacIndex = index
				}))
			{
				// Each value is bound under the same index used when building the placeholder
				// list, so names and values line up.
				database.AddParameterWithValue(dbDataAdapter.SelectCommand, "@mac_" + v.MacIndex, v.Param);
			}

			using DataTable dataTable = new DataTable();
			dbDataAdapter.Fill(dataTable);
			// True when any asset sharing a MAC, serial and model has Lastseen at or after
			// lastScan.
			return dataTable.Rows.Count > 0;
		}
		catch (Exception ex)
		{
			Logger.Info(asset, ex, "Error when checking for newer scan");
		}

		// Errors are logged and reported as no newer scan.
		return false;
	}

	private void UpdateUserUpn(ScanningAsset asset, IDbConnection connection)
	{
		// Cleared first so that a missing SID or a failed lookup writes an empty UPN rather than
		// keeping an old value.
		asset.UserUpn = string.Empty;
		if (string.IsNullOrEmpty(asset.LoggedOnUserSID) == false)
		{
			Logger.LogSection(LogSection.WindowsComputerScanning, LogLevel.Debug, asset, "Getting user's UPN using SID");
			// The SID appears twice in the key path, once as the cache key and once as the nested
			// identity cache key.
			asset.UserUpn = registryScanning.GetRemoteVariable(asset, RegHive.HKEY_LOCAL_MACHINE, "SOFTWARE\\Microsoft\\IdentityStore\\Cache\\" + asset.LoggedOnUserSID + "\\IdentityCache\\" + asset.LoggedOnUserSID, "UserName");
			// The literal "not found" is treated as no value and becomes an empty string.
			if (asset.UserUpn.Equals("not found", StringComparison.InvariantCultureIgnoreCase))
			{
				asset.UserUpn = string.Empty;
			}
			else
			{
				Logger.LogSection(LogSection.WindowsComputerScanning, LogLevel.Debug, asset, "Retrieved user's UPN: " + asset.UserUpn);
			}
		}

		// Runs on every call, so an empty UPN overwrites any value already stored.
		database.ExecuteNonQuery(connection, "UPDATE tblAssets SET UserUpn = @UserUpn WHERE AssetID = @AssetId", database.NewDBParameter("@AssetId", asset.AssetIdNumeric), database.NewDBParameter("@UserUpn", asset.UserUpn));
	}
}
