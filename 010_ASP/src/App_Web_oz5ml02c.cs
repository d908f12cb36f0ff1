/*
 * Serves one configuration page and creates page instances. The page class extends a base page
 * class and handles requests through it. At initialization it builds its control tree and then
 * registers its file dependencies. A separate factory holds private static methods, each returning
 * a new instance of one page class typed as object.
 */
namespace ASP {
    using System.Web;
    using System.Web.SessionState;
    using System.Web.Security;
    using System.Web.Profile;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Web.UI.HtmlControls;
    
    
    public partial class configuration_helpdeskusers_helpdeskusersactions_aspx : global::configuration_HelpdeskUsers_HelpdeskUsersActions, System.Web.IHttpHandler {
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void FrameworkInitialize() {
            // The base initialization runs first, before this page adds its own controls to
            // itself.
            base.FrameworkInitialize();
            this.__BuildControlTree(this);
            // Dependencies are registered only after the control tree is built.
            this.AddWrappedFileDependencies(@__fileDependencies);
        }
        [System.Diagnostics.DebuggerNonUserCode()]
        public override int GetTypeHashCode() {
            // Returns the same fixed constant on every call, so all instances report one type
            // hash.
            return -1178201225;
        }
        [System.Diagnostics.DebuggerNonUserCode()]
        public override void ProcessRequest(HttpContext context) {
            // Passes the request straight to the inherited handler with no added behavior.
            base.ProcessRequest(context);
        }
    }
}
namespace __ASP {
    using System.Web;
    using System.Web.SessionState;
    using System.Web.Security;
    using System.Web.Profile;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Web.UI.HtmlControls;
    
    
    internal class FastObjectFactory_app_web_oz5ml02c {
        
        /// <summary>
        /// The private constructor stops outside code from creating instances, so the class is used
        /// only through its static methods.
        /// </summary>
        private FastObjectFactory_app_web_oz5ml02c() {
        }
        
        private static object Create_ASP_configuration_helpdeskusers_default_aspx() {
            object result;
            result = new ASP.configuration_helpdeskusers_default_aspx();
            return result;
        }
        
        private static object Create_ASP_configuration_helpdeskusers_currentusers_aspx() {
            object result;
            result = new ASP.configuration_helpdeskusers_currentusers_aspx();
            return result;
        }
        
        private static object Create_ASP_configuration_helpdeskusers_helpdeskusersactions_aspx() {
            object result;
            result = new ASP.configuration_helpdeskusers_helpdeskusersactions_aspx();
            return result;
        }
    }
}
