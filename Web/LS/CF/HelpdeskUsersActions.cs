using System;
using System.Data;
using System.Web;
using LS.Controllers;
using LS.Enums;

namespace LS.CF
{
    /// <summary>
    /// The actions of configuration/HelpdeskUsers (HelpdeskUsersActions.aspx) on users, agents and
    /// role members.
    /// </summary>
    public static class HelpdeskUsersActions
    {
        /// <summary>
        /// action=rolemembers (not posted): the page's list of the role's members, with the users
        /// (data) and their domains (userdoms) to pick a member from. Posted, each answers as JSON
        /// (Error, Emsg): deluser removes a user (id) with its agent, but not the signed-in user;
        /// setrole gives a user a role (roleid, 0 for none); promote makes a user an agent or an
        /// agent a user (agent=1 is one now); agentactivity sets an agent active or not (active=1);
        /// addrolemember and delrolemember add or end the membership of member in roleid. An unknown
        /// user, agent or role is refused.
        /// </summary>
        public static void Load(object sender, EventArgs e, ref DataTable data, ref DataTable userdoms)
        {
            User.Current().CheckRoleRedirect(Permission.EditRoles);
            var request = HttpContext.Current.Request;
            if (request.HttpMethod != "POST")
            {
                data = DB.ExecuteDataset("SELECT userid, name, userdomain, username FROM htblusers ORDER BY name");
                userdoms = DB.ExecuteDataset("SELECT DISTINCT userdomain FROM htblusers WHERE userdomain <> '' ORDER BY userdomain");
                return;
            }

            int.TryParse(request.Form["id"], out var id);
            int.TryParse(request.Form["roleid"], out var role);
            var user = DB.NewDBParameter("@id", id);
            var known = Convert.ToInt32(DB.ExecuteScalar("SELECT COUNT(1) FROM htblusers WHERE userid = @id", user)) > 0;
            var members = ((configuration_HelpdeskUsers_HelpdeskUsersActions)sender).RoleMemberController;
            string refused = null;
            switch (request["action"])
            {
                case "deluser":
                    refused = !known ? "The user was not found." : id.ToString() == User.Current().UserId ? "You cannot delete yourself." : null;
                    Run(refused, "DELETE FROM htblagents WHERE userid = @id; DELETE FROM htblusers WHERE userid = @id", id, null);
                    break;
                case "setrole":
                    refused = !known ? "The user was not found." : role != 0 && !WebroleController.GetCachedWebRoles().ContainsKey(role) ? "The role was not found." : null;
                    Run(refused, "UPDATE htblusers SET roleid = @value WHERE userid = @id", id, role == 0 ? null : role);
                    break;
                case "promote":
                    refused = !known ? "The user was not found." : null;
                    Run(refused, request.Form["agent"] == "1" ? "DELETE FROM htblagents WHERE userid = @id" : "INSERT INTO htblagents (userid, active) SELECT @id, 1 WHERE NOT EXISTS (SELECT 1 FROM htblagents WHERE userid = @id)", id, null);
                    break;
                case "agentactivity":
                    refused = DB.Execute("UPDATE htblagents SET active = @value WHERE userid = @id", DB.NewDBParameter("@id", id), DB.NewDBParameter("@value", request.Form["active"] == "1")) == 0 ? "The agent was not found." : null;
                    break;
                case "addrolemember":
                    refused = members.AddMember(role, request.Form["member"]);
                    break;
                case "delrolemember":
                    refused = members.RemoveMember(role, request.Form["member"]);
                    break;
                default:
                    refused = "Unknown action.";
                    break;
            }

            General.Answer(refused);
        }

        private static void Run(string refused, string sql, int id, object value)
        {
            if (refused == null)
            {
                DB.Execute(sql, DB.NewDBParameter("@id", id), DB.NewDBParameter("@value", value));
            }
        }
    }
}
