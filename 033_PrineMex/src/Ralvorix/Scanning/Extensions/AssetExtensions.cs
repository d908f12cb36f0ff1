using System;
using System.Data;
using PrineMex.Domain.Scanning;
using PrineMex.Logging;
using PrineMex.Utilities.BaseClasses;
using PrineMex.Utilities.Data;
using PrineMex.Utilities.DateSources;

namespace Ralvorix.Scanning.Extensions;

public static class AssetExtensions
{
    /// <summary>
    /// Records that the section of the asset was scanned now (tsysLastscan, by the section's wait-time
    /// id), with the seconds since startTime, as ComputerScanner.UpdateLastScan does for its scans.
    /// </summary>
    public static void UpdateLastScan(this IScanningAsset asset, string section, DateTime startTime, IDbConnection sqlConnection, IDB db)
    {
        try
        {
            // The section is looked up lower-cased. If finding its id fails, the outer catch logs
            // at Info and nothing is written.
            var id = asset.TblWaitTime[section.ToLowerInvariant()].Id;
            // UPDATE when the asset's cache already holds the section, else INSERT. The cache is
            // set before the write, so after a failed INSERT the next call still issues an UPDATE.
            var sql = asset.SectionLastScannedTimes.ContainsKey(id)
                ? "UPDATE TsysLastscan SET lasttime = @lasttime, scantime = @scantime WHERE AssetID = @AssetID AND CFGcode = @cfgcode"
                : "INSERT INTO TsysLastscan (AssetID, CFGcode, lasttime, Scantime) VALUES (@AssetID, @cfgcode, @lasttime, @scantime)";
            // Database time is used; scantime is the seconds from startTime to it, such as 90.5.
            var now = DateTimeServiceHelper.GetDatabaseDateTime();
            asset.SectionLastScannedTimes[id] = new LastScannedField(now, now.Subtract(startTime).TotalSeconds);
            try
            {
                db.ExecuteNonQuery(sqlConnection, sql, db.NewDBParameter("@lasttime", now), db.NewDBParameter("@AssetID", asset.AssetIdNumeric),
                    db.NewDBParameter("@cfgcode", id), db.NewDBParameter("@scantime", asset.SectionLastScannedTimes[id].ScanTime));
            }
            catch (Exception ex)
            {
                Logger.DBG(ex, "Error updating or inserting last scan - updatelastscan");
            }
        }
        catch (Exception ex)
        {
            Logger.Info(asset, ex, "Error updating last scan");
        }
    }
}
