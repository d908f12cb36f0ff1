/*
 * Holds per-request state for an asset page built on a base page class. It keeps a dashboard flag,
 * a counter, a number-parsing style, a query-string value, a license object and a set of data
 * tables, all as public instance fields.
 */
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.Profile;
using System.Data.SqlClient;
using System.Globalization;

public partial class asset : LS.NoViewStatePage
{
    public bool AssetDashboard = false;
    public int Tel = 0;
    /// <summary>
    /// Stays NumberStyles.None until it is assigned.
    /// </summary>
    public NumberStyles numberStyle;
    /// <summary>
    /// Both stay null until they are assigned.
    /// </summary>
    public string featureGatingQuerystring;
    public LS.License License;
    /// <summary>
    /// Each table is created empty rather than left null, so its Rows.Count is zero before any data
    /// is loaded.
    /// </summary>
    public DataTable DsEvents = new DataTable();
    public DataTable DsEvents1comp = new DataTable();
    public DataTable DsGroups = new DataTable();
    public DataTable DsHyperVGuest = new DataTable();
    public DataTable DsMacPartition = new DataTable();
    public DataTable DsSSHvolumes = new DataTable();
    public DataTable DsWhichVmwareHost = new DataTable();
    public DataTable DsWarranty = new DataTable();
    public DataTable DsUps = new DataTable();
    public DataTable DsAntivirus = new DataTable();
    public DataTable DsAntivirusSoftware = new DataTable();
    public DataTable DsAntivirusServer = new DataTable();

}
