using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using LS.Enums;

namespace LS.WS
{
    /// <summary>
    /// The helpdesk's tickets (htbltickets) and their notes (htblnotes; notetype 1 internal, seen by
    /// agents only). A user sees a ticket as its agent (any agent) or as its client (userid).
    /// </summary>
    public static class TicketNotes
    {
        /// <summary>
        /// The ticket of the query's tid with its notes, newest first: MaxNotesPerPage of them (the query's
        /// max when positive), those that Subtype (subtype: 0 all, 1 public, 2 internal) and ShowInternal
        /// (an agent's, unless internal=0) leave. An unknown ticket, or one the user may not see, is answered 404.
        /// </summary>
        public static void Load(object sender, EventArgs e, ref DataTable notes, ref DataTable ticketdata, ref int subtype, ref int maxNotesPerPage, ref bool isAgent, ref bool showInternal)
        {
            var request = HttpContext.Current.Request;
            ticketdata = Ticket(int.TryParse(request["tid"], out var tid) ? tid : 0);
            isAgent = User.Current().IsAgent();
            showInternal = isAgent && request["internal"] != "0";
            subtype = int.TryParse(request["subtype"], out var value) ? value : 0;
            maxNotesPerPage = int.TryParse(request["max"], out value) && value > 0 ? value : maxNotesPerPage;
            notes = Notes(tid, 0, showInternal, subtype, maxNotesPerPage);
        }

        /// <summary>
        /// The ticket's row (with its client's and agent's names) for the signed-in user; answers 404 when there is none.
        /// </summary>
        public static DataTable Ticket(int tid)
        {
            var user = User.Current();
            var ticket = DB.ExecuteDataset("SELECT t.*, u.name AS clientname, a.name AS agentname FROM htbltickets t LEFT JOIN htblusers u ON u.userid = t.userid LEFT JOIN htblagents g ON g.agentid = t.agentid LEFT JOIN htblusers a ON a.userid = g.userid WHERE t.ticketid = @tid",
                DB.NewDBParameter("@tid", tid));
            if (ticket.Rows.Count == 0 || !(user.IsAgent() || ticket.Rows[0]["userid"].ToString() == user.UserId))
            {
                General.NotFound("The ticket was not found.");
            }

            return ticket;
        }

        /// <summary>
        /// A ticket's notes (noteid: that one alone), newest first, with their writers' names.
        /// </summary>
        public static DataTable Notes(int tid, int noteid, bool showInternal, int subtype, int max)
        {
            return DB.ExecuteDataset($"SELECT TOP {max} n.noteid, n.note, n.notetype, n.date, u.name FROM htblnotes n LEFT JOIN htblusers u ON u.userid = n.userid WHERE n.ticketid = @tid AND (@noteid = 0 OR n.noteid = @noteid)"
                + " AND (@internal = 1 OR n.notetype = 0) AND (@subtype = 0 OR n.notetype = @subtype - 1) ORDER BY n.date DESC, n.noteid DESC",
                DB.NewDBParameter("@tid", tid), DB.NewDBParameter("@noteid", noteid), DB.NewDBParameter("@internal", showInternal ? 1 : 0), DB.NewDBParameter("@subtype", subtype));
        }

        /// <summary>
        /// Records a change of a ticket in its history (htblHistory), which the ticket's agent is notified of.
        /// </summary>
        internal static void History(int tid, string description)
        {
            DB.Execute("INSERT INTO htblHistory (ticketid, userid, date, description) VALUES (@tid, @user, @date, @description)",
                DB.NewDBParameter("@tid", tid), DB.NewDBParameter("@user", User.Current().UserId), DB.NewDBParameter("@date", DateTime.Now), DB.NewDBParameter("@description", description));
        }
    }

