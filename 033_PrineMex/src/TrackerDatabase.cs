/*
 * Writes history rows for tracked assets and logs the errors it catches rather than rethrowing
 * them. AddTrackerHistory copies the shared columns of one asset row into a new row of that
 * asset's history table, then saves it through the same adapter. AddSoftwareHistoryRecords saves a
 * batch of software history entities through a context.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Ralvorix.EF.Toolkit;
using PrineMex.DL.Infrastructure;
using PrineMex.DL.Toolkit;
using PrineMex.Domain.Softwares;
using PrineMex.Logging;

internal static class TrackerDatabase
{

    public static void AddTrackerHistory(int action, string assettype, DataRow AssetDatarow, string assetid, IDbConnection conn)
    {
        DataTable dtHistory = new DataTable();

        DataRow drHistory;
        var adapter = DB.Instance.NewDbDataAdapter();


        // The history table is named by the asset id plus "hist". This load runs outside the try,
        // so its exceptions reach the caller.
        TableLoader.LoadTableAdapter(assetid + "hist", assetid + "hist", ref adapter, ref dtHistory, conn, true);


        try
        {

            drHistory = dtHistory.NewRow();
            drHistory["Action"] = action;
            foreach (DataColumn AssetDatarowColumn in AssetDatarow.Table.Columns)
            {
                // The lastchanged column is skipped whatever its case, so the history row never
                // takes the asset's value.
                if (string.Equals(AssetDatarowColumn.ColumnName, @"lastchanged",StringComparison.InvariantCultureIgnoreCase))
                    continue;
                // Only columns present in both tables are copied, and the rest of the asset row is
                // ignored.
                if (dtHistory.Columns.Contains(AssetDatarowColumn.ColumnName))
                {
                    try
                    {
                        // A failed column is logged and copying goes on, so the history row is
                        // still added.
                        drHistory[AssetDatarowColumn.ColumnName] = AssetDatarow[AssetDatarowColumn.ColumnName];
                    }
                    catch (Exception e)
                    {
                        Logger.DBG(e, "Error setting rowHistory during add tracker");
                    } 
                }

            }
            dtHistory.Rows.Add(drHistory);

            // The table name passed here is "tracker" plus the asset type, so an asset type of
            // "pc" gives "trackerpc".
            DataTableSaver.UpdateTable(adapter, "tracker" + assettype, dtHistory, conn, false);
        }
        catch (Exception e)
        {
            Logger.Info("Error adding tracker "+ assettype+" "+e.Message+" "+e.StackTrace); 
        }
        
        dtHistory.Dispose();
        adapter.Dispose();
    }

  

    public static void AddSoftwareHistoryRecords(ICollection<SoftwareHistory> histories)
    {
        try
        {
            using (ContextManager cm = new ContextManager(new DbContextFactory()))
            {
                // Every history is added and then saved in a single SaveChanges call.
                cm.Context.Set<SoftwareHistory>().AddRange(histories);
                cm.Context.SaveChanges();
            }
        }
        catch (Exception e)
        {
            Logger.Info(e, "Error adding softwarehistory");
        }
    }
}
