/*
 * Serves a page whose load handler runs no code.
 */
using System;
using System.Web.UI;
using LS;
using LS.Controllers;
using StackExchange.Profiling;

public partial class LocalInstallationNotificationsInfo : Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
