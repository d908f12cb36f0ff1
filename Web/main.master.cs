using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using LS;
using LS.Models.Cloud;

/// <summary>
/// The code-behind of ~/main.master, the frame of the console's pages: their head and body, the
/// menu bar with the signed-in user, and the content of the page (or of a nested master such as
/// ~/configuration/Config.master) inside the server form.
/// </summary>
public partial class main : MasterPage
{
    protected HtmlHead master_Head;
    protected ContentPlaceHolder HeadContent;
    protected ContentPlaceHolder MainContent;
    protected HtmlForm serverform;

    private DataTable scanServers;
    private readonly Lazy<CloudConfigOverview> cloudConfigOverView = new Lazy<CloudConfigOverview>(CloudConfigOverview.Read);

    /// <summary>
    /// The scanning servers (column Servername), by name.
    /// </summary>
    public DataTable ScanServers => this.scanServers ?? (this.scanServers = DB.ExecuteDataset("SELECT Servername FROM tsysASServers ORDER BY Servername"));

    /// <summary>
    /// The cloud site the installation is linked with; null when it is linked with none.
    /// </summary>
    public CloudConfigOverview CloudConfigOverView => this.cloudConfigOverView.Value;

    /// <summary>
    /// Every page in this frame needs website access, even one that omits its own check.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
        User.Current().CheckUserWebsiteAccess();
        base.OnLoad(e);
    }
}
