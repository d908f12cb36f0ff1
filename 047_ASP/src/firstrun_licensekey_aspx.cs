/*
 * Serves the first-run license key page, whose whole output is fixed HTML for a hidden key-entry
 * panel written by one render method, with the unlock icon path built from
 * LS.General.PathPrefix(). The first constructed instance builds the page's file dependency list
 * once and stores it in static fields. FrameworkInitialize then wires each instance's rendering
 * and attaches that shared list.
 */
#pragma warning disable 1591

namespace ASP {
    
    
    /// <summary>
    ///firstrun_licensekey_aspx
    ///</summary>
    public class firstrun_licensekey_aspx : global::Firstrun_LicenseKey, System.Web.IHttpHandler {
        
        /// <summary>
        /// Shared by all instances and set only after the dependency list is stored, so later
        /// constructors skip rebuilding it.
        /// </summary>
        private static bool @__initialized;
        
        /// <summary>
        /// Wrapped dependencies on the .aspx file and its code file, built once and read in
        /// FrameworkInitialize.
        /// </summary>
        private static object @__fileDependencies;
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public firstrun_licensekey_aspx() {
            string[] dependencies;
            this.AppRelativeVirtualPath = "~/Firstrun/LicenseKey.aspx";
            if ((ASP.firstrun_licensekey_aspx.@__initialized == false)) {
                dependencies = new string[2];
                dependencies[0] = "~/Firstrun/LicenseKey.aspx";
                dependencies[1] = "~/Firstrun/LicenseKey.aspx.cs";
                // Only the first instance reaches this, so the wrapped list is created a single
                // time per application domain.
                ASP.firstrun_licensekey_aspx.@__fileDependencies = this.GetWrappedFileDependencies(dependencies);
                ASP.firstrun_licensekey_aspx.@__initialized = true;
            }
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void @__BuildControlTree(ASP.firstrun_licensekey_aspx @__ctrl) {
            // With event validation off, posted values are not checked against the values this
            // page rendered.
            @__ctrl.EnableEventValidation = false;
            this.InitializeCulture();
            // The render delegate replaces default child rendering, so the page outputs only what
            // __Render__control1 writes.
            @__ctrl.SetRenderMethodDelegate(new System.Web.UI.RenderMethod(this.@__Render__control1));;
        }
        
        /// <summary>
        /// The textarea named "license" is the form field that carries the pasted key; the red
        /// error block starts empty.
        /// </summary>
        private void @__Render__control1(System.Web.UI.HtmlTextWriter @__w, System.Web.UI.Control parameterContainer) {
            @__w.Write("\r\n\r\n<div id=\"firstrunLicenseKey\" style=\"display: none; text-align: center;\" class=" +
                    "\"firstrunTopic\">\r\n    <h3>You’re almost there!</h3>\r\n    <p style=\"text-align:" +
                    " center; color: grey;\">\r\n        <span id=\"keyRequired2\">You\'ll need a product" +
                    " key to unlock your installation.</span><br />\r\n        Copy-paste or drag-and" +
                    "-drop your key in the box below and you\'re all set.\r\n    </p>\r\n    <div align=" +
                    "\"center\" style=\"margin-top: 40px;\">\r\n        <img id=\"licenseUnlockIcon\" class" +
                    "=\"unlockIcon\" src=\"");
            // The prefix goes directly before the image path, so a prefix of "../" would give
            // "../images/Unlock_icon.png".
            @__w.Write(LS.General.PathPrefix());
            @__w.Write("images/Unlock_icon.png\" alt=\"lock\"/>\r\n    </div>\r\n    <fieldset>            \r\n" +
                    "        <textarea id=\"licenseArea\" name=\"license\" spellcheck=\"false\"></textarea>\r" +
                    "\n    </fieldset>\r\n    <div class=\"errorBlock\">\r\n        <div style=\"text-align: c" +
                    "enter; color: #ff0000; font-weight: 400; margin-bottom: 10px; height: 45px;\">\r\n " +
                    "       </div>\r\n    </div>\r\n    <p style=\"text-align: center; color: grey; margin" +
                    "-top: 10px;\">\r\n        Don\'t have one? Check your inbox, we probably sent you one" +
                    " already.<br />\r\n        If you can\'t find it <a href=\"https://www.ralvorix.com/" +
                    "first-run-unlock/\" target=\"_blank\" id=\"keyRequestLink\">request a new key</a> or" +
                    " contact <a href=\"https://www.ralvorix.com/contact-sales/\" target = \"_blank\">sa" +
                    "les</a>.\r\n    </p>\r\n</div>\r\n");
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected override void FrameworkInitialize() {
            base.FrameworkInitialize();
            // Runs after base setup so the render delegate is registered on an initialized page.
            this.@__BuildControlTree(this);
            this.AddWrappedFileDependencies(ASP.firstrun_licensekey_aspx.@__fileDependencies);
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override int GetTypeHashCode() {
            // A constant, so every instance reports the same type hash.
            return 909526700;
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override void ProcessRequest(System.Web.HttpContext context) {
            base.ProcessRequest(context);
        }
    }
}
#pragma warning restore 1591
