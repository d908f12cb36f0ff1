/*
 * Checks the current user for the asset-editing permission, then passes the page's public fields
 * by reference to a shared loader that fills them with the groups, states, asset types, scan
 * servers, manufacturers, models and asset id.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;

public partial class editasset : LS.NoViewStatePage
{
    public int Tel;
    public int asid;
    /// <summary>
    /// These initializers keep each field non-null in case the loader leaves a field unassigned.
    /// </summary>
    public DataTable DsAllGroups = new DataTable();
    public DataTable DsAssetTypes = new DataTable();
    public DataTable DsGroups = new DataTable();
    public DataTable DsStatelist = new DataTable();
    public DataTable DsScanservers = new DataTable();
    public List<string> DsManufacturers = new List<string>();
    public List<string> DsModels = new List<string>();
    protected void Page_Load(object sender, EventArgs e)
    {
        // Runs before loading, so the permission check comes first.
        LS.User.Current().CheckRoleRedirect(LS.Enums.Permission.EditAssets);
        // Passing by ref lets the loader replace the field instances themselves.
        LS.WS.EditAsset.Load(sender, e, ref this.DsGroups, ref this.DsStatelist, ref this.DsAllGroups, ref this.DsAssetTypes, ref this.DsScanservers, ref this.asid, ref this.DsManufacturers, ref this.DsModels);
    }
}
