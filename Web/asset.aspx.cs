using System;
using System.Data;

/// <summary>
/// What 060_part's asset page lacks, its loading: the asset of the query's AssetID (an unknown one goes
/// to AssetNotFound.aspx), its groups and the licence; its other lists stay empty, as no scan data of
/// those kinds is read here.
/// </summary>
public partial class asset : System.Web.SessionState.IRequiresSessionState
{
    public DataRow Asset;

    protected void Page_Load(object sender, EventArgs e)
    {
        LS.User.Current().CheckUserWebsiteAccess();
        Asset = LS.WS.Assets.Find(int.TryParse(Request["AssetID"], out var id) ? id : 0);
        if (Asset == null)
        {
            Response.Redirect(LS.General.PathPrefix() + "AssetNotFound.aspx", true);
        }

        DsGroups = LS.WS.Assets.Groups(id);
        License = (LS.License)LS.Controllers.CacheController.GetFromCache(LS.Enums.CacheItem.License);
        Header.Title = System.Web.HttpUtility.HtmlEncode(Asset["AssetName"]) + " | Asset";
    }
}
