/*
 * Exposes the current user's login popup to the page, read before UpdateLoginPopup is called on
 * that user.
 */
using System;
using System.Web.UI;
using LS;
using LS.Models;
using LS.WS;
using StackExchange.Profiling;

public partial class MainMaster_LoginPopup : NoViewStatePage
{
    public LS.Models.LoginPopup LoginPopup { get; set; }

    protected void Page_Load(object sender, EventArgs e)
    {
        LoginPopup = LS.User.Current().LoginPopup;
        LS.User.Current().UpdateLoginPopup();
    }

}
