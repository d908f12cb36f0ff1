/*
 * Serves a stylesheet through the page pipeline: css_style_aspx writes a long block of CSS text as
 * the response body, sent as text/css with a one-week expiry. Most of the CSS is fixed, but at
 * many points the output branches on IsUiModernizationEnabled() and, for the notification panels,
 * on the feature-toggle flag IsUiNotificationsEnabled, so one URL yields different rule sets per
 * flag state. Control runs ProcessRequest, then FrameworkInitialize, then __BuildControlTree,
 * which installs __Render__control1 as the page's renderer. The only shared state is the pair of
 * static fields that cache the page's file dependencies after the first instance is built. Many
 * literal chunks end partway through a CSS rule, a selector list or a url(...), so each
 * conditional write must stay between the same two neighbours.
 */
namespace ASP {
    using System;


    /// <summary>
    /// A Page that is also the IHttpHandler for its URL. IReadOnlySessionState gives the request
    /// read-only access to session state rather than a writable one. The class adds no controls;
    /// its whole response is the text written by the render delegate.
    /// </summary>
    public class css_style_aspx : System.Web.UI.Page, System.Web.SessionState.IReadOnlySessionState, System.Web.SessionState.IRequiresSessionState, System.Web.IHttpHandler {
        
        /// <summary>
        /// Static flag shared by every instance in the app domain. The first constructor call that
        /// finds it false fills __fileDependencies and sets it to true; every later instance skips
        /// that work and reuses the cached value.
        /// </summary>
        private static bool @__initialized;
        
        /// <summary>
        /// Holds the value returned by GetWrappedFileDependencies for the page's own path. Nothing
        /// here inspects it; FrameworkInitialize hands it back to AddWrappedFileDependencies on
        /// each request, so it has to be filled before FrameworkInitialize first runs, which
        /// construction ensures.
        /// </summary>
        private static object @__fileDependencies;
        
        /// <summary>
        /// Constructor: records the page's app-relative path and, on the first construction only,
        /// builds the shared dependency value. DebuggerNonUserCode makes the debugger step over it
        /// as non-user code.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        public css_style_aspx() {
            // The ~/ prefix means relative to the application root. This same path is the page's
            // only registered file dependency below.
            this.AppRelativeVirtualPath = "~/css/style.aspx";
            // Check-then-set on the static flag: instances after the first find it true and go
            // straight on with the cached dependency value.
            if ((ASP.css_style_aspx.@__initialized == false)) {
                // One-element array: the page lists only its own source path as a dependency, with
                // no other files.
                string[] @__dependencies = new string[] {
                        "~/css/style.aspx"};
                // Converts the virtual path list into the value FrameworkInitialize later passes
                // to AddWrappedFileDependencies; stored statically so the conversion happens once
                // rather than per request.
                ASP.css_style_aspx.@__fileDependencies = this.GetWrappedFileDependencies(@__dependencies);
                // Set only after the dependency value is stored, so an instance that sees true
                // also finds __fileDependencies assigned.
                ASP.css_style_aspx.@__initialized = true;
            }
        }
        
        /// <summary>
        /// Hides the base Profile with a typed version via new. Because it is protected, only this
        /// class and subclasses see the typed form.
        /// </summary>
        protected new global::System.Web.Profile.DefaultProfile Profile {
            get {
                // A cast, not an as-conversion: it throws InvalidCastException if Context.Profile
                // is some other profile type, and yields null when Context.Profile is null.
                return ((global::System.Web.Profile.DefaultProfile)(this.Context.Profile));
            }
        }
        
        /// <summary>
        /// Returning false turns off automatic wiring of Page_* handler methods by name; all of
        /// this page's work goes through the render delegate, so no event handlers are wired by
        /// name.
        /// </summary>
        protected override bool SupportAutoEvents {
            get {
                return false;
            }
        }
        
        /// <summary>
        /// Typed access to the running application object as global_asax.
        /// </summary>
        protected global::global_asax ApplicationInstance {
            get {
                // Direct cast: throws InvalidCastException if Context.ApplicationInstance is an
                // HttpApplication of another type.
                return ((global::global_asax)(this.Context.ApplicationInstance));
            }
        }
        
