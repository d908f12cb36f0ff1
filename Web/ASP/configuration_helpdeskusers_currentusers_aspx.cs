namespace ASP
{
    using System.Data;
    using System.Linq;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using LS;

    /// <summary>
    /// The compiled ~/configuration/HelpdeskUsers/CurrentUsers.aspx that 010_ASP's object factory names
    /// and no file holds: 038_part's markup (CurrentUsers.aspx), the table of users with its filters,
    /// written as that markup writes it.
    /// </summary>
    public class configuration_helpdeskusers_currentusers_aspx : global::configuration_HelpdeskUsers_CurrentUsers, IHttpHandler, IReadOnlySessionState
    {
        public configuration_helpdeskusers_currentusers_aspx()
        {
            this.AppRelativeVirtualPath = "~/configuration/HelpdeskUsers/CurrentUsers.aspx";
        }

        protected override void FrameworkInitialize()
        {
            base.FrameworkInitialize();
            // The page writes plain markup through its render delegate and has no server controls.
            // It keeps no view state and skips event validation.
            this.EnableViewState = false;
            this.EnableEventValidation = false;
            // UTF-8 is set here, before any output.
            this.Response.ContentEncoding = System.Text.Encoding.UTF8;
            this.SetRenderMethodDelegate(this.__Render);
        }

        public override int GetTypeHashCode()
        {
            // This is a fixed number for this page type. ASP.NET compares it to check that posted
            // view state belongs to this page.
            return 1590329281;
        }

        public override void ProcessRequest(HttpContext context)
        {
            base.ProcessRequest(context);
        }

        private void __Render(HtmlTextWriter __w, Control parameterContainer)
        {
            var prefix = General.PathPrefix();
            string Enc(object value) => HttpUtility.HtmlEncode(value);
            // Request["sort"] holds a one-character column number. The matching header gets
            // "sorting_" plus the encoded order, so sort=3&order=asc marks the E-mail header
            // "sorting_asc".
            string Sorting(string column) => Request["sort"] == column ? "sorting_" + Enc(Request["order"]) : string.Empty;
            string Icon(string image, string attributes = "width=\"16\" height=\"16\"") => "<img alt=\"\" src=\"" + prefix + "images/" + image + "\" " + attributes + "/>";
            __w.Write("<table class=\"configtable\" id=\"tblusers\" data-ctsecret=\"" + Enc(LS.User.Current().ConfigTableSecret) + "\">\r\n<thead>\r\n<tr style=\"background-image: url('" + prefix + "images/topbar.png');\">\r\n"
                + "<th class=\"lock\"></th><th class=\"dummy\"></th>");
            // Each entry is "number:label". Substring(0, 1) takes the number and Substring(2) the
            // label, so "4:Userdomain\\Username" gives "4" and "Userdomain\Username". This split
            // only works for one-digit numbers.
            foreach (var column in new[] { "2:Name", "3:E-mail", "4:Userdomain\\Username" })
            {
                __w.Write("<th style=\"cursor: pointer\" class=\"agentsort " + Sorting(column.Substring(0, 1)) + "\">" + column.Substring(2) + "</th>");
            }

            // The override notice is hidden unless at least one role has a member. The table has
            // 15 columns: lock, id, 3 text columns, Role, Teams, Active, Change Function and 6
            // blank ones. The filter row, the dummy row and every user row must keep that count.
            __w.Write("<th style=\"min-width: 150px;\">Role<span class=\"groupsoverride\" style=\"color: #ff0000; " + (LS.Controllers.WebroleController.GetCachedWebRoles().Any(x => x.Value.Members.Count > 0) ? string.Empty : "display: none;")
                + "\">&nbsp;(Overridden by Windows groups/user settings)</span></th><th>Teams</th><th style=\"cursor: pointer\" class=\"agentsort " + Sorting("7") + "\">Active</th>"
                + "<th style=\"cursor: pointer; white-space: nowrap;\" class=\"agentsort " + Sorting("8") + "\">Change Function</th>" + string.Concat(Enumerable.Repeat("<th width=\"16\"></th>", 6)) + "\r\n</tr>\r\n<tr>\r\n"
                + "<th class=\"lock\">&nbsp;</th><th class=\"dummy\"></th><th><input type=\"text\" class=\"filtercol\" id=\"namefilter\" value=\"" + Enc(Request["name"]) + "\"></th>"
                + "<th><input type=\"text\" class=\"filtercol\" id=\"emailfilter\" value=\"" + Enc(Request["email"]) + "\"></th><th><input type=\"text\" class=\"filtercol\" id=\"usernamefilter\" value=\"" + Enc(Request["username"]) + "\"></th>"
                + "<th><select id=\"permissionfilter\" class=\"selectfilter\" style=\"width: 100%\"><option value=\"0\">None Selected...</option>");
            // Value 0 means no role filter. A role is selected when Request["role"] equals its id
            // as text.
            foreach (var role in DsRoles)
            {
                __w.Write("<option value=\"" + role.Value.RoleID + "\" " + (Request["role"] == role.Value.RoleID.ToString() ? "selected" : string.Empty) + ">" + Enc(role.Value.Name) + "</option>");
            }

            __w.Write("</select></th>\r\n<th><select class=\"selectfilter\" id=\"teamfilter\" style=\"width: 100%\"><option value=\"0\" >None Selected...</option>");
            foreach (DataRow team in DsAllTeams.Rows)
            {
                __w.Write("<option value=\"" + Enc(team["teamid"]) + "\" " + (team["teamid"].ToString() == Request["team"] ? "selected" : string.Empty) + ">" + Enc(team["teamname"]) + "</option>");
            }

            // -1 stands for both. The first option, Both, stays selected when Request["active"] is
            // neither "1" nor "0".
            __w.Write("</select></th>\r\n<th><select class=\"selectfilter\" id=\"activefilter\" style=\"width: 50px\"><option value=\"-1\">Both</option><option " + (Request["active"] == "1" ? "selected" : string.Empty)
                + " value=\"1\">Yes</option><option " + (Request["active"] == "0" ? "selected" : string.Empty) + " value=\"0\">No</option></select></th>\r\n"
                + string.Concat(Enumerable.Repeat("<th></th>", 5)) + "<th width=\"16\"></th><th width=\"16\"></th>\r\n</tr>\r\n<tr class=\"dummy\">" + string.Concat(Enumerable.Repeat("<th></th>", 13))
                + "<th width=\"16\"></th><th width=\"16\"></th></tr>\r\n</thead>\r\n<tbody>\r\n");
            foreach (DataRow row in DsUsers.Rows)
            {
                // A user counts as an agent only when agentid is not DBNull.
                bool isAgent = row["agentid"] != System.DBNull.Value;
                bool isAdUser = row["aduser"].ToString() == "1";
                // The built-in admin has domain ".." and username "unauthenticated", compared
                // without case.
                bool isBuiltInAdmin = row["userdomain"].ToString() == ".." && row["username"].ToString().ToLower() == "unauthenticated";
                // Both username and domain must be non-empty. Without them the row has no role
                // select and no promote button, and it offers the merge link instead.
                bool hasName = !string.IsNullOrEmpty(row["username"].ToString()) && !string.IsNullOrEmpty(row["userdomain"].ToString());
                var id = Enc(row["userid"]);
                // The casts of row["active"] run only for agents, because isAgent is tested first.
                // An inactive agent gets a pink row. A non-agent gets user3.png when it has both a
                // role and a domain, and user.png otherwise.
                __w.Write("<tr " + (isAgent && !(bool)row["active"] ? "style=\"background-color: #ffefef\"" : string.Empty) + ">\r\n<td class=\"lock\">"
                    + Icon(isAgent ? ((bool)row["active"] ? "agent.png" : "agent_disabled.png") : !string.IsNullOrEmpty(row["roleid"].ToString()) && row["userdomain"].ToString() != string.Empty ? "user3.png" : "user.png", "class=\"usericon\" width=\"16\" height=\"16\"")
                    + "</td>\r\n<td axis=\"userid\" class=\"dummy lock\">" + id + "</td>\r\n");
                // Directory users link to user.aspx by domain and username, with the username
                // URL-encoded and then HTML-encoded. Every other user, the built-in admin
                // included, links to hduser.aspx by user id.
                if (isAdUser && !isBuiltInAdmin)
                {
                    var link = "<a href=\"" + prefix + "user.aspx?username=" + Enc(HttpUtility.UrlEncode(row["username"].ToString())) + "&userdomain=" + Enc(row["userdomain"]) + "\" class=\"popup\" rel=\"u||" + Enc(row["userdomain"]) + "||" + Enc(row["username"]) + "\">";
                    // With no email but a requested one, the cell shows an icon that carries the
                    // requested address instead of the text.
                    __w.Write("<td class=\"lock uname\">" + link + Enc(row["name"]) + "</a></td>\r\n<td class=\"lock\">"
                        + (row["emails"].ToString() == string.Empty && row["requestedemail"].ToString() != string.Empty
                            ? "<img data-uid=\"" + row["userid"] + "\" data-email=\"" + Enc(row["requestedemail"]) + "\" data-client=\"1\" class=\"validateemailrequest\" alt=\"\" src=\"" + prefix + "images/evinformation.png\" width=\"16\" height=\"16\" title=\"Requested email: " + Enc(row["requestedemail"]) + "\"/>"
                            : Enc(row["emails"]))
                        + "</td>\r\n<td class=\"lock\">" + link + Enc(row["userdomain"]) + "\\" + Enc(row["username"]) + "</a></td>\r\n");
                }
                else
                {
                    // The built-in admin shows "Built-in admin" instead of its domain and name.
                    // The backslash is written only when the domain is non-empty.
                    __w.Write("<td class=\"lock uname\"><a href=\"" + prefix + "hduser.aspx?uid=" + id + "\" class=\"popup\" rel=\"hdu||" + id + "\">" + Enc(row["name"]) + "</a></td>\r\n<td axis=\"email\" class=\"lock\">" + Enc(row["emails"])
                        + "</td>\r\n<td axis=\"username\" class=\"lock\">" + (row["userdomain"].ToString() != ".." && row["username"].ToString().ToLower() != "unauthenticated"
                            ? Enc(row["userdomain"]) + (row["userdomain"].ToString() != string.Empty ? "\\" : string.Empty) + Enc(row["username"]) : "Built-in admin") + "</td>\r\n");
                }

                // The built-in admin gets no role select.
                if (hasName && isBuiltInAdmin)
                {
                    __w.Write("<td class=\"lock\" style=\"white-space: nowrap;\">Everything Allowed</td>\r\n");
                }
                else if (hasName)
                {
                    __w.Write("<td><select class=\"permissionselect\" title=\"permissionselect\" name=\"permissionselect\" style=\"font-size:11px;width: 100%\"><option value=\"0\">None selected...</option>");
                    foreach (var role in DsRoles)
                    {
                        __w.Write("<option value=\"" + role.Value.RoleID + "\"" + (role.Value.RoleID.ToString() == row["roleid"].ToString() ? " selected='selected'" : string.Empty) + ">" + Enc(role.Value.Name) + "</option>");
                    }

                    __w.Write("</select></td>\r\n");
                }
                else
                {
                    __w.Write("<td class=\"lock\"></td>\r\n");
                }

                // The delete link is left out of the current user's own row.
                __w.Write("<td class=\"lock\">" + (isAgent ? "<a href=\"#\" class=\"changeteams\">" + row["teams"] + "</a>" : string.Empty) + "</td>\r\n<td class=\"lock\">"
                    + (isAgent ? "<input class=\"agentactivity\" data-id=\"" + id + "\" type=\"checkbox\" " + (bool.Parse(row["active"].ToString()) ? "checked=\"checked\"" : string.Empty) + " />" : string.Empty) + "</td>\r\n<td class=\"lock\">"
                    + (hasName ? "<a class=\"btn promote\" href=\"#\" style=\"width: 100%; *width: auto;box-sizing: border-box;\" data-id=\"" + id + "\" data-agent=\"" + (isAgent ? "1" : "0") + "\">" + (isAgent ? "Make User" : "Make Agent") + "</a>" : string.Empty)
                    + "</td>\r\n<td class=\"lock secondlast\">" + (isAgent ? "<a href=\"#\" class=\"copyfromagent\" title=\"Copy agent configuration\">" + Icon("user_copy.png") + "</a>" : string.Empty)
                    + "</td>\r\n<td class=\"lock secondlast\">" + (isAgent ? "<a href=\"#\" class=\"transferfromagent\" title=\"Transfer to this agent\">" + Icon("agent_transfer.png") + "</a>" : string.Empty)
                    + "</td>\r\n<td class=\"lock secondlast\"><a href=\"#\" rel=\"" + id + "\" class=\"transferfromuser\" title=\"Transfer to this user\">" + Icon("user_transfer.png") + "</a></td>\r\n<td class=\"lock\" >"
                    + (hasName ? string.Empty : "<a href=\"#\" class=\"mergewithaduser\" rel=\"" + id + "\" title=\"Merge with Active Directory or workgroup user\">" + Icon("user_win.png", string.Empty) + "</a>")
                    + "</td>\r\n<td class=\"lock secondlast\"><a href=\"#\" class=\"editagentdata\" rel=\"" + id + "\" title=\"Edit user\">" + Icon("edit.png", string.Empty) + "</a></td>\r\n<td style=\"text-align: center;\" class=\"lock\">"
                    + (row["userid"].ToString() != LS.User.Current().UserId ? "<a href=\"" + prefix + "configuration/HelpdeskUsers/HelpdeskUsersActions.aspx\" rel=\"deluser\" class=\"table-action-deletelink\"><img src=\"" + prefix + "images/delete16.png\" width=\"16\" height=\"16\"/></a>" : string.Empty)
                    + "</td>\r\n</tr>\r\n");
            }

            // After the users comes an empty dummy row with the same 15 cells. The hidden
            // paragraphs pass the counts to the page. The license count is written as "inf" during
            // an agent trial.
            __w.Write("<tr class=\"dummy lock\"><td class=\"lock\">" + Icon("agent.png") + "</td><td axis=\"userid\" class=\"dummy lock\"></td><td axis=\"name\"></td><td axis=\"email\"></td><td axis=\"username\"></td><td></td>"
                + "<td class=\"lock\"><a href=\"#\" class=\"changeteams\">" + Icon("edit.png", "style=\"margin-left: 11px;\" width=\"16\" height=\"16\"") + "</a></td><td class=\"lock\"></td><td class=\"lock\"></td>"
                + "<td class=\"lock secondlast\"><a href=\"#\" class=\"dupagecopyfromagentntconfig\">" + Icon("user_copy.png") + "</a></td><td class=\"lock secondlast\"><a href=\"#\" class=\"transferfromagent\" title=\"Transfer to this agent\">" + Icon("agent_transfer.png") + "</a></td>"
                + "<td class=\"lock secondlast\"><a href=\"#\" class=\"transferfromuser\" title=\"Transfer to this user\">" + Icon("user_transfer.png") + "</a></td><td class=\"lock secondlast\"></td><td class=\"lock secondlast\"></td>"
                + "<td style=\"text-align: center;\" class=\"lock\"><a href=\"" + prefix + "configuration/HelpdeskUsers/HelpdeskUsersActions.aspx\" rel=\"deluser\" class=\"table-action-deletelink\"><img src=\"" + prefix + "images/delete16.png\" width=\"16\" height=\"16\"/></a></td></tr>\r\n"
                + "</tbody>\r\n</table>\r\n\r\n<p style=\"display: none;\" id=\"countagents\">" + count + "</p>\r\n<p style=\"display: none;\" id=\"agentlicenses\">" + (agenttrial ? "inf" : agentlicenses.ToString())
                + "</p>\r\n<p style=\"display: none;\" id=\"activeagents\">" + agentlicensesused + "</p>\r\n<div style=\"display: none;\" id=\"awaitingapprovalhidden\">\r\n    " + awaitingapproval + "\r\n</div>");
        }
    }
}
