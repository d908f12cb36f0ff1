/*
 * Master page code-behind that hands page loads and a link's click event to HelpdeskMaster,
 * calling CheckUserWebsiteAccess on the current user before each load.
 */
using System;
using LS;
using System.Web.Profile;


public partial class helpdesk_Helpdesk : System.Web.UI.MasterPage
{


    protected DefaultProfile Profile
    {
        get { return (DefaultProfile)this.Context.Profile; }
    }

    protected ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)this.Context.ApplicationInstance; }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        LS.User.Current().CheckUserWebsiteAccess();
        // The access check runs first, so HelpdeskMaster.Load is reached only if that check
        // returns without throwing.
        LS.WS.HelpdeskMaster.Load(sender, e);
    }

    protected void Masterlnk_click(object sender, EventArgs e)
    {
        LS.WS.HelpdeskMaster.Join(sender, e);
    }

}
