using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.Web;
using LS.Enums;
using LS.Models;

namespace LS.CF
{
    /// <summary>
    /// The scanning targets of a scanning server, in the tables the scanning service reads them from
    /// (one row a target; Enabled, Description and the schedule columns beside the service's own).
    /// </summary>
    public static class ScanningServerActions
    {
        /// <summary>
        /// Each kind of target: its type, table, key, the column that names the target, the ScanType
        /// that tells the kinds of one table apart (0: none), and the schedule ShowSchedule.aspx shows
        /// for it (type=..., null: none).
        /// </summary>
        public static readonly (ScanningTargetType Type, string Table, string Key, string Name, int ScanType, string Schedule)[] Kinds =
        {
            (ScanningTargetType.ActiveDirectoryDomain, "tsysAsDomains", "NetBiosName", "DnsName", 0, null),
            (ScanningTargetType.Workgroup, "tsysASWorkgroups", "ID", "Workgroup", 0, null),
            (ScanningTargetType.IpRange, "tsysIPScanRanges", "RangeID", null, 0, "IPRange"),
            (ScanningTargetType.WindowsComputer, "tsysAdsiSchedule", "ScheduleID", "ScanTarget", 1, "Adsischedule"),
            (ScanningTargetType.AdComputerPath, "tsysAdsiSchedule", "ScheduleID", "ScanTarget", 2, "Adsischedule"),
            (ScanningTargetType.AdUserPath, "tsysUserSchedule", "ScheduleID", "ScanTarget", 2, "userschedule"),
            (ScanningTargetType.EventlogComputer, "tsysLogSchedule", "ScheduleID", "ScanTarget", 1, "EventlogScan"),
            (ScanningTargetType.EventlogAdPath, "tsysLogSchedule", "ScheduleID", "ScanTarget", 2, "EventlogScan"),
        };

        private static readonly string[] Days = { "Mon", "Tue", "Wed", "Thu", "Fri", "Sat", "Sun" };

        /// <summary>
        /// The schedule of the target that type (a Kinds schedule) and id name; an unknown one is answered 404.
        /// </summary>
        public static void LoadSchedule(object sender, EventArgs e, ref DataRow schedule)
        {
            var request = HttpContext.Current.Request;
            var kind = Kinds.FirstOrDefault(k => k.Schedule != null && k.Schedule == request["type"]);
            var rows = kind.Table == null ? null : DB.ExecuteDataset($"SELECT * FROM {kind.Table} WHERE {kind.Key} = @id", DB.NewDBParameter("@id", request["id"])).Rows;
            if (rows == null || rows.Count == 0)
            {
                General.NotFound("The scanning target was not found.");
            }

            schedule = rows[0];
        }

        public static string GetDataCyValue(AuthenticationType type)
        {
            return "select-authentication-type-" + type.ToString().ToLowerInvariant();
        }

        /// <summary>
        /// A server's targets, in the list's columns: Type, Id, TargetName, UniqueInfo (the key), Description, Enabled, Schedule.
        /// </summary>
        public static DataTable Targets(string server)
        {
            var table = new DataTable();
            foreach (var column in new[] { "Type", "Id", "TargetName", "UniqueInfo", "Description", "Enabled", "Schedule" })
            {
                table.Columns.Add(column, column == "Type" ? typeof(int) : column == "Enabled" ? typeof(bool) : typeof(string));
            }

            foreach (var kind in Kinds)
            {
                foreach (DataRow row in DB.ExecuteDataset($"SELECT * FROM {kind.Table} WHERE Servername = @server" + (kind.ScanType > 0 ? " AND ScanType = " + kind.ScanType : string.Empty), DB.NewDBParameter("@server", server)).Rows)
                {
                    var name = kind.Name == null ? Ip(row["StartIP"]) + " - " + Ip(row["EndIP"]) : row[kind.Name].ToString();
                    table.Rows.Add((int)kind.Type, row[kind.Key].ToString(), name, row[kind.Key].ToString(), row["Description"] as string ?? string.Empty, !(row["Enabled"] is false), kind.Schedule);
                }
            }

            return table;
        }

