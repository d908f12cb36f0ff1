/*
 * Renders the body of the IP-range step: a table of scanning options followed by one tile per
 * entry in NetworkInterfaces, which the base class's Page_Load fills before rendering. The
 * constructor records the markup and code-behind files as dependencies once per process.
 * FrameworkInitialize builds the tree, registers those dependencies and enables request
 * validation, and __Render__control1 writes all output directly. Each tile's form fields carry the
 * interface id, so their names stay distinct when the ids differ.
 */
namespace ASP {
    /// <summary>
    ///firstrun_iprangesdata_aspx 的ASP.NET 应用程序核心类
    ///</summary>
    public class firstrun_iprangesdata_aspx : global::Firstrun_IpRangesData, System.Web.IHttpHandler {
        
        /// <summary>
        /// Set once the static dependency object exists, and shared by all instances of this page
        /// class.
        /// </summary>
        private static bool @__initialized;
        
        private static object @__fileDependencies;
        
        /// <summary>
        /// firstrun_iprangesdata_aspx 类的默认构造函数。
        ///</summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public firstrun_iprangesdata_aspx() {
            this.AppRelativeVirtualPath = "~/Firstrun/IpRangesData.aspx";
            // The first construction fills the shared static dependency object; later
            // constructions skip this block.
            if ((global::ASP.firstrun_iprangesdata_aspx.@__initialized == false)) {
                string[] dependencies;
                dependencies = new string [2];
                dependencies[0] = "~/Firstrun/IpRangesData.aspx";
                dependencies[1] = "~/Firstrun/IpRangesData.aspx.cs";
                global::ASP.firstrun_iprangesdata_aspx.@__fileDependencies = this.GetWrappedFileDependencies(dependencies);
                global::ASP.firstrun_iprangesdata_aspx.@__initialized = true;
            }
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void @__BuildControlTree(global::ASP.firstrun_iprangesdata_aspx @__ctrl) {
            this.InitializeCulture();
            // All markup comes from __Render__control1, because the page holds no child controls.
            @__ctrl.SetRenderMethodDelegate(new System.Web.UI.RenderMethod(this.@__Render__control1));
        }

