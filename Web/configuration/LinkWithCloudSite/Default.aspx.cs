using System;
using LS;
using LS.Models.Cloud;
using LS.Models.ViewModels;

/// <summary>
/// The code-behind of ~/configuration/LinkWithCloudSite/Default.aspx, the cloud link page (on the
/// configuration master): the link with a cloud site, when there is one, and its sync server.
/// </summary>
public partial class configuration_LinkWithCloudSite_Default : NoViewStatePage, System.Web.SessionState.IRequiresSessionState
{
    public LinkWithCloudSiteViewModel ViewModel;

    /// <summary>
    /// The link; null when the installation is linked with no site.
    /// </summary>
    public CloudConfigOverview CloudConfig;

    /// <summary>
    /// True when there is no link or a single scanning server, so no other sync server to choose.
    /// </summary>
    public bool HasNoConfigOrHasSingleScanServer;

    protected void Page_Load(object sender, EventArgs e)
    {
        LS.User.Current().CheckRoleRedirect(LS.Enums.Permission.Configuration);
        this.CloudConfig = CloudConfigOverview.Read();
        this.HasNoConfigOrHasSingleScanServer = this.CloudConfig == null || Convert.ToInt32(DB.ExecuteScalar("SELECT COUNT(1) FROM tsysASServers")) <= 1;
        var autoUpdate = this.CloudConfig == null ? null : DB.ExecuteScalar("SELECT AutoUpdateType FROM tsysASServers WHERE Servername = @server", DB.NewDBParameter("@server", this.CloudConfig.ScanningServerName));
        this.ViewModel = new LinkWithCloudSiteViewModel { IsAutoUpdateEnabled = autoUpdate is int type && type != 0 };
    }
}
