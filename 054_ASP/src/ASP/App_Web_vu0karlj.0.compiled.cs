/*
 * Renders the first-run wizard page and serves it as its own HTTP handler on top of
 * Firstrun_Default. FrameworkInitialize calls __BuildControlTree, which adds one form whose render
 * delegate runs each ViewModel.MenuItems page through Server.Execute and writes hidden fields,
 * then sets a page render delegate that writes the full HTML document. That page delegate sends
 * no-cache headers on every request but writes markup only when the request is not a postback. It
 * renders the form in the body, then builds the navigation from the same MenuItems and executes
 * FirstRunPages.aspx with a query built from ViewModel flags. The first constructor to run builds
 * the file dependency list and keeps it in static fields for all later instances.
 */
namespace ASP {
    using System;
    using System.Linq;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Xml.Linq;
    using LS;
    using LS.Models;
    
    
    /// <summary>
    /// Acts as both the page and its handler; ViewModel, firstrunform and the page lifecycle come
    /// from Firstrun_Default, while this class supplies the control tree and the render code.
    /// </summary>
    public class firstrun_default_aspx : global::Firstrun_Default, System.Web.IHttpHandler {
        
        /// <summary>
        /// Shared by all instances and set to true only after __fileDependencies is assigned, so
        /// later constructors skip rebuilding the dependency array.
        /// </summary>
        private static bool __initialized;
        
        /// <summary>
        /// Wrapped form of the markup and code-behind paths, produced once in the constructor and
        /// passed to AddWrappedFileDependencies on every FrameworkInitialize call.
        /// </summary>
        private static object __fileDependencies;
        
        /// <summary>
        /// Sets the app-relative virtual path on every instance, but builds the dependency list
        /// only while __initialized is false.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        public firstrun_default_aspx() {
            string[] dependencies;
            this.AppRelativeVirtualPath = "~/Firstrun/Default.aspx";
            if ((firstrun_default_aspx.__initialized == false)) {
                dependencies = new string[2];
                dependencies[0] = "~/Firstrun/Default.aspx";
                dependencies[1] = "~/Firstrun/Default.aspx.cs";
                // FrameworkInitialize reads this static value, and a constructor always runs
                // before it, so the value is in place by then.
                firstrun_default_aspx.__fileDependencies = this.GetWrappedFileDependencies(dependencies);
                firstrun_default_aspx.__initialized = true;
            }
        }
        
