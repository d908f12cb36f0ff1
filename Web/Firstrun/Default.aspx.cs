using System;
using System.Web.SessionState;
using System.Web.UI.HtmlControls;
using LS;
using LS.Models.ViewModels;

/// <summary>
/// The code-behind of ~/Firstrun/Default.aspx, the first-run wizard: it shows the steps that
/// ViewModel lists, and its own post (the form of the steps) saves them. A save that the wizard's
/// rules refuse answers 400 with the wizard's message, which its script shows.
/// </summary>
public partial class Firstrun_Default : NoViewStatePage, IRequiresSessionState
{
    protected HtmlForm firstrunform;

    public FirstRunViewModel ViewModel;

    protected void Page_Load(object sender, EventArgs e)
    {
        General.CheckWebsiteAccess();
        this.ViewModel = LS.WS.FirstRun.Load(this.Request);
        if (this.IsPostBack && LS.WS.FirstRun.Save(this.Request.Form) is string refused)
        {
            this.Response.StatusCode = 400;
            this.Response.Write(refused);
        }
    }
}
