using System.Data;
using System.Data.Common;
using PrineMex.DL.Infrastructure;

/// <summary>
/// Readies a table for adding rows: the adapter selects from it (no rows) and the data table gets
/// its columns, with its key and identity when asked, for DataTableSaver to insert what is added.
/// </summary>
internal static class TableLoader
{
    public static void LoadTableAdapter(string table, string name, ref DbDataAdapter adapter, ref DataTable dataTable, IDbConnection conn, bool withKeys)
    {
        adapter ??= DB.Instance.NewDbDataAdapter();
        dataTable ??= new DataTable();
        dataTable.TableName = name;
        adapter.SelectCommand = DB.Instance.NewDbCommand($"SELECT * FROM {table} WHERE 1 = 0", conn);
        if (withKeys)
        {
            adapter.FillSchema(dataTable, SchemaType.Source);
        }
        else
        {
            adapter.Fill(dataTable);
        }
    }
}
