/*
 * Print preview code-behind that calls CheckUserWebsiteAccess on the current user, then gives Id
 * and Ticketid to PrintPreview.Load by reference.
 */
using System;
using LS;
using System.Web.Profile;
using System.Web.SessionState;

public partial class helpdesk_PrintPreview : LS.NoViewStatePage, System.Web.SessionState.IRequiresSessionState
{

    /// <summary>
    /// Passed by ref, so Load reads their current values (0 unless set earlier) and may overwrite
    /// them.
    /// </summary>
    public int Id;
    public int Ticketid;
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
        LS.WS.PrintPreview.Load(sender, e, ref Id, ref Ticketid);
    }

}
