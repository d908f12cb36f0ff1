using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using PrineMex.DL.Infrastructure;
using PrineMex.IBL.DatabaseCache;
using PrineMex.Logging;
using PrineMex.Utilities.Data;

namespace PrineMex.BL.DatabaseCache;

/// <summary>
/// A configuration table held in memory. <see cref="Update"/> reloads it from the database through
/// <see cref="IDB"/> when the table's update time in tsysUpdate differs from the one it was last
/// loaded at (a null time, or none given, always reloads); readers get the rows of the last load.
/// </summary>
public abstract class TableCache<TRow> : ICache<TRow>
{
    private readonly object gate = new object();
    private readonly string sql;
    private readonly IScanConfig config;
    private List<TRow> rows = new List<TRow>();
    private DateTime? loadedAt;
    private bool loaded;

    /// <param name="config">Given for a table that holds each scanning server's own rows: the query
    /// selects this server's by the parameter @ThisServer.</param>
    protected TableCache(string sql, IScanConfig config = null, IDB db = null)
    {
        this.sql = sql;
        this.config = config;
        Db = db ?? DB.Instance;
    }

    protected IDB Db { get; }

    /// <summary>
    /// Reloads the table unless it was loaded at this update time already; true when it was reloaded.
    /// </summary>
    public bool Update(IDbConnection conn, DateTime? updated = null)
    {
        lock (gate)
        {
            if (loaded && updated.HasValue && updated == loadedAt)
            {
                return false;
            }

            using (DataTable table = Db.ExecuteDataset(conn, sql, Parameters()))
            {
                List<TRow> read = Read(table.Rows.Cast<DataRow>());
                Loaded(read);
                rows = read;
            }

            loadedAt = updated;
            loaded = true;
            Logger.LogSection(LogSection.TSysCaching, LogLevel.Debug, $"{GetType().Name}: {rows.Count} rows loaded.");
            return true;
        }
    }

    public IEnumerable<TRow> GetData() => rows;

    protected IScanConfig Config => config;

    private object[] Parameters() => config == null ? new object[0] : new object[] { Db.NewDBParameter("@ThisServer", config.ThisServer ?? string.Empty) };

    protected virtual List<TRow> Read(IEnumerable<DataRow> table) => table.Select(RowReader.Read<TRow>).ToList();

    /// <summary>
    /// Reads rows of a class for a cache whose rows are named by an interface.
    /// </summary>
    protected static List<TRow> ReadAs<T>(IEnumerable<DataRow> table) where T : TRow => table.Select(r => (TRow)RowReader.Read<T>(r)).ToList();

    /// <summary>
    /// The rows as text for the agents' configuration: a line a row, its fields between tabs.
    /// </summary>
    protected string CreateString(Func<TRow, object[]> fields) =>
        string.Concat(GetData().Select(r => string.Join("\t", fields(r)) + "\r\n"));

    /// <summary>
    /// Called with the rows of a new load before readers see them.
    /// </summary>
    protected virtual void Loaded(List<TRow> read)
    {
    }
}

/// <summary>
/// A cached table whose rows are looked up by a key; string keys ignore case.
/// </summary>
public abstract class KeyedCache<TKey, TRow> : TableCache<TRow>, IKeyedCache<TKey, TRow>
{
    private readonly Func<TRow, TKey> keyOf;
    private Dictionary<TKey, TRow> byKey = new Dictionary<TKey, TRow>();

    protected KeyedCache(string sql, Func<TRow, TKey> keyOf, IScanConfig config = null, IDB db = null) : base(sql, config, db) => this.keyOf = keyOf;

    /// <summary>
    /// The row with this key, or null; of rows sharing a key the first counts.
    /// </summary>
    public TRow GetData(TKey key) => key != null && byKey.TryGetValue(key, out TRow row) ? row : default;

    protected override void Loaded(List<TRow> read)
    {
        var map = new Dictionary<TKey, TRow>((IEqualityComparer<TKey>)(typeof(TKey) == typeof(string) ? StringComparer.OrdinalIgnoreCase : null));
        foreach (TRow row in read.Where(r => keyOf(r) != null))
        {
            if (!map.ContainsKey(keyOf(row))) map.Add(keyOf(row), row);
        }

        byKey = map;
    }
}

/// <summary>
/// A key and the values related to it, e.g. an IP range and the credentials tried on it, in order.
/// </summary>
public class CachedRelation<TKey, TValue>
{
    public TKey Key { get; set; }

    public List<TValue> Relations { get; set; } = new List<TValue>();
}

/// <summary>
/// A cached relation table: its query gives pairs (Key, Value), in the order the values are to be
/// used, and the cache holds each key with its values.
/// </summary>
public class RelationsCache<TKey, TValue> : KeyedCache<TKey, CachedRelation<TKey, TValue>>
{
    public RelationsCache(string sql, IScanConfig config = null, IDB db = null) : base(sql, r => r.Key, config, db)
    {
    }

    protected override List<CachedRelation<TKey, TValue>> Read(IEnumerable<DataRow> table)
    {
        var comparer = (IEqualityComparer<TKey>)(typeof(TKey) == typeof(string) ? StringComparer.OrdinalIgnoreCase : null);
        return table.Where(r => r["Key"] != DBNull.Value && r["Value"] != DBNull.Value)
            .GroupBy(r => (TKey)RowReader.Convert(r["Key"], typeof(TKey)), comparer)
            .Select(g => new CachedRelation<TKey, TValue> { Key = g.Key, Relations = g.Select(r => (TValue)RowReader.Convert(r["Value"], typeof(TValue))).Distinct().ToList() })
            .ToList();
    }
}

/// <summary>
/// A relation cache keyed by a name (a domain, an asset's unique name, an address) whatever its case.
/// </summary>
public class CaseInsensitiveRelationsCache<TValue> : RelationsCache<string, TValue>
{
    public CaseInsensitiveRelationsCache(string sql, IScanConfig config = null, IDB db = null) : base(sql, config, db)
    {
    }
}

/// <summary>
/// Fills a row object from a data row: each settable property from the column of its name, any case.
/// </summary>
public static class RowReader
{
    public static T Read<T>(DataRow row)
    {
        T item = Activator.CreateInstance<T>();
        if (item is CachedRow map)
        {
            foreach (DataColumn column in row.Table.Columns) map[column.ColumnName] = row[column] == DBNull.Value ? null : row[column];
            return item;
        }

        foreach (PropertyInfo property in typeof(T).GetProperties().Where(p => p.CanWrite))
        {
            if (row.Table.Columns.Contains(property.Name) && row[property.Name] != DBNull.Value)
            {
                property.SetValue(item, Convert(row[property.Name], property.PropertyType));
            }
        }

        return item;
    }

    public static object Convert(object value, Type type)
    {
        type = Nullable.GetUnderlyingType(type) ?? type;
        if (type.IsInstanceOfType(value)) return value;
        if (type.IsEnum) return value is string name ? Enum.Parse(type, name, true) : Enum.ToObject(type, System.Convert.ToInt64(value));
        if (type == typeof(bool) && value is string text) return text == "1" || bool.TryParse(text, out bool on) && on;
        if (type == typeof(TimeSpan)) return value is DateTime time ? time.TimeOfDay : TimeSpan.Parse(value.ToString());
        return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
    }
}
