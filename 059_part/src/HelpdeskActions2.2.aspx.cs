/*
 * Page code-behind that gates its load on a website access check for the current user, then
 * delegates the rest.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;


public partial class helpdesk_HelpdeskActions2 : LS.NoViewStatePage
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // Runs before the delegated load, so that load follows the access check.
        LS.User.Current().CheckUserWebsiteAccess();
        LS.WS.HelpdeskActions2.Load(sender, e);
    }
}
