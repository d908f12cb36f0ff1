/*
 * Runs the current user's website access check, then hands the page load to LS.CF.GetIcons.Load.
 */
using System;
using System.Web;
using System.Web.UI;

public partial class Configuration_GetIcons : LS.NoViewStatePage
{
    protected void Page_Load(object sender, EventArgs e)
    {
        LS.User.Current().CheckUserWebsiteAccess();
        LS.CF.GetIcons.Load();
    }
}
