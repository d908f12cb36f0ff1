/*
 * Checks website access first, then loads the menu notifications view model for the page.
 */
using System;
using LS;
using LS.Models.ViewModels;

public partial class MainMaster_MenuNotifications : LS.NoViewStatePage
{
    public MenuNotificationsViewModel ViewModel;

    protected void Page_Load(object sender, EventArgs e)
    {
        General.CheckWebsiteAccess();
        ViewModel = LS.WS.MenuNotifications.Load();
    }
}
