/*
 * Serves the helpdesk email actions page as an HTTP handler built on the global code-behind class.
 * It also keeps a factory whose static methods each construct a new instance of this page or of
 * the helpdesk email default page. On initialization, the page builds its control tree on itself
 * and then registers the static file dependencies.
 */
namespace ASP {
    
    
    public partial class configuration_helpdeskemail_helpdeskemailactions_aspx : global::configuration_HelpdeskEmail_HelpdeskEmailActions, System.Web.IHttpHandler {
        
        private static object @__fileDependencies;
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected override void FrameworkInitialize() {
            base.FrameworkInitialize();
            this.__BuildControlTree(this);
            this.AddWrappedFileDependencies(@__fileDependencies);
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override int GetTypeHashCode() {
            // Returns a fixed constant for this page type; the default page returns a different
            // one.
            return -128552202;
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override void ProcessRequest(System.Web.HttpContext context) {
            base.ProcessRequest(context);
        }
    }
}
namespace @__ASP {
    
    
    internal class @FastObjectFactory_app_web_rjnwzvlc {
        
        private FastObjectFactory_app_web_rjnwzvlc() {
        }
        
        private static object @Create_ASP_configuration_helpdeskemail_default_aspx() {
            return new ASP.configuration_helpdeskemail_default_aspx();
        }
        
        private static object @Create_ASP_configuration_helpdeskemail_helpdeskemailactions_aspx() {
            return new ASP.configuration_helpdeskemail_helpdeskemailactions_aspx();
        }
    }
}
