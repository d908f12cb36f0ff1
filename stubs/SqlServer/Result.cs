// Stand-in for Microsoft SQL Server: a result set, its columns typed as SQL Server would type them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace Stubs.SqlServer
{
    /// <summary>
    /// A column's TDS type: INTN 0x26, BITN 0x68, FLTN 0x6D, DECIMALN 0x6A, DATETIMN 0x6F, DATEN 0x28,
    /// DATETIME2N 0x2A, GUIDN 0x24, BIGVARBINARY 0xA5 and NVARCHAR 0xE7 (both PLP when a value is long)
    /// </summary>
    internal class Column
    {
        private static readonly Dictionary<string, Tuple<byte, byte>> Types = new Dictionary<string, Tuple<byte, byte>>
        {
            { "tinyint", Tuple.Create((byte)0x26, (byte)1) },
            { "smallint", Tuple.Create((byte)0x26, (byte)2) },
            { "int", Tuple.Create((byte)0x26, (byte)4) },
            { "integer", Tuple.Create((byte)0x26, (byte)4) },
            { "bigint", Tuple.Create((byte)0x26, (byte)8) },
            { "bit", Tuple.Create((byte)0x68, (byte)1) },
            { "real", Tuple.Create((byte)0x6D, (byte)4) },
            { "float", Tuple.Create((byte)0x6D, (byte)8) },
            { "decimal", Tuple.Create((byte)0x6A, (byte)17) },
            { "numeric", Tuple.Create((byte)0x6A, (byte)17) },
            { "money", Tuple.Create((byte)0x6A, (byte)17) },
            { "smallmoney", Tuple.Create((byte)0x6A, (byte)17) },
            { "datetime", Tuple.Create((byte)0x6F, (byte)8) },
            { "smalldatetime", Tuple.Create((byte)0x6F, (byte)8) },
            { "date", Tuple.Create((byte)0x28, (byte)3) },
            { "datetime2", Tuple.Create((byte)0x2A, (byte)7) },
            { "uniqueidentifier", Tuple.Create((byte)0x24, (byte)16) },
            { "binary", Tuple.Create((byte)0xA5, (byte)0) },
            { "varbinary", Tuple.Create((byte)0xA5, (byte)0) },
            { "image", Tuple.Create((byte)0xA5, (byte)0) },
            { "blob", Tuple.Create((byte)0xA5, (byte)0) },
        };

        internal string Name { get; private set; }

        internal byte Type { get; private set; }

        internal byte Size { get; private set; }

        internal byte Scale { get; private set; }

        internal bool Plp { get; private set; }

        /// <summary>
        /// Types a column from its declared type; one with none (an expression) from its values, text in the form dates are kept in as datetime
        /// </summary>
        internal static Column For(string name, string declared, IEnumerable<object> values)
        {
            var found = Regex.Match(declared ?? string.Empty, @"^\s*(\w+)\s*(?:\(\s*\d*\s*(?:,\s*(\d+))?)?");
            var type = found.Groups[1].Value.ToLowerInvariant();
            var given = values.Where(v => !(v is DBNull)).ToList();

            if (type.Length == 0 && given.Count > 0)
            {
                type = given.All(v => v is long) ? (given.All(v => (long)v == (int)(long)v) ? "int" : "bigint")
                    : given.All(v => v is long || v is double) ? "float"
                    : given.All(v => v is byte[]) ? "varbinary"
                    : given.All(v => v is string text && Regex.IsMatch(text, @"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d(\.\d+)?$")) ? "datetime" : "nvarchar";
            }

            var tds = Types.TryGetValue(type, out var known) ? known : Tuple.Create((byte)0xE7, (byte)0);
            return new Column
            {
                Name = name,
                Type = tds.Item1,
                Size = tds.Item2,
                Scale = (byte)(type.EndsWith("money") ? 4 : found.Groups[2].Success ? int.Parse(found.Groups[2].Value) : 0),
                Plp = given.Any(v => v is byte[] bytes ? bytes.Length > 8000 : v is string text && text.Length > 4000),
            };
        }
    }

    /// <summary>
    /// The rows of one result set, read in full so that its columns can be typed, or the row count of a statement without one
    /// </summary>
    internal class Result
    {
        internal List<Column> Columns { get; } = new List<Column>();

        internal List<object[]> Rows { get; } = new List<object[]>();

        internal int RecordsAffected { get; private set; }

        internal static Result Read(SqliteDataReader reader)
        {
            var result = new Result { RecordsAffected = reader.RecordsAffected };
            var declared = Enumerable.Range(0, reader.FieldCount).Select(i => Tuple.Create(reader.GetName(i), reader.GetDataTypeName(i))).ToList();

            while (reader.FieldCount > 0 && reader.Read())
            {
                var row = new object[reader.FieldCount];
                reader.GetValues(row);
                result.Rows.Add(row);
            }

            for (var i = 0; i < declared.Count; i++)
            {
                result.Columns.Add(Column.For(declared[i].Item1, declared[i].Item2, result.Rows.Select(row => row[i])));
            }

            return result;
        }
    }
}
