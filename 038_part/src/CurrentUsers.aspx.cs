/*
 * Loads helpdesk user data for a configuration page by first checking the current user against the
 * Configuration permission, then making one call that fills the page's public fields by reference.
 */
using System;
using System.Data;
using System.Collections.Generic;
using LS.WS;

public partial class configuration_HelpdeskUsers_CurrentUsers : LS.NoViewStatePage
{
    public DataTable DsUsers;
    public DataTable DsTeams;
    public int count;
    public Dictionary<int, LS.Models.WebRole> DsRoles;
    public int agentlicenses;
    public int agentlicensesused;
    public bool agenttrial;
    public DataTable DsAllTeams;
    public string awaitingapproval;

    protected void Page_Load(object sender, EventArgs e)
    {
        LS.User.Current().CheckRoleRedirect(LS.Enums.Permission.Configuration);

        // Because every field is passed by ref, this single call sets users, teams, roles, licence
        // counts and trial state together.
        HelpdeskUsers.Users(ref DsUsers, ref DsTeams, ref count, ref DsRoles, ref agentlicenses, ref agentlicensesused, ref agenttrial, ref DsAllTeams, ref awaitingapproval);
    }
}
