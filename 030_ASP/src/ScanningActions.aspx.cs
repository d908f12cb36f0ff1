/*
 * Page for LDAP configuration actions: on load, LS.CF.Ldap.LdapConfigurationsActions.Load receives
 * both public fields by ref and may fill or replace them before the markup reads them.
 */
using System;
using System.Collections.Generic;
using LS.Models;

public class Scanning_ScanningMethods_LdapConfigurationsActions : LS.NoViewStatePage, System.Web.SessionState.IRequiresSessionState
{
    protected global::System.Web.UI.HtmlControls.HtmlForm addEditLdapConfigFrm;
    protected global::System.Web.UI.HtmlControls.HtmlForm delLdapConfigFrm;

    protected void Page_Load(object sender, EventArgs e)
    {
        LS.CF.Ldap.LdapConfigurationsActions.Load(ref Configuration, ref AsServerNames);
    }

    protected System.Web.Profile.DefaultProfile Profile { get { return (System.Web.Profile.DefaultProfile)Context.Profile; } }
    protected ASP.global_asax ApplicationInstance { get { return (ASP.global_asax)Context.ApplicationInstance; } }


    /// <summary>
    /// Starts non-null, so the markup still sees an empty configuration and an empty list if Load
    /// assigns nothing.
    /// </summary>
    public LdapConfiguration Configuration = new LdapConfiguration();
    public IEnumerable<string> AsServerNames = new List<string>();

}
