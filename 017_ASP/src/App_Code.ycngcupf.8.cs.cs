/*
 * Defines a page class that also serves as an HTTP handler, builds its control tree at
 * initialization and hands request processing to its base class, plus a factory class whose static
 * methods create page instances.
 */
namespace ASP {
    using System.Data.SqlClient;
    using System.Timers;
    using System.Web;
    using System.Web.Caching;
    using System.Web.SessionState;
    using System.Web.Security;
    using System.Web.Profile;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Web.UI.HtmlControls;
    using System.Diagnostics;
    using System.Security;
    using System.Security.Permissions;
    using System.Security.Policy;
    using System.Security.Cryptography;
    
    
    public partial class configuration_helpdeskemail_helpdeskemailactions_aspx : global::configuration_HelpdeskEmail_HelpdeskEmailActions, System.Web.IHttpHandler {

        /// <summary>
        /// The base class initializes first, then the control tree is built onto this page, then
        /// the files in __fileDependencies are registered as its dependencies.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void FrameworkInitialize() {
            base.FrameworkInitialize();
            this.__BuildControlTree(this);
            this.AddWrappedFileDependencies(__fileDependencies);
        }
        
        /// <summary>
        /// Returns a constant, so every instance reports the same type hash.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        public override int GetTypeHashCode() {
            return -128552202;
        }
        
        /// <summary>
        /// Adds no behavior and passes each request straight to the base class.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        public override void ProcessRequest(System.Web.HttpContext context) {
            base.ProcessRequest(context);
        }
    }
}
namespace __ASP {
    using System.Security;
    using System.Security.Cryptography;

    /// <summary>
    /// The private constructor blocks instantiation, so only the static methods are usable; each
    /// returns a new page instance typed as object.
    /// </summary>
    internal class FastObjectFactory_app_web_si2sqjuy {

        private FastObjectFactory_app_web_si2sqjuy() {
        }

        private static object Create_ASP_configuration_helpdeskemail_default_aspx() {
            return new ASP.configuration_helpdeskemail_default_aspx();
        }

        private static object Create_ASP_configuration_helpdeskemail_helpdeskemailactions_aspx() {
            return new ASP.configuration_helpdeskemail_helpdeskemailactions_aspx();
        }
    }
}
