using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Configuration;
using LS.Enums;
using LS.Models;

namespace LS
{
    /// <summary>
    /// The user a request runs for: the signed-in name (DOMAIN\user, as Windows authentication or
    /// the login page gives it) with its htblusers row, and the permissions of its roles. A role
    /// whose members (tsysRoleMembers) name the user, or one of the user's groups, overrides the
    /// role of the user's row.
    /// </summary>
    public class User
    {
        private readonly Permission permissions;
        private readonly string timeFormat;

        private User(HttpContext context)
        {
            var name = context.User?.Identity?.Name ?? string.Empty;
            var parts = name.Split('\\');
            var formats = CultureInfo.CurrentCulture.DateTimeFormat;
            var rows = DB.ExecuteDataset("SELECT userid, name, roleid, languageid, dateformat, timeformat, inactive FROM htblusers WHERE username = @username AND userdomain = @domain",
                DB.NewDBParameter("@username", parts.Last()), DB.NewDBParameter("@domain", parts.Length > 1 ? parts[0] : string.Empty)).Rows;
            var row = rows.Count > 0 ? rows[0] : null;

            this.UserId = row?["userid"].ToString() ?? string.Empty;
            this.Displayname = row?["name"] as string ?? parts.Last();
            this.Lang = row == null ? Language.English : (Language)(int)row["languageid"];
            this.DateFormat = row?["dateformat"] as string ?? formats.ShortDatePattern;
            this.timeFormat = row?["timeformat"] as string ?? formats.ShortTimePattern;
            this.Inactive = row != null && (bool)row["inactive"];

            var roles = DB.ExecuteDataset("SELECT RoleID, Member FROM tsysRoleMembers").AsEnumerable()
                .Where(member => name.Length > 0 && (string.Equals(member.Field<string>("Member"), name, StringComparison.OrdinalIgnoreCase) || context.User.IsInRole(member.Field<string>("Member"))))
                .Select(member => member.Field<int>("RoleID")).ToList();
            if (roles.Count == 0 && row?["roleid"] is int roleId)
            {
                roles.Add(roleId);
            }

            var ids = roles.Select((role, i) => DB.NewDBParameter("@role" + i, role)).ToArray();
            if (ids.Length > 0)
            {
                foreach (DataRow permission in DB.ExecuteDataset("SELECT DISTINCT PermissionID FROM tsysRolePermissions WHERE RoleID IN (" + string.Join(", ", ids.Select(id => id.ParameterName)) + ")", ids).Rows)
                {
                    this.permissions |= (Permission)(1L << (int)permission["PermissionID"]);
                }
            }
        }

        /// <summary>
        /// The user's htblusers id as text; empty for a user without a row.
        /// </summary>
        public string UserId { get; }

        public string Displayname { get; }

        public Language Lang { get; }

        /// <summary>
        /// The user's date pattern, in .NET's pattern letters.
        /// </summary>
        public string DateFormat { get; }

        /// <summary>
        /// The user's date and time pattern, in .NET's pattern letters.
        /// </summary>
        public string DateTimeFormat => this.DateFormat + " " + this.timeFormat;

        /// <summary>
        /// True for a helpdesk agent who is set inactive.
        /// </summary>
        public bool Inactive { get; }

        /// <summary>
        /// True when users sign in on the site's own login page (forms authentication) rather than
        /// with Windows authentication.
        /// </summary>
        public bool CustomAuth => ((AuthenticationSection)WebConfigurationManager.GetSection("system.web/authentication")).Mode == AuthenticationMode.Forms;

        /// <summary>
        /// What the session keeps for its pages, a Dictionary&lt;string, object&gt;: "assetcount", the
        /// number of assets the licence counts, and "newticket", the number of the session's next new ticket.
        /// </summary>
        public Dictionary<string, object> SessionObjects
        {
            get
            {
                var session = HttpContext.Current.Session;
                if (!(session?["SessionObjects"] is Dictionary<string, object> objects))
                {
                    objects = new Dictionary<string, object>
                    {
                        { "assetcount", Convert.ToInt32(DB.ExecuteScalar("SELECT COUNT(1) FROM tblAssets WHERE Exclude = 0")) },
                        { "newticket", 0 },
                    };
                    if (session != null)
                    {
                        session["SessionObjects"] = objects;
                    }
                }

                return objects;
            }
        }

        /// <summary>
        /// The session's key of the configuration tables' script (their saved layouts), made when first
        /// asked for.
        /// </summary>
        public string ConfigTableSecret
        {
            get
            {
                var session = HttpContext.Current.Session;
                if (!(session["ConfigTableSecret"] is string secret))
                {
                    session["ConfigTableSecret"] = secret = Guid.NewGuid().ToString("N");
                }

                return secret;
            }
        }

