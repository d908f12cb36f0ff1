using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace ASP
{
    /// <summary>
    /// The content of 022_ASP's fragment of helpdesk/HelpdeskActions.aspx: its path, its source files and
    /// the dialog of the request's action (LS.WS.HelpdeskActions): the ticket number to go to, a note's
    /// text (editnotefrm) or the agents a ticket can be assigned to (frmAssignTicket), forms of 044's designer.
    /// </summary>
    public partial class helpdesk_helpdeskactions_aspx
    {
        private static object __fileDependencies;

        public helpdesk_helpdeskactions_aspx()
        {
            this.AppRelativeVirtualPath = "~/helpdesk/HelpdeskActions.aspx";
            __fileDependencies = __fileDependencies ?? this.GetWrappedFileDependencies(new[] { "~/helpdesk/HelpdeskActions.aspx", "~/helpdesk/HelpdeskActions.aspx.cs" });
        }

        private void __BuildControlTree(helpdesk_helpdeskactions_aspx __ctrl)
        {
            __ctrl.EnableViewState = false;
            var action = HttpContext.Current.Request["action"];
            var form = action == "editnote" ? this.editnotefrm = new HtmlForm { ID = "editnotefrm" }
                : action == "assignticket" ? this.frmAssignTicket = new HtmlForm { ID = "frmAssignTicket" } : new HtmlForm { ID = "jumptoticketfrm" };
            form.SetRenderMethodDelegate((w, c) =>
            {
                if (form == this.editnotefrm)
                {
                    w.Write("<textarea name=\"note\" id=\"note\" rows=\"10\" style=\"width: 450px;\">" + HttpUtility.HtmlEncode(this.strdata) + "</textarea>");
                }
                else if (form == this.frmAssignTicket)
                {
                    w.Write("<label for=\"agentid\">" + LS.Tr.Do("Agent", LS.Tr.TranslationEncoding.HtmlEncode) + "</label> <select name=\"agentid\" id=\"agentid\">");
                    foreach (DataRow agent in LS.WS.HelpdeskActions.Agents().Rows)
                    {
                        w.Write("<option value=\"" + agent["agentid"] + "\">" + HttpUtility.HtmlEncode(agent["name"]) + "</option>");
                    }

                    w.Write("</select>");
                }
                else
                {
                    w.Write("<label for=\"ticketnr\">" + LS.Tr.Do("Ticket nr", LS.Tr.TranslationEncoding.HtmlEncode) + "</label> <input type=\"text\" name=\"ticketnr\" id=\"ticketnr\" />");
                }
            });
            ((IParserAccessor)__ctrl).AddParsedSubObject(form);
        }
    }
}
