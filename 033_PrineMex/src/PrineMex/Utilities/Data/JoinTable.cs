namespace PrineMex.Utilities.Data;

/// <summary>
/// A table joined into <see cref="IDB.ExecuteDelete"/>: its column matched with the deleted
/// table's column of the given name, or of the same name when none is given.
/// </summary>
public class JoinTable
{
    public JoinTable(string table, string column, string deletedTableColumn)
    {
        Table = table;
        Column = column;
        DeletedTableColumn = deletedTableColumn ?? column;
    }

    public string Table { get; }

    public string Column { get; }

    public string DeletedTableColumn { get; }
}
