using System;
using System.Data;
using LS;
using LS.Enums;

/// <summary>
/// The code-behind of ~/configuration/HelpdeskEmail/HelpdeskEmailActions.aspx (whose compiled class
/// 056_ASP holds): the actions on the helpdesk's mailboxes, and the mailbox its form edits.
/// </summary>
public partial class configuration_HelpdeskEmail_HelpdeskEmailActions : NoViewStatePage
{
    public DataRow Account;

    protected void Page_Load(object sender, EventArgs e)
    {
        LS.User.Current().CheckRoleRedirect(Permission.ConfigurationWrite);
        Account = LS.CF.HelpdeskEmailActions.Load();
    }
}