        /// <summary>
        /// The actions of ScanningServerActions.aspx that change a server's targets, answered as JSON:
        /// actaddscanningtarget posted (the add form: a new target of the type ScanningTarget names),
        /// CHKactaddscanningtarget (Type, UniqueInfo, Enabled 1 or 0) and actDelScanTarget
        /// (Type, UniqueInfo), and delExclude posted (type ip, asset or domain; target). A target kind that a licence must open is refused without one.
        /// </summary>
        public static void Act(string action)
        {
            var request = HttpContext.Current.Request;
            var server = request["Servername"] ?? request["ScanServer"];
            if (action == "actaddscanningtarget" && request.HttpMethod == "POST")
            {
                General.Answer(Add(server, request.Form));
            }

            var exclusion = new[] { "ip:tsysIPExclude:Ipaddress", "asset:tsysDoNotScan:Assetname", "domain:tsysDomainExclude:Domain" }.Select(x => x.Split(':')).FirstOrDefault(x => x[0] == request["type"]);
            if (action == "delExclude" && exclusion != null && request.HttpMethod == "POST")
            {
                var removed = DB.Execute($"DELETE FROM {exclusion[1]} WHERE Servername = @server AND {exclusion[2]} = @target", DB.NewDBParameter("@server", server), DB.NewDBParameter("@target", request["target"]));
                General.Answer(removed > 0 ? null : "The exclusion was not found.");
            }

            if (action == "CHKactaddscanningtarget" || action == "actDelScanTarget")
            {
                var kind = Kinds.FirstOrDefault(k => ((int)k.Type).ToString() == request["Type"]);
                var found = kind.Table != null && DB.Execute((action == "actDelScanTarget" ? "DELETE FROM " + kind.Table : $"UPDATE {kind.Table} SET Enabled = @enabled")
                    + $" WHERE Servername = @server AND CAST({kind.Key} AS nvarchar(300)) = @key",
                    DB.NewDBParameter("@server", server), DB.NewDBParameter("@key", request["UniqueInfo"]), DB.NewDBParameter("@enabled", request["Enabled"] == "1")) > 0;
                General.Answer(found ? null : "The scanning target was not found.");
            }
        }

