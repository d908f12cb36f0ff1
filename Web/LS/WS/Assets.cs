using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI.HtmlControls;
using LS.Enums;
using LS.Models.ViewModels;

namespace LS.WS
{
    /// <summary>
    /// A user's page (user.aspx?username=NAME&amp;userdomain=DOMAIN): the user's row and the assets
    /// whose last user the user is; the page's title names the user.
    /// </summary>
    public static class Useraspx
    {
        public static UserViewModel Load(object sender, EventArgs e, HtmlHead header)
        {
            var request = HttpContext.Current.Request;
            var name = DB.NewDBParameter("@name", request["username"] ?? string.Empty);
            var domain = DB.NewDBParameter("@domain", request["userdomain"] ?? string.Empty);
            var model = new UserViewModel
            {
                User = DB.ExecuteDataset("SELECT * FROM htblusers WHERE username = @name AND userdomain = @domain", name, domain).AsEnumerable().FirstOrDefault(),
                Assets = DB.ExecuteDataset("SELECT AssetID, AssetName, IPAddress, Lastseen FROM tblAssets WHERE Username = @name AND Userdomain = @domain ORDER BY AssetName",
                    DB.NewDBParameter("@name", request["username"] ?? string.Empty), DB.NewDBParameter("@domain", request["userdomain"] ?? string.Empty)),
            };
            header.Title = HttpUtility.HtmlEncode(model.User?["name"] as string ?? request["username"]) + " | User";
            return model;
        }
    }

    /// <summary>
    /// The assets list (Assets.aspx): the assets of the query's type (AssetType number) whose name, IP
    /// address or description holds its search, by name, 100 a page (page, from 0).
    /// </summary>
    public static class Assets
    {
        public static AssetsViewModel Load()
        {
            User.Current().CheckUserWebsiteAccess();
            var request = HttpContext.Current.Request;
            var rows = DB.ExecuteDataset("SELECT a.AssetID, a.AssetName, a.IPAddress, a.Description, a.Lastseen, t.AssetTypename FROM tblAssets a LEFT JOIN tsysAssetTypes t ON t.AssetType = a.Assettype"
                + " WHERE (@type IS NULL OR a.Assettype = @type) AND (a.AssetName LIKE @search OR a.IPAddress LIKE @search OR a.Description LIKE @search) ORDER BY a.AssetName",
                DB.NewDBParameter("@type", int.TryParse(request["type"], out var type) ? type : null), DB.NewDBParameter("@search", "%" + request["search"] + "%"));
            var page = Math.Max(0, Math.Min(int.TryParse(request["page"], out var p) ? p : 0, (rows.Rows.Count - 1) / 100));
            var model = new AssetsViewModel { Total = rows.Rows.Count, Page = page, Assets = rows.Clone() };
            foreach (var row in rows.AsEnumerable().Skip(page * 100).Take(100))
            {
                model.Assets.ImportRow(row);
            }

            return model;
        }

        /// <summary>
        /// The asset's row (tblAssets with its custom fields and type) for asset.aspx, editasset.aspx and
        /// print_preview.aspx; null for an unknown asset.
        /// </summary>
        public static DataRow Find(int id)
        {
            return DB.ExecuteDataset("SELECT a.*, c.State, c.Manufacturer, c.Model, c.Serialnumber, t.AssetTypename, s.Statename FROM tblAssets a LEFT JOIN tblAssetCustom c ON c.AssetID = a.AssetID"
                + " LEFT JOIN tsysAssetTypes t ON t.AssetType = a.Assettype LEFT JOIN tblState s ON s.State = c.State WHERE a.AssetID = @id", DB.NewDBParameter("@id", id)).AsEnumerable().FirstOrDefault();
        }

        /// <summary>
        /// The groups the asset is in (AssetGroupID, AssetGroup).
        /// </summary>
        public static DataTable Groups(int id)
        {
            return DB.ExecuteDataset("SELECT g.AssetGroupID, g.AssetGroup FROM tblAssetGroupLink l JOIN tblAssetGroups g ON g.AssetGroupID = l.AssetGroupID WHERE l.AssetID = @id ORDER BY g.AssetGroup", DB.NewDBParameter("@id", id));
        }
    }

