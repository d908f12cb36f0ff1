/*
 * Fills ViewModel from LS.WS.TopBar.Load on each page load, with no website access check called
 * beforehand.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using LS.Bll.Extensions;
using LS.Models.ViewModels;

public partial class MainMaster_TopBar : LS.NoViewStatePage, IRequiresSessionState
{
    protected void Page_Load(object sender, EventArgs e)
    {
        ViewModel = LS.WS.TopBar.Load();
    }
}
