using System;
using LS.Enums;

namespace LS.DAL
{
    /// <summary>
    /// The counted clicks of the site (tsysWebsiteClicks): what was clicked, how, by whom and when.
    /// </summary>
    public class WebsiteClickRepository
    {
        public void Add(string section, WebsiteClickType type, string userId, DateTime date)
        {
            DB.Execute("INSERT INTO tsysWebsiteClicks (Section, ClickType, UserId, ClickDate) VALUES (@section, @type, @user, @date)",
                DB.NewDBParameter("@section", section), DB.NewDBParameter("@type", (int)type), DB.NewDBParameter("@user", int.TryParse(userId, out var id) ? id : null), DB.NewDBParameter("@date", date));
        }
    }
}
