using System;
using LS;

/// <summary>
/// The class that Global.asax inherits: what the application and each session start with.
/// </summary>
public class global_asax : System.Web.HttpApplication
{
    /// <summary>
    /// The helpdesk's setup (htblHelpdeskSetup: disablehelpdesk), the banner that the helpdesk master
    /// offers once a session (the setting banner, a file of customdata/; none when empty) and the
    /// version of the translations, which the translations' cache (LS.Tr) goes by.
    /// </summary>
    protected void Application_Start()
    {
        this.Application["hdsetup"] = DB.ExecuteDataset("SELECT * FROM htblHelpdeskSetup");
        this.Application["banner"] = ConfigManager.Setting("banner").Value ?? string.Empty;
        this.Application["LanguageUpdate"] = DateTime.UtcNow.Ticks;
    }

    /// <summary>
    /// The signed-in agent's own settings (the htblagents row: shortcuts), for the helpdesk master.
    /// </summary>
    protected void Session_Start()
    {
        this.Session["agentconfig"] = DB.ExecuteDataset("SELECT * FROM htblagents WHERE CAST(userid AS nvarchar(50)) = @user", DB.NewDBParameter("@user", LS.User.Current().UserId));
    }
}

namespace ASP
{
    /// <summary>
    /// The compiled ~/global.asax: the application class of the site, which the pages cast their
    /// ApplicationInstance to.
    /// </summary>
    public class global_asax : global::global_asax
    {
    }
}
