/*
 * On each load, checks the current user against the Configuration permission, then passes the
 * license key text area to LS.CF.LicenseSaveKey.Load.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class configuration_LicenseSaveKey : LS.NoViewStatePage
{
    protected HtmlTextArea licensekey;

    protected void Page_Load(object sender, EventArgs e)
    {
        LS.User.Current().CheckRoleRedirect(LS.Enums.Permission.Configuration);
        // Because licensekey is passed by ref, Load can replace the field itself, not only its
        // contents.
        LS.CF.LicenseSaveKey.Load(ref licensekey);
    }
}
