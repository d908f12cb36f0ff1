/*
 * Classifies scanning exceptions for an asset and section and records them in tblerrors.
 * HandleConnectionError decides from the message, the COM error code or the WMI status whether
 * scanning of the asset should stop, and whether the error is stored. InsertError keeps one error
 * row per asset and section by deleting the old row before inserting the new one.
 */
using PrineMex.Interfaces;
using PrineMex.Domain.Scanning;
using PrineMex.Utilities.Data;
using System;
using System.Data;
using PrineMex.Utilities;
using PrineMex.Logging;
using PrineMex.Domain;
using System.Management;
using System.Runtime.InteropServices;
using PrineMex.Utilities.Strings;

internal sealed class ScanningCore : IScanningCore
{
	private readonly IDB db;
	public ScanningCore(IDB db)
	{
		if (db == null)
		{
			throw new ArgumentNullException("db");
		}
		this.db = db;
	}
	/// <summary>
	/// Shutdown messages and the two listed COM codes stop further scanning of the asset; every
	/// exception type is recorded unless a rule below skips it.
	/// </summary>
	public void HandleConnectionError(Exception e, ScanningAsset asset, string section, IDbConnection conn)
	{
		if (e.Message.ToLowerInvariant().Contains("shutdown is in progress") || e.Message.ToLowerInvariant().Contains("shutdown in progress") || e.Message.ToLowerInvariant().Contains("shutting down") || (e is COMException && (((COMException)e).ErrorCode == -2147023174 || ((COMException)e).ErrorCode == -2147023838)))
		{
			asset.StopScanning = true;
			this.InsertError(asset, section, e.Message, conn);
			return;
		}
		if (e is ManagementException)
		{
			ManagementException ex = e as ManagementException;
			ManagementStatus errorCode = ex.ErrorCode;
			// Provider load failure, Failed, provider failure and invalid class are recorded
			// without logging; ShuttingDown also stops scanning.
			if (errorCode != ManagementStatus.ProviderLoadFailure && errorCode != ManagementStatus.Failed)
			{
				if (errorCode != ManagementStatus.ProviderFailure)
				{
					if (errorCode != ManagementStatus.InvalidClass)
					{
						if (errorCode != ManagementStatus.ShuttingDown)
						{
							if (errorCode != ManagementStatus.InvalidNamespace)
							{
								Logger.DBG(e, "Error during handle connection error: default for asset" + asset.AssetName + " " + section + " (ManagementException " + ex.ErrorCode.ToString() + ")");
								this.InsertError(asset, section, e.Message, conn);
							}
							else
							{
								// A missing namespace in the ENCRYPTABLEVOLUME section is neither
								// logged nor recorded.
								if (section.ToUpperInvariant() != "ENCRYPTABLEVOLUME")
								{
									Logger.DBG(e, "Error during handle connection error: invalid namespace for asset " + asset.AssetName + " " + section + " (ManagementException " + ex.ErrorCode.ToString() + ")");
									this.InsertError(asset, section, e.Message, conn);
								}
							}
						}
						else
						{
							asset.StopScanning = true;
							this.InsertError(asset, section, e.Message, conn);
						}
					}
					else
					{
						this.InsertError(asset, section, e.Message, conn);
					}
				}
				else
				{
					this.InsertError(asset, section, e.Message, conn);
				}
			}
			else
			{
				this.InsertError(asset, section, e.Message, conn);
			}
			return;
		}
		// Anything that is not a ManagementException and not a shutdown is logged and recorded.
		Logger.DBG(asset, e, "Connection error in section " + section);
		this.InsertError(asset, section, e.Message, conn);
	}
	/// <summary>
	/// Replaces the stored error for this asset and section; a failure while writing is only
	/// logged.
	/// </summary>
	private void InsertError(IScanningAsset asset, string section, string errorText, IDbConnection conn)
	{
		db.OpenConn(conn);
		// Messages starting with "Invalid class" are never stored; the connection has already been
		// opened at this point and is left open.
		if (MyStrings.Left(errorText, 13) == "Invalid class")
		{
			return;
		}
		try
		{
			// Deleting first keeps at most one row per asset and section from this path.
			using (var command = db.NewDbCommand("delete from tblerrors where AssetID =@AssetID and cfgname =@cfgname", conn))
			{
				db.AddParameterWithValue(command, "@AssetID", asset.AssetIdNumeric);
				db.AddParameterWithValue(command, "@cfgname", section);
				command.CommandType = CommandType.Text;
				command.ExecuteNonQuery();
			}
			using (var command = db.NewDbCommand("INSERT INTO tblerrors (AssetID, CFGname, Errortext) VALUES (@AssetID, @cfgname, @Errortext)", conn))
			{
				db.AddParameterWithValue(command, "@AssetID", asset.AssetIdNumeric);
				db.AddParameterWithValue(command, "@cfgname", section);
				db.AddParameterWithValue(command, "@Errortext", errorText);
				command.CommandType = CommandType.Text;
				command.ExecuteNonQuery();
			}
		}
		catch (Exception e)
		{
			Logger.DBG(e, "Error checking access in scanning core");
		}
	}
}
