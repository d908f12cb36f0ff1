/*
 * A page whose only output is a redirect: building its control tree installs a render delegate,
 * and rendering sends the client to the LinkWithCloudSite default page. The constructor computes
 * the page's file dependency list once per process, and FrameworkInitialize attaches that list to
 * each instance.
 */
namespace ASP {
    using System.Web;
    using System.Web.UI;

    public class configuration_itassetdataplatform_default_aspx : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState, System.Web.IHttpHandler {

    private static bool __initialized;

    private static object __fileDependencies;

    protected global_asax ApplicationInstance {
        get {
            return (global_asax)this.Context.ApplicationInstance;
        }
    }

    protected System.Web.Profile.DefaultProfile Profile {
        get {
            return (System.Web.Profile.DefaultProfile)this.Context.Profile;
        }
    }

    /// <summary>
    /// False means handlers such as Page_Load are not wired up by name.
    /// </summary>
    protected override bool SupportAutoEvents {
        get {
            return false;
        }
    }

    private void __Render__control1(HtmlTextWriter __w, Control parameterContainer) {
        // The one-argument Redirect ends the response, so nothing else is rendered after it.
        Response.Redirect(LS.General.PathPrefix() + "configuration/LinkWithCloudSite/Default.aspx");
}

    private void __BuildControlTree(ASP.configuration_itassetdataplatform_default_aspx __ctrl) {
        this.InitializeCulture();
        // The page renders through this delegate instead of its normal child rendering.
        __ctrl.SetRenderMethodDelegate(new RenderMethod( __Render__control1));
}

    protected override void FrameworkInitialize() {
        base.FrameworkInitialize();
        this.__BuildControlTree(this);
        this.AddWrappedFileDependencies(__fileDependencies);
        // Request values are checked for potentially dangerous input when they are first read.
        this.Request.ValidateInput();
}

    public override int GetTypeHashCode() {
        return 5381;
    }

    public override void ProcessRequest(HttpContext context) {
        base.ProcessRequest(context);
    }

    public configuration_itassetdataplatform_default_aspx() {
        this.AppRelativeVirtualPath = "~/configuration/ITAssetDataPlatform/Default.aspx";
        // Only the first instance builds the dependency list; later instances reuse the static
        // field.
        if ((__initialized == false)) {
            string[] dependencies;
            string[] tempArray = new string[1];
            tempArray[0] = "~/configuration/ITAssetDataPlatform/Default.aspx";
            dependencies = tempArray;
            ASP.configuration_itassetdataplatform_default_aspx.__fileDependencies = this.GetWrappedFileDependencies(dependencies);
            __initialized = true;
        }
    }
}
}
