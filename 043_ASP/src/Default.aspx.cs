/*
 * Page that writes no markup of its own and instead redirects the browser to the cloud-site
 * linking page.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace ASP
{
    public class configuration_itassetdataplatform_default_aspx : Page
    {

        protected override void Render(HtmlTextWriter writer)
        {
            // The target is the shared path prefix followed by the relative page path.
            Response.Redirect(LS.General.PathPrefix() + "configuration/LinkWithCloudSite/Default.aspx");
        }
    }
}
