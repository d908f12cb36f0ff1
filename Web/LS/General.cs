using System.Configuration;
using System.Data;
using System.Linq;
using System.Web;
using LS.Utility;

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

        /// <summary>
        /// The height in pixels of the menu bar at the top of the pages.
        /// </summary>
        public static int GetMenuHeight()
        {
            return ApplicationProperties.IsUiModernizationEnabled() ? 88 : 40;
        }

        /// <summary>
        /// The site's version (this assembly's): major.minor.build, or all four parts when full.
        /// The pages put it after their style and script addresses, so that a new version is fetched anew.
        /// </summary>
        public static string GetWebversion(bool full)
        {
            return typeof(General).Assembly.GetName().Version.ToString(full ? 4 : 3);
        }

        /// <summary>
        /// The oldest version that a scanning server runs (tsysASServers.Version); empty with no servers.
        /// </summary>
        public static string GetLowestServiceVersion()
        {
            return DB.ExecuteDataset("SELECT Version FROM tsysASServers").AsEnumerable().Select(row => row.Field<string>("Version"))
                .Where(version => System.Version.TryParse(version, out _)).OrderBy(System.Version.Parse).FirstOrDefault() ?? string.Empty;
        }

        /// <summary>
        /// The hidden field that carries the session's anti-forgery token in a form, made when the
        /// session first needs it.
        /// </summary>
        public static string GetCsrfHtml()
        {
            var session = HttpContext.Current.Session;
            if (!(session["CsrfToken"] is string token))
            {
                session["CsrfToken"] = token = System.Guid.NewGuid().ToString("N");
            }

            return "<input type=\"hidden\" name=\"csrftoken\" value=\"" + token + "\" />";
        }

        /// <summary>
        /// The request's query value of that name, or the default when it has none.
        /// </summary>
        public static string GetQueryValueWithDefault(string name, string defaultValue)
        {
            return HttpContext.Current.Request.QueryString[name] ?? defaultValue;
        }

        /// <summary>
        /// Answers an action as the console's actions do, as JSON: Error, and Emsg, why the action was
        /// refused (empty when it was done); then ends the request.
        /// </summary>
        public static void Answer(string refused)
        {
            WriteJson(new { Error = refused != null, Emsg = refused ?? string.Empty });
        }

        /// <summary>
        /// Answers with the value as JSON and ends the request.
        /// </summary>
        public static void WriteJson(object value)
        {
            var response = HttpContext.Current.Response;
            response.ContentType = "application/json";
            response.Write(new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(value));
            response.End();
        }

        /// <summary>
        /// Refuses a form's value: 400, with the page's message; then ends the request.
        /// </summary>
        public static void Refuse(string message)
        {
            var response = HttpContext.Current.Response;
            response.StatusCode = 400;
            response.Write(HttpUtility.HtmlEncode(message));
            response.End();
        }

        /// <summary>
        /// Answers that what the request names is not there: 404, with the page's message; then ends the request.
        /// </summary>
        public static void NotFound(string message)
        {
            HttpContext.Current.Response.StatusCode = 404;
            HttpContext.Current.Response.Write(HttpUtility.HtmlEncode(message));
            HttpContext.Current.Response.End();
        }

        /// <summary>
        /// True for a report of an asset group's assets, whose name starts with "group".
        /// </summary>
        public static bool IsGroup(string report)
        {
            return report != null && report.StartsWith("group", System.StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Sends a user without website access to the login page.
        /// </summary>
        public static void CheckWebsiteAccess()
        {
            User.Current().CheckUserWebsiteAccess();
        }
    }
}
