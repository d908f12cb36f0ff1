using System;
using System.Web.UI;

namespace LS
{
    /// <summary>
    /// The base of the site's pages: they keep no view state, as their content comes from the
    /// database on every request.
    /// </summary>
    public class NoViewStatePage : Page
    {
        /// <summary>
        /// The pages name the signed-in user's LS.User as User (User.Current()), which Page's own User hid.
        /// </summary>
        public new User User => User.Current();

        protected override void OnInit(EventArgs e)
        {
            this.EnableViewState = false;
            base.OnInit(e);
        }
    }
}
