/*
 * On load, checks the current user against the role-editing permission, then fills the page's
 * public team, role and configuration fields through one loader call.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Collections.Generic;
using LS;
using LS.Models;
using LS.Managers;
using LS.Enums;

public partial class configuration_HelpdeskUsers_Default : LS.NoViewStatePage
{
    public DataTable DsTeams;
    public Dictionary<int, LS.Models.WebRole> DsRoles;
    public DataTable DsAllTeams;
    public DataTable OldWebroles;
    public bool hasdemotickets;
    public bool HasCloudConfiguration;
    protected void Page_Load(object sender, EventArgs e)
    {
        LS.User.Current().CheckRoleRedirect(Permission.EditRoles);
        // Each field goes by ref, so the loader assigns the page's own fields directly, with no
        // return value.
        WS.HelpdeskUsers.Load(ref DsTeams, ref DsRoles, ref OldWebroles, ref hasdemotickets, ref HasCloudConfiguration);

    }
}
