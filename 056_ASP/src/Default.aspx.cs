/*
 * Checks read permission, loads the page's data fields by reference, and maps boolean strings to a
 * checked attribute for markup.
 */
using System;
using LS;
using LS.WS;
using LS.Models.Helpdesk;

public partial class configuration_HelpdeskSetup_Default : NoViewStatePage
{

    protected void Page_Load(object sender, EventArgs e)
    {
        //If the logged on user lacks the permission, redirect
        LS.User.Current().CheckRoleRedirect(LS.Enums.Permission.READ);
        // Load fills every field by ref; until it runs they hold their defaults.
        HelpdeskEmail.Load(ref DsEmailAccounts, ref DsSetup, ref DsFilters, ref DsTemplates, ref DsRules, ref DsAutomaticClose, ref scanservers, ref hasherror, ref BasicAuthenticationConfigured);
    }

    public string ConvertChecked(string s)
    {
        // bool.Parse throws on null or on non-boolean text such as "yes".
        var b = bool.Parse(s);

        if (b) return "checked='checked'";

        return "";
    }

}
