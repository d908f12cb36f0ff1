namespace ASP
{
    using System.Data;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;

    /// <summary>
    /// The compiled ~/configuration/HelpdeskUsers/Default.aspx that 010_ASP's object factory names and
    /// no file holds: user access and roles, with the roles and their members, the teams, the old role
    /// settings still to move and the users (CurrentUsers.aspx, executed into the page).
    /// </summary>
    public class configuration_helpdeskusers_default_aspx : global::configuration_HelpdeskUsers_Default, IHttpHandler, IRequiresSessionState
    {
        public configuration_helpdeskusers_default_aspx()
        {
            this.AppRelativeVirtualPath = "~/configuration/HelpdeskUsers/Default.aspx";
        }

        protected override void FrameworkInitialize()
        {
            base.FrameworkInitialize();
            this.SetRenderMethodDelegate(this.__Render);
        }

        public override int GetTypeHashCode()
        {
            return -2119573013;
        }

        /// <summary>
        /// This page holds full session state, unlike CurrentUsers.aspx, which only reads it.
        /// </summary>
        public override void ProcessRequest(HttpContext context)
        {
            base.ProcessRequest(context);
        }

        private void __Render(HtmlTextWriter __w, Control parameterContainer)
        {
            __w.Write("<!DOCTYPE html>\r\n<html>\r\n<head><title>User Access &amp; Roles | Configuration</title></head>\r\n<body>\r\n");
            // The warning appears only while roles of the old settings still have members.
            if (OldWebroles.Rows.Count > 0)
            {
                __w.Write("<p class=\"error\" id=\"oldwebroles\">Roles of the old settings still have members: ");
                foreach (DataRow role in OldWebroles.Rows)
                {
                    __w.Write(HttpUtility.HtmlEncode(role["AuthDescription"]) + " (" + HttpUtility.HtmlEncode(role["AuthMembers"]) + ") ");
                }

                __w.Write("</p>\r\n");
            }

            if (HasCloudConfiguration)
            {
                __w.Write("<p id=\"cloudusers\">The installation is linked with a Cloud site.</p>\r\n");
            }

            __w.Write("<table class=\"configtable\" id=\"roles\">\r\n<tr><th>Role</th><th>Members</th></tr>\r\n");
            foreach (var role in DsRoles.Values)
            {
                __w.Write("<tr><td><a class=\"rolemembers\" href=\"HelpdeskUsersActions.aspx?action=rolemembers&amp;roleid=" + role.RoleID + "\">" + HttpUtility.HtmlEncode(role.Name) + "</a></td><td>"
                    + HttpUtility.HtmlEncode(string.Join(", ", role.Members)) + "</td></tr>\r\n");
            }

            __w.Write("</table>\r\n<ul id=\"teams\">");
            foreach (DataRow team in DsTeams.Rows)
            {
                __w.Write("<li data-id=\"" + team["teamid"] + "\">" + HttpUtility.HtmlEncode(team["teamname"]) + "</li>");
            }

            __w.Write("</ul>\r\n<div id=\"currentusers\">\r\n");
            // __w is flushed first so that the markup written so far comes before the executed
            // page's output.
            __w.Flush();
            // Url.Query keeps its leading "?", or is empty. The sort and filter values therefore
            // reach CurrentUsers.aspx unchanged.
            this.Server.Execute("CurrentUsers.aspx" + this.Request.Url.Query);
            __w.Write("</div>\r\n</body>\r\n</html>\r\n");
        }
    }
}
