/*
 * Provides two private static factory methods, each returning a new instance of one helpdesk email
 * page class typed as object.
 */
namespace __ASP {
    using System.Data.SqlClient;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.DynamicData;
    using System.Web.ModelBinding;
    
    
    internal class FastObjectFactory_app_web_fxfldh2d {
        
        /// <summary>
        /// The constructor is private, so the class is never instantiated and only its static
        /// methods are used.
        /// </summary>
        private FastObjectFactory_app_web_fxfldh2d() {
        }
        
        private static object Create_ASP_configuration_helpdeskemail_default_aspx() {
            return new ASP.configuration_helpdeskemail_default_aspx();
        }
        
        private static object Create_ASP_configuration_helpdeskemail_helpdeskemailactions_aspx() {
            return new ASP.configuration_helpdeskemail_helpdeskemailactions_aspx();
        }
    }
}
