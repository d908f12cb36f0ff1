/*
 * Serves the page at ~/configuration/ITAssetDataPlatform/Default.aspx as a page handler with
 * session access. The constructor records the page's file dependency once in static fields, and
 * FrameworkInitialize then builds the control tree, attaches that dependency and turns on request
 * validation. The control tree's only render step is a redirect to the LinkWithCloudSite
 * configuration page under the site's path prefix.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

namespace ASP
{
    public partial class configuration_itassetdataplatform_default_aspx : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState, System.Web.IHttpHandler
    {
        private static bool __initialized;

        private static object __fileDependencies;

        [System.Diagnostics.DebuggerNonUserCode]
        public configuration_itassetdataplatform_default_aspx()
        {
            this.AppRelativeVirtualPath = "~/configuration/ITAssetDataPlatform/Default.aspx";
            // The static flag means only the first instance builds the dependency list; later
            // instances reuse the stored __fileDependencies.
            if (!__initialized)
            {
                string[] dependencies = new string[1];
                dependencies[0] = "~/configuration/ITAssetDataPlatform/Default.aspx";
                __fileDependencies = GetWrappedFileDependencies(dependencies);
                __initialized = true;
            }
        }

        protected System.Web.Profile.DefaultProfile Profile
        {
            get
            {
                return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
            }
        }

        protected override bool SupportAutoEvents
        {
            get
            {
                // With false, handlers such as Page_Load are not wired up automatically by their
                // names.
                return false;
            }
        }
        protected global_asax ApplicationInstance
        {
            get
            {
                return ((global_asax)(this.Context.ApplicationInstance));
            }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected override void FrameworkInitialize()
        {
            base.FrameworkInitialize();
            __BuildControlTree(this);
            AddWrappedFileDependencies(__fileDependencies);
            // This marks the request's form, query string and cookie values for validation when
            // they are read.
            Request.ValidateInput();
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public override int GetTypeHashCode()
        {
            return 5381;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public override void ProcessRequest(System.Web.HttpContext context)
        {
            base.ProcessRequest(context);
        }
    }
}
