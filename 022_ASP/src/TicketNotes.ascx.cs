/*
 * On each load, the page checks the current user's website access and then lets
 * LS.WS.TicketNotes.Load fill its public fields, which are passed by reference so the loader can
 * set the notes, ticket data and display flags.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using LS.WS;

public class helpdesk_TicketNotes : LS.NoViewStatePage, IRequiresSessionState
{
  public DataTable Notes;
  public DataTable Ticketdata;
  public int Subtype;
  /// <summary>
  /// Starts at 50 but is passed by ref to Load, which may replace it.
  /// </summary>
  public int MaxNotesPerPage = 50;
  public bool IsAgent;
  public bool ShowInternal;



  protected new DefaultProfile Profile
  {
    get { return (DefaultProfile)Context.Profile; }
  }

  protected new ASP.global_asax ApplicationInstance
  {
    get { return (ASP.global_asax)Context.ApplicationInstance; }
  }

  protected void Page_Load(object sender, EventArgs e)
  {
    LS.User.Current().CheckUserWebsiteAccess();
    LS.WS.TicketNotes.Load(sender, e, ref Notes, ref Ticketdata, ref Subtype, ref MaxNotesPerPage, ref IsAgent, ref ShowInternal);
  }
}
