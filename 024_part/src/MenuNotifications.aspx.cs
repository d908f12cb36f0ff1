/*
 * Runs the website access check, then loads the menu notifications view model for the page to
 * render.
 */
using System;
using LS;
using LS.Models.ViewModels;
using LS.WS;

public partial class MainMaster_MenuNotifications : NoViewStatePage
{
    public MenuNotificationsViewModel ViewModel;
    protected void Page_Load(object sender, EventArgs e)
    {
        General.CheckWebsiteAccess();
        ViewModel = LS.WS.MenuNotifications.Load();
    }
}
