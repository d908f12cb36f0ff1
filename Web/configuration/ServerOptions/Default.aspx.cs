using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using LS;
using LS.Managers;

/// <summary>
/// What 018_part's server options page shows of the database: each box whose id names a column of
/// the server's tsysASServers row shows that column, and the service options show the server's
/// settings as the page's post stores them.
/// </summary>
public partial class Configuration_Serveroptions_Default : System.Web.SessionState.IRequiresSessionState
{
    protected override void OnLoadComplete(EventArgs e)
    {
        base.OnLoadComplete(e);
        var rows = DB.ExecuteDataset("SELECT * FROM tsysASServers WHERE Servername = @server", DB.NewDBParameter("@server", ServerName)).Rows;
        if (rows.Count > 0)
        {
            Show(this, rows[0]);
        }

        Listenport.Text = NT_ConfigurationManager.GetConfigurationValue("Listenport", ServerName, "9524");
        ConcurrentThreads.Text = NT_ConfigurationManager.GetConfigurationValue("Servicemaxthreads", ServerName, "20");
        IPscanThreads.Text = NT_ConfigurationManager.GetConfigurationValue("Servicemaxipthreads", ServerName, "20");
        MaxDeploymentThreads.Text = NT_ConfigurationManager.GetConfigurationValue("MaxDeploymentThreads", ServerName, "20");
    }

    private static void Show(Control parent, DataRow row)
    {
        foreach (Control control in parent.Controls)
        {
            if (control.ID != null && row.Table.Columns.Contains(control.ID) && !(row[control.ID] is DBNull))
            {
                if (control is CheckBox box)
                {
                    box.Checked = (bool)row[control.ID];
                }
                else if (control is TextBox text)
                {
                    text.Text = row[control.ID].ToString();
                }
            }

            Show(control, row);
        }
    }
}
