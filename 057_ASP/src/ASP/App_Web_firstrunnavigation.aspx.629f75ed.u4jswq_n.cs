/*
 * Serves the first-run navigation page. The constructor records the page's virtual path and, once
 * per process, its file dependencies. FrameworkInitialize builds the control tree and turns on
 * request validation. Rendering then writes the step list held in Pages and runs the pages view as
 * a child request, with flags taken from the query. Pages is filled by the base class's Page_Load,
 * which runs before rendering, so the render method sees the final list.
 */
namespace ASP {
    /// <summary>
    ///firstrun_firstrunnavigation_aspx 的ASP.NET 应用程序核心类
    ///</summary>
    public class firstrun_firstrunnavigation_aspx : global::Firstrun_FirstRunNavigation, System.Web.IHttpHandler {
        
        /// <summary>
        /// Guards the one-time dependency setup, so later instances reuse the shared value in
        /// __fileDependencies.
        /// </summary>
        private static bool @__initialized;
        
        private static object @__fileDependencies;
        
        /// <summary>
        /// firstrun_firstrunnavigation_aspx 类的默认构造函数。
        ///</summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public firstrun_firstrunnavigation_aspx() {
            this.AppRelativeVirtualPath = "~/Firstrun/FirstRunNavigation.aspx";
            if ((global::ASP.firstrun_firstrunnavigation_aspx.@__initialized == false)) {
                string[] dependencies;
                dependencies = new string [2];
                dependencies[0] = "~/Firstrun/FirstRunNavigation.aspx";
                dependencies[1] = "~/Firstrun/FirstRunNavigation.aspx.cs";
                global::ASP.firstrun_firstrunnavigation_aspx.@__fileDependencies = this.GetWrappedFileDependencies(dependencies);
                global::ASP.firstrun_firstrunnavigation_aspx.@__initialized = true;
            }
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void @__BuildControlTree(global::ASP.firstrun_firstrunnavigation_aspx @__ctrl) {
            this.InitializeCulture();
            // Rendering goes through __Render__control1 instead of child controls, since the page
            // adds none.
            @__ctrl.SetRenderMethodDelegate(new System.Web.UI.RenderMethod(this.@__Render__control1));
        }

        private void @__Render__control1(System.Web.UI.HtmlTextWriter @__w, System.Web.UI.Control parameterContainer) {
@__w.Write("\r\n\r\n<div id=\"firstrunPages\" data-pages=\"");

    
    #line 7 "Firstrun/FirstRunNavigation.aspx"
    // Pages is a comma-separated list of step numbers, and encoding keeps it inside the attribute
    // quotes.
    @__w.Write(System.Web.HttpUtility.HtmlEncode(Pages));

    
    #line default
    #line hidden
@__w.Write("\">\r\n    ");

    
    #line 8 "Firstrun/FirstRunNavigation.aspx"
    // withconfig becomes 1 when any of classic, classicoption or advancedscanning is 1; for
    // example, only advancedscanning=1 still gives withconfig=1. A missing cloudtokenfilefound
    // leaves showcloudlogin with an empty value.
    Server.Execute(LS.General.PathPrefix() + "Firstrun/FirstRunPages.aspx?pages=" + Pages
            + "&withconfig=" + (Request["classic"] == "1" || Request["classicoption"] == "1" || Request["advancedscanning"] == "1" ? "1" : "0")
            + "&showcloudlogin=" + Request["cloudtokenfilefound"]);

    
    #line default
    #line hidden
@__w.Write("\r\n</div>\r\n<div class=\"firstrunButtons\" id=\"firstrunButtonsNext\" style=\"float: right;\">\r\n    <table>\r\n        <tr>\r\n            <td>\r\n                <div>\r\n                    <a href=\"#\" class=\"btn\" id=\"nextBtn\" onmousedown=\"return false\">Next</a>\r\n                </div>\r\n            </td>\r\n        </tr>\r\n    </table>\r\n</div>\r\n");

}

        
        #line default
        #line hidden
        /// <summary>
        ///FrameworkInitialize 方法
        ///</summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected override void FrameworkInitialize() {
            base.FrameworkInitialize();
            this.@__BuildControlTree(this);
            this.AddWrappedFileDependencies(global::ASP.firstrun_firstrunnavigation_aspx.@__fileDependencies);
            // Runs after the control tree is built and before Page_Load, so later reads of Request
            // collections, including those in Page_Load and the render method, are checked by
            // ASP.NET request validation.
            this.Request.ValidateInput();
        }

        /// <summary>
        ///GetTypeHashCode 方法
        ///</summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override int GetTypeHashCode() {
            return -1252864441;
        }

        /// <summary>
        ///ProcessRequest 方法
        ///</summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override void ProcessRequest(System.Web.HttpContext context) {
            base.ProcessRequest(context);
        }
    }
}
