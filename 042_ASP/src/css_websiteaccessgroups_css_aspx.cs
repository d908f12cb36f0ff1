/*
 * Serves the stylesheet for the website access groups table as a page response. It follows the
 * same shape as the other stylesheet pages: a static dependency list built once, a render delegate
 * set in FrameworkInitialize, and CSS written directly to the response. The rules give a real
 * table and a separate header table the same fixed layout and matching per-column widths, so their
 * columns line up while the body scrolls inside a 500px container. PathPrefix() is spliced in
 * front of three image URLs: the filter icon and the two sort arrows.
 */
namespace ASP {
    using System;
    using System.Data.SqlClient;
    using System.Web.Routing;
    using System.Web;
    using System.Web.Caching;
    using System.Web.DynamicData;
    using System.Web.Handlers;
    using System.Web.SessionState;
    using System.Web.Profile;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    
    
    /// <summary>
    /// Read-only session access avoids the exclusive session lock, so this stylesheet can load in
    /// parallel with other requests from the same session.
    /// </summary>
    public class css_websiteaccessgroups_css_aspx : System.Web.UI.Page, System.Web.SessionState.IReadOnlySessionState, System.Web.SessionState.IRequiresSessionState, System.Web.IHttpHandler {
        
        /// <summary>
        /// Shared by all instances; it stays true after the first constructor, so the dependency
        /// list is built only once.
        /// </summary>
        private static bool @__initialized;
        
        /// <summary>
        /// Filled by the first constructor and reused by every request in FrameworkInitialize.
        /// </summary>
        private static object @__fileDependencies;
        
        /// <summary>
        /// The page's own .aspx path is the only dependency recorded.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public css_websiteaccessgroups_css_aspx() {
            string[] dependencies;
            this.AppRelativeVirtualPath = "~/css/WebsiteAccessGroups.css.aspx";
            if ((ASP.css_websiteaccessgroups_css_aspx.@__initialized == false)) {
                dependencies = new string[1];
                dependencies[0] = "~/css/WebsiteAccessGroups.css.aspx";
                ASP.css_websiteaccessgroups_css_aspx.@__fileDependencies = this.GetWrappedFileDependencies(dependencies);
                ASP.css_websiteaccessgroups_css_aspx.@__initialized = true;
            }
        }
        
        protected System.Web.Profile.DefaultProfile Profile {
            get {
                return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
            }
        }
        
        protected override bool SupportAutoEvents {
            get {
                return false;
            }
        }
        
