using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace LS
{
    /// <summary>
    /// The site's database: the connection string "ralvorix" of web.config (SQL Server, SQL login).
    /// </summary>
    public static class DB
    {
        private static string ConnectionString => ConfigurationManager.ConnectionStrings["ralvorix"].ConnectionString;

        public static SqlParameter NewDBParameter(string name, object value)
        {
            return new SqlParameter(name, value ?? DBNull.Value);
        }

        /// <summary>
        /// The text as a T-SQL string literal, for the given SQL that builds its statements from strings.
        /// </summary>
        public static string Quote(string value)
        {
            return "N'" + (value ?? string.Empty).Replace("'", "''") + "'";
        }

        public static DataTable ExecuteDataset(string sql, params SqlParameter[] parameters)
        {
            return Fill(sql, false, parameters);
        }

        /// <summary>
        /// The rows of a query that may take long: with noTimeout it runs without a time limit.
        /// </summary>
        public static DataTable ExecuteDataset(string sql, bool noTimeout)
        {
            return Fill(sql, noTimeout);
        }

        /// <summary>
        /// The rows of a view (or table) of the database, by its name.
        /// </summary>
        public static DataTable ExecuteObject(string name, bool noTimeout)
        {
            return Fill("SELECT * FROM [" + name.Replace("]", "]]") + "]", noTimeout);
        }

        /// <summary>
        /// Runs a statement and gives the number of rows it changed.
        /// </summary>
        public static int Execute(string sql, params SqlParameter[] parameters)
        {
            return Run(sql, false, parameters, command => command.ExecuteNonQuery());
        }

        public static object ExecuteScalar(string sql, params SqlParameter[] parameters)
        {
            return Run(sql, false, parameters, command => command.ExecuteScalar());
        }

        private static DataTable Fill(string sql, bool noTimeout, params SqlParameter[] parameters)
        {
            return Run(sql, noTimeout, parameters, command =>
            {
                var table = new DataTable();
                using (var adapter = new SqlDataAdapter(command))
                {
                    adapter.Fill(table);
                }

                return table;
            });
        }

        private static T Run<T>(string sql, bool noTimeout, SqlParameter[] parameters, Func<SqlCommand, T> run)
        {
            using (var connection = new SqlConnection(ConnectionString))
            using (var command = new SqlCommand(sql, connection))
            {
                if (noTimeout)
                {
                    command.CommandTimeout = 0;
                }

                command.Parameters.AddRange(parameters);
                connection.Open();
                return run(command);
            }
        }
    }
}