        /// <summary>
        /// Configures the page object itself instead of adding child controls: encoding, view state
        /// and event validation, culture, then the render delegate. FrameworkInitialize calls it
        /// once per request with this as the argument, so __ctrl and this are the same object here.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private void @__BuildControlTree(ASP.css_style_aspx @__ctrl) {
            // The CSS text written later is encoded as UTF-8 in the response.
            @__ctrl.ResponseEncoding = "utf-8";
            // Turns off view state for the page; nothing here posts back or needs state carried
            // between requests.
            @__ctrl.EnableViewState = false;
            // Event validation checks posted values against ones registered during rendering; with
            // no postback controls there is nothing for it to check.
            @__ctrl.EnableEventValidation = false;
            // Runs InitializeCulture before rendering; this class doesn't override it, so whatever
            // the base page hierarchy does applies.
            this.InitializeCulture();
            // Replaces normal child-control rendering with __Render__control1: when the page
            // renders, this delegate receives the page's HtmlTextWriter, so the response body is
            // exactly what that method writes.
            @__ctrl.SetRenderMethodDelegate(new System.Web.UI.RenderMethod(this.@__Render__control1));
        }
        
        /// <summary>
        /// Writes the whole stylesheet into __w in document order. Fixed chunks alternate with
        /// if/else branches on feature flags; IsUiModernizationEnabled() is called afresh at each
        /// branch and nothing in this method keeps its result, so each branch point reads the flag
        /// again.
        /// </summary>
        private void @__Render__control1(System.Web.UI.HtmlTextWriter @__w, System.Web.UI.Control parameterContainer) {
            // Goes through HttpContext.Current rather than the page's own Response property;
            // during a normal request both refer to the current response. The text/css type lets
            // browsers that check MIME types apply the body as a stylesheet instead of HTML.
            System.Web.HttpContext.Current.Response.AddHeader("Content-Type", "text/css");
            // HttpResponse.Expires is in minutes: 10080 = 7 × 24 × 60, so clients may cache the
            // stylesheet for one week. Since the output depends on feature flags, a flag change
            // may not reach a client until its cached copy expires.
            Response.Expires = 10080;
            // First fixed block: element resets (body font 12px, zero margins), colour and layout
            // utility classes, spacing helpers in three sizes (verySmall 5px, small 15px, medium
            // 40px), styled inputs and selects, widget box parts, header and container widths,
            // table-cell and link styles, autocomplete and sortable-table classes, buttons, and a
            // popup calendar whose layers stack iframe 98, shade 99, calendar 100. Relative image
            // URLs such as ../images/boxb.png resolve against the stylesheet's own URL under css/,
            // giving images/ at the application root. The literal stops inside an unclosed
            // div.ajlist rule after width: 340px.
            @__w.Write("\r\ntable {\r\n    empty-cells: show; /* FIX IE TABLES */\r\n}\r\n        #reptable { margin: 0" +
                    "px;\r\n                padding: 0px;\r\n            border-collapse: collapse;" +
                    "\r\n             border-spacing: 0;\r\n        \r\n                }\r\n\r\nbody\r\n{" +
                    "\r\n   /* background: #F6F6F6;*/\r\n\tbackground: #FFFFFF;\r\n    font-family: Aria" +
                    "l, sans-serif;\r\n    font-size: 12px;\r\n    padding: 0px;\r\n    margin: 0px;\r\n  " +
                    "  color: #333333;\r\n}\r\n\r\nhtml\r\n{\r\n    padding: 0;\r\n    margin: 0;\r\n}\r\n\r\ndiv\r" +
                    "\n{\r\n    margin: 0;\r\n    padding: 0;\r\n}\r\n\r\n.rimage\r\n{\r\n    border: 1px solid " +
                    "#C8C8C8;\r\n    border-radius: 3px 3px 3px 3px;\r\n    display: inline;\r\n}\r\n\r\n.selecte" +
                    "d\r\n{\r\n    color: #006699;\r\n}\r\n\r\n.DeleteWidget\r\n{\r\n    padding: 6px 2px 0px 2px" +
                    ";\r\n    float: right;\r\n    cursor: pointer;\r\n}\r\n\r\n\r\n.mnu\r\n{\r\n    color: #006" +
                    "699;\r\n    margin-left: 3px;\r\n    margin-left: 3px;\r\n}\r\n\r\n.arrow-4\r\n{\r\n    padd" +
                    "ing: 6px 2px 0px 4px;\r\n    float: right;\r\n    cursor: move;\r\n}\r\n\r\n/* Utility cl" +
                    "asses\r\n------------------------------------*/\r\n\r\na:focus {\r\n    outline: none;\r" +
                    "\n}\r\n\r\n.lijntje\r\n{\r\n    border-bottom: #CCCCCC 1px solid;\r\n}\r\n\r\n.info\r\n{\r\n    f" +
                    "ont-size: 10px;\r\n    font-style: italic;\r\n}\r\n\r\n.left\r\n{\r\n    float: left;\r\n}\r\n\r" +
                    "\n.right\r\n{\r\n    float: right;\r\n}\r\n\r\n.position-relative{\r\n    position: relati" +
                    "ve;\r\n}\r\n\r\n.verySmallLeftMargin\r\n{\r\n    margin-left: 5px;\r\n}\r\n\r\n.verySmallTopM" +
                    "argin\r\n{\r\n    margin-top: 5px;\r\n}\r\n.verySmallRightMargin\r\n{\r\n    margin-right" +
                    ": 5px;\r\n}\r\n.verySerySmallBottomMargin\r\n{\r\n    margin-bottom: 5px;\r\n}\r\n\r\n.verySma" +
                    "llVerticalMargin\r\n{\r\n    margin-top: 5px;\r\n    margin-bottom: 5px;\r\n}\r\n\r\n.verySma" +
                    "llHorizontalMargin\r\n{\r\n    margin-left: 5px;\r\n    margin-right: 5px;\r\n}\r\n\r\n.very" +
                    "SmallGeneralMargin\r\n{\r\n    margin: 5px;\r\n}\r\n\r\n.smallLeftMargin\r\n{\r\n    margin-" +
                    "left: 15px;\r\n}\r\n\r\n.smallTopMargin\r\n{\r\n    margin-top: 15px;\r\n}\r\n.smallRightMar" +
                    "gin\r\n{\r\n    margin-top: 15px;\r\n}\r\n.smallBottomMargin\r\n{\r\n    margin-bottom: 15px" +
                    ";\r\n}\r\n\r\n.smallVerticalMargin\r\n{\r\n    margin-top: 15px;\r\n    margin-bottom: 15px;" +
                    "\r\n}\r\n\r\n.smallHorizontalMargin\r\n{\r\n    margin-left: 15px;\r\n    margin-right: 15px;" +
                    "\r\n}\r\n\r\n.smallGeneralMargin\r\n{\r\n    margin: 15px;\r\n}\r\n\r\n.mediumLeftMargin {\r\n   " +
                    " margin-left: 40px;\r\n}\r\n\r\n.mediumGeneralMargin\r\n{\r\n    margin: 40px;\r\n}\r\n\r\n.ital" +
                    "ic\r\n{\r\n    font-style: italic;\r\n}\r\n\r\n.bold\r\n{\r\n    font-weight: bold;\r\n}\r\n\r\n.und" +
                    "erline {\r\n    text-decoration: underline;\r\n}\r\n\r\n.noBorderSpacing {\r\n    border-sp" +
                    "acing: 0px;\r\n}\r\n\r\n.greenText\r\n{\r\n    color: #00C508;\r\n}\r\n\r\n.redText\r\n{\r\n    col" +
                    "or: #FF0000;\r\n}\r\n\r\n.blueText {\r\n    color: rgb(0, 143, 255);\r\n}\r\n\r\n.darkBlueText " +
                    "{\r\n    color: #003399;\r\n}\r\n\r\n.nowrap{\r\n    white-space: nowrap;\r\n}\r\n\r\n.noHover:h" +
                    "over {\r\n    text-decoration: none;\r\n}\r\n.centeredText {\r\n    text-align: center;" +
                    "\r\n}\r\n\r\n.fullWidth \r\n{\r\n    width: 100%;\r\n}\r\n\r\n.readOnly {\r\n    color: gray;\r" +
                    "\n    outline: none;\r\n}\r\n\r\n.disabledRow td{\r\n    color: rgb(167, 167, 167);\r\n}\r" +
                    "\n\r\n.leftBlock {\r\n    float: left;\r\n}\r\n\r\n.rightBlock {\r\n    overflow: hidden;\r\n" +
                    "}\r\n    \r\n.shortendText {\r\n    overflow: hidden;\r\n    text-overflow: ellipsis;  \r\n" +
                    "}\r\n\r\n.inline-block {\r\n    display: inline-block;\r\n}\r\n\r\n.align-right {\r\n    marg" +
                    "in-left: auto;\r\n}\r\n\r\n.display-flex{\r\n    display: flex;\r\n}\r\n\r\n.display-none " +
                    "{\r\n    display: none;\r\n}\r\n\r\n.vertical-align-top {\r\n    vertical-align: top;\r\n}" +
                    "\r\n\r\n.vertical-align-middle {\r\n    vertical-align: middle;\r\n}\r\n\r\n.vertical-align-b" +
                    "ottom {\r\n    vertical-align: bottom;\r\n}\r\n\r\ninput.stylish, .configtable input[type='" +
                    "text'] {\r\n    box-shadow: 1px 1px 2px rgb(175, 175, 175);\r\n    border: 1px solid rgb" +
                    "(175, 175, 175);\r\n    border-radius: 4px;\r\n    padding: 2px 7px;\r\n    box-sizing: b" +
                    "order-box;\r\n}\r\n\r\ntextarea.stylish {\r\n    box-shadow: 1px 1px 2px rgb(175, 175, 175);" +
                    "\r\n    border: 1px solid rgb(175, 175, 175);\r\n    border-radius: 3px;\r\n    padding: " +
                    "5px 10px;\r\n}\r\n\r\nselect.stylish {\r\n    box-shadow: 1px 1px 2px rgb(175, 175, 175);\r" +
                    "\n    border: 1px solid rgb(175, 175, 175);\r\n    border-radius: 3px;\r\n    padding: 2" +
                    "px 3px;\r\n}\r\n\r\nform button.selectpicker {\r\n    *height: 30px;\r\n    *padding-top: 0p" +
                    "x;\r\n    *line-height: inherit;\r\n}\r\n\r\nselect.verror  {\r\n    border: solid 1px #ff" +
                    "0000 !important;\r\n    box-shadow: 0 0 1px 1px red !important;\r\n}\r\n\r\n/* search form" +
                    " \r\n-------------------------------------- */\r\n.searchfield\r\n{\r\n\tborder: 0px;\r\n\twidth" +
                    ":180px;\r\n    font-size: 13px;\r\n    margin: 0;\r\n    padding: 4px;\t\r\n}\r\n.searchfiel" +
                    "d:focus\r\n{\r\n\tborder: 0px;\r\n\tbox-shadow:none;\r\n}\r\n.searchend{\r\n\t-moz-border-bot" +
                    "tom-colors: none;\r\n\t-moz-border-left-colors: none;\r\n\t-moz-border-right-colors: none" +
                    ";\r\n\t-moz-border-top-colors: none;\r\n\t\r\n\tborder-bottom-right-radius: 4px;\r\n\tborde" +
                    "r-top-right-radius: 4px;\r\n\tborder-bottom-left-radius: 4px;\r\n\tborder-top-left-rad" +
                    "ius: 4px;\r\n\t\r\n\tborder-color: #1A2229 -moz-use-text-color #1A2229 -moz-use-text-col" +
                    "or;\r\n\tborder-image: none;\r\n\tborder-style: solid none solid none;\r\n\tborder-width:" +
                    " 1px medium 1px medium;\r\n\tdisplay: block;\r\n\twidth:216px;\r\n\tpadding-left: 4px;\r\n\t" +
                    "background-attachment: scroll;\r\n\tbackground-color: #FFFFFF;\r\n\tbackground-image: " +
                    "none;\r\n\tbackground-repeat: repeat;\r\n\r\n}\r\n\r\n\r\n.editb\r\n{\r\n    padding: 6px 0px 0p" +
                    "x 0px;\r\n    float: right;\r\n    cursor: pointer;\r\n}\r\n\r\nh1, h2, h3, h4, h5, h6\r\n{" +
                    "\r\n    font-size: 100%;\r\n    font-weight: normal;\r\n}\r\n\r\n.clearfix:after\r\n{\r\n    " +
                    "content: \".\";\r\n    display: block;\r\n    height: 0;\r\n    clear: both;\r\n    visibil" +
                    "ity: hidden;\r\n    overflow: hidden;\r\n}\r\n.clearfix\r\n{\r\n    display: inline-block;" +
                    "\r\n    clear: both;\r\n    width: 0px;\r\n    height: 0px;\r\n    overflow: hidden;\r\n}" +
                    "\r\n/* Hide from IE Mac */\r\n.clearfix\r\n{\r\n    display: block;\r\n    overflow: hidden;" +
                    "\r\n    clear: both;\r\n    width: 0px;\r\n    height: 0px;\r\n}\r\n/* End hide from IE" +
                    " Mac */\r\n\r\n.boxie\r\n{\r\n    width: 300px;\r\n    margin: 0px 0px 10px 0px;\r\n}\r\n\r\n.widget" +
                    "h\r\n{\r\n    background: #E6E6E6;\r\n    width: 100%;\r\n    border-bottom: 1px solid #D4" +
                    "D2D2;\r\n}\r\n\r\n.box_top\r\n{\r\n    height: 26px;\r\n    line-height: 26px;\r\n    border-le" +
                    "ft: 1px solid #D4D2D2;\r\n    border-right: 1px solid #D4D2D2;\r\n    background: url(../" +
                    "images/boxb.png) repeat-x;\r\n    overflow: hidden;\r\n}\r\n\r\n.gridcss\r\n{\r\n    border:" +
                    " 0px solid;\r\n    background: #ffffff;\r\n}\r\n\r\n.box_main\r\n{\r\n    overflow: hidden;\r" +
                    "\n    border-left: 1px solid #D4D2D2;\r\n    border-right: 1px solid #D4D2D2;\r\n    b" +
                    "order-bottom: 1px solid #D4D2D2;\r\n    background: #ffffff;\r\n}\r\n\r\n.box_bottom\r\n{\r" +
                    "\n    height: 2px;\r\n    overflow: hidden;\r\n    background: url(../images/wpbr.png) " +
                    "right 0px no-repeat;\r\n}\r\n\r\n.box_bottom .box_bottom_right\r\n{\r\n    height: 2px;\r\n" +
                    "    overflow: hidden;\r\n    margin-right: 3px;\r\n    border-bottom: 1px solid #c2d1" +
                    "df;\r\n    background: url(../images/wpbl.png) left 0px no-repeat;\r\n}\r\n\r\n\r\n\r\n.topl\r\n" +
                    "{\r\n    height: 1px;\r\n    width: 100%;\r\n    background-color: #4C5898;\r\n}\r\n\r\n.backl" +
                    "\r\n{\r\n    background: url(../images/back.png) repeat-x;\r\n    padding: 10px;\r\n}\r\n\r\n.c" +
                    "onfigbartop\r\n{\r\n\tbackground-image:url(../images/topbar.png);\r\n    background-repe" +
                    "at:repeat-x;\r\n\theight:20px;\r\n\tmargin-left: -10px;\r\n\tfont-size:12px;\r\n\tfont-weight:" +
                    "bold;\r\n\ttext-align:left;\r\n\tcolor:#333333;\r\n\tpadding-left:6px;\r\n\tpadding-top:4px;" +
                    "\r\n\tpadding-bottom:2px;\r\n\tmargin-bottom:12px;\r\n\tborder-bottom:1px solid #b6b6b6;" +
                    "\r\n\t\r\n}\r\n.configbartab\r\n{\r\n\tbackground-image:url(../images/topbar.png);\r\n    b" +
                    "ackground-repeat:repeat-x;\r\n\theight:20px;\r\n\tmargin-left: -10px;\r\n\tfont-size:12px;" +
                    "\r\n\tfont-weight:bold;\r\n\ttext-align:left;\r\n\tcolor:#333333;\r\n\tpadding-left:6px;\r\n\tpa" +
                    "dding-top:4px;\r\n\tpadding-bottom:2px;\r\n\tmargin-bottom:12px;\r\n\tmargin-top:12px;\r\n\t" +
                    "border-bottom:1px solid #b6b6b6;\r\n\tborder-top:1px solid #b6b6b6;\r\n}\r\n\r\n.configbar" +
                    "\r\n{\r\n\tbackground-image:url(../images/topbar.png);\r\n    background-repeat:repeat-x;" +
                    "\r\n\theight:20px;\r\n\tmargin-left: -10px;\r\n\tfont-size:12px;\r\n\tfont-weight:bold;\r\n\tte" +
                    "xt-align:left;\r\n\tcolor:#333333;\r\n\tpadding-left:6px;\r\n\tpadding-top:4px;\r\n\tpadding" +
                    "-bottom:2px;\r\n\tmargin-bottom:12px;\r\n\tmargin-top:20px;\r\n\tborder-bottom:1px solid " +
                    "#b6b6b6;\r\n\tborder-top:1px solid #b6b6b6;\r\n}\r\n\r\n.cbar\r\n{\r\n\tbackground-image:url" +
                    "(../images/topbar.png);\r\n    background-repeat:repeat-x;\r\n\theight:18x;\r\n\tmargin-lef" +
                    "t: -6px;\r\n\ttext-align:left;\r\n\tfont-size:12px;\r\n\tfont-weight:bold;\r\n\tpadding-left:" +
                    "6px;\r\n\tpadding-top:4px;\r\n\tpadding-bottom:2px;\r\n\tmargin-bottom:2px;\r\n\tmargin-top:2" +
                    "px;\r\n\tborder-bottom:1px solid #b6b6b6;\r\n\tborder-top:1px solid #b6b6b6;\r\n}\r\n\r\n.event" +
                    "header\r\n{\r\n\tbackground-image:url(../images/topbar.png);\r\n    background-repeat:rep" +
                    "eat-x;\r\n\theight:20px;\r\n\r\n\tfont-size:12px;\r\n\tpadding-left:6px;\r\n\tpadding-top:4px;\r\n\t" +
                    "padding-bottom:2px;\r\n\ttext-align:left;\r\n\tcolor:#333333;\r\n\t\r\n\tborder-bottom:1px s" +
                    "olid #b6b6b6;\r\n\tborder-top:1px solid #b6b6b6;\r\n\r\n}\r\n.menubar\r\n{\r\n    width: 100%;" +
                    "\r\n    height: 28px;\r\n    position: relative;\r\n    background-image: url(../images/m" +
                    "enubar.png);\r\n    background-repeat: repeat-x;\r\n    padding-top: 6px;\r\n}\r\n\r\n\r\n.scro" +
                    "ll\r\n{\r\n    overflow: auto;\r\n    height: 152px;\r\n}\r\n\r\n.scroll2\r\n{\r\n    overflow:" +
                    " auto;\r\n    height: 101px;\r\n}\r\n\r\n\r\n\r\n.Header\r\n{\r\n    background: #1b212b url(." +
                    "./images/grayBottom.gif) no-repeat left bottom;\r\n    width: 954px;\r\n    position: r" +
                    "elative;\r\n    clear: left;\r\n    height: 40px;\r\n    margin-top: 0px;\r\n    margin-r" +
                    "ight: 0px;\r\n    margin-bottom: 4px;\r\n    margin-left: 0px;\r\n    padding-top: 10px;\r" +
                    "\n    padding-right: 10px;\r\n    padding-bottom: 10px;\r\n    padding-left: 20px;\r\n}\r" +
                    "\n\r\n\r\n.HR\r\n{\r\n    background: #3c414a no-repeat left bottom;\r\n    width: 784px;\r\n  " +
                    "  position: relative;\r\n    float: right;\r\n    padding: 2px;\r\n    height: 52px;\r\n}" +
                    "\r\n\r\n\r\n.Container\r\n{\r\n    background: #fff;\r\n    width: 976px;\r\n    float: left;\r" +
                    "\n    padding: 4px;\r\n    position: relative;\r\n    height: auto;\r\n}\r\n.ContainerTop\r" +
                    "\n{\r\n    background: url(../images/HeadTop.gif) no-repeat left top;\r\n    width: 984p" +
                    "x;\r\n    height: 5px;\r\n    top: 0px;\r\n    left: 0px;\r\n    position: absolute;\r\n}" +
                    "\r\n\r\n\r\n.hw\r\n{\r\n    font-size: 11px;\r\n}\r\n.ev\r\n{\r\n    font-size: 10px;\r\n    line-he" +
                    "ight: 12px;\r\n}\r\n\r\n.eventbox\r\n{\r\n    background-color: #FFFFFF;\r\n}\r\n\r\n.diskspace" +
                    "\r\n{\r\n    background-color: #F4F4F4;\r\n    border-left: #CCCCCC 1px solid;\r\n    borde" +
                    "r-right: #CCCCCC 1px solid;\r\n    border-top: #CCCCCC 1px solid;\r\n    border-bottom: " +
                    "#CCCCCC 1px solid;\r\n}\r\n\r\n.drp\r\n{\r\n    font-size: 10px;\r\n    border: solid #999999" +
                    " 1px;\r\n}\r\n\r\n\r\n.sml\r\n{\r\n    font-size: 11px;\r\n}\r\n\r\n.smlt\r\n{\r\n    font-size: 9" +
                    "px;\r\n    border-top: #C5C5C5 1px solid;\r\n}\r\n\r\n\r\n.disa\r\n{\r\n    color: #999999;" +
                    "\r\n    font-style: italic;\r\n}\r\n\r\n.error\r\n{\r\n    border-left: #FF5B5B 1px solid;\r" +
                    "\n    border-right: #FF5B5B 1px solid;\r\n    background-color: #FFD7D7;\r\n}\r\n.errorb" +
                    "ox\r\n{\r\n    border-left: #FF0000 1px solid;\r\n    border-right: #FF0000 1px solid;\r\n" +
                    "    border-top: #FF0000 1px solid;\r\n    border-bottom: #FF0000 1px solid;\r\n    back" +
                    "ground-color: #FF3E3E;\r\n}\r\n.rred\r\n{\r\n    color: #FF0000;\r\n}\r\n\r\n\r\n.license\r\n{\r\n" +
                    "    color: #CCCCCC;\r\n}\r\n\r\n.toplijntje\r\n{\r\n    border-top: #CCCCCC 1px solid;\r\n}" +
                    "\r\n\r\n\r\n.updown\r\n{\r\n    border-top: #CCCCCC 1px solid;\r\n    border-bottom: #CCCCCC " +
                    "1px solid;\r\n}\r\n\r\n.m1\r\n{\r\n    background-color: #FFFFFF;\r\n    border-right-width: " +
                    "1px;\r\n    border-right-style: solid;\r\n    border-right-color: #9A9A9A;\r\n    border-l" +
                    "eft-width: 1px;\r\n    border-left-style: solid;\r\n    border-left-color: #9A9A9A;\r\n   " +
                    " border-bottom-width: 1px;\r\n    border-bottom-style: solid;\r\n    border-bottom-col" +
                    "or: #9A9A9A;\r\n}\r\n\r\n\r\n.toprow\r\n{\r\n    border-top: #CCCCCC 1px solid;\r\n}\r\n\r\n.tblce" +
                    "ll\r\n{\r\n    padding-right: 4px;\r\n    padding-left: 2px;\r\n    padding-bottom: 3px;" +
                    "\r\n    padding-top: 3px;\r\n    background-image: url(../images/bgtop.png);\r\n    text" +
                    "-decoration: none;\r\n    font-weight: bold;\r\n    border-top: 0px;\r\n    border-left: " +
                    "#CCCCCC 1px dotted;\r\n    border-bottom: #CCCCCC 1px solid;\r\n    font-size:11px;\r\n}" +
                    "\r\n\r\n.dataTables_scrollHead\r\n{\r\n    background-image: url(../images/bgtop.png);\r\n" +
                    "    border-top: 0px;\r\n    border-left: 0px;\r\n    border-bottom: #CCCCCC 1px solid" +
                    ";\r\n}\r\n.tblcellleft\r\n{\r\n    padding-right: 2px;\r\n    padding-left: 3px;\r\n    paddin" +
                    "g-bottom: 3px;\r\n    padding-top: 3px;\r\n    background-image: url(../images/bgtop.pn" +
                    "g);\r\n    text-decoration: none;\r\n    font-weight: bold;\r\n    border-top: 0px;\r\n   " +
                    " border-left: 0px;\r\n    border-bottom: #CCCCCC 1px solid;\r\n    font-size:10px;\r\n}" +
                    "\r\n\r\n.pic\r\n{\r\n    border-left: #343469 1px solid;\r\n    border-right: #343469 1px so" +
                    "lid;\r\n    border-top: #343469 1px solid;\r\n    border-bottom: #343469 1px solid;\r\n}" +
                    "\r\n\r\n.lef\r\n{\r\n    border-left: #E1E1E1 1px dotted;\r\n    border-bottom: #E1E1E1 1px d" +
                    "otted;\r\n\tpadding-left:2px;\r\n\tpadding-right:4px;\r\n}\r\n\r\n.leftop\r\n{\r\n    border-lef" +
                    "t: #E1E1E1 1px dotted;\r\n    border-top: #E1E1E1 1px dotted;\r\n    border-bottom: #E1E" +
                    "1E1 1px dotted;\r\n    padding-left:2px;\r\n    padding-right:4px;\r\n}\r\n\r\n.cll\r\n{\r\n    borde" +
                    "r-bottom: #E1E1E1 1px dotted;\r\n\tpadding-left:2px;\r\n\tpadding-right:4px;\r\n}\r\n\r\n.lgr\r\n" +
                    "{\r\n    color: #CCCCCC;\r\n}\r\n.lred\r\n{\r\n    color: #FF0000;\r\n}\r\n.lef2\r\n{\r\n    border" +
                    "-left: #C0C0C0 1px solid;\r\n}\r\n.right2\r\n{\r\n    border-right: #C0C0C0 1px solid;\r\n}" +
                    "\r\n.lg\r\n{\r\n    color: #999999;\r\n}\r\n.ne\r\n{\r\n    background-color: #F6F6F6;\r\n}\r\n\r\n.wa" +
                    "rning\r\n{\r\n    color: #FF0000;\r\n}\r\n.som\r\n{\r\n    border-top: #999999 2px solid;\r\n}" +
                    "\r\n.no\r\n{\r\n    cursor: pointer;\r\n}\r\n\r\n.box\r\n{\r\n    padding-right: 2px;\r\n    padding" +
                    "-left: 2px;\r\n    padding-bottom: 2px;\r\n    vertical-align: top;\r\n    padding-top: 2" +
                    "px;\r\n    background-color: #E8E8E8;\r\n    border-left: #999999 1px solid;\r\n    borde" +
                    "r-right: #999999 1px solid;\r\n    border-top: #999999 1px solid;\r\n    border-bottom" +
                    ": #999999 1px solid;\r\n}\r\n.borderbox\r\n{\r\n    border-left: #999999 1px solid;\r\n    bord" +
                    "er-right: #999999 1px solid;\r\n    border-top: #999999 1px solid;\r\n    border-botto" +
                    "m: #999999 1px solid;\r\n}\r\n.statbox\r\n{\r\n    vertical-align: top;\r\n    background-col" +
                    "or: #F7F7F7;\r\n    border: 1px solid #E1E1E1;\r\n    padding: 1px;\r\n    margin-bottom:" +
                    " 4px;\r\n}\r\n.evbox\r\n{\r\n    vertical-align: top;\r\n    border-bottom: 1px solid #CCCCCC;" +
                    "\r\n    padding: 1px;\r\n    margin-bottom: 2px;\r\n}\r\n\r\n.boxg\r\n{\r\n    vertical-align: to" +
                    "p;\r\n    background-color: #EDEDED;\r\n    border: 1px solid #E1E1E1;\r\n    padding: 1p" +
                    "x;\r\n}\r\n\r\n.boxg2\r\n{\r\n    vertical-align: top;\r\n    background-color: #EDEDED;\r\n    b" +
                    "order: 1px solid #E1E1E1;\r\n    padding: 0px;\r\n}\r\n\r\n.actionbox\r\n{\r\n    vertical-alig" +
                    "n: top;\r\n    background-color: #EDEDED;\r\n    border-bottom: 0px;\r\n    padding-left:" +
                    " 0px;\r\n    padding-bottom: 0px;\r\n    padding-top: 0px;\r\n    padding-right: 0px;\r" +
                    "\n}\r\n\r\n.compbox\r\n{\r\n    vertical-align: top;\r\n    background-color: #EDEDED;\r\n    bor" +
                    "der-bottom: 1px solid #E1E1E1;\r\n    padding-left: 0px;\r\n    padding-right: 0px;\r\n  " +
                    "  padding-top: 0px;\r\n    padding-bottom: 0px;\r\n}\r\n.stipleft\r\n{\r\n    border-left: 1p" +
                    "x dotted #E1E1E1;\r\n}\r\n\r\n.stippel\r\n{\r\n    border-bottom: 1px dotted #E1E1E1;\r\n}\r\n\r" +
                    "\n.stiptop\r\n{\r\n    border-top: 1px dotted #E1E1E1;\r\n}\r\n.evstippel\r\n{\r\n    border-bot" +
                    "tom: 1px dotted #E1E1E1;\r\n    padding: 2px;\r\n}\r\n.boxg2\r\n{\r\n    vertical-align: top;" +
                    "\r\n    background-color: #EDEDED;\r\n    border: 1px solid #E1E1E1;\r\n    padding: 2px;" +
                    "\r\n}\r\n.boxl\r\n{\r\n    vertical-align: top;\r\n    border: 1px solid #E1E1E1;\r\n}\r\n.blue" +
                    "l\r\n{\r\n    border-bottom-width: 1px;\r\n    border-bottom-style: dotted;\r\n    border-bot" +
                    "tom-color: #C6C6C6;\r\n}\r\n.priob\r\n{\r\n    padding-bottom: 2px;\r\n    padding-top: 2px;\r" +
                    "\n    border-bottom: #7ba9c9 1px solid;\r\n}\r\n.prio\r\n{\r\n    padding-bottom: 2px;\r\n   " +
                    " padding-top: 2px;\r\n    background-color: #edf2f5;\r\n    border-bottom: #7ba9c9 1px " +
                    "solid;\r\n}\r\n\r\n.stip\r\n{\r\n    border-left-width: 1px;\r\n    border-left-style: dotted" +
                    ";\r\n    border-left-color: #CCCCCC;\r\n}\r\n\r\n.prio1\r\n{\r\n    padding-bottom: 2px;\r\n    pad" +
                    "ding-top: 2px;\r\n    background-color: #FAD0C0;\r\n    border-bottom: #7ba9c9 1px soli" +
                    "d;\r\n}\r\n.prio2\r\n{\r\n    padding-bottom: 2px;\r\n    padding-top: 2px;\r\n    background-co" +
                    "lor: #FBDB9B;\r\n    border-bottom: #7ba9c9 1px solid;\r\n}\r\n.prio3\r\n{\r\n    padding-bottom: " +
                    "2px;\r\n    padding-top: 2px;\r\n    background-color: #edf2f5;\r\n    border-bottom: #7" +
                    "ba9c9 1px solid;\r\n}\r\n\r\n\r\n.big\r\n{\r\n    font-size: 14px;\r\n}\r\n\r\n.picbox\r\n{\r\n    padd" +
                    "ing-right: 2px;\r\n    padding-left: 2px;\r\n    padding-bottom: 2px;\r\n    vertical-align" +
                    ": top;\r\n    padding-top: 2px;\r\n    background-color: #EEEEEE;\r\n    border-left: #999" +
                    "999 1px solid;\r\n    border-right: #999999 1px solid;\r\n    border-top: #999999 1px s" +
                    "olid;\r\n    border-bottom: #999999 1px solid;\r\n    border-radius: 2px;\r\n}\r\n\r\n.norm" +
                    "altext\r\n{\r\n    text-decoration: none;\r\n}\r\n\r\n.boxc\r\n{\r\n    padding-right: 2px;\r\n" +
                    "    padding-left: 2px;\r\n    padding-bottom: 3px;\r\n    padding-top: 3px;\r\n    back" +
                    "ground-color: #edf2f5;\r\n    border-bottom: #7ba9c9 1px solid;\r\n    border-top: #7ba" +
                    "9c9 1px solid;\r\n    color: #0066CC;\r\n    text-decoration: underline;\r\n}\r\n\r\n\r\n.bigt" +
                    "\r\n{\r\n    font-size: 12px;\r\n    color: #333333;\r\n    font-weight: bold;\r\n    font-fam" +
                    "ily: Geneva, Arial, Helvetica, sans-serif;\r\n}\r\n.grr\r\n{\r\n    font-size: 12px;\r\n    c" +
                    "olor: #333333;\r\n    font-weight: bold;\r\n    font-style: italic;\r\n    font-family: G" +
                    "eneva, Arial, Helvetica, sans-serif;\r\n    padding-left: 4px;\r\n}\r\n\r\n\r\n\r\n/* Links */\r" +
                    "\n\r\nA:link\r\n{\r\n    color: #0084B4;\r\n    text-decoration: none;\r\n}\r\n\r\nA:active\r\n{\r" +
                    "\n    color: #0084B4;\r\n    text-decoration: none;\r\n}\r\nA:visited\r\n{\r\n    color: #0" +
                    "084B4;\r\n    text-decoration: none;\r\n}\r\nA:hover\r\n{\r\n    color: #FF6600;\r\n    text" +
                    "-decoration: underline;\r\n}\r\n\r\nA.seltext\r\n{\r\n    color: #FF6600;\r\n}\r\n\r\nA.piclink" +
                    "\r\n{\r\n    border-style: none;\r\n}\r\nA.piclink:hover\r\n{\r\n    border-style: none;\r\n}" +
                    "\r\nA.piclink:active\r\n{\r\n    border-style: none;\r\n}\r\nA.piclink:visited\r\n{\r\n    bor" +
                    "der-style: none;\r\n}\r\n\r\nA.clicklink\r\n{\r\n    color: #333333;\r\n    text-decoration:" +
                    " none;\r\n}\r\nA.clicklink:hover\r\n{\r\n    text-decoration: underline;\r\n\tcolor: #FF6600;" +
                    "\r\n}\r\n\r\n\r\nA.comphover\r\n{\r\n    color: #003399;\r\n    text-decoration: none;\r\n}\r\nA.c" +
                    "omphover:hover\r\n{\r\n    text-decoration: underline;\r\n}\r\n\r\n\r\nA.redlink\r\n{\r\n    colo" +
                    "r: #FF0000;\r\n}\r\nA.redlink:hover\r\n{\r\n    color: #FF0000;\r\n}\r\nA.redlink:active\r\n{\r" +
                    "\n    color: #FF0000;\r\n}\r\nA.redlink:visited\r\n{\r\n    color: #FF0000;\r\n}\r\n\r\nA.normal" +
                    "textor\r\n{\r\n    color: #CCCCCC;\r\n}\r\nA.normaltextor:hover\r\n{\r\n    color: #FF3300;\r" +
                    "\n    text-decoration: underline;\r\n}\r\nA.normaltextor:visited\r\n{\r\n    color: #CCCCC" +
                    "C;\r\n}\r\n\r\n\r\n/*AutoComplete flyout */\r\n\r\n.autocomplete_completionListElement\r\n{\r\n " +
                    "   visibility: hidden;\r\n    margin: 0px;\r\n    background-color: #FFFFFF;\r\n    color" +
                    ": #333333;\r\n    border: #000000;\r\n    border-width: 1px;\r\n    border-style: solid" +
                    ";\r\n    cursor: default;\r\n    overflow: auto;\r\n    padding: 0px;\r\n    height: aut" +
                    "o;\r\n    text-align: left;\r\n    list-style-type: none;\r\n}\r\n/* AutoComplete highlig" +
                    "hted item */\r\n\r\n.autocomplete_highlightedListItem\r\n{\r\n    background-color: #5EAE" +
                    "FF;\r\n    font-size: 12px;\r\n    font-family: Arial, sans-serif;\r\n    color: #FFFFFF" +
                    ";\r\n    padding: 2px;\r\n    border-bottom: #CCCCCC 1px solid;\r\n    height: 34px;\r\n}\r\n/" +
                    "* AutoComplete item */\r\n\r\n.autocomplete_listItem\r\n{\r\n    font-size: 12px;\r\n    font" +
                    "-family: Arial, sans-serif;\r\n    background-color: #FFFFFF;\r\n    color: #000000;\r" +
                    "\n    padding: 2px;\r\n    border-bottom: #CCCCCC 1px solid;\r\n    height: 34px;\r\n}\r\n\r\n" +
                    "/* Sortable tables */\r\ntable.sortable thead\r\n{\r\n    cursor: pointer;\r\n}\r\n.sort" +
                    "able\r\n{\r\n    font-size: 12px;\r\n}\r\n\r\n.sorttable_sorted\r\n{\r\n    color: #0000FF;\r\n}" +
                    "\r\n.sorttable_sorted_reverse\r\n{\r\n    color: #0000FF;\r\n}\r\n\r\n.sorttable_nosort\r\n{" +
                    "\r\n   border-left:0px  !important; \r\n}\r\n\r\n/* Forms */\r\n\r\nFORM\r\n{\r\n    padding-" +
                    "right: 0px;\r\n    padding-left: 0px;\r\n    padding-bottom: 0px;\r\n    margin: 0px;\r" +
                    "\n    padding-top: 0px;\r\n}\r\n\r\n\r\n.ing\r\n{\r\n    background-color: #FFFFFF;\r\n    borde" +
                    "r-right: #CCCCCC 1px solid;\r\n    border-top: #CCCCCC 1px solid;\r\n    border-left: #C" +
                    "CCCCC 1px solid;\r\n    border-bottom: #CCCCCC 1px solid;\r\n    color: #333333;\r\n    w" +
                    "idth: 360px;\r\n    height: 190px;\r\n}\r\n\r\n.ing2\r\n{\r\n    background-color: #FFFFFF;\r" +
                    "\n    border-right: #CCCCCC 1px solid;\r\n    border-top: #CCCCCC 1px solid;\r\n    b" +
                    "order-left: #CCCCCC 1px solid;\r\n    border-bottom: #CCCCCC 1px solid;\r\n    color: #" +
                    "333333;\r\n    width: 360px;\r\n    height: 190px;\r\n}\r\n\r\n\r\n.searchback\r\n{\r\n    bord" +
                    "er-right: 0px hidden;\r\n    border-top: 0px hidden;\r\n    border-left: 0px hidden;\r" +
                    "\n    border-bottom: 0px hidden;\r\n    width: 300px;\r\n    height: 18px;\r\n    paddin" +
                    "g-left: 4px;\r\n    color: #333333;\r\n    font-family: arial, sans-serif;\r\n}\r\n\r\n\r\n.myb" +
                    "utton\r\n{\r\n    color: #000033;\r\n    font-family: tahoma, verdana, Helvetica, sans-se" +
                    "rif;\r\n    text-align: center;\r\n    font-size: 10px;\r\n    font-weight: normal;\r\n  " +
                    "  border: 1px double #cccccc;\r\n    width: auto;\r\n    background: url(../images/bu" +
                    "tton_bg.png) repeat-x;\r\n    padding: 0px 5px;\r\n    line-height: 18px;\r\n    line-he" +
                    "ight: 16px;\r\n    height: 22px;\r\n    margin: 1px;\r\n}\r\n\r\n.scanbutton\r\n{\r\n    color:" +
                    " #000033;\r\n    font-family: arial,tahoma verdana, Helvetica, sans-serif;\r\n    text-al" +
                    "ign: center;\r\n    font-size: 10px;\r\n    font-weight: normal;\r\n    border: 1px doub" +
                    "le #cccccc;\r\n    width: auto;\r\n    background: url(../images/button_bg.png) repeat-" +
                    "x;\r\n    height: 16px;\r\n    margin: 0px;\r\n}\r\n\r\n.mybuttondel\r\n{\r\n    color: #00003" +
                    "3;\r\n    font-family: tahoma, verdana, Helvetica, sans-serif;\r\n    text-align: cente" +
                    "r;\r\n    font-size: 10px;\r\n    font-weight: normal;\r\n    color: #FF0000;\r\n    borde" +
                    "r: 1px double #FF0000;\r\n    width: auto;\r\n    background: url(../images/button_bg.png) " +
                    "repeat-x;\r\n    padding: 0px 5px;\r\n    line-height: 18px;\r\n    line-height: 16px;" +
                    "\r\n    height: 22px;\r\n    margin: 1px;\r\n}\r\n\r\n.mhead\r\n{\r\n    background-image: url(../images/header.png)" +
                    ";\r\n    color: #333333;\r\n    font-weight: bold;\r\n    font-family: Geneva, Arial, He" +
                    "lvetica, sans-serif;\r\n    padding-left: 6px;\r\n    height: 23px;\r\n}\r\n.compback\r\n{\r" +
                    "\n    background-image: url(../images/grb.jpg);\r\n    background-repeat: repeat-x;\r\n" +
                    "}\r\n.mcontent0\r\n{\r\n    background-color: #FFFFFF;\r\n    padding: 0px;\r\n}\r\n\r\n.mcontent" +
                    "\r\n{\r\n    background-color: #FFFFFF;\r\n    padding: 1px;\r\n}\r\n.mcontentpc\r\n{\r\n    ba" +
                    "ckground-color: #FFFFFF;\r\n    padding: 2px;\r\n}\r\n.Footer A\r\n{\r\n    color: #e5ebf0;\r" +
                    "\n}\r\n\r\n.compmenu\r\n{\r\n    padding-left: 2px;\r\n    height: 23px;\r\n    background-image: " +
                    "url(../images/bgtop.png);\r\n}\r\n\r\n.compmenu2\r\n{\r\n    vertical-align: top;\r\n    paddi" +
                    "ng-left: 2px;\r\n    height: 23px;\r\n    background-image: url(../images/bgtop.png);\r" +
                    "\n    background-position: bottom;\r\n}\r\n\r\n.softmenu\r\n{\r\n    padding-left: 2px;\r\n   " +
                    " height: 23px;\r\n    background-image: url(../images/bgtop.png);\r\n}\r\n\r\n\r\n/* calendar " +
                    "icon */\r\nimg.tcalIcon\r\n{\r\n    cursor: pointer;\r\n    margin-left: 1px;\r\n    vertical" +
                    "-align: middle;\r\n}\r\n/* calendar container element */\r\ndiv#tcal\r\n{\r\n    position:" +
                    " absolute;\r\n    visibility: hidden;\r\n    z-index: 100;\r\n    width: 158px;\r\n    paddi" +
                    "ng: 2px 0 0 0;\r\n}\r\n/* all tables in calendar */\r\ndiv#tcal table\r\n{\r\n    width: 100" +
                    "%;\r\n    border: 1px solid silver;\r\n    border-collapse: collapse;\r\n    background-c" +
                    "olor: white;\r\n}\r\n/* navigation table */\r\ndiv#tcal table.ctrl\r\n{\r\n    border-bottom:" +
                    " 0;\r\n}\r\n/* navigation buttons */\r\ndiv#tcal table.ctrl td\r\n{\r\n    width: 15px;\r\n   " +
                    " height: 20px;\r\n}\r\n/* month year header */\r\ndiv#tcal table.ctrl th\r\n{\r\n    backgro" +
                    "und-color: white;\r\n    color: black;\r\n    border: 0;\r\n}\r\n/* week days header */" +
                    "\r\ndiv#tcal th\r\n{\r\n    border: 1px solid silver;\r\n    border-collapse: collapse;\r\n  " +
                    "  text-align: center;\r\n    padding: 3px 0;\r\n    font-family: tahoma, verdana, arial" +
                    ";\r\n    background-color: gray;\r\n    color: white;\r\n}\r\n/* date cells */\r\ndiv#tcal td" +
                    "\r\n{\r\n    border: 0;\r\n    border-collapse: collapse;\r\n    text-align: center;\r\n   " +
                    " padding: 2px 0;\r\n    font-family: tahoma, verdana, arial;\r\n    width: 22px;\r\n    c" +
                    "ursor: pointer;\r\n}\r\n/* date highlight\r\n   in case of conflicting settings order here" +
                    " determines the priority from least to most important */\r\ndiv#tcal td.othermonth\r\n{" +
                    "\r\n    color: silver;\r\n}\r\ndiv#tcal td.weekend\r\n{\r\n    background-color: #ACD6F5;" +
                    "\r\n}\r\ndiv#tcal td.today\r\n{\r\n    border: 1px solid red;\r\n}\r\ndiv#tcal td.selected" +
                    "\r\n{\r\n    background-color: #FFB3BE;\r\n}\r\n/* iframe element used to suppress windowed" +
                    " controls in IE5/6 */\r\niframe#tcalIF\r\n{\r\n    position: absolute;\r\n    visibility: h" +
                    "idden;\r\n    z-index: 98;\r\n    border: 0;\r\n}\r\n/* transparent shadow */\r\ndiv#tcalShade" +
                    "\r\n{\r\n    position: absolute;\r\n    visibility: hidden;\r\n    z-index: 99;\r\n}\r\ndiv#tcal" +
                    "Shade table\r\n{\r\n    border: 0;\r\n    border-collapse: collapse;\r\n    width: 100%;\r\n}" +
                    "\r\ndiv#tcalShade table td\r\n{\r\n    border: 0;\r\n    border-collapse: collapse;\r\n    pa" +
                    "dding: 0;\r\n}\r\n\r\n/*\r\nthe parent element of an autosuggest input should have a relativ" +
                    "e position\r\n*/\r\n.asholder\r\n{\r\n    position: relative;\r\n}\r\n\r\ndiv.ajlist\r\n{\r\n    z-i" +
                    "ndex: 9999;\r\n    position: fixed;\r\n    padding: 0 0 0 0;\r\n    background-color: #ff" +
                    "ffff;\r\n    width: 340px;\r\n    ");
            // Modern UI only: rounds the suggestion list's outer corners by 6px. With the flag off
            // nothing is written, and the rule still closes because the next chunk starts with its
            // brace.
            if (LS.Utility.ApplicationProperties.IsUiModernizationEnabled()) {
                @__w.Write("\r\n        border-radius: 6px;\r\n    ");
            }
            // Closes div.ajlist, then opens div.ajlist ul with a grey #ccc border and 340px width,
            // left open for the modern-only declarations that follow.
            @__w.Write("\r\n}\r\n\r\n\r\ndiv.ajlist ul\r\n{\r\n    list-style: none;\r\n    margin: 0 0 0px 0;\r\n    " +
                    "padding: 0;\r\n    overflow: hidden;\r\n    background-color: #ffffff;\r\n    border: s" +
                    "olid 1px #ccc;\r\n    width: 340px;\r\n    ");
            // Modern UI: these declarations come after the #ccc border inside the same rule, and
            // in CSS the later declaration wins, so with the flag on the list border becomes 1px
            // solid var(--global-neutral-30), with a wide soft shadow and 6px corners.
            if (LS.Utility.ApplicationProperties.IsUiModernizationEnabled()) {
                @__w.Write("\r\n        border: 1px solid var(--global-neutral-30);\r\n        box-shadow: 0p" +
                        "x 4px 100px rgba(176, 178, 181, 0.5);\r\n        border-radius: 6px;\r\n    ");
            }
            // Closes the ul rule and opens div.ajlist ul li right before its bottom border; the
            // if/else that follows writes exactly one border-bottom whichever way the flag goes.
            @__w.Write("\r\n}\r\n\r\ndiv.ajlist ul li\r\n{\r\n    color: #000000;\r\n    padding: 0;\r\n    text-al" +
                    "ign: left;\r\n    ");
            // Modern separator coloured by the --global-neutral-30 custom property, which this
            // stylesheet itself never declares; the colour comes from wherever that property is
            // defined for the page.
            if (LS.Utility.ApplicationProperties.IsUiModernizationEnabled()) {
                @__w.Write("\r\n        border-bottom: 1px solid var(--global-neutral-30);\r\n    ");
            }
            else {
                // Classic separator: a fixed light-blue #A6C2FF line under each suggestion.
                @__w.Write("\r\n        border-bottom: 1px solid #A6C2FF;\r\n    ");
            }
            // Closes the li rule and opens the rule for suggestion links: red text, block display
            // so the link fills the row, transparent background; padding and width come from the
            // branch below.
            @__w.Write("\r\n}\r\n\r\ndiv.ajlist ul li a\r\n{\r\n    color: #ff0000;\r\n    display: block;\r\n    te" +
                    "xt-decoration: none;\r\n    background-color: transparent;\r\n    position: relative;\r" +
                    "\n    ");
            // Modern: roomier 6px by 24px padding and no explicit width.
            if (LS.Utility.ApplicationProperties.IsUiModernizationEnabled()) {
                @__w.Write("\r\n        padding: 6px 24px;\r\n    ");
            }
            else {
                // Classic: 1px padding and width: 100% across the row.
                @__w.Write("\r\n        padding: 1px;\r\n        width: 100%;\r\n    ");
            }
            // Closes the link rule, passes a CSS comment, then opens div.ajlist table with colour
            // #333333 and Arial, left open for the modern overrides.
            @__w.Write("\r\n}\r\n\r\n/* This is for inactive item kept under cursor and moving the selection" +
                    "\r\nusing arrow keys \r\ndiv.ajlist ul li a:hover\r\n{\r\n\tcolor: white;\r\n\tbackground-" +
                    "color: #999999;\r\n}*/\r\n/* specify the font and default color of list item */\r\nd" +
                    "iv.ajlist table\r\n{\r\n    color: #333333;\r\n    font-family: Arial, sans-serif;\r\n    " +
                    "");
            // Modern: redeclares font-family and colour later in the same rule, so they replace
            // Arial and #333333; the table text becomes var(--global-neutral-100) only when the
            // flag is on.
            if (LS.Utility.ApplicationProperties.IsUiModernizationEnabled()) {
                @__w.Write("\r\n        font-family: \'Inter\';\r\n        font-style: normal;\r\n        font-wei" +
                        "ght: 400;\r\n        color: var(--global-neutral-100);\r\n    ");
            }
            // Closes the table rule; the branch that follows picks the style of the highlighted
            // suggestion, li.as_highlight.
            @__w.Write("\r\n}\r\n\r\n/* This is the class to highlight the selected item */\r\n\r\n");
            // Modern: highlights the li itself with a neutral background, and clips text in inner
            // divs at 270px with an ellipsis, leaving 70px of the 340px list width.
            if (LS.Utility.ApplicationProperties.IsUiModernizationEnabled()) {
                @__w.Write("\r\n    div.ajlist ul li.as_highlight\r\n    {\r\n        background-color: var(--global" +
                        "-neutral-20);\r\n    }\r\n    div.ajlist ul li div\r\n    {\r\n        text-overflow" +
                        ": ellipsis;\r\n        overflow: hidden;\r\n        max-width: 270px;\r\n    }\r\n");
            }
            else {
                // Classic: styles the table inside the highlighted li instead of the li, white
                // text on #999999.
                @__w.Write("\r\n    div.ajlist ul li.as_highlight table\r\n    {\r\n        color: white;\r\n " +
                        "       background-color: #999999;\r\n    }\r\n");
            }
            // Resumes fixed CSS: emphasised match text in suggestions (bold, underlined em), popup
            // links, the #load box fixed at z-index 99999, and speech-bubble arrow classes. Each
            // arrow pairs an 8px grey :before triangle with a 7px white :after at the same point,
            // pulled back by -8px and -7px margins so both centre there; the grey shows 1px past
            // the white, matching the box's 1px #ADADAD border. For .topLeftArrow that point is
            // left: 35px. Portlet, drag-box, #button menu and .bluebtn rules follow, ending
            // between rules.
            @__w.Write("\r\n\r\n/* This is the class to specify the highlight of selection */\r\ndiv.ajlist" +
                    " table tr td em\r\n{\r\n    font-weight: bold;\r\n    text-decoration: underline;\r\n   " +
                    " color: #000000;\r\n    font-style: normal;\r\n}\r\n\r\ndiv.ajlist table tr td small\r\n{\r" +
                    "\n    font-size: 11px;\r\n}\r\n\r\na.darkBlueText {\r\n    color: #003399;\r\n}\r\n\r\nA.popup" +
                    "\r\n{\r\n    color: #003399;\r\n    text-decoration: none;\r\n}\r\n\r\nA.popup:hover\r\n{\r\n " +
                    "   text-decoration: underline;\r\n}\r\n\r\n#load\r\n{\r\n\tbackground-color:white;\r\n\tbor" +
                    "der:1px solid #ccc;\r\n\toverflow:visible;\r\n\twidth:420px;\r\n\tposition:fixed;\r\n\tdisplay" +
                    ":none;\r\n\tz-index: 99999;\r\n\tpadding:0px;\r\n    position: fixed;\r\n    box-shadow: 0p" +
                    "x 4px 8px #cccccc;\r\n}\r\n\r\n\r\n#ac\r\n{\r\n    padding: 0px;\r\n}\r\n\r\n\r\n\r\n.topLeftArrow {" +
                    "\r\n\tposition: relative;\r\n\tbackground: #ffffff;\r\n\tborder: 1px solid #ADADAD;\r\n}\r\n\r\n." +
                    "topLeftArrow:after, .topLeftArrow:before {\r\n\tbottom: 100%;\r\n\tleft: 35px;\r\n\tborder" +
                    ": solid transparent;\r\n\tcontent: \" \";\r\n\theight: 0;\r\n\twidth: 0;\r\n\tposition: abso" +
                    "lute;\r\n\tpointer-events: none;\r\n}\r\n\r\n.topLeftArrow:after {\r\n\tborder-color: rgba(25" +
                    "5, 255, 255, 0);\r\n\tborder-bottom-color: #ffffff;\r\n\tborder-width: 7px;\r\n\tmargin-left" +
                    ": -7px;\r\n}\r\n\r\n.topLeftArrow:before {\r\n\tborder-color: rgba(0, 0, 0, 0);\r\n\tborder-bot" +
                    "tom-color: #ADADAD;\r\n\tborder-width: 8px;\r\n\tmargin-left: -8px;\r\n}\r\n\r\n.rightTopArrow" +
                    " {\r\n\tposition: relative;\r\n\tbackground: #ffffff;\r\n\tborder: 1px solid #ADADAD;\r\n}\r\n.r" +
                    "ightTopArrow:after, .rightTopArrow:before {\r\n\tleft: 100%;\r\n\ttop: 29px;\r\n\tborder: sol" +
                    "id transparent;\r\n\tcontent: \" \";\r\n\theight: 0;\r\n\twidth: 0;\r\n\tposition: absolute;\r\n\t" +
                    "pointer-events: none;\r\n}\r\n\r\n.rightTopArrow:after {\r\n\tborder-color: rgba(255, 255, 255" +
                    ", 0);\r\n\tborder-left-color: #FFFFFF;\r\n\tborder-width: 7px;\r\n\tmargin-top: -7px;\r\n}\r\n." +
                    "rightTopArrow:before {\r\n\tborder-color: rgba(0, 0, 0, 0);\r\n\tborder-left-color: #ADAD" +
                    "AD;\r\n\tborder-width: 8px;\r\n\tmargin-top: -8px;\r\n}\r\n\r\n.bottomLeftArrow {\r\n\tposition: " +
                    "relative;\r\n\tbackground: #ffffff;\r\n\tborder: 1px solid #ADADAD\r\n}\r\n.bottomLeftArrow:a" +
                    "fter, .botttomLeftArrow:before {\r\n\ttop: 100%;\r\n\tleft: 35px;\r\n\tborder: solid transp" +
                    "arent;\r\n\tcontent: \" \";\r\n\theight: 0;\r\n\twidth: 0;\r\n\tposition: absolute;\r\n\tpointer-ev" +
                    "ents: none;\r\n}\r\n\r\n.bottomLeftArrow:after {\r\n\tborder-color: rgba(255, 255, 255, 0);\r" +
                    "\n\tborder-top-color: #ffffff;\r\n\tborder-width: 7px;\r\n\tmargin-left: -7px;\r\n}\r\n.botto" +
                    "mLeftArrow:before {\r\n\tborder-color: rgba(0, 0, 0, 0);\r\n\tborder-top-color: #ADADAD;" +
                    "\r\n\tborder-width: 8px;\r\n\tmargin-left: -8px;\r\n}\r\n\r\n.leftTopArrow {\r\n\tposition: rel" +
                    "ative;\r\n\tbackground: #ffffff;\r\n\tborder: 1px solid #ADADAD;\r\n}\r\n.leftTopArrow:after" +
                    ", .leftTopArrow:before {\r\n\tright: 100%;\r\n\ttop: 29px;\r\n\tborder: solid transparent;" +
                    "\r\n\tcontent: \" \";\r\n\theight: 0;\r\n\twidth: 0;\r\n\tposition: absolute;\r\n\tpointer-events: " +
                    "none;\r\n}\r\n\r\n.leftTopArrow:after {\r\n\tborder-color: rgba(255, 255, 255, 0);\r\n\tborder-" +
                    "right-color: #ffffff;\r\n\tborder-width: 7px;\r\n\tmargin-top: -7px;\r\n}\r\n.leftTopArrow:befo" +
                    "re {\r\n\tborder-color: rgba(0, 0, 0, 0);\r\n\tborder-right-color: #ADADAD;\r\n\tborder-width" +
                    ": 8px;\r\n\tmargin-top: -8px;\r\n}\r\n\r\n\r\n\r\n\r\n.topRightArrow {\r\n\tposition: relative;\r\n\tba" +
                    "ckground: #ffffff;\r\n\tborder: 1px solid #ADADAD;\r\n}\r\n\r\n.topRightArrow:after, .topRi" +
                    "ghtArrow:before {\r\n\tbottom: 100%;\r\n\tleft: 350px;\r\n\tborder: solid transparent;\r\n\tc" +
                    "ontent: \" \";\r\n\theight: 0;\r\n\twidth: 0;\r\n\tposition: absolute;\r\n\tpointer-events: none;" +
                    "\r\n}\r\n\r\n.topRightArrow:after {\r\n\tborder-color: rgba(255, 255, 255, 0);\r\n\tborder-bot" +
                    "tom-color: #ffffff;\r\n\tborder-width: 7px;\r\n\tmargin-left: -7px;\r\n}\r\n\r\n.topRightArrow" +
                    ":before {\r\n\tborder-color: rgba(0, 0, 0, 0);\r\n\tborder-bottom-color: #ADADAD;\r\n\tborde" +
                    "r-width: 8px;\r\n\tmargin-left: -8px;\r\n}\r\n\r\n.rightBottomArrow {\r\n\tposition: relative;" +
                    "\r\n\tbackground: #ffffff;\r\n\tborder: 1px solid #ADADAD;\r\n}\r\n.rightBottomArrow:after, .r" +
                    "ightBottomArrow:before {\r\n\tleft: 100%;\r\n\ttop: 142px;\r\n\tborder: solid transparent;" +
                    "\r\n\tcontent: \" \";\r\n\theight: 0;\r\n\twidth: 0;\r\n\tposition: absolute;\r\n\tpointer-events:" +
                    " none;\r\n}\r\n\r\n.rightBottomArrow:after {\r\n\tborder-color: rgba(255, 255, 255, 0);\r\n\tb" +
                    "order-left-color: #FFFFFF;\r\n\tborder-width: 7px;\r\n\tmargin-top: -7px;\r\n}\r\n.rightBott" +
                    "omArrow:before {\r\n\tborder-color: rgba(0, 0, 0, 0);\r\n\tborder-left-color: #ADADAD;\r\n\t" +
                    "border-width: 8px;\r\n\tmargin-top: -8px;\r\n}\r\n\r\n.botttomRightArrow {\r\n\tposition: relati" +
                    "ve;\r\n\tbackground: #ffffff;\r\n\tborder: 1px solid #ADADAD\r\n}\r\n.botttomRightArrow:after" +
                    ", .botttomRightArrow:before {\r\n\ttop: 100%;\r\n\tleft: 350px;\r\n\tborder: solid transpar" +
                    "ent;\r\n\tcontent: \" \";\r\n\theight: 0;\r\n\twidth: 0;\r\n\tposition: absolute;\r\n\tpointer-event" +
                    "s: none;\r\n}\r\n\r\n.botttomRightArrow:after {\r\n\tborder-color: rgba(255, 255, 255, 0);\r\n\t" +
                    "border-top-color: #ffffff;\r\n\tborder-width: 7px;\r\n\tmargin-left: -7px;\r\n}\r\n.botttomRi" +
                    "ghtArrow:before {\r\n\tborder-color: rgba(0, 0, 0, 0);\r\n\tborder-top-color: #ADADAD;\r\n\tbo" +
                    "rder-width: 8px;\r\n\tmargin-left: -8px;\r\n}\r\n\r\n.leftBottomArrow {\r\n\tposition: relative;" +
                    "\r\n\tbackground: #ffffff;\r\n\tborder: 1px solid #ADADAD;\r\n}\r\n.leftBottomArrow:after, .l" +
                    "eftBottomArrow:before {\r\n\tright: 100%;\r\n\ttop: 94%;\r\n\tborder: solid transparent;\r" +
                    "\n\tcontent: \" \";\r\n\theight: 0;\r\n\twidth: 0;\r\n\tposition: absolute;\r\n\tpointer-events: no" +
                    "ne;\r\n}\r\n\r\n.leftBottomArrow:after {\r\n\tborder-color: rgba(255, 255, 255, 0);\r\n\tborder-" +
                    "right-color: #ffffff;\r\n\tborder-width: 7px;\r\n\tmargin-top: -7px;\r\n}\r\n.leftBottomArrow" +
                    ":before {\r\n\tborder-color: rgba(0, 0, 0, 0);\r\n\tborder-right-color: #ADADAD;\r\n\tborder-" +
                    "width: 8px;\r\n\tmargin-top: -8px;\r\n}\r\n\r\n\r\n\r\n.rbblue\r\n{\r\n    left: 420px;\r\n    bottom" +
                    ": 15px;\r\n    background: url(../images/rarrowblue.png);\r\n}\r\n\r\n.pageHeader\r\n{\r\n   " +
                    " margin-left: auto;\r\n    margin-right: auto;\r\n    width: 100%;\r\n}\r\n\r\n.editpanel\r\n{" +
                    "\r\n    padding-bottom: 4px;\r\n    margin-bottom: 2px;\r\n    border-width: 1px;\r\n    b" +
                    "order-bottom-color: #C0C0C0;\r\n    border-bottom-style: dotted;\r\n}\r\n\r\n\r\n.column\r" +
                    "\n{\r\n    margin: 0px;\r\n    padding: 0px;\r\n    border: 0px;\r\n    min-height: 200px;\r" +
                    "\n}\r\n\r\n.shad\r\n{\r\n    background: url(\"../images/shadow2.png\") no-repeat scroll left bot" +
                    "tom transparent;\r\n    border: 0 none;\r\n    width: 100%;\r\n    height: 7px;\r\n    ove" +
                    "rflow: hidden;\r\n}\r\n.shad2\r\n{\r\n    background: url(\"../images/shadow2.png\") no-repeat " +
                    "scroll right bottom transparent;\r\n    border: 0 none;\r\n    width: 100%;\r\n    height" +
                    ": 7px;\r\n    overflow: hidden;\r\n}\r\n\r\n.column .dragbox\r\n{\r\n    padding: 6px 4px 0px 4" +
                    "px;\r\n    margin: 0px;\r\n}\r\n\r\n.dragbox-content\r\n{\r\n    background: #fff;\r\n    min-hei" +
                    "ght: 20px;\r\n    margin: 0px;\r\n    padding: 4px;\r\n    font-size: 12px;\r\n    line-heig" +
                    "ht: 1.5em;\r\n}\r\n.column .placeholder\r\n{\r\n    background: #f0f0f0;\r\n    border: 3px " +
                    "dashed #2175bc;\r\n    min-height: 100px;\r\n    list-style-type: none;\r\n}\r\n\r\n.portlet-h" +
                    "eader\r\n{\r\n    margin: 0.2em;\r\n    padding-bottom: 4px;\r\n    padding-left: 0.2em;\r\n}" +
                    "\r\n.portlet-header .ui-icon\r\n{\r\n    float: right;\r\n}\r\n.ui-sortable-placeholder\r\n{" +
                    "\r\n    border: 1px dotted black;\r\n    visibility: visible !important;\r\n    height: 5" +
                    "0px !important;\r\n}\r\n.ui-sortable-placeholder *\r\n{\r\n    visibility: hidden;\r\n}\r\n\r\n" +
                    ".hide\r\n{\r\n    display: none;\r\n}\r\n#button\r\n{\r\n    width: 10em;\r\n    border-right: " +
                    "1px solid #000;\r\n    padding: 0 0 1em 0;\r\n    margin-bottom: 1em;\r\n    font-family:" +
                    " \'Trebuchet MS\' , \'Lucida Grande\' , Verdana, Arial, sans-serif;\r\n    background-color" +
                    ": #90bade;\r\n    color: #333;\r\n}\r\n\r\n#button ul\r\n{\r\n    list-style: none;\r\n    margi" +
                    "n: 0;\r\n    padding: 0;\r\n    border: none;\r\n}\r\n\r\n#button li\r\n{\r\n    border-bottom: 1" +
                    "px solid #90bade;\r\n    margin: 0;\r\n    list-style: none;\r\n    list-style-image: no" +
                    "ne;\r\n}\r\n\r\n#button li a\r\n{\r\n    display: block;\r\n    padding: 5px 5px 5px 0.5em;\r\n   " +
                    " border-left: 10px solid #1958b7;\r\n    border-right: 10px solid #508fc4;\r\n    backg" +
                    "round-color: #2175bc;\r\n    color: #fff;\r\n    text-decoration: none;\r\n    width: 10" +
                    "0%;\r\n    cursor: move;\r\n}\r\n\r\nhtml > body #button li a\r\n{\r\n    width: auto;\r\n}\r\n#bu" +
                    "tton li a:hover\r\n{\r\n    border-left: 10px solid #1c64d1;\r\n    border-right: 10px so" +
                    "lid #5ba3e0;\r\n    background-color: #2586d7;\r\n    color: #fff;\r\n}\r\n#button li a.sele" +
                    "cted\r\n{\r\n    border-left: 10px solid #1c64d1;\r\n    border-right: 10px solid #5ba3e0;\r" +
                    "\n    background-color: #2586d7;\r\n    color: #fff;\r\n}\r\n.ui-icon-arrow-4\r\n{\r\n    curs" +
                    "or: move;\r\n}\r\n.ui-icon-minusthick, .ui-icon-close, .ui-icon-pencil\r\n{\r\n    cursor: p" +
                    "ointer;\r\n}\r\n\r\n.button\r\n{\r\n    /*border-bottom: 1px solid #90bade;*/\r\n    margin: 0;" +
                    "\r\n    list-style: none;\r\n    list-style-image: none;\r\n    min-height: 10px;\r\n}" +
                    "\r\n\r\n.button a\r\n{\r\n    display: block;\r\n    padding: 5px 5px 5px 0.5em;\r\n    border" +
                    "-left: 10px solid #1958b7;\r\n    border-right: 10px solid #508fc4;\r\n    background" +
                    "-color: #2175bc;\r\n    color: #fff;\r\n    text-decoration: none;\r\n    width: 100px;" +
                    "\r\n    cursor: move;\r\n    min-height: 10px;\r\n}\r\n.column .placeholder .button\r\n{\r\n " +
                    "   height: 100px;\r\n}\r\n.clear\r\n{\r\n    clear: both;\r\n}\r\n\r\n.bluebtn {\r\n  background" +
                    ": -moz-linear-gradient(center top , #73AEC9 0pt, #73AEC9 1px, #338AB0 1px, #0571A6 100" +
                    "%) repeat scroll 0 0 transparent;\r\n  border-color: #045A8B;\r\n  color: #FFFFFF !impor" +
                    "tant;\r\n  border-radius: 3px 3px 3px 3px;\r\n  border-style: solid;\r\n  border-width: 1" +
                    "px;\r\n  cursor: pointer;\r\n  font-size: 12px;\r\n  line-height: 1.35;\r\n  margin: 0;\r\n " +
                    " overflow: visible;\r\n  padding: 3px 10px 2px;\r\n  vertical-align: top;\r\n  width: aut" +
                    "o;\r\n}\r\n\r\na.bluebtn:hover {\r\n  text-decoration:none;\r\n}\r\n\r\n.bluebtn:hover {\r\n    ba" +
                    "ckground: -moz-linear-gradient(center top , #69A0B6 0pt, #69A0B6 1px, #277696 1px, #04" +
                    "608E 100%) repeat scroll 0 0 transparent;\r\n    border-color: #004A73;\r\n}\r\n\r\n");
            // Classic UI only: menu bar rules. Dropdown items float at z-index 1000 and the
            // hidden, fixed menubox panels sit at z-index 2000, so an opened panel covers the
            // items. With the flag on none of these rules are sent.
            if ((LS.Utility.ApplicationProperties.IsUiModernizationEnabled() == false)) {
                // The menubox background ../images/transparantgr.png resolves against the
                // stylesheet's URL, the same as the other relative image paths in this output.
                @__w.Write("\r\n    .navmenu\r\n    {\r\n\t    list-style-type: none;\r\n\t    width:100%;\r\n\t    d" +
                        "isplay: block;\r\n\t    outline: 0 none;\r\n\t    padding: 0;\r\n\t    margin-top: 0px" +
                        ";\r\n\t    position:relative;\r\n    }\r\n\r\n    .maindropdown\r\n    {\r\n\t    line-height" +
                        ": 32px;\r\n\t    float: left;\r\n\t    margin: 0px;\r\n\t    display: block;\r\n\t    paddi" +
                        "ng-left:0px;\r\n\t    padding-right:0px;\r\n\t    position:relative;\r\n\t    z-index:1" +
                        "000;\r\n    }\r\n\r\n    .maindropdown .wspan\r\n    {\r\n        color:#CCC;\r\n        p" +
                        "adding-left:10px;\r\n\t    padding-right:10px;\r\n    }\r\n\r\n    .maindropdown .wspan:" +
                        "hover\r\n    {\r\n        text-decoration: underline;\r\n        color:#FFF;\r\n    }" +
                        "\r\n\r\n    .menubox\r\n    {\r\n\t    line-height: 16px;\r\n\t    display: none;\r\n\t    pos" +
                        "ition: fixed;\r\n\t    z-index:2000;\r\n        background: url(\"../images/transparant" +
                        "gr.png\") repeat scroll left top transparent;\r\n        border: 0 none;\r\n       " +
                        " border-radius: 0px 0px 5px 5px;\r\n        outline: 0 none;\r\n        padding: 8px" +
                        ";\r\n        overflow: hidden;\r\n        top: 0;\r\n    }\r\n\r\n    .menutopbox\r\n    {\r" +
                        "\n        padding-left: 6px;\r\n        height: 20px;\r\n        background-image: u" +
                        "rl(../images/bgtop.png);\r\n\t    border-bottom:1px solid #CCCCCC;\r\n\t    vertical-" +
                        "align:middle;\r\n\t    line-height:20px;\r\n    }\r\n");
            }
            // Fixed block: asset and attachment chips, the .btn set with hover, active and
            // disabled states (disabled at opacity 0.65), config tables, popup forms, validation
            // error styles, schedule forms and credential tables. .credentialType pushes its text
            // 16000px off-screen so only the centred background icon shows. The literal ends
            // inside url(" of the first .credentialType[title=...] rule, so that icon's path
            // starts with the prefix written next.
            @__w.Write("\r\n\r\n.assetgroup\r\n{   background-color: #EDF2F5;\r\n    border: 1px solid #7BA9C9;\r" +
                    "\n    font-size: 12px;\r\n    padding: 2px 6px 2px 4px;\r\n\tborder-radius: 3px 3px 3px 3px" +
                    ";\r\n\tmargin-left:6px;\r\n\tmargin-top:4px;\r\n\tmargin-bottom:4px;\r\n}\r\n\r\n.attach\r\n{   backgro" +
                    "und-color: #EDF2F5;\r\n    border: 1px solid #B1C6F5;\r\n    font-size: 12px;\r\n    paddin" +
                    "g: 2px 4px 0px 3px;\r\n\tborder-radius: 3px 3px 3px 3px;\r\n\tmargin-left:6px;\r\n\tmargin-top" +
                    ":4px;\r\n\tmargin-bottom:4px;\r\n\theight: 20px; \r\n\tfloat: left;\r\n\tcolor: #000000;\t\r\n\tfont" +
                    "-family:Arial, Helvetica, sans-serif;\r\n}\r\n.attach a\r\n{\r\n   color: #000000;\t\r\n\r\n}\r\n\r" +
                    "\n.adgroup \r\n        {\r\n            background-color: #EAEAEA;\r\n            border: 1" +
                    "px solid #CCCCCC;\r\n            border-radius: 3px 3px 3px 3px;\r\n            font-size" +
                    ": 12px;\r\n            margin-bottom: 4px;\r\n            margin-left: 6px;\r\n            " +
                    "margin-top: 4px;\r\n            padding: 2px 6px 2px 4px;   \r\n        }\r\n\r\n.btn:focus {\r" +
                    "\n    outline: medium none !important;\r\n}\r\n\r\n.btn {\r\n    -moz-border-bottom-colors: " +
                    "none;\r\n    -moz-border-image: none;\r\n    -moz-border-left-colors: none;\r\n    -moz-bo" +
                    "rder-right-colors: none;\r\n    -moz-border-top-colors: none;\r\n    background-color: " +
                    "#F5F5F5;\r\n    background-image: -moz-linear-gradient(center top , #FFFFFF, #E6E6E6);" +
                    "\r\n    background-repeat: repeat-x;\r\n    border-color: #CCCCCC #CCCCCC #BBBBBB;\r\n    b" +
                    "order-radius: 4px 4px 4px 4px;\r\n    border-style: solid;\r\n    border-width: 1px;\r\n " +
                    "   box-shadow: 0 1px 0 rgba(255, 255, 255, 0.2) inset, 0 1px 2px rgba(0, 0, 0, 0.05);\r" +
                    "\n    color: #333333;\r\n    cursor: pointer;\r\n    display: inline-block;\r\n    font-siz" +
                    "e: 12px;\r\n    line-height: 14px;\r\n    margin-bottom: 0;\r\n    outline: medium none !i" +
                    "mportant;\r\n    padding: 4px 8px;\r\n    position: relative;\r\n    text-align: center;\r\n  " +
                    "  text-shadow: 0 1px 1px rgba(255, 255, 255, 0.75);\r\n    vertical-align: middle;\r\n " +
                    "   -webkit-user-select: none;  /* Chrome all / Safari all */\r\n    -moz-user-select: no" +
                    "ne;     /* Firefox all */\r\n    -ms-user-select: none;      /* IE 10+ */\r\n    user-s" +
                    "elect: none;          /* Likely future */      \r\n}\r\n\r\n.scanbtn\r\n{\r\n\tfloat: left;\r" +
                    "\n    font-size: 11px;\r\n    height: 10px;\r\n    line-height: 11px;\r\n    white-space: n" +
                    "owrap;\r\n}\r\n\r\n.btnsave\r\n{\r\n\tbackground: url(\"../images/plus.png\") no-repeat scroll" +
                    " left center transparent;\r\n    padding-left: 16px;\r\n}\r\n\r\n.showdetails:focus {\r\n    " +
                    "outline: medium none !important;\r\n}\r\n\r\n.showdetails\r\n{\r\n\t    -moz-border-bottom" +
                    "-colors: none;\r\n    -moz-border-image: none;\r\n    -moz-border-left-colors: none;\r\n  " +
                    "  -moz-border-right-colors: none;\r\n    -moz-border-top-colors: none;\r\n    background" +
                    "-color: #F5F5F5;\r\n    background-image: -moz-linear-gradient(center top , #FFFFFF, #" +
                    "E6E6E6);\r\n    background-repeat: repeat-x;\r\n    border-color: #CCCCCC #CCCCCC #BBBBB" +
                    "B;\r\n    border-radius: 2px 2px 2px 2px;\r\n    border-style: solid;\r\n    border-width" +
                    ": 1px;\r\n    box-shadow: 0 1px 0 rgba(255, 255, 255, 0.2) inset, 0 1px 2px rgba(0, 0, " +
                    "0, 0.05);\r\n    color: #333333;\r\n    cursor: pointer;\r\n    display: inline-block;\r\n" +
                    "    font-size: 11px;\r\n    line-height: 13px;\r\n    margin-bottom: 0;\r\n    outline: me" +
                    "dium none !important;\r\n    padding: 2px 4px;\r\n    position: relative;\r\n    text-alig" +
                    "n: center;\r\n    text-shadow: 0 1px 1px rgba(255, 255, 255, 0.75);\r\n    vertical-align:" +
                    " middle;\r\n\ttext-decoration:none;\r\n}\r\n\r\n.showdetails:hover\r\n{\r\n\ttext-decoration:none" +
                    ";\r\n}\r\n\r\n.smaller{\r\n\t font-size: 12px;\r\n\tborder-radius: 2px 2px 2px 2px;\r\n    line-h" +
                    "eight: 12px;\r\n\tpadding: 3px 4px;\r\n}\r\n\r\n.btn:hover, .btn:active, .btn.active, .btn.dis" +
                    "abled, .btn[disabled] {\r\n    background-color: #E6E6E6;\r\n}\r\n.btn:active, .btn.activ" +
                    "e {\r\n}\r\n.btn:first-child {\r\n}\r\n.btn:hover {\r\n    -moz-transition: background-posit" +
                    "ion 0.1s linear 0s;\r\n    background-color: #E6E6E6;\r\n    background-position: 0 -15" +
                    "px;\r\n    color: #333333;\r\n    text-decoration: none;\r\n}\r\n.btn:focus {\r\n    outlin" +
                    "e: thin dotted #333333;\r\n    outline-offset: -2px;\r\n}\r\n.btn.active, .btn:active {\r" +
                    "\n    background-color: #E6E6E6;\r\n    background-image: none;\r\n    box-shadow: 0 2" +
                    "px 4px rgba(0, 0, 0, 0.15) inset, 0 1px 2px rgba(0, 0, 0, 0.05);\r\n    outline: 0 non" +
                    "e;\r\n}\r\n.btn.disabled, .btn[disabled] {\r\n    background-color: #E6E6E6;\r\n    background" +
                    "-image: none;\r\n    box-shadow: none;\r\n    cursor: default;\r\n    opacity: 0.65;\r\n}" +
                    "\r\n\r\n.even {\r\n    background: none repeat scroll 0 0 #F0F0F0;\r\n}\r\n\r\n.onlinehelp\r\n{   " +
                    "background-color: #EDF2F5;\r\n    border: 1px solid #0084B4;\r\n\tbackground-image: -mo" +
                    "z-linear-gradient(center top , #ffffff, #e6e6e6);\r\n    font-size: 9px;\r\n    font-w" +
                    "eight:normal;\r\n    padding: 2px 3px 1px 3px;\r\n\tborder-radius: 4px;\r\n\tmargin-left:4px;" +
                    "\r\n\tmargin-top:3px;\r\n\tmargin-bottom:2px;\r\n}\r\n\r\n/*BEGIN MARLO*/\r\n\r\n/*Configuration " +
                    "window index table*/\r\n#configtable{ /*Main table*/\r\n\tfont-family:inherit;\r\n\twidth" +
                    ":inherit;\r\n\tborder-collapse:collapse;\r\n}\r\n\r\n#configtable td{ /*All cells within tab" +
                    "le*/\r\n\tfont-size:12px;\r\n\ttext-align:left;\r\n}\r\n\r\n#configtable td.configcategory{ /*O" +
                    "nly cells containing category items*/\r\n\tbackground-image:url(../images/topbar.png);" +
                    "\r\n    background-repeat:repeat-x;\r\n\tpadding:6px;\r\n\tfont-weight:bold;\r\n}\r\n\r\n#configt" +
                    "able td.configtopcategory{ /*Only the cell containing the top category*/\r\n\tbackgroun" +
                    "d-image:url(../images/topbar.png);\r\n    background-repeat:repeat-x;\r\n\tborder-botto" +
                    "m:1px solid #b6b6b6;\r\n\tborder-top:0px solid #DFDFDF;\r\n\tpadding:6px;\r\n\tfont-weight:bo" +
                    "ld;\r\n}\r\n\r\n#configtable a:link{ /*Change behavior of config links*/\r\n\tcolor: #0084B4" +
                    ";\r\n    text-decoration: none;\r\n}\r\n\r\n#configtable a:visited{\r\n\tcolor: #0084B4;\r\n    " +
                    "text-decoration: none;\r\n}\r\n\r\n#configtable a:hover:not(.btn) {\r\n\tcolor: #FF6600;\r\n" +
                    "    text-decoration: underline;\r\n}\r\n\r\n#configtable a:active{\r\n\tcolor: #0084B4;\r\n   " +
                    " text-decoration: none;\r\n}\r\n\r\n/*Configuration window content window*/\r\n\r\ntd#configc" +
                    "ontenttable{ /*Configuration window content cell*/\r\n\tfont-family:inherit;\r\n\tborder" +
                    "-collapse:collapse;\r\n\tfont-size:12px;\r\n\ttext-align:left;\r\n\tborder-width:0px 0px 0p" +
                    "x 0px;\r\n\tborder-style:solid;\r\n\tborder-color:#b6b6b6;\r\n\tborder-top-color:#DFDFDF;" +
                    "\r\n\tmargin-left:5px;\r\n\tpadding:0px;\r\n}\r\n\r\n#withscroll div { /*Add scrollbar to confi" +
                    "guration window content cell*/\r\n\theight:547px;\r\n\toverflow-y:scroll;\r\n}\r\n\r\ntd.config" +
                    "header{ /*Header at top of configuration content*/\r\n\tbackground-image:url(../images/" +
                    "topbar.png);\r\n    background-repeat:repeat-x;\r\n\theight:25px;\r\n\tfont-size:12px;\r\n\tfon" +
                    "t-weight:bold;\r\n\ttext-align:left;\r\n\tcolor:#333333;\r\n\tpadding-left:5px;\r\n\tborder-b" +
                    "ottom:1px solid #b6b6b6;\r\n}\r\n\r\np.configsmallheader{ /*Smaller headers for subcategori" +
                    "es within configuration content*/\r\n\tbackground-color:#33a7d3;\r\n\tfont-size:12px;\r\n" +
                    "\tfont-weight:bold;\r\n\ttext-align:left;\r\n\tcolor:#FFFFFF;\r\n\tpadding:5px;\r\n\tmargin-bott" +
                    "om:0px;\r\n}\r\n\r\n\r\n\r\n/*Scanning Credentials page within configuration*/\r\n.scanningcred" +
                    "entialstable{ /*Credentials table*/\r\n\tfont-family:inherit;\r\n\tborder-collapse:colla" +
                    "pse;\r\n\tborder:1px solid #d6d6d4;\r\n\tmargin-left:35px;\r\n\tmargin-top:10px;\r\n}\r\n\r\n.sca" +
                    "nningcredentialstable td{ /*All cells within table*/\r\n\tfont-size:12px;\r\n\ttext-align" +
                    ":left;\r\n\tborder:0px;\r\n\tpadding:2px 10px;\r\n\theight:35px;\r\n\tcolor:#000000;\r\n}\r\n\r\n." +
                    "scanningcredentialstable tr.problemrow td{ /*Rows with warnings/error messages*/\r\n\tbac" +
                    "kground-color:#FFD5D5;\r\n}\r\n\r\n.scanningcredentialstable th{ /*Only headers within table" +
                    "*/\r\n\tbackground-color:#e1e2dc;\r\n\tfont-size:11px;\r\n\ttext-align:left;\r\n\ttext-transform:" +
                    "uppercase;\r\n\tborder:1px solid #d6d6d4;\r\n\tpadding:2px 10px;\r\n\theight:30px;\r\n\tcolor:#0" +
                    "00000;\r\n\tfont-weight:bold;\r\n}\r\n\r\n.scanningcredentialstable a:link{ /*Change behavior" +
                    " of \"CHANGE\" links in scanning credentials table*/\r\n\tcolor: #0084B4;\r\n    text-deco" +
                    "ration: none;\r\n}\r\n\r\n.scanningcredentialstable a:visited{\r\n\tcolor: #0084B4;\r\n    tex" +
                    "t-decoration: none;\r\n}\r\n\r\n.scanningcredentialstable a:hover{\r\n\tcolor: #FF6600;\r\n    " +
                    "text-decoration: underline;\r\n}\r\n\r\n.scanningcredentialstable a:active{\r\n\tcolor: #0084" +
                    "B4;\r\n    text-decoration: none;\r\n}\r\n\r\n.addnewcred{ /*Add new credential*/\r\n\tfont-fam" +
                    "ily:inherit;\r\n\tborder-collapse:collapse;\r\n\tborder-top:0px;\r\n\tborder-bottom:1px soli" +
                    "d #c2c2c2;\r\n\tborder-left:1px solid #c2c2c2;\r\n\tborder-right:1px solid #c2c2c2;\r\n\tmargin" +
                    "-left:599px;\r\n\tmargin-top:0px;\r\n}\r\n\r\n.addnewcred td{ /*All cells within add new creden" +
                    "tial table*/\r\n\tbackground-color:#e1e2dc;\r\n\tfont-size:12px;\r\n\ttext-align:center;\r\n\tpa" +
                    "dding:2px 10px;\r\n\tborder:0px;\r\n\twidth:65px;\r\n\theight:35px;\r\n}\r\n\r\n/*Configuration co" +
                    "ntent explanation snippets*/\r\n.configexpl{ /*Table housing icon + text*/\r\n\tfont-fam" +
                    "ily:inherit;\r\n\twidth:797px;\r\n\tborder-spacing:0px;\r\n\tmargin:10px;\r\n\tmargin-top:12px;" +
                    "\r\n}\r\n\r\n.configexpl td.explicon{ /*The icon accompanying the explanation*/\r\n\twidth:50p" +
                    "x;\r\n\tbackground-color:#E4E4E4;\r\n\tpadding:10px 0px 10px 12px;\r\n\tborder-radius:10px 0p" +
                    "x 0px 10px;\r\n}\r\n\r\n.configexpl td.expltext{ /*The explanation text*/\r\n\tbackground-col" +
                    "or:#E4E4E4;\r\n\tfont-size:12px;\r\n\ttext-align:left;\r\n\tcolor:#444444;\r\n\tpadding:10px 10px" +
                    " 10px 0px;\r\n\tborder-radius:0px 10px 10px 0px;\r\n\tline-height:20px;\r\n}\r\n\r\n.configexpl1" +
                    "{ /*Explanation text without icon*/\r\n\tfont-family:inherit;\r\n\twidth:797px;\r\n\tmargin:" +
                    "10px;\r\n\tmargin-top:12px;\r\n\tbackground-color:#E4E4E4;\r\n\tfont-size:12px;\r\n\ttext-align:" +
                    "left;\r\n\tcolor:#444444;\r\n\tpadding:10px;\r\n\tborder-radius:10px;\r\n\tline-height:20px;\r\n" +
                    "}\r\n\r\n/*EINDE MARLO*/\r\n\r\n  /*/////////////////////////////////////\r\n ///            G" +
                    "lobal Form          ///\r\n/////////////////////////////////////*/\r\n\r\n\r\ninput[type=" +
                    "\"checkbox\"]:focus {\r\n    box-shadow: none;/* IE Fix */\r\n}\r\nimg {\r\n    border: none;/" +
                    "* IE Fix */\r\n}\r\ninput:focus {\r\n    /*box-shadow: 0 0 1px 1px #2390FC;\r\n    -webkit-box-" +
                    "shadow: none;  No glow effect on chrome*/\r\n    border: solid 1px #2390FC\\9;/* IE8 gl" +
                    "ow hack */ \r\n}\r\nselect:focus {\r\n    box-shadow: 0 0 1px 1px #2390FC;\r\n    -webkit-box-sha" +
                    "dow: none; /* No glow effect on chrome*/\r\n    border: solid 1px #2390FC\\9;/* IE8 glow h" +
                    "ack */ \r\n}\r\n\r\n.ui-dialog-content  {\r\n    max-height: 500px; /* Firstrun wizard fix " +
                    "*/\r\n    /*overflow-y: auto;*/\r\n}\r\n.dummy {\r\n    display: none;\r\n    visibility: hidden" +
                    ";\r\n}\r\ntable input {\r\n    padding: 0;\r\n}\r\n\r\n\r\n\r\n\r\n\r\n\t\r\n\r\n\r\n  /*/////////////////////" +
                    "////////////////////////////////\r\n ///       Start CONFIGURATION       ///\r\n////////" +
                    "/////////////////////////////////////////*/\r\n\r\n\r\n  /* Standard Form Popup  */\r\n.loadi" +
                    "ng {\r\n    background: url(../images/loading.gif) center no-repeat;\r\n    position:fi" +
                    "xed;\r\n    top: 500px;\r\n    left: 500px;\r\n    width: 300px;\r\n    height: 300px;\r\n    z" +
                    "-index: 999999;\r\n}\r\n\r\n\r\n\r\nform.frmConfigPopup input[type=\"text\"] {\r\n    float: left;" +
                    "\r\n    margin-bottom: 5px;\r\n     width: 160px;\r\n}\r\nform.frmConfigPopup input[typ" +
                    "e=\"password\"] {\r\n    float: left;\r\n    margin-bottom: 5px;\r\n     width: 160px;\r\n}\r" +
                    "\nform.frmConfigPopup select {\r\n    float: left;\r\n    margin-bottom: 1px;\r\n    width" +
                    ": 160px;\r\n}\r\nform.frmConfigPopup input[type=\"checkbox\"] {\r\n    float: left;\r\n    t" +
                    "ext-align: left;\r\n    }\r\nform.frmConfigPopup label {\r\n    float: left;\r\n}\r\n\r\n\r\n\r" +
                    "\n\r\n.scanblockcontent {\r\n    float: left;\r\n}\r\n\r\n/* Validation Form */\r\nspan.error {\r\n  " +
                    "  display: block;\r\n    width: auto;\r\n    margin-top: 10px;\r\n    border: none;\r\n  " +
                    "  background: none;\r\n    color: red;\r\n}\r\nlabel.verror {\r\n    background: none;\r\n   " +
                    " color: red;\r\n    border: none;\r\n}\r\ninput.verror, textarea.verror {\r\n    color: r" +
                    "ed !important;\r\n    box-shadow: 0 0 1px 1px red !important;\r\n \r\n    border: solid 1" +
                    "px red \\9 !important;/* IE8 glow hack */ \r\n}\r\n\r\n.ui-dialog-buttonpane .verror {\r\n " +
                    "   max-width: 480px;\r\n    word-wrap: break-word;\r\n}\r\n\r\n#dialog2text {\r\n    max-width" +
                    ": 800px;\r\n    display: inline-block;\r\n    white-space: pre-wrap !important;\r\n    wor" +
                    "d-wrap: break-word;\r\n}\r\n\r\n\r\n/* Standard config table */\r\n.configtable .lock {\r\n    " +
                    "cursor: default;\r\n}\r\n.configtable select {\r\n    width: 150px;\r\n}\r\n.configtable{ " +
                    "\r\n\tfont-family:inherit;\r\n\tborder-collapse:collapse;    \t\r\n    float: left;\r\n    te" +
                    "xt-overflow: ellipsis;\r\n    white-space: nowrap;\r\n\tbox-shadow: 0 1px 2px #888888;\r\n}" +
                    "\r\n\r\n.configtable td{ /*All cells within table*/\r\n\tfont-size:12px;\r\n\ttext-align:lef" +
                    "t;\r\n\tborder:0px;\r\n    padding: 2px;\r\n\theight:18px;\r\n\tborder: 1px solid #b6b6b6;\r\n\r\n" +
                    "}\r\n.configtable tr td form input[type=\'text\'] {\r\n   \r\n    border: none;\t  \r\n\r\n\r\n}" +
                    "\r\n.dataTable tr td form input{ \r\n    border: none;\r\n}\r\n\r\n.configtable .odd{ /*All" +
                    " uneven rows within table*/\r\n\t\r\n\t\r\n}\r\n\r\n.configtable .even{ /*All even rows within " +
                    "table*/\r\n\t\r\n}\r\n\r\n.configtable tr.problemrow td{ /*Rows with warnings/error messages*" +
                    "/\r\n\tbackground-color:#FFD5D5;\r\n}\r\n\r\n.configtable th{ /*Only headers within table*/" +
                    "\r\nbackground-image:url(../images/topbar.png);\r\n    background-size:600px 23px; /* F" +
                    "IX UPDATE FF */\r\n    height: 18px;\r\n\t\r\n\tbackground-position:0 0;\r\n\tborder-bottom:1p" +
                    "x solid #b6b6b6;\r\n\tfont-size:12px;\r\n\ttext-align:left;\r\n\tcolor:#000000;\r\n    pad" +
                    "ding: 2px;\r\n    border: 1px solid #b6b6b6;\r\n}\r\n\r\n.configtable a:link{ /*Change behav" +
                    "ior of \"CHANGE\" links in scanning credentials table*/\r\n\tcolor: #0084B4;\r\n    text-de" +
                    "coration: none;\r\n}\r\n\r\n.configtable a:visited{\r\n\tcolor: #0084B4;\r\n    text-decorati" +
                    "on: none;\r\n}\r\n\r\n.configtable a:hover{\r\n\tcolor: #FF6600;\r\n    text-decoration: unde" +
                    "rline;\r\n}\r\n\r\n.configtable a:active{\r\n\tcolor: #0084B4;\r\n    text-decoration: none;" +
                    "\r\n}\r\n.configtable tr td input{\r\n    display:block; margin: 0 auto;\r\n}\r\n.configtable " +
                    "tr td img{\r\n   display:block; \r\n}\r\n\r\n\r\n/* Schedule part */\r\n.ShowSchedule fieldset{" +
                    "\r\n    width: 150px;\r\n    float: left;\r\n    border: none;\r\n}\r\n.ShowSchedule input{" +
                    "\r\n    float: left; \r\n    margin: 5px; \r\n}\r\n.ShowSchedule label{\r\n    float: left;  " +
                    "\r\n    margin: 2px;\r\n}\r\n\r\n.ShowSchedule select\r\n{\r\n    float: right;\r\n    width: 6" +
                    "0px;\r\n    margin: 2px;\r\n}\r\n\r\n\r\n\r\n\r\n\r\n\r\n\r\n\r\n\r\n\r\n/*Forms content explanat" +
                    "ion snippets*/\r\n\r\n        form#formAddNewRow input[type=\"text\"] {\r\n            " +
                    "float: left;\r\n            margin-bottom: 5px;\r\n            width: 70%;\r\n        }" +
                    "\r\n        form#formAddNewRow select {\r\n            float: left;\r\n            margin" +
                    "-bottom: 5px;\r\n            width: 70%;\r\n        }\r\n        form#formAddNewRow input" +
                    "[type=\"checkbox\"] {\r\n            float: left;\r\n            text-align: left;\r\n       " +
                    "     \r\n        }\r\n        form#formAddNewRow label {\r\n            float: left;\r\n   " +
                    "         width: 25%;\r\n        }\r\n        .add_row {\r\n            float: right;\r\n " +
                    "           height: 30px;\r\n        }\r\n\r\n.addInput input {\r\n    background-color: tr" +
                    "ansparent;\r\n    border: none;\r\n    margin: 0;\r\n    padding: 0;\r\n}\r\n.addInput  sele" +
                    "ct{\r\n    background-color: transparent;\r\n    border: none;\r\n    margin: 0;\r\n    pa" +
                    "dding: 0;\r\n}\r\n.datatablerowhighlight input{\r\n    *border: solid 1px #2390FC; /* IE 7" +
                    "-6 nofocus */\r\n }\r\n         \r\n\r\n\r\n/*Configuration Master */\r\n\r\n.configexpl{ /*Tab" +
                    "le housing icon + text*/\r\n\tmargin-top:12px;\r\n    float: left;\r\n    background-colo" +
                    "r:#E4E4E4;\r\n\tpadding:2px 2px 2px 2px;\r\n\tborder-radius:10px 10px 10px 10px;\r\n}\r\n.config" +
                    "explLink {\r\n    float: left;\r\n    width: 36px;\r\n    height: 100%;\r\n    margin: 20px;\r" +
                    "\n    margin-left: 2px;\r\n}\r\n.configexpl p{ /*The explanation text*/\r\n\tfont-size:12px" +
                    ";\r\n\ttext-align:left;\r\n\tcolor:#4F4F4F;\r\n\tline-height:20px;\r\n}\r\n.configexpl img {\r\n  " +
                    "  float: left;\r\n   \r\n}\r\n\r\n\r\n\r\n\r\n\r\n\r\n\r\n\r\n\r\n/* ScanningCredentials.aspx " +
                    "*/\r\n\r\n.addnewcred{ /*Add new credential*/\r\n\tborder-bottom:1px solid #c2c2c2;\r\n\tbord" +
                    "er-left:1px solid #c2c2c2;\r\n\tborder-right:1px solid #c2c2c2;\r\n\tmargin-top:0px;\r\n    mar" +
                    "gin-right: 14px;\r\n    float: left;\r\n    display: block;\r\n    width:65px;\r\n\theight:25" +
                    "px;\r\n    background-color: #e1e2dc;\r\n    text-align: center;\r\n    padding: 10px 10" +
                    "px 0px 10px;\r\n\r\n}\r\n\r\n.credentialType {text-indent: -16000px;}\r\n.credentialType[title" +
                    "=\"Windows\"]{background: url(\"");
            // PathPrefix() is written raw between url(" and images/..., so the final URL is prefix
            // plus image path; a prefix of /app/ would give url("/app/images/<name>16.png"). __w
            // and @__w name the same parameter, since @ only marks a verbatim identifier. Nothing
            // escapes the value, so it must not contain a double quote.
            __w.Write(LS.General.PathPrefix());
            // Finishes the first icon rule, then opens the SNMP credential-type rule up to url(",
            // leaving the start of its path to the next PathPrefix() call.
            @__w.Write("images/Windows16.png\") no-repeat center;}\r\n.credentialType[title=\"SNMP\"]{back" +
                    "ground: url(\"");
            // Same pattern: this prefix starts the SNMP icon's URL. PathPrefix() is called again
            // for each icon rather than kept in a local.
            __w.Write(LS.General.PathPrefix());
            // Closes the SNMP rule and opens the SSH one up to its url(".
            @__w.Write("images/SNMP16.png\") no-repeat center;}\r\n.credentialType[title=\"SSH\"]{background" +
                    ": url(\"");
            // Prefix for the SSH icon URL.
            __w.Write(LS.General.PathPrefix());
            // Closes the SSH rule and opens the next credential-type rule up to its url(".
            @__w.Write("images/SSH16.png\") no-repeat center;}\r\n.credentialType[title=\"VMware\"]{background" +
                    ": url(\"");
            // Prefix for that credential type's icon URL.
            __w.Write(LS.General.PathPrefix());
            // Closes that rule and opens the SSHCertificate rule up to url(".
            @__w.Write("images/VMware16.png\") no-repeat center;}\r\n.credentialType[title=\"SSHCertificate" +
                    "\"]{background: url(\"");
            // Prefix for the SSHCertificate icon, the last of the five credential-type icons.
            __w.Write(LS.General.PathPrefix());
            // Closes the last icon rule and continues with fixed CSS: credential blocks and
            // sortable lists (items not marked ui-state-disabled get a move cursor and yellow
            // hover), the selection table, server tabs, dashboard widgets and drag cursors, the
            // top bar at z-index 900, tab and config headers, .grtop and #navLeft. It stops inside
            // #userdetailsdiv after height: 125px, leaving padding, border and shadow to the
            // branch below.
            @__w.Write("images/SSHCertificate16.png\") no-repeat center;}\r\n\r\n.configTableWrap {\r\n    floa" +
                    "t: left;\r\n    width: 100%;\r\n    padding-top: 20px;\r\n}\r\n#CredentialsTable_info {\r\n  " +
                    "  visibility: hidden;\r\n}\r\n\r\n\r\n\r\n/* CREDENTIALS SORTABLE*/\r\n\r\n.CredentialBlock {\r\n  " +
                    "  width: 160px;\r\n    display: inline-block;\r\n    *display: inline;/*IE FIX*/\r\n    ver" +
                    "tical-align: top;   \r\n    border-collapse: collapse;\r\n    margin: 0px;\r\n   \r\n\r\n}\r" +
                    "\n/*credentials widget*/ \r\n.litypeimg {\r\n    float: left;\r\n    margin-top: 2px;\r\n}" +
                    "\r\n.CredentialBlock .liText\r\n{\r\n    float: left;\r\n    padding: 0px;\r\n    margin: 0" +
                    "px;\r\n    width:200px;  \r\n    overflow: hidden;\r\n    white-space: nowrap;\r\n    tex" +
                    "t-overflow: ellipsis;\r\n    font-size: 11px;\r\n    padding-left: 5px;\r\n    padding-" +
                    "top: 2px; \r\n    font-size: 11px;\r\n    height: 12px;\r\n    padding: 1px;\r\n    display" +
                    ": inline;\r\n    \r\n    \r\n}\r\n\r\nli.ui-state-disabled {\r\n    width: 96%;\r\n}\r\n.addCreden" +
                    "tial {\r\n    float: right;\r\n}\r\n.SortCredentialList li {\r\n    opacity: 1;\r\n    borde" +
                    "r: none;\r\n}\r\n.SortCredentialList { list-style-type: none; margin: 0; padding: 0; }\r" +
                    "\n.SortCredentialList li {  height: 10px; }\r\n.SortCredentialList li span { position:" +
                    " absolute; margin-left: -12px; }\r\n.SortCredentialList li:not(.ui-state-disabled):ho" +
                    "ver \r\n{\r\n   background-color: #FBEC88; \r\n    \r\n}\r\n.SortCredentialList li:not(.ui-stat" +
                    "e-disabled) {\r\n    cursor: move;\r\n}\r\n.liDelete {\r\n    float: right;\r\n    margin-lef" +
                    "t: 10px;\r\n}\r\n.CredentialBlock img\r\n{\r\n    float: left;\r\n    display:block;\r\n}\r\n.liD" +
                    "elete {\r\n    float: right;\r\n    margin-left: 10px;\r\n}\r\n.CredentialBlock ul li\r\n{\r\n    h" +
                    "eight: 10px;    \r\n    padding: 3px;\r\n  \r\n   \r\n}\r\n.CredentialBlock h5 {\r\n    text-alig" +
                    "n: center;\r\n    text-transform: uppercase;\r\n    padding-top: 2px;\r\n    padding-right" +
                    ": 10px;\r\n    padding-bottom: 2px;\r\n    padding-left: 10px;\r\n    margin: 0px;        \r" +
                    "\n    background-image: url(\"../images/bgtop.png\");\r\n    border-bottom: 1px solid #CC" +
                    "CCCC;   \r\n    border-top: 0 none;\r\n    font-size: 10px;\r\n    font-weight: bold;\r\n}\r\n." +
                    "removeIpRange {\r\n    float: right;\r\n}.removeDomain {\r\n     float: right;\r\n }\r\n.moveD" +
                    "own {\r\n    float: right;\r\n}\r\n.moveUp {\r\n    float: right;\r\n}\r\n\r\n\r\n\r\n\r\n\r\n\r\n\r\n\r\n\r" +
                    "\n\r\n\r\n\r\n\r\n\r\n\r\n/* SELECT Table popup */\r\n.selecttable {\r\n    cellspacing: 0;\r\n" +
                    "    cellpadding: 0;\r\n    border: none;\r\n    padding: 0;   \r\n\tborder-spacing: 0;\r\n  " +
                    "  width: 100%;\r\n}\r\n.selecttable tr {\r\n    cursor: pointer;\r\n    height: 12px;   \r" +
                    "\n}\r\n\r\n.selecttable tr.selected {\r\n    background: Highlight;\r\n    color: HighlightT" +
                    "ext;\r\n}\r\n\r\n\r\n\r\n\r\n\r\n\r\n  /*/////////////////////////////////////\r\n ///      Confi" +
                    "g/ScanServer.aspx     ///\r\n/////////////////////////////////////*/\r\n\r\n\r\n\r\n.select" +
                    "edServertab {\r\n    color: red;\r\n}\r\n.selectedServertab a\r\n{\r\n    color: red;\r\n}\r\n\r\n" +
                    "\r\n\r\n#configtable td.active{\r\n\tbackground-color:#e1f3f8;\r\n}\r\n#configtable td.acti" +
                    "ve a{\r\n\tcolor: #FF6600;\r\n    text-decoration: underline;\r\n}\r\n\r\n\r\n\r\n        .dataTab" +
                    "les_info {\r\n            visibility: hidden;\r\n            display: none;\r\n        }" +
                    "\r\n        .scanningcredentialstable {\r\n            min-width: 200px;\r\n        }" +
                    "\r\n\r\n        #frmServerOptions fieldset {           \r\n            float: left;\r\n     " +
                    "    }\r\n         .scanningblock {\r\n             float: left;\r\n             padding" +
                    "-right: 25px;\r\n            \r\n         }\r\n         \r\n         \r\n         \r\n      " +
                    "   \r\n         \r\n.ui-dialog {\r\n    border-top: none;\r\n    padding: 0px;\r\n}\r\n#SelectSe" +
                    "rverTab {\r\n    margin-top: 5px;\r\n    float: left;\r\n    border-bottom: 1px solid #CC" +
                    "CCCC;\r\n    height: 21px;\r\n    \r\n}\r\n\r\n\r\n/* DIALOG CUSTOMALERT */\r\n#DialogLoader2 span {" +
                    "\r\n    white-space: nowrap;\r\n}\r\n\r\n\r\n\r\n/* Default.aspx */\r\n\r\n\r\n        /* IE7 widge" +
                    "t top fix !!! */\r\n        .box_top\r\n{\r\n    height: 26px;\r\n    line-height: 26px;" +
                    "\r\n    border-left: 1px solid #D4D2D2;\r\n    border-right: 1px solid #D4D2D2;\r\n    ba" +
                    "ckground: url(../images/boxb.png) repeat-x;\r\n    overflow: hidden;\r\n}\r\n.box_top div" +
                    " {\r\n    float: left;\r\n    width: 20px;\r\n    height: 20px;\r\n    margin-top: 5px;\r\n}\r" +
                    "\n.box_top span {\r\n    float: left;\r\n    max-width: 66%;\r\n    max-height: 30px;\r\n   " +
                    "  overflow: hidden;\r\n     white-space: nowrap;\r\n    text-overflow: ellipsis;\r\n}" +
                    "\r\n.box_top span img\r\n{\r\n    margin-top: 5px;\r\n    margin-right: 5px;\r\n}\r\n.box_to" +
                    "p img\r\n{\r\n    top: 0px;    \r\n}       \r\n        #body\r\n        {\r\n            backg" +
                    "round: #333333;\r\n            width: 100%;\r\n        }\r\n        .main\r\n        {" +
                    "\r\n            float: left;\r\n            width: 100%;\r\n        }\r\n        .drop" +
                    "\r\n        {\r\n            border: 1px dotted black;\r\n            margin: 7px 0px;\r" +
                    "\n            width: 100%;\r\n        }\r\n        .widgets\r\n        {\r\n            " +
                    "float: left;\r\n            margin: 11px 0px;\r\n            width: 120px;\r\n        }" +
                    "\r\n        #listDiv\r\n        {\r\n            margin-top: -15px;\r\n            wid" +
                    "th: 600px;\r\n        }\r\n        #navlist li\r\n        {\r\n            display: inline" +
                    ";\r\n            list-style-type: none;\r\n            padding-right: 20px;\r\n        " +
                    "} \r\n        .drag a, .drag img {\r\n            /*cursor: url(../images/openhand.cur)" +
                    " , move !important;*/\r\n            cursor: url(../images/openhand.cur), move !import" +
                    "ant;\r\n        }\r\n        .ui-draggable-dragging a, .ui-draggable-dragging img {\r" +
                    "\n            cursor: url(../images/closedhand.cur), move !important;\r\n        }\r\n   " +
                    "     .drag a:active {\r\n             cursor: url(../images/closedhand.cur), move !im" +
                    "portant;\r\n        }\r\n        \r\n        \r\n.widgetssavebutton {\r\n    background: url" +
                    "(../images/save11.gif) no-repeat left;  \r\n    background-color: #F5F5F5;\r\n    backgr" +
                    "ound-image: -moz-linear-gradient(center top , #FFFFFF, #E6E6E6), url(../images/save11.g" +
                    "if) no-repeat left;\r\n    background-repeat: no-repeat;\r\n    background-position: 5px " +
                    "7px;\r\n    border-color: #CCCCCC #CCCCCC #BBBBBB;\r\n    border-radius: 4px 4px 4px 4px" +
                    ";\r\n    border-style: solid;\r\n    border-width: 1px;\r\n    box-shadow: 0 1px 0 rgba(255" +
                    ", 255, 255, 0.2) inset, 0 1px 2px rgba(0, 0, 0, 0.05);\r\n    cursor: pointer;\r\n    di" +
                    "splay: inline-block;\r\n    font-size: 12px;\r\n    line-height: 14px;\r\n    margin-bott" +
                    "om: 0;\r\n    outline: medium none !important;\r\n    padding: 4px 8px 4px 20px;\r\n    p" +
                    "osition: relative;\r\n    text-align: center;\r\n    text-shadow: 0 1px 1px rgba(255, 255" +
                    ", 255, 0.75);\r\n    vertical-align: middle;\r\n    color: #0084B4;\r\n}\r\n        \r\n      " +
                    "  \r\n.widgetssavebutton:hover {\r\n\r\n    color: black;\r\n}\r\n\r\n/* EVENTHEADER OVERFLOW */" +
                    "\r\n.eventheader {\r\n    white-space: nowrap;\r\n    text-overflow: ellipsis;\r\n    overflo" +
                    "w: hidden;\r\n}\r\n\r\n\r\n        .sml {\r\n            white-space: nowrap;\r\n        }" +
                    "\r\n        a {\r\n            white-space: nowrap;\r\n        }\r\n        #minwidth {" +
                    "\r\n\tmin-width: 1000px;\r\n    width: 100%;\r\n    float: left;\r\n    \r\n}\r\n#MenuLeftBuff" +
                    "er {\r\n\twidth: 130px;\r\n\theight: 500px;\r\n\tfloat: left;\r\n}\r\n\r\n\r\n\r\n/* Configmaster " +
                    "*/\r\n\r\n\r\n\r\n        .configtable {\r\n            background-color: white;\r\n     " +
                    "   }\r\n\r\n        .configtable td {\r\n            cursor: default;\r\n        }\r\n     " +
                    "   .configtable td[title=\"Click to edit\"]:hover {\r\n            color: #FF6600;" +
                    "\r\n            cursor: text;\r\n        }     \r\n        \r\n      \r\n        \r\n       " +
                    " .configtable select {\r\n            width:100px;font-size:10px;\r\n        }\r\n       " +
                    " \r\n        .configtable label.verror {\r\n            position: absolute;\r\n         " +
                    "   border: 1px dashed red;\r\n            background-color: white;\r\n            mar" +
                    "gin-top: 5px;\r\n            padding: 3px;\r\n            z-index: 800;\r\n        }" +
                    "\r\n        .configtable form\r\n        {\r\n            margin: 0px;\r\n            pa" +
                    "dding: 0px;\r\n            border: 0px;\r\n            top: 0px;           \r\n          " +
                    "  float: left;\r\n            width: 100%;\r\n            height: 100%;\r\n            \r" +
                    "\n                              \r\n        }\r\n        .configtable label.tooltip {" +
                    "\r\n            position: absolute;     \r\n            \r\n            border: 1px dash" +
                    "ed grey;\r\n            background-color: yellow;\r\n            color: black;        " +
                    "   \r\n           \r\n             margin-top: 5px;\r\n         \r\n            padding:" +
                    " 3px;\r\n            z-index: 799;            \r\n            opacity: 0.8;\r\n            " +
                    "\r\n            \r\n        }\r\n\r\n        \r\n        \r\n        \r\n        \r\n        .con" +
                    "figtable .sorting {\r\n            cursor: pointer;           \r\n            -webkit-to" +
                    "uch-callout: none;\r\n        -webkit-user-select: none;\r\n        -khtml-user-select:" +
                    " none;\r\n        -moz-user-select: none;\r\n        -ms-user-select: none;\r\n       " +
                    " user-select: none;\r\n\r\n        }\r\n        .configtable .sorting_asc {\r\n             " +
                    "          cursor: pointer;           \r\n            -webkit-touch-callout: none;\r\n   " +
                    "     -webkit-user-select: none;\r\n        -khtml-user-select: none;\r\n        -moz-use" +
                    "r-select: none;\r\n        -ms-user-select: none;\r\n        user-select: none; \r\n   " +
                    "     }\r\n          .configtable .sorting_desc {\r\n                        cursor: poin" +
                    "ter;           \r\n            -webkit-touch-callout: none;\r\n        -webkit-user-sele" +
                    "ct: none;\r\n        -khtml-user-select: none;\r\n        -moz-user-select: none;\r\n     " +
                    "   -ms-user-select: none;\r\n        user-select: none;\r\n        }\r\n\r\n        \r\n\r\n\r\n    " +
                    "    /* TOP BAR */\r\n\r\n        #navigationTop {\r\n            position: fixed;\r\n   " +
                    "         top: 0px;\r\n            left: 0px;\r\n            background-image: url(\"../im" +
                    "ages/topbar.png\");\r\n            background-repeat: repeat-x;\r\n            height: 4" +
                    "0px;\r\n            width: 100%;\r\n            z-index: 900;\r\n            \r\n        }" +
                    "\r\n        #navigationTopContent {\r\n            height: 30px;\r\n            width: 100" +
                    "%;\r\n            position: fixed;\r\n            top: 0px;\r\n            left: 0px;\r\n     " +
                    "   }\r\n\r\n.tabheader {\r\n   \r\n   \r\n    background-color: white;\r\n    border: 1px sol" +
                    "id #B6B6B6;\r\n    border-top: none;\r\n    z-index: 300; \r\n    font-size:12px;\r\n    " +
                    "font-weight:bold;\r\n    text-align:left;\r\n    padding:6px 5px;\t\r\n    width: 100%;\r\n" +
                    "\tdisplay:table-cell;\r\n    left: 0px;\r\n    position: static;\r\n    border-right: none;" +
                    "\r\n    height: 16px;\r\n    top: 0px;\r\n    background-image:url(../images/topbar.png);" +
                    "\r\n    background-repeat:repeat-x;\r\n\t\r\n}\r\n\r\n.configheader {\r\n   \r\n    position: fix" +
                    "ed;\r\n    top: 37px;\r\n    left: 150px;\r\n    background-color: white;\r\n    border: 1p" +
                    "x solid #B6B6B6;\r\n    border-top: none;\r\n    z-index: 300; \r\n    height:17px;\r\n   " +
                    " font-size:12px;\r\n    font-weight:bold;\r\n    text-align:left;\r\n\r\n    padding:5px 5p" +
                    "x;\t\r\n    width: 100%;\r\n    display: none;\r\n}\r\n\r\n\r\n/* MAIN */\r\n    .grtop {\r\n\twidth:" +
                    " 100%;\r\n\tposition:absolute;\r\n\tposition: fixed;\r\n    top: 0;\r\n\tz-index:98;\r\n\tmin-wid" +
                    "th: 950px;\r\n\tpadding: 0px;\r\n\t  margin: 0px;\r\n    }\r\n    \r\n        /* MENU LEFT*" +
                    "/\r\n    #navLeft {\r\n\twidth: inherit;\r\n\tposition: fixed;\r\n\t\tleft: 0px;\r\n\tbackground-" +
                    "color:  #F6F6F6;\r\n\tz-index:900;\r\n\twidth: 130px;\r\n    }\r\n\r\n    #userdetailsdiv {\r\n  " +
                    "      background: none repeat scroll 0 0 #FFFFFF;\r\n        position: absolute;\r\n    " +
                    "    text-align: left;\r\n        z-index: 1002;\r\n        width: 350px;\r\n        hei" +
                    "ght: 125px;\r\n        ");
            // Modern: the user panel gets 16px side and top padding (none at the bottom), a 6px
            // rounded border and vertical scrolling, so with its fixed 350 by 125px box longer
            // content scrolls instead of spilling out.
            if (LS.Utility.ApplicationProperties.IsUiModernizationEnabled()) {
                @__w.Write("\r\n            padding: 16px 16px 0px 16px;\r\n            font-family: \'Inter" +
                        "\';\r\n            font-style: normal;\r\n            font-weight: 400;\r\n         " +
                        "   color: var(--global-neutral-100);\r\n            border: 1px solid var(--globa" +
                        "l-neutral-30);\r\n            box-shadow: 0px 10px 30px rgba(176, 178, 181, 0.2);\r" +
                        "\n            border-radius: 6px;\r\n            overflow-x: hidden;\r\n            " +
                        "overflow-y: auto;\r\n        ");
            }
            else {
                // Classic: uniform 10px padding, grey #BEBEBE border and a small drop shadow.
                @__w.Write("\r\n            padding: 10px;\r\n            border: 1px solid #BEBEBE;\r\n     " +
                        "       box-shadow: 0 2px 4px rgba(0, 0, 0, 0.2);\r\n        ");
            }
            // Closes #userdetailsdiv right after either branch, so both branches must only add
            // declarations and never close the rule themselves.
            @__w.Write("\r\n    }\r\n\r\n    ");
            // Modern-only user panel helpers. The divider's margin 12px -16px with width 382px
            // spans the full padded width: 350 content plus 16 + 16 padding = 382. The actions
            // strip starts 16px left of the content and pads 16px back in, so its 366px width plus
            // 16px padding also covers 382px.
            if (LS.Utility.ApplicationProperties.IsUiModernizationEnabled()) {
                @__w.Write("\r\n        #userdetailsdiv > form > * {\r\n            float: left;\r\n        " +
                        "}\r\n        .userdetailsDivider {\r\n            height: 0px;\r\n            border-t" +
                        "op: 1px solid var(--global-neutral-30);\r\n            margin: 12px -16px;\r\n      " +
                        "      width: 382px;\r\n            float: left;\r\n        }\r\n        #userdetails" +
                        "div label {\r\n            margin-right: 20px;\r\n        }\r\n        .userdetail" +
                        "sActions {\r\n            margin: 14px 0px 0px -16px;\r\n            padding: 12px 0" +
                        "px 12px 16px;\r\n            background: var(--global-neutral-10);\r\n            width" +
                        ": 366px;\r\n        }\r\n        .userdetailsButton {\r\n            padding: 5px 8px;" +
                        "\r\n            background: var(--global-neutral-10);\r\n            border: 1px solid " +
                        "var(--global-neutral-60);\r\n            border-radius: 4px;\r\n            color: var" +
                        "(--global-neutral-80) !important;\r\n            float: left;\r\n            margin-" +
                        "right: 8px;\r\n            margin-bottom: 8px;\r\n        }\r\n        .userdetailsBut" +
                        "ton:hover {\r\n            text-decoration: none;\r\n            background: var(--glo" +
                        "bal-neutral-30);\r\n            color: var(--global-neutral-80);\r\n        }\r\n   " +
                        "     #custlogout {\r\n            padding: 5px 8px;\r\n            background: var(--g" +
                        "lobal-neutral-90);\r\n            border-radius: 4px;\r\n            color: var(--glo" +
                        "bal-white-100);\r\n            float: left;\r\n        }\r\n        #custlogout:hover" +
                        " {\r\n            text-decoration: none;\r\n            background: var(--global-neut" +
                        "ral-100);\r\n        }\r\n    ");
            }
            // Fixed CSS: widget tables with fixed layout and wrapping, feed item styles, prev/next
            // pager buttons whose image offset differs per browser (a high-contrast media query
            // and an @supports test each set their own margin-top), html.noscroll, font fallbacks,
            // the info balloon, Mso* paragraph resets and multi-file upload labels. Ends with a
            // rule removing underlines from the five notification link classes.
            @__w.Write("\r\n    \r\n    /* WIDGET IP LOCATION BUGFIX */\r\n         .iploctable td{  \r\n       whi" +
                    "te-space: normal;\r\n             vertical-align: top;\r\n    }\r\n    .iploctable{\r\n  " +
                    "  table-layout:fixed;\r\n\tborder-collapse: collapse;\r\n    }\r\n        .iploctable td " +
                    "a{     \r\n    white-space: normal;\r\n      word-wrap: break-word;\r\n    }\r\n.iploctable t" +
                    "d img\r\n{\r\n    margin-top: 5px;\r\n  \r\n    }\r\n    \r\n    /* WIDGET SECURITY LAYOUT PE" +
                    "RFORMANCE FIX*/\r\n      .secrsstable td{  \r\n    overflow: hidden;\r\n    text-overfl" +
                    "ow: ellipsis;\r\n  \r\n    }\r\n    .secrsstable{\r\n    table-layout:fixed;\r\n\tborder-col" +
                    "lapse: collapse;\r\n    }\r\n    \r\n    .secfeeddate {\r\n        color: grey;\r\n        fo" +
                    "nt-size: 10px;\r\n        float: right;\r\n    }\r\n    \r\n        /* WIDGET  widget2table " +
                    "BUGFIX */\r\n.widget2table td{  \r\n\r\n    white-space: normal;\r\n    vertical-align: top;" +
                    "\r\n}\r\n    \r\n    .widget2table td a{     \r\n    white-space: normal;\r\n        word-" +
                    "wrap: break-word;\r\n    }\r\n.widget2table td img\r\n{\r\n    margin-top: 5px;\r\n  \r\n    }" +
                    "\r\n    .widget2table{\r\n    table-layout:fixed;\r\n\tborder-collapse: collapse;\r\n    }\r" +
                    "\n    \r\n    \r\n    .twitt a {\r\n       \r\n       \r\n   }\r\n   .twitat {\r\n       color: " +
                    "#999999;\r\n   }\r\n   .twitat:hover\r\n   {\r\n       text-decoration: none;\r\n       colo" +
                    "r: #767676;\r\n   }\r\n\r\n   .twitt a:hover>.twitat {\r\n       color: #767676;\r\n        " +
                    "text-decoration: none;\r\n   }\r\n   .twitt {\r\n       border-bottom: 1px solid #cfcfcf;" +
                    "\r\n       min-height: 40px;\r\n       \r\n   }\r\n   a.twituser {\r\n          font-size: 14" +
                    "px;\r\n        line-height: 16px;\r\n       font-weight: bold;\r\n       color: black;\r\n" +
                    "   }\r\n\r\n    #reptablewrapper {\r\n        background-color: white;\r\n    }\r\n    \r\n    /* p" +
                    "revbtn & nextbtn */\r\n    \r\n    a.prevbtn, a.nextbtn {\r\n        text-decoration: non" +
                    "e;\r\n       -moz-border-bottom-colors: none;\r\n        -moz-border-left-colors: none;" +
                    "\r\n        -moz-border-right-colors: none;\r\n        -moz-border-top-colors: none;\r" +
                    "\n        background-color: #F5F5F5;\r\n        background-image: -moz-linear-gradient" +
                    "(center top , #FFFFFF, #E6E6E6);\r\n        background-repeat: repeat-x;\r\n        borde" +
                    "r-color: #CCCCCC #CCCCCC #BBBBBB;\r\n        border-image: none;\r\n        border-radius" +
                    ": 4px 4px 4px 4px;\r\n        border-style: solid;\r\n        border-width: 1px;\r\n       " +
                    " box-shadow: 0 1px 0 rgba(255, 255, 255, 0.2) inset, 0 1px 2px rgba(0, 0, 0, 0.05);\r\n " +
                    "       cursor: pointer;\r\n        display: inline-block;\r\n        font-size: 12px;\r\n  " +
                    "      line-height: 12px;\r\n        margin-bottom: 0;\r\n        outline: medium none !" +
                    "important;\r\n        padding: 4px 5px 3px 6px;\r\n        position: relative;\r\n        t" +
                    "ext-align: center;\r\n        text-shadow: 0 1px 1px rgba(255, 255, 255, 0.75);\r\n       " +
                    " vertical-align: middle;\r\n        white-space: nowrap;\r\n        font-weight: bold;" +
                    "\r\n        margin-top: -4px;\r\n    }\r\n    \r\n    a.prevbtn img, a.nextbtn img {\r\n     " +
                    "   margin-top: -9px;\r\n        margin-top: -1px \\9;\r\n        *margin-top: 0px;\r\n" +
                    "    }\r\n    @media all and (-ms-high-contrast:none)\r\n     {\r\n     *::-ms-backdrop, a" +
                    ".prevbtn img, a.nextbtn img { margin-top: -2px; } /* IE11 */\r\n     }\r\n    \r\n    . ie10" +
                    " a.nextbtn img, . ie10 a.prevbtn img {\r\n        margin-top: -1px;\r\n\t}\r\n    \r\n    @sup" +
                    "ports (-ms-ime-align:auto) {\r\n        a.prevbtn img, a.nextbtn img { margin-top: -2px" +
                    "; } /* Edge */\r\n    }\r\n    \r\n    a.prevbtn:hover, a.nextbtn:hover {\r\n        backgroun" +
                    "d-color: #E6E6E6;\r\n        -moz-transition: background-position 0.1s linear 0s;\r\n  " +
                    "      background-color: #E6E6E6;\r\n        background-position: 0 -15px;\r\n        co" +
                    "lor: #333333;\r\n        text-decoration: none;\r\n    }\r\n    \r\n    a.prevbtn.disabled, " +
                    "a.nextbtn.disabled {\r\n        background-color: #E6E6E6;\r\n        background-image: " +
                    "none;\r\n        box-shadow: none;\r\n        cursor: default;\r\n        opacity: 0.65;" +
                    "\r\n        color: #808080;\r\n    }\r\n    \r\n    a.prevbtn.disabled:hover, a.nextbtn.disa" +
                    "bled:hover {\r\n        color: #555;\r\n        cursor: default;\r\n    }\r\n    \r\n    html.n" +
                    "oscroll\r\n    {\r\n        position: fixed; \r\n        overflow-y: scroll;\r\n        wi" +
                    "dth: 100%;\r\n    }\r\n    \r\n    .unicodefont {\r\n        font-family: Lucida Sans Unic" +
                    "ode, Arial Unicode MS, Arial;\r\n    }\r\n    .unicodefont:not(#foo) {\r\n        font-fa" +
                    "mily: Arial,sans-serif;\r\n    }\r\n    \r\n    #infoBalloon ul{\r\n        margin-left: 20" +
                    "px;\r\n        padding: 0px;\r\n    }\r\n    #infoBalloon {\r\n        max-width: 300px; " +
                    "\r\n        position: fixed; \r\n        z-index:1001; \r\n        background-color: whi" +
                    "te; \r\n        border: 1px solid #DFDFDF;\r\n        box-shadow: 2px 2px 6px #C2C2C2;" +
                    "\r\n        border-radius: 3px;\r\n    }\r\n\t\r\n\t p.MsoNormal, li.MsoNormal, div.MsoNormal\r" +
                    "\n\t{\r\n\t    margin:0cm;\r\n\t    margin-bottom:.0001pt;\r\n\t}\r\n\r\n    p.MsoListParagraph" +
                    ", li.MsoListParagraph, div.MsoListParagraph\r\n\t{\r\n\t    margin-top:0in;\r\n\t    margin" +
                    "-right:0in;\r\n\t    margin-bottom:0in;\r\n\t    margin-left:.5in;\r\n\t    margin-bottom:." +
                    "0001pt;\r\n\t}\r\n\t\r\n\t.MultiFile-label a {\r\n\t    background: url(\"../images/delete16.pn" +
                    "g\") no-repeat;\r\n        text-indent: -9999px;\r\n\t    width: 16px;\r\n\t    height: 16p" +
                    "x;\r\n\t    display: block;\r\n\t    overflow: hidden;\r\n\t    float: left;\r\n\t    margin-r" +
                    "ight: 5px;\r\n\t    margin-top: 5px;\r\n\t    margin-left: 5px;\r\n        opacity: 0.8" +
                    "0;\r\n\t}\r\n    \r\n    .MultiFile-label a:hover {\r\n        opacity: 0.90;\r\n    }\r\n    " +
                    "\r\n    .MultiFile-label span {\r\n        display: block;\r\n        background-color: " +
                    "#edf2f5;\r\n        border: 1px solid #b1c6f5;\r\n        border-radius: 3px;\r\n        " +
                    "color: #000000;\r\n        font-family: Arial,Helvetica,sans-serif;\r\n        font-si" +
                    "ze: 12px;\r\n        padding: 4px 5px 0 4px;\r\n        height: 20px;\r\n        max-width:" +
                    " 250px;\r\n        white-space: nowrap;\r\n        text-overflow: ellipsis;\r\n        ove" +
                    "rflow: hidden;\r\n    }\r\n\r\n    .MultiFile-label {\r\n        margin-top: 5px;\r\n    }    " +
                    "\r\n\r\n    .MultiFile-label:last-child {\r\n        margin-bottom: 5px;\r\n    }\r\n    \r\n  " +
                    "  .MultiFile-label span b {\r\n        font-weight: 100;\r\n        overflow: hidden;\r" +
                    "\n        text-overflow: ellipsis;\r\n        max-width: 175px;\r\n        white-space: " +
                    "nowrap;\r\n        margin-left: 3px;\r\n    }\r\n    \r\n    @media screen and (-webkit-min-de" +
                    "vice-pixel-ratio:0)\r\n    { \r\n        .MultiFile-applied {\r\n            position: abs" +
                    "olute;\r\n            top: -10000000px;\r\n        }\r\n    }\r\n\r\n    /* helpdesk notifica" +
                    "tions */\r\na.notifications, a.unassignedtickets, a.eventreminders, a.warningsFeaturesInfo," +
                    " a.scanservernotifications\r\n    {\r\n        text-decoration: none;\r\n    }\r\n\r\n    ");
            // Classic only: notification links become 200px rounded boxes with white text over a
            // repeating bar image. This background URL is a fixed root-relative path,
            // /images/bar1.png, rather than one built with PathPrefix() like the icon URLs.
            if ((LS.Utility.ApplicationProperties.IsUiModernizationEnabled() == false)) {
                @__w.Write("\r\n        .notifications, .unassignedtickets, .eventreminders, .warningsFeaturesI" +
                        "nfo, .scanservernotifications\r\n        {\r\n            color: #ffffff; \r\n      " +
                        "      border-radius: 5px;  \r\n            border: 1px solid #333333;  \r\n           " +
                        " padding: 5px; width: 200px;  \r\n            background-image: url(/images/bar1.pn" +
                        "g); \r\n            background-repeat: repeat-x;  \r\n        }\r\n    ");
            }
            // Opens the rule for the count badge span inside each notification link; the branch
            // below adds its shape, and the next fixed write adds the shared colours and closes
            // it.
            @__w.Write("\r\n\r\n    .notifications > span, .unassignedtickets > span, .eventreminders > span, .w" +
                    "arningsFeaturesInfo > span, .scanservernotifications > span\r\n    {\r\n        \r\n     " +
                    "   ");
            // Modern: a pill-shaped badge (border-radius 100px) with 10px medium-weight text;
            // inline-block lets the 10px line-height and the padding shape the pill.
            if (LS.Utility.ApplicationProperties.IsUiModernizationEnabled()) {
                @__w.Write("\r\n            padding: 3px 5px;\r\n            border-radius: 100px;\r\n            " +
                        "margin: 0px 2px;\r\n            font-weight: 500;\r\n            font-size: 10px;\r" +
                        "\n            display: inline-block;\r\n            line-height: 10px;\r\n        ");
            }
            else {
                // Classic: a round badge (radius 50%) with a dark shadow and bold 11px text.
                @__w.Write("\r\n            padding: 2px 4px 2px 4px;\r\n            border-radius: 50%;\r\n      " +
                        "      font-weight: bold;\r\n            font-size: 11px;\r\n            box-shadow: 0" +
                        " 1px 3px #333333;\r\n            right: -7px;\r\n            top: -9px;\r\n        ");
            }
            // Both modes share the #FF5F3D badge background with white text. Then come the
            // notification anchors at z-index 1001 with relative position, border collapsing for
            // their tables, and the start of the drop-down panel rule, 390 to 450px wide, left
            // open for its top offset and look.
            @__w.Write("\r\n        background-color: #FF5F3D;\r\n        color: #ffffff;\r\n    }\r\n\r\n    #notifica" +
                    "tions, #unassignedtickets, #eventreminders,  #scanservernotifications, #licensewarnin" +
                    "gs\r\n    {\r\n        z-index: 1001;   \r\n        position: relative;\r\n        vertical" +
                    "-align: top;\r\n        width: auto;\r\n    }\r\n\r\n    #notifications table, #unassignedt" +
                    "ickets table, table, #eventreminders table, #scanservernotifications table, #licensew" +
                    "arnings table\r\n    {\r\n        border-collapse: collapse;\r\n    }\r\n\r\n    #notificati" +
                    "onsdiv, #unassignedticketsdiv, #eventremindersdiv, #scanservernotificationsdiv, #licen" +
                    "sewarningsdiv\r\n    {\r\n        list-style: none;\r\n        min-width: 390px;\r\n       " +
                    " max-width: 450px;        \r\n        ");
            // Panel top is 55px with modern UI and 43px otherwise; with the position: fixed added
            // in the closing chunk, it is measured from the top of the viewport.
            if (LS.Utility.ApplicationProperties.IsUiModernizationEnabled()) {
                @__w.Write("\r\n            top: 55px;\r\n        ");
            }
            else {
                @__w.Write("\r\n            top: 43px;\r\n        ");
            }
            // The panel look needs both flags, modern UI and the notification toggle. With modern
            // on but the toggle off, the else branch gives the classic white box with a #b6b6b6
            // border, while top stays at 55px from the previous branch.
            if ((LS.Utility.ApplicationProperties.IsUiModernizationEnabled() 
                        && Ralvorix.FeatureToggles.FeatureTogglesProvider.IsUiNotificationsEnabled)) {
                // Rounded 6px panel on a neutral background, text not selectable, z-index 100.
                @__w.Write("\r\n            border: 1px solid var(--global-neutral-30);\r\n            bo" +
                        "x-shadow: 0px 10px 30px rgba(176, 178, 181, 0.2);\r\n            border-radius: 6px" +
                        ";\r\n            background-color: var(--global-neutral-20);\r\n            font-fa" +
                        "mily: \'Inter\';\r\n            font-style: normal;\r\n            font-weight: 400;\r" +
                        "\n            color: var(--global-neutral-100);\r\n            user-select: none;" +
                        "\r\n            z-index: 100;\r\n        ");
            }
            else {
                // Classic: white panel with 2px padding, a solid #b6b6b6 border and a grey drop
                // shadow.
                @__w.Write("\r\n            box-shadow: 0 4px 8px #888888;\r\n            border: solid 1px #" +
                        "b6b6b6;\r\n            background-color: white;\r\n            padding: 2px;\r\n      " +
                        "  ");
            }
            // Closes the panel rule with right: 10px and fixed position, widens the event-reminder
            // panel to 438px, caps unassigned-ticket lists at 430px with scrolling inner divs,
            // then opens the panel header paragraph rule (margin 0, padding 5px), left open for
            // the branch.
            @__w.Write("\r\n        right: 10px;\r\n        overflow-y: auto;\r\n        overflow-x: hidden;" +
                    "\r\n        position: fixed;\r\n    }\r\n\r\n    #eventremindersdiv {\r\n        min-width: " +
                    "420px;\r\n        width: 438px;\r\n    }\r\n    \r\n    #unassignedticketsdiv > div\r\n    {" +
                    "\r\n        max-height: 430px;\r\n    }\r\n        \r\n    #notificationsdiv > div, #unassi" +
                    "gnedticketsdiv > div, .widgettasksdiv > div\r\n    {\r\n        overflow-y: auto;\r\n " +
                    "       overflow-x: hidden;\r\n    }\r\n\r\n    #notificationsdiv > p, #unassignedtickets" +
                    "div > p, #eventremindersdiv p, .widgettasksdiv p, #licensewarningsdiv p\r\n    {\r\n     " +
                    "   margin: 0;\r\n        padding: 5px;\r\n        ");
            // Same two-flag test: card-style panels get only a thin neutral divider under the
            // header, while the else branch sets 13px text and a #D3D3D3 divider.
            if ((LS.Utility.ApplicationProperties.IsUiModernizationEnabled() 
                        && Ralvorix.FeatureToggles.FeatureTogglesProvider.IsUiNotificationsEnabled)) {
                @__w.Write("\r\n            border-bottom: 1px solid var(--global-neutral-30);\r\n        "+
                        "");
            }
            else {
                @__w.Write("\r\n            font-size: 13px;\r\n            border-bottom: 1px solid #D3D3" +
                        "D3;\r\n        ");
            }
            // Both branches end here with bold headers and a closed rule; a run of blocks testing
            // the same flag pair follows.
            @__w.Write("\r\n        font-weight: bold;\r\n    }\r\n\r\n    ");
            // Modern plus toggle: restyles every panel header paragraph except ones with class
            // rightmenuitemarrow: 10px by 16px padding, white background, rounded top corners, and
            // margin-top -1px so it overlaps the panel's 1px top border.
            if ((LS.Utility.ApplicationProperties.IsUiModernizationEnabled() 
                        && Ralvorix.FeatureToggles.FeatureTogglesProvider.IsUiNotificationsEnabled)) {
                // The :not(.rightmenuitemarrow) part adds class weight to each selector, so this
                // rule outranks the plainer #...div > p rule above where both match and replaces
                // its 5px padding.
                @__w.Write(@"
        #notificationsdiv > p:not(.rightmenuitemarrow), #unassignedticketsdiv > p:not(.rightmenuitemarrow), #eventremindersdiv p:not(.rightmenuitemarrow), #licensewarningsdiv p:not(.rightmenuitemarrow), #scanservernotificationsdiv p:not(.rightmenuitemarrow) {
            padding: 10px 16px;
            background: var(--global-white-100);
            font-size: 12px;
            font-weight: 600;
            border-top-left-radius: 6px;
            border-top-right-radius: 6px;
            margin-top: -1px;
            color: var(--global-neutral-90);
            margin-bottom: 0px;
        }
    ");
            }
            // Modern plus toggle: turns each row into a card. border-spacing 0 2px with separate
            // borders leaves 2px gaps between rows, first and last cells get 4px rounded outer
            // corners, and every cell pads 12px top and bottom. Also styles the panel buttons,
            // empty-state rows, .coloredDot, and td.NotificationBorder* classes that set border 0
            // then border-left-width 4px, leaving just a coloured left edge from palette
            // variables.
            if ((LS.Utility.ApplicationProperties.IsUiModernizationEnabled() 
                        && Ralvorix.FeatureToggles.FeatureTogglesProvider.IsUiNotificationsEnabled)) {
                @__w.Write(@"
        #notificationsdiv tr td, #unassignedticketsdiv tr td, #eventremindersdiv tr td, #scanservernotificationsdiv tr td, #licensewarningsdiv tr td {
            background: var(--global-white-100);
        }
        #notificationsdiv > div > table, #unassignedticketsdiv > div > table, #eventremindersdiv > div > table, #scanservernotificationsdiv table, #licensewarningsdiv > div table {
            border-collapse: separate; 
            border-spacing: 0 2px;
            padding: 8px;
        }
        #notificationsdiv td:first-child, #unassignedticketsdiv td:first-child, #eventremindersdiv td:first-child, #scanservernotificationsdiv td:first-child, #licensewarningsdiv td:first-child {
            border-top-left-radius: 4px;
            border-bottom-left-radius: 4px;
            padding-left: 12px;
            padding-right: 10px;
        }
        #notificationsdiv td:last-child, #unassignedticketsdiv td:last-child, #eventremindersdiv td:last-child, #scanservernotificationsdiv td:last-child, #licensewarningsdiv td:last-child {
            border-top-right-radius: 4px;
            border-bottom-right-radius: 4px;
            padding-right: 12px;
        }
        #notificationsdiv td, #unassignedticketsdiv td, #eventremindersdiv td, #scanservernotificationsdiv td, #licensewarningsdiv td {
            padding-top: 12px;
            padding-bottom: 12px;
        }
        #notificationsdiv table *, #unassignedticketsdiv table *, #eventremindersdiv table *, #scanservernotificationsdiv table *, #licensewarningsdiv table * {
            color: var(--global-neutral-80);
            font-weight: 400;
        }
        #notificationsdiv table b, #unassignedticketsdiv table b, #eventremindersdiv table b, #scanservernotificationsdiv table b, #licensewarningsdiv table b {
            color: var(--global-neutral-100);
            font-weight: 600;
        }
        #eventremindersdiv .snoozeevent, #licensewarningsdiv a, #scanservernotificationsdiv a {
            padding: 5px 8px;
            background: var(--global-neutral-10);
            border: 1px solid var(--global-neutral-60);
            border-radius: 4px;
            color: var(--global-neutral-80) !important;
            float: left;
            margin-right: 8px;
        }
        #eventremindersdiv .snoozeevent:hover, #licensewarningsdiv a:hover, #scanservernotificationsdiv a:hover {
            text-decoration: none;
            background: var(--global-neutral-30);
            color: var(--global-neutral-80);
        }
        #eventremindersdiv img.dismissevent, #eventremindersdiv img.checkevent, #notificationsdiv img.notificationcheck, #licensewarningsdiv img.closeFeatureInfo, #licensewarningsdiv img.closeLocalInstallationNotification {
            float: right;
            opacity: 0.9;
            cursor: pointer;
        }
        #eventremindersdiv img.dismissevent:hover, #eventremindersdiv img.checkevent:hovert, #notificationsdiv img.notificationcheck:hover, #licensewarningsdiv img.closeFeatureInfo:hover, #licensewarningsdiv img.closeLocalInstallationNotification:hover {
            opacity: 0.7;
        }
        #eventremindersdiv .snoozeselect {
            background: var(--global-white-100);
            border: 1px solid var(--global-neutral-60);
            border-radius: 4px;
            padding: 5px 8px;
            height: 27px;
        }
        #noEventsRow td, #noUnassignedTicketsRow td, #noNotificationsRow td, #noInstallationStatusesTable td, #noInstallationStatusAlertsRow td {
            background: transparent !important;
            padding: 8px 16px 10px 16px;
        }
        #noEventsRow div, #noUnassignedTicketsRow div, #noNotificationsRow div, #noInstallationStatusesTable div, #noInstallationStatusAlertsRow div {
            text-align: center;
            color: var(--global-neutral-80);
        }
        #noEventsRow div b, #noUnassignedTicketsRow b, #noNotificationsRow div b, #noInstallationStatusesTable div b, #noInstallationStatusAlertsRow div b {
            color: var(--global-neutral-90);
        }
        #noEventsRow td img, #noUnassignedTicketsRow img, #noNotificationsRow img, #noInstallationStatusesTable img, #noInstallationStatusAlertsRow img {
            margin-bottom: 8px;
        }
        .coloredDot {
            font-size: 6px;
            width: 8px;
            height: 8px;
            border-radius: 5px;
            display: inline-block;
            margin: 4px 0px 0px 4px;
        }

        td.NotificationBorderWarning {
            border: 0px solid var(--global-orange-50-base); 
            border-radius: 4px; 
            border-left-width: 4px;
            padding-top: 6px;
            background-color: white;
        }
        td.NotificationBorderInfo {
            border: 0px solid var(--global-cyan-50); 
            border-radius: 4px; 
            border-left-width: 4px;
            padding-top: 6px;
            background-color: white;
        }
        td.NotificationBorderError {
            border: 0px solid var(--global-red-50-base); 
            border-radius: 4px; 
            border-left-width: 4px;
            padding-top: 6px;
            background-color: white;
        }
    ");
            }
            // The exact complement of the test above: by De Morgan, not (A and B) equals (not A)
            // or (not B), so each response carries either the card styles or these classic ones,
            // never both. For example, modern on with the toggle off selects this block.
            if (((LS.Utility.ApplicationProperties.IsUiModernizationEnabled() == false) 
                        || (Ralvorix.FeatureToggles.FeatureTogglesProvider.IsUiNotificationsEnabled == false))) {
                // Gives scan-server panel paragraphs 13px bold text with 5px padding, and makes
                // panel rows show a pointer cursor and a whitesmoke background on hover.
                @__w.Write(@"
        #scanservernotificationsdiv p
        {
            font-size: 13px;
            font-weight: bold;
            margin: 0;
            padding: 5px;
        }

        #notificationsdiv table tr:hover, #unassignedticketsdiv table tr:hover, #eventremindersdiv table tr:hover, .widgettasksdiv table tr:hover
        {
            cursor: pointer;
            background-color: whitesmoke;
        }
    ");
            }
            // Writes only the first selector of a list; it ends in a comma and the list continues
            // in the next write, so these two writes must stay adjacent. With both flags on,
            // notification rows also get the separator; otherwise the list starts at
            // #unassignedticketsdiv.
            if ((LS.Utility.ApplicationProperties.IsUiModernizationEnabled() 
                        && Ralvorix.FeatureToggles.FeatureTogglesProvider.IsUiNotificationsEnabled)) {
                @__w.Write("#notificationsdiv table tr:not(:last-child) td, ");
            }
            // Completes that selector list: every row except the last in each panel gets a
            // light-grey bottom border, and its cells align to the top.
            @__w.Write("#unassignedticketsdiv table tr:not(:last-child) td, #eventremindersdiv table tr:not" +
                    "(:last-child) td, #scanservernotifications div table tr:not(:last-child) td, .widge" +
                    "ttasksdiv table tr:not(last-child) td, #licensewarnings div table tr:not(:last-child" +
                    ") td\r\n    {\r\n        border-bottom: solid 1px lightgrey;\r\n        vertical-align: " +
                    "top;\r\n    }\r\n\r\n    ");
            // Same complementary test again: classic panels get 5px vertical and 1px horizontal
            // cell padding; in the card case the 12px padding above applies instead.
            if ((LS.Utility.ApplicationProperties.IsUiModernizationEnabled() == false) 
                        || (Ralvorix.FeatureToggles.FeatureTogglesProvider.IsUiNotificationsEnabled == false)) {
                @__w.Write("\r\n        #notificationsdiv table tr > td, #unassignedticketsdiv table tr > td," +
                        " #eventremindersdiv table tr > td, .widgettasksdiv tavle tr > td \r\n        {\r\n   " +
                        "         padding: 5px 1px;\r\n        }\r\n    ");
            }
            // Fixed CSS: zero margins for definition lists in license and error detail blocks, dd
            // spacing, black bold text there, and the snooze select and snooze/dismiss buttons
            // laid out inline-block. Ends inside url(' of the dismiss button's label rule, so the
            // tick icon URL starts with the prefix written next.
            @__w.Write("\r\n\r\n    #notificationsdiv table tr > td div\r\n    {\r\n        margin-bottom: 3p" +
                    "x;\r\n        width: 100%;\r\n    }\r\n\r\n    #licensewarnings dl , \r\n    #serverErrorDetail" +
                    "s dl, \r\n    #cloudConfigErrorDetails dl, \r\n    #aboveassetlimitdetails dl {\r\n        " +
                    "margin: 0px;\r\n    }\r\n    #licensewarnings dd , \r\n    #serverErrorDetails dd, \r\n    #c" +
                    "loudConfigErrorDetails dd, \r\n    #aboveassetlimitdetails dd> {\r\n        margin: 8px" +
                    " 0px 8px 5px;\r\n    }\r\n    #licensewarnings b, \r\n    #serverErrorLinks b, \r\n    #cloud" +
                    "ConfigErrorLinks b {\r\n        color: #000000;\r\n    }\r\n    \r\n    .snoozeselect \r\n    {" +
                    "\r\n        font-size: 12px;\r\n        height: 24px;\r\n        vertical-align: middle;\r" +
                    "\n    }\r\n    .snoozeselect, .snoozeevent, .dismissevent \r\n    {\r\n        display: inlin" +
                    "e-block;  \r\n    }\r\n    .dismissevent b\r\n    {\r\n        padding-left: 14px;\r\n        " +
                    "background: url(\'");
            // Prefix for images/tick.png; the 14px left padding in this rule leaves room for the
            // icon, which is drawn at 12px.
            __w.Write(LS.General.PathPrefix());
            // Finishes the tick rule and opens the snooze label rule up to url(' for the bell
            // icon.
            @__w.Write("images/tick.png\') no-repeat;\r\n        background-size: 12px; \r\n    }\r\n    .snoozeev" +
                    "ent b\r\n    {\r\n        padding-left: 14px;\r\n        background: url(\'");
            // Prefix for the bell icon URL.
            __w.Write(LS.General.PathPrefix());
            // Places the bell 1px down via background position 0px 1px, then .stoppropagation
            // keeps black, normally wrapping text, with no underline on hover.
            @__w.Write("images/bell.png\') 0px 1px no-repeat;\r\n        background-size: 12px;  \r\n    }\r\n    ." +
                    "stoppropagation {\r\n        color: #000000 !important;\r\n        white-space: norma" +
                    "l;\r\n    }\r\n    .stoppropagation:hover{\r\n        color: #000000;\r\n        text-decor" +
                    "ation: none;\r\n    }\r\n\r\n    ");
            // Only when modernization is off does #frmusersettings get the neutral-palette font
            // settings; when it is on, its labels get 90% width instead.
            if ((LS.Utility.ApplicationProperties.IsUiModernizationEnabled() == false)) {
                @__w.Write("\r\n        #frmusersettings\r\n        {\r\n            font-family: \'Inter\';\r\n      " +
                        "      font-style: normal;\r\n            font-weight: 400;\r\n            color: va" +
                        "r(--global-neutral-100);\r\n        }\r\n    ");
            }
            else {
                @__w.Write("\r\n        #frmusersettings label {\r\n            width: 90%;\r\n        }\r\n    ");
            }
            // Large fixed block in a verbatim string, where each doubled quote is one quote in the
            // output: url(""../images/arrowup.png"") is sent as url("../images/arrowup.png").
            // Covers deployment panels, schedules, day and time pickers, headings, dialogs, search
            // preview, info and license bars. Later rules override earlier ones of equal or lower
            // weight: table.configtable th here sets background-image: none over the topbar.png
            // set earlier. The bars' gradients stop colour at 6px and grey from 6px, painting a
            // solid 6px left stripe.
            @__w.Write(@"
    
    /* DEPLOYMENT */
    
    /* GENERAL */
textarea
{
    resize: none;
    font: -webkit-small-control;
    font-family: Arial, sans-serif;
    font-size: 12px;
    color: #333333;
    border: 2px rgb(238, 238, 238) inset;
}

.icon
{
    width: 10px;
    height: 10px;
    padding-top: 2px;
    margin-right: 2px;
}

.icon2
{
    padding-top: 2px;
    margin-right: 1px;
}

.configtable .noHover:hover {
    text-decoration: none;
}

.infoIcon {
    margin-left: 5px;
    position: relative;
    top: 6px;
}

.executeNow.disabledBtn:link {
    color: rgb(167, 167, 167);
}

.executeNow.disabledBtn:visited {
    color: rgb(167, 167, 167);
}

.executeNow.disabledBtn:hover {
    color: rgb(167, 167, 167);
    text-decoration: initial;
    background: #E6E6E6;
}

.executeNow.disabledBtn:active {
    box-shadow: none !important;
}

.executeNow.disabledBtn:hover {
    background: #F5F5F5 !important;
}


.oddEvenTable tr:nth-child(even){
    background: #F6F6F6
}

/* DEPLOYMENT */

.topBar {
    overflow: hidden;
}

.leftContent
{
    width: 392px;
    float: left;
    background-image: url(""../images/arrowup.png"");
    background-repeat: no-repeat;
    margin-top: 15px;
}

.leftContent table
{
    border: none;
    overflow: hidden;
}
.leftContent table th
{
    border-top: 0px;
}

.leftContent table td
{
    overflow: hidden;
    text-overflow: ellipsis;
    white-space: nowrap;
}

#rightContent
{
    padding: 6px 15px 20px 15px;
    border-bottom: 1px solid #B6B6B6;
    border-left: 1px solid #B6B6B6;
}

#leftPanel
{
    width: 381px;
}

.topBar
{
    background-image: url(../images/topbar.png);
    background-repeat: repeat-x;
    height: 20px;
    font-size: 12px;
    font-weight: bold;
    text-align: left;
    color: #333333;
    padding-left: 6px;
    padding-top: 4px;
    padding-bottom: 2px;
    border-bottom: 1px solid #b6b6b6;
    border-top: 1px solid #b6b6b6;
}

.contentTbl td
{
    padding-top: 10px;
}

.contentTbl td td
{
    padding-top: 0;
}

.contentTbl td:nth-child(1)
{
    vertical-align: top;
    width: 100px;
}

.contentTbl td:nth-child(1):not([colspan=""4""])
{
    padding-right: 15px;
}

.contentTbl td td:nth-child(1)
{
    padding-right: 2px !important;
    vertical-align: middle;
    width: inherit;
}

.contentTblDeployment td
{
    padding-top: 10px;
}

.contentTblDeployment td td
{
    padding-top: 0;
}

.contentTblDeployment td td:nth-child(1)
{
    padding-right: 2px !important;
    vertical-align: middle;
    width: inherit;
}

#packageTbl {
    max-width: 390px;
    width: 390px;
    display: block;
    table-layout: fixed;
}

#packageTbl td:nth-child(2){
    max-width: 162px;
}