        private void @__Render__control1(System.Web.UI.HtmlTextWriter @__w, System.Web.UI.Control parameterContainer) {
// The cbAssetRadarEnabled box is always rendered checked, whatever the interface list holds.
@__w.Write("\r\n\r\n<table style=\"margin-left: 30px;\">\r\n    <tr>\r\n        <td>\r\n            <input type=\"checkbox\" id=\"cbAssetRadarEnabled\" name=\"cbAssetRadarEnabled\" class=\"cbAssetRadarEnabled\" checked=\"checked\"/> \r\n        </td>\r\n        <td>\r\n            <label for=\"cbAssetRadarEnabled\" style=\"cursor: pointer;\">Enable Asset Radar (recommended)</label>\r\n            <img class=\"infoType popup\" style=\"cursor: help;\" src=\"");

    
    #line 15 "Firstrun/IpRangesData.aspx"
    // Each image URL starts with the unencoded LS.General.PathPrefix() result, followed by a
    // relative images path.
    @__w.Write(LS.General.PathPrefix());

    
    #line default
    #line hidden
@__w.Write("images/unknown16.png\" width=\"16\" height=\"16\" align=\"absmiddle\" title src=\"/images/unknown16.png\" rel=\"i||The Asset Radar captures network traffic on all of your scanning server\'s network interfaces. Assets found within this traffic are added to Ralvorix.\" />\r\n        </td>\r\n    </tr>\r\n    ");

    
    #line 19 "Firstrun/IpRangesData.aspx"
    // The extended display row exists only while this feature toggle is on. When it is off, no
    // cbIsExtendedDisplayScanningEnabled field is rendered, so a form posted from this page has no
    // field of that name.
    if (Ralvorix.FeatureToggles.FeatureTogglesProvider.IsProductivityDisplaysEnabled) {

    
    #line default
    #line hidden
@__w.Write("\r\n        <tr>\r\n            <td>\r\n                <input type=\"checkbox\" id=\"cbIsExtendedDisplayScanningEnabled\" name=\"cbIsExtendedDisplayScanningEnabled\" class=\"cbIsExtendedDisplayScanningEnabled\" checked=\"checked\"/> \r\n            </td>\r\n            <td>\r\n                <label for=\"cbIsExtendedDisplayScanningEnabled\" style=\"cursor: pointer;\">Enable Extended Display Scanning (recommended)</label>\r\n                <img class=\"infoType popup\" style=\"cursor: help;\" src=\"");

    
    #line 25 "Firstrun/IpRangesData.aspx"
    @__w.Write(LS.General.PathPrefix());

    
    #line default
    #line hidden
@__w.Write("images/unknown16.png\" width=\"16\" height=\"16\" align=\"absmiddle\" title src=\"/images/unknown16.png\" rel=\"i||Standard Display/Monitor data is unlicensed, by extending data your licensable asset count will be impacted.\" />\r\n            </td>\r\n        </tr>\r\n        ");

    
    #line 28 "Firstrun/IpRangesData.aspx"
    }

    
    #line default
    #line hidden
@__w.Write("\r\n    <tr>\r\n        <td>\r\n            <input type=\"checkbox\" id=\"cbScanIP\" name=\"cbScanIP\" class=\"cbScanIP\" ");

    
    #line 32 "Firstrun/IpRangesData.aspx"
    // IP range scanning starts checked only when at least one interface was found. With zero
    // interfaces the box is unchecked and the tile list below is empty. If NetworkInterfaces were
    // null, this Count access would throw before any tile renders.
    @__w.Write(NetworkInterfaces.Count > 0 ? "checked=\"checked\"" : "");

    
    #line default
    #line hidden
@__w.Write("/> \r\n        </td>\r\n        <td>\r\n            <label for=\"cbScanIP\" style=\"cursor: pointer;\">Enable IP range scanning (recommended)</label>\r\n            <img class=\"infoType popup\" style=\"cursor: help;\" src=\"");

    
    #line 36 "Firstrun/IpRangesData.aspx"
    @__w.Write(LS.General.PathPrefix());

    
    #line default
    #line hidden
@__w.Write("images/unknown16.png\" width=\"16\" height=\"16\" align=\"absmiddle\" title src=\"/images/unknown16.png\" rel=\"i||IP range scanning scans the IP ranges you\'ve selected below. Assets found within these ranges are added to Ralvorix.\" />\r\n        </td>\r\n    </tr>\r\n</table>\r\n\r\n<ul id=\"interfacesTiles\" class=\"firstrunTiles\">\r\n    ");

    
    #line 43 "Firstrun/IpRangesData.aspx"
    // Writes one li per interface in list order, each starting with the selected class, so every
    // interface begins marked.
    foreach (LS.Models.InitialNetworkInterface networkInterface in NetworkInterfaces) {

    
    #line default
    #line hidden
@__w.Write("\r\n        <li class=\"selected\">\r\n            <div class=\"interfaceImage\">\r\n                <img alt=\"\" src=\"");

    
    #line 46 "Firstrun/IpRangesData.aspx"
    @__w.Write(LS.General.PathPrefix());

    
    #line default
    #line hidden
@__w.Write("images/server32.png\" width=\"32\" height=\"32\"/>\r\n            </div>\r\n            <div title=\"");

    
    #line 48 "Firstrun/IpRangesData.aspx"
    // The interface name appears twice, as the tooltip and as the visible caption, and is
    // HTML-encoded each time.
    @__w.Write(System.Web.HttpUtility.HtmlEncode(networkInterface.Name));

    
    #line default
    #line hidden
@__w.Write("\" class=\"interfaceName\">\r\n                <center>");

    
    #line 49 "Firstrun/IpRangesData.aspx"
    @__w.Write(System.Web.HttpUtility.HtmlEncode(networkInterface.Name));

    
    #line default
    #line hidden
@__w.Write("</center>\r\n            </div>\r\n            <table>\r\n                    <tr>\r\n                        <td colspan=\"2\">\r\n                            <table>\r\n                                <tr>\r\n                                    <td><label>Start:</label></td>\r\n                                    <td>\r\n                                        <input type=\"text\" id=\"txtIPStart");

    
    #line 58 "Firstrun/IpRangesData.aspx"
    // Ids and names are built by appending the encoded InterfaceId; an id of 3 gives txtIPStart3,
    // txtIPEnd3 and firstrunInterface3. Two interfaces with the same id would produce duplicate
    // element ids and form names.
    @__w.Write(System.Web.HttpUtility.HtmlEncode(networkInterface.InterfaceId));

    
    #line default
    #line hidden
@__w.Write("\" name=\"txtIPStart");

    
    #line 58 "Firstrun/IpRangesData.aspx"
    @__w.Write(System.Web.HttpUtility.HtmlEncode(networkInterface.InterfaceId));

    
    #line default
    #line hidden
@__w.Write("\" value=\"");

    
    #line 58 "Firstrun/IpRangesData.aspx"
    // IpStart and IpEnd fill the start and end boxes, and encoding keeps the values inside the
    // value attributes.
    @__w.Write(System.Web.HttpUtility.HtmlEncode(networkInterface.IpStart));

    
    #line default
    #line hidden
@__w.Write("\" class=\"stylish startipwizard\"/>\r\n                                    </td>\r\n                                </tr>\r\n                                <tr>\r\n                                    <td><label>End:</label></td>\r\n                                    <td>\r\n                                        <input type=\"text\" id=\"txtIPEnd");

    
    #line 63 "Firstrun/IpRangesData.aspx"
    @__w.Write(System.Web.HttpUtility.HtmlEncode(networkInterface.InterfaceId));

    
    #line default
    #line hidden
@__w.Write("\" name=\"txtIPEnd");

    
    #line 63 "Firstrun/IpRangesData.aspx"
    @__w.Write(System.Web.HttpUtility.HtmlEncode(networkInterface.InterfaceId));

    
    #line default
    #line hidden
@__w.Write("\" value=\"");

    
    #line 63 "Firstrun/IpRangesData.aspx"
    @__w.Write(System.Web.HttpUtility.HtmlEncode(networkInterface.IpEnd));

    
    #line default
    #line hidden
@__w.Write("\" class=\"stylish endipwizard\"/>\r\n                                    </td>\r\n                                </tr>\r\n                            </table>\r\n                        </td> \r\n                    </tr>\r\n            </table>\r\n            <input type=\"checkbox\" id=\"firstrunInterface");

    
    #line 70 "Firstrun/IpRangesData.aspx"
    // Each tile's checkbox is always rendered checked, regardless of the interface's data.
    @__w.Write(System.Web.HttpUtility.HtmlEncode(networkInterface.InterfaceId));

    
    #line default
    #line hidden
@__w.Write("\" name=\"firstrunInterface");

    
    #line 70 "Firstrun/IpRangesData.aspx"
    @__w.Write(System.Web.HttpUtility.HtmlEncode(networkInterface.InterfaceId));

    
    #line default
    #line hidden
@__w.Write("\" class=\"firstrunInterfaceBox check-box-input\" checked=\"checked\"/>\r\n            <label for=\"firstrunInterface");

    
    #line 71 "Firstrun/IpRangesData.aspx"
    // The label targets the tile's checkbox by the same id, so clicking the label toggles it.
    @__w.Write(System.Web.HttpUtility.HtmlEncode(networkInterface.InterfaceId));

    
    #line default
    #line hidden
@__w.Write("\" class=\"check-box\"></label> \r\n        </li>\r\n    ");

    
    #line 73 "Firstrun/IpRangesData.aspx"
    }

    
    #line default
    #line hidden
// Closes the list; with no interfaces, only the opening and closing ul tags are written.
@__w.Write("\r\n</ul>\r\n");

}

        
        #line default
        #line hidden
        /// <summary>
        ///FrameworkInitialize 方法
        ///</summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected override void FrameworkInitialize() {
            base.FrameworkInitialize();
            this.@__BuildControlTree(this);
            this.AddWrappedFileDependencies(global::ASP.firstrun_iprangesdata_aspx.@__fileDependencies);
            // Enables ASP.NET request validation for later reads of Request collections during
            // this request.
            this.Request.ValidateInput();
        }

        /// <summary>
        ///GetTypeHashCode 方法
        ///</summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override int GetTypeHashCode() {
            // Fixed per-type value that the page framework uses to tell page types apart, such as
            // when validating posted view state.
            return -1307842476;
        }

        /// <summary>
        ///ProcessRequest 方法
        ///</summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override void ProcessRequest(System.Web.HttpContext context) {
            // Runs the normal page lifecycle: FrameworkInitialize, then Page_Load filling
            // NetworkInterfaces, then rendering.
            base.ProcessRequest(context);
        }
    }
}
