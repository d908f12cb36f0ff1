/*
 * Renders a page whose only output is a redirect to the LinkWithCloudSite configuration page,
 * built from the prefix that LS.General.PathPrefix() returns. The constructor fills the static
 * file-dependency list once, and FrameworkInitialize later adds that list to each page instance.
 * Building the control tree replaces normal rendering with a delegate, so rendering the page runs
 * only the redirect. The factory class below returns new page instances through a static method.
 */
namespace ASP
{
    public class configuration_itassetdataplatform_default_aspx : global::System.Web.UI.Page, global::System.Web.SessionState.IRequiresSessionState, global::System.Web.IHttpHandler
    {
        /// <summary>
        /// Stays false until the first instance's constructor has built the dependency list, so
        /// later instances skip that work and reuse the static value.
        /// </summary>
        private static bool @__initialized;

        private static object @__fileDependencies;

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public configuration_itassetdataplatform_default_aspx() {
            this.AppRelativeVirtualPath = "~/configuration/ITAssetDataPlatform/Default.aspx";
            // Only the first construction wraps the page's own path as its single file dependency
            // and stores it for all instances.
            if ((global::ASP.configuration_itassetdataplatform_default_aspx.@__initialized == false)) {
                string[] fileDependencies = new string[1];
                fileDependencies[0] = "~/configuration/ITAssetDataPlatform/Default.aspx";
                global::ASP.configuration_itassetdataplatform_default_aspx.@__fileDependencies = this.GetWrappedFileDependencies(fileDependencies);
                global::ASP.configuration_itassetdataplatform_default_aspx.@__initialized = true;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void @__BuildControlTree(global::ASP.configuration_itassetdataplatform_default_aspx @__ctrl) {
            this.InitializeCulture();
            // The page has no child controls, so this delegate is the whole render step.
            @__ctrl.SetRenderMethodDelegate(new global::System.Web.UI.RenderMethod(this.@__Render__control1));
        }

        private void @__Render__control1(global::System.Web.UI.HtmlTextWriter @__w, global::System.Web.UI.Control parameterContainer) {

#line 1 "..\..\configuration\ITAssetDataPlatform\Default.aspx"

// Response.Redirect with only a URL also ends the response, so nothing else is written to the
// client.
Response.Redirect(LS.General.PathPrefix() + "configuration/LinkWithCloudSite/Default.aspx");

#line default
#line hidden
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected override void FrameworkInitialize() {
            base.FrameworkInitialize();
            // Sets the render delegate first, then adds the dependency list that the constructor
            // stored.
            this.@__BuildControlTree(this);
            this.AddWrappedFileDependencies(global::ASP.configuration_itassetdataplatform_default_aspx.@__fileDependencies);
            // Turns on request validation, so later reads of form, query string or cookie values
            // are checked.
            this.Request.ValidateInput();
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override int GetTypeHashCode() {
            // A fixed constant, so every instance reports the same type hash.
            return 5381;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override void ProcessRequest(global::System.Web.HttpContext context) {
            base.ProcessRequest(context);
        }

        protected global::System.Web.Profile.DefaultProfile Profile {
            get {
                return ((global::System.Web.Profile.DefaultProfile)(this.Context.Profile));
            }
        }

        protected override bool SupportAutoEvents {
            get {
                // False means event handlers are not wired to methods automatically by their
                // names.
                return false;
            }
        }

        protected global::ASP.global_asax ApplicationInstance {
            get {
                return ((global::ASP.global_asax)(this.Context.ApplicationInstance));
            }
        }
    }
}

namespace __ASP
{
    using System;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Web.UI.HtmlControls;

    /// <summary>
    /// Fast Object Factory class
    /// </summary>
    /// <remarks>
    /// This class is used by the asp.net runtime for better performance when instantiating an instance of the 
    /// types in App_Web_oadxz50a.
    /// </remarks>
    internal class @FastObjectFactory_app_web_oadxz50a
    {

        private @FastObjectFactory_app_web_oadxz50a() {
        }

        /// <summary>
        /// Create an instance of the ASP.configuration_itassetdataplatform_default_aspx page
        /// </summary>
        static object @Create_ASP_configuration_itassetdataplatform_default_aspx() {
            return new ASP.configuration_itassetdataplatform_default_aspx();
        }
    }
}
