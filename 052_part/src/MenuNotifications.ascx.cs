/*
 * On each page load, runs the website access check first and only then fills ViewModel from
 * LS.WS.MenuNotifications.Load.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using LS.Bll.Localization;
using LS.Models.ViewModels;

public partial class MainMaster_MenuNotifications : LS.NoViewStatePage, IRequiresSessionState
{
    protected void Page_Load(object sender, EventArgs e)
    {
        LS.General.CheckWebsiteAccess();
        ViewModel = LS.WS.MenuNotifications.Load();
    }
}