    /// <summary>
    /// The asset edit form (editasset.aspx?AssetID=N) and its lists; an unknown asset goes to AssetNotFound.aspx.
    /// Posted, it saves the name, description and type (tblAssets, each then locked against the
    /// scans' values), the state, manufacturer and model (tblAssetCustom) and the groups (group, each
    /// checked one), and goes to the asset's page.
    /// </summary>
    public static class EditAsset
    {
        public static void Load(object sender, EventArgs e, ref DataTable groups, ref DataTable states, ref DataTable allGroups, ref DataTable assetTypes, ref DataTable scanservers, ref int asid, ref List<string> manufacturers, ref List<string> models)
        {
            var context = HttpContext.Current;
            asid = int.TryParse(context.Request["AssetID"], out var id) ? id : 0;
            if (Assets.Find(asid) == null)
            {
                context.Response.Redirect(General.PathPrefix() + "AssetNotFound.aspx", true);
            }

            var form = context.Request.Form;
            if (context.Request.HttpMethod == "POST")
            {
                if (string.IsNullOrWhiteSpace(form["AssetName"]))
                {
                    General.Refuse("Please enter the asset's name.");
                }

                var values = new[] { DB.NewDBParameter("@id", asid), DB.NewDBParameter("@name", form["AssetName"].Trim()), DB.NewDBParameter("@description", form["Description"]),
                    DB.NewDBParameter("@type", int.TryParse(form["Assettype"], out var type) ? type : null), DB.NewDBParameter("@state", int.TryParse(form["State"], out var state) ? state : null),
                    DB.NewDBParameter("@manufacturer", form["Manufacturer"]), DB.NewDBParameter("@model", form["Model"]) };
                DB.Execute("UPDATE tblAssets SET AssetName = @name, Assetnamelock = 1, Description = @description, Descriptionlock = 1, Assettype = COALESCE(@type, Assettype), AssetTypeLock = 1 WHERE AssetID = @id;"
                    + " IF NOT EXISTS (SELECT 1 FROM tblAssetCustom WHERE AssetID = @id) INSERT INTO tblAssetCustom (AssetID) VALUES (@id);"
                    + " UPDATE tblAssetCustom SET State = @state, Manufacturer = @manufacturer, ManufacturerLock = 1, Model = @model, ModelLock = 1 WHERE AssetID = @id;"
                    + " DELETE FROM tblAssetGroupLink WHERE AssetID = @id", values);
                foreach (var group in (form.GetValues("group") ?? new string[0]).Select(g => int.TryParse(g, out var n) ? n : 0).Distinct())
                {
                    DB.Execute("INSERT INTO tblAssetGroupLink (AssetGroupID, AssetID) SELECT AssetGroupID, @id FROM tblAssetGroups WHERE AssetGroupID = @group", DB.NewDBParameter("@id", asid), DB.NewDBParameter("@group", group));
                }

                context.Response.Redirect(General.PathPrefix() + "asset.aspx?AssetID=" + asid, true);
            }

            groups = Assets.Groups(asid);
            states = DB.ExecuteDataset("SELECT State, Statename FROM tblState ORDER BY State");
            allGroups = DB.ExecuteDataset("SELECT AssetGroupID, AssetGroup FROM tblAssetGroups ORDER BY AssetGroup");
            assetTypes = DB.ExecuteDataset("SELECT AssetType, AssetTypename FROM tsysAssetTypes ORDER BY AssetTypename");
            scanservers = DB.ExecuteDataset("SELECT Servername FROM tsysASServers ORDER BY Servername");
            manufacturers = Distinct("Manufacturer");
            models = Distinct("Model");
        }

        private static List<string> Distinct(string column)
        {
            return DB.ExecuteDataset($"SELECT DISTINCT {column} FROM tblAssetCustom WHERE {column} IS NOT NULL ORDER BY {column}").AsEnumerable().Select(r => r.Field<string>(column)).ToList();
        }
    }

    /// <summary>
    /// A report (ReportInsert.aspx?det=NAME): one of tsysreports, whose ReportQuery names the view
    /// of its rows; the query's other values are passed on to the rows' page. An unknown report is answered 404.
    /// </summary>
    public static class Reportaspx
    {
        public static ReportLoadViewModel Report_Load(object sender, EventArgs e)
        {
            var request = HttpContext.Current.Request;
            var title = DB.ExecuteScalar("SELECT Reporttitle FROM tsysreports WHERE ReportQuery = @det", DB.NewDBParameter("@det", request["det"] ?? string.Empty)) as string;
            if (title == null)
            {
                General.NotFound("The report was not found.");
            }

            var parameters = string.Concat(request.QueryString.AllKeys.Where(k => k != null && k != "det").Select(k => "&" + HttpUtility.UrlEncode(k) + "=" + HttpUtility.UrlEncode(request.QueryString[k])));
            return new ReportLoadViewModel { ReportName = request["det"], Title = title, DbParams = parameters, Url = "det=" + HttpUtility.UrlEncode(request["det"]) + parameters, ShowExport = true };
        }

        /// <summary>
        /// The report's rows as the report page's script asks for them (ReportJson.aspx?det=NAME&amp;top=N&amp;page=P,
        /// from 1, ordered by orderby, a column, and order): JSON with Emsg the number of rows, Columns and
        /// AddedRows; Error with the message for an unknown report.
        /// </summary>
        public static void ReportJson()
        {
            var request = HttpContext.Current.Request;
            if (DB.ExecuteScalar("SELECT Reporttitle FROM tsysreports WHERE ReportQuery = @det", DB.NewDBParameter("@det", request["det"] ?? string.Empty)) == null)
            {
                General.WriteJson(new { Error = true, Emsg = "The report was not found.", Columns = new string[0] });
            }

            var rows = DB.ExecuteObject(request["det"], true);
            var columns = rows.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray();
            var ordered = columns.Contains(request["orderby"]) ? rows.AsEnumerable().OrderBy(r => r[request["orderby"]] as IComparable) : rows.AsEnumerable().OrderBy(r => 0);
            var top = int.TryParse(request["top"], out var n) && n > 0 ? n : 100;
            var page = int.TryParse(request["page"], out n) && n > 1 ? n : 1;
            General.WriteJson(new
            {
                Error = false, Emsg = rows.Rows.Count.ToString(), Columns = columns,
                AddedRows = (request["order"] == "desc" ? ordered.Reverse() : ordered).Skip((page - 1) * top).Take(top).Select(r => r.ItemArray.Select(v => v is DBNull ? null : v.ToString())),
            });
        }
    }
}
