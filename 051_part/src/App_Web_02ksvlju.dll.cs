/*
 * An ASP.NET page that, on load, passes its banner flag by reference to a credentials loader and
 * exposes the request's profile and application objects as typed properties; session state is
 * marked read-only.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.Security;
using System.Web.Profile;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Security.Principal;
using System.CodeDom.Compiler;
using System.IO.Compression;
using ASP;
using LS;

public class scanning_Credentials_Default : LS.NoViewStatePage, System.Web.SessionState.IReadOnlySessionState, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Starts false; any other value can only come through the ref argument in Page_Load.
    /// </summary>
    public bool ShowAddCredentialsBanner;
    protected void Page_Load(object sender, System.EventArgs e)
    {
        LS.CF.Credentials.Load(ref this.ShowAddCredentialsBanner);
    }
    protected System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            // Direct cast: throws InvalidCastException if the context's profile is not a
            // DefaultProfile.
            return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
        }
    }
    protected global_asax ApplicationInstance
    {
        get
        {
            return ((global_asax)(this.Context.ApplicationInstance));
        }
    }
}
