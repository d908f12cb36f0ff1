/*
 * Serves the first-run welcome topic, a hidden block of fixed text. Unlike the other wizard pages,
 * it derives straight from Page and has no code-behind, so it depends on its markup file alone. It
 * builds its output as a single literal child control rather than a render delegate. It asks for
 * session state and turns off automatic event wiring.
 */
namespace ASP {
    
    
    /// <summary>
    ///firstrun_welcome_aspx 的ASP.NET 应用程序核心类
    ///</summary>
    public class firstrun_welcome_aspx : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState, System.Web.IHttpHandler {
        
        private static bool @__initialized;
        
        private static object @__fileDependencies;
        
        /// <summary>
        /// firstrun_welcome_aspx 类的默认构造函数。
        ///</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public firstrun_welcome_aspx() {
            this.AppRelativeVirtualPath = "~/Firstrun/Welcome.aspx";
            // The static flag means only the first instance builds the single-file dependency
            // list.
            if ((firstrun_welcome_aspx.@__initialized == false)) {
                string[] dependencies;
                dependencies = new string [1] {
                        "~/Firstrun/Welcome.aspx"};
                firstrun_welcome_aspx.@__fileDependencies = this.GetWrappedFileDependencies(dependencies);
                firstrun_welcome_aspx.@__initialized = true;
            }
        }

        /// <summary>
        /// Typed access to the request's profile; the cast throws InvalidCastException if
        /// Context.Profile is some other type.
        /// </summary>
        protected global::System.Web.Profile.DefaultProfile Profile {
            get {
                return ((global::System.Web.Profile.DefaultProfile)(this.Context.Profile));
            }
        }
        
        /// <summary>
        /// Returning false means Page_Load-style handlers are not wired up automatically, and this
        /// page defines none.
        /// </summary>
        protected override bool SupportAutoEvents {
            get {
                return false;
            }
        }
        
        /// <summary>
        /// Typed access to the application object; the cast throws InvalidCastException if it is
        /// not a global_asax.
        /// </summary>
        protected global::ASP.global_asax ApplicationInstance {
            get {
                return ((global::ASP.global_asax)(this.Context.ApplicationInstance));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void @__BuildControlTree(firstrun_welcome_aspx @__ctrl) {
            @__ctrl.EnableEventValidation = false;
            this.InitializeCulture();
            // The literal is added through IParserAccessor as the page's only child, and default
            // rendering writes it out unchanged.
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n\r\n<div id=\"firstrunWelcome\" class=\"firstrunTopic\" style=\"display: none;\">\r\n    <h3>Welcome to Lan<span" +
                        " style=\"color: #FF8A00;\">sweeper</span>!</h3>\r\n    <div id=\"firstrunWelcomeText\">" +
                        "\r\n        <p>\r\n            This wizard guides you through the process of unlocking y" +
                        "our Ralvorix installation, configuring your login and setting up the initial sca" +
                        "nning configuration.\r\n        </p>\r\n        <p>\r\n            You can always change the" +
                        "se settings at a later time or submit additional network segments for scanning.\r\n     " +
                        "   </p>\r\n    </div>\r\n</div>\r\n"));
        }
        
        /// <summary>
        ///FrameworkInitialize 方法
        ///</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected override void FrameworkInitialize() {
            base.FrameworkInitialize();
            this.@__BuildControlTree(this);
            this.AddWrappedFileDependencies(firstrun_welcome_aspx.@__fileDependencies);
        }
        
        /// <summary>
        ///GetTypeHashCode 方法
        ///</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override int GetTypeHashCode() {
            // Fixed per-type value that the page framework uses to tell page types apart, for
            // instance when checking posted view state.
            return 1236230536;
        }
        
        /// <summary>
        ///ProcessRequest 方法
        ///</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override void ProcessRequest(global::System.Web.HttpContext context) {
            // Delegates to Page.ProcessRequest for the standard lifecycle.
            base.ProcessRequest(context);
        }
    }
}