#packageTbl th {
    border-top: 1px solid #B6B6B6;
}

.packageTblNoPaging {
    margin-top: 15px;
}

#stepTbl {
    width: 100%;
}

#stepTbl td:nth-child(4){
    width: 261px;
    max-width: 261px;
    text-overflow: ellipsis;
    overflow: hidden;
}

#packageDetails
{
    margin-top: 39px;
}

.selectedrow
{
    background-color: HighLight;
    color: HighLightText;
}

#stepTypeSection
{
    margin-top: 20px;
}

.spinner
{
    width: 20px;
}

#packageDescription
{
    height: 75px;
    width: 96.5%;
    white-space: pre-wrap;
}

.maxWidth {
    width: 100%;
}

.dialogTxt, .dialogTxtarea {
    width: 100%;
    min-width: 373px;
}

#conditionTbl td.disabled { 
    background-color: silver;
}

#conditionTbl select{
    width: 80px; 
}

#conditionTd {
    width: 600px;
}

.bigTd {
    max-width: 300px;
}

.mediumTd {
    max-width: 150px;
}

#softTable_wrapper {
    width: 505px !important;
    background: #E9E9E9;
    box-shadow: 1px 1px 5px;
}

.dataTables_filter {
    display: none;
}

.pName {
    max-width: 200px;
}
/*Schedules */

