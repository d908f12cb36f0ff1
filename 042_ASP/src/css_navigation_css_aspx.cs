/*
 * Serves the left navigation panel's stylesheet as a page response. The constructor records the
 * page's own file as a dependency once for the type. FrameworkInitialize hooks up a render
 * delegate, and that delegate writes CSS text straight to the response. Most rules are fixed text,
 * but seven lengths are worked out per request by subtracting a fixed offset from
 * GetNavigationLeftWidth(). As a result the panel, its frames, links, label column and zoom slider
 * all resize together when that value changes. The response is sent as text/css and marked
 * cacheable for a week.
 */
namespace ASP {
    using System;
    using System.Data.SqlClient;
    using System.Web.Routing;
    using System.Web;
    using System.Web.Caching;
    using System.Web.DynamicData;
    using System.Web.Handlers;
    using System.Web.SessionState;
    using System.Web.Profile;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    
    
    /// <summary>
    /// IReadOnlySessionState gives the handler session access without the exclusive session lock,
    /// so stylesheet requests from one session do not queue behind each other or behind other
    /// read-only requests.
    /// </summary>
    public class css_navigation_css_aspx : System.Web.UI.Page, System.Web.SessionState.IReadOnlySessionState, System.Web.SessionState.IRequiresSessionState, System.Web.IHttpHandler {
        
        /// <summary>
        /// Static, so it is shared by every instance of this page type; once it is true, later
        /// constructors skip rebuilding the dependency list.
        /// </summary>
        private static bool @__initialized;
        
        /// <summary>
        /// Holds the wrapped dependency list built by the first constructor; FrameworkInitialize
        /// hands it back on every request, so it must be set before that call.
        /// </summary>
        private static object @__fileDependencies;
        
        /// <summary>
        /// Sets the virtual path on every instance, but builds the one-entry dependency list (the
        /// page's own .aspx) only while the static flag is still false.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public css_navigation_css_aspx() {
            string[] dependencies;
            this.AppRelativeVirtualPath = "~/css/Navigation.css.aspx";
            if ((ASP.css_navigation_css_aspx.@__initialized == false)) {
                dependencies = new string[1];
                dependencies[0] = "~/css/Navigation.css.aspx";
                // The wrapped result is what AddWrappedFileDependencies expects later; storing it
                // statically avoids re-wrapping the same path per request.
                ASP.css_navigation_css_aspx.@__fileDependencies = this.GetWrappedFileDependencies(dependencies);
                ASP.css_navigation_css_aspx.@__initialized = true;
            }
        }
        
        /// <summary>
        /// Casts the context profile, so it throws InvalidCastException if the configured profile
        /// is a different type.
        /// </summary>
        protected System.Web.Profile.DefaultProfile Profile {
            get {
                return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
            }
        }
        
        /// <summary>
        /// Returning false stops ASP.NET from binding Page_Load-style methods by name, so rendering
        /// is driven only by the delegate set in __BuildControlTree.
        /// </summary>
        protected override bool SupportAutoEvents {
            get {
                return false;
            }
        }
        