        private static string Add(string server, System.Collections.Specialized.NameValueCollection form)
        {
            Enum.TryParse(form["ScanningTarget"], out ScanningTargetType type);
            var kind = Kinds.FirstOrDefault(k => k.Type == type);
            var license = (License)Controllers.CacheController.GetFromCache(CacheItem.License);
            if (kind.Table == null)
            {
                return (int)type > (int)ScanningTargetType.EventlogAdPath && !license.HasAccessToFeatures() ? "This feature is disabled for your license type." : "Please select a scanning target type.";
            }

            if (DB.ExecuteScalar("SELECT Servername FROM tsysASServers WHERE Servername = @server", DB.NewDBParameter("@server", server)) == null)
            {
                return "The scanning server was not found.";
            }

            var values = new Dictionary<string, object> { { "Servername", server }, { "Description", form["Description"] }, { "Enabled", form["Enabled"] != null } };
            var target = (type == ScanningTargetType.WindowsComputer || type == ScanningTargetType.EventlogComputer ? form["Target"] : type == ScanningTargetType.ActiveDirectoryDomain ? form["DomainDns"] : type == ScanningTargetType.Workgroup ? form["Workgroup"] : form["AdsiPath"])?.Trim();
            if (type == ScanningTargetType.IpRange)
            {
                if (!IPAddress.TryParse(form["IPStart"], out var start) || !IPAddress.TryParse(form["IPEnd"], out var end) || start.GetAddressBytes().Length != 4 || end.GetAddressBytes().Length != 4 || Number(start) > Number(end))
                {
                    return "Please enter a valid IP range.";
                }

                values["StartIP"] = Number(start);
                values["EndIP"] = Number(end);
                values["Timeout"] = int.TryParse(form["Timeout"], out var timeout) ? timeout : 1;
                values["NoSsh"] = form["NoSsh"] != null;
                values["SshPort"] = int.TryParse(form["SshPort"], out var port) ? port : 22;
                values["Recurring"] = form["chRecurring"] != null;
                values["Waittime"] = int.TryParse(form["Waittime"], out var wait) ? wait : 0;
                values["Minutes"] = form["minhourip"] == "Minutes";
            }
            else if (string.IsNullOrEmpty(target) || (type == ScanningTargetType.ActiveDirectoryDomain && string.IsNullOrWhiteSpace(form["DomainNetbios"])))
            {
                return "Please enter a scanning target.";
            }
            else
            {
                values[kind.Name] = target;
                values["NetbiosDomain"] = kind.ScanType > 0 ? form["DomainNetbios"] : null;
                values[kind.Key] = type == ScanningTargetType.ActiveDirectoryDomain ? (object)form["DomainNetbios"] : null;
                if (kind.ScanType > 0)
                {
                    values["ScanType"] = kind.ScanType;
                }

                if (kind.Schedule == "EventlogScan")
                {
                    values["EveryX"] = form["minhourip"] == "Minutes" ? "M" : "H";
                    values["EveryXvalue"] = int.TryParse(form["Waittime"], out var every) ? every : 1;
                }
            }

            if (kind.Schedule != null && kind.Schedule != "EventlogScan")
            {
                for (var day = 0; day < 7; day++)
                {
                    values["Day" + (day + 1)] = form["ch" + Days[day]] != null;
                    values[$"Day{day + 1}time"] = DateTime.TryParse(form["txt" + Days[day]], out var time) ? DateTime.Today.Add(time.TimeOfDay) : null;
                }
            }

            var columns = values.Where(v => v.Value != null).Select(v => v.Key).ToList();
            DB.Execute($"INSERT INTO {kind.Table} ({string.Join(", ", columns)}) VALUES ({string.Join(", ", columns.Select((c, i) => "@v" + i))})",
                columns.Select((c, i) => DB.NewDBParameter("@v" + i, values[c])).ToArray());
            return null;
        }

        private static decimal Number(IPAddress address)
        {
            return address.GetAddressBytes().Aggregate(0m, (n, b) => n * 256 + b);
        }

        private static string Ip(object number)
        {
            var n = Convert.ToUInt32(number);
            return new IPAddress(new[] { (byte)(n >> 24), (byte)(n >> 16), (byte)(n >> 8), (byte)n }).ToString();
        }
    }