#scheduleTbl {
    float: none;
}

#configTbl {
    float: none;
}

#serverTabs {
    border: none;
}

#serverTabs .ui-tabs {
    border: none;
    padding: 0px;
} 

#serverTabs .ui-tabs-panel {
    padding: 6px;
    overflow-y: auto;
    max-height: 400px;
    border: none;
    border-left: 1px solid #B6B6B6;
    border-top: 1px solid #B6B6B6;
    border-bottom: 1px solid #B6B6B6;
    border-right: 1px solid #B6B6B6;
    border-bottom-right-radius: 0px;
    border-bottom-left-radius: 0px;
    border-bottom-left-radius: 0px;
    border-bottom-right-radius: 0px;
}    
#serverTabs .ui-widget-header 
{
    background: none;
    border: none;       
}
#serverTabs .ui-widget-header li{
    height: 18px;
    margin-left: -2px;
}
#serverTabs .ui-widget-header li a
{
    padding: 2px;
    padding-left: 5px;
    padding-right: 5px;
    height: 5px;
    font-style: normal;
    font-weight: normal;
}    
     
.ui-tabs-nav li a
{
outline:none;
} 
/* weekday picker */

#weekdayPicker {
    border: 1px solid #999999;
    border-radius: 3px;
    padding: 10px;
    width: 297px;  
    box-shadow: 1px 1px 3px;
    background: rgb(243, 243, 243);
}

