/*
 * HTTP handler that a client polls to refresh its session and, when an "aqb" request value is
 * present, keep that query builder id alive.
 */
using System;
using System.Web;
using System.Web.SessionState;
using ActiveQueryBuilder.Web.Server;
using LS;

/// <summary>
/// IRequiresSessionState gives the handler writable session access.
/// </summary>
public class SessionHeartbeat : IHttpHandler, IRequiresSessionState {
    public void ProcessRequest(HttpContext context) {
        // Keep the session alive
        context.Session["Heartbeat"] = DateTime.Now;

        // Keep AQB report alive
        var aqbId = HttpContext.Current.Request["aqb"];
        // Without an "aqb" value, only the session is refreshed.
        if (!string.IsNullOrEmpty(aqbId)) {
            User.Current().AqbIdStore.KeepAqbAlive(aqbId);
            QueryBuilderStore.Get(aqbId);
        }
        context.Response.Write("success");
    }

    public bool IsReusable {
        get {
            // False makes ASP.NET create a new handler instance for each request.
            return false;
        }
    }
}
