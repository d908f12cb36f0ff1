// Stand-in for the site's sign-in (Windows authentication under IIS, or the login page, which is not
// in this source): it hands every request the signed-in user named by the web.config setting
// "SignIn.User" (DOMAIN\user). What follows from the name (the user's row, roles, permissions and
// website access) is the site's own. With the setting empty, no one is signed in.
using System.Configuration;
using System.Security.Principal;
using System.Web;

namespace Stubs.SignIn
{
    public class SignInModule : IHttpModule
    {
        public void Init(HttpApplication application)
        {
            application.AuthenticateRequest += (sender, e) =>
            {
                var name = ConfigurationManager.AppSettings["SignIn.User"];
                if (!string.IsNullOrEmpty(name))
                {
                    application.Context.User = new GenericPrincipal(new GenericIdentity(name, "Windows"), new string[0]);
                }
            };
        }

        public void Dispose()
        {
        }
    }
}
