// Stand-in for Microsoft SQL Server: its sys catalog views, filled from the SQLite file's own schema.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mono.Data.Sqlite;

namespace Stubs.SqlServer
{
    /// <summary>
    /// The sys views that the project reads, as tables of an in-memory database attached as "sys";
    /// names compare without regard to case, as in SQL Server's default collation. Every database
    /// is the data folder's file, multi-user and writable; the schemas are dbo and sys.
    /// Every SQLite table is a clustered index (type 1), every SQLite index a non-clustered one (type 2);
    /// pages are SQL Server's 8 KB pages, counted from SQLite's dbstat.
    /// </summary>
    internal static class Catalog
    {
        private const string Schema = @"ATTACH ':memory:' AS sys;
CREATE TABLE sys.all_objects (object_id int, name nvarchar(128) COLLATE NOCASE, type char(2));
CREATE TABLE sys.tables (object_id int, name nvarchar(128) COLLATE NOCASE);
CREATE TABLE sys.columns (object_id int, name nvarchar(128) COLLATE NOCASE, column_id int);
CREATE TABLE sys.schemas (schema_id int, name nvarchar(128) COLLATE NOCASE);
CREATE TABLE sys.databases (database_id int, name nvarchar(128) COLLATE NOCASE, user_access tinyint, is_read_only bit);
INSERT INTO sys.schemas VALUES (1, 'dbo'), (4, 'sys');
CREATE TABLE sys.indexes (object_id int, index_id int, name nvarchar(128) COLLATE NOCASE, type tinyint);
CREATE TABLE sys.partitions (partition_id bigint, object_id int, index_id int, rows bigint);
CREATE TABLE sys.allocation_units (container_id bigint, total_pages bigint, used_pages bigint)";

        private const string Fill = @"DELETE FROM sys.all_objects; DELETE FROM sys.tables; DELETE FROM sys.columns; DELETE FROM sys.indexes;
DELETE FROM sys.databases;
INSERT INTO sys.all_objects SELECT rowid, name, CASE type WHEN 'view' THEN 'V' ELSE 'U' END
    FROM main.sqlite_master WHERE type IN ('table', 'view') AND name NOT LIKE 'sqlite%';
INSERT INTO sys.tables SELECT object_id, name FROM sys.all_objects WHERE type = 'U';
INSERT INTO sys.columns SELECT o.object_id, c.name, c.cid + 1 FROM sys.all_objects o JOIN pragma_table_info(o.name, 'main') c;
INSERT INTO sys.indexes SELECT object_id, 1, name, 1 FROM sys.tables
    UNION ALL SELECT t.object_id, i.rowid + 1, i.name, 2 FROM sys.tables t JOIN main.sqlite_master i ON i.type = 'index' AND i.tbl_name = t.name";

        private const string FillSizes = @"DELETE FROM sys.partitions; DELETE FROM sys.allocation_units;
INSERT INTO sys.partitions SELECT (object_id << 32) + index_id, object_id, index_id, 0 FROM sys.indexes;
INSERT INTO sys.allocation_units SELECT p.partition_id, (coalesce(s.bytes, 0) + 8191) / 8192, (coalesce(s.used, 0) + 8191) / 8192
    FROM sys.partitions p JOIN sys.indexes i ON i.object_id = p.object_id AND i.index_id = p.index_id
    LEFT JOIN (SELECT name, sum(pgsize) AS bytes, sum(pgsize - unused) AS used FROM dbstat GROUP BY name) s ON s.name = i.name";

        internal static void Attach(SqliteConnection db) => Execute(db, Schema);

        /// <summary>
        /// Fills the views anew from the tables of the database as they are now; with sizes, also the partitions with each
        /// table's row count and the allocation units (read from every page, so only for a query that names them)
        /// </summary>
        internal static void Refresh(SqliteConnection db, string folder, bool sizes)
        {
            Execute(db, Fill);
            var names = Directory.GetFiles(folder, "*.sqlite").Select(Path.GetFileNameWithoutExtension).Where(n => n != "master").OrderBy(n => n).ToList();
            for (var i = 0; i <= names.Count; i++)
            {
                Execute(db, "INSERT INTO sys.databases VALUES (@id, @name, 0, 0)", i == 0 ? 1 : i + 4, i == 0 ? "master" : names[i - 1]);
            }

            if (!sizes)
            {
                return;
            }

            Execute(db, FillSizes);
            var tables = new List<KeyValuePair<long, string>>();

            using (var command = new SqliteCommand("SELECT object_id, name FROM sys.tables", db))
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    tables.Add(new KeyValuePair<long, string>(reader.GetInt64(0), reader.GetString(1)));
                }
            }

            foreach (var table in tables)
            {
                Execute(db, $"UPDATE sys.partitions SET rows = (SELECT count(*) FROM main.[{table.Value.Replace("]", "]]")}]) WHERE object_id = @id", table.Key);
            }
        }

        private static void Execute(SqliteConnection db, string sql, long id = 0, string name = null)
        {
            using (var command = new SqliteCommand(sql, db))
            {
                command.Parameters.Add(new SqliteParameter("@id", id));
                command.Parameters.Add(new SqliteParameter("@name", name));
                command.ExecuteNonQuery();
            }
        }
    }
}
