/*
 * Sends every request for this page to another configuration page rather than drawing any markup.
 * The constructor sets the page's virtual path and, the first time only, builds a file dependency
 * on that path, shared through static fields. FrameworkInitialize then attaches that dependency,
 * installs a render delegate and turns on request input validation. When the page renders, the
 * delegate redirects to a path built from LS.General.PathPrefix().
 */
using System.Web;

namespace ASP
{
    public class configuration_itassetdataplatform_default_aspx : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState, System.Web.IHttpHandler
    {
        /// <summary>
        /// Set by the first constructor call so that later instances reuse the dependency already
        /// stored in __fileDependencies.
        /// </summary>
        private static bool __initialized;
        private static object __fileDependencies;

        [System.Diagnostics.DebuggerNonUserCode]
        public configuration_itassetdataplatform_default_aspx()
        {
            this.AppRelativeVirtualPath = "~/configuration/ITAssetDataPlatform/Default.aspx";
            if (!__initialized)
            {
                string[] dependencies = new string[1];
                dependencies[0] = "~/configuration/ITAssetDataPlatform/Default.aspx";
                __fileDependencies = GetWrappedFileDependencies(dependencies);
                __initialized = true;
            }
        }
        protected new System.Web.Profile.DefaultProfile Profile
        {
            get
            {
                return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
            }
        }
        /// <summary>
        /// Returning false means handlers such as Page_Load are not wired up by name, so the render
        /// delegate is the only page behavior.
        /// </summary>
        protected override bool SupportAutoEvents
        {
            get
            {
                return false;
            }
        }
        protected new global_asax ApplicationInstance
        {
            get
            {
                return ((global_asax)(this.Context.ApplicationInstance));
            }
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
        [System.Diagnostics.DebuggerNonUserCode]
        protected override void FrameworkInitialize()
        {
            base.FrameworkInitialize();
            this.__BuildControlTree(this);
            AddWrappedFileDependencies(__fileDependencies);
            // Input validation is turned on after the control tree is built, so Request
            // collections read later are checked.
            base.Request.ValidateInput();
        }
        [System.Diagnostics.DebuggerNonUserCode]
        private void __BuildControlTree(configuration_itassetdataplatform_default_aspx __ctrl)
        {
            this.InitializeCulture();
            // The page renders through __Render__control1 instead of through child controls, so
            // the redirect runs at the render stage.
            __ctrl.SetRenderMethodDelegate(new System.Web.UI.RenderMethod(this.__Render__control1));
        }
        private void __Render__control1(System.Web.UI.HtmlTextWriter __w, System.Web.UI.Control parameterContainer)
        {
            // The prefix is joined to the relative path with no separator added between them.
            Response.Redirect(LS.General.PathPrefix() + "configuration/LinkWithCloudSite/Default.aspx");
        }
    }
}

namespace __ASP
{
    internal class FastObjectFactory_app_web_udnrguvx
    {
        private FastObjectFactory_app_web_udnrguvx()
        {
        }
        /// <summary>
        /// Creates the page through its parameterless constructor; the factory class itself has
        /// only a private constructor, so it is never instantiated.
        /// </summary>
        private static object Create_ASP_configuration_itassetdataplatform_default_aspx()
        {
            return new ASP.configuration_itassetdataplatform_default_aspx();
        }
    }
}
