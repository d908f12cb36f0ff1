/*
 * Wraps the SQL Server queries behind the gather scans, returning results as DataTables or single
 * values. Each call opens a fresh connection through GetDatatable, and none is kept between calls,
 * so any method can be used on its own. GetConfigInfo dumps a fixed set of tables with sensitive
 * columns removed. The license and table-size queries feed the license and largest-table reports.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Ralvorix.GatherLogs.Util;

namespace Ralvorix.GatherLogs.DL
{
    [SuppressMessage("ReSharper", "UnusedMember.Local")]
    internal class Database
    {
        #region ClassVars

        /// <summary>
        /// Maps each table dumped by GetConfigInfo to the columns removed from its result; an empty
        /// list keeps every column.
        /// </summary>
        private readonly Dictionary<string, List<string>> _tablesAndColumns = new Dictionary<string, List<string>>
        {
            { "domain", new List<string> { "password", "expiration_password", "credit_card_number", "accesstoken", "client_secret" } },
            { "tblConfiguration", new List<string> { "Username", "Password", "SLUser", "SLPassword", "Value" } },
            { "tblRtrSettings", new List<string> { "HashPassword", "HashSalt", "PublicKey", "LastSetupToken" } },
            { "tblRtrSync", new List<string>() },
            { "tblSyncErrors", new List<string>() },
        };

        private readonly string _serverConnectionString;
        #endregion

        #region Constructor
        internal Database(string serverConnectionString)
        {
            this._serverConnectionString = serverConnectionString;
        }

        #endregion

        #region Public methods
        /// <summary>
        /// Sizes are allocation-unit page counts times 8 KB divided by 1024, giving megabytes. Rows
        /// are grouped per table and index type, so one table can appear more than once. The WHERE
        /// keeps index types up to 3, and maxRows 10 caps the fill on top of TOP 10.
        /// </summary>
        internal DataTable GetTop10Tables()
        {
            const string query =
                @"SELECT top 10 tn.Name as [Table]
	, MAX(p.rows) AS RowCounts
	, CAST(SUM(a.total_pages) * 8 / 1024.00 as varchar)+'MB' AS TotalMB
	, CAST(SUM(a.used_pages) * 8 / 1024.00 as varchar)+'MB' AS UsedMB
	, CAST((SUM(a.total_pages) - SUM(a.used_pages)) * 8 / 1024.00 as varchar)+'MB' AS UnusedMB
	, CASE WHEN i.type in (1,5) THEN 'Clustered index'
		WHEN i.type in (2,6) THEN 'Non-Clustered'
		WHEN i.type = 3 THEN 'XML'
		WHEN i.type = 4 THEN 'Spatial'
		WHEN i.type in (7,8) THEN 'HANSH'
		WHEN i.type = 9 THEN 'Spatial'
		ELSE 'Unknown' END AS type
FROM sys.tables t
INNER JOIN sys.indexes i ON t.OBJECT_ID = i.object_id --and type <= 3
INNER JOIN sys.partitions p ON i.object_id = p.OBJECT_ID AND i.index_id = p.index_id
INNER JOIN sys.allocation_units a ON p.partition_id = a.container_id
INNER JOIN sys.all_objects tn ON t.OBJECT_ID = tn.OBJECT_ID AND t.OBJECT_ID = tn.OBJECT_ID
WHERE i.type <= 3
group by tn.name, i.type
ORDER BY SUM(a.total_pages) DESC";

            return this.GetDatatable(query, 10);
        }

        /// <summary>
        /// Runs SELECT * on each configured table in dictionary order and removes a listed column
        /// only when it is present, so a missing column is ignored. A failing query on any table
        /// throws out of the whole method, and no partial dictionary is returned.
        /// </summary>
        internal Dictionary<string, DataTable> GetConfigInfo()
        {
            const string tableSql = "Select * from ";
            var results = new Dictionary<string, DataTable>();

            foreach (var table in this._tablesAndColumns)
            {
                var newDataTable = this.GetDatatable($"{tableSql}{table.Key}");
                var markForRemoval = table.Value;

                foreach (var columnToRemove in markForRemoval.Where(columnToRemove => newDataTable.Columns.Contains(columnToRemove)))
                {
                    newDataTable.Columns.Remove(columnToRemove);
                }

                results.Add(table.Key, newDataTable);
            }

            return results;
        }

        /// <summary>
        /// Returns the first row's Value as text, or null when no license setting row exists.
        /// </summary>
        internal string GetLicenseKey()
        {
            const string licenseQuery = "SELECT Value FROM tblConfiguration where Setting = 'license'";
            var dataTable = this.GetDatatable(licenseQuery);

            if (dataTable.Rows.Count <= 0)
            {
                return null;
            }

            return dataTable.Rows[0][0].ToString();
        }

        internal int GetLicensedAssets()
        {
            const string licenseQuery = "select COUNT(1) from tblAssets where Exclude = '0'";
            var dataTable = this.GetDatatable(licenseQuery);
            return dataTable.Rows.Count > 0 ? Utils.FixDbNull<int>(dataTable.Rows[0][0]) : -1;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// The adapter opens and closes the connection itself during Fill. With maxRows above zero,
        /// only the first maxRows records are loaded; zero or less loads all of them.
        /// </summary>
        private DataTable GetDatatable(string query, int maxRows = 0)
        {
            using (IDbConnection cnn = new SqlConnection(this._serverConnectionString))
            {
                using (var adapter = new SqlDataAdapter())
                {
                    var dt = new DataTable();

                    adapter.SelectCommand = new SqlCommand(query, (SqlConnection)cnn);

                    if (maxRows > 0)
                    {
                        adapter.Fill(0, maxRows, dt);
                    }
                    else
                    {
                        adapter.Fill(dt);
                    }

                    return dt;
                }
            }
        }
        #endregion
    }
}
