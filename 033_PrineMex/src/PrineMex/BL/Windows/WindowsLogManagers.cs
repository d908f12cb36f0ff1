using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Management;
using PrineMex.DL;
using PrineMex.Domain;
using PrineMex.Domain.HyperV;
using PrineMex.IBL;
using PrineMex.IBL.HyperV;
using PrineMex.IBL.WindowsCluster;
using PrineMex.Logging;
using PrineMex.Utilities.Credentials;
using PrineMex.Utilities.Strings;
using Ralvorix.EF.Toolkit;

namespace PrineMex.BL.HyperV
{
    /// <summary>
    /// The event log entries of Hyper-V hosts and cluster nodes (tblHyperVLog, tblWindowsClusterLog),
    /// read from the host's WMI, their texts stored once.
    /// </summary>
    internal static class WindowsLogs
    {
        /// <summary>
        /// Credentials are tried in order, and the first that connects and queries returns its
        /// result, even an empty one. A failure is logged and the next credential is tried. Null
        /// credentials, or all failing, give an empty list.
        /// </summary>
        public static List<T> Read<T>(string host, List<SystemCredential> credentials, string logFilter, DateTime since, Func<ManagementBaseObject, T> make)
        {
            foreach (var credential in credentials ?? new List<SystemCredential>())
            {
                try
                {
                    var scope = new ManagementScope($@"\\{host}\root\cimv2", new ConnectionOptions { Username = credential.Username, SecurePassword = credential.Password });
                    scope.Connect();
                    // `since` is converted to DMTF so WMI can compare it with TimeGenerated. The
                    // comparison is strict, so the entry at `since` (the last one stored) is not
                    // read again.
                    var query = $"SELECT * FROM Win32_NTLogEvent WHERE {logFilter} AND TimeGenerated > '{ManagementDateTimeConverter.ToDmtfDateTime(since)}'";
                    using var searcher = new ManagementObjectSearcher(scope, new ObjectQuery(query));
                    // ToList runs inside the try, so errors while enumerating results also fall
                    // through to the next credential.
                    return searcher.Get().Cast<ManagementBaseObject>().Select(make).ToList();
                }
                catch (Exception ex)
                {
                    Logger.LogSection(LogSection.HyperV, LogLevel.Debug, ex, "Event log of " + host + " as " + credential.Username);
                }
            }

            return new List<T>();
        }

        public static void Fill(NtlogEntry log, ManagementBaseObject e)
        {
            // Convert.ToInt32 turns a missing value into 0.
            log.EventCode = Convert.ToInt32(e["EventCode"]);
            log.EventType = Convert.ToInt32(e["EventType"]);
            log.SourceName = e["SourceName"]?.ToString();
            log.MessageContent = e["Message"]?.ToString();
            log.TimeGenerated = ManagementDateTimeConverter.ToDateTime(e["TimeGenerated"]?.ToString());
        }

        public static void Save(string table, string ownerColumn, int ownerId, DateTime scanDate, IEnumerable<NtlogEntry> logs, INtlogMessageManager messages, IDbContext context)
        {
            foreach (var log in logs)
            {
                // A message already set on the entry is reused. Otherwise the text is looked up,
                // or created once, in tblNtlogMessage.
                var message = log.NtlogMessage ?? messages.GetOrCreateNtLogMessage(log.MessageContent);
                // The same statement serves both log tables; only the table and owner column
                // differ.
                Sql.Run(context.Connection, $"INSERT INTO {table} ({ownerColumn}, EventMessageId, HyperVGuestId, EventCode, EventType, SourceName, TimeGenerated, ScanDate) " +
                                            "VALUES (@o, @m, @g, @c, @t, @s, @time, @scan)", "@o", ownerId, "@m", message.Id, "@g", log.HyperVGuestId,
                    "@c", log.EventCode, "@t", log.EventType, "@s", log.SourceName, "@time", log.TimeGenerated, "@scan", scanDate);
            }
        }

        /// <summary>
        /// The cutoff is counted back from now. With days = 30, entries generated more than 30 days
        /// ago are removed.
        /// </summary>
        public static void RemoveOlderThan(string table, int days, IDbContext context) =>
            Sql.Run(context.Connection, $"DELETE FROM {table} WHERE TimeGenerated < @d", "@d", DateTime.Now.AddDays(-days));