    /// <summary>
    /// The dialogs of helpdesk/HelpdeskActions.aspx, by action: jumptoticket (the ticket number to go
    /// to; posted ticketnr, answered {Error false, Emsg the ticket's id} or the refusal), editnote
    /// (noteid: the note's text in strdata, an internal one for agents only; posted note, saved),
    /// notificationschecked (posted when the notifications panel opens: the agent's notifications
    /// checked) and assignticket (tid; posted agentid, the ticket's agent, by an agent). Posts answer as JSON.
    /// </summary>
    public static class HelpdeskActions
    {
        public static void Load(object sender, EventArgs e, ref string strdata)
        {
            var request = HttpContext.Current.Request;
            var post = request.HttpMethod == "POST";
            int.TryParse(request["tid"], out var tid);
            switch (request["action"])
            {
                case "jumptoticket":
                    if (post)
                    {
                        var known = int.TryParse(request["ticketnr"], out tid) && DB.ExecuteDataset("SELECT ticketid FROM htbltickets WHERE ticketid = @tid AND (@agent = 1 OR CAST(userid AS nvarchar(50)) = @user)",
                            DB.NewDBParameter("@tid", tid), DB.NewDBParameter("@agent", User.Current().IsAgent() ? 1 : 0), DB.NewDBParameter("@user", User.Current().UserId)).Rows.Count > 0;
                        General.WriteJson(new { Error = !known, Emsg = known ? tid.ToString() : "This ticket does not exist." });
                    }

                    break;
                case "editnote":
                    var note = DB.ExecuteDataset("SELECT noteid, ticketid, note FROM htblnotes WHERE noteid = @id AND (@internal = 1 OR notetype = 0)",
                        DB.NewDBParameter("@id", request["noteid"]), DB.NewDBParameter("@internal", User.Current().IsAgent() ? 1 : 0));
                    if (note.Rows.Count == 0)
                    {
                        General.Answer("The note was not found.");
                    }

                    tid = (int)note.Rows[0]["ticketid"];
                    TicketNotes.Ticket(tid);
                    strdata = note.Rows[0]["note"] as string;
                    if (post)
                    {
                        DB.Execute("UPDATE htblnotes SET note = @note WHERE noteid = @id", DB.NewDBParameter("@note", request.Form["note"] ?? string.Empty), DB.NewDBParameter("@id", note.Rows[0]["noteid"]));
                        TicketNotes.History(tid, "Note edited");
                        General.Answer(null);
                    }

                    break;
                case "notificationschecked":
                    if (post)
                    {
                        HelpdeskActions2.Check();
                        General.Answer(null);
                    }

                    break;
                case "assignticket":
                    User.Current().CheckRoleRedirect(Permission.HelpdeskAgent);
                    TicketNotes.Ticket(tid);
                    if (post)
                    {
                        var agent = DB.ExecuteScalar("SELECT agentid FROM htblagents WHERE agentid = @agent AND active = 1", DB.NewDBParameter("@agent", request.Form["agentid"]));
                        if (agent != null)
                        {
                            DB.Execute("UPDATE htbltickets SET agentid = @agent WHERE ticketid = @tid", DB.NewDBParameter("@agent", agent), DB.NewDBParameter("@tid", tid));
                            TicketNotes.History(tid, "Ticket assigned");
                        }

                        General.Answer(agent == null ? "Please select an active agent." : null);
                    }

                    break;
            }
        }

        /// <summary>
        /// The version of a user's picture (the directory's, tblADusers.Picture), which the helpdesk master puts
        /// into the picture's address (v=...) so that a changed picture is fetched anew; v=0 without one. Its one
        /// caller passes an empty first value, whose meaning no file shows.
        /// </summary>
        public static string GetUserImageVersion(string unused, string domain, string username)
        {
            var picture = DB.ExecuteScalar("SELECT Picture FROM tblADusers WHERE userdomain = @domain AND username = @username", DB.NewDBParameter("@domain", domain), DB.NewDBParameter("@username", username)) as byte[];
            return "v=" + (picture == null ? "0" : BitConverter.ToString(System.Security.Cryptography.MD5.Create().ComputeHash(picture), 0, 4).Replace("-", string.Empty));
        }

        /// <summary>
        /// The active agents (agentid, name) a ticket can be assigned to.
        /// </summary>
        public static DataTable Agents()
        {
            return DB.ExecuteDataset("SELECT a.agentid, u.name FROM htblagents a JOIN htblusers u ON u.userid = a.userid WHERE a.active = 1 ORDER BY u.name");
        }
    }

    /// <summary>
    /// The agent's notifications (helpdesk/HelpdeskActions2.aspx): the changes (htblHistory) that others
    /// made to the tickets assigned to the agent and that the agent has not checked (htblNotificationsChecked).
    /// action=checknotification answers their count as JSON; clearallnotifications, posted, checks them all.
    /// Posted, bannershown and inactiveagenterror mark the session as having answered the helpdesk master's
    /// banner and its warning to an inactive agent (Session of the same names), which it then no longer shows.
    /// </summary>
    public static class HelpdeskActions2
    {
        internal const string Unchecked = "FROM htblHistory h JOIN htbltickets t ON t.ticketid = h.ticketid JOIN htblagents a ON a.agentid = t.agentid"
            + " WHERE CAST(a.userid AS nvarchar(50)) = @user AND CAST(h.userid AS nvarchar(50)) <> @user AND NOT EXISTS (SELECT 1 FROM htblNotificationsChecked c WHERE c.HistID = h.HistID AND CAST(c.userid AS nvarchar(50)) = @user)";