.day
{
    display: inline-block;
    *display: inline;
    zoom: 1;
    border: 1px solid #999999;
    height: 27px;
    width: 37px;
    border-radius: 5px;
    cursor: pointer;

    background: #ededed; /* Old browsers */
    background: -moz-linear-gradient(top, #ededed 0%, #ffffff 38%, #ffffff 38%, #ededed 100%); /* FF3.6+ */
    background: -webkit-gradient(linear, left top, left bottom, color-stop(0%,#ededed), color-stop(38%,#ffffff), color-stop(38%,#ffffff), color-stop(100%,#ededed)); /* Chrome,Safari4+ */
    background: -webkit-linear-gradient(top, #ededed 0%,#ffffff 38%,#ffffff 38%,#ededed 100%); /* Chrome10+,Safari5.1+ */
    background: -o-linear-gradient(top, #ededed 0%,#ffffff 38%,#ffffff 38%,#ededed 100%); /* Opera 11.10+ */
    background: -ms-linear-gradient(top, #ededed 0%,#ffffff 38%,#ffffff 38%,#ededed 100%); /* IE10+ */
    
    -webkit-touch-callout: none;
    -webkit-user-select: none;
    -khtml-user-select: none;
    -moz-user-select: none;
    -ms-user-select: none;
}

.selectedDay {    
    background: #71b5e2; /* Old browsers */
    background: -moz-linear-gradient(top, #71b5e2 0%, #ffffff 38%, #ffffff 38%, #87bfe5 100%); /* FF3.6+ */
    background: -webkit-gradient(linear, left top, left bottom, color-stop(0%,#71b5e2), color-stop(38%,#ffffff), color-stop(38%,#ffffff), color-stop(100%,#87bfe5)); /* Chrome,Safari4+ */
    background: -webkit-linear-gradient(top, #71b5e2 0%,#ffffff 38%,#ffffff 38%,#87bfe5 100%); /* Chrome10+,Safari5.1+ */
    background: -o-linear-gradient(top, #71b5e2 0%,#ffffff 38%,#ffffff 38%,#87bfe5 100%); /* Opera 11.10+ */
    background: -ms-linear-gradient(top, #71b5e2 0%,#ffffff 38%,#ffffff 38%,#87bfe5 100%); /* IE10+ */
}


/* timepickers */

#dayPicker {
    border: 1px solid #999999;
    border-radius: 3px;
    padding: 10px;
    width: 232px;
    height: 171px;
    background: rgb(243, 243, 243);
    box-shadow: 1px 1px 3px;
}

#dayPickerHeader 
{
    text-align: center;
    background: rgb(226, 226, 226);
    border-radius: 3px;
    margin-bottom: 10px;
    border: 1px solid #c5dbec;
    padding-top: 5px;
    height: 20px;
    font-weight: bold;
    
    background: #5c9ccc url(../css/ralvorix/images/ui-bg_gloss-wave_55_5c9ccc_500x100.png) 50% 50% repeat-x;
    color: #ffffff;
    

}

.ui-datepicker-calendar a{
    outline: none; 
}

#dayPicker .ui-datepicker-today a{
    border: 1px solid #c5dbec ;
    background: #dfeffc;
    font-weight: bold;
    color: #2e6e9e;
}

#dayPicker .ui-datepicker-today a.ui-state-active  {
    border: 1px solid #c5dbec ;
    background: #dfeffc;
    font-weight: bold;
    color: #2e6e9e;
}

#dayPicker a.ui-state-active {
    border: 1px solid #c5dbec ;
    background  : #dfeffc;
    font-weight: bold;
    color: #2e6e9e;
}

#dayPicker .ui-state-highlight {
    border: none;
    background: none;
}

#dayPicker .ui-datepicker-header {
    display: none;
}

#dayPicker thead {
    display: none;
}

#dayPicker .ui-datepicker-today.ui-state-highlight a {
    background: #54B4FF;
    color: #FFFFFF;
}

#dayPicker .ui-state-highlight a {
    background: #54B4FF;
    color: #FFFFFF;
}

.timepicker a.ui-state-active {
    background: #54B4FF;
    color: #FFFFFF;
}

/* css for timepicker (Ruben) */
.ui-timepicker-div .ui-widget-header { margin-bottom: 8px; }
.ui-timepicker-div dl { text-align: left; }
.ui-timepicker-div dl dt { height: 25px; margin-bottom: -25px; }
.ui-timepicker-div dl dd { margin: 0 10px 10px 65px; }
.ui-timepicker-div td { font-size: 90%; }
.ui-tpicker-grid-label { background: none; border: none; margin: 0; padding: 0; }

.ui-timepicker-rtl{ direction: rtl; }
.ui-timepicker-rtl dl { text-align: right; }

/* END css for timepicker */


.soberList {
    list-style-type: none;
    padding: 0px;
    margin: 0px;
}


/* Security Options */

#defaultShareTbl {
    border: 1px solid gray;
    border-radius: 3px;
    width: 400px;
}

#defaultShareTbl td:first-child{
    background: rgb(248, 248, 248);
    border-right: 1px solid gray;
    width: 150px;
}

#defaultShareTbl td{
    padding: 5px 10px;
}

