using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using LS;
using LS.Models.Helpdesk;

/// <summary>
/// The code-behind of ~/helpdesk/Client.master, the frame of the helpdesk's pages: the header in the
/// helpdesk's look (htblheader, with its logo), the signed-in user's row, the helpdesk's setup
/// (htblHelpdeskSetup: the keyboard shortcuts and the knowledge base), the shortcuts' keys
/// (htblShortcuts) and, for an agent, the unassigned tickets, notifications and calendar notices.
/// </summary>
public partial class helpdesk_Client : MasterPage
{
    protected HtmlHead Head1;
    protected ContentPlaceHolder HeadContent;
    protected ContentPlaceHolder MainContent;
    protected HtmlForm serverform;
    protected HtmlGenericControl Body1;

    protected DataTable hdheader;
    protected DataTable hdSettings;
    protected DataTable user;
    protected string hdlogo;
    protected Dictionary<int, HDShortcut> hdshortcuts;
    protected HelpdeskCache hdcache;

    /// <summary>
    /// Every page in this frame needs website access, even one that omits its own check.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
        User.Current().CheckUserWebsiteAccess();
        this.hdheader = DB.ExecuteDataset("SELECT * FROM htblheader");
        this.hdlogo = this.hdheader.Rows[0]["logo"] as string ?? string.Empty;
        this.hdSettings = DB.ExecuteDataset("SELECT * FROM htblHelpdeskSetup");
        this.user = DB.ExecuteDataset("SELECT username, userdomain, name FROM htblusers WHERE CAST(userid AS nvarchar(50)) = @user", DB.NewDBParameter("@user", User.Current().UserId));
        this.hdshortcuts = DB.ExecuteDataset("SELECT ShortcutID, Code FROM htblShortcuts").AsEnumerable()
            .ToDictionary(row => (int)row["ShortcutID"], row => new HDShortcut { ShortcutID = (int)row["ShortcutID"], Code = (int)row["Code"] });
        this.hdcache = User.Current().IsAgent() ? HelpdeskCache.Load() : new HelpdeskCache();
        base.OnLoad(e);
    }
}
