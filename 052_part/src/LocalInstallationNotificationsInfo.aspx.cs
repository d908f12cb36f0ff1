/*
 * Code-behind page whose load handler is empty, so it adds no server-side logic.
 */
using System;

public partial class LocalInstallationNotificationsInfo : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
