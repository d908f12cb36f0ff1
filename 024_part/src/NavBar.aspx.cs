/*
 * Runs the website access check before loading the navigation bar view model.
 */
using System;
using LS;
using LS.Models.ViewModels;
using LS.WS;

public partial class MainMaster_NavBar : NoViewStatePage
{
    public NavBarViewModel ViewModel;
    protected void Page_Load(object sender, EventArgs e)
    {
        General.CheckWebsiteAccess();
        ViewModel = NavBar.Load();
    }
}