        /// <summary>
        /// Casting to global_asax fails if the application instance is of another type.
        /// </summary>
        protected global_asax ApplicationInstance {
            get {
                return ((global_asax)(this.Context.ApplicationInstance));
            }
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void @__BuildControlTree(ASP.css_websiteaccessgroups_css_aspx @__ctrl) {
            @__ctrl.ResponseEncoding = "utf-8";
            @__ctrl.EnableViewState = false;
            @__ctrl.EnableEventValidation = false;
            // All output comes from __Render__control1 once this delegate is set.
            this.InitializeCulture();
            @__ctrl.SetRenderMethodDelegate(new System.Web.UI.RenderMethod(this.@__Render__control1));
        }
        
        private void @__Render__control1(System.Web.UI.HtmlTextWriter @__w, System.Web.UI.Control parameterContainer) {
            System.Web.HttpContext.Current.Response.AddHeader("Content-Type", "text/css");
            // With Expires at 10080 minutes, a client may keep this stylesheet for up to 7 days.
            Response.Expires = 10080;
            // table-layout: fixed makes both tables honor the declared column widths rather than
            // sizing columns from content. Columns 1, 2, 3, 4, 5 and 6 total 16+16+350+160+100+16
            // = 658px, which fits in the 710px container.
            @__w.Write("\r\n\r\n.websiteAccessGroupsTable, .fakeWebsiteAccessGroupsHeader {\r\n    margin-left:" +
                    " 5px;\r\n}\r\n\r\n.fakeWebsiteAccessGroupsHeader .filtercol {\r\n    width: 98%;\r\n    fon" +
                    "t-size: 10px;\r\n    border: #CCC solid 1px;\r\n    background: #FFF url(\"");
            // The prefix goes straight into a double-quoted url(); a prefix of "/app/" produces
            // url("/app/images/search.png").
            @__w.Write(LS.General.PathPrefix());
            @__w.Write("images/search.png\") no-repeat right;\r\n}\r\n\r\n.fakeWebsiteAccessGroupsHeader, .webs" +
                    "iteAccessGroupsTable {\r\n    table-layout: fixed;\r\n}\r\n\r\n.fakeWebsiteAccessGroupsHea" +
                    "der th.sortableTh {\r\n    cursor: pointer;\r\n}\r\n\r\n.fakeWebsiteAccessGroupsHeader sele" +
                    "ct, .websiteAccessGroupsTable select {\r\n    width: 98%;\r\n}\r\n\r\n.websiteAccessGroups" +
                    "Table tr td:first-child, .websiteAccessGroupsTable tr td:nth-child(2), .websiteAcces" +
                    "sGroupsTable tr td:nth-child(6),\r\n.fakeWebsiteAccessGroupsHeader tr th:first-child, " +
                    ".fakeWebsiteAccessGroupsHeader tr th:nth-child(2), .fakeWebsiteAccessGroupsHeader tr t" +
                    "h:nth-child(6) {\r\n    width: 16px;\r\n}\r\n\r\n.websiteAccessGroupsTable tr td:nth-child(4" +
                    "), .fakeWebsiteAccessGroupsHeader tr th:nth-child(4) {\r\n    width: 160px;\r\n}\r\n\r\n.webs" +
                    "iteAccessGroupsTable tr td:nth-child(5), .fakeWebsiteAccessGroupsHeader tr th:nth-chi" +
                    "ld(5) {\r\n    width: 100px;\r\n}\r\n\r\n.fakeWebsiteAccessGroupsHeader tr th:nth-child(5)" +
                    " {\r\n    width: 103px;\r\n}\r\n\r\n.websiteAccessGroupsTable tr td:nth-child(3), .fakeWeb" +
                    "siteAccessGroupsHeader tr th:nth-child(3) {\r\n    width: 350px;\r\n    max-width: 350px" +
                    ";\r\n    overflow: hidden;\r\n    text-overflow: ellipsis;\r\n    word-wrap: break-word;\r\n" +
                    "}\r\n\r\n.websiteAccessGroupsContainer {\r\n    overflow-x: hidden;\r\n    overflow-y: auto" +
                    ";\r\n    max-height: 500px;\r\n    min-height: 500px;\r\n    width: 710px;\r\n    border-bot" +
                    "tom: 1px solid rgb(221, 221, 221);\r\n}\r\n\r\n.fakeWebsiteAccessGroupsHeader .sorting_des" +
                    "c {\r\n    background: url(\"");
            // The .sorting_desc rule receives the sort_asc.png image, written behind the same
            // prefix.
            @__w.Write(LS.General.PathPrefix());
            @__w.Write("images/sort_asc.png\") no-repeat scroll right center transparent;\r\n}\r\n\r\n.fakeWebsiteA" +
                    "ccessGroupsHeader .sorting_asc {\r\n    background: url(\"");
            // The .sorting_asc rule receives sort_desc.png; each of the two sort classes maps to
            // the opposite-named file.
            @__w.Write(LS.General.PathPrefix());
            @__w.Write("images/sort_desc.png\") no-repeat scroll right center transparent;\r\n}\r\n\r\n.fakeWebsit" +
                    "eAccessGroupsHeader thead tr {\r\n    background: linear-gradient(to bottom, rgba(248,24" +
                    "8,248,1) 0%,rgba(233,233,233,1) 100%);\r\n}\r\n\r\n.notshown {\r\n    visibility: hidden;\r\n}" +
                    "\r\n");
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected override void FrameworkInitialize() {
            // Runs base initialization, attaches the render delegate, then registers the
            // dependency list the constructor stored.
            base.FrameworkInitialize();
            this.@__BuildControlTree(this);
            this.AddWrappedFileDependencies(ASP.css_websiteaccessgroups_css_aspx.@__fileDependencies);
        }
        
        /// <summary>
        /// Returns a fixed constant for this page type.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override int GetTypeHashCode() {
            return 369184611;
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override void ProcessRequest(System.Web.HttpContext context) {
            // Forwards to the base page pipeline, which ends by invoking the render delegate.
            base.ProcessRequest(context);
        }
    }
}
