using System;
using System.Web;

namespace LS.CF
{
    /// <summary>
    /// The saves of the mail alert pages (configuration/Emailalerts): the e-mail actions
    /// (tsysEmailActions) and the reports that are mailed (tsysreports).
    /// </summary>
    public static class Emailactions
    {
        /// <summary>
        /// The action form's post (saveaction): adds the action, or changes the one its guid names.
        /// Without a description or an argument, or for an unknown guid, it is refused with the page's message. Other posts
        /// of the pages pass.
        /// </summary>
        public static void Save(object sender, EventArgs e)
        {
            var form = HttpContext.Current.Request.Form;
            if (form["saveaction"] == null)
            {
                return;
            }

            var description = form["description"]?.Trim();
            var argument = form["httparg"]?.Trim();
            if (string.IsNullOrEmpty(description) || string.IsNullOrEmpty(argument))
            {
                General.Refuse(string.IsNullOrEmpty(description) ? "Please enter a description." : "Please enter the argument of the action.");
            }

            var guid = form["guid"];
            var sql = string.IsNullOrEmpty(guid) ? "INSERT INTO tsysEmailActions (guid, Description, HTTPArg, Filename, SNMP) VALUES (@guid, @description, @arg, @file, @snmp)"
                : "UPDATE tsysEmailActions SET Description = @description, HTTPArg = @arg, Filename = @file, SNMP = @snmp WHERE guid = @guid";
            if (DB.Execute(sql, DB.NewDBParameter("@guid", string.IsNullOrEmpty(guid) ? Guid.NewGuid().ToString() : guid), DB.NewDBParameter("@description", description),
                    DB.NewDBParameter("@arg", argument), DB.NewDBParameter("@file", form["script"]), DB.NewDBParameter("@snmp", form["snmp"] != null)) == 0)
            {
                General.Refuse("The e-mail action was not found.");
            }

            HttpContext.Current.Response.Redirect(HttpContext.Current.Request.RawUrl, true);
        }

        /// <summary>
        /// Mails a report (the posted report, its ReportQuery) from now on; an unknown or missing one
        /// is refused with the page's message.
        /// </summary>
        public static void Addreport(object sender, EventArgs e)
        {
            if (DB.Execute("UPDATE tsysreports SET Sendmail = 1 WHERE ReportQuery = @report", DB.NewDBParameter("@report", HttpContext.Current.Request.Form["report"] ?? string.Empty)) == 0)
            {
                General.Refuse("Please select a report.");
            }

            HttpContext.Current.Response.Redirect(HttpContext.Current.Request.RawUrl, true);
        }
    }
}
