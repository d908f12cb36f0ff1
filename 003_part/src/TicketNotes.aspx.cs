/*
 * Checks the current user's website access, then passes the page's public fields by reference to a
 * shared loader, which can fill them for the page markup.
 */
using System;
using System.Web;
using System.Data;
using Ralvorix;


public partial class helpdesk_TicketNotes : LS.NoViewStatePage, System.Web.SessionState.IRequiresSessionState
{
    public System.Data.DataTable Notes;
    public System.Data.DataTable Ticketdata;
    public int Subtype;
    public int MaxNotesPerPage = 50;
    public bool IsAgent;
    public bool ShowInternal;
    
    protected void Page_Load(object sender, EventArgs e)
    {
        // Runs before the load, so the access check comes first.
        LS.User.Current().CheckUserWebsiteAccess();
        LS.WS.TicketNotes.Load(sender,e,ref Notes, ref Ticketdata, ref Subtype, ref MaxNotesPerPage, ref IsAgent, ref ShowInternal);
    }
}