        /// <summary>
        /// The message texts that no event log entry refers to any more.
        /// </summary>
        public static void RemoveUnusedMessages(IDbContext context) =>
            Sql.Run(context.Connection, "DELETE FROM tblNtlogMessage WHERE MessageID NOT IN (SELECT MessageID FROM tblNtlog WHERE MessageID IS NOT NULL) " +
                                        "AND MessageID NOT IN (SELECT EventMessageId FROM tblHyperVLog WHERE EventMessageId IS NOT NULL) " +
                                        "AND MessageID NOT IN (SELECT EventMessageId FROM tblWindowsClusterLog WHERE EventMessageId IS NOT NULL)");

        /// <summary>
        /// Builds an SQL IN list: [3, 7] gives "(3, 7)". An empty list gives "(NULL)", which
        /// matches no row instead of producing "()", which is invalid.
        /// </summary>
        public static string In(IEnumerable<int> ids) => "(" + string.Join(", ", ids.Select(i => i.ToString()).DefaultIfEmpty("NULL")) + ")";
    }

    public class HyperVLogManager : IHyperVLogManager
    {
        private readonly INtlogMessageManager messages;

        public HyperVLogManager(INtlogMessageManager messages) => this.messages = messages;

        /// <summary>
        /// A host is scannable only if it has at least one row in tblHyperVGuest.
        /// </summary>
        public bool AssetIsHyperVLogScannable(Asset asset, IDbContext context) =>
            Convert.ToInt32(Sql.Value(context.Connection, "SELECT COUNT(*) FROM tblHyperVGuest WHERE AssetID = @a", "@a", asset.Id)) > 0;

        /// <summary>
        /// The host's Hyper-V logs since its last stored entry (or the last day).
        /// </summary>
        public void ScanHyperVLogs(List<SystemCredential> credentials, Asset asset, DateTime recordTime, IDbContext context)
        {
            // MAX gives NULL for a host with no entries, and both null and DBNull fail the
            // DateTime? cast. The start then falls back to one day before recordTime.
            var since = Sql.Value(context.Connection, "SELECT MAX(TimeGenerated) FROM tblHyperVLog WHERE HyperVHostScannedId = @a", "@a", asset.Id) as DateTime? ?? recordTime.AddDays(-1);
            // The FQDN is preferred, with the IP address used when the FQDN is empty.
            var logs = WindowsLogs.Read(string.IsNullOrEmpty(asset.FQDN) ? asset.IPAddress : asset.FQDN, credentials, "Logfile LIKE 'Microsoft-Windows-Hyper-V%'", since,
                e => { var log = new HyperVLog(); WindowsLogs.Fill(log, e); return log; });
            SaveHyperVLogsOfAsset(new HyperVLogScanResult { Logs = logs }, asset.Id, recordTime, context);
        }

        public void SaveHyperVLogsOfAsset(HyperVLogScanResult result, int assetId, DateTime scanDate, IDbContext context) =>
            WindowsLogs.Save("tblHyperVLog", "HyperVHostScannedId", assetId, scanDate, result.Logs, messages, context);

        public void RemoveOlderThanAndSave(int days, IDbContext context) => WindowsLogs.RemoveOlderThan("tblHyperVLog", days, context);

        public void RemoveAllAndSave(IDbContext context) => Sql.Run(context.Connection, "DELETE FROM tblHyperVLog");

        public void RemoveAndCleanupHyperVLogForAssetIds(List<int> assetIds, IDbContext context)
        {
            // The logs go first, so their messages are no longer referenced when unused messages
            // are removed.
            Sql.Run(context.Connection, "DELETE FROM tblHyperVLog WHERE HyperVHostScannedId IN " + WindowsLogs.In(assetIds));
            WindowsLogs.RemoveUnusedMessages(context);
        }

        /// <summary>
        /// The entries are kept; only their guest link is cleared.
        /// </summary>
        public void CleanupHyperVLogForHyperVGuestId(int hyperVGuestId, IDbContext context) =>
            Sql.Run(context.Connection, "UPDATE tblHyperVLog SET HyperVGuestId = NULL WHERE HyperVGuestId = @g", "@g", hyperVGuestId);
    }

