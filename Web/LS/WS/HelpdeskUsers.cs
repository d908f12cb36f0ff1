using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using LS.Controllers;
using LS.Models;
using LS.Models.Cloud;

namespace LS.WS
{
    /// <summary>
    /// The users, helpdesk agents (htblagents), teams (htblteams, with their agents in htblagentteams)
    /// and roles of configuration/HelpdeskUsers.
    /// </summary>
    public static class HelpdeskUsers
    {
        /// <summary>
        /// For the page itself: the teams, the roles, the roles of the old role settings (tsysWebRoles)
        /// that still have members, and whether a cloud site is linked. No file of the console names
        /// where tickets are kept, so there are no demo tickets to tell of.
        /// </summary>
        public static void Load(ref DataTable teams, ref Dictionary<int, WebRole> roles, ref DataTable oldWebroles, ref bool hasDemoTickets, ref bool hasCloudConfiguration)
        {
            teams = DB.ExecuteDataset("SELECT teamid, teamname FROM htblteams ORDER BY teamname");
            roles = WebroleController.GetCachedWebRoles();
            oldWebroles = DB.ExecuteDataset("SELECT AuthID, AuthMembers, AuthDescription FROM tsysWebRoles WHERE AuthMembers <> ''");
            hasDemoTickets = false;
            hasCloudConfiguration = CloudConfigOverview.Read() != null;
        }

        /// <summary>
        /// The users, as the request filters them (name, email, username: contains; role; team; active:
        /// 1 or 0, agents only) and sorts them (sort 2 name, 3 e-mail, 4 user name, 7 active, 8 agent
        /// first; order asc or desc), each with its agent (agentid, active), e-mail (emails), an e-mail
        /// address asked for and not approved yet (requestedemail), aduser 1 for a user of a domain,
        /// and its teams; their count; the agents' teams (DsTeams) and all teams; the roles; the
        /// agents the licence allows (none, as no key is verified) and the active ones; the users whose
        /// e-mail address awaits approval, as HTML.
        /// </summary>
        public static void Users(ref DataTable users, ref DataTable teams, ref int count, ref Dictionary<int, WebRole> roles, ref int agentLicenses, ref int agentLicensesUsed,
            ref bool agentTrial, ref DataTable allTeams, ref string awaitingApproval)
        {
            var request = HttpContext.Current.Request;
            var sort = new Dictionary<string, string> { { "2", "u.name" }, { "3", "u.email" }, { "4", "u.username" }, { "7", "a.active" }, { "8", "a.agentid" } };
            Func<string, object> like = name => string.IsNullOrEmpty(request[name]) ? null : "%" + request[name] + "%";
            users = DB.ExecuteDataset("SELECT u.userid, u.name, u.username, u.userdomain, u.roleid, u.email AS emails, u.requestedemail, CASE WHEN u.userdomain <> '' THEN 1 ELSE 0 END AS aduser, a.agentid, a.active"
                + " FROM htblusers u LEFT JOIN htblagents a ON a.userid = u.userid WHERE (@name IS NULL OR u.name LIKE @name) AND (@email IS NULL OR u.email LIKE @email)"
                + " AND (@username IS NULL OR u.username LIKE @username) AND (@role IS NULL OR u.roleid = @role) AND (@active IS NULL OR a.active = @active)"
                + " AND (@team IS NULL OR a.agentid IN (SELECT agentid FROM htblagentteams WHERE teamid = @team))"
                + " ORDER BY " + (sort.TryGetValue(request["sort"] ?? string.Empty, out var column) ? column + (request["order"] == "desc" ? " DESC" : string.Empty) + ", " : string.Empty) + "u.name",
                DB.NewDBParameter("@name", like("name")), DB.NewDBParameter("@email", like("email")), DB.NewDBParameter("@username", like("username")),
                DB.NewDBParameter("@role", int.TryParse(request["role"], out var role) && role > 0 ? role : null), DB.NewDBParameter("@active", request["active"] == "1" || request["active"] == "0" ? request["active"] == "1" : null),
                DB.NewDBParameter("@team", int.TryParse(request["team"], out var team) && team > 0 ? team : null));
            teams = DB.ExecuteDataset("SELECT l.agentid, t.teamid, t.teamname FROM htblagentteams l JOIN htblteams t ON t.teamid = l.teamid ORDER BY t.teamname");
            users.Columns.Add("teams");
            foreach (DataRow user in users.Rows)
            {
                user["teams"] = string.Join(", ", teams.AsEnumerable().Where(link => link["agentid"].Equals(user["agentid"])).Select(link => HttpUtility.HtmlEncode(link["teamname"])));
            }

            count = users.Rows.Count;
            roles = WebroleController.GetCachedWebRoles();
            agentLicenses = 0;
            agentLicensesUsed = Convert.ToInt32(DB.ExecuteScalar("SELECT COUNT(1) FROM htblagents WHERE active = 1"));
            agentTrial = false;
            allTeams = DB.ExecuteDataset("SELECT teamid, teamname FROM htblteams ORDER BY teamname");
            awaitingApproval = string.Concat(users.AsEnumerable().Where(user => string.IsNullOrEmpty(user["emails"] as string) && !string.IsNullOrEmpty(user["requestedemail"] as string))
                .Select(user => "<p data-uid=\"" + user["userid"] + "\">" + HttpUtility.HtmlEncode(user["name"]) + ": " + HttpUtility.HtmlEncode(user["requestedemail"]) + "</p>"));
        }
    }
}
