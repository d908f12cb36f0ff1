using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Management;
using Microsoft.Win32;
using PrineMex.DL;
using PrineMex.Domain;
using PrineMex.Domain.Scanning;
using PrineMex.Domain.SQL_Server;
using PrineMex.IBL;
using PrineMex.Logging;
using PrineMex.Utilities.Data;
using PrineMex.Utilities.Hashing;
using Ralvorix.EF.Toolkit;

namespace PrineMex.BL
{
    public class LogonManager : ILogonManager
    {
        public void GetLastlogon(IScanningAsset asset, IDbConnection conn, IDB db)
        {
            // Only the most recent logon is read. With none, the asset's user fields are left
            // unchanged.
            var last = Sql.Rows(conn, "SELECT TOP 1 Domain, Username, logontime FROM tblCPlogoninfo WHERE AssetID = @a ORDER BY logontime DESC", "@a", asset.AssetIdNumeric);
            if (last.Rows.Count == 0) return;
            // Null domain or username becomes "".
            asset.UserDomain = last.Rows[0]["Domain"] as string ?? "";
            asset.UserName = last.Rows[0]["Username"] as string ?? "";
        }

        /// <summary>
        /// A user without a name is not stored; the same user at the same time is stored once.
        /// </summary>
        public void Insertlogonuser(int assetId, string ipAddress, string userDomain, string userName, DateTime loggedOn, IDbConnection conn, IDB db)
        {
            // An assetId of zero or less means the asset is not stored yet.
            if (assetId <= 0 || string.IsNullOrWhiteSpace(userName)) return;
            object[] values = { "@a", assetId, "@d", userDomain ?? "", "@u", userName, "@ip", ipAddress, "@t", loggedOn };
            // A duplicate is the same asset, domain, user and time; the IP address is not
            // compared.
            if (Sql.Value(conn, "SELECT COUNT(*) FROM tblCPlogoninfo WHERE AssetID = @a AND Domain = @d AND Username = @u AND logontime = @t", values) is int n && n > 0) return;
            Sql.Run(conn, "INSERT INTO tblCPlogoninfo (AssetID, Domain, Username, IPAddress, logontime) VALUES (@a, @d, @u, @ip, @t)", values);
        }
    }

    public class ProcessTableManager : IProcessTableManager
    {
        /// <summary>
        /// Guard access with LockProcessTable.
        /// </summary>
        public Dictionary<string, string> ProcessTable { get; } = new Dictionary<string, string>();

        public object LockProcessTable { get; } = new object();
    }

    public class NtlogMessageManager : INtlogMessageManager
    {
        public NtlogMessage GetOrCreateNtLogMessage(string message)
        {
            // The hash is taken of the lower-cased text, so messages differing only in case share
            // one row. A null message hashes and stores as "".
            var hash = new Sha1Hasher().GetSHA1((message ?? "").ToLower());
            var id = DL.Infrastructure.DB.Instance.GetUniqueKey(null, "SELECT MessageID FROM tblNtlogMessage WHERE hash = @hash",
                "INSERT INTO tblNtlogMessage (hash, Message) VALUES (@hash, @message)", DL.Infrastructure.DB.Instance.NewDBParameter("@hash", hash),
                DL.Infrastructure.DB.Instance.NewDBParameter("@message", message ?? ""));
            return new NtlogMessage { Id = id, Message = message };
        }
    }

    public class SqlServerManager : ISqlServerManager
    {
        /// <summary>
        /// The instances that the asset's WMI lists (SQL Server's own WMI namespaces); a scan not
        /// allowed by the licence, or that reaches no WMI, stores nothing.
        /// </summary>
        public void ScanSqlServersOfAsset(int assetId, bool isScanningAllowed, ManagementScope scope, ConnectionOptions options, IDbContext context)
        {
            if (!isScanningAllowed || scope == null) return;
            var servers = new List<SqlServer>();
            try
            {
                // Namespaces are tried newest first, and the loop stops at the first one that
                // lists any instance, so an instance is not counted again under an older
                // namespace.
                foreach (var ns in new[] { "ComputerManagement16", "ComputerManagement15", "ComputerManagement14", "ComputerManagement13", "ComputerManagement12", "ComputerManagement11", "ComputerManagement10" })
                {
                    // The scope is expected on root\cimv2, which is replaced by the SQL Server
                    // namespace.
                    var sqlScope = new ManagementScope(scope.Path.Path.Replace("cimv2", @"Microsoft\SqlServer\" + ns), options);
                    using var searcher = new ManagementObjectSearcher(sqlScope, new ObjectQuery("SELECT ServiceName, PropertyName, PropertyStrValue, PropertyNumValue FROM SqlServiceAdvancedProperty WHERE SqlServiceType = 1"));
                    foreach (var instance in searcher.Get().Cast<ManagementObject>().GroupBy(o => o["ServiceName"]?.ToString()))
                    {
                        // The string value is preferred, falling back to the numeric one.
                        var properties = instance.ToDictionary(o => o["PropertyName"]?.ToString() ?? "", o => o["PropertyStrValue"] ?? o["PropertyNumValue"], StringComparer.OrdinalIgnoreCase);
                        servers.Add(new SqlServer
                        {
                            Version = properties.TryGetValue("VERSION", out var v) ? v?.ToString() : null,
                            SpLevel = properties.TryGetValue("SPLEVEL", out var sp) && int.TryParse(sp?.ToString(), out var level) ? level : null
                        });
                    }

                    if (servers.Count > 0) break;
                }
            }
            catch (Exception ex)
            {
                // Returning before the save leaves the asset's stored rows as they were.
                Logger.LogSection(LogSection.Critical, LogLevel.Debug, ex, "SQL Server scan of asset " + assetId);
                return;
            }

            SaveSqlServers(servers, assetId, true, context);
        }

        public void SaveSqlServers(List<SqlServer> sqlServers, int assetId, bool replace, IDbContext context)
        {
            // With replace false, the servers are appended to the existing rows.
            if (replace) Sql.Run(context.Connection, "DELETE FROM tblSqlServers WHERE AssetID = @a", "@a", assetId);
            foreach (var server in sqlServers ?? new List<SqlServer>())
            {
                Sql.Run(context.Connection, "INSERT INTO tblSqlServers (AssetID, version, spLevel, lastchanged) VALUES (@a, @v, @sp, @now)",
                    "@a", assetId, "@v", server.Version, "@sp", server.SpLevel?.ToString(), "@now", DateTime.Now);
            }
        }
    }
}

namespace PrineMex.BL.Registry
{
    public class RegistryManager : IRegistryManager
    {
        private const string Key = @"SOFTWARE\Ralvorix";

        /// <summary>
        /// Null when the key or value is missing, or when the value is not a string.
        /// </summary>
        public string GetAssetStateFromRegistry() => Microsoft.Win32.Registry.LocalMachine.OpenSubKey(Key)?.GetValue("AssetState") as string;

        public void WriteAssetStateToRegistry(string assetState)
        {
            using var key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(Key);
            key.SetValue("AssetState", assetState);
        }

        /// <summary>
        /// The installer's "smart install" (a value SmartInstall of 1, or "true").
        /// </summary>
        public bool IsSmartInstall() => Microsoft.Win32.Registry.LocalMachine.OpenSubKey(Key)?.GetValue("SmartInstall")?.ToString() is string v && (v == "1" || v.Equals("true", StringComparison.OrdinalIgnoreCase));
    }
}
