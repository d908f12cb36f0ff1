/*
 * Page whose only work is reading the cached License into a public field when it is constructed.
 */
using System;
using System.Web.UI;
using LS;
using LS.Enums;
using LS.Controllers;

public partial class Scanning_MibBrowser_Default : Page
{
    public License License = (License)CacheController.GetFromCache(CacheItem.License);

    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
