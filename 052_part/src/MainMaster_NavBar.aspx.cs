/*
 * Page load runs the website access check first, then fills the public navigation bar view model.
 */
using System.Security.Permissions;
using LS;
using LS.Models.ViewModels;
using LS.Settings;
using LS.WS;

public partial class MainMaster_NavBar : LS.NoViewStatePage
{
    public NavBarViewModel ViewModel;
    
    protected void Page_Load(object sender, System.EventArgs e)
    {
        General.CheckWebsiteAccess();

        ViewModel = NavBar.Load();
    }
}
