/*
 * Serves the navigation bar stylesheet as a page response. Each request writes one fixed CSS text
 * with a text/css content type and a seven-day expiry. FrameworkInitialize calls
 * __BuildControlTree, which turns off view state and event validation and installs
 * __Render__control1 as the render method, so the page has no controls and all of its output comes
 * from that method. The CSS is written as literal chunks with the value of LS.General.PathPrefix()
 * placed directly before each relative image path. The two static fields hold the page's
 * file-dependency list, which the first constructor fills and every FrameworkInitialize attaches.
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
    
    
    /// <summary>
    /// Handles the request as an ASP.NET page. The IReadOnlySessionState marker gives it read-only
    /// session access, so it does not take the exclusive session lock that read-write pages need.
    /// </summary>
    public class css_navbar_css_aspx : System.Web.UI.Page, System.Web.SessionState.IReadOnlySessionState, System.Web.SessionState.IRequiresSessionState, System.Web.IHttpHandler {

        /// <summary>
        /// Shared by every instance of the page and false until a constructor has built the
        /// dependency list, so later instances skip that work.
        /// </summary>
        private static bool @__initialized;

        /// <summary>
        /// Wrapped dependency list for the page's own .aspx path. It is built once and attached
        /// again by FrameworkInitialize on each request.
        /// </summary>
        private static object @__fileDependencies;

        /// <summary>
        /// Sets the app-relative path first, because the dependency list below is built for that
        /// same path.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        public css_navbar_css_aspx() {
            string[] dependencies;
            this.AppRelativeVirtualPath = "~/css/NavBar.css.aspx";
            // Normally only the first instance enters this block, and later instances reuse the
            // stored list as it is.
            if ((ASP.css_navbar_css_aspx.@__initialized == false)) {
                dependencies = new string[1];
                dependencies[0] = "~/css/NavBar.css.aspx";
                ASP.css_navbar_css_aspx.@__fileDependencies = this.GetWrappedFileDependencies(dependencies);
                ASP.css_navbar_css_aspx.@__initialized = true;
            }
        }

        /// <summary>
        /// Returns the context's profile cast to DefaultProfile, and a profile of any other type
        /// makes the cast throw InvalidCastException.
        /// </summary>
        protected System.Web.Profile.DefaultProfile Profile {
            get {
                return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
            }
        }

        /// <summary>
        /// Returning false means that methods named by convention, such as Page_Load, are not wired
        /// to page events, so output comes only from the render delegate.
        /// </summary>
        protected override bool SupportAutoEvents {
            get {
                return false;
            }
        }

        /// <summary>
        /// Gives typed access to the running application object by casting it to the application's
        /// global_asax class.
        /// </summary>
        protected global_asax ApplicationInstance {
            get {
                return ((global_asax)(this.Context.ApplicationInstance));
            }
        }

        /// <summary>
        /// Runs from FrameworkInitialize in this order: UTF-8 output, then no view state or event
        /// validation because the response is plain CSS with no form, then culture setup, and last
        /// the render delegate that replaces child-control rendering.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private void @__BuildControlTree(ASP.css_navbar_css_aspx @__ctrl) {
            @__ctrl.ResponseEncoding = "utf-8";
            @__ctrl.EnableViewState = false;
            @__ctrl.EnableEventValidation = false;
            this.InitializeCulture();
            @__ctrl.SetRenderMethodDelegate(new System.Web.UI.RenderMethod(this.@__Render__control1));
        }

        /// <summary>
        /// Writes the whole stylesheet in one pass, and the parameterContainer argument is not
        /// read.
        /// </summary>
        private void @__Render__control1(System.Web.UI.HtmlTextWriter @__w, System.Web.UI.Control parameterContainer) {
            System.Web.HttpContext.Current.Response.AddHeader("Content-Type", "text/css");
            // HttpResponse.Expires is measured in minutes, so 10080 lets clients cache the
            // stylesheet for 7 days (10080 / 60 / 24).
            Response.Expires = 10080;
            // The popup .menubox starts with display: none and position: fixed at z-index 2000,
            // above the bar items at 1000, so it appears only when something outside this
            // stylesheet changes its display. Link width 210px plus 8px padding on each side gives
            // 226px, the width of each column and frame. Colors use var(--global-...) names, which
            // resolve only if a stylesheet that defines them is also loaded.
            @__w.Write("\r\n\r\n.navmenu {\r\n    list-style-type: none;\r\n    width: 100%;\r\n    display: block;\r\n    o" +
                    "utline: 0 none;\r\n    padding: 0;\r\n    margin-top: 0px;\r\n    position: relativ" +
                    "e;\r\n}\r\n\r\n.maindropdown {\r\n    float: left;\r\n    margin: 0px;\r\n    display: b" +
                    "lock;\r\n    padding-left:0px;\r\n    padding-right:0px;\r\n    position:relative;\r" +
                    "\n    z-index:1000;\r\n}\r\n\r\n.maindropdown .wspan {\r\n    font-family: \'Inter\';\r\n " +
                    "   font-style: normal;\r\n    font-weight: 400;\r\n    color: var(--global-neutra" +
                    "l-90);\r\n    height: 20px;\r\n    display: inline-block;\r\n    border-radius: 2px;" +
                    "\r\n    margin: 6px 12px 4px 12px;\r\n    padding: 0px 8px;\r\n    line-height: 20" +
                    "px;\r\n    user-select: none;\r\n}\r\n\r\n.maindropdown .wspan * {\r\n    float: left;\r\n}" +
                    "\r\n\r\n.maindropdown > a {\r\n    text-decoration: none !important;\r\n    display: in" +
                    "line-block;\r\n}\r\n\r\n.maindropdown > a:hover .wspan {\r\n    background: var(--globa" +
                    "l-neutral-30);\r\n}\r\n\r\n.maindropdown .wspan img {\r\n    margin-right: 8px;\r\n    m" +
                    "argin-top: 4px;\r\n}\r\n\r\n.maindropdown .wspan:hover {\r\n    text-decoration: none !" +
                    "important;\r\n}\r\n\r\n.newMenuItem {\r\n    float: right;\r\n    color: var(--global-cyan" +
                    "-60);\r\n}\r\n\r\n.wspan .newMenuItem {\r\n    margin-left: 8px;\r\n}\r\n\r\n/* Menu popup */\r" +
                    "\n\r\n.menubox {\r\n    display: none;\r\n    position: fixed;\r\n    z-index: 2000;\r\n   " +
                    " outline: 0 none;\r\n    overflow: hidden;\r\n    top: 0;\r\n    padding: 0px;\r\n    ba" +
                    "ckground: var(--global-white-100);\r\n    border: 1px solid var(--global-neutral-30" +
                    ");\r\n    box-shadow: 0px 4px 25px rgba(176, 178, 181, 0.25);\r\n    border-radius" +
                    ": 6px;\r\n    font-family: \'Inter\';\r\n    font-style: normal;\r\n    font-weight: norm" +
                    "al;\r\n    font-size: 12px;\r\n    color: var(--global-neutral-90);\r\n    line-heig" +
                    "ht: 100%;\r\n    font-feature-settings: \'salt\' on;\r\n    user-select: none;\r\n    l" +
                    "ine-height: 100%;\r\n}\r\n\r\n.menubox a * {\r\n    pointer-events: none;\r\n}\r\n\r\n.menubox" +
                    " .left-navbar-column {\r\n    padding: 8px 0px 16px 16px;\r\n    width: 226px;\r\n   " +
                    " vertical-align: top;\r\n}\r\n\r\n.navbar-frames-holder {\r\n    overflow-x: hidden;\r\n " +
                    "   overflow-y: auto;\r\n}\r\n\r\n.navbar-frame {\r\n    display: flex;\r\n    flex-direc" +
                    "tion: column;\r\n    align-items: flex-start;\r\n    padding: 8px 16px 0px 0px;\r\n   " +
                    " gap: 2px;\r\n    width: 226px;\r\n    flex: none;\r\n    flex-grow: 0;\r\n}\r\n\r\n.navbar-f" +
                    "rame > span {\r\n    display: flex;\r\n    flex-direction: row;\r\n    align-items: " +
                    "center;\r\n    padding: 0px 8px;\r\n    gap: 19px;\r\n    height: 20px;\r\n    flex: no" +
                    "ne;\r\n    order: 0;\r\n    flex-grow: 0;\r\n    font-weight: 600;\r\n}\r\n\r\n.navbar-link > " +
                    "a, .navbar-frame > a {\r\n    font-weight: 400;\r\n    color: var(--global-neutral" +
                    "-90);\r\n    text-decoration: none;\r\n    border-radius: 4px;\r\n    width: 210px;\r\n" +
                    "    padding: 4px 8px;\r\n    height: 16px;\r\n    display: block;\r\n    border-radiu" +
                    "s: 4px;\r\n    cursor: pointer;\r\n}\r\n\r\n.menubox .inactive-link a {\r\n    color: var" +
                    "(--global-neutral-60);\r\n    cursor: default;\r\n}\r\n\r\n.navbar-frame > a {\r\n    fon" +
                    "t-weight: 600;\r\n}\r\n\r\n.navbar-link:not(.inactive-link) > a:hover, .navbar-frame >" +
                    " a:hover, .navbar-frame > a.active {\r\n    background: var(--global-neutral-30);\r" +
                    "\n}\r\n\r\n.navbar-link > a td:first-child {\r\n    width: 16px;\r\n}\r\n\r\n.navbar-link > a td" +
                    ":nth-child(2) {\r\n    width: 100%;\r\n    max-width: 130px;\r\n    word-wrap: break-wo" +
                    "rd;\r\n    overflow: hidden;\r\n    text-overflow: ellipsis;\r\n    height: 16px;\r\n}\r\n\r\n.n" +
                    "avbar-frame .navigation-amount {\r\n    text-align: right;\r\n    font-weight: 400;" +
                    "\r\n    color: var(--global-neutral-80);\r\n}\r\n\r\n.left-navbar-column td:first-child im" +
                    "g, .right-navbar-column td:first-child img {\r\n    margin-right: 8px;\r\n    margi" +
                    "n-top: 0px;\r\n}\r\n\r\n.navbar-frame > a td:first-child {\r\n    width: 100%;\r\n    max-w" +
                    "idth: 160px;\r\n    word-wrap: break-word;\r\n    overflow: hidden;\r\n    text-overfl" +
                    "ow: ellipsis;\r\n    height: 16px;\r\n}\r\n\r\n.navbar-frame > a td:nth-child(3) img {\r\n   " +
                    " margin-left: 10px;\r\n}\r\n\r\n@-moz-document url-prefix() {\r\n    .navbar-frame > a t" +
                    "d:nth-child(3) img {\r\n        margin-top: 1px;\r\n    }\r\n}\r\n\r\n/* Right-column */\r\n" +
                    "\r\n.right-navbar-column {\r\n    vertical-align: top;\r\n    width: 226px;\r\n    bor" +
                    "der-left: 1px solid var(--global-neutral-60);\r\n    display: none;\r\n    padding" +
                    ": 8px 0px 16px 16px;\r\n    background: var(--global-white-100);\r\n}\r\n\r\n.right-nav" +
                    "bar-column > div {\r\n    overflow-x: hidden;\r\n    overflow-y: scroll;\r\n    paddi" +
                    "ng-right: 16px;\r\n}\r\n\r\n.navigation-popup-list .navbar-link a.selected {\r\n    back" +
                    "ground: var(--global-neutral-30);\r\n}\r\n\r\n/* Search */\r\n\r\n.menubox .navbar-search " +
                    "{\r\n    display: flex;\r\n    flex-direction: row;\r\n    align-items: center;\r\n    " +
                    "padding: 4px 4px 4px 30px;\r\n    width: 220px;\r\n    height: 32px;\r\n    border: 1" +
                    "px solid var(--global-neutral-60);\r\n    box-sizing: border-box;\r\n    border-rad" +
                    "ius: 6px;\r\n    flex: none;\r\n    flex-grow: 0;\r\n    order: 0;\r\n    flex-grow: 0;\r\n" +
                    "    margin: 8px 0px 16px 0px;\r\n    background: #ffffff url(\'");
            // The prefix value goes directly before 'images/search12.png', so the url is that
            // value followed by the relative path. The icon sits 10px from the left, inside the
            // 30px left padding of the 220px border-box field.
            @__w.Write(LS.General.PathPrefix());
            @__w.Write("images/search12.png\') no-repeat scroll left 10px center;\r\n    outline: none;\r\n}" +
                    "\r\n\r\n.menubox .navbar-search:focus {\r\n    border: 1px solid var(--global-cyan-50" +
                    ");\r\n    background: #ffffff url(\'");
            // On focus the field gets a cyan border, and the url switches to search12-dark.png
            // behind a second write of the prefix.
            @__w.Write(LS.General.PathPrefix());
            @__w.Write("images/search12-dark.png\') no-repeat scroll left 10px center;\r\n}\r\n\r\n.menubox .navb" +
                    "ar-search:hover {\r\n    background: #ffffff url(\'");
            // Hover shows the same darker icon as focus, with the prefix written a third time.
            @__w.Write(LS.General.PathPrefix());
            // The placeholder color darkens on hover and darkens further on focus. The label is
            // hidden and absolutely placed. The @-moz-document block applies only in browsers that
            // honor that rule, and there it replaces overflow-y: scroll with auto in the right
            // column.
            @__w.Write("images/search12-dark.png\') no-repeat scroll left 10px center;\r\n}\r\n\r\n.menubox .navb" +
                    "ar-search::placeholder {\r\n    color: var(--global-neutral-60);\r\n}\r\n\r\n.menubox .na" +
                    "vbar-search:hover::placeholder {\r\n    color: var(--global-neutral-90);\r\n}\r\n\r\n.menub" +
                    "ox .navbar-search:focus::placeholder {\r\n    color: var(--global-neutral-100);\r\n" +
                    "}\r\n\r\n.left-navbar-column .navbar-search {\r\n    margin-bottom: 0px;\r\n}\r\n\r\n.navbar-" +
                    "search-label {\r\n    display: none;\r\n    padding: 3px 5px;\r\n    color: #ff0000;" +
                    "\r\n    position: absolute;\r\n    top: 80px;\r\n    left: 40px;\r\n    background-color" +
                    ": #ffffff;\r\n    border: solid 1px #cccccc;\r\n    border-radius: 3px;\r\n    box-shad" +
                    "ow: 1px 1px 1px #aaa;\r\n    height: 16px;\r\n    line-height: 100%;\r\n}\r\n\r\n/* Scrollba" +
                    "r visibility fix */\r\n\r\n@-moz-document url-prefix() {\r\n    .right-navbar-column >" +
                    " div {\r\n        overflow-y: auto;\r\n    }\r\n}\r\n\r\n.menubox div {\r\n    scrollbar-wi" +
                    "dth: thin;\r\n}\r\n\r\n.menubox ::-webkit-scrollbar {\r\n    -webkit-appearance: none;" +
                    "\r\n    width: 10px;\r\n}\r\n\r\n.menubox ::-webkit-scrollbar-thumb {\r\n    border-radiu" +
                    "s: 5px;\r\n    background-color: rgba(0,0,0,.5);\r\n    -webkit-box-shadow: 0 0 1px rg" +
                    "ba(255,255,255,.5);\r\n}\r\n");
        }

        /// <summary>
        /// Runs base setup first, then builds the tree that installs the render delegate, then
        /// attaches the static dependency list. The constructor runs before this method, so the
        /// list is already set.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void FrameworkInitialize() {
            // Base setup must come first so that the settings made in __BuildControlTree apply to
            // an initialized page.
            base.FrameworkInitialize();
            this.@__BuildControlTree(this);
            this.AddWrappedFileDependencies(ASP.css_navbar_css_aspx.@__fileDependencies);
        }

        /// <summary>
        /// Returns a fixed constant for this page type.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        public override int GetTypeHashCode() {
            return 369184611;
        }

        /// <summary>
        /// Passes straight to Page.ProcessRequest, which runs the page lifecycle and ends in the
        /// render delegate.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        public override void ProcessRequest(System.Web.HttpContext context) {
            base.ProcessRequest(context);
        }
    }
}
