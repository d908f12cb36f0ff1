/*
 * Factory that creates page objects without reflection. It has six private static methods, and
 * each returns a new instance of one scanning page class typed as object. The private constructor
 * means the class is never instantiated; only its static methods are meant to be reached.
 */
namespace __ASP {
    using System.Web;
    using System.Web.Caching;
    using System.Web.UI;
    
    
    [global::System.Runtime.CompilerServices.CompilerGlobalScopeAttribute()]
    internal class FastObjectFactory_app_web_vxw1wowg {
        /// <summary>
        /// Being private and empty, the constructor stops any outside code from creating an
        /// instance.
        /// </summary>
        private FastObjectFactory_app_web_vxw1wowg() {
        }

        /// <summary>
        /// Each Create method builds a new page on every call; no instance is cached or shared.
        /// </summary>
        private static object Create_ASP_scanning_scanningmethods_default_aspx() {
            return new ASP.scanning_scanningmethods_default_aspx();
        }

        private static object Create_ASP_scanning_scanningmethods_scanningexclusions_aspx() {
            return new ASP.scanning_scanningmethods_scanningexclusions_aspx();
        }

        private static object Create_ASP_scanning_scanningmethods_ldapconfigurationsactions_aspx() {
            return new ASP.scanning_scanningmethods_ldapconfigurationsactions_aspx();
        }

        private static object Create_ASP_scanning_scanningmethods_scanningtargets_aspx() {
            return new ASP.scanning_scanningmethods_scanningtargets_aspx();
        }

        private static object Create_ASP_scanning_scanningmethods_showschedule_aspx() {
            return new ASP.scanning_scanningmethods_showschedule_aspx();
        }

        private static object Create_ASP_scanning_scanningmethods_scanningserveractions_aspx() {
            return new ASP.scanning_scanningmethods_scanningserveractions_aspx();
        }
    }
}
