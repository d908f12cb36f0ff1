/*
 * Renders the body of a jQuery UI dialog from an Info object that supplies an image name, an
 * optional video address, a title, text and an identifier. The constructor records the markup and
 * code-behind files as dependencies once per app domain. FrameworkInitialize builds the control
 * tree, which adds one form control and sets the page's render delegate. At render time, that
 * delegate writes styles and script that reshape the dialog's buttons and title, then renders the
 * form, whose own delegate writes the image, video frame and text. Nothing is written when Info is
 * null.
 */
namespace ASP {
    using System;
    using System.Configuration;
    using System.Web;
    using System.Web.Caching;
    using System.Web.SessionState;
    using System.Web.Security;
    using System.Web.Profile;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Web.UI.HtmlControls;
    using RalvorixNamespace;

    
    /// <summary>
    /// Extends the code-behind type and also acts as the request handler, so the same instance
    /// builds, renders and serves the page.
    /// </summary>
    public class mainmaster_cloudinfo_aspx : global::MainMaster_CloudInfo, System.Web.IHttpHandler {
        
        /// <summary>
        /// Static, so it is shared by every instance of the page in the app domain; once it is
        /// true, later constructors skip rebuilding the dependency list.
        /// </summary>
        private static bool @__initialized;
        #pragma warning disable 414
        /// <summary>
        /// Holds the wrapped dependency object from GetWrappedFileDependencies; FrameworkInitialize
        /// hands it to every instance so a change to either listed file invalidates the page.
        /// </summary>
        private static object @__fileDependencies;
        #pragma warning restore 414
        
        [System.Diagnostics.DebuggerNonUserCode()]
        public mainmaster_cloudinfo_aspx() {
            string[] dependencies;
            // Set on every instance before the static check, so each page knows its own path even
            // when dependency setup is skipped.
            this.AppRelativeVirtualPath = "~/MainMaster/CloudInfo.aspx";
            if ((global::ASP.mainmaster_cloudinfo_aspx.@__initialized == false)) {
                // Exactly two entries: the markup file and its code-behind file.
                dependencies = new string[2];
                dependencies[0] = "~/MainMaster/CloudInfo.aspx";
                dependencies[1] = "~/MainMaster/CloudInfo.aspx.cs";
                global::ASP.mainmaster_cloudinfo_aspx.@__fileDependencies = this.GetWrappedFileDependencies(dependencies);
                global::ASP.mainmaster_cloudinfo_aspx.@__initialized = true;
            }
        }
        
