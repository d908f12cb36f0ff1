/*
 * Shows administrators the reports not yet set to send mail, and on postback passes the request to
 * CF.Emailactions.Addreport.
 */
using System;
using System.Data;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.DirectoryServices;
using System.Xml.XPath;
using System.Web;
using LS;
using CF = LS.CF;

public partial class Configuration_Emailalerts_Mailreports : LS.NoViewStatePage
{
    #region Variables...

    public DataTable Results { get; private set; }

    #endregion Variables...

    protected void Page_Load(object sender, System.EventArgs e)
    {
        //Security...
        LS.User.Current().CheckRoleRedirect(Enums.Permission.AdminsEmailActions);

        if (!IsPostBack)
        {
            // Sendmail values of 0 and NULL both count as not mailed. The IS NULL test is needed
            // because in SQL, NULL=0 is not true, so rows with no value would otherwise be
            // dropped.
            Results = DB.ExecuteDataset("Select * From tsysreports  " +
                "WHERE Sendmail=0 OR Sendmail IS NULL  " +
                "ORDER BY Reporttitle");
        }
        else
        {
            CF.Emailactions.Addreport(sender, e);
        }
    }
}
