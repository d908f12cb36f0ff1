/*
 * Page code-behind whose only work, on each load, is checking the current user against the AnyEdit
 * permission.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using LS;

public partial class AssetNotFound : NoViewStatePage
{
    protected void Page_Load(object sender, EventArgs e)
    {
        var user = LS.User.Current();
        user.CheckRoleRedirect(LS.Enums.Permission.AnyEdit);
    }
}