#defaultShareTbl tr:first-child td:first-child{
    border-top-left-radius: 3px;
}

#defaultShareTbl tr:first-child td:last-child{
    border-top-right-radius: 3px;
}

#defaultShareTbl tr:last-child td:first-child{
    border-bottom-left-radius: 3px;
}

#defaultShareTbl tr:last-child td:last-child{
    border-bottom-right-radius: 3px;
}

img.avatar {
-webkit-border-radius: 50% !important;
-moz-border-radius: 50% !important;
-ms-border-radius: 50% !important;
-o-border-radius: 50% !important;
border-radius: 50% !important;
}

.ticketstate, .ticketpriority {
    padding: 3px 6px;
    color: white !important;
    font-weight: bold;
    border-radius: 3px !important;
    margin-right: 6px;
    text-decoration:none;
    white-space: nowrap;
    zoom: 1;
    display: inline-block;
    text-overflow: ellipsis;
}
.ticketpriority {
    border-radius: 3px !important;
}

table.configtable th
{
    background-image:none;
    border: none;
    border-bottom: 1px solid lightgray;
    background: rgb(248,248,248); /* Old browsers */
    background: -moz-linear-gradient(top, rgba(248,248,248,1) 0%, rgba(233,233,233,1) 100%); /* FF3.6+ */
    background: -webkit-gradient(linear, left top, left bottom, color-stop(0%,rgba(248,248,248,1)), color-stop(100%,rgba(233,233,233,1))); /* Chrome,Safari4+ */
    background: -webkit-linear-gradient(top, rgba(248,248,248,1) 0%,rgba(233,233,233,1) 100%); /* Chrome10+,Safari5.1+ */
    background: -o-linear-gradient(top, rgba(248,248,248,1) 0%,rgba(233,233,233,1) 100%); /* Opera 11.10+ */
    background: -ms-linear-gradient(top, rgba(248,248,248,1) 0%,rgba(233,233,233,1) 100%); /* IE10+ */
    background: linear-gradient(to bottom, rgba(248,248,248,1) 0%,rgba(233,233,233,1) 100%); /* W3C */
    filter: progid:DXImageTransform.Microsoft.gradient( startColorstr='#f8f8f8', endColorstr='#e9e9e9',GradientType=0 ); /* IE6-9 */

}

