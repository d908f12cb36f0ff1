/*
 * Notes page code-behind that checks the current user's website access, then lets TicketNotes.Load
 * read and update the notes, ticket data, subtype, page size and visibility flags through ref
 * parameters.
 */
using System;
using System.Data;
using LS;
using System.Web.Profile;
using System.Web.SessionState;




public partial class helpdesk_TicketNotes : LS.NoViewStatePage, IRequiresSessionState
{

    /// <summary>
    /// Passed by ref, so Load starts from 50 and may replace it with another page size.
    /// </summary>
    public int MaxNotesPerPage = 50;

    public DataTable Notes;
    public DataTable Ticketdata;
    public int Subtype;
    public Boolean IsAgent;
    public Boolean ShowInternal;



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
        LS.WS.TicketNotes.Load(sender, e, ref Notes, ref Ticketdata, ref Subtype, ref MaxNotesPerPage, ref IsAgent, ref ShowInternal);
    }



}
