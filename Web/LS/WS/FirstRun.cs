using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Web;
using System.Web.Script.Serialization;
using LS.Controllers;
using LS.Enums;
using LS.Models;
using LS.Models.FirstRunPages;
using LS.Models.ViewModels;

namespace LS.WS
{
    /// <summary>
    /// The first-run wizard (Firstrun/Default.aspx): its steps, and the save of what it asked.
    /// </summary>
    public static class FirstRun
    {
        /// <summary>
        /// The steps in their order. The classic wizard: Welcome, Unlock while the licence is not
        /// verified, ConfigureLogin while the console has no login of its own to set up, the IP ranges
        /// and the scan. The cloud-first one (cloudfirst=1): the IP ranges when advancedscanning=1, then
        /// the scan before going to the cloud.
        /// </summary>
        public static FirstRunViewModel Load(HttpRequest request)
        {
            var model = new FirstRunViewModel
            {
                Classic = request["cloudfirst"] != "1",
                AdvancedScanningConfig = request["advancedscanning"] == "1",
                IsCloudTokenFileFound = request["cloudtokenfilefound"] == "1",
                AreAdminCredentialsFilledIn = !User.Current().CustomAuth,
                ServerName = GetServerName(),
            };
            var steps = new List<FirstRunPage>();
            Action<int, string> add = (number, page) => steps.Add(new FirstRunPage { ItemNumber = number, Page = "Firstrun/" + page });
            if (model.Classic)
            {
                add(Welcome.ItemNumber, "Welcome.aspx");
                if (((License)CacheController.GetFromCache(CacheItem.License)).Status != LicenseStatus.ValidKey)
                {
                    add(Unlock.ItemNumber, "LicenseKey.aspx");
                }

                if (!model.AreAdminCredentialsFilledIn)
                {
                    add(ConfigureLogin.ItemNumber, "AdminCredentials.aspx");
                }
            }

            if (model.Classic || model.AdvancedScanningConfig)
            {
                add(ConfigureScanning.ItemNumber, "IpRanges.aspx");
            }

            add(model.Classic ? Scan.ItemNumber : GoToCloud.ItemNumber, model.Classic ? "firstrunscan.aspx" : "firstrunscan.aspx?cloudfirst=1");
            model.MenuItems = steps;
            return model;
        }

        /// <summary>
        /// The network interfaces of the scanning server (tsysInitialNetworkInterfaces), each with the
        /// IP range the first run scans on it.
        /// </summary>
        public static List<InitialNetworkInterface> GetInterfaces()
        {
            return DB.ExecuteDataset("SELECT InterfaceId, Name, IpStart, IpEnd FROM tsysInitialNetworkInterfaces ORDER BY InterfaceId").AsEnumerable()
                .Select(row => new InitialNetworkInterface { InterfaceId = (int)row["InterfaceId"], Name = row["Name"] as string, IpStart = row["IpStart"] as string, IpEnd = row["IpEnd"] as string }).ToList();
        }

        /// <summary>
        /// The scanning server whose built-in credentials the wizard sets up: the first by name.
        /// </summary>
        public static void GetFirstRunBuiltInCredentialNecessaryData(ref string serverName)
        {
            serverName = GetServerName();
        }

