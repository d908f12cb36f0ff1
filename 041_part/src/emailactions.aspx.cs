/*
 * Lists email actions and their scripts for administrators. The first request loads eActions and
 * Scripts and binds Grid, while postbacks go to CF.Emailactions.Save. The order and deleteEaction
 * handlers reload eActions in SNMP-first order and rebind Grid. eActions is set only within a
 * request, so each handler reloads it before calling DataBind.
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
using System.Xml.XPath;
using LS;
using CF = LS.CF;

public partial class Configuration_Emailalerts_Emailactions : LS.NoViewStatePage
{
   
    #region Variables...

    public DataTable eActions { get; private set; }
    public DataTable Scripts { get; private set; }

    // The page's list of actions, and the guid of the action its delete button removes.
    protected Repeater Grid;
    protected HtmlInputHidden DeleteET;

    #endregion Variables...


    protected void Page_Load(object sender, System.EventArgs e)
    {
        //Security...
        LS.User.Current().CheckRoleRedirect(Enums.Permission.AdminsEmailActions);

        if (!IsPostBack)
        {
            // The first request sorts by HTTPArg alone, while the order and delete handlers use a
            // different sort.
            eActions = DB.ExecuteDataset("SELECT  * FROM tsysEmailActions ORDER BY HTTPArg");
            Scripts = DB.ExecuteDataset("SELECT * FROM tsysEmailTabs  WHERE tabname='Email Actions' ORDER BY Filename");
            Grid.DataBind();
        }
        else
        {
            CF.Emailactions.Save(sender, e);
        }
    }

    public void order(object sender, System.EventArgs e)
    {
        // SNMP DESC puts rows with higher SNMP values first, and ties fall back to HTTPArg, then
        // Description.
        eActions = DB.ExecuteDataset("SELECT * FROM tsysEmailActions ORDER BY SNMP DESC, HTTPARG,Description");
        Grid.DataBind();
        
    }

    public void deleteEaction(object sender, EventArgs e)
    {
        // Removes the row whose guid matches DeleteET's value, then reloads the list so Grid no
        // longer shows it.
        DB.Execute("DELETE FROM tsysEmailActions WHERE guid =" + DB.Quote(DeleteET.Value));
        eActions = DB.ExecuteDataset("SELECT * FROM tsysEmailActions ORDER BY SNMP DESC, HTTPARG,Description");
        Grid.DataBind();

    }
}