table.configtable td
{
    border-top: none;
    border-bottom: none;
    border-right: none;
    border-left: none;
    height: 20px;
}
        

        



table.configtable>tbody>tr>td:not(:last-child)
{
    border-right: 1px solid rgb(228, 228, 228)
}
        
        
table.configtable
{
        border: 1px solid rgb(221, 221, 221);
        border-spacing: 0px;
        border-collapse: inherit;
        border-radius: 3px;
        box-shadow: 1px 1px 4px rgb(61, 61, 61);
}
 
 
        
#DialogLoader input[type='text'], #DialogLoader input[type='number'], #DialogLoader textarea , #DialogLoader input[type='password']{
    box-shadow: 1px 1px 2px rgb(175, 175, 175);
    border: 1px solid rgb(175, 175, 175);
    border-radius: 4px;
    padding: 2px 7px;
    box-sizing: border-box;
}

.appendDialog input[type='text'], #DialogLoader input[type='number'], .appendDialog input[type='password'] , .appendDialog textarea{
    box-shadow: 1px 1px 2px rgb(175, 175, 175);
    border: 1px solid rgb(175, 175, 175);
    border-radius: 4px;
    padding: 2px 7px;
    box-sizing: border-box;
}

#DialogLoader select{
    box-shadow: 1px 1px 2px rgb(175, 175, 175);
    border: 1px solid rgb(175, 175, 175);
    border-radius: 3px;
    padding: 2px 3px;
}

