using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

namespace ASP
{
    public partial class configuration_itassetdataplatform_default_aspx
    {

        [System.Diagnostics.DebuggerNonUserCode]
        private void __BuildControlTree(configuration_itassetdataplatform_default_aspx __ctrl)
        {
            InitializeCulture();
            @__ctrl.SetRenderMethodDelegate(new System.Web.UI.RenderMethod(this.__Render__control1));
        }

        private void __Render__control1(System.Web.UI.HtmlTextWriter __w, System.Web.UI.Control parameterContainer)
        {
                
			Response.Redirect(LS.General.PathPrefix() + "configuration/LinkWithCloudSite/Default.aspx");

        }
    }
}
namespace __ASP
{
    internal class FastObjectFactory_app_web_25mvlnmy
    {
        // Methods
        private FastObjectFactory_app_web_25mvlnmy()
        {
        }
        
        private static object Create_ASP_configuration_itassetdataplatform_default_aspx()
        {
            return new ASP.configuration_itassetdataplatform_default_aspx();
        }
    }
}
