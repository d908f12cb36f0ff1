using System.Configuration;
using System.Web;

namespace LS
{
    /// <summary>
    /// Helpers the pages share.
    /// </summary>
    public static class General
    {
        /// <summary>
        /// The site's own path, ending in a slash ("/" at the root, "/console/" under /console), so
        /// that a page can put a path such as "css/style.aspx" straight after it.
        /// </summary>
        public static string PathPrefix()
        {
            return VirtualPathUtility.AppendTrailingSlash(HttpRuntime.AppDomainAppVirtualPath);
        }

        /// <summary>
        /// The width in pixels of the left navigation, from the setting NavigationLeftWidth in
        /// web.config; 250 when it is not set.
        /// </summary>
        public static int GetNavigationLeftWidth()
        {
            return int.TryParse(ConfigurationManager.AppSettings["NavigationLeftWidth"], out var width) ? width : 250;
        }
    }
}
