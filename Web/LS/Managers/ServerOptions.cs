using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using LS.Models;

namespace LS.Managers
{
    /// <summary>
    /// The scanning servers (tsysASServers) as the server options page shows them.
    /// </summary>
    public static class ManyServices
    {
        public static List<ScanServer> getServers()
        {
            return Read(string.Empty, null);
        }

        /// <summary>
        /// The server of that name; null when there is none.
        /// </summary>
        public static ScanServer getServer(string name)
        {
            return Read(" WHERE Servername = @server", name).FirstOrDefault();
        }

        private static List<ScanServer> Read(string where, string name)
        {
            return DB.ExecuteDataset("SELECT Servername, Fetcher, AutoUpdateType, EnableAssetRecognition, enableWarrantyScanning FROM tsysASServers" + where + " ORDER BY Servername", DB.NewDBParameter("@server", name)).AsEnumerable()
                .Select(row => new ScanServer
                {
                    ServerName = row.Field<string>("Servername"),
                    Fetcher = row.Field<string>("Fetcher") ?? string.Empty,
                    InstallCriticalUpdates = (row.Field<int?>("AutoUpdateType") ?? 0) != 0,
                    EnableAssetRecognition = row.Field<bool?>("EnableAssetRecognition"),
                    EnableWarrantyScanning = row.Field<bool?>("enableWarrantyScanning") ?? false,
                }).ToList();
        }
    }

    public static class AutoUpdateServices
    {
        /// <summary>
        /// The number of updates the server has recorded (tsysAutoUpdateHistory).
        /// </summary>
        public static long GetAutoUpdateHistoryCount(string server)
        {
            return Convert.ToInt64(DB.ExecuteScalar("SELECT COUNT(1) FROM tsysAutoUpdateHistory WHERE ScanServer = @server", DB.NewDBParameter("@server", server)));
        }
    }

    /// <summary>
    /// The check that the server options page's script puts beside a post: chkr is a random text,
    /// chksm the first ten digits of the decimal number its character codes spell, divided by 15,
    /// as the script's number prints (its decimal point dropped).
    /// </summary>
    public static class Checksum
    {
        public static bool isValid(string chksm, string chkr)
        {
            if (string.IsNullOrEmpty(chkr) || !double.TryParse(string.Concat(chkr.Select(c => (int)c)), NumberStyles.None, CultureInfo.InvariantCulture, out var number))
            {
                return false;
            }

            var text = (number / 15).ToString("R", CultureInfo.InvariantCulture).Replace("E", "e");
            var point = text.IndexOf('.');
            text = point < 0 ? text : text.Remove(point, 1);
            return chksm == text.Substring(0, Math.Min(10, text.Length));
        }
    }

    /// <summary>
    /// The scanning service's own settings per scanning server (listen port, threads), which the
    /// service reads from the database (tsysRemoteConfiguration: Servername, Setting, Value).
    /// </summary>
    public static class NT_ConfigurationManager
    {
        /// <summary>
        /// Stores the server's setting; an empty value stores the default.
        /// </summary>
        public static void SetConfigurationValue(string setting, string value, string server, string defaultValue)
        {
            value = string.IsNullOrWhiteSpace(value) ? defaultValue : value.Trim();
            if (DB.Execute("UPDATE tsysRemoteConfiguration SET Value = @value WHERE Servername = @server AND Setting = @setting", Parameters(setting, value, server)) == 0)
            {
                DB.Execute("INSERT INTO tsysRemoteConfiguration (Servername, Setting, Value) VALUES (@server, @setting, @value)", Parameters(setting, value, server));
            }
        }

        /// <summary>
        /// The server's setting, or the default when it has none.
        /// </summary>
        public static string GetConfigurationValue(string setting, string server, string defaultValue)
        {
            return DB.ExecuteScalar("SELECT Value FROM tsysRemoteConfiguration WHERE Servername = @server AND Setting = @setting", Parameters(setting, null, server)) as string ?? defaultValue;
        }

        private static SqlParameter[] Parameters(string setting, string value, string server)
        {
            return new[] { DB.NewDBParameter("@setting", setting), DB.NewDBParameter("@value", value), DB.NewDBParameter("@server", server) };
        }
    }

    /// <summary>
    /// Tells the scanning service that something changed: CAPTURECONFIGURATION moves the time of the
    /// service's remote configuration in tsysUpdate, so that it reads its settings anew.
    /// </summary>
    public class NT_ConfigurationIntervalManager
    {
        public void WriteInterval(string interval)
        {
            if (interval == ScanManager.eScanserverInterval.CAPTURECONFIGURATION.ToString() && DB.Execute("UPDATE tsysUpdate SET RemoteConfiguration = GETDATE()") == 0)
            {
                DB.Execute("INSERT INTO tsysUpdate (RemoteConfiguration) VALUES (GETDATE())");
            }
        }
    }

    public static class ScanManager
    {
        public enum eScanserverInterval
        {
            CAPTURECONFIGURATION,
        }
    }
}
