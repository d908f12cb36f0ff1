using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using PrineMex.BL.AutoUpdater;
using PrineMex.BL.Helper;
using PrineMex.BL.ResourceApi;
using PrineMex.DL.Infrastructure;
using PrineMex.Domain.AutoUpdater;
using PrineMex.Domain.Enums;
using PrineMex.Domain.ResourceApi;
using PrineMex.IBL;
using PrineMex.IBL.AutoUpdater;
using PrineMex.IBL.Privacy;
using PrineMex.IBL.ResourceApi;
using PrineMex.Utilities;

namespace PrineMex.IBL.Privacy
{
    /// <summary>
    /// What the installation's users allowed the product to do beyond scanning (tblConfiguration).
    /// </summary>
    public interface IPrivacyManager
    {
        bool AllowsMetrics(IDbConnection connection);

        void FixWebServerTypeForSmartInstall(bool isNewInstall, IDbConnection connection);
    }
}

namespace PrineMex.IBL.AutoUpdater
{
    /// <summary>
    /// The service versions that scanning servers were linked to for their update (tsysAsServerAutoUpdate).
    /// </summary>
    public interface IAsServerAutoUpdateManager
    {
        void RemoveAllAutoUpdateLinksForServersByStatus(AutoUpdateStatus status);
    }

    /// <summary>
    /// The record of the updates of the scanning servers (tsysAutoUpdateHistory).
    /// </summary>
    public interface IAutoUpdateHistoryManager
    {
        AutoUpdateHistory CreateAndSaveAutoUpdateHistoryEntry(AutoUpdateResult result, string serverName, string osVersion);
    }

    public interface IAutoUpdateDownloadManager
    {
        void CreateAndSaveAutoUpdateErrorEntry(AutoUpdate autoUpdate, string previousVersion, string message);
    }
}

namespace PrineMex.IBL.ResourceApi
{
    /// <summary>
    /// The data files that replace ones built into the service, as stored once fetched (tblExternalResource).
    /// </summary>
    public interface IResourceApiManager
    {
        int? GetIdByResourceTypeIfResourceFileExist(ResourceType type);

        ExternalResource GetResourceFileByResourceType(ResourceType type);
    }
}

namespace PrineMex.BL
{
    public class PrivacyManager : IPrivacyManager
    {
        /// <summary>
        /// Metrics are allowed unless the setting AllowMetrics is 0.
        /// </summary>
        public bool AllowsMetrics(IDbConnection connection) => Setting(connection, "AllowMetrics") != "0";

        /// <summary>
        /// A new installation made by the installer's smart install serves the web console from the
        /// web server installed with it: the setting WebServerType records that when nothing was chosen.
        /// </summary>
        public void FixWebServerTypeForSmartInstall(bool isNewInstall, IDbConnection connection)
        {
            if (isNewInstall && string.IsNullOrEmpty(Setting(connection, "WebServerType")))
            {
                DB.Instance.ExecuteNonQuery(connection, "INSERT INTO tblConfiguration (Setting, Value) VALUES ('WebServerType', 'BuiltIn')");
            }
        }

        private static string Setting(IDbConnection connection, string name) =>
            DB.Instance.ExecuteScalar(connection, "SELECT Value FROM tblConfiguration WHERE Setting = @s", DB.Instance.NewDBParameter("@s", name)) as string;
    }
}

namespace PrineMex.BL.Helper
{
    public class LsFallBackListManager : ILsFallBackListManager
    {
        public object LockLsFallBackList { get; } = new object();

        public Dictionary<string, FallBackClass> LsFallBackProcessList { get; } = new Dictionary<string, FallBackClass>();
    }

    /// <summary>
    /// A new installation's first run: it scans the IP ranges of this server's network interfaces
    /// (those the web console's first run left enabled), then the first run is done.
    /// </summary>
    public class FirstRunManager : IFirstRunManager
    {
        private readonly BL.IScanConfig config;

        public FirstRunManager(BL.IScanConfig config)
        {
            this.config = config;
        }

        public List<Tuple<string, Exception>> Run()
        {
            var failed = new List<Tuple<string, Exception>>();
            var ranges = DB.Instance.ExecuteDataset("SELECT IpStart, IpEnd FROM tsysInitialNetworkInterfaces WHERE Servername = @s AND Enabled = 1 AND IpStart IS NOT NULL",
                DB.Instance.NewDBParameter("@s", config.ThisServer)).Rows.Cast<DataRow>().ToList();
            foreach (var range in ranges)
            {
                try
                {
                    DB.Instance.ExecuteNonQuery("INSERT INTO tsysIPScanRanges (Servername, StartIP, EndIP) VALUES (@s, @a, @e)", DB.Instance.NewDBParameter("@s", config.ThisServer),
                        DB.Instance.NewDBParameter("@a", Utilities.IpAddresses.IpTools.IPtoIPnumeric(range["IpStart"] as string)), DB.Instance.NewDBParameter("@e", Utilities.IpAddresses.IpTools.IPtoIPnumeric(range["IpEnd"] as string)));
                }
                catch (Exception ex)
                {
                    failed.Add(Tuple.Create($"Cannot add the IP range {range["IpStart"]}-{range["IpEnd"]}", ex));
                }
            }

            DB.Instance.ExecuteNonQuery("UPDATE tsysConfig SET FirstRun = 0; UPDATE tsysUpdate SET IPScanRanges = GETDATE()");
            return failed;
        }
    }
}

