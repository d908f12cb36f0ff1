/*
 * Loads SQL Server license compliance data for a page: Page_Load checks the current user's
 * permissions, then fills three public tables (computers, license types and missing licenses) and
 * sets the page title.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

using LS;


public partial class licensecalsSQL : LS.NoViewStatePage
{

    /// <summary>
    /// Gives a typed view of the request's profile; the cast throws if the profile is of another
    /// type.
    /// </summary>
    protected new System.Web.Profile.DefaultProfile Profile
    {
        get { return ((System.Web.Profile.DefaultProfile)(this.Context.Profile)); }
    }

    protected new ASP.global_asax ApplicationInstance
    {
        get { return ((ASP.global_asax)(this.Context.ApplicationInstance)); }
    }
    public DataTable dscomputers;
    public DataTable licenseTypes;
    public DataTable missingLicenses;



    protected void Page_Load(object sender, EventArgs e)
    {
        User CurrentUser = User.Current();
        // Runs before any query, so data loads only after this check returns.
        CurrentUser.CheckRoleRedirect(LS.Enums.Permission.viewSoftware | LS.Enums.Permission.manageSoftwareConfiguration);
        dscomputers = DB.ExecuteObject("web50SQLlicenses", true);
        // Rows are sorted by LicenseType code, ascending.
        licenseTypes = DB.ExecuteDataset("SELECT LicenseType, LicenseTypeName FROM tsysSqlLicenseTypes ORDER BY LicenseType ASC", true);
        missingLicenses = DB.ExecuteObject("web50SQLLicensesMissing", true);
        this.Page.Header.Title = "SQL Server license compliance | Software";
    }


}