        public static void Load(object sender, EventArgs e)
        {
            var request = HttpContext.Current.Request;
            var user = DB.NewDBParameter("@user", User.Current().UserId);
            if (request["action"] == "checknotification")
            {
                General.WriteJson(new { Count = Convert.ToInt32(DB.ExecuteScalar("SELECT COUNT(1) " + Unchecked, user)) });
            }

            if ((request["action"] == "bannershown" || request["action"] == "inactiveagenterror") && request.HttpMethod == "POST")
            {
                HttpContext.Current.Session[request["action"]] = true;
                General.Answer(null);
            }

            if (request["action"] == "clearallnotifications" && request.HttpMethod == "POST")
            {
                Check();
                General.Answer(null);
            }
        }

        /// <summary>
        /// Records the agent's notifications as checked (htblNotificationsChecked), so that none is counted.
        /// </summary>
        internal static void Check()
        {
            DB.Execute("INSERT INTO htblNotificationsChecked (HistID, userid, date) SELECT h.HistID, @user, @date " + Unchecked, DB.NewDBParameter("@user", User.Current().UserId), DB.NewDBParameter("@date", DateTime.Now));
        }

        /// <summary>
        /// The ticket list's filter tabs (helpdesk/Tickets.aspx?fid=N) that the user last had open, the latest
        /// first, which the helpdesk master's shortcut to the ticket list goes back to. The ticket list and its
        /// filters are in no file of the first commit, so no tab was opened: the list holds its first tab, 0.
        /// </summary>
        public static List<int> GetPrevTabs()
        {
            return new List<int> { 0 };
        }
    }

    /// <summary>
    /// Prints a ticket (helpdesk/PrintPreview.aspx?tid=N, with id=M one of its notes alone).
    /// </summary>
    public static class PrintPreview
    {
        public static void Load(object sender, EventArgs e, ref int id, ref int ticketid)
        {
            var request = HttpContext.Current.Request;
            ticketid = int.TryParse(request["tid"], out var value) ? value : 0;
            id = int.TryParse(request["id"], out value) ? value : 0;
            TicketNotes.Ticket(ticketid);
        }
    }
}

namespace LS.CF.Helpdesk
{
    /// <summary>
    /// The ticket templates (htblTicketTemplates): listed as JSON; posted, action=savetemplate (id, 0
    /// or none for a new one; name and subject required) and deletetemplate (id). Agents only.
    /// </summary>
    public static class TicketTemplateActions
    {
        public static void Load()
        {
            User.Current().CheckRoleRedirect(Permission.HelpdeskAgent);
            var request = HttpContext.Current.Request;
            int.TryParse(request["id"], out var id);
            var exists = id == 0 || DB.ExecuteScalar("SELECT templateid FROM htblTicketTemplates WHERE templateid = @id", DB.NewDBParameter("@id", id)) != null;
            if (request.HttpMethod != "POST")
            {
                General.WriteJson(DB.ExecuteDataset("SELECT templateid, name, subject, description FROM htblTicketTemplates ORDER BY name").AsEnumerable()
                    .Select(r => new { Id = r["templateid"], Name = r["name"], Subject = r["subject"], Description = r["description"] as string }));
            }

            var form = request.Form;
            var refused = !exists ? "The template was not found."
                : request["action"] == "savetemplate" && (string.IsNullOrWhiteSpace(form["name"]) || string.IsNullOrWhiteSpace(form["subject"])) ? "Please enter a name and a subject." : null;
            if (refused == null && request["action"] == "deletetemplate")
            {
                DB.Execute("DELETE FROM htblTicketTemplates WHERE templateid = @id", DB.NewDBParameter("@id", id));
            }
            else if (refused == null && request["action"] == "savetemplate")
            {
                DB.Execute(id == 0 ? "INSERT INTO htblTicketTemplates (name, subject, description) VALUES (@name, @subject, @description)" : "UPDATE htblTicketTemplates SET name = @name, subject = @subject, description = @description WHERE templateid = @id",
                    DB.NewDBParameter("@name", form["name"].Trim()), DB.NewDBParameter("@subject", form["subject"].Trim()), DB.NewDBParameter("@description", form["description"]), DB.NewDBParameter("@id", id));
            }

            General.Answer(refused);
        }
    }
}
