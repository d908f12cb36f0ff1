/*
 * Loads one asset's name, description and last-seen time into the public assetdata table, but only
 * when the request's type is "location". The current user's website access is checked first,
 * before any query runs.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using LS;


public partial class PrintPreview : LS.NoViewStatePage
{
    public DataTable assetdata = new DataTable();
    public string relationoffset = "0;0";


    protected void Page_Load(object sender, EventArgs e)
    {
        LS.User.Current().CheckUserWebsiteAccess();

        // Any other type, or none, leaves assetdata as the empty table created with the field.
        if (Request["type"] == "location")
        {
            // The AssetID request value is bound as a parameter rather than joined into the SQL
            // text.
            assetdata = DB.ExecuteDataset(@"SELECT tblAssets.AssetName, tblAssets.Description, LastSeen 
                                            FROM tblAssets WHERE (tblAssets.AssetID = @assetId)", DB.NewDBParameter("@assetId", Request["AssetID"]));
        }
    }


    protected new System.Web.Profile.DefaultProfile Profile {
        get {
            return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
        }
    }


    protected new ASP.global_asax ApplicationInstance {
        get {
            return ((ASP.global_asax)(this.Context.ApplicationInstance));
        }
    }
}
