/*
 * Checks the current user for the ConfigurationWrite permission, then fills the page's public
 * fields with helpdesk email data through one call that sets them all by reference. ConvertChecked
 * turns a boolean string into a checkbox attribute.
 */
using ASP;
using LS;
using LS.Enums;
using LS.Models.Helpdesk;
using LS.WS;
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Web.Profile;

public partial class configuration_HelpdeskEmail_Default : NoViewStatePage
{
    public DataTable DsEmailAccounts, DsFilters;
    public DataRow DsSetup;
    public Dictionary<int, EmailTemplate> DsTemplates;
    public DataTable DsRules;
    public Dictionary<int, AutomaticClosingRule> DsAutomaticClose;
    public DataTable scanservers;
    public bool hasherror = false;
    public bool BasicAuthenticationConfigured;

    protected global_asax ApplicationInstance
    {
        get { return (global_asax)Context.ApplicationInstance; }
    }

    protected DefaultProfile Profile
    {
        get { return (DefaultProfile)Context.Profile; }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        LS.User.Current().CheckRoleRedirect(Permission.ConfigurationWrite);

        // Get data from database and store this in fields for use in this file.

        HelpdeskEmail.Load(ref DsEmailAccounts, ref DsSetup, ref DsFilters, ref DsTemplates, ref DsRules,
            ref DsAutomaticClose, ref scanservers, ref hasherror, ref BasicAuthenticationConfigured);
    }

    // Convert string to "checked" only if string == "true"

    public string ConvertChecked(string s)
    {
        // Boolean.Parse accepts "true" or "false" in any case with surrounding whitespace, and
        // throws on null or any other text, so "yes" or "1" fail rather than return empty.
        bool b = Boolean.Parse(s);
        if (b)
        {
            return "checked='checked'";
        }
        // False yields an empty string, so the attribute is simply left out.
        return "";
    }
}
