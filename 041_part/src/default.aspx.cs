/*
 * Admin page that first checks the email-actions permission. The first request loads every
 * tsysemailactions row into rs, and postbacks go to CF.Emailactions.Save instead.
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
using LS;
using CF = LS.CF;


public partial class Configuration_Emailalerts_Default : LS.NoViewStatePage
{
    #region Variables...

    /// <summary>
    /// Set only on the first, non-postback request and left null on postbacks.
    /// </summary>
    public DataTable rs;

    #endregion Variables...

    protected void Page_Load(object sender, System.EventArgs e)
    {
        //Security...
        LS.User.Current().CheckRoleRedirect(Enums.Permission.AdminsEmailActions);

        if (!IsPostBack)
        {
            rs = DB.ExecuteDataset("SELECT * FROM tsysemailactions");
        }
        else
        {
            CF.Emailactions.Save(sender, e);
        }
    }
}
