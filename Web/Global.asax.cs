/// <summary>
/// The class that Global.asax inherits. The site handles no application or session events, so it
/// adds nothing to HttpApplication.
/// </summary>
public class global_asax : System.Web.HttpApplication
{
}

namespace ASP
{
    /// <summary>
    /// The compiled ~/global.asax: the application class of the site, which the pages cast their
    /// ApplicationInstance to.
    /// </summary>
    public class global_asax : global::global_asax
    {
    }
}
