namespace ASP {
    using System.Collections.Generic;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using LS;
    
    
    public class firstrun_firstrunscan_aspx : global::firstrun_scanstatus, System.Web.IHttpHandler {
        
        private static bool __initialized;
        
        private static object __fileDependencies;
        
        [System.Diagnostics.DebuggerNonUserCode()]
        public firstrun_firstrunscan_aspx() {
            string[] dependencies;
            this.AppRelativeVirtualPath = "~/Firstrun/firstrunscan.aspx";
            if ((firstrun_firstrunscan_aspx.__initialized == false)) {
                dependencies = new string[2];
                dependencies[0] = "~/Firstrun/firstrunscan.aspx";
                dependencies[1] = "~/Firstrun/FirstrunScan.aspx.cs";
                firstrun_firstrunscan_aspx.__fileDependencies = this.GetWrappedFileDependencies(dependencies);
                firstrun_firstrunscan_aspx.__initialized = true;
            }
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private void __BuildControlTree(firstrun_firstrunscan_aspx __ctrl) {
            __ctrl.ResponseEncoding = "utf-8";
            __ctrl.EnableViewState = false;
            __ctrl.EnableEventValidation = false;
            this.InitializeCulture();
            __ctrl.SetRenderMethodDelegate(new System.Web.UI.RenderMethod(this.__Render__control1));
        }
        
        private void __Render__control1(System.Web.UI.HtmlTextWriter __w, System.Web.UI.Control parameterContainer) {
            this.Response.CacheControl = "no-cache";
            this.Response.AddHeader("Pragma", "no-cache");
            this.Response.Expires = -1;
            
            #line 1 "Z:\Ralvorix\Priv\trunk\web\Firstrun\firstrunscan.aspx"
 if (Request["action"] != "getdata")
   { 
            
            #line default
            #line hidden
            __w.Write("\r\n    <div class=\"firstrunTopic\" id=\"firstrunScan\" style=\"display: none;\">\r\n        <h3>Scanning your network!</h3>\r\n        <div id=\"firstrunScanText\">\r\n            <p>\r\n                Ralvorix is now gathering data from your network!\r\n                ");
            
            #line 6 "Z:\Ralvorix\Priv\trunk\web\Firstrun\firstrunscan.aspx"
                   if (Request["cloudfirst"] != "1")
                   { 
            
            #line default
            #line hidden
            __w.Write("\r\n                    <br/>\r\n                    Feel free to browse the web console while scans are taking place.\r\n                ");
            
            #line 9 "Z:\Ralvorix\Priv\trunk\web\Firstrun\firstrunscan.aspx"
                   } 
            
            #line default
            #line hidden
            __w.Write("\r\n            </p>\r\n        </div>\r\n        <div id=\"scanserverinfo\">\r\n            <table id=\"scanserver\" style=\"display: none;\">\r\n                <tbody>\r\n                    <tr>\r\n                        <td>\r\n                            <img src=\"");
            
            #line 16 "Z:\Ralvorix\Priv\trunk\web\Firstrun\firstrunscan.aspx"
                                  __w.Write(LS.General.PathPrefix());

            
            #line default
            #line hidden
            __w.Write("images/indicator.gif\" width=\"16\" height=\"16\" align=\"absbottom\"/>\r\n                        </td>\r\n                        <td>\r\n                            <span>Looking for scanserver...</span>\r\n                        </td>\r\n                    </tr>\r\n                </tbody>\r\n            </table>\r\n\r\n            <br class=\"clear\"/>\r\n                \r\n            <table id=\"scanResults\">\r\n                <tbody>\r\n                    <tr>\r\n                        <td>\r\n                            <table id=\"scanstats\">\r\n                                <tbody>\r\n                                    <tr>\r\n                                        <td colspan=\"3\" style=\"border-bottom: solid 1px #ccc;\">\r\n                                            <label>\r\n                                                <strong>Scan statistics</strong>\r\n                                            </label>\r\n                                        </td>\r\n                                    </tr>\r\n                                    <tr>\r\n                                        <td><img src=\"");
            
            #line 37 "Z:\Ralvorix\Priv\trunk\web\Firstrun\firstrunscan.aspx"
                                                __w.Write(LS.General.PathPrefix());

            
            #line default
            #line hidden
            __w.Write("images/Completed-Scans.png\" width=\"16\" height=\"16\" align=\"absbottom\"/>&nbsp;</td>\r\n                                        <td>Completed scans:</td>\r\n                                        <td id=\"scancompl\"></td>\r\n                                    </tr>\r\n                                    <tr>\r\n                                        <td><img src=\"");
            
            #line 41 "Z:\Ralvorix\Priv\trunk\web\Firstrun\firstrunscan.aspx"
                                                __w.Write(LS.General.PathPrefix());

            
            #line default
            #line hidden
            __w.Write("images/indicator.gif\" width=\"16\" height=\"16\" align=\"absbottom\"/>&nbsp;</td>\r\n                                        <td>Processing scans:</td>\r\n                                        <td id=\"scanproc\"></td>\r\n                                    </tr>\r\n                                    <tr>\r\n                                        <td><img src=\"");
            
            #line 45 "Z:\Ralvorix\Priv\trunk\web\Firstrun\firstrunscan.aspx"
                                                __w.Write(LS.General.PathPrefix());

            
            #line default
            #line hidden
            __w.Write("images/In-Queue.png\" width=\"16\" height=\"16\" align=\"absbottom\" style=\"margin-left: 1px;\"/>&nbsp;</td>\r\n                                        <td>In queue:</td>\r\n                                        <td id=\"scanque\"></td>\r\n                                    </tr>\r\n                                    <tr>\r\n                                        <td><img src=\"");
            
            #line 49 "Z:\Ralvorix\Priv\trunk\web\Firstrun\firstrunscan.aspx"
                                                __w.Write(LS.General.PathPrefix());

            
            #line default
            #line hidden
            __w.Write("images/Discovered-Assets.png\" width=\"16\" height=\"16\" align=\"absbottom\"/>&nbsp;</td>\r\n                                        <td>Discovered assets:</td>\r\n                                        <td id=\"discoveredAssets\"></td>\r\n                                    </tr>\r\n                                </tbody>\r\n                            </table>\r\n                        </td>\r\n                        <td>\r\n                            <table id=\"scanqueue\">\r\n                                <tr>\r\n                                    <td colspan=\"2\" style=\"border-bottom: solid 1px #ccc;\">\r\n                                        <label>\r\n                                            <strong>Scanning queue</strong>\r\n                                        </label>\r\n                                    </td>\r\n                                </tr>\r\n                                <tr>\r\n                                    <td>\r\n                                        <table id=\"lastscans\">\r\n                                            <tbody></tbody>\r\n                                        </table>\r\n                                    </td>\r\n                                </tr>\r\n                            </table>\r\n                        </td>\r\n                    </tr>\r\n                </tbody>\r\n            </table>\r\n                \r\n            <br class=\"clear\"/>\r\n\r\n            <div id=\"firstrunClosingMessage\">\r\n                <p>\r\n                    ");
            
            #line 77 "Z:\Ralvorix\Priv\trunk\web\Firstrun\firstrunscan.aspx"
               if (Request["cloudfirst"] == "1")
               { 
            
            #line default
            #line hidden
            __w.Write("\r\n                        This wizard will automatically redirect you to the ");
            
            #line 79 "Z:\Ralvorix\Priv\trunk\web\Firstrun\firstrunscan.aspx"
                                                     __w.Write(HttpUtility.HtmlEncode("Cloud Site"));

            
            #line default
            #line hidden
            __w.Write(" in <span id=\"closingFirstrun\">30</span> seconds.\r\n                    ");
            
            #line 80 "Z:\Ralvorix\Priv\trunk\web\Firstrun\firstrunscan.aspx"
               } else
               { 
            
            #line default
            #line hidden
            __w.Write("\r\n                        This wizard will automatically close in <span id=\"closingFirstrun\">30</span> seconds.\r\n                    ");
            
            #line 83 "Z:\Ralvorix\Priv\trunk\web\Firstrun\firstrunscan.aspx"
               } 
            
            #line default
            #line hidden
            __w.Write("\r\n                </p>\r\n            </div>\r\n        </div>\r\n    </div>\r\n");
            
            #line 88 "Z:\Ralvorix\Priv\trunk\web\Firstrun\firstrunscan.aspx"
   } 

            
            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void FrameworkInitialize() {
            base.FrameworkInitialize();
            this.__BuildControlTree(this);
            this.AddWrappedFileDependencies(firstrun_firstrunscan_aspx.__fileDependencies);
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        public override int GetTypeHashCode() {
            return 152256275;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        public override void ProcessRequest(System.Web.HttpContext context) {
            base.ProcessRequest(context);
        }
    }
}


#pragma warning restore 1591
