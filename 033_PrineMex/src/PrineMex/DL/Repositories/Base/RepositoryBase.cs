using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Reflection;
using PrineMex.DL.Infrastructure;
using Ralvorix.EF.Toolkit;

namespace PrineMex.DL.Repositories.Base;

/// <summary>
/// The base of the repositories of entity type T. DiContainer finds every class built on it and
/// registers it under its own interfaces; a repository works on the IDbContext each call hands it.
/// An entity is a row of <see cref="Table"/>: its writable properties are the columns of the same
/// name (the property Id is the key column, or as Renames say), found in the table itself; the key may name several
/// columns ("AssetID,CFGcode"). A key of type int left 0 is the table's identity on insert.
/// </summary>
public abstract class RepositoryBase<T>
    where T : class
{
    private static readonly ConcurrentDictionary<string, string[]> Columns = new(StringComparer.OrdinalIgnoreCase);
    private readonly ConcurrentDictionary<string, PropertyInfo> properties = new(StringComparer.OrdinalIgnoreCase);

    protected virtual string Table => "tbl" + typeof(T).Name;

    protected virtual string Key => "ID";

    /// <summary>
    /// Columns held by a property of another name, as "Column=Property".
    /// </summary>
    protected virtual string[] Renames => new string[0];

    private string[] Keys => Key.Split(',');

    public IList<T> GetAll(IDbContext context) => Query(context, "SELECT * FROM " + Table);

    public IList<T> FindBy(Func<T, bool> predicate, IDbContext context) => GetAll(context).Where(predicate).ToList();

    public T FirstOrDefault(IDbContext context) => GetAll(context).FirstOrDefault();

    public T FindById(object id, IDbContext context) =>
        Query(context, $"SELECT * FROM {Table} WHERE {Keys[0]} = @k0", P("@k0", id)).FirstOrDefault();

    public void RemoveById(object id, IDbContext context) =>
        Execute(context, $"DELETE FROM {Table} WHERE {Keys[0]} = @k0", P("@k0", id));

    public void RemoveAndSave(T entity, IDbContext context) =>
        Execute(context, $"DELETE FROM {Table} WHERE {KeyCondition()}", KeyValues(entity));

    public T AddAndSave(T entity, IDbContext context)
    {
        var identity = Keys.Length == 1 && Property(Keys[0])?.PropertyType == typeof(int) && (int)Property(Keys[0]).GetValue(entity) == 0;
        if (Keys.Length == 1 && Property(Keys[0])?.PropertyType == typeof(Guid) && (Guid)Property(Keys[0]).GetValue(entity) == Guid.Empty)
        {
            Property(Keys[0]).SetValue(entity, Guid.NewGuid());
        }

        var columns = Mapped(context).Where(c => !identity || !c.Equals(Keys[0], StringComparison.OrdinalIgnoreCase)).ToList();
        var sql = $"INSERT INTO {Table} ({string.Join(", ", columns)}) VALUES ({string.Join(", ", columns.Select((c, i) => "@v" + i))})";
        var values = columns.Select((c, i) => P("@v" + i, Value(entity, c))).ToArray();
        if (!identity)
        {
            Execute(context, sql, values);
            return entity;
        }

        Property(Keys[0]).SetValue(entity, Convert.ToInt32(DB.Instance.ExecuteScalar(context.Connection, sql + "; SELECT SCOPE_IDENTITY()", values)));
        return entity;
    }

    /// <summary>
    /// Adds the insert of the entity to the context, to be written with its other changes.
    /// </summary>
    internal void AddTo(IDbContext context, T entity)
    {
        var columns = Mapped(context).Where(c => !c.Equals(Keys[0], StringComparison.OrdinalIgnoreCase) || Property(c).PropertyType != typeof(int)).ToList();
        context.Add($"INSERT INTO {Table} ({string.Join(", ", columns)}) VALUES ({string.Join(", ", columns.Select((c, i) => "@v" + i))})",
            columns.Select((c, i) => (object)P("@v" + i, Value(entity, c))).ToArray());
    }

    public T UpdateAndSave(T entity, IDbContext context)
    {
        var columns = Mapped(context).Where(c => !Keys.Contains(c, StringComparer.OrdinalIgnoreCase)).ToList();
        var values = columns.Select((c, i) => P("@v" + i, Value(entity, c))).Concat(KeyValues(entity)).ToArray();
        Execute(context, $"UPDATE {Table} SET {string.Join(", ", columns.Select((c, i) => c + " = @v" + i))} WHERE {KeyCondition()}", values);
        return entity;
    }

    public void UpdateAndSaveMultiple(IList<T> entities, IDbContext context)
    {
        foreach (var entity in entities)
        {
            UpdateAndSave(entity, context);
        }
    }

    /// <summary>
    /// Sets the named properties on the entity and writes them alone to its row.
    /// </summary>
    public void UpdateMultipleConfigProperties(T entity, IDictionary<string, object> values, IDbContext context)
    {
        var names = values.Keys.ToList();
        names.ForEach(n => Property(n)?.SetValue(entity, ToType(values[n], Property(n).PropertyType)));
        Execute(context, $"UPDATE {Table} SET {string.Join(", ", names.Select((n, i) => n + " = @v" + i))} WHERE {KeyCondition()}",
            names.Select((n, i) => P("@v" + i, values[n])).Concat(KeyValues(entity)).ToArray());
    }

    protected List<T> Query(IDbContext context, string sql, params object[] parameters) =>
        ToEntities(DB.Instance.ExecuteDataset(context.Connection, sql, parameters));

    protected int Execute(IDbContext context, string sql, params object[] parameters) =>
        DB.Instance.ExecuteNonQuery(context.Connection, sql, parameters);

    protected object Scalar(IDbContext context, string sql, params object[] parameters) =>
        DB.Instance.ExecuteScalar(context.Connection, sql, parameters);

    protected static DbParameter P(string name, object value) => DB.Instance.NewDBParameter(name, value);

    /// <summary>
    /// A parameter list "@p0, @p1, ..." for the values, with their parameters.
    /// </summary>
    protected static string In(IEnumerable<object> values, List<object> parameters, string prefix = "@p")
    {
        var names = values.Select((v, i) =>
        {
            parameters.Add(P(prefix + i, v));
            return prefix + i;
        }).ToList();
        return names.Count == 0 ? "NULL" : string.Join(", ", names);
    }

    protected List<T> ToEntities(DataTable table) => table.Rows.Cast<DataRow>().Select(ToEntity).ToList();

    protected T ToEntity(DataRow row)
    {
        var entity = (T)Activator.CreateInstance(typeof(T), true);
        foreach (DataColumn column in row.Table.Columns)
        {
            var property = Property(column.ColumnName);
            if (property != null && row[column] != DBNull.Value)
            {
                property.SetValue(entity, ToType(row[column], property.PropertyType));
            }
        }

        return entity;
    }

    private static object ToType(object value, Type type)
    {
        type = Nullable.GetUnderlyingType(type) ?? type;
        return value == null || value is DBNull ? null
            : type.IsInstanceOfType(value) ? value
            : type.IsEnum ? Enum.ToObject(type, Convert.ToInt32(value))
            : type == typeof(Guid) ? new Guid(value.ToString())
            : Convert.ChangeType(value, type);
    }

    // Looked up once a column: it runs for every column of every row read.
    private PropertyInfo Property(string column) => properties.GetOrAdd(column, FindProperty);

    private PropertyInfo FindProperty(string column)
    {
        var name = Renames.Select(r => r.Split('=')).FirstOrDefault(r => r[0].Equals(column, StringComparison.OrdinalIgnoreCase))?[1] ?? column;
        var property = typeof(T).GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
        property ??= column.Equals(Keys[0], StringComparison.OrdinalIgnoreCase) ? typeof(T).GetProperty("Id") : null;
        return property != null && property.CanWrite && IsScalar(property.PropertyType) ? property : null;
    }

    private static bool IsScalar(Type type)
    {
        type = Nullable.GetUnderlyingType(type) ?? type;
        return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime) || type == typeof(Guid);
    }

    private IEnumerable<string> Mapped(IDbContext context) =>
        Columns.GetOrAdd(Table, t => DB.Instance.ExecuteDataset(context.Connection, $"SELECT * FROM {t} WHERE 1 = 0").Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray())
            .Where(c => Property(c) != null);

    // A date left unset is stored as NULL.
    private object Value(T entity, string column) => Property(column).GetValue(entity) is var v && v is DateTime d && d == default ? null : v;

    private string KeyCondition() => string.Join(" AND ", Keys.Select((k, i) => $"{k} = @k{i}"));

    private object[] KeyValues(T entity) => Keys.Select((k, i) => (object)P("@k" + i, Value(entity, k))).ToArray();
}
