using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using LS.Models;

namespace LS.CustomControls.Notifications
{
    /// <summary>
    /// One topic of the top bar's installation notices (the modern look): its title, set apart from a
    /// topic above it, and its notices, most critical first; nothing when it has none.
    /// </summary>
    public class LsLocalInstallationNotificationCategoryControl : LsControl
    {
        public string Title { get; set; }

        public bool HasPreviousTopic { get; set; }

        public List<LocalInstallationNotification> InstallationNotifications { get; set; }

        protected override void Write(HtmlTextWriter w)
        {
            // With no notices, nothing is written, not even the title.
            if (this.InstallationNotifications == null || this.InstallationNotifications.Count == 0)
            {
                return;
            }

            // A topic below another one gets a plainer, tighter title line.
            w.Write("<p" + (this.HasPreviousTopic ? " style=\"background-color: transparent; border-bottom: none; padding-top: 4px; padding-bottom: 4px;\"" : string.Empty) + ">" + HttpUtility.HtmlEncode(this.Title) + "</p><table cellpadding=\"0\" style=\"width: 100%;\">");
            // Notices are sorted by ascending Criticality, then by title.
            foreach (var notice in this.InstallationNotifications.OrderBy(n => n.Criticality).ThenBy(n => n.Title))
            {
                // The date prefix appears only when EventDateToShow is set, in the current user's
                // date-time format.
                w.Write("<tr id=\"localInstallationNotificationTable" + notice.Id + "\"><td class=\"NotificationBorder" + notice.Criticality + "\" valign=\"top\"><img alt=\"\" src=\"" + General.PathPrefix() + "images/" + HttpUtility.HtmlAttributeEncode(notice.Icon) + "\" width=\"30\" height=\"30\" /></td><td width=\"100%\"><b>"
                    + HttpUtility.HtmlEncode(notice.Title) + "</b><div style=\"margin-top: 12px;\">" + (notice.EventDateToShow == null ? string.Empty : notice.EventDateToShow.Value.ToString(User.Current().DateTimeFormat) + " : ") + notice.Description + "</div>");
                if (!string.IsNullOrWhiteSpace(notice.KbUrl))
                {
                    w.Write("<div style=\"margin-top: 12px;\"><a href=\"" + HttpUtility.HtmlAttributeEncode(notice.KbUrl) + "\" target=\"_blank\">More info</a></div>");
                }

                // A notice that cannot be dismissed gets &nbsp;, so its row still has the third
                // cell.
                w.Write("</td><td valign=\"top\">" + (notice.IsDismissable ? "<img alt=\"\" src=\"" + General.PathPrefix() + "images/close.png\" width=\"16\" height=\"16\" title=\"Dismiss\" class=\"closeLocalInstallationNotification\" data-id=\"" + notice.Id + "\"/>" : "&nbsp;") + "</td></tr>");
            }

            w.Write("</table>");
        }
    }
}
