/*
 * Lets administrators view and change the SQLmailserver setting. The first request copies its
 * stored value into SQLmailserverTXT, and General_Save_Click writes the box's text back and saves
 * it once the General_Save validation group passes.
 */
using System;
using System.Configuration;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;
using System.Data.SqlClient;
using LS;
using CF = LS.CF;

public partial class Configuration_Emailalerts_Servermailoptions : LS.NoViewStatePage
{
    protected TextBox SQLmailserverTXT;

    protected void Page_Load(object sender, System.EventArgs e)
    {
        //Security...
        LS.User.Current().CheckRoleRedirect(Enums.Permission.AdminsEmailActions);

        if (!IsPostBack)
        {
            SQLmailserverTXT.Text = ConfigManager.Setting("SQLmailserver").Value;
        }
    }

    #region Methods...

    protected void General_Save_Click(object sender, EventArgs e)
    {
        // Runs only the General_Save group's validators, which IsValid then reports on.
        Page.Validate("General_Save");

        if (Page.IsValid)
        {
            ConfigManager.Setting("SQLmailserver").Value = SQLmailserverTXT.Text;
            ConfigManager.Setting("SQLmailserver").Save();
        }
    }

    #endregion
}
