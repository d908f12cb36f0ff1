/*
 * Serves a page whose request handling is left to the base Page pipeline; during initialization it
 * builds the control tree, registers file dependencies and then turns on request input validation.
 * A separate holder class offers a method that creates new page instances.
 */
namespace ASP {
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Web.UI.HtmlControls;
    
    public partial class fullcalendar_fullcalendar_js_aspx : System.Web.UI.Page, System.Web.SessionState.IReadOnlySessionState, System.Web.SessionState.IRequiresSessionState, System.Web.IHttpHandler {
        
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void FrameworkInitialize() {
            base.FrameworkInitialize();
            this.__BuildControlTree(this);
            this.AddWrappedFileDependencies(__fileDependencies);
            // Runs after the control tree and dependencies are set up, so later reads of form,
            // query and cookie values are validated.
            this.Request.ValidateInput();
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        public override int GetTypeHashCode() {
            // Fixed constant, so every instance reports the same type hash.
            return -1618563296;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        public override void ProcessRequest(System.Web.HttpContext context) {
            base.ProcessRequest(context);
        }
    }
}
namespace __ASP {
    internal class FastObjectFactory_app_web_kbmd14sp {
        private FastObjectFactory_app_web_kbmd14sp() {
        }
        
        /// <summary>
        /// Returns a fresh page on each call; the private constructor above keeps outside code from
        /// instantiating the holder class itself.
        /// </summary>
        private static object Create_ASP_fullcalendar_fullcalendar_js_aspx() {
            return new ASP.fullcalendar_fullcalendar_js_aspx();
        }
    }
}
