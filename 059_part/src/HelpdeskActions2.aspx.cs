/*
 * Code-behind that runs CheckUserWebsiteAccess for the current user, then delegates loading to
 * HelpdeskActions2.Load, which returns the ticket id, agent flag, two ticket tables and quick-link
 * flag as out parameters.
 */
using System;
using System.Data;
using LS;
using System.Web.Profile;
using System.Web.SessionState;


public partial class helpdesk_HelpdeskActions2 : LS.NoViewStatePage, IRequiresSessionState
{
    /// <summary>
    /// These five fields are out arguments, so the callee must assign each one before it returns
    /// normally.
    /// </summary>
    public int Ticketid;
    public Boolean IsAgent;
    public DataTable Ticket;
    public DataTable TicketSubs;
    public Boolean ShowAssignQuickLinks;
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
        LS.WS.HelpdeskActions2.Load(sender, e, out Ticketid, out IsAgent, out Ticket, out TicketSubs, out ShowAssignQuickLinks);
    }

}