        /// <summary>
        /// The report designers that the session keeps alive.
        /// </summary>
        public AqbIdStore AqbIdStore => AqbIdStore.OfSession();

        /// <summary>
        /// True for a browser that the site no longer supports (Internet Explorer).
        /// </summary>
        public bool IsBrowserDeprecated => Regex.IsMatch(HttpContext.Current.Request.UserAgent ?? string.Empty, @"MSIE |Trident/");

        /// <summary>
        /// The first message of tsysLoginPopups due for the user (shown from WhenToShowUtc on, to users
        /// holding its PermissionId when it has one) that the user has not seen; null when none is.
        /// </summary>
        public LoginPopup LoginPopup
        {
            get
            {
                if (this.UserId.Length == 0)
                {
                    return null;
                }

                return DB.ExecuteDataset("SELECT Id, Title, Description, PermissionId FROM tsysLoginPopups p WHERE WhenToShowUtc <= @now AND NOT EXISTS (SELECT 1 FROM tsysLoginPopupUsers u WHERE u.LoginPopupId = p.Id AND u.UserId = @user) ORDER BY WhenToShowUtc, Id",
                        DB.NewDBParameter("@now", DateTime.UtcNow), DB.NewDBParameter("@user", int.Parse(this.UserId))).AsEnumerable()
                    .Where(row => !(row["PermissionId"] is int permission) || this.IsInRole((Permission)(1L << permission)))
                    .Select(row => new LoginPopup { Id = (int)row["Id"], Title = row["Title"] as string, Description = row["Description"] as string }).FirstOrDefault();
            }
        }

        /// <summary>
        /// Marks the message that LoginPopup gives as seen by the user.
        /// </summary>
        public void UpdateLoginPopup()
        {
            var popup = this.LoginPopup;
            if (popup != null)
            {
                DB.Execute("INSERT INTO tsysLoginPopupUsers (LoginPopupId, UserId) VALUES (@popup, @user)", DB.NewDBParameter("@popup", popup.Id), DB.NewDBParameter("@user", int.Parse(this.UserId)));
            }
        }

        /// <summary>
        /// The signed-in user of this request, read once a request.
        /// </summary>
        public static User Current()
        {
            var context = HttpContext.Current;
            if (!(context.Items["LS.User"] is User user))
            {
                context.Items["LS.User"] = user = new User(context);
            }

            return user;
        }

        /// <summary>
        /// True when the user holds the permission, or any of a combination of them.
        /// </summary>
        public bool IsInRole(Permission permission)
        {
            return (this.permissions & permission) != 0;
        }

        public bool IsAgent()
        {
            return this.IsInRole(Permission.HelpdeskAgent);
        }

        /// <summary>
        /// Sends a user without website access to the login page, ending the request.
        /// </summary>
        public void CheckUserWebsiteAccess()
        {
            if (!this.IsInRole(Permission.READ))
            {
                HttpContext.Current.Response.Redirect(General.PathPrefix() + "login.aspx", true);
            }
        }

        /// <summary>
        /// Sends a user without the permission (or without website access) away, ending the request:
        /// to the start page, or to the login page when the user has no website access.
        /// </summary>
        public void CheckRoleRedirect(Permission permission)
        {
            this.CheckUserWebsiteAccess();
            if (!this.IsInRole(permission))
            {
                HttpContext.Current.Response.Redirect(General.PathPrefix() + "Default.aspx", true);
            }
        }

        /// <summary>
        /// The user's pattern of the given kind in moment.js's letters: "dddd, MMMM d, yyyy h:mm tt"
        /// gives "dddd, MMMM D, YYYY h:mm A". The three flags show their meaning in no caller (each
        /// passes false, true, false) and change nothing.
        /// </summary>
        public string GetJMoment(DateTimeFormats format, bool flag1, bool flag2, bool flag3)
        {
            var formats = CultureInfo.CurrentCulture.DateTimeFormat;
            var pattern = format == DateTimeFormats.DateShort ? this.DateFormat
                : format == DateTimeFormats.DateTimeShort ? this.DateTimeFormat
                : format == DateTimeFormats.LongDateFormat ? formats.LongDatePattern : formats.LongDatePattern + " " + formats.LongTimePattern;
            return Regex.Replace(pattern, "'[^']*'|(?<!d)d{1,2}(?!d)|y+|t+|f+", m =>
                m.Value[0] == '\'' ? "[" + m.Value.Trim('\'') + "]"
                : m.Value[0] == 'd' ? m.Value.ToUpperInvariant()
                : m.Value[0] == 'y' ? (m.Length == 2 ? "YY" : "YYYY")
                : m.Value[0] == 't' ? "A" : new string('S', m.Length));
        }
    }
}
