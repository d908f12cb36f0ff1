public partial class Scanning_ScanningMethods_LdapConfigurations : LS.NoViewStatePage, System.Web.SessionState.IRequiresSessionState {
    /// <summary>
    /// Null until Page_Load assigns it.
    /// </summary>
    public LS.Models.ViewModels.LdapConfigurationsViewModel ViewModel;
    protected void Page_Load(object sender, System.EventArgs e) {
        // Runs on every request, postbacks included, so the configurations are reloaded each time.
        this.ViewModel = LS.CF.Ldap.LdapConfigurations.Load();
    }
}