        /// <summary>
        /// Creates the form, stores it in the inherited firstrunform field and sets its ID before
        /// returning it to __BuildControlTree.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlForm __BuildControlfirstrunform() {
            System.Web.UI.HtmlControls.HtmlForm @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlForm();
            this.firstrunform = @__ctrl;
            @__ctrl.ID = "firstrunform";
            // With a render delegate set, the form's content comes from __Renderfirstrunform
            // instead of child controls, and none are added to it.
            @__ctrl.SetRenderMethodDelegate(new System.Web.UI.RenderMethod(this.__Renderfirstrunform));
            return @__ctrl;
        }
        
        /// <summary>
        /// Writes the form's inner content in this order: each menu item's page, the validation and
        /// info-balloon placeholders, CSRF markup outside classic mode, then the serverName and
        /// cloudUrl hidden inputs.
        /// </summary>
        private void __Renderfirstrunform(System.Web.UI.HtmlTextWriter __w, System.Web.UI.Control parameterContainer) {
            __w.Write("\r\n                        ");
            
            #line 221 "Z:\Ralvorix\Priv\trunk\web\Firstrun\Default.aspx"
            
            // Pages run in the order MenuItems yields them; an empty list executes nothing, and
            // output moves straight on to the placeholders.
            foreach (FirstRunPage page in this.ViewModel.MenuItems)
            {

            
            #line default
            #line hidden
            
            #line 223 "Z:\Ralvorix\Priv\trunk\web\Firstrun\Default.aspx"
// The prefix and page.Page are joined with no separator added, the same way the asset links below
// append relative paths to PathPrefix().
this.Server.Execute(LS.General.PathPrefix() + page.Page);

            
            #line default
            #line hidden
            
            #line 223 "Z:\Ralvorix\Priv\trunk\web\Firstrun\Default.aspx"
                        
            }
            
            #line default
            #line hidden
            __w.Write("\r\n                        <div id=\"firstrunValidation\"></div>\r\n                        <div id=\"infoBalloon\" style=\"display: none;\">\r\n                            <div style=\"width: 16px; height: 16px; position: fixed\"></div>\r\n                            <p style=\"padding: 0px 10px; *padding: 10px; font-family: Helvetica; float: left;\"></p>\r\n                        </div>\r\n                        ");
            
            #line 228 "Z:\Ralvorix\Priv\trunk\web\Firstrun\Default.aspx"
     // CSRF markup is written only when ViewModel.Classic is false; in classic mode this form gets
     // none from here.
     if (!this.ViewModel.Classic)
                        { 
            
            #line default
            #line hidden
            
            #line 229 "Z:\Ralvorix\Priv\trunk\web\Firstrun\Default.aspx"
__w.Write(LS.General.GetCsrfHtml());

            
            #line default
            #line hidden
            __w.Write("\r\n                        ");
            
            #line 229 "Z:\Ralvorix\Priv\trunk\web\Firstrun\Default.aspx"
                        }

            
            #line default
            #line hidden
            __w.Write("\r\n                        <input type=\"hidden\" id=\"serverName\" value=\"");
            
            #line 230 "Z:\Ralvorix\Priv\trunk\web\Firstrun\Default.aspx"
      // Encoded because the server name is placed inside a double-quoted attribute value.
      __w.Write(HttpUtility.HtmlEncode(this.ViewModel.ServerName));

            
            #line default
            #line hidden
            __w.Write("\"/>\r\n                        <input type=\"hidden\" id=\"cloudUrl\" value=\"");
            
            #line 231 "Z:\Ralvorix\Priv\trunk\web\Firstrun\Default.aspx"
   // Yields "appstag" for the Staging environment and "app" for any other value of
   // GetCurrentEnvironment().
   __w.Write(HttpUtility.HtmlEncode(LS.Utility.EnvironmentHelper.GetCurrentEnvironment() == LS.Enums.ConfigurationEnvironment.Staging ? "appstag" : "app"));

            
            #line default
            #line hidden
            __w.Write("\"/>\r\n                    ");
        }
        
        /// <summary>
        /// Order matters: the form is built and added as the page's child before the page render
        /// delegate is set, and __Render__control1 later renders it as Controls[0]. Event
        /// validation is turned off and InitializeCulture runs before any control is created.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private void __BuildControlTree(firstrun_default_aspx __ctrl) {
            System.Web.UI.IParserAccessor @__parser;
            @__ctrl.EnableEventValidation = false;
            this.InitializeCulture();
            System.Web.UI.HtmlControls.HtmlForm @__ctrl1;
            @__ctrl1 = this.__BuildControlfirstrunform();
            @__parser = @__ctrl;
            // Adds the form to the page's control collection; as the only child added here, it is
            // what the page renderer finds at index 0.
            @__parser.AddParsedSubObject(@__ctrl1);
            @__ctrl.SetRenderMethodDelegate(new System.Web.UI.RenderMethod(this.__Render__control1));
        }

        /// <summary>
        /// Renders the whole document. The cache headers go out on every request, but markup is
        /// written only when the request is not a postback, so a postback gets no body from this
        /// method.
        /// </summary>
        private void __Render__control1(System.Web.UI.HtmlTextWriter __w, System.Web.UI.Control parameterContainer) {
            this.Response.CacheControl = "no-cache";
            this.Response.AddHeader("Pragma", "no-cache");
            this.Response.Expires = -1;
            
            #line 1 "Z:\Ralvorix\Priv\trunk\web\Firstrun\Default.aspx"
 if (!IsPostBack)
    { 
            
            #line default
            #line hidden
            // The head opens with an X-UA-Compatible meta that asks Internet Explorer for its
            // latest document mode, ahead of every stylesheet link.
            __w.Write("\r\n    <!DOCTYPE html>\r\n    <html xmlns=\"http://www.w3.org/1999/xhtml\">\r\n        <head>\r\n            <meta http-equiv=\"X-UA-Compatible\" content=\"IE=edge,chrome=1\">\r\n            <title>Ralvorix First Run Wizard</title>\r\n            <meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\" />\r\n            <link rel=\"shortcut icon\" href=\"");
            
            #line 5 "Z:\Ralvorix\Priv\trunk\web\Firstrun\Default.aspx"
          // Each asset URL is PathPrefix() followed directly by a relative path; the prefix itself
          // is written without encoding.
          __w.Write(LS.General.PathPrefix());

            
            #line default
            #line hidden
            __w.Write("favicon.ico\" type=\"image/x-icon\" />    \r\n            <link rel=\"stylesheet\" type=\"text/css\" href=\"");
            
            #line 6 "Z:\Ralvorix\Priv\trunk\web\Firstrun\Default.aspx"
        __w.Write(LS.General.PathPrefix());

            
            #line default
            #line hidden
            __w.Write("css/style.aspx?");
            
            #line 6 "Z:\Ralvorix\Priv\trunk\web\Firstrun\Default.aspx"
                                          // The web version from GetWebversion(false) becomes the
                                          // query string, so the stylesheet URL changes whenever
                                          // that version does; the same pattern repeats for the
                                          // other versioned links.
                                          __w.Write(HttpUtility.HtmlEncode(LS.General.GetWebversion(false)));

            
            #line default
            #line hidden
            __w.Write("\" />\r\n            <link rel=\"stylesheet\" type=\"text/css\" href=\"");
            
            #line 7 "Z:\Ralvorix\Priv\trunk\web\Firstrun\Default.aspx"
        __w.Write(LS.General.PathPrefix());

            
            #line default
            #line hidden
            __w.Write("css/ralvorix/jquery-ui-1.10.1.custom.css\" />\r\n            <link rel=\"stylesheet\" type=\"text/css\" href=\"");
            
            #line 8 "Z:\Ralvorix\Priv\trunk\web\Firstrun\Default.aspx"
        __w.Write(LS.General.PathPrefix());

            
            #line default
            #line hidden
            __w.Write("css/bootstrap-select.css?");
            
            #line 8 "Z:\Ralvorix\Priv\trunk\web\Firstrun\Default.aspx"
                                                   __w.Write(HttpUtility.HtmlEncode(LS.General.GetWebversion(false)));

            
            #line default
            #line hidden
            __w.Write("\" />\r\n            <link rel=\"stylesheet\" type=\"text/css\" href=\"");
            
            #line 9 "Z:\Ralvorix\Priv\trunk\web\Firstrun\Default.aspx"
        __w.Write(LS.General.PathPrefix());

            
            #line default
            #line hidden
            __w.Write("css/firstrun.css?");
            
            #line 9 "Z:\Ralvorix\Priv\trunk\web\Firstrun\Default.aspx"
                                         __w.Write(HttpUtility.HtmlEncode(LS.General.GetWebversion(false)));

            
            #line default
            #line hidden
            __w.Write("\" />\r\n            <link rel=\"stylesheet\" type=\"text/css\" href=\"");
            
            #line 10 "Z:\Ralvorix\Priv\trunk\web\Firstrun\Default.aspx"
        __w.Write(LS.General.PathPrefix());

            
            #line default
            #line hidden
            __w.Write("css/Tickbox.css?");
            
            #line 10 "Z:\Ralvorix\Priv\trunk\web\Firstrun\Default.aspx"
                                       __w.Write(HttpUtility.HtmlEncode(LS.General.GetWebversion(false)));

            
            #line default
            #line hidden
            __w.Write("\" />\r\n            <link rel=\"stylesheet\" type=\"text/css\" href=\"");
            
            #line 11 "Z:\Ralvorix\Priv\trunk\web\Firstrun\Default.aspx"
        __w.Write(LS.General.PathPrefix());

            
            #line default
            #line hidden
            __w.Write("css/firstrun-admincredentials.css.aspx?");
            
            #line 11 "Z:\Ralvorix\Priv\trunk\web\Firstrun\Default.aspx"
                                                            __w.Write(HttpUtility.HtmlEncode(LS.General.GetWebversion(false)));

            
            #line default
            #line hidden
            __w.Write("\" />\r\n            <script src=\"");
            
            #line 12 "Z:\Ralvorix\Priv\trunk\web\Firstrun\Default.aspx"
    __w.Write(LS.General.PathPrefix());

            
            #line default
            #line hidden
            __w.Write("js/jquery-1.9.1.min.js\" type=\"text/javascript\"></script>\r\n            <script src=\"");
            
            #line 13 "Z:\Ralvorix\Priv\trunk\web\Firstrun\Default.aspx"
    __w.Write(LS.General.PathPrefix());

            
            #line default
            #line hidden
            __w.Write("js/jquery-ui-1.10.1.custom.min.js\" type=\"text/javascript\"></script>\r\n            <script src=\"");
            
            #line 14 "Z:\Ralvorix\Priv\trunk\web\Firstrun\Default.aspx"
    __w.Write(LS.General.PathPrefix());

            
            #line default
            #line hidden
            __w.Write("js/jquery.browser.min.js\" type=\"text/javascript\"></script>\r\n            <script type=\"text/javascript\" src=\"");
            
            #line 15 "Z:\Ralvorix\Priv\trunk\web\Firstrun\Default.aspx"
                             __w.Write(LS.General.PathPrefix());

            
            #line default
            #line hidden
            __w.Write("js/ralvorix.js.aspx?");
            
            #line 15 "Z:\Ralvorix\Priv\trunk\web\Firstrun\Default.aspx"
                                             __w.Write(HttpUtility.HtmlEncode(LS.General.GetWebversion(false)));

            
            #line default
            #line hidden
            
            #line 15 "Z:\Ralvorix\Priv\trunk\web\Firstrun\Default.aspx"
                                                                              // The version and the IsUiModernizationEnabled
                                                                              // result are written back to back with no separator;
                                                                              // with a version of 5.1 and the flag on, the query
                                                                              // string reads 5.1True, since the bool is converted
                                                                              // to text.
                                                                              __w.Write(HttpUtility.HtmlEncode(LS.Utility.ApplicationProperties.IsUiModernizationEnabled()));

            
            #line default
            #line hidden
            __w.Write("\"></script>\r\n            <script src=\"");
            
            #line 16 "Z:\Ralvorix\Priv\trunk\web\Firstrun\Default.aspx"
    __w.Write(LS.General.PathPrefix());

            
            #line default
            #line hidden
            __w.Write("js/jquery.validate_1-11-1.js.aspx?");
            
            #line 16 "Z:\Ralvorix\Priv\trunk\web\Firstrun\Default.aspx"
                                                   __w.Write(HttpUtility.HtmlEncode(LS.General.GetWebversion(false)));

            
            #line default
            #line hidden
            __w.Write("\" type=\"text/javascript\" language=\"javascript\"></script>\r\n            <script src=\"");
            
            #line 17 "Z:\Ralvorix\Priv\trunk\web\Firstrun\Default.aspx"
    __w.Write(LS.General.PathPrefix());

            
            #line default
            #line hidden
            __w.Write("js/Validate-additional-methods-v6.js?");
            
            #line 17 "Z:\Ralvorix\Priv\trunk\web\Firstrun\Default.aspx"
                                                         __w.Write(HttpUtility.HtmlEncode(LS.General.GetWebversion(false)));

            
            #line default
            #line hidden
            __w.Write("\" type=\"text/javascript\"></script>\r\n            <script src=\"");
            
            #line 18 "Z:\Ralvorix\Priv\trunk\web\Firstrun\Default.aspx"
    __w.Write(LS.General.PathPrefix());

            
            #line default
            #line hidden
            __w.Write("js/Firstrun.js.aspx\" type=\"text/javascript\"></script>\r\n            <script type=\"text/javascript\">\r\n                var adminCredentialsFilledIn = ");
            
            #line 20 "Z:\Ralvorix\Priv\trunk\web\Firstrun\Default.aspx"
                                            // Writes a bare JavaScript boolean literal, true or
                                            // false, from AreAdminCredentialsFilledIn; the
                                            // semicolon that ends the statement follows.
                                            if (ViewModel.AreAdminCredentialsFilledIn) { 
            
            #line default
            #line hidden
            __w.Write("true");
            
            #line 20 "Z:\Ralvorix\Priv\trunk\web\Firstrun\Default.aspx"
                                                                                                      } else { 
            
            #line default
            #line hidden
            __w.Write("false");
            
            #line 20 "Z:\Ralvorix\Priv\trunk\web\Firstrun\Default.aspx"
                                                                                                                                                  } 
            
            #line default
            #line hidden
            __w.Write(";\r\n                window.classic = '");
            
            #line 21 "Z:\Ralvorix\Priv\trunk\web\Firstrun\Default.aspx"
                            // Unlike adminCredentialsFilledIn, this value sits inside quotes, so
                            // client script gets the string '1' or '0', not a number or boolean.
                            __w.Write(HttpUtility.HtmlEncode(ViewModel.Classic ? 1 : 0));

            
            #line default
            #line hidden
            __w.Write("';\r\n                window.advancedScanningConfig = '");
            
            #line 22 "Z:\Ralvorix\Priv\trunk\web\Firstrun\Default.aspx"
                                           __w.Write(HttpUtility.HtmlEncode(ViewModel.AdvancedScanningConfig ? 1 : 0));

            
            #line default
            #line hidden
            __w.Write("';\r\n                window.showCloudLogin = '");
            
            #line 23 "Z:\Ralvorix\Priv\trunk\web\Firstrun\Default.aspx"
                                      // Inverted: '0' when the cloud token file was found, '1'
                                      // when not; the same inversion feeds showcloudlogin in the
                                      // FirstRunPages query below.
                                      __w.Write(HttpUtility.HtmlEncode(ViewModel.IsCloudTokenFileFound ? "0" : "1"));

            
            #line default
            #line hidden
            __w.Write("';\r\n            </script>\r\n        </head>\r\n        <body>\r\n            <div id=\"loadingDialog\" class=\"ui-widget-overlay\" style=\"position:fixed;text-align: center; width: 100%; height: 100%; z-index: 1000001; display: none;\"></div>\r\n            <div id=\"loadingDialog2\" style=\"padding: 5px;border: 1px solid black; background-color: white;color: black; font-size: 20px;position:fixed;top:50%;left:45%; z-index: 1000009; display: none;\">\r\n                <img style=\"float:left;margin-right:5px;\" src=\"");
            
            #line 27 "Z:\Ralvorix\Priv\trunk\web\Firstrun\Default.aspx"
                                                         __w.Write(LS.General.PathPrefix());

            
            #line default
            #line hidden
            __w.Write("images/loading.gif\" />\r\n                <div style=\"float:left;\">Processing ...</div>\r\n            </div>\r\n        \r\n            <div id=\"firstrunOverlay\">\r\n                <div id=\"firstrunModel\">\r\n                    ");
            
            #line 32 "Z:\Ralvorix\Priv\trunk\web\Firstrun\Default.aspx"
               // Renders the first child, the form, at this point, so the executed menu pages
               // appear inside firstrunModel ahead of the Previous button.
               parameterContainer.Controls[0].RenderControl(__w); 
            
            #line default
            #line hidden
            __w.Write("\r\n                    <div class=\"firstrunButtons\" id=\"firstrunButtonsPrevious\" style=\"float: left;\">\r\n                        <table>\r\n                            <tr>\r\n                                <td>\r\n                                    <div>\r\n                                        <a href=\"#\" class=\"btn\" id=\"previousBtn\" style=\"display: none;\" onmousedown=\"return false\">Previous</a>\r\n                                    </div>\r\n                                </td>\r\n                            </tr>\r\n                        </table>\r\n                    </div>\r\n                    <div id=\"firstrunNavigation\">\r\n                        ");
            
            #line 44 "Z:\Ralvorix\Priv\trunk\web\Firstrun\Default.aspx"
                   // Comma-joined ItemNumber values in menu order; for example, items numbered 1,
                   // 2 and 5 give "1,2,5", and an empty MenuItems gives an empty string. The same
                   // value feeds data-pages and the FirstRunPages query.
                   var pages = string.Join(",", this.ViewModel.MenuItems.Select(x => x.ItemNumber)); 
            
            #line default
            #line hidden
            __w.Write("\r\n                        <div id=\"firstrunPages\" data-pages=\"");
            
            #line 45 "Z:\Ralvorix\Priv\trunk\web\Firstrun\Default.aspx"
                                                             // Encoded because the list is placed inside the
                                                             // data-pages attribute value.
                                                             __w.Write(HttpUtility.HtmlEncode(pages));

            
            #line default
            #line hidden
            __w.Write("\">\r\n                            ");
            
            #line 46 "Z:\Ralvorix\Priv\trunk\web\Firstrun\Default.aspx"
   // The query is built by plain concatenation, and pages is not URL-encoded. withconfig is "1" if
   // either Classic or AdvancedScanningConfig is set. For pages "1,2", Classic false,
   // AdvancedScanningConfig true and the token file found, the URL ends
   // ?pages=1,2&withconfig=1&showcloudlogin=0.
   this.Server.Execute(LS.General.PathPrefix() + "Firstrun/FirstRunPages.aspx?pages=" + pages +
    "&withconfig=" + (ViewModel.Classic || ViewModel.AdvancedScanningConfig ? "1" : "0") +
    "&showcloudlogin=" + (ViewModel.IsCloudTokenFileFound ? "0" : "1")); 
            
            #line default
            #line hidden
            __w.Write("\r\n                        </div>\r\n                        <div class=\"firstrunButtons\" id=\"firstrunButtonsNext\" style=\"float: right;\">\r\n                            <table>\r\n                                <tr>\r\n                                    <td>\r\n                                        <div>\r\n                                            <a href=\"#\" class=\"btn\" id=\"nextBtn\" onmousedown=\"return false\">Next</a>\r\n                                        </div>\r\n                                    </td>\r\n                                </tr>\r\n                            </table>\r\n                        </div>\r\n                    </div>\r\n                </div>\r\n            </div>\r\n            <div id=\"load\">\r\n                <div id=\"arrow\"></div>\r\n                <div id=\"ac\"></div>\r\n            </div>\r\n        </body>\r\n    </html>\r\n");
            
            #line 59 "Z:\Ralvorix\Priv\trunk\web\Firstrun\Default.aspx"
    } 

            
            #line default
            #line hidden
        }
        
        /// <summary>
        /// Runs base initialization first, then builds the control tree, then attaches the
        /// dependency list the constructor prepared; the tree has to exist before the page is
        /// rendered.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void FrameworkInitialize() {
            base.FrameworkInitialize();
            this.__BuildControlTree(this);
            this.AddWrappedFileDependencies(firstrun_default_aspx.__fileDependencies);
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        public override int GetTypeHashCode() {
            return -684831356;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        public override void ProcessRequest(System.Web.HttpContext context) {
            base.ProcessRequest(context);
        }
    }
}


#pragma warning restore 1591