namespace PrineMex.BL.AutoUpdater
{
    public class AsServerAutoUpdateManager : IAsServerAutoUpdateManager
    {
        public void RemoveAllAutoUpdateLinksForServersByStatus(AutoUpdateStatus status) =>
            DB.Instance.ExecuteNonQuery("DELETE FROM tsysAsServerAutoUpdate WHERE Status = @s", DB.Instance.NewDBParameter("@s", status));
    }

    public class AutoUpdateHistoryManager : IAutoUpdateHistoryManager
    {
        private readonly IDateTimeService dateTimeService;

        public AutoUpdateHistoryManager(IDateTimeService dateTimeService)
        {
            this.dateTimeService = dateTimeService;
        }

        /// <summary>
        /// Records an update the updater reported; none without the version it updated to.
        /// </summary>
        public AutoUpdateHistory CreateAndSaveAutoUpdateHistoryEntry(AutoUpdateResult result, string serverName, string osVersion)
        {
            if (string.IsNullOrWhiteSpace(result?.Version))
            {
                return null;
            }

            var entry = new AutoUpdateHistory
            {
                ScanServer = serverName, Version = result.Version, VersionInternal = result.Version, PreviousVersionInternal = result.PreviousVersion, Status = result.Status,
                InstallationFeedbackMessage = result.InstallationFeedbackMessage, OsVersion = osVersion, Date = dateTimeService.GetDatabaseDateTime()
            };
            Save(entry);
            return entry;
        }

        internal static void Save(AutoUpdateHistory entry) =>
            DB.Instance.ExecuteNonQuery("INSERT INTO tsysAutoUpdateHistory (ScanServer, Version, PreviousVersion, Status, Message, OsVersion, Date) VALUES (@s, @v, @p, @t, @m, @o, @d)",
                DB.Instance.NewDBParameter("@s", entry.ScanServer), DB.Instance.NewDBParameter("@v", entry.Version), DB.Instance.NewDBParameter("@p", entry.PreviousVersionInternal),
                DB.Instance.NewDBParameter("@t", entry.Status), DB.Instance.NewDBParameter("@m", entry.InstallationFeedbackMessage), DB.Instance.NewDBParameter("@o", entry.OsVersion),
                DB.Instance.NewDBParameter("@d", entry.Date));
    }

    public class AutoUpdateDownloadManager : IAutoUpdateDownloadManager
    {
        private readonly IDateTimeService dateTimeService;
        private readonly BL.IScanConfig config;

        public AutoUpdateDownloadManager(IDateTimeService dateTimeService, BL.IScanConfig config)
        {
            this.dateTimeService = dateTimeService;
            this.config = config;
        }

        /// <summary>
        /// Records that the update to the version failed and the server went back to the previous one.
        /// </summary>
        public void CreateAndSaveAutoUpdateErrorEntry(AutoUpdate autoUpdate, string previousVersion, string message) =>
            AutoUpdateHistoryManager.Save(new AutoUpdateHistory
            {
                ScanServer = config.ThisServer, Version = autoUpdate.Version, PreviousVersionInternal = previousVersion, Status = AutoUpdateStatus.RevertedVersion,
                InstallationFeedbackMessage = message, Date = dateTimeService.GetDatabaseDateTime()
            });
    }
}

namespace PrineMex.BL.ResourceApi
{
    public class ResourceApiManager : IResourceApiManager
    {
        public int? GetIdByResourceTypeIfResourceFileExist(ResourceType type) => GetResourceFileByResourceType(type)?.Id;

        public ExternalResource GetResourceFileByResourceType(ResourceType type) =>
            DB.Instance.ExecuteDataset("SELECT TOP 1 ID, Type, ResourceFile, ResourceFileHash FROM tblExternalResource WHERE Type = @t AND ResourceFile IS NOT NULL ORDER BY ID DESC",
                DB.Instance.NewDBParameter("@t", type)).Rows.Cast<DataRow>()
                .Select(r => new ExternalResource { Id = r["ID"].FixDbNullInt(), Type = type, ResourceFile = r["ResourceFile"] as string, ResourceFileHash = r["ResourceFileHash"] as string })
                .FirstOrDefault();
    }
}
