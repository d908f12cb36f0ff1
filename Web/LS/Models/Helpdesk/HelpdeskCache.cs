using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using LS.Enums;

namespace LS.Models.Helpdesk
{
    /// <summary>
    /// What the helpdesk master (~/helpdesk/Client.master) shows an agent: the changes that others made to
    /// the agent's tickets and that the agent has not checked (by history entry), the tickets that no agent
    /// has (by ticket), and the agent's calendar notices, one for each event. TabTicketCount, the number of
    /// tickets of each filter tab of the ticket list (helpdesk/Tickets.aspx), stays empty: the ticket list
    /// and its filters are in no file of the first commit.
    /// </summary>
    public class HelpdeskCache
    {
        public Dictionary<int, Notification> Notifications { get; } = new Dictionary<int, Notification>();

        public Dictionary<int, UnassignedNotification> Unassigned { get; } = new Dictionary<int, UnassignedNotification>();

        public List<EventNotification> EventReminders { get; } = new List<EventNotification>();

        public Dictionary<int, int> TabTicketCount { get; } = new Dictionary<int, int>();

        /// <summary>
        /// The signed-in agent's: the notifications of HelpdeskActions2's checknotification, the unassigned
        /// tickets with their type and priority, and the notices (htblScheduleInfo) to the agent that are due
        /// (datechanged passed) and not checked (htblEventInfoChecks), newest first.
        /// </summary>
        public static HelpdeskCache Load()
        {
            var cache = new HelpdeskCache();
            Func<System.Data.SqlClient.SqlParameter> user = () => DB.NewDBParameter("@user", User.Current().UserId);
            foreach (DataRow row in DB.ExecuteDataset("SELECT h.HistID, h.ticketid, h.userid, h.date, h.typeid, t.subject, (SELECT name FROM htblusers u WHERE u.userid = h.userid) AS name " + WS.HelpdeskActions2.Unchecked, user()).Rows)
            {
                cache.Notifications[(int)row["HistID"]] = new Notification
                {
                    HistoryID = (int)row["HistID"], TicketID = (int)row["ticketid"], TypeID = (int)row["typeid"], UserID = row["userid"].ToString(),
                    Name = row["name"] as string, Subject = row["subject"] as string, Date = row["date"] as DateTime? ?? default,
                };
            }

            foreach (DataRow row in DB.ExecuteDataset("SELECT t.ticketid, t.subject, t.date, y.name, y.color, y.icon, p.color AS prioritycolor FROM htbltickets t"
                + " LEFT JOIN htblTicketTypes y ON y.typeid = t.typeid LEFT JOIN htblPriorities p ON p.priority = t.priority WHERE t.agentid IS NULL").Rows)
            {
                cache.Unassigned[(int)row["ticketid"]] = new UnassignedNotification
                {
                    TicketID = (int)row["ticketid"], Subject = row["subject"] as string, Date = row["date"] as DateTime? ?? default, Icon = row["icon"] as string,
                    TicketType = new TicketType { Name = row["name"] as string, Color = row["color"] as string }, Priority = new Priority { Color = row["prioritycolor"] as string },
                };
            }

            var notices = DB.ExecuteDataset("SELECT i.InfoID, i.InfoType, i.datechanged, u.name, e.EventID, e.Title, e.StartDate, e.AllDay, e.RepeatType FROM htblScheduleInfo i"
                + " JOIN htblSchedule e ON e.EventID = i.EventID LEFT JOIN htblusers u ON u.userid = i.changedby WHERE CAST(i.userid AS nvarchar(50)) = @user AND i.datechanged <= @now"
                + " AND NOT EXISTS (SELECT 1 FROM htblEventInfoChecks c WHERE c.InfoID = i.InfoID) ORDER BY i.datechanged DESC, i.InfoID DESC", user(), DB.NewDBParameter("@now", DateTime.Now));
            foreach (var notice in notices.AsEnumerable().GroupBy(row => (int)row["EventID"]))
            {
                var row = notice.First();
                cache.EventReminders.Add(new EventNotification
                {
                    ReminderID = (int)row["InfoID"], ChangeDate = (DateTime)row["datechanged"], User = row["name"] is string name ? new HDUser { Name = name } : null,
                    ReminderTypes = notice.Select(other => (EventInfoType)(int)other["InfoType"]).Distinct().ToList(),
                    Event = new CalendarEvent { EventID = notice.Key, Title = row["Title"] as string, Start = (DateTime)row["StartDate"], IsAllDay = (bool)row["AllDay"], RepeatType = (int)row["RepeatType"] },
                });
            }

            return cache;
        }
    }

