/*
 * Page code-behind whose load runs an access check, then builds the public view model from a
 * loader that is given the event arguments and the page header.
 */
using System;

namespace LS
{
    public partial class user : NoViewStatePage
    {
        #region Variables

        /// <summary>
        /// Assigned on each Page_Load and stays null until that handler has run.
        /// </summary>
        public LS.Models.ViewModels.UserViewModel ViewModel;

        #endregion

        #region Properties

        protected new System.Web.Profile.DefaultProfile Profile
        {
            get
            {
                return (System.Web.Profile.DefaultProfile)Context.Profile;
            }
        }

        protected new ASP.global_asax ApplicationInstance
        {
            get
            {
                return (ASP.global_asax)Context.ApplicationInstance;
            }
        }

        #endregion
        protected void Page_Load(object sender, EventArgs e)
        {
            General.CheckWebsiteAccess();
            ViewModel = LS.WS.Useraspx.Load(sender, e, Page.Header);
        }
    }
}
