namespace ASP
{
    using System.Data;
    using System.Web;
    using System.Web.UI;

    /// <summary>
    /// The parts of the compiled ~/configuration/HelpdeskUsers/HelpdeskUsersActions.aspx that 010_ASP
    /// lacks: its constructor, its file dependencies and its content, the members of the role that
    /// roleid names, with the users and domains to pick a new member from.
    /// </summary>
    public partial class configuration_helpdeskusers_helpdeskusersactions_aspx
    {
        private static object __fileDependencies;

        public configuration_helpdeskusers_helpdeskusersactions_aspx()
        {
            this.AppRelativeVirtualPath = "~/configuration/HelpdeskUsers/HelpdeskUsersActions.aspx";
            __fileDependencies = this.GetWrappedFileDependencies(new[] { this.AppRelativeVirtualPath });
        }

        private void __BuildControlTree(configuration_helpdeskusers_helpdeskusersactions_aspx __ctrl)
        {
            __ctrl.SetRenderMethodDelegate(this.__Render);
        }

        private void __Render(HtmlTextWriter __w, Control parameterContainer)
        {
            // A missing or unparsable roleid leaves roleId at 0.
            int.TryParse(Request["roleid"], out var roleId);
            // Nothing is written for any other action, or for a role id not in the cached roles.
            if (Request["action"] != "rolemembers" || !LS.Controllers.WebroleController.GetCachedWebRoles().TryGetValue(roleId, out var role))
            {
                return;
            }

            __w.Write("<h3>" + HttpUtility.HtmlEncode(role.Name) + "</h3>\r\n<ul id=\"rolemembers\">");
            foreach (var member in role.Members)
            {
                __w.Write("<li>" + HttpUtility.HtmlEncode(member) + "</li>");
            }

            // The hidden roleid is the parsed number, not the raw request text.
            __w.Write("</ul>\r\n<form id=\"addrolememberform\" method=\"post\" action=\"HelpdeskUsersActions.aspx?action=addrolemember\">\r\n<input type=\"hidden\" name=\"roleid\" value=\"" + roleId + "\" />\r\n<select id=\"userdomain\">");
            foreach (DataRow domain in userdoms.Rows)
            {
                __w.Write("<option>" + HttpUtility.HtmlEncode(domain["userdomain"]) + "</option>");
            }

            __w.Write("</select>\r\n<input name=\"member\" list=\"users\" />\r\n<datalist id=\"users\">");
            foreach (DataRow user in data.Rows)
            {
                __w.Write("<option value=\"" + HttpUtility.HtmlAttributeEncode(user["userdomain"] + "\\" + user["username"]) + "\">" + HttpUtility.HtmlEncode(user["name"]) + "</option>");
            }

            __w.Write("</datalist>\r\n</form>\r\n");
        }
    }
}
