/*
 * Page code-behind that checks website access, then fills the public ViewModel field from
 * Useraspx.Load, passing the page header.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using LS;
using LS.Models;
using LS.Models.ViewModels;
using LS.WS;

public partial class user : NoViewStatePage
{
    public UserViewModel ViewModel;
    protected void Page_Load(object sender, EventArgs e)
    {
        // The access check runs first, before the view model is built.
        General.CheckWebsiteAccess();
        ViewModel = Useraspx.Load(sender, e, Page.Header);
    }
}
