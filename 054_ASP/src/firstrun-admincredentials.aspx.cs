/*
 * On each load, LS.WS.FirstRun.GetFirstRunBuiltInCredentialNecessaryData fills the public
 * ServerName field by reference.
 */
using System;
using System.Web;
using System.Web.UI;
using LS.Models;
using LS;

public partial class Firstrun_AdminCredentials : System.Web.UI.Page
{
    public string ServerName;

    protected void Page_Load(object sender, EventArgs e)
    {
        LS.WS.FirstRun.GetFirstRunBuiltInCredentialNecessaryData(ref this.ServerName);
    }
}
