/*
 * Checks the Configure permission first, then, only on a first (non-postback) request whose action
 * is addassets, fills the public Assettypes table; Assetgroupjson.Load runs on every request that
 * gets past the check.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using LS.Enums;

public partial class configuration_Assetgroups_AssetgroupsJson : LS.NoViewStatePage
{
    /// <summary>
    /// Stays null on postbacks and for any other action value.
    /// </summary>
    public DataTable Assettypes;

    protected void Page_Load(object sender, EventArgs e)
    {

        LS.User.Current().CheckRoleRedirect(Permission.Configure);
        if (Request["action"] == "addassets" && IsPostBack == false)
        {
            Assettypes = LS.CF.Assetgroupjson.Addassets();
        }
        LS.CF.Assetgroupjson.Load();
    }
}
