using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using LS.Enums;
using LS.Models.ViewModels;

namespace LS.CF
{
    /// <summary>
    /// The actions on the custom OIDs that SNMP scans read (tsysCustomOidScanning).
    /// </summary>
    public class CustomOidScanningActions
    {
        /// <summary>
        /// The custom OIDs, and the one that id names for the edit dialog. The dialog's form posted back
        /// saves it (a new one without an id) and action=delete removes it, each answering as JSON
        /// (Error, Emsg); a missing name, an OID that is not numbers between dots, a custom field
        /// outside 1 to 20 or an unknown id is refused.
        /// </summary>
        public CustomOidScanningActionsViewModel Load(bool isPostBack)
        {
            User.Current().CheckRoleRedirect(Permission.Configuration);
            var request = HttpContext.Current.Request;
            int.TryParse(request["id"], out var id);
            var oids = DB.ExecuteDataset("SELECT * FROM tsysCustomOidScanning ORDER BY Name").AsEnumerable().Select(row => new CustomOid
            {
                Id = row.Field<int>("Id"), Name = row.Field<string>("Name"), Oid = row.Field<string>("Oid"), AssetType = row.Field<int?>("AssetType"),
                Manufacturer = row.Field<string>("Manufacturer"), Model = row.Field<string>("Model"), CustomField = row.Field<int>("CustomField"),
            }).ToList();
            var current = id == 0 ? new CustomOid { CustomField = 1 } : oids.FirstOrDefault(oid => oid.Id == id);
            if (current == null && (isPostBack || request["action"] == "delete"))
            {
                General.Answer("The custom OID was not found.");
            }

            if (request["action"] == "delete")
            {
                DB.Execute("DELETE FROM tsysCustomOidScanning WHERE Id = @id", DB.NewDBParameter("@id", id));
                General.Answer(null);
            }

            if (isPostBack)
            {
                var form = request.Form;
                var field = int.TryParse(form["customfield"], out var number) ? number : 0;
                var refused = string.IsNullOrWhiteSpace(form["name"]) ? "Please enter a name."
                    : !Regex.IsMatch(form["oid"] ?? string.Empty, @"^\.?\d+(\.\d+)+$") ? "Please enter a valid OID, such as 1.3.6.1.2.1.1.5.0."
                    : field < 1 || field > 20 ? "Please select a custom field from 1 to 20." : null;
                if (refused == null)
                {
                    DB.Execute(id == 0 ? "INSERT INTO tsysCustomOidScanning (Name, Oid, AssetType, Manufacturer, Model, CustomField) VALUES (@name, @oid, @type, @manufacturer, @model, @field)"
                            : "UPDATE tsysCustomOidScanning SET Name = @name, Oid = @oid, AssetType = @type, Manufacturer = @manufacturer, Model = @model, CustomField = @field WHERE Id = @id",
                        DB.NewDBParameter("@name", form["name"].Trim()), DB.NewDBParameter("@oid", form["oid"].TrimStart('.')), DB.NewDBParameter("@type", int.TryParse(form["assettype"], out var type) ? type : null),
                        DB.NewDBParameter("@manufacturer", Blank(form["manufacturer"])), DB.NewDBParameter("@model", Blank(form["model"])), DB.NewDBParameter("@field", field), DB.NewDBParameter("@id", id));
                }

                General.Answer(refused);
            }

            return new CustomOidScanningActionsViewModel { CustomOids = oids, Current = current };
        }

        private static string Blank(string value)
        {
            return string.IsNullOrWhiteSpace(value) ? null : value.Trim();
        }
    }
}
