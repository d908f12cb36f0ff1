/*
 * Serves the top bar's stylesheet as a page response. It covers the header strip, the logo and
 * version label, the trial and license notice with its popup, the search box and the right-hand
 * tool area. The constructor stores the page file as a static dependency the first time the type
 * is built. FrameworkInitialize installs the render delegate and re-registers that dependency for
 * each request. The delegate then writes the CSS in a handful of chunks. Most of the text is
 * literal; the only per-request values are three copies of PathPrefix(), spliced in front of the
 * search-box icon paths. The response goes out as text/css with a week-long expiry.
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
    /// Implements IReadOnlySessionState, so requests for this stylesheet read session state without
    /// taking the writer lock and can run alongside other requests from the same session.
    /// </summary>
    public class css_topbar_css_aspx : System.Web.UI.Page, System.Web.SessionState.IReadOnlySessionState, System.Web.SessionState.IRequiresSessionState, System.Web.IHttpHandler {
        
        /// <summary>
        /// Type-wide flag, shared across all requests, marking that the dependency list below has
        /// already been built.
        /// </summary>
        private static bool @__initialized;
        
        /// <summary>
        /// Type-wide cache of the wrapped file dependency list; it is written once by the
        /// constructor and read by every FrameworkInitialize call.
        /// </summary>
        private static object @__fileDependencies;
        
        /// <summary>
        /// The AppRelativeVirtualPath assignment runs on every construction; the dependency array
        /// with its single entry (this page's own path) is built only on the first.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public css_topbar_css_aspx() {
            string[] dependencies;
            this.AppRelativeVirtualPath = "~/css/TopBar.css.aspx";
            if ((ASP.css_topbar_css_aspx.@__initialized == false)) {
                dependencies = new string[1];
                dependencies[0] = "~/css/TopBar.css.aspx";
                // GetWrappedFileDependencies turns the path list into the form
                // AddWrappedFileDependencies accepts, so the conversion happens once per type
                // rather than per request.
                ASP.css_topbar_css_aspx.@__fileDependencies = this.GetWrappedFileDependencies(dependencies);
                ASP.css_topbar_css_aspx.@__initialized = true;
            }
        }
        
        /// <summary>
        /// Exposes the context profile as DefaultProfile; a profile of another type makes this cast
        /// throw.
        /// </summary>
        protected System.Web.Profile.DefaultProfile Profile {
            get {
                return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
            }
        }
        
        /// <summary>
        /// False means Page_Init or Page_Load methods are not auto-wired, so nothing runs besides
        /// the render delegate.
        /// </summary>
        protected override bool SupportAutoEvents {
            get {
                return false;
            }
        }
        
        /// <summary>
        /// Typed access to the application object; it throws InvalidCastException if the running
        /// application is not global_asax.
        /// </summary>
        protected global_asax ApplicationInstance {
            get {
                return ((global_asax)(this.Context.ApplicationInstance));
            }
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void @__BuildControlTree(ASP.css_topbar_css_aspx @__ctrl) {
            @__ctrl.ResponseEncoding = "utf-8";
            // View state and event validation serve postbacks and forms, which a CSS response
            // never has, so both are off to keep the output pure stylesheet text.
            @__ctrl.EnableViewState = false;
            @__ctrl.EnableEventValidation = false;
            this.InitializeCulture();
            // After this call, rendering the page invokes only __Render__control1, so that method
            // alone decides the whole response body.
            @__ctrl.SetRenderMethodDelegate(new System.Web.UI.RenderMethod(this.@__Render__control1));
        }
        
        private void @__Render__control1(System.Web.UI.HtmlTextWriter @__w, System.Web.UI.Control parameterContainer) {
            // The Content-Type header is added before writing so browsers treat the body as a
            // stylesheet rather than HTML.
            System.Web.HttpContext.Current.Response.AddHeader("Content-Type", "text/css");
            // Expires counts minutes: 10080 minutes is 7 days, during which clients may reuse the
            // cached copy, including the PathPrefix-based URLs.
            Response.Expires = 10080;
            // The large literal covers the layout frames, the license popup and the start of the
            // #q search-box rule. It breaks off inside url(' so the prefix can be written next.
            @__w.Write("\r\n\r\n#TopBar {\r\n    display: flex;\r\n    flex-direction: column;\r\n    align-i" +
                    "tems: flex-start;\r\n    padding: 0px;\r\n    position: fixed;\r\n    width: 100%;\r\n    " +
                    "left: 0px;\r\n    top: 0px;\r\n    z-index: 100;\r\n}\r\n\r\n#Horizontal-devider {\r\n    po" +
                    "sition: static;\r\n    height: 2px;\r\n    background: #E9E9E9;\r\n    flex: none;\r\n    o" +
                    "rder: 1;\r\n    flex-grow: 0;\r\n    margin: 0px 0px;\r\n    width: 100%;\r\n}\r\n\r\n#Frame463" +
                    " {\r\n    display: flex;\r\n    flex-direction: column;\r\n    align-items: flex-start;" +
                    "\r\n    padding: 0px;\r\n    position: static;\r\n    height: 88px;\r\n    left: 0px;\r\n   " +
                    " top: 0px;\r\n    flex: none;\r\n    order: 0;\r\n    flex-grow: 0;\r\n    margin: 0px 0px;" +
                    "\r\n    width: 100%;\r\n}\r\n\r\n#Header {\r\n    display: flex;\r\n    flex-direction: row" +
                    ";\r\n    justify-content: space-between;\r\n    align-items: center;\r\n    position: sta" +
                    "tic;\r\n    height: 56px;\r\n    left: 0px;\r\n    top: 0px;\r\n    background: #222831;\r\n  " +
                    "  flex: none;\r\n    order: 0;\r\n    flex-grow: 0;\r\n    margin: 0px 0px;\r\n    width: 1" +
                    "00%;\r\n}\r\n\r\n#NavBar {\r\n    display: flex;\r\n    flex-direction: row;\r\n    align-ite" +
                    "ms: center;\r\n    padding: 0px;\r\n    position: static;\r\n    height: 32px;\r\n    backg" +
                    "round: #FFFFFF;\r\n    flex: none;\r\n    order: 1;\r\n    flex-grow: 0;\r\n    margin: 0px;" +
                    "\r\n    width: 100%;\r\n}\r\n\r\n#Frame1 {\r\n    display: flex;\r\n    flex-direction: row;" +
                    "\r\n    align-items: center;\r\n    padding: 0px;\r\n    position: static;\r\n    height: 1" +
                    "9px;\r\n    flex: none;\r\n    order: 0;\r\n    flex-grow: 0;\r\n    margin: 0px 16px;\r\n}" +
                    "\r\n\r\n#Frame9 {\r\n    display: flex;\r\n    flex-direction: row;\r\n    align-items: flex-" +
                    "start;\r\n    padding: 0px;\r\n    position: static;\r\n    height: 32px;\r\n    flex: none" +
                    ";\r\n    order: 1;\r\n    flex-grow: 0;\r\n    margin-right: 22px;\r\n    background: #2228" +
                    "31;\r\n}\r\n\r\n#Logo {\r\n    position: static;\r\n    flex: none;\r\n    order: 0;\r\n    flex-" +
                    "grow: 0;\r\n}\r\n\r\n#MenuVersion {\r\n    position: static;\r\n    height: 18px;\r\n    fon" +
                    "t-family: \'Inter\';\r\n    font-style: normal;\r\n    font-weight: 400;\r\n    font-size: " +
                    "12px;\r\n    line-height: 150%;\r\n    display: flex;\r\n    align-items: center;\r\n    tex" +
                    "t-align: center;\r\n    font-feature-settings: \'salt\' on;\r\n    color: #FFFFFF;\r\n    fl" +
                    "ex: none;\r\n    order: 1;\r\n    flex-grow: 0;\r\n    margin: 3px 10px 0px 4px;\r\n}\r\n\r\n/* " +
                    "License message */\r\n\r\n#TrialMessage {\r\n    position: static;\r\n    height: 12px" +
                    ";\r\n    font-family: \'Inter\';\r\n    font-style: normal;\r\n    font-weight: 400;\r\n   " +
                    " font-size: 12px;\r\n    line-height: 100%;\r\n    font-feature-settings: \'salt\' on;\r\n    " +
                    "color: #F7F7F7;\r\n    flex: none;\r\n    order: 2;\r\n    flex-grow: 0;\r\n    width: auto" +
                    ";\r\n    white-space: nowrap;\r\n    margin-right: 16px;\r\n}\r\n\r\n#TrialMessage table {" +
                    "\r\n    border-left: solid 1px var(--global-neutral-10);\r\n}\r\n\r\n#TrialMessage a {\r\n  " +
                    "  color: var(--global-orange-50-base);\r\n    font-weight: 600;\r\n}\r\n\r\n#TrialMessage i" +
                    "mg {\r\n    padding: 0px 4px;\r\n    margin-top: 1px;\r\n}\r\n\r\n#LicensePopup {\r\n    positi" +
                    "on: fixed;\r\n    top: 41px;\r\n    left: 250px;\r\n    background-color: var(--global-whit" +
                    "e-100);\r\n    z-index: 10000;\r\n    padding: 16px;\r\n    border: 1px solid var(--global" +
                    "-neutral-30);\r\n    box-shadow: 0px 4px 100px rgba(176, 178, 181, 0.25);\r\n    border-rad" +
                    "ius: 6px;\r\n    color: var(--global-neutral-90);\r\n    display: none;\r\n    user-select:" +
                    " none;\r\n    max-width: 256px;\r\n}\r\n\r\n#LicensePopup * {\r\n    float: left;\r\n    \r\n}\r\n\r\n#L" +
                    "icensePopup div {\r\n    word-wrap: break-word;\r\n    max-width: 220px;\r\n    white-space" +
                    ": break-spaces;\r\n    line-height: 125%;\r\n}\r\n\r\n#LicensePopup a {\r\n    padding: 7px 8px" +
                    ";\r\n    background: var(--global-neutral-90);\r\n    border-radius: 4px;\r\n    color: var(-" +
                    "-global-white-100);\r\n    margin-top: 12px;\r\n}\r\n\r\n#LicensePopup a:hover {\r\n    backgrou" +
                    "nd: var(--global-neutral-100);\r\n    color: var(--global-white-100);\r\n    text-decorat" +
                    "ion: none;\r\n}\r\n\r\n/* Search */\r\n\r\n#formc {\r\n    display: flex;\r\n    flex-direction: " +
                    "row;\r\n    align-items: flex-start;\r\n    padding: 0px;\r\n    position: static;\r\n    hei" +
                    "ght: 32px;\r\n    flex: none;\r\n    order: 2;\r\n    flex-grow: 0;\r\n    margin: 0px 8px;\r\n}" +
                    "\r\n\r\n#q {\r\n    display: flex;\r\n    flex-direction: row;\r\n    align-items: center;\r\n   " +
                    " padding: 4px 4px 4px 30px;\r\n    position: static;\r\n    width: 200px;\r\n    height: 32" +
                    "px;\r\n    left: 0px;\r\n    top: 0px;\r\n    border: 1px solid #FFFFFF;\r\n    box-sizing: b" +
                    "order-box;\r\n    border-radius: 6px;\r\n    flex: none;\r\n    order: 0;\r\n    flex-grow: " +
                    "0;\r\n    margin: 0px 0px;\r\n    outline: none;\r\n    background: #ffffff url(\'");
            // PathPrefix() is written raw, with no encoding, directly inside a single-quoted CSS
            // url(). For example, a prefix of "/app/" yields url('/app/images/search12.png'). A
            // prefix containing a single quote would end the url string early.
            @__w.Write(LS.General.PathPrefix());
            @__w.Write("images/search12.png\') no-repeat scroll left 10px center;\r\n}\r\n\r\n#q:focus {\r\n    borde" +
                    "r: 1px solid var(--global-cyan-50);\r\n    background: #ffffff url(\'");
            // The focused search box swaps to the dark icon variant, again behind the same prefix.
            @__w.Write(LS.General.PathPrefix());
            @__w.Write("images/search12-dark.png\') no-repeat scroll left 10px center;\r\n}\r\n\r\n#q:hover {\r\n    bac" +
                    "kground: #ffffff url(\'");
            // Hovering shows the same dark icon as focus, so the icon stays dark while the pointer
            // is over the box even when it is not focused.
            @__w.Write(LS.General.PathPrefix());
            // Writes the closing rules for the placeholder colors and the right-hand frames. The
            // output ends with #mainlsmenu, which hides horizontal overflow at a fixed 34px
            // height.
            @__w.Write("images/search12-dark.png\') no-repeat scroll left 10px center;\r\n}\r\n\r\n#q::placeholder " +
                    "{\r\n    color: var(--global-neutral-60);\r\n}\r\n\r\n#q:hover::placeholder {\r\n    color" +
                    ": var(--global-neutral-90);\r\n}\r\n\r\n#q:focus::placeholder {\r\n    color: var(--global-" +
                    "neutral-100);\r\n}\r\n\r\n/* Right part */\r\n\r\n#CloudLinkInfo {\r\n    display: flex;\r\n   " +
                    " flex-direction: row;\r\n    align-items: flex-start;\r\n    padding: 0px;\r\n    position" +
                    ": static;\r\n    height: 32px;\r\n    flex: none;\r\n    order: 0;\r\n    flex-grow: 0;\r\n  " +
                    "  margin: 0px 24px;\r\n}\r\n\r\n#Frame8 {\r\n    display: flex;\r\n    flex-direction: row;" +
                    "\r\n    align-items: center;\r\n    padding: 0px;\r\n    position: static;\r\n    height: 3" +
                    "2px;\r\n    flex: none;\r\n    order: 1;\r\n    flex-grow: 0;\r\n}\r\n\r\n#CloudLinkButton {" +
                    "\r\n    display: flex;\r\n    flex-direction: row;\r\n    align-items: flex-start;\r\n    p" +
                    "adding: 0px;\r\n    position: static;\r\n    width: 184px;\r\n    height: 32px;\r\n    left:" +
                    " 208px;\r\n    top: 0px;\r\n    flex: none;\r\n    order: 1;\r\n    flex-grow: 0;\r\n    margi" +
                    "n: 0px 8px;\r\n}\r\n\r\n#BarTool {\r\n    display: flex;\r\n    flex-direction: row;\r\n    ali" +
                    "gn-items: flex-start;\r\n    padding: 0px;\r\n    position: static;\r\n    height: 25px;\r" +
                    "\n    flex: none;\r\n    order: 0;\r\n    flex-grow: 0;\r\n    margin: 0px 16px;\r\n}\r\n\r\n#us" +
                    "erdetails {\r\n    position: static;\r\n    width: 24px;\r\n    height: 24px;\r\n    flex: " +
                    "none;\r\n    order: 1;\r\n    flex-grow: 0;\r\n    margin-top: 1px;\r\n}\r\n\r\n#mainlsmenu {\r\n " +
                    "   width: 100%;\r\n    overflow-x: hidden;\r\n    height: 34px;\r\n}\r\n");
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected override void FrameworkInitialize() {
            // Order matters: base setup, then the render delegate, then the dependency list built
            // in the constructor; that list must already exist when this runs.
            base.FrameworkInitialize();
            this.@__BuildControlTree(this);
            this.AddWrappedFileDependencies(ASP.css_topbar_css_aspx.@__fileDependencies);
        }
        
        /// <summary>
        /// Fixed per-type constant returned to the framework.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override int GetTypeHashCode() {
            return 369184611;
        }
        
        /// <summary>
        /// Simply passes the request to Page.ProcessRequest, which drives the page lifecycle and
        /// ends in the render delegate.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override void ProcessRequest(System.Web.HttpContext context) {
            base.ProcessRequest(context);
        }
    }
}
