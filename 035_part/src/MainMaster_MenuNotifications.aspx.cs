/*
 * Page that runs a website access check on load, then exposes loaded menu notifications through a
 * public field.
 */
using System;
using LS.Models.ViewModels;

public partial class MainMaster_MenuNotifications : LS.NoViewStatePage
{
    public MenuNotificationsViewModel ViewModel;

    protected void Page_Load(object sender, EventArgs e)
    {
        LS.General.CheckWebsiteAccess();

        // Assigned only after the access check call returns.
        ViewModel = LS.WS.MenuNotifications.Load();
    }
}
