using System.Data;
using System.Linq;
using System.Web;

namespace LS.CF
{
    /// <summary>
    /// The asset types' icons (configuration/GetIcons.aspx).
    /// </summary>
    public static class GetIcons
    {
        /// <summary>
        /// Answers with the asset types (tsysAssetTypes) as JSON, each with its number, name and icon.
        /// </summary>
        public static void Load()
        {
            var types = DB.ExecuteDataset("SELECT AssetType, AssetTypename, AssetTypeIcon10 FROM tsysAssetTypes ORDER BY AssetTypename").AsEnumerable()
                .Select(row => new { AssetType = row.Field<int>("AssetType"), Name = row.Field<string>("AssetTypename"), Icon = row.Field<string>("AssetTypeIcon10") });
            General.WriteJson(types);
        }
    }
}
