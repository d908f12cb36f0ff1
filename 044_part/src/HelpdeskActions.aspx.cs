/*
 * Checks the current user's website access, then hands page loading to WS.HelpdeskActions.Load.
 */
using System;
using LS;

public partial class helpdesk_HelpdeskActions : NoViewStatePage {

    public string strdata;

    protected void Page_Load(object sender, EventArgs e)
    {
        LS.User.Current().CheckUserWebsiteAccess();
        // Passing strdata by ref lets Load replace the page's string.
        WS.HelpdeskActions.Load(sender, e, ref strdata);
    }
}
