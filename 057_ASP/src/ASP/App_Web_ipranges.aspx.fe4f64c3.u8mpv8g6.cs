/*
 * Serves the hidden IP-range topic of the first-run wizard. The constructor sets up the shared
 * file dependencies once, FrameworkInitialize builds the tree, and rendering writes a heading
 * chosen by a feature toggle plus an empty container. Unlike the navigation and data pages,
 * FrameworkInitialize here does not call Request.ValidateInput.
 */
namespace ASP {
    using System;
    
    
    /// <summary>
    ///firstrun_ipranges_aspx 的ASP.NET 应用程序核心类
    ///</summary>
    public class firstrun_ipranges_aspx : global::Firstrun_IpRanges, System.Web.IHttpHandler {
        
        private static bool @__initialized;
        
        private static object @__fileDependencies;
        
        /// <summary>
        /// firstrun_ipranges_aspx 类的默认构造函数。
        ///</summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public firstrun_ipranges_aspx() {
            this.AppRelativeVirtualPath = "~/Firstrun/IpRanges.aspx";
            // Static state is shared by all instances, so only the first instance created computes
            // the dependency list.
            if ((global::ASP.firstrun_ipranges_aspx.@__initialized == false)) {
                string[] dependencies;
                dependencies = new string [2];
                dependencies[0] = "~/Firstrun/IpRanges.aspx";
                dependencies[1] = "~/Firstrun/IpRanges.aspx.cs";
                global::ASP.firstrun_ipranges_aspx.@__fileDependencies = this.GetWrappedFileDependencies(dependencies);
                global::ASP.firstrun_ipranges_aspx.@__initialized = true;
            }
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void @__BuildControlTree(global::ASP.firstrun_ipranges_aspx @__ctrl) {
            @__ctrl.EnableEventValidation = false;
            this.InitializeCulture();
            @__ctrl.SetRenderMethodDelegate(new System.Web.UI.RenderMethod(this.@__Render__control1));
        }

        private void @__Render__control1(System.Web.UI.HtmlTextWriter @__w, System.Web.UI.Control parameterContainer) {
@__w.Write("\r\n\r\n<div id=\"firstrunInterfaces\" class=\"firstrunTopic\" style=\"display: none;\">\r\n    ");

    // The toggle is read on every render, so switching it changes the heading without rebuilding
    // the page.
    if (Ralvorix.FeatureToggles.FeatureTogglesProvider.IsProductivityDisplaysEnabled) {

@__w.Write("\r\n        <h3>Configure IP Range Scanning</h3>\r\n    ");

    } else {

@__w.Write("\r\n       <h3>Which IP ranges would you like to scan?</h3>\r\n    ");

    }

// ipRangesDataContainer is written empty; this page puts nothing inside it.
@__w.Write("\r\n    <div id=\"ipRangesDataContainer\">\r\n        \r\n    </div>\r\n</div>\r\n");

}

        /// <summary>
        ///FrameworkInitialize 方法
        ///</summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected override void FrameworkInitialize() {
            base.FrameworkInitialize();
            this.@__BuildControlTree(this);
            this.AddWrappedFileDependencies(global::ASP.firstrun_ipranges_aspx.@__fileDependencies);
        }

        /// <summary>
        ///GetTypeHashCode 方法
        ///</summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override int GetTypeHashCode() {
            // Fixed per-type value that the page framework uses to tell page types apart, for
            // instance when checking posted view state.
            return 369184611;
        }

        /// <summary>
        ///ProcessRequest 方法
        ///</summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override void ProcessRequest(System.Web.HttpContext context) {
            // Delegates to Page.ProcessRequest, which runs the full page lifecycle, including
            // FrameworkInitialize and rendering.
            base.ProcessRequest(context);
        }
    }
}