        /// <summary>
        /// Saves the wizard's form: each interface's range (txtIPStart{id}, txtIPEnd{id}) and whether it
        /// is scanned (firstrunInterface{id}, while cbScanIP is on), Asset Radar (cbAssetRadarEnabled),
        /// and a licence key (license). The first-run wizard's own messages refuse an address that is not
        /// IPv4, a start above its end, or IP range scanning without a range; then nothing is saved.
        /// </summary>
        public static string Save(NameValueCollection form)
        {
            var scanIp = form["cbScanIP"] == "on";
            var ranges = GetInterfaces().Select(nic => new
            {
                nic.InterfaceId,
                Start = (form["txtIPStart" + nic.InterfaceId] ?? nic.IpStart ?? string.Empty).Trim(),
                End = (form["txtIPEnd" + nic.InterfaceId] ?? nic.IpEnd ?? string.Empty).Trim(),
                Enabled = scanIp && form["firstrunInterface" + nic.InterfaceId] == "on",
            }).ToList();
            var enabled = ranges.Where(range => range.Enabled).ToList();
            if (enabled.Any(range => Number(range.Start) < 0 || Number(range.End) < 0))
            {
                return "Please enter a valid IPv4 address.";
            }

            if (enabled.Any(range => Number(range.Start) > Number(range.End)))
            {
                return "Start IP has to be smaller than or equal to the end IP.";
            }

            if (scanIp && enabled.Count == 0)
            {
                return "You need to enable at least one IP range or disable IP range scanning.";
            }

            foreach (var range in ranges)
            {
                DB.Execute("UPDATE tsysInitialNetworkInterfaces SET IpStart = @start, IpEnd = @end, Enabled = @enabled WHERE InterfaceId = @id",
                    DB.NewDBParameter("@start", range.Start), DB.NewDBParameter("@end", range.End), DB.NewDBParameter("@enabled", range.Enabled), DB.NewDBParameter("@id", range.InterfaceId));
            }

            var radar = ConfigManager.Setting("AssetRadarEnabled");
            radar.Value = (form["cbAssetRadarEnabled"] == "on").ToString();
            radar.Save();
            if (!string.IsNullOrWhiteSpace(form["license"]))
            {
                CF.LicenseSaveKey.Save(form["license"]);
            }

            var firstRun = ConfigManager.Setting("FirstRun");
            firstRun.Value = "False";
            firstRun.Save();
            return null;
        }

        internal static string GetServerName()
        {
            return DB.ExecuteScalar("SELECT Servername FROM tsysASServers ORDER BY Servername") as string;
        }

        /// <summary>
        /// A dotted IPv4 address as a number; -1 for anything else.
        /// </summary>
        private static long Number(string address)
        {
            var parts = address.Split('.');
            return parts.Length == 4 && IPAddress.TryParse(address, out var ip) && ip.AddressFamily == AddressFamily.InterNetwork
                ? parts.Aggregate(0L, (sum, part) => sum * 256 + byte.Parse(part)) : -1;
        }
    }

    /// <summary>
    /// The first run's scan (Firstrun/firstrunscan.aspx): what the scanning servers are doing.
    /// </summary>
    public static class FirstRunScan
    {
        /// <summary>
        /// A scanning server is taken as running when it reported (tsysASServers.LastSeen) in the last five minutes.
        /// </summary>
        private static readonly TimeSpan Silence = TimeSpan.FromMinutes(5);

        /// <summary>
        /// Fills the scan's state: scans in progress (tsysCurrentScans), the place of the queue
        /// (tsysScanQueue's length) and whether the server is down. With action=getdata it answers
        /// them as JSON, for the wizard's script: the first server with its scanned count, the totals,
        /// the scans in progress and the assets found (tblAssets).
        /// </summary>
        public static void Load(object sender, EventArgs e, ref bool inprogress, ref int placeinqueue, ref bool serverdown)
        {
            var server = DB.ExecuteDataset("SELECT Servername, LastSeen, TotalProcessed FROM tsysASServers ORDER BY Servername").AsEnumerable().FirstOrDefault();
            var scans = DB.ExecuteDataset("SELECT Target FROM tsysCurrentScans ORDER BY ScanID").AsEnumerable().Select(row => new { Target = row["Target"] as string }).ToList();
            placeinqueue = Convert.ToInt32(DB.ExecuteScalar("SELECT COUNT(1) FROM tsysScanQueue"));
            inprogress = scans.Count > 0;
            serverdown = !(server?["LastSeen"] is DateTime seen && DateTime.Now - seen < Silence);
            var context = HttpContext.Current;
            if (context.Request["action"] == "getdata")
            {
                context.Response.Write(new JavaScriptSerializer().Serialize(new
                {
                    IsRunning = !serverdown,
                    Scanserver = new { ServerName = server?["Servername"] as string ?? string.Empty, Computerscanned = server?["TotalProcessed"] as int? ?? 0 },
                    TotalScansProcessing = scans.Count,
                    TotalScanqueue = placeinqueue,
                    LastScans = scans,
                    DiscoveredAssets = DB.ExecuteScalar("SELECT COUNT(1) FROM tblAssets"),
                }));
            }
        }
    }
}