    /// <summary>
    /// A change (htblHistory) that another user made to one of the agent's tickets.
    /// </summary>
    public class Notification
    {
        public int HistoryID { get; set; }

        public int TicketID { get; set; }

        /// <summary>The change's kind (htblHistory.typeid), as the ticket page's script numbers them.</summary>
        public int TypeID { get; set; }

        /// <summary>Who made the change: the htblusers id as text, as User.UserId gives it, and the name.</summary>
        public string UserID { get; set; }

        public string Name { get; set; }

        public string Subject { get; set; }

        public DateTime Date { get; set; }
    }

    /// <summary>
    /// A ticket that no agent has, with its type (htblTicketTypes: name, colour, the icon of helpdesk/icons/)
    /// and its priority's colour (htblPriorities).
    /// </summary>
    public class UnassignedNotification
    {
        public int TicketID { get; set; }

        public string Subject { get; set; }

        public DateTime Date { get; set; }

        public string Icon { get; set; }

        public TicketType TicketType { get; set; }

        public Priority Priority { get; set; }
    }

    public class TicketType
    {
        public string Name { get; set; }

        public string Color { get; set; }
    }

    public class Priority
    {
        public string Color { get; set; }
    }

    public class HDUser
    {
        public string Name { get; set; }
    }

    /// <summary>
    /// A keyboard shortcut of the helpdesk: its number (1 the helpdesk's start ... 11 go to a ticket, as the
    /// master's script numbers them) and its key code (htblShortcuts).
    /// </summary>
    public class HDShortcut
    {
        public int ShortcutID { get; set; }

        public int Code { get; set; }
    }

    /// <summary>
    /// An event of the helpdesk calendar (htblSchedule; RepeatType 0 once, 1 daily, 2 weekly, 3 monthly, 4 yearly).
    /// </summary>
    public class CalendarEvent
    {
        private static readonly string[] Repeats = { string.Empty, "Every day", "Every week", "Every month", "Every year" };

        public int EventID { get; set; }

        public string Title { get; set; }

        public DateTime Start { get; set; }

        public bool IsAllDay { get; set; }

        public int RepeatType { get; set; }

        public bool IsRepeating => this.RepeatType != 0;

        public string GetRepeatSummary()
        {
            return Tr.Do(Repeats[this.RepeatType], Tr.TranslationEncoding.Html);
        }
    }

    /// <summary>
    /// The notices of one calendar event to the agent: their kinds, and the newest one's id, date and author.
    /// </summary>
    public class EventNotification
    {
        public int ReminderID { get; set; }

        public CalendarEvent Event { get; set; }

        public List<EventInfoType> ReminderTypes { get; set; }

        public HDUser User { get; set; }

        public DateTime ChangeDate { get; set; }

        /// <summary>The kinds, translated (e.g. "Event changed, Event removed"), once TranslateReminderTypes has run.</summary>
        public string ReminderTypeString { get; private set; }

        /// <summary>
        /// When the event starts: "in 15 minutes", or "2 hours ago" once it has started.
        /// </summary>
        public string DueString
        {
            get
            {
                var span = this.Event.Start - DateTime.Now;
                var minutes = (int)Math.Abs(span.TotalMinutes);
                var text = minutes < 60 ? minutes + " " + Tr.Do("minutes", Tr.TranslationEncoding.Html)
                    : minutes < 1440 ? minutes / 60 + " " + Tr.Do("hours", Tr.TranslationEncoding.Html) : minutes / 1440 + " " + Tr.Do("days", Tr.TranslationEncoding.Html);
                return span.Ticks > 0 ? Tr.Do("in", Tr.TranslationEncoding.Html) + " " + text : text + " " + Tr.Do("ago", Tr.TranslationEncoding.Html);
            }
        }

        public void TranslateReminderTypes()
        {
            this.ReminderTypeString = string.Join(", ", this.ReminderTypes.Select(type => Tr.Do(Regex.Replace(type.ToString(), "(?<=.)[A-Z]", m => " " + m.Value.ToLowerInvariant()), Tr.TranslationEncoding.Html)));
        }
    }
}
