/*
 * Loads the top bar view model, with no website access check before it.
 */
using System;
using LS;
using LS.Models.ViewModels;
using LS.WS;

public partial class MainMaster_TopBar : NoViewStatePage
{
    public TopBarViewModel ViewModel;
    protected void Page_Load(object sender, EventArgs e)
    {
        ViewModel = TopBar.Load();
    }
}
