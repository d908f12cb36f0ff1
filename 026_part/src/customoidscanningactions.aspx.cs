/*
 * Each load of the page fills ViewModel from LS.CF.CustomOidScanningActions, passing the postback
 * flag, while two properties expose the context's profile and application under typed casts.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.Profile;
using Newtonsoft.Json;
using LS.Models.ViewModels;

public partial class configuration_CustomOidScanning_CustomOidScanningActions : LS.NoViewStatePage
{
    protected DefaultProfile Profile
    {
        get { return (DefaultProfile)Context.Profile; }
    }

    protected ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)Context.ApplicationInstance; }
    }

    public CustomOidScanningActionsViewModel ViewModel;

    protected void Page_Load(object sender, EventArgs e)
    {
        // A new loader runs on every request, so ViewModel is replaced on each first load and
        // postback alike.
        ViewModel = new LS.CF.CustomOidScanningActions().Load(IsPostBack);
    }
}
