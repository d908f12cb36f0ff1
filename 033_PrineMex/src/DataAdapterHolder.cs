/// <summary>
/// Holds a data adapter and a data table as two public fields.
/// </summary>
internal sealed class DataAdapterHolder
{
    public System.Data.Common.DbDataAdapter DataAdapter;
    public System.Data.DataTable DataTable;
}
