/*
 * Loads the network interfaces that the IP range data page renders as tiles.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class Firstrun_IpRangesData : System.Web.UI.Page
{
    public List<LS.Models.InitialNetworkInterface> NetworkInterfaces = new List<LS.Models.InitialNetworkInterface>();

    protected void Page_Load(object sender, EventArgs e)
    {
        // Replaces the empty default list; a null result would make the render's Count check
        // throw.
        NetworkInterfaces = LS.WS.FirstRun.GetInterfaces();
    }
}
