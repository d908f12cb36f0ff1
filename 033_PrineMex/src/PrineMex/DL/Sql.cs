using System;
using System.Data;
using System.Linq;
using PrineMex.DL.Infrastructure;

namespace PrineMex.DL;

/// <summary>
/// Runs a manager's or repository's statement on the given connection (or one of its own when
/// null), its values given as name and value pairs: ("@a", 1, "@b", "x").
/// </summary>
internal static class Sql
{
    public static DataTable Rows(IDbConnection conn, string sql, params object[] pairs) => DB.Instance.ExecuteDataset(conn, sql, Parameters(pairs));

    public static int Run(IDbConnection conn, string sql, params object[] pairs) => DB.Instance.ExecuteNonQuery(conn, sql, Parameters(pairs));

    public static object Value(IDbConnection conn, string sql, params object[] pairs)
    {
        var value = DB.Instance.ExecuteScalar(conn, sql, Parameters(pairs));
        return value is DBNull ? null : value;
    }

    /// <summary>
    /// Runs an INSERT and gives the identity it made.
    /// </summary>
    public static int Insert(IDbConnection conn, string sql, params object[] pairs) => Convert.ToInt32(Value(conn, sql + "; SELECT SCOPE_IDENTITY()", pairs));

    private static object[] Parameters(object[] pairs) =>
        Enumerable.Range(0, pairs.Length / 2).Select(i => (object)DB.Instance.NewDBParameter((string)pairs[2 * i], pairs[2 * i + 1])).ToArray();
}
