/*
 * On load, this page first checks the current user's website access, then passes the same sender
 * and event arguments to HelpdeskActions2.Load.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using LS.WS;

/// <summary>
/// HelpdeskActions2 class. Used as codebehind for HelpdeskActions2.aspx
/// </summary>
public partial class helpdesk_HelpdeskActions2 : LS.NoViewStatePage
{
    protected void Page_Load(object sender, EventArgs e)
    {
        LS.User.Current().CheckUserWebsiteAccess();
        // Runs only after the access check above returns.
        HelpdeskActions2.Load(sender, e);
    }
}