    public class HyperVGuestManager : IHyperVGuestManager
    {
        /// <summary>
        /// Returns the guest id and host asset id for every guest row whose guest asset is one of
        /// the given assets. An empty list matches nothing.
        /// </summary>
        public List<HyperVGuest> GetHyperVGuestByGuestAssetId(IEnumerable<int> guestAssetIds, IDbContext context) =>
            Sql.Rows(context.Connection, "SELECT HyperVGuestID, AssetID FROM tblHyperVGuest WHERE GuestAssetId IN " + WindowsLogs.In(guestAssetIds)).Rows.Cast<DataRow>()
                .Select(r => new HyperVGuest { Id = Convert.ToInt32(r[0]), AssetId = Convert.ToInt32(r[1]) }).ToList();

        public void RemoveByHyperVGuestId(int hyperVGuestId, IDbContext context)
        {
            // The guest's network rows are deleted before the guest row they belong to.
            Sql.Run(context.Connection, "DELETE FROM tblHyperVGuestNetwork WHERE HyperVGuestID = @g", "@g", hyperVGuestId);
            Sql.Run(context.Connection, "DELETE FROM tblHyperVGuest WHERE HyperVGuestID = @g", "@g", hyperVGuestId);
        }

        /// <summary>
        /// Rows whose guest asset is assetId are repointed to guestAssetId.
        /// </summary>
        public void UpdateGuestAssetId(int assetId, int guestAssetId, IDbContext context) =>
            Sql.Run(context.Connection, "UPDATE tblHyperVGuest SET GuestAssetId = @g WHERE GuestAssetId = @a", "@g", guestAssetId, "@a", assetId);
    }
}

namespace PrineMex.BL.WindowsCluster
{
    using Cluster = PrineMex.Domain.WindowsCluster.WindowsCluster;
    using WindowsLogs = PrineMex.BL.HyperV.WindowsLogs;
    using WindowsClusterNode = PrineMex.Domain.WindowsCluster.WindowsClusterNode;
    using WindowsClusterLog = PrineMex.Domain.WindowsCluster.WindowsClusterLog;
    using WindowsClusterLogScanResult = PrineMex.Domain.WindowsCluster.WindowsClusterLogScanResult;

    public class WindowsClusterManager : IWindowsClusterManager
    {
        public List<Cluster> GetAll(IDbContext context) =>
            Sql.Rows(context.Connection, "SELECT WindowsClusterId, Name FROM tblWindowsCluster").Rows.Cast<DataRow>()
                .Select(r => new Cluster { Id = Convert.ToInt32(r[0]), Name = r[1] as string }).ToList();

        public void RemoveAndSave(Cluster cluster, IDbContext context) =>
            Sql.Run(context.Connection, "DELETE FROM tblWindowsCluster WHERE WindowsClusterId = @c", "@c", cluster.Id);
    }

    public class WindowsClusterNodeManager : IWindowsClusterNodeManager
    {
        private const string Select = "SELECT WindowsClusterNodeId, AssetID, WindowsClusterId, Name FROM tblWindowsClusterNode";

        public List<WindowsClusterNode> GetAll(IDbContext context) => Nodes(context, Select);

        /// <summary>
        /// Returns all nodes of every cluster the asset is a node of, including the asset's own
        /// node.
        /// </summary>
        public List<WindowsClusterNode> GetWindowsClusterNodeByAssetId(int assetId, IDbContext context) =>
            Nodes(context, Select + " WHERE WindowsClusterId IN (SELECT WindowsClusterId FROM tblWindowsClusterNode WHERE AssetID = @a)", "@a", assetId);

