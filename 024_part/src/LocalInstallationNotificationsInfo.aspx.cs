/*
 * Code-behind with an empty load handler that does no server-side work.
 */
using System;
using LS.Models;

public partial class LocalInstallationNotificationsInfo : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {

    }
}
