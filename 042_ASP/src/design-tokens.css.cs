/*
 * Serves the design tokens stylesheet: a :root block of --global color custom properties plus two
 * @font-face rules, written with a text/css content type and a seven-day expiry. The page has the
 * same structure as the navigation bar stylesheet page: a static dependency list filled by the
 * first constructor, a render delegate installed from FrameworkInitialize, and no controls. The
 * value of LS.General.PathPrefix() is written in front of each font file path.
 */
namespace ASP {
    using System;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using System.Web.Profile;
    using Ralvorix;
    using Ralvorix.FeatureToggles;
    
    
    /// <summary>
    /// A page with read-only session access whose response is plain CSS.
    /// </summary>
    public class css_design_tokens_css_aspx : System.Web.UI.Page, System.Web.SessionState.IReadOnlySessionState, System.Web.SessionState.IRequiresSessionState, System.Web.IHttpHandler {

        /// <summary>
        /// Stays false until the first constructor has stored the dependency list.
        /// </summary>
        private static bool @__initialized;

        private static object @__fileDependencies;

        /// <summary>
        /// Sets the app-relative path and, on the first instance only, builds the dependency list
        /// for that path.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        public css_design_tokens_css_aspx() {
            string[] dependencies;
            this.AppRelativeVirtualPath = "~/css/design-tokens.css.aspx";
            if ((ASP.css_design_tokens_css_aspx.@__initialized == false)) {
                dependencies = new string[1];
                dependencies[0] = "~/css/design-tokens.css.aspx";
                ASP.css_design_tokens_css_aspx.@__fileDependencies = this.GetWrappedFileDependencies(dependencies);
                ASP.css_design_tokens_css_aspx.@__initialized = true;
            }
        }

        protected System.Web.Profile.DefaultProfile Profile {
            get {
                return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
            }
        }

        /// <summary>
        /// Returning false keeps convention-named handlers unwired, so output comes only from the
        /// render delegate.
        /// </summary>
        protected override bool SupportAutoEvents {
            get {
                return false;
            }
        }

        protected global_asax ApplicationInstance {
            get {
                return ((global_asax)(this.Context.ApplicationInstance));
            }
        }

        /// <summary>
        /// Sets UTF-8 output and turns off view state and event validation before installing the
        /// render delegate.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private void @__BuildControlTree(ASP.css_design_tokens_css_aspx @__ctrl) {
            @__ctrl.ResponseEncoding = "utf-8";
            @__ctrl.EnableViewState = false;
            @__ctrl.EnableEventValidation = false;
            this.InitializeCulture();
            @__ctrl.SetRenderMethodDelegate(new System.Web.UI.RenderMethod(this.@__Render__control1));
        }

        private void @__Render__control1(System.Web.UI.HtmlTextWriter @__w, System.Web.UI.Control parameterContainer) {
            System.Web.HttpContext.Current.Response.AddHeader("Content-Type", "text/css");
            // The value is in minutes, so 10080 gives a seven-day expiry.
            Response.Expires = 10080;
            // Defines every --global name that the navigation bar stylesheet references, from
            // cyan-50 and cyan-60 through neutral-30 to neutral-100 and white-100.
            @__w.Write("\r\n\r\n:root {\r\n    /* ***** Colors ***** */\r\n\r\n    --global-cyan-10: #e5f6ff;\r\n  " +
                    "  --global-cyan-20: #bae6ff;\r\n    --global-cyan-50: #1192e8;\r\n    --global-cyan" +
                    "-60: #0072c3;\r\n    --global-neutral-10: #f7f7f7;\r\n    --global-neutral-20: #ef" +
                    "efef;\r\n    --global-neutral-30: #e9e9e9;\r\n    --global-neutral-60: #b0b2b5;\r\n   " +
                    " --global-neutral-80: #61656b;\r\n    --global-neutral-90: #393e46;\r\n    --global" +
                    "-neutral-100: #222831;\r\n    --global-orange-10: #ffe8cc;\r\n    --global-orange-40" +
                    ": #ffa133;\r\n    --global-orange-50-base: #ff8a00;\r\n    --global-red-50-base: #ff" +
                    "5f3d;\r\n    --global-white-100: #fff;\r\n}\r\n\r\n/* ***** Fonts ***** */\r\n\r\n@font-face {" +
                    "\r\n    font-family: Inter;\r\n    src: local(Inter-Regular), url(");
            // Each font url is the prefix value followed by fonts/...; local() comes first, so a
            // copy of the font already installed on the client is used before the file is
            // downloaded.
            @__w.Write(LS.General.PathPrefix());
            @__w.Write("fonts/Inter-Regular.ttf) format(\"truetype\");\r\n    font-weight: normal;\r\n    fon" +
                    "t-style: normal;\r\n    font-stretch: normal;\r\n}\r\n@font-face {\r\n    font-family: In" +
                    "ter;\r\n    src: local(Inter-SemiBold), url(");
            // The second face maps weight 600 to the semibold file, so rules that ask for
            // font-weight: 600 use that file.
            @__w.Write(LS.General.PathPrefix());
            @__w.Write("fonts/Inter-SemiBold.ttf) format(\"truetype\");\r\n    font-weight: 600;\r\n    font-s" +
                    "tyle: normal;\r\n    font-stretch: normal;\r\n}\r\n\r\n");
        }

        /// <summary>
        /// Base setup runs first, then the render delegate is installed, then the static dependency
        /// list is attached.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void FrameworkInitialize() {
            base.FrameworkInitialize();
            this.@__BuildControlTree(this);
            this.AddWrappedFileDependencies(ASP.css_design_tokens_css_aspx.@__fileDependencies);
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        public override int GetTypeHashCode() {
            return -1252864441;
        }

        /// <summary>
        /// Passes straight to Page.ProcessRequest.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        public override void ProcessRequest(System.Web.HttpContext context) {
            base.ProcessRequest(context);
        }
    }
}