    /// <summary>
    /// The targets list of a scanning server (ScanningTargets.aspx?Server=NAME), filtered by the query's
    /// f1 to f4, the boxes of its header that the scanning page's script sends (type, target, description,
    /// enabled 1 or 0; an empty or undefined one filters nothing), 25 a page (page, from 0), the page holding
    /// the target sel names when given; amount is the number of targets the filter leaves.
    /// </summary>
    public static class ScanningTargets
    {
        public static void Load(object sender, EventArgs e, ref string scanserver, ref DataTable targets, ref int enabled, ref int type, ref string target, ref string description, ref int selected, ref int page, ref int amount)
        {
            User.Current().CheckRoleRedirect(Permission.Default_Manage);
            var request = HttpContext.Current.Request;
            string Box(string name) => request[name] == "undefined" ? string.Empty : request[name] ?? string.Empty;
            scanserver = request["Server"];
            enabled = int.TryParse(request["f4"], out var value) ? value : -1;
            type = int.TryParse(request["f1"], out value) ? value : 0;
            target = Box("f2");
            description = Box("f3");
            selected = int.TryParse(request["sel"], out value) ? value : 0;
            page = int.TryParse(request["page"], out value) ? value : 0;
            var (e1, t1, n1, d1) = (enabled, type, target, description);
            var all = ScanningServerActions.Targets(scanserver);
            var rows = all.AsEnumerable()
                .Where(r => (e1 < 0 || (bool)r["Enabled"] == (e1 == 1)) && (t1 == 0 || (int)r["Type"] == t1)
                    && r["TargetName"].ToString().IndexOf(n1, StringComparison.OrdinalIgnoreCase) >= 0 && r["Description"].ToString().IndexOf(d1, StringComparison.OrdinalIgnoreCase) >= 0)
                .OrderBy(r => r["TargetName"].ToString(), StringComparer.OrdinalIgnoreCase).ToList();
            amount = rows.Count;
            var s1 = selected.ToString();
            var index = rows.FindIndex(r => r["Id"].ToString() == s1);
            page = index >= 0 ? index / 25 : Math.Max(0, Math.Min(page, (amount - 1) / 25));
            targets = rows.Skip(page * 25).Take(25).Aggregate(all.Clone(), (t, r) => { t.ImportRow(r); return t; });
        }
    }

    /// <summary>
    /// Whether the credentials page offers to add the first credential: when none is stored.
    /// </summary>
    public static class Credentials
    {
        public static void Load(ref bool showAddCredentialsBanner)
        {
            User.Current().CheckRoleRedirect(Permission.Default_Manage);
            showAddCredentialsBanner = Convert.ToInt32(DB.ExecuteScalar("SELECT COUNT(1) FROM tsysCredentials")) == 0;
        }
    }
}

namespace LS.CF.Ldap
{
    /// <summary>
    /// A scanning server's LDAP(S) configurations (tsysLdapConfiguration).
    /// </summary>
    public static class LdapConfigurations
    {
        public static Models.ViewModels.LdapConfigurationsViewModel Load()
        {
            User.Current().CheckRoleRedirect(Permission.Default_Manage);
            var server = HttpContext.Current.Request["Server"];
            return new Models.ViewModels.LdapConfigurationsViewModel { Servername = server, Configurations = Read("Servername = @p", server) };
        }

        internal static List<LdapConfiguration> Read(string where, object value)
        {
            return DB.ExecuteDataset("SELECT * FROM tsysLdapConfiguration WHERE " + where + " ORDER BY Domain", DB.NewDBParameter("@p", value)).AsEnumerable().Select(r => new LdapConfiguration
            {
                Id = r.Field<int>("Id"), Servername = r.Field<string>("Servername"), Domain = r.Field<string>("Domain"),
                DomainController = r.Field<string>("DomainController"), Port = r.Field<int>("Port"), UseLdaps = r.Field<bool>("UseLdaps"),
            }).ToList();
        }
    }

