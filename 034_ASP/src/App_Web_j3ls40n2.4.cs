/*
 * Serves ~/configuration/ITAssetDataPlatform/Default.aspx. Its only output step is a redirect to
 * configuration/LinkWithCloudSite/Default.aspx under the prefix from LS.General.PathPrefix(). The
 * constructor records the page's file dependency once in static fields. FrameworkInitialize then
 * attaches those dependencies and installs the render delegate, and rendering performs the
 * redirect. A private factory in __ASP constructs the page.
 */
namespace ASP {
    using System.Diagnostics;
    using System.Web;
    using System.Web.Caching;
    using System.Web.DynamicData;
    using System.Web.Security;
    using System.Web.Profile;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Web.UI.WebControls.Expressions;
    using System.Runtime.CompilerServices;
    using ASP;
    using LS;
    
    [CompilerGlobalScopeAttribute()]
    public class configuration_itassetdataplatform_default_aspx : Page, IRequiresSessionState, IHttpHandler {
        
        /// <summary>
        /// The first constructor run sets this, so later instances reuse the stored dependency list
        /// instead of rebuilding it.
        /// </summary>
        private static bool @__initialized;
        
        private static object @__fileDependencies;
        
        [DebuggerNonUserCodeAttribute()]
        public configuration_itassetdataplatform_default_aspx() {
            string[] dependencies;
            this.AppRelativeVirtualPath = "~/configuration/ITAssetDataPlatform/Default.aspx";
            if ((ASP.configuration_itassetdataplatform_default_aspx.@__initialized == false)) {
                dependencies = new string[1];
                dependencies[0] = "~/configuration/ITAssetDataPlatform/Default.aspx";
                // Only the first instance builds this value; FrameworkInitialize on every instance
                // passes it to AddWrappedFileDependencies.
                ASP.configuration_itassetdataplatform_default_aspx.@__fileDependencies = this.GetWrappedFileDependencies(dependencies);
                ASP.configuration_itassetdataplatform_default_aspx.@__initialized = true;
            }
        }
        
        protected global::System.Web.Profile.DefaultProfile Profile {
            get {
                return ((global::System.Web.Profile.DefaultProfile)(this.Context.Profile));
            }
        }
        
        /// <summary>
        /// Returning false means methods such as Page_Load are not bound to page events by their
        /// names.
        /// </summary>
        protected override bool SupportAutoEvents {
            get {
                return false;
            }
        }
        
        protected global::global_asax ApplicationInstance {
            get {
                return ((global::global_asax)(this.Context.ApplicationInstance));
            }
        }
        
        [DebuggerNonUserCodeAttribute()]
        private void @__BuildControlTree(ASP.configuration_itassetdataplatform_default_aspx @__ctrl) {
            // Culture is set before the render delegate is installed, so it applies for the rest
            // of the request.
            this.InitializeCulture();
            // The page renders through this delegate instead of emitting markup from child
            // controls.
            @__ctrl.SetRenderMethodDelegate(new System.Web.UI.RenderMethod(this.@__Render__control1));
        }
        
        private void @__Render__control1(System.Web.UI.HtmlTextWriter @__w, System.Web.UI.Control parameterContainer) {

// The redirect happens during render, so no page markup is written first. For example, a prefix of
// "/app/" gives "/app/configuration/LinkWithCloudSite/Default.aspx".
Response.Redirect(LS.General.PathPrefix() + "configuration/LinkWithCloudSite/Default.aspx");

        }
        
        [DebuggerNonUserCodeAttribute()]
        protected override void FrameworkInitialize() {
            base.FrameworkInitialize();
            this.@__BuildControlTree(this);
            AddWrappedFileDependencies(ASP.configuration_itassetdataplatform_default_aspx.@__fileDependencies);
            // Turns on request validation, so form, query string and cookie values are checked
            // when they are read.
            this.Request.ValidateInput();
        }
        
        [DebuggerNonUserCodeAttribute()]
        public override int GetTypeHashCode() {
            return 5381;
        }
        
        [DebuggerNonUserCodeAttribute()]
        public override void ProcessRequest(HttpContext context) {
            base.ProcessRequest(context);
        }
    }
}
namespace __ASP {
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Web.UI.HtmlControls;
    
    
    internal class FastObjectFactory_app_web_j3ls40n2 {
        
        private FastObjectFactory_app_web_j3ls40n2() {
        }
        
        /// <summary>
        /// Returns a new page instance on each call and takes no arguments.
        /// </summary>
        private static object @Create_ASP_configuration_itassetdataplatform_default_aspx() {
            return new ASP.configuration_itassetdataplatform_default_aspx();
        }
    }
}