        public List<int> GetWindowsClusterNodeIdsByAssetIds(List<int> assetIds) =>
            Sql.Rows(null, "SELECT WindowsClusterNodeId FROM tblWindowsClusterNode WHERE AssetID IN " + WindowsLogs.In(assetIds)).Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r[0])).ToList();

        /// <summary>
        /// The cluster the asset's WMI (root\MSCluster) names, with its nodes; null without one.
        /// </summary>
        public Cluster ScanWindowsCluster(ManagementScope scope, ConnectionOptions options)
        {
            try
            {
                // Expects a scope on root\cimv2: \\host\root\cimv2 becomes \\host\root\MSCluster.
                var clusterScope = new ManagementScope(scope.Path.Path.Replace("cimv2", "MSCluster"), options);
                using var clusters = new ManagementObjectSearcher(clusterScope, new ObjectQuery("SELECT Name FROM MSCluster_Cluster"));
                // Only the first cluster found is used.
                var cluster = clusters.Get().Cast<ManagementBaseObject>().Select(c => new Cluster { Name = c["Name"]?.ToString() }).FirstOrDefault();
                if (cluster == null) return null;
                using var nodes = new ManagementObjectSearcher(clusterScope, new ObjectQuery("SELECT Name FROM MSCluster_Node"));
                cluster.NodeNames = nodes.Get().Cast<ManagementBaseObject>().Select(n => n["Name"]?.ToString()).ToList();
                return cluster;
            }
            catch (Exception ex)
            {
                // Any failure is logged and treated as "no cluster".
                Logger.LogSection(LogSection.Critical, LogLevel.Debug, ex, "Windows cluster scan");
                return null;
            }
        }

        /// <summary>
        /// Stores the cluster (by name) and the asset as its node; the other nodes by name, linked to
        /// the assets of that name in the asset's domain.
        /// </summary>
        public void ScanAndSaveWindowsClusterNodeOfAsset(int assetId, bool isScanningAllowed, string domain, ManagementScope scope, ConnectionOptions options,
            Cluster cluster = null, IDbContext context = null)
        {
            if (!isScanningAllowed) return;
            // A cluster passed in is used as is. Otherwise it is scanned, but only when there is a
            // scope.
            cluster ??= scope == null ? null : ScanWindowsCluster(scope, options);
            var conn = context?.Connection;
            // Without a cluster, the asset is unlinked from its node rows and the rows stay.
            if (cluster == null || string.IsNullOrEmpty(cluster.Name))
            {
                Sql.Run(conn, "UPDATE tblWindowsClusterNode SET AssetID = NULL WHERE AssetID = @a", "@a", assetId);
                return;
            }

            // The cluster row is found by name, or created.
            var clusterId = DL.Infrastructure.DB.Instance.GetUniqueKey(conn, "SELECT WindowsClusterId FROM tblWindowsCluster WHERE Name = @n",
                "INSERT INTO tblWindowsCluster (Name) VALUES (@n)", DL.Infrastructure.DB.Instance.NewDBParameter("@n", cluster.Name));
            var assetName = Sql.Value(conn, "SELECT AssetName FROM tblAssets WHERE AssetID = @a", "@a", assetId) as string;
            // The asset's own name is added so it is always a node. The case-insensitive union
            // keeps each name once, and null or empty names (such as a missing AssetName) are
            // dropped.
            foreach (var name in cluster.NodeNames.Union(new[] { assetName }, StringComparer.OrdinalIgnoreCase).Where(n => !string.IsNullOrEmpty(n)))
            {
                // Other names resolve to the lowest AssetID with that name in the domain, or null
                // when there is none.
                var nodeAsset = name.CaseInsensitiveEquals(assetName) ? assetId
                    : Sql.Value(conn, "SELECT MIN(AssetID) FROM tblAssets WHERE AssetName = @n AND Domain = @d", "@n", name, "@d", domain);
                // The update comes first, and COALESCE keeps an existing link when the name
                // resolves to no asset. Zero rows affected means the node is new.
                if (Sql.Run(conn, "UPDATE tblWindowsClusterNode SET AssetID = COALESCE(@a, AssetID) WHERE WindowsClusterId = @c AND Name = @n", "@a", nodeAsset, "@c", clusterId, "@n", name) == 0)
                {
                    Sql.Run(conn, "INSERT INTO tblWindowsClusterNode (WindowsClusterId, Name, AssetID) VALUES (@c, @n, @a)", "@c", clusterId, "@n", name, "@a", nodeAsset);
                }
            }
        }

        public void UnlinkWindowsClusterNodesByAssetIds(List<int> assetIds, IDbContext context) =>
            Sql.Run(context.Connection, "UPDATE tblWindowsClusterNode SET AssetID = NULL WHERE AssetID IN " + WindowsLogs.In(assetIds));

        public void RemoveByWindowsClusterIdAndSave(int windowsClusterId, IDbContext context) =>
            Sql.Run(context.Connection, "DELETE FROM tblWindowsClusterNode WHERE WindowsClusterId = @c", "@c", windowsClusterId);

        public void UpdateAssetId(int oldAssetId, int newAssetId, IDbContext context) =>
            Sql.Run(context.Connection, "UPDATE tblWindowsClusterNode SET AssetID = @n WHERE AssetID = @o", "@n", newAssetId, "@o", oldAssetId);

        private static List<WindowsClusterNode> Nodes(IDbContext context, string sql, params object[] pairs) =>
            Sql.Rows(context.Connection, sql, pairs).Rows.Cast<DataRow>().Select(r => new WindowsClusterNode
            {
                Id = Convert.ToInt32(r[0]), AssetId = r[1] is DBNull ? null : Convert.ToInt32(r[1]), WindowsClusterId = Convert.ToInt32(r[2]), Name = r[3] as string
            }).ToList();
    }

    public class WindowsClusterLogManager : IWindowsClusterLogManager
    {
        private readonly INtlogMessageManager messages;

        public WindowsClusterLogManager(INtlogMessageManager messages) => this.messages = messages;

        /// <summary>
        /// Each node's failover-clustering logs since its last stored entry (or the last day).
        /// </summary>
        public void ScanWindowsClusterLogs(List<SystemCredential> credentials, List<WindowsClusterNode> nodes, DateTime recordTime, IDbContext context)
        {
            foreach (var node in nodes ?? new List<WindowsClusterNode>())
            {
                // Each node gets its own start time: its last stored entry, or one day before
                // recordTime.
                var since = Sql.Value(context.Connection, "SELECT MAX(TimeGenerated) FROM tblWindowsClusterLog WHERE WindowsClusterNodeScannedId = @n", "@n", node.Id) as DateTime? ?? recordTime.AddDays(-1);
                // The node name is used as the WMI host.
                var logs = WindowsLogs.Read(node.Name, credentials, "Logfile LIKE 'Microsoft-Windows-FailoverClustering%'", since,
                    e => { var log = new WindowsClusterLog(); WindowsLogs.Fill(log, e); return log; });
                WindowsLogs.Save("tblWindowsClusterLog", "WindowsClusterNodeScannedId", node.Id, recordTime, logs, messages, context);
            }
        }

        /// <summary>
        /// An agent's logs, stored for the asset's node.
        /// </summary>
        public void SaveWindowsClusterLogsOfAsset(WindowsClusterLogScanResult result, int assetId, IDbContext context, DateTime scanDate)
        {
            // If the asset has several node rows, the one with the lowest id gets the logs. With
            // none, nothing is stored.
            var node = Sql.Value(context.Connection, "SELECT MIN(WindowsClusterNodeId) FROM tblWindowsClusterNode WHERE AssetID = @a", "@a", assetId);
            if (node != null) WindowsLogs.Save("tblWindowsClusterLog", "WindowsClusterNodeScannedId", Convert.ToInt32(node), scanDate, result.Logs, messages, context);
        }

        public void RemoveOlderThanAndSave(int days, IDbContext context) => WindowsLogs.RemoveOlderThan("tblWindowsClusterLog", days, context);

        public void RemoveAllAndSave(IDbContext context) => Sql.Run(context.Connection, "DELETE FROM tblWindowsClusterLog");

        public void RemoveAndCleanupWindowsClusterLogsForWindowsClusterNodeIds(List<int> nodeIds, IDbContext context)
        {
            // The logs go first, so their messages become unreferenced and can be removed.
            Sql.Run(context.Connection, "DELETE FROM tblWindowsClusterLog WHERE WindowsClusterNodeScannedId IN " + WindowsLogs.In(nodeIds));
            WindowsLogs.RemoveUnusedMessages(context);
        }

        public void CleanupWindowsClusterLogForHyperVGuestId(int hyperVGuestId, IDbContext context) =>
            Sql.Run(context.Connection, "UPDATE tblWindowsClusterLog SET HyperVGuestId = NULL WHERE HyperVGuestId = @g", "@g", hyperVGuestId);

        public void RemoveByWindowsClusterId(int windowsClusterId, IDbContext context) =>
            Sql.Run(context.Connection, "DELETE FROM tblWindowsClusterLog WHERE WindowsClusterNodeScannedId IN (SELECT WindowsClusterNodeId FROM tblWindowsClusterNode WHERE WindowsClusterId = @c)",
                "@c", windowsClusterId);
    }
}
