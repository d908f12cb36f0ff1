/*
 * Supplies lazily loaded data for a scan server page: the shared server list, details of every
 * scan server, and the preferred domain controllers for one selected server. The server is taken
 * from the "server" query string, or from the first server row's ServerName when that value is
 * missing or empty. Each table is fetched at most once per page instance and cached in its backing
 * field.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;
using System.Web;
using System.Security.Cryptography;
using System.Data.Odbc;
using LS;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Ralvorix.FeatureToggles;

public partial class Scanning_ScanningMethods_ScanServer : Portal.PageBase
{
    #region globals

    public DataTable Servers
    {
        get
        {
            return base.instance._servers;
        }
    }

    private DataTable _DomainControllers;
    public System.Data.DataTable DomainControllers
    {
        get
        {
            if (_DomainControllers == null)
            {
                // Reads Scanserver, so with no query value these are the first listed server's
                // controllers.
                _DomainControllers = (DataTable)LS.Core.GetData(LS.Core.Qs.GetPreferedDomainControllers(Scanserver));
            }
            return _DomainControllers;
        }
    }

    private DataTable _ServerDetails;
    public System.Data.DataTable ServerDetails
    {
        get
        {
            if (_ServerDetails == null)
            {
                _ServerDetails = (DataTable)LS.Core.GetData(LS.Core.Qs.GetScanserverDetails());
            }
            return _ServerDetails;
        }
    }

    private string _Scanserver;
    public string Scanserver
    {
        get
        {
            if (this._Scanserver == null)
            {
                if (!string.IsNullOrEmpty(Request.QueryString["server"]))
                {
                    _Scanserver = Convert.ToString(Request.QueryString["server"]);
                }
                else
                {
                    // Indexes Rows[0] directly, so an empty server table throws here.
                    _Scanserver = Convert.ToString(Servers.Rows[0]["ServerName"]);
                }
            }
            return this._Scanserver;
        }
    }
    #endregion
}
