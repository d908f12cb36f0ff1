using System;

namespace LS.Pages
{
    /// <summary>
    /// A page for the signed-in user: one without website access is sent to the login page.
    /// </summary>
    public class UserPage : NoViewStatePage
    {
        protected override void OnLoad(EventArgs e)
        {
            LS.User.Current().CheckUserWebsiteAccess();
            base.OnLoad(e);
        }
    }
}
