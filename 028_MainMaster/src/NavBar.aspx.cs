/*
 * Checks website access first, then loads the navigation bar view model for the page.
 */
using System;
using System.Web.UI;
using LS;
using LS.Models.ViewModels;

public partial class MainMaster_NavBar : NoViewStatePage
{
    public NavBarViewModel ViewModel;

    protected void Page_Load(object sender, EventArgs e)
    {
        General.CheckWebsiteAccess();
        ViewModel = WS.NavBar.Load();
        
    }
}
