/*
 * Page that shows one schedule. It first requires the Default_Manage permission, then has
 * LS.CF.ScanningServerActions.LoadSchedule fill SchedInformation by ref for the markup.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.HtmlControls;

public class Scanning_ScanningMethods_ShowSchedule : LS.NoViewStatePage, System.Web.SessionState.IReadOnlySessionState, System.Web.SessionState.IRequiresSessionState
{
	protected global::System.Web.UI.HtmlControls.HtmlForm frmEditIpRangeSchedule;
	public DataRow SchedInformation;


	protected System.Web.Profile.DefaultProfile Profile { get { return (System.Web.Profile.DefaultProfile)Context.Profile; } }
	protected ASP.global_asax ApplicationInstance { get { return (ASP.global_asax)Context.ApplicationInstance; } }

	protected void Page_Load(object sender, System.EventArgs e)
    {
        // The permission check must come first, so a user without the permission is redirected
        // before any schedule data is loaded.
        LS.User.Current().CheckRoleRedirect(LS.Enums.Permission.Default_Manage);
		LS.CF.ScanningServerActions.LoadSchedule(sender, e, ref SchedInformation);
    }
}
