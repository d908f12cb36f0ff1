// Stand-in for ActiveQueryBuilder's web server part, a paid report designer that no registry serves:
// only the call the web console makes (SessionHeartbeat.ashx), built into Web.dll. No designer runs here.
using System.Web;

namespace ActiveQueryBuilder.Web.Server
{
    public static class QueryBuilderStore
    {
        /// <summary>
        /// The query builder the session keeps under that id, which asking for keeps alive; null when it keeps none.
        /// </summary>
        public static object Get(string id)
        {
            return HttpContext.Current.Session?["QueryBuilder_" + id];
        }
    }
}