.appendDialog select{
    box-shadow: 1px 1px 2px rgb(175, 175, 175);
    border: 1px solid rgb(175, 175, 175);
    border-radius: 3px;
    padding: 2px 3px;
}

    
h1 {
    font-weight: bold;
    font-size: 32px;
    margin-top: 15px;
    margin-bottom: 15px;
}
h2 {
    font-weight: bold;
    font-size: 18px;
    margin-top: 15px;
    margin-bottom: 15px;
}
h3 {
    font-weight: bold;
    font-size: 15px;
    margin-top: 15px;
    margin-bottom: 15px;
}
h4 {
    font-weight: bold;
    font-size: 13px;
    margin-top: 15px;
    margin-bottom: 15px;
}
h5 {
    font-weight: bold;
    font-size: 11px;
    margin-top: 15px;
    margin-bottom: 15px;
}
h6 {
    font-weight: bold;
    font-size: 9px;
    margin-top: 15px;
    margin-bottom: 15px;
}

input::-ms-clear { display: none; width: 0px; height: 0px; }

#DialogLoader form, #DialogLoader2 form, .appendDialog form {
    max-height: 650px !important;
}

/* kb preview */

#kbsearchpreviewleft, #kbsearchpreviewinmenu {
    background-color: #ffffff;
    left: 0;
    position: fixed;
    top: 26;
    z-index: 3;
    box-shadow: 1px 2px 2px #555;
    border: solid 1px #888;
    margin-left: 1px;
    border-radius: 3px;
    width: 330px;
}
#kbsearchpreviewleft table, #kbsearchpreviewinmenu table {
    padding: 0px;
    margin: 0px;
    table-layout: fixed;
    width: 330px;
}
#kbsearchpreviewleft table tr, #kbsearchpreviewinmenu table tr {
    color: #000000;
}
#kbsearchpreviewleft  table tr td, #kbsearchpreviewinmenu table tr td {
    text-overflow: ellipsis;
    overflow: hidden;
    word-wrap: break-word; 
}
#kbsearchpreviewleft table tr a, #kbsearchpreviewinmenu table tr a {
    color: #000000 !important;
    white-space: nowrap;
    display: block;
}
#kbsearchpreviewleft table tr:nth-child(2n), #kbsearchpreviewinmenu table tr:nth-child(2n) {
    background-color: #F0F0F0;
}
#kbsearchpreviewleft table tr:hover, #kbsearchpreviewinmenu table tr:hover {
    background-color: #cccccc;
}
#kbsearchpreviewleft:hover, #kbsearchpreviewinmenu:hover {
    z-index: 5;
}

#fileUploadContainer iframe {
    border: none;
    width: 100%;
    height: 130px;
    overflow: hidden;  
    border:0;
    width: 100%;
    height: 100%;
}

.MultiFile-title {
  -webkit-touch-callout: none;
  -webkit-user-select: none;
  -khtml-user-select: none;
  -moz-user-select: none;
  -ms-user-select: none
  user-select: none;
  cursor: default;
}

.center {
    margin: auto;
    display: block;
}

/* timepicker, datetimepicker */
.ui-datepicker-buttonpane .ui-priority-secondary{opacity:1 !important;filter:Alpha(Opacity=100) !important;font-weight:bold !important;}

.infoBlock {
    background: linear-gradient(to right,  #81ca1c 6px,#81ca1c 6px,#eaeaea 6px,#eaeaea 100%);
    font-size: 13px;
    margin-top: 4px;
    padding: 5px 10px;
    z-index: 100000;
    max-width: 600px;
    box-sizing: border-box;
    color: #656565;
}

.infoBlock td:first-child {
    vertical-align: top;
}

.infoBlock td:nth-child(2) {
    width: 100%;
}

.infoBlock td > img {
    margin-right: 10px;
    vertical-align: middle;
    display: inline-block;
}

.infoBlock td:first-child > img {
    width: 24px;
}

.infoBlock b {
    color: #FF8A00;
}

.infoBlock a:not(.btn) {
    color: #FF8A00;
}

.infoBlock a.btn {
    margin-top: 5px;
}

.infoBlock ul {
    margin: 5px 0px;
    padding: 0px 0px 0px 20px;
}

/* license warnings */
.licenseWarning {
    background: linear-gradient(to right,  #f88f00 6px,#f88f00 6px,#eaeaea 6px,#eaeaea 100%);
    font-size: 13px;
    margin-top: 4px;
    padding: 5px 10px;
    z-index: 100000;
    max-width: 600px;
	box-sizing: border-box;
    color: #656565;
}
.licenseWarning img {
    margin-right: 10px;
} 

#licenseWarningBar {
    width: 100%;
    box-sizing: border-box;
    box-shadow: 0px 0px 12px #aaa;
    height: 100px;
    position: fixed;
    bottom: 0px;
    width: 100%;
    max-width: 100%;
}
.licenseWarning #closeLicenseWarning {
    cursor: pointer;
    position: absolute;
    right: 15px;
    top: 40px;
}
.licenseWarning #closeLicenseWarning:hover {
    text-decoration: underline;
}
.licenseWarning #closeLicenseWarning img {
    margin: 0px;
}

#dismissNotification {
    cursor: pointer;
    position: absolute;
    right: 15px;
    top: 12px;
}

#nextNotification {
    cursor: pointer;
    position: absolute;
    right: 15px;
    top: 60px;
}

.NotificationBar {
z-index: 1000;
width: 100%;
box-sizing: border-box;
height: 100px;
position: fixed;
bottom: 0px;
width: 100%;
max-width: 100%;
background: #eaeaea 100%;
}

.upgradeLicenseButton {
    color: #FFF !important;
    border-radius: 4px;
    text-align: center;
    font-size: 14px;
    font-weight: 500;
    text-decoration: none;
    background: #ff8900;
    width: auto;
    padding: 12px 20px;
}
.upgradeLicenseButton:hover {
    background: #f1592a;
    transition: all .5s;
    text-decoration: none;
}

.office365error {
    background: linear-gradient(to right,  #e60000 6px, #e60000 6px,#eaeaea 6px,#eaeaea 100%);
    font-size: 13px;
    z-index: 100000;
    max-width: 600px;
    color: #656565;
}
.office365error img {
    float: left;
    margin: 3px 10px 3px 10px;
}
.office365error span {
    float: left;
    padding-top: 4px;
    width: 80%;
    padding-bottom: 4px;
}

/* Exchange widget */
.exchangewidgettable tbody tr:nth-child(2n) {
    background-color: #F6F6F6;
}
.mainexchangecount {
    font-size: 14px;
    font-weight: bold;
    padding: 0px 5px;
}
.subexchangecount {
    font-weight: bold;
    padding: 0px 3px;
}
.exchangecount {
    text-align: center !important;
}
.exchangewidget > table tr {
    vertical-align: top;
}
.mainexchangetitle {
    font-size: 14px;
}

.greyRelation * {
    color: #777777 !important;
}
.greyRelation img {
    opacity: 0.6;
    filter: alpha(opacity=60);
    -webkit-filter: grayscale(100%);
    -moz-filter: grayscale(100%);
    -o-filter: grayscale(100%);
    -ms-filter: grayscale(100%);
    filter: grayscale(100%);
}
.relationSelectionLink {
    overflow: hidden;
    text-overflow: ellipsis;
    width: 150px;
}

.closeFeatureInfo , .closeAbove95Percent, .closeNotification {
    cursor: pointer;
}
.closeFeatureInfo:hover, .closeAbove95Percent:hover, .closeNotification:hover {
    text-decoration: underline;
}

.closeinfoblock {
    width: 30px;
    cursor: pointer;
}
.closeinfoblock img {
    width: 10px;
    height: 10px;
    margin: 0px 0px 0px 10px;
}
.closeinfoblock:hover img {
    width: 11px;
    height: 11px;
}

");
            // The same complementary test: table layout for notification link and detail rows. Its
            // td.NotificationBorder* rules draw a full 1px coloured outline with a 5px left edge
            // in fixed hex colours, while the card versions above use palette variables and a 4px
            // edge; because the two tests are complements, exactly one set is sent.
            if (((LS.Utility.ApplicationProperties.IsUiModernizationEnabled() == false) 
                        || (Ralvorix.FeatureToggles.FeatureTogglesProvider.IsUiNotificationsEnabled == false))) {
                // Child combinators fix the nesting exactly, so these selectors match only tables
                // placed as td > table > tbody > tr > td > table under the listed row ids.
                @__w.Write("\r\n    #newfeaturelinks > td > table > tbody > tr > td > table, \r\n    #gatedfeaturel" +
                        "inks > td > table > tbody > tr > td > table,\r\n    #above95percentlinks > td > table" +
                        " > tbody > tr > td > table,\r\n    #serverErrorLinks > td > table > tbody > tr > td >" +
                        " table,\r\n    #cloudConfigErrorLinks > td > table > tbody > tr > td > table,\r\n   " +
                        " #aboveassetlimitlinks > td > table > tbody > tr > td > table,\r\n    #notificationl" +
                        "inks > td > table > tbody > tr > td > table\r\n    {\r\n        background-color: whit" +
                        "e; \r\n        border-spacing: 5px; \r\n        border-collapse: separate;\r\n    } " +
                        "\r\n    #newfeaturelinks > td > table > tbody > tr > td, \r\n    #gatedfeaturelinks > t" +
                        "d > table > tbody > tr > td,\r\n    #above95percentlinks > td > table > tbody > tr > " +
                        "td,\r\n    #serverErrorLinks > td > table > tbody > tr > td,\r\n    #cloudConfigErrorL" +
                        "inks > td > table > tbody > tr > td,\r\n    #aboveassetlimitlinks > td > table > tbody" +
                        " > tr > ,\r\n    #notificationlinks > td > table > tbody > tr > td  {\r\n        width:" +
                        " 100; \r\n        text-align: center; \r\n        border-radius: 5px; \r\n        borde" +
                        "r-left-width: 5px; \r\n        background-color: white;\r\n    } \r\n    #newfeaturelinks" +
                        " > td > table, \r\n    #gatedfeaturelinks > td > table,\r\n    #above95percentlinks > " +
                        "td > table,\r\n    #serverErrorLinks > td > table,\r\n    #cloudConfigErrorLinks > td" +
                        " > table,\r\n    #aboveassetlimitlinks > td > table,\r\n    #notificationlinks > td > " +
                        "table {\r\n        width: 100%;\r\n        border-spacing: 5px; \r\n        border-collap" +
                        "se: separate\r\n    } \r\n    #newfeaturelinks > td, \r\n    #gatedfeaturelinks > td,\r\n " +
                        "   #above95percentlinks > td,\r\n    #serverErrorLinks > td,\r\n    #cloudConfigError" +
                        "Links > td,\r\n    #aboveassetlimitlinks > td,\r\n    #notificationlinks > td {\r\n     " +
                        "   text-align: center; \r\n    } \r\n    #newfeaturedetails > td:first-child,\r\n    #ga" +
                        "tedfeaturedetails > td:first-child,\r\n    #above95percentdetails > td:first-child,\r" +
                        "\n    #serverErrorDetails > td:first-child,\r\n    #cloudConfigErrorDetails > td:firs" +
                        "t-child,\r\n    #aboveassetlimitdetails > td:first-child,\r\n    #notificationdetail" +
                        "s > td:first-child { \r\n        text-align: center; \r\n        table-layout: fixed;" +
                        " \r\n        width: 50px;\r\n    } \r\n    #newfeaturedetails > td:nth-child(2), \r\n   " +
                        " #gatedfeaturedetails > td:nth-child(2),\r\n    #above95percentdetails > td:nth-chil" +
                        "d(2),\r\n    #serverErrorDetails > td:nth-child(2),\r\n    #cloudConfigErrorDetails " +
                        "> td:nth-child(2),\r\n    #aboveassetlimitdetails > td:nth-child(2),\r\n    #notificat" +
                        "iondetails > td:nth-child(2) {\r\n        text-align: left; \r\n        table-layout:" +
                        " fixed; \r\n        width: 300px; \r\n    }\r\n    .notificationTitle,\r\n    .notificatio" +
                        "nDescription\r\n    {\r\n        margin: 10px;\r\n    }\r\n    #newfeaturedetails > td:la" +
                        "st-child, \r\n    #gatedfeaturedetails > td:last-child,\r\n    #above95percentdetails " +
                        "> td:last-child,\r\n    #serverErrorDetails > td:last-child,\r\n    #cloudConfigErrorD" +
                        "etails > td:last-child,\r\n    #aboveassetlimitdetails > td:last-child,\r\n    #notifi" +
                        "cationdetails > td:last-child  {\r\n        text-align: center;  \r\n        backgroun" +
                        "d-color: white; \r\n        table-layout: fixed; \r\n        width: 30px;\r\n    }\r\n\r\n    td" +
                        ".NotificationBorderWarning {\r\n        width: 100;\r\n        border: 1px solid #FF8" +
                        "A00; \r\n        border-radius: 5px; \r\n        border-left-width: 5px;\r\n        bac" +
                        "kground-color: white;\r\n    }\r\n    td.NotificationBorderInfo {\r\n        width: 100" +
                        ";\r\n        border: 1px solid #00ABFF; \r\n        border-radius: 5px; \r\n        bo" +
                        "rder-left-width: 5px;\r\n        background-color: white;\r\n    }\r\n    td.Notification" +
                        "BorderError {\r\n        width: 100;\r\n        border: 1px solid #FF3E00; \r\n        " +
                        "border-radius: 5px; \r\n        border-left-width: 5px;\r\n        background-color: " +
                        "white;\r\n    }\r\n");
            }
            // Fixed CSS: summary group headers, scan-issue banners using the same 6px stripe
            // gradient, .warningTab and truncated .shortColumnText cells. It then opens @media
            // print { and leaves it open, so the branch below and the final write land inside that
            // block.
            @__w.Write(@"

.summaryGroupHeader {
    padding-top: 7px;
    padding-bottom: 7px;
    margin-left: 10px;
    float: left;
    width: 100%;
    border-bottom: 1px solid #E1E1E1;
    color: #111111;
}

/* ScanIssues */
.scanIssues {
    background: linear-gradient(to right, #f88f00 6px, #f88f00 6px, #eaeaea 6px, #eaeaea 100%);
    font-size: 13px;
    margin: 10px;
    padding: 10px;
    max-width: 800px;
	box-sizing: border-box;
    color: #656565;
}
.scanIssuesPopup {
    margin: 10px;
    padding: 10px;
    max-width: 420px;
    position: relative;
}
.scanIssues ul, .scanIssuesPopup ul {
    margin: 0px;
padding-left: 15px;
}
.scanIssues a, .scanIssuesPopup a {
    color: #f88f00;
    font-weight: bold;
}
.scanIssues td td, .scanIssuesPopup td td {
    line-height:18px;
    word-break: break-word;
    width: 650px;
}
.scanIssuesPopup td td {
    width: 380px;
}
.scanIssueDateTag {
    position: absolute;
    top: 0px;
    right: 0px;
    color: #999999;
}
.warningTab {
    border-left: #f88f00 1px solid;
    border-right: #f88f00 1px solid;
    background-color: #FFF0E6;
}

.shortColumnText {
    white-space: nowrap;
    max-width: 300px;
    text-overflow: ellipsis;
    overflow: hidden; 
    border-left: #E1E1E1 1px dotted;
    border-bottom: #E1E1E1 1px dotted;
	padding-left:2px;
	padding-right:4px;
    cursor: pointer;
}

@media print {
    ");
            // Print with modern UI: #TopBar gets position: relative !important, which outranks
            // whatever positioning it has on screen.
            if (LS.Utility.ApplicationProperties.IsUiModernizationEnabled()) {
                @__w.Write("\r\n        #TopBar {\r\n            position: relative !important;\r\n        }\r\n   " +
                        " ");
            }
            else {
                // Classic print: .grtop, fixed on screen, becomes relative, and .menuitemstext is
                // hidden.
                @__w.Write("\r\n        .grtop {\r\n            position: relative !important;\r\n        }" +
                        "\r\n        .menuitemstext {\r\n            display: none !important;\r\n        }" +
                        "\r\n    ");
            }
            // Print rules shared by both modes: no top margin on #Maincontent, relative left
            // menus, no left padding on #assetcontent; the final brace closes @media print and
            // ends the stylesheet.
            @__w.Write("\r\n\r\n    #Maincontent {\r\n        margin-top: 0px !important;\r\n    }\r\n    #asse" +
                    "tMenuLeft {\r\n        position: relative !important;\r\n    }\r\n    #navigationLeft {" +
                    "\r\n        position: relative !important;\r\n    }\r\n    #assetcontent {\r\n        pad" +
                    "ding-left: 0px !important;\r\n    }\r\n}\r\n");
        }
        
        /// <summary>
        /// Builds the page for the request; it runs after the constructor, so the static
        /// __fileDependencies is already set when it is read.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void FrameworkInitialize() {
            // Base initialization runs before this page's own settings and render delegate are
            // applied.
            base.FrameworkInitialize();
            // Applies encoding and view-state settings and installs the render delegate; without
            // it the page has no child controls and would render an empty body.
            this.@__BuildControlTree(this);
            // Registers the shared dependency value, computed once in the constructor, with this
            // instance.
            this.AddWrappedFileDependencies(ASP.css_style_aspx.@__fileDependencies);
        }
        
        /// <summary>
        /// Returns a fixed constant instead of computing a hash, so every instance of this type
        /// reports the same value.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        public override int GetTypeHashCode() {
            return -1095700991;
        }
        
        /// <summary>
        /// IHttpHandler entry point; it hands the whole request to Page.ProcessRequest, which runs
        /// the page lifecycle through FrameworkInitialize and rendering.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        public override void ProcessRequest(System.Web.HttpContext context) {
            base.ProcessRequest(context);
        }
    }
}
