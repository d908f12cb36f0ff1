/*
 * Two session-enabled pages each fill a public view model field on load; the nav bar page runs an
 * access check first.
 */
using LS;
using LS.Models.ViewModels;
using System;
using System.Web.SessionState;

public class MainMaster_TopBar : NoViewStatePage, IRequiresSessionState
{
    public TopBarViewModel ViewModel;

    protected void Page_Load(object sender, EventArgs e)
    {
        ViewModel = WS.TopBar.Load();
    }
}

public class MainMaster_NavBar : NoViewStatePage, IRequiresSessionState
{
    public NavBarViewModel ViewModel;

    protected void Page_Load(object sender, EventArgs e)
    {
        // The model below loads only if this call returns without throwing.
        General.CheckWebsiteAccess();
        ViewModel = WS.NavBar.Load();
    }
}
