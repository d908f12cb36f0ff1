/*
 * Renders the license-key step of the first-run wizard as a hidden, centered block with a text
 * area for the key, an empty error area and help links. The constructor registers the markup and
 * code-behind files as dependencies once per process. FrameworkInitialize builds the tree and
 * registers those dependencies. __Render__control1 writes everything, inserting only the path
 * prefix for the unlock image. Request validation is not turned on here.
 */
namespace ASP {
    /// <summary>
    ///firstrun_licensekey_aspx 的ASP.NET 应用程序核心类
    ///</summary>
    public class firstrun_licensekey_aspx : global::Firstrun_LicenseKey, System.Web.IHttpHandler {
        
        private static bool @__initialized;
        
        private static object @__fileDependencies;
        
        /// <summary>
        /// firstrun_licensekey_aspx 类的默认构造函数。
        ///</summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public firstrun_licensekey_aspx() {
            this.AppRelativeVirtualPath = "~/Firstrun/LicenseKey.aspx";
            // Only the first instance fills the static dependency object; later instances reuse
            // it.
            if ((global::ASP.firstrun_licensekey_aspx.@__initialized == false)) {
                string[] dependencies;
                dependencies = new string [2];
                dependencies[0] = "~/Firstrun/LicenseKey.aspx";
                dependencies[1] = "~/Firstrun/LicenseKey.aspx.cs";
                global::ASP.firstrun_licensekey_aspx.@__fileDependencies = this.GetWrappedFileDependencies(dependencies);
                global::ASP.firstrun_licensekey_aspx.@__initialized = true;
            }
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void @__BuildControlTree(global::ASP.firstrun_licensekey_aspx @__ctrl) {
            @__ctrl.EnableEventValidation = false;
            this.InitializeCulture();
            // Output comes from __Render__control1 alone, because the page adds no child controls.
            @__ctrl.SetRenderMethodDelegate(new System.Web.UI.RenderMethod(this.@__Render__control1));
        }

        private void @__Render__control1(System.Web.UI.HtmlTextWriter @__w, System.Web.UI.Control parameterContainer) {
// The topic starts with display none, so it is not visible when first rendered.
@__w.Write("\r\n\r\n<div id=\"firstrunLicenseKey\" style=\"display: none; text-align: center;\" class=\"firstrunTopic\">\r\n    <h3>You’re almost there!</h3>\r\n    <p style=\"text-align: center; color: grey;\">\r\n        <span id=\"keyRequired2\">You\'ll need a product key to unlock your installation.</span><br />\r\n        Copy-paste or drag-and-drop your key in the box below and you\'re all set.\r\n    </p>\r\n    <div align=\"center\" style=\"margin-top: 40px;\">\r\n        <img id=\"licenseUnlockIcon\" class=\"unlockIcon\" src=\"");

    
    #line 16 "Firstrun/LicenseKey.aspx"
    // The unlock image URL is the unencoded PathPrefix result followed by images/Unlock_icon.png.
    @__w.Write(LS.General.PathPrefix());

    
    #line default
    #line hidden
// The key text area posts under the name license and has spell checking off. The error block's
// inner div is written empty with a fixed 45px height, so space for a message is reserved even
// when there is none.
@__w.Write("images/Unlock_icon.png\" alt=\"lock\"/>\r\n    </div>\r\n    <fieldset>            \r\n        <textarea id=\"licenseArea\" name=\"license\" spellcheck=\"false\"></textarea>\r\n    </fieldset>\r\n    <div class=\"errorBlock\">\r\n        <div style=\"text-align: center; color: #ff0000; font-weight: 400; margin-bottom: 10px; height: 45px;\">\r\n        </div>\r\n    </div>\r\n    <p style=\"text-align: center; color: grey; margin-top: 10px;\">\r\n        Don\'t have one? Check your inbox, we probably sent you one already.<br />\r\n        If you can\'t find it <a href=\"https://www.vendor.example/first-run-unlock/\" target=\"_blank\" id=\"keyRequestLink\">request a new key</a> or contact <a href=\"https://www.vendor.example/contact-sales/\" target = \"_blank\">sales</a>.\r\n    </p>\r\n</div>\r\n");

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
            this.AddWrappedFileDependencies(global::ASP.firstrun_licensekey_aspx.@__fileDependencies);
        }

        /// <summary>
        ///GetTypeHashCode 方法
        ///</summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override int GetTypeHashCode() {
            // Fixed per-type value that the page framework uses to tell page types apart, for
            // instance when checking posted view state.
            return 909526700;
        }

        /// <summary>
        ///ProcessRequest 方法
        ///</summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override void ProcessRequest(System.Web.HttpContext context) {
            // Delegates to Page.ProcessRequest, which runs FrameworkInitialize and then the normal
            // lifecycle and rendering.
            base.ProcessRequest(context);
        }
    }
}
