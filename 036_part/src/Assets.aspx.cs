/*
 * Code-behind that replaces its public ViewModel with the result of LS.WS.Assets.Load on each page
 * load.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using LS.Models.ViewModels;
using LS.WS;

public partial class Assets : LS.NoViewStatePage
{
    protected void Page_Load(object sender, EventArgs e)
    {
        ViewModel = LS.WS.Assets.Load();
    }

    /// <summary>
    /// Starts as an empty AssetsViewModel, so reads before Page_Load get a default instance, not
    /// null.
    /// </summary>
    public AssetsViewModel ViewModel = new AssetsViewModel();
}
