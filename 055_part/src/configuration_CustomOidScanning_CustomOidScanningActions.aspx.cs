/*
 * Rebuilds the view model on every request, first load or postback, from a new
 * CustomOidScanningActions and keeps it in a public field.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using LS.CF;
using LS.Models;
using LS.Models.ViewModels;

public partial class configuration_CustomOidScanning_CustomOidScanningActions : LS.NoViewStatePage
{
    public CustomOidScanningActionsViewModel ViewModel;
    protected void Page_Load(object sender, EventArgs e)
    {
        // Load receives IsPostBack, so it can tell a first request from a postback.
        ViewModel = new CustomOidScanningActions().Load(IsPostBack);
    }
}
