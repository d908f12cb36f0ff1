using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using PrineMex.Logging;

/// <summary>
/// Saves the rows of a table that were added, changed or deleted since the adapter filled it. A
/// command the adapter lacks is built from its select: the table and key columns that the
/// database reports for it, a row found by its key alone.
/// </summary>
internal static class DataTableSaver
{
    /// <summary>
    /// A failure is logged under the section's name, and thrown on when throwOnError is set.
    /// </summary>
    public static void UpdateTable(DbDataAdapter adapter, string section, DataTable table, IDbConnection conn, bool throwOnError)
    {
        try
        {
            adapter.SelectCommand.Connection = (DbConnection)conn;
            using (new SqlCommandBuilder((SqlDataAdapter)adapter) { ConflictOption = ConflictOption.OverwriteChanges })
            {
                adapter.Update(table);
            }
        }
        catch (Exception ex)
        {
            Logger.Error("Error saving " + section, ex);
            if (throwOnError)
            {
                throw;
            }
        }
    }
}
