/*
 * Checks the current user against the HomePage permission on page load, then fills ViewModel from
 * Report_Load.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using LS.Models.ViewModels;

public partial class ReportInsert : LS.NoViewStatePage
{
    public ReportLoadViewModel ViewModel;

    protected void Page_Load(object sender, EventArgs e)
    {
        LS.User.Current().CheckRoleRedirect(LS.Enums.Permission.HomePage);
        // Comes after the role check, so the report is loaded only once that check has run.
        ViewModel = LS.WS.Reportaspx.Report_Load(sender, e);
    }
}