        /// <summary>
        /// Creates the form, stores it in the cloudInfoFrm field, fixes its width at 685px and
        /// gives it a render delegate instead of child controls, so its whole body comes from
        /// __RendercloudInfoFrm.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlForm @__BuildControlcloudInfoFrm() {
            System.Web.UI.HtmlControls.HtmlForm @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlForm();
            this.cloudInfoFrm = @__ctrl;
            @__ctrl.ID = "cloudInfoFrm";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "width: 685px;");
            @__ctrl.SetRenderMethodDelegate(new System.Web.UI.RenderMethod(this.@__RendercloudInfoFrm));
            return @__ctrl;
        }
        
        /// <summary>
        /// Writes the form body: an optional image, an optional video frame with a hidden fallback
        /// image, then Info.Text in a paragraph. The element ids written here are the ones the page
        /// script looks up.
        /// </summary>
        private void @__RendercloudInfoFrm(System.Web.UI.HtmlTextWriter @__w, System.Web.UI.Control parameterContainer) {
            @__w.Write("\r\n        ");
            
            #line 19 "~/MainMaster/CloudInfo.aspx"
            // The image and video checks are independent, so the output can hold both, either or
            // neither before the text.
            if ((!string.IsNullOrEmpty(Info.Image))) {
                
            #line default
            #line hidden
            
            #line 19 "~/MainMaster/CloudInfo.aspx"
             
                
            #line default
            #line hidden
            @__w.Write("\r\n            <img alt=\"\" src=\"");
            
            #line 20 "~/MainMaster/CloudInfo.aspx"
            // The src is PathPrefix plus "images/" plus the HTML-encoded image name; if PathPrefix
            // returned "/app/" and Image were "a.png", the result would be "/app/images/a.png".
            @__w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            
            #line 20 "~/MainMaster/CloudInfo.aspx"
             @__w.Write("images/");
            
            #line default
            #line hidden
            
            #line 20 "~/MainMaster/CloudInfo.aspx"
                               @__w.Write(System.Web.HttpUtility.HtmlEncode(Info.Image));
            
            #line default
            #line hidden
            @__w.Write("\" width=\"672\" height=\"378\"/>\r\n        ");
            
            #line 21 "~/MainMaster/CloudInfo.aspx"
            }
            
            #line default
            #line hidden
            
            #line 22 "~/MainMaster/CloudInfo.aspx"
             if ((!string.IsNullOrEmpty(Info.VideoUrl))) {
            
            #line default
            #line hidden
            
            #line 23 "~/MainMaster/CloudInfo.aspx"
                 
                
            #line default
            #line hidden
            // The fallback image starts hidden; the page script shows it if the frame has not
            // reported loading within one second.
            @__w.Write("\r\n            <img id=\"cloudInfoReplacementImg\" src=\"");
            
            #line 24 "~/MainMaster/CloudInfo.aspx"
            @__w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            
            #line 24 "~/MainMaster/CloudInfo.aspx"
             @__w.Write("images/CloudIntroduction.jpg\" width=\"672\" height=\"378\" alt=\"\" style=\"display: none;\"/>\r\n            <iframe id=\"cloudInfoVideo\" src=\"");
            
            #line default
            #line hidden
            
            #line 25 "~/MainMaster/CloudInfo.aspx"
                                                                                             @__w.Write(Info.VideoUrl);
            
            #line default
            #line hidden
            // The appended parameters begin with "&", so they extend a query string already inside
            // VideoUrl. The onload handler calls cloudInfoLoaded, which the page script defines.
            @__w.Write("&autoplay=1&muted=1\" width=\"672\" height=\"378\" frameborder=\"0\" allow=\"autoplay; fullscreen\" onload=\"cloudInfoLoaded()\"></iframe>\r\n        ");
            
            #line 26 "~/MainMaster/CloudInfo.aspx"
            }
            
            #line default
            #line hidden
            @__w.Write("\r\n        <p>");
            
            #line 27 "~/MainMaster/CloudInfo.aspx"
      @__w.Write(Info.Text);
            
            #line default
            #line hidden
            @__w.Write("</p>\r\n    ");
        }
        
        /// <summary>
        /// InitializeCulture runs before any control is created. The form becomes the page's only
        /// parsed child, which is why the page render delegate can reach it as Controls[0].
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private void @__BuildControlTree(global::ASP.mainmaster_cloudinfo_aspx @__ctrl) {
            System.Web.UI.HtmlControls.HtmlForm @__ctrl1;
            this.InitializeCulture();
            @__ctrl1 = this.@__BuildControlcloudInfoFrm();
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(@__ctrl1);
            @__ctrl.SetRenderMethodDelegate(new System.Web.UI.RenderMethod(this.@__Render__control1));
        }
        
        /// <summary>
        /// Writes the page output around the form. Everything, including the form, is inside the
        /// Info null check, so a null Info produces an empty response body.
        /// </summary>
        private void @__Render__control1(System.Web.UI.HtmlTextWriter @__w, System.Web.UI.Control parameterContainer) {
            
            #line 1 "~/MainMaster/CloudInfo.aspx"
            
            
            #line default
            #line hidden
            
            #line 1 "~/MainMaster/CloudInfo.aspx"
             if(Info != null) {
            
            #line default
            #line hidden
            // On document ready, the dialog's default OK and Cancel buttons are removed before the
            // custom button row is appended.
            @__w.Write("\r\n    <style type=\"text/css\">\r\n        .ui-dialog-buttonset {\r\n            float: left !important;\r\n        }\r\n        .cloudLinkFromDialog, #downloadOtInstaller {\r\n            padding: 7px 16px;\r\n            background: #393E46;\r\n            border-radius: 6px;\r\n            text-decoration: none !important;\r\n            color: #ffffff !important;\r\n            margin: 10px;\r\n        }\r\n        .cloudLinkFromDialog:hover, #downloadOtInstaller:hover {\r\n            background: #222831;\r\n        }\r\n    </style>\r\n    <script type=\"text/javascript\">\r\n        $(document).ready(function() {\r\n            $('#dialogOK').remove();\r\n            $('#dialogCancel').remove();\r\n            ");
            
            #line 20 "~/MainMaster/CloudInfo.aspx"
             // Chooses the button row. When Info.Id equals the integer value of OT_DOWNLOAD, the
             // row holds a direct installer download link. For any other id, it holds a link to
             // the cloud-linking configuration page plus an availability note.
             if(Info.Id == (int)HeaderLinkId.OT_DOWNLOAD) {
            
            #line default
            #line hidden
            @__w.Write("\r\n            $('.ui-dialog-buttonset').append('<div style=\"display: flex; flex-direction: row;\"><a href=\"https://cdn.vendor.example/build/OT/RalvorixOT-3.1.1-windows-x64-installer.exe\" id=\"downloadOtInstaller\">Download OT Installer</a></div>');\r\n            ");
            
            #line 22 "~/MainMaster/CloudInfo.aspx"
            } else {
            
            #line default
            #line hidden
            @__w.Write("\r\n                $(\'.ui-dialog-buttonset\').append(\'<div style=\"display: flex; flex-direction: row;\"><a href=\"");
            
            #line 23 "~/MainMaster/CloudInfo.aspx"
                                                                                                                                            @__w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            @__w.Write("Configuration/LinkWithCloudSite/Default.aspx?link=1\" class=\"cloudLinkFromDialog\">Link with Cloud</a><span style=\"color: #333333; margin: 16px;\">This new feature is only available in ");
            
            #line 23 "~/MainMaster/CloudInfo.aspx"
                                                                                                                                                                                                                     @__w.Write(System.Web.HttpUtility.HtmlEncode("Ralvorix Cloud"));
            
            #line default
            #line hidden
            @__w.Write(".</span></div>\');\r\n            ");
            
            #line 24 "~/MainMaster/CloudInfo.aspx"
            }
            
            #line default
            #line hidden
            // The dialog title is replaced through jQuery .text with the HTML-encoded title,
            // placed inside a single-quoted script string.
            @__w.Write("\r\n            $(\'.ui-dialog-title\').text(\'");
            
            #line 25 "~/MainMaster/CloudInfo.aspx"
                                 @__w.Write(System.Web.HttpUtility.HtmlEncode(Info.Title));
            
            #line default
            #line hidden
            @__w.Write("\');\r\n            ");
            
            #line 26 "~/MainMaster/CloudInfo.aspx"
             // The one-second timeout is written only when a video is present. It checks the
             // data-loaded attribute that cloudInfoLoaded sets, and swaps in the fallback image
             // when the frame has not loaded.
             if(!String.IsNullOrEmpty(Info.VideoUrl)) {
            
            #line default
            #line hidden
            @__w.Write("\r\n                setTimeout(function () {\r\n                    if ($(\'#cloudInfoVideo\').attr(\'data-loaded\') !== \'1\') {\r\n                        $(\'#cloudInfoReplacementImg\').show();\r\n                        $(\'#cloudInfoVideo\').hide();\r\n                    }\r\n                }, 1000);\r\n            ");
            
            #line 33 "~/MainMaster/CloudInfo.aspx"
            }
            
            #line default
            #line hidden
            // Each delegated click handler is removed with .off before .on, so rendering the
            // dialog again in the same document does not stack duplicate handlers. The handler
            // cancels the default navigation and posts a click record first.
            @__w.Write("\r\n        });\r\n        function cloudInfoLoaded() {\r\n            $(\'#cloudInfoVideo\').attr(\'data-loaded\', \'1\').show();\r\n            $(\'#cloudInfoReplacementImg\').hide();\r\n        }\r\n\r\n        $(document).off(\'click\', \'#downloadOtInstaller\');\r\n        $(document).on(\'click\', \'#downloadOtInstaller\', function (e) {\r\n            e.preventDefault();\r\n            var element = $(this);\r\n            $.post(\'");
            
            #line 44 "~/MainMaster/CloudInfo.aspx"
              @__w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            @__w.Write("GlobalActions.aspx?action=addwebsiteclick&section=");
            
            #line 44 "~/MainMaster/CloudInfo.aspx"
                                                                                                                      // The title is URL-encoded for the section
                                                                                                                      // parameter. The clicktype is the integer value of
                                                                                                                      // the enum, so the server receives a number such as
                                                                                                                      // "3" rather than a name.
                                                                                                                      @__w.Write(System.Web.HttpUtility.UrlEncode(Info.Title));
            
            #line default
            #line hidden
            @__w.Write("&clicktype=");
            
            #line 44 "~/MainMaster/CloudInfo.aspx"
                                                                                                                                                                           @__w.Write(System.Web.HttpUtility.HtmlEncode((int)WebSiteClickInteractionType.CLOUD_INFO_OT_LINK));
            
            #line default
            #line hidden
            // Navigation to the link's href happens inside the $.post success callback, so it
            // follows only a successful post.
            @__w.Write("\', function () {\r\n                window.location = element.attr(\'href\');\r\n            });\r\n        });\r\n\r\n        $(document).off(\'click\', \'.cloudLinkFromDialog\');\r\n        $(document).on(\'click\', \'.cloudLinkFromDialog\', function (e) {\r\n            e.preventDefault();\r\n            var element = $(this);\r\n            $.post(\'");
            
            #line 53 "~/MainMaster/CloudInfo.aspx"
              @__w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            @__w.Write("GlobalActions.aspx?action=addwebsiteclick&section=");
            
            #line 53 "~/MainMaster/CloudInfo.aspx"
                                                                                                                      @__w.Write(System.Web.HttpUtility.UrlEncode(Info.Title));
            
            #line default
            #line hidden
            @__w.Write("&clicktype=");
            
            #line 53 "~/MainMaster/CloudInfo.aspx"
                                                                                                                                                                           // Same post-then-navigate pattern as the installer
                                                                                                                                                                           // link, but the cloud-link button records a
                                                                                                                                                                           // different click type.
                                                                                                                                                                           @__w.Write(System.Web.HttpUtility.HtmlEncode((int)WebSiteClickInteractionType.CLOUD_INFO_LCLINK_LINK));
            
            #line default
            #line hidden
            @__w.Write("\', function () {\r\n                window.location = element.attr(\'href\');\r\n            });\r\n        });\r\n    </script>\r\n\r\n    ");
            
            #line 60 "~/MainMaster/CloudInfo.aspx"
// Renders the form after the style and script, relying on it being the first child added in
// __BuildControlTree.
parameterContainer.Controls[0].RenderControl(__w);
            
            #line default
            #line hidden
            
            #line 60 "~/MainMaster/CloudInfo.aspx"
                                ;
            
            #line default
            #line hidden
            @__w.Write("\r\n");
            
            #line 61 "~/MainMaster/CloudInfo.aspx"
             }
            
            #line default
            #line hidden
        }
        
        /// <summary>
        /// The order matters. The base initialization runs first, then the control tree is built,
        /// then file dependencies are attached. Request validation is enabled last, so later reads
        /// of request input are checked.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void FrameworkInitialize() {
            base.FrameworkInitialize();
            @__BuildControlTree(this);
            this.AddWrappedFileDependencies(@__fileDependencies);
            this.Request.ValidateInput();
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        public override int GetTypeHashCode() {
            // Returns a fixed value rather than one computed from any state.
            return 62850355;
        }
        
        /// <summary>
        /// Delegates to the base page handler, which runs the page lifecycle, including
        /// FrameworkInitialize and the render delegates above.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        public override void ProcessRequest(System.Web.HttpContext context) {
            base.ProcessRequest(context);
        }
    }
}
