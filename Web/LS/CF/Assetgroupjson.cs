using System;
using System.Data;
using System.Linq;
using System.Web;

namespace LS.CF
{
    /// <summary>
    /// The asset groups (configuration/Assetgroups/AssetgroupsJson.aspx): tblAssetGroups, with their
    /// assets in tblAssetGroupLink.
    /// </summary>
    public static class Assetgroupjson
    {
        /// <summary>
        /// The asset types whose assets the add-assets dialog adds to a group.
        /// </summary>
        public static DataTable Addassets()
        {
            return DB.ExecuteDataset("SELECT AssetType, AssetTypename FROM tsysAssetTypes ORDER BY AssetTypename");
        }

        /// <summary>
        /// The add-assets dialog (action=addassets, not posted) is the page's own. Posted, addassets
        /// adds the assets of an asset type to a group, addgroup adds a group by its name and delgroup
        /// removes one with its links; each answers as JSON (Error, Emsg) and refuses a missing name or
        /// an unknown group. Any other request answers the groups as JSON, each with its number of assets.
        /// </summary>
        public static void Load()
        {
            var request = HttpContext.Current.Request;
            var action = request["action"];
            var post = request.HttpMethod == "POST";
            if (action == "addassets" && !post)
            {
                return;
            }

            int.TryParse(request["groupid"], out var group);
            var known = Convert.ToInt32(DB.ExecuteScalar("SELECT COUNT(1) FROM tblAssetGroups WHERE AssetGroupID = @group", DB.NewDBParameter("@group", group))) > 0;
            if (post && action == "addgroup")
            {
                var name = request.Form["name"]?.Trim();
                if (!string.IsNullOrEmpty(name))
                {
                    DB.Execute("INSERT INTO tblAssetGroups (AssetGroup) VALUES (@name)", DB.NewDBParameter("@name", name));
                }

                General.Answer(string.IsNullOrEmpty(name) ? "Please enter a name for the group." : null);
            }

            if (post && (action == "delgroup" || action == "addassets"))
            {
                if (known && action == "delgroup")
                {
                    DB.Execute("DELETE FROM tblAssetGroupLink WHERE AssetGroupID = @group; DELETE FROM tblAssetGroups WHERE AssetGroupID = @group", DB.NewDBParameter("@group", group));
                }
                else if (known)
                {
                    DB.Execute("INSERT INTO tblAssetGroupLink (AssetGroupID, AssetID) SELECT @group, AssetID FROM tblAssets WHERE Assettype = @type AND AssetID NOT IN (SELECT AssetID FROM tblAssetGroupLink WHERE AssetGroupID = @group)",
                        DB.NewDBParameter("@group", group), DB.NewDBParameter("@type", int.TryParse(request.Form["assettype"], out var type) ? type : null));
                }

                General.Answer(known ? null : "The asset group was not found.");
            }

            var groups = DB.ExecuteDataset("SELECT g.AssetGroupID, g.AssetGroup, (SELECT COUNT(1) FROM tblAssetGroupLink l WHERE l.AssetGroupID = g.AssetGroupID) AS Assets FROM tblAssetGroups g ORDER BY g.AssetGroup").AsEnumerable()
                .Select(row => new { Id = row.Field<int>("AssetGroupID"), Name = row.Field<string>("AssetGroup"), Assets = Convert.ToInt32(row["Assets"]) });
            General.WriteJson(groups);
        }
    }
}