        /// <summary>
        /// Casts to global_asax; any other application type throws on access.
        /// </summary>
        protected global_asax ApplicationInstance {
            get {
                return ((global_asax)(this.Context.ApplicationInstance));
            }
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void @__BuildControlTree(ASP.css_navigation_css_aspx @__ctrl) {
            @__ctrl.ResponseEncoding = "utf-8";
            // The output is plain CSS with no form, so view state and event validation have
            // nothing to track and are turned off.
            @__ctrl.EnableViewState = false;
            @__ctrl.EnableEventValidation = false;
            this.InitializeCulture();
            // With a render delegate installed, the page's body is whatever __Render__control1
            // writes; there are no child controls.
            @__ctrl.SetRenderMethodDelegate(new System.Web.UI.RenderMethod(this.@__Render__control1));
        }
        
        private void @__Render__control1(System.Web.UI.HtmlTextWriter @__w, System.Web.UI.Control parameterContainer) {
            // Browsers apply a linked stylesheet only when it arrives as text/css, which is why
            // the header is set before any body text.
            System.Web.HttpContext.Current.Response.AddHeader("Content-Type", "text/css");
            // Response.Expires is in minutes, so 10080 lets clients cache the stylesheet for 7
            // days (7 × 24 × 60); width changes from GetNavigationLeftWidth() may not reach a
            // client until then.
            Response.Expires = 10080;
            @__w.Write("\r\n\r\n#navigationLeft {\r\n    display: flex;\r\n    flex-direction: column;\r\n    align-i" +
                    "tems: flex-start;\r\n    padding: 0px 24px 16px 24px;\r\n    position: fixed;\r\n    width" +
                    ": ");
            // Panel width is the navigation width minus 40; for example, a value of 250 gives
            // 210px. HtmlEncode leaves the digits unchanged.
            @__w.Write(System.Web.HttpUtility.HtmlEncode((LS.General.GetNavigationLeftWidth() - 40)));
            @__w.Write(@"px;
    height: 100%;
    background: var(--global-neutral-10);
    flex: none;
    order: 0;
    flex-grow: 0;
    margin: 0px 0px;
    overflow-y: auto;
    overflow-x: hidden;
    font-family: 'Inter';
    font-style: normal;
    font-size: 12px;
    line-height: 100%;
    font-feature-settings: 'salt' on;
    border-right: solid 3px var(--global-neutral-30);
    z-index: 10;
    user-select: none;
}

.navigation-frame {
    display: flex;
    flex-direction: column;
    align-items: flex-start;
    padding: 0px;
    position: static;
    width: ");
            // The inner frame is 94 narrower than the navigation width, so 250 gives 156px; below
            // 94 the value turns negative and browsers drop a negative width declaration.
            @__w.Write(System.Web.HttpUtility.HtmlEncode((LS.General.GetNavigationLeftWidth() - 94)));
            @__w.Write(@"px;
    flex: none;
    flex-grow: 0;
    margin-top: 16px;
}

.navigation-frame .navigation-link {
    display: flex;
    flex-direction: column;
    align-items: flex-start;
    position: static;
    flex: none;
    flex-grow: 0;
    
}

.navigation-frame .navigation-link:not(:last-child) {
    margin-bottom: 2px;
}

.navigation-frame > span {
    font-weight: 600;
    margin-bottom: 8px;
    padding-left: 8px;
}

.navigation-frame .navigation-link > a {
    font-weight: 400;
    color: var(--global-neutral-90); text-decoration: none;
    padding: 4px 8px;
    width: ");
            // Each link anchor is the navigation width minus 54, so 250 gives 196px, wider than
            // the frame above because the anchor also carries 8px side padding.
            @__w.Write(System.Web.HttpUtility.HtmlEncode((LS.General.GetNavigationLeftWidth() - 54)));
            @__w.Write(@"px;
    border-radius: 4px;
    height: 16px;
    line-height: 100%;
}

.navigation-frame .navigation-link > a td:first-child {
    width: 16px;
}

.navigation-frame .navigation-link > a:not(.Button-sm) td:last-child {
    width: 16px;
}

.navigation-frame .navigation-link > a:not(.Button-sm) td:nth-child(2) {
    width: ");
            // The middle table cell holds the link text; width and max-width share the same value
            // (250 − 90 = 160px) so long labels are clipped with an ellipsis instead of widening
            // the row.
            @__w.Write(System.Web.HttpUtility.HtmlEncode((LS.General.GetNavigationLeftWidth() - 90)));
            @__w.Write("px;\r\n    max-width: ");
            @__w.Write(System.Web.HttpUtility.HtmlEncode((LS.General.GetNavigationLeftWidth() - 90)));
            @__w.Write(@"px;
    word-wrap: break-word;
    overflow: hidden;
    text-overflow: ellipsis;
    height: 16px;
}

.navigation-frame .navigation-link > a.Button-sm td:nth-child(2) {
    height: 15px;
}

.navigation-frame td:first-child img {
    margin-right: 8px;
}

.navigation-frame .navigation-link:not(.inactive-link) > a:hover {
    background: var(--global-neutral-30);
    color: var(--global-neutral-100);
    text-decoration: none;
}

.navigation-frame .navigation-link > a.active {
    background: var(--global-neutral-30);
    color: var(--global-neutral-100);
    font-weight: 600;
}

.navigation-frame .navigation-link .left-menu-chevron:hover {
    background-color: var(--global-white-100);
}

.navigation-frame .navigation-link .navigation-amount {
    color: var(--global-neutral-60);
    margin-left: 8px;
}

.navigation-frame .inactive-link a {
    color: var(--global-neutral-60);
}

/* button */

.navigation-frame .navigation-link a.Button-sm {
    padding: 4px 8px;
    background: var(--global-neutral-90);
    border-radius: 4px;
    color: var(--global-white-100);
    width: auto;
    font-size: 14px;
}

.navigation-frame .navigation-link a.Button-sm:hover {
    background: var(--global-neutral-100);
    color: var(--global-white-100);
}

/* zoom */

.navigation-zoom {
    padding: 16px;
    background-color: var(--global-white-100);
    width: ");
            // The zoom box is the navigation width minus 70 (250 gives 180px), plus its 16px
            // padding on each side.
            @__w.Write(System.Web.HttpUtility.HtmlEncode((LS.General.GetNavigationLeftWidth() - 70)));
            @__w.Write(@"px;
    font-weight: 600;
}

.navigation-zoom a {
    font-weight: normal;
}

.navigation-zoom #restslider {
    float: right;
}

.navigation-zoom #slider-range {
    width: ");
            // The slider track is 79 narrower than the navigation width, so 250 gives 171px.
            @__w.Write(System.Web.HttpUtility.HtmlEncode((LS.General.GetNavigationLeftWidth() - 79)));
            @__w.Write(@"px;
    margin-top: 12px;
    height: 2px;
}

.navigation-zoom #sliderdata {
    background: var(--global-cyan-50);
    border-radius: 100px;
    width: 30px;
    color: var(--global-white-100);
    font-weight: normal;
    font-weight: 500;
    font-size: 10px;
    line-height: 100%;
    margin-top: 12px;
    padding: 3px 4px;
}

.navigation-zoom .ui-slider-range {
    background: var(--global-cyan-60);
}

.navigation-zoom .ui-slider-handle {
    background: var(--global-cyan-60);
    border-radius: 100px;
    height: 12px;
    width: 12px;
    top: -6px;
}

/* popup */

.navigation-popup {
    display: none;
    left: -999px;
    position: fixed;
    border: 1px solid var(--global-neutral-30);
    background-color: var(--global-white-100);
    padding: 16px;
    z-index: 100;
    border-radius: 6px;
    box-shadow: 0px 4px 100px rgba(176, 178, 181, 0.25);
    font-family: 'Inter';
    font-style: normal;
    font-size: 12px;
    line-height: 100%;
    font-feature-settings: 'salt' on;
    max-height: 140px;
    overflow-x: hidden;
    overlow-y: auto;
}

.navigation-popup > a {
    font-weight: 400;
    color: var(--global-neutral-90); text-decoration: none;
    padding: 5px 8px;
    width: 150px;
    border-radius: 4px;
    display: block;
    word-wrap: break-word;
    overflow: hidden;
    text-overflow: ellipsis;
}

.navigation-popup > a img {
    margin-right: 8px;
}

.navigation-popup > a:hover {
    background: var(--global-neutral-30);
    color: var(--global-neutral-100);
    text-decoration: none;
}
");
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected override void FrameworkInitialize() {
            // Base initialization runs first, then the render delegate is attached, then the file
            // dependency is registered so edits to the .aspx invalidate cached compiled output.
            base.FrameworkInitialize();
            this.@__BuildControlTree(this);
            this.AddWrappedFileDependencies(ASP.css_navigation_css_aspx.@__fileDependencies);
        }
        
        /// <summary>
        /// Returns a fixed constant for this page type.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override int GetTypeHashCode() {
            return 2103191765;
        }
        
        /// <summary>
        /// Delegates entirely to Page.ProcessRequest, which runs the lifecycle that ends in the
        /// render delegate.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override void ProcessRequest(System.Web.HttpContext context) {
            base.ProcessRequest(context);
        }
    }
}
