/*
 * A page that renders no markup of its own: when rendering starts it redirects the browser to
 * configuration/LinkWithCloudSite/Default.aspx, prefixed with the string from
 * LS.General.PathPrefix(). The constructor sets the page's virtual path, and the first instance
 * also builds a static dependency list. FrameworkInitialize then builds the control tree, which
 * attaches the redirect as the render method, and registers that dependency list.
 */
namespace ASP {
    using System.ComponentModel;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.Security;
    using System.Web.Profile;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Web.UI.HtmlControls;
    using Microsoft.SqlServer.Server;

    /// <summary>
    ///_configuration_itassetdataplatform_default_aspx 的摘要描述。
    ///</summary>
    public class configuration_itassetdataplatform_default_aspx : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState, System.Web.IHttpHandler {

        #region Web Form Designer generated code

        [System.Diagnostics.DebuggerNonUserCode()]
				private void __BuildControlTree(configuration_itassetdataplatform_default_aspx __ctrl) {

						InitializeCulture();
            // Replaces normal child-control rendering with __Render__control1, so the redirect is
            // the page's only output.
            __ctrl.SetRenderMethodDelegate(new System.Web.UI.RenderMethod(this.__Render__control1));
        }

        #endregion

        protected System.Web.Profile.DefaultProfile Profile {
            get {
                return ((System.Web.Profile.DefaultProfile)(this.Context.Profile)); 
            }
        }

        /// <summary>
        /// False stops Page_Load-style methods from being bound by name.
        /// </summary>
        protected override bool SupportAutoEvents {
					get {
						return false;
					}
				}

        protected global_asax ApplicationInstance {
            get {
                return ((global_asax)(this.Context.ApplicationInstance));
            }
        }

        private void __Render__control1(System.Web.UI.HtmlTextWriter __w, System.Web.UI.Control parameterContainer) {
     // If PathPrefix() returns "/app/", the target is
     // "/app/configuration/LinkWithCloudSite/Default.aspx"; this Redirect overload also ends the
     // response.
     Response.Redirect(LS.General.PathPrefix() + "configuration/LinkWithCloudSite/Default.aspx"); 
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        override protected void FrameworkInitialize() {
            base.FrameworkInitialize();
            __BuildControlTree(this);
            // The constructor has already run, so __fileDependencies is set by this point.
            AddWrappedFileDependencies(__fileDependencies);
            // Later reads of form, query string and cookie values are checked for potentially
            // dangerous input.
            Request.ValidateInput();
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        public override int GetTypeHashCode() {
                        return 5381;
                }

        [System.Diagnostics.DebuggerNonUserCode()]
        public override void ProcessRequest(System.Web.HttpContext context) {
            base.ProcessRequest(context);
        }

        private static bool __initialized = false;
        private static object __fileDependencies;

        [System.Diagnostics.DebuggerNonUserCode()]
        public configuration_itassetdataplatform_default_aspx() {
            string[] dependencies;
                        ((System.Web.UI.Page)(this)).AppRelativeVirtualPath = "~/configuration/ITAssetDataPlatform/Default.aspx";
            // Only the first instance builds the list; later instances reuse the static value.
            if ((__initialized == false)) {
                dependencies = new string[1];
                dependencies[0] = "~/configuration/ITAssetDataPlatform/Default.aspx";
                __fileDependencies = this.GetWrappedFileDependencies(dependencies);
                __initialized = true;
            }
        }
    }
}
