/*
 * Serves the helpdesk email default page on the global default code-behind class. Initialization
 * runs the base setup, builds the control tree on the page itself, then registers the static file
 * dependencies, and requests go straight to the base handler.
 */
namespace ASP {
    
    
    public partial class configuration_helpdeskemail_default_aspx : global::configuration_HelpdeskEmail_Default {
        
        private static object @__fileDependencies;
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected override void FrameworkInitialize() {
            base.FrameworkInitialize();
            this.__BuildControlTree(this);
            this.AddWrappedFileDependencies(@__fileDependencies);
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override int GetTypeHashCode() {
            return -113181732;
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override void ProcessRequest(System.Web.HttpContext context) {
            base.ProcessRequest(context);
        }
    }
}
