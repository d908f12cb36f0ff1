/*
 * Page code-behind that hands its whole load step to a shared template-actions handler.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class helpdesk_TicketTemplateActions : LS.NoViewStatePage
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // Unlike the page event, this call passes no sender or event arguments.
        LS.CF.Helpdesk.TicketTemplateActions.Load();
    }
}