    /// <summary>
    /// The LDAP(S) configuration dialogs (action=addLdapConfig, editLdapConfig and delLdapConfig with
    /// id): the configuration and the scanning servers' names. Posted, the dialog saves (a domain and
    /// a domain controller, a port from 1 to 65535, a known server) or deletes it, answering as JSON.
    /// </summary>
    public static class LdapConfigurationsActions
    {
        public static void Load(ref LdapConfiguration configuration, ref IEnumerable<string> asServerNames)
        {
            User.Current().CheckRoleRedirect(Permission.Default_Manage);
            var request = HttpContext.Current.Request;
            int.TryParse(request["id"], out var id);
            asServerNames = DB.ExecuteDataset("SELECT Servername FROM tsysASServers ORDER BY Servername").AsEnumerable().Select(r => r.Field<string>("Servername")).ToList();
            configuration = id == 0 ? new LdapConfiguration { Servername = request["Servername"] } : LdapConfigurations.Read("Id = @p", id).FirstOrDefault();
            if (configuration == null)
            {
                General.Answer("The LDAP configuration was not found.");
            }

            if (request.HttpMethod != "POST")
            {
                return;
            }

            if (request["action"] == "delLdapConfig")
            {
                DB.Execute("DELETE FROM tsysLdapConfiguration WHERE Id = @id", DB.NewDBParameter("@id", id));
                General.Answer(null);
            }

            var form = request.Form;
            var port = int.TryParse(form["Port"], out var number) ? number : 0;
            var refused = string.IsNullOrWhiteSpace(form["Domain"]) || string.IsNullOrWhiteSpace(form["DomainController"]) ? "Please enter a domain and its domain controller."
                : port < 1 || port > 65535 ? "Please enter a port from 1 to 65535."
                : !((List<string>)asServerNames).Contains(form["Servername"]) ? "The scanning server was not found." : null;
            if (refused == null)
            {
                DB.Execute(id == 0 ? "INSERT INTO tsysLdapConfiguration (Servername, Domain, DomainController, Port, UseLdaps) VALUES (@server, @domain, @dc, @port, @ldaps)"
                        : "UPDATE tsysLdapConfiguration SET Servername = @server, Domain = @domain, DomainController = @dc, Port = @port, UseLdaps = @ldaps WHERE Id = @id",
                    DB.NewDBParameter("@server", form["Servername"]), DB.NewDBParameter("@domain", form["Domain"].Trim()), DB.NewDBParameter("@dc", form["DomainController"].Trim()),
                    DB.NewDBParameter("@port", port), DB.NewDBParameter("@ldaps", form["UseLdaps"] != null), DB.NewDBParameter("@id", id));
            }

            General.Answer(refused);
        }
    }
}

namespace LS
{
    /// <summary>
    /// The queries of the scanning pages (Qs) and their rows (GetData).
    /// </summary>
    public static class Core
    {
        public static object GetData(SqlCommand query)
        {
            return DB.ExecuteDataset(query.CommandText, query.Parameters.Cast<SqlParameter>().Select(p => DB.NewDBParameter(p.ParameterName, p.Value)).ToArray());
        }

        public static class Qs
        {
            /// <summary>
            /// The preferred domain controllers of a scanning server: DomainControllerID, DomainControllerDns, DomainNetbios.
            /// </summary>
            public static SqlCommand GetPreferedDomainControllers(string server)
            {
                var query = new SqlCommand("SELECT ID AS DomainControllerID, DomainControllerDns, Domain AS DomainNetbios FROM tsysDomainControllers WHERE Servername = @server ORDER BY Domain");
                query.Parameters.AddWithValue("@server", server);
                return query;
            }

            /// <summary>
            /// Each scanning server's Active Directory domain scanning options (seconds).
            /// </summary>
            public static SqlCommand GetScanserverDetails()
            {
                return new SqlCommand("SELECT Servername, ActiveScanningMinRescanTime, ActiveScanningMaxRescanTime, ActiveScanningInterval FROM tsysASServers");
            }
        }
    }
}

namespace Portal
{
    /// <summary>
    /// The base of the scanning methods page: the scanning servers (the first one the default), the
    /// licence, and the number of assets it counts.
    /// </summary>
    public class PageBase : LS.NoViewStatePage, System.Web.SessionState.IRequiresSessionState
    {
        internal DataTable _servers;

        protected PageBase instance => this;

        protected LS.License license;

        protected int licensedAssets;

        protected override void OnLoad(EventArgs e)
        {
            LS.User.Current().CheckRoleRedirect(Permission.Default_Manage);
            this._servers = LS.DB.ExecuteDataset("SELECT Servername AS ServerName FROM tsysASServers ORDER BY Servername");
            this.license = (LS.License)LS.Controllers.CacheController.GetFromCache(CacheItem.License);
            this.licensedAssets = (int)LS.User.Current().SessionObjects["assetcount"];
            base.OnLoad(e);
        }
    }
}
