/*
 * Sorts an exception raised while scanning one section of an asset and records its message in
 * tblerrors. Shutdown messages, two specific COMException codes and ManagementStatus.ShuttingDown
 * also set asset.StopScanning. Other ManagementException statuses are logged and recorded, except
 * access denied for ANTIVIRUS and invalid namespace for ENCRYPTABLEVOLUME or ANTIVIRUS, which are
 * dropped without a log entry. Everything goes through WriteScanErrorToDb on the caller's
 * connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;
using PrineMex.Domain.Scanning;
using PrineMex.Utilities.Data;
using PrineMex.Interfaces;

internal sealed class ConnectionErrorHandler : IScanningBase {
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly IDB _db;

  public ConnectionErrorHandler(IDB db)
  {
    _db = db ?? throw new ArgumentNullException(nameof(db));
  }

  /// <summary>
  /// ex, asset and cfgName are dereferenced without checks, so they must be non-null; conn is
  /// passed straight to the commands and must be usable by them.
  /// </summary>
  public void HandleConnectionError(Exception ex, IScanningAsset asset, string cfgName, IDbConnection conn) {

    // The message phrases are matched case-insensitively anywhere in the text, and all five
    // conditions lead to the same outcome.
    if (ex.Message.ToLowerInvariant().Contains("shutdown is in progress") ||
        ex.Message.ToLowerInvariant().Contains("shutdown in progress") ||
        ex.Message.ToLowerInvariant().Contains("shutting down") ||
        ex is COMException && ((COMException)ex).ErrorCode == -2147023174 ||
        ex is COMException && ((COMException)ex).ErrorCode == -2147023838
    ) {
      asset.StopScanning = true;
      WriteScanErrorToDb(asset, cfgName, ex.Message, conn);
    }
    else {
      if (ex is ManagementException) {
        var mex = ex as ManagementException;
        switch (mex.ErrorCode) {
          case ManagementStatus.AccessDenied:
            // The upper-casing makes the skip case-insensitive, so "antivirus" is skipped as well.
            if (cfgName.ToUpperInvariant() != "ANTIVIRUS") {
              PrineMex.Logging.Logger.DBG(ex,
                $"Error during handle connection error: access denied for asset {asset.AssetName} {cfgName} (ManagementException {mex.ErrorCode})");
              WriteScanErrorToDb(asset, cfgName, ex.Message, conn);
            }
            break;
          case ManagementStatus.InvalidNamespace:
            if (cfgName.ToUpperInvariant() != "ENCRYPTABLEVOLUME" &&
                cfgName.ToUpperInvariant() != "ANTIVIRUS") {
              PrineMex.Logging.Logger.DBG(ex,
                $"Error during handle connection error: invalid namespace for asset {asset.AssetName} {cfgName} (ManagementException {mex.ErrorCode})");
              WriteScanErrorToDb(asset, cfgName, ex.Message, conn);
            }
            break;
          // These four statuses are recorded without a debug log entry.
          case ManagementStatus.Failed:
          case ManagementStatus.InvalidClass:
          case ManagementStatus.ProviderFailure:
          case ManagementStatus.ProviderLoadFailure:
            WriteScanErrorToDb(asset, cfgName, ex.Message, conn);
            break;
          case ManagementStatus.ShuttingDown:
            asset.StopScanning = true;
            WriteScanErrorToDb(asset, cfgName, ex.Message, conn);
            break;
          default:
            PrineMex.Logging.Logger.DBG(ex,
              $"Error during handle connection error: default for asset{asset.AssetName} {cfgName} (ManagementException {mex.ErrorCode})");
            WriteScanErrorToDb(asset, cfgName, ex.Message, conn);
            break;
        }
      }
      else {
        PrineMex.Logging.Logger.DBG(asset, ex, $"Connection error in section {cfgName}");
        WriteScanErrorToDb(asset, cfgName, ex.Message, conn);
      }
    }
  }

  private void WriteScanErrorToDb(IScanningAsset asset, string cfgName, string errorText, IDbConnection conn) {
    var statusMessages = new List<string> { "invalid class", "generic failure" };
    // The prefix check is case-insensitive: a text starting with "Generic failure" returns here
    // before any database work, even when the caller chose to record it.
    if (statusMessages.Any(prefix => errorText.ToLowerInvariant().StartsWith(prefix))) {
      return;
    }
    try {
      // Deleting first leaves only the latest error for this asset and section. The two commands
      // run separately, so if the insert fails, the old row is already gone.
      using (var cmd =
               _db.NewDbCommand("delete from tblerrors where AssetID =@AssetID and cfgname =@cfgname",
                 conn)) {
        _db.AddParameterWithValue(cmd, "@AssetID", asset.AssetIdNumeric);
        _db.AddParameterWithValue(cmd, "@cfgname", cfgName);
        cmd.CommandType = CommandType.Text;
        cmd.ExecuteNonQuery();
      }

      using (var cmd = _db.NewDbCommand("INSERT INTO tblerrors (AssetID, CFGname, Errortext) VALUES (@AssetID, @cfgname, @Errortext)", conn)) {
        _db.AddParameterWithValue(cmd, "@AssetID", asset.AssetIdNumeric);
        _db.AddParameterWithValue(cmd, "@cfgname", cfgName);
        _db.AddParameterWithValue(cmd, "@Errortext", errorText);
        cmd.CommandType = CommandType.Text;
        cmd.ExecuteNonQuery();
      }
    }
    catch (Exception x) {
      PrineMex.Logging.Logger.DBG(x, "Error saving scan error");
    }
  }
}
