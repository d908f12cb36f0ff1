/*
 * Lays out the configuration area as a master page nested inside ~/main.master, with a HeadContent
 * block of headers, styles and scripts and a MainContent block that holds the left navigation and
 * the child page's content. FrameworkInitialize calls __BuildControlTree, which sets the parent
 * master and registers two content templates. When the parent instantiates them,
 * __BuildControlContent1 and __BuildControlContent2 each build a placeholder, fill it from the
 * child page's template and hand rendering to __RenderContent1 or __RenderContent2. Both render
 * methods pick markup with IsUiModernizationEnabled and read ScanServers and CloudConfigOverView
 * through Master cast to main. Each writes its placeholder through parameterContainer.Controls[0],
 * so that placeholder must be the container's first child.
 */
namespace ASP {
    using System;
    using System.Data;
    using System.Linq;
    using System.Configuration;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Web.UI.HtmlControls;
    
    
    #line 1 "C:\Assetry_main\configuration\Config.master"
    /// <summary>
    /// Master page for the configuration pages. All markup is written by the two render methods
    /// rather than by declared controls, so changing the sidebar or the head means editing those
    /// methods. The only state held per instance is the two placeholder fields and their template
    /// fields. All of them are filled while the parent master builds its content, and they are read
    /// again at render time.
    /// </summary>
    public class configuration_config_master : System.Web.UI.MasterPage {
        /// <summary>
        /// Static flag shared by every instance in the process. The constructor sets it the first
        /// time and reads it on each later construction. Nothing else shown here reads it.
        /// </summary>
        private static bool __initialized;
        
        
        #line 11 "C:\Assetry_main\configuration\Config.master"
        /// <summary>
        /// Placeholder for head content that child pages supply. It is assigned in
        /// __BuildControlHeadContent and stays null until the parent master instantiates the
        /// HeadContent template.
        /// </summary>
        protected System.Web.UI.WebControls.ContentPlaceHolder HeadContent;
        
        #line default
        #line hidden
        /// <summary>
        /// Template holding the child page's HeadContent block. It is set through
        /// Template_HeadContent or taken from ContentTemplates while the placeholder is built. When
        /// it is null, the placeholder gets only default whitespace.
        /// </summary>
        private System.Web.UI.ITemplate __Template_HeadContent;
        
        
        #line 166 "C:\Assetry_main\configuration\Config.master"
        /// <summary>
        /// Placeholder for the child page's main body. __RenderContent2 renders it inside the
        /// contentSite div, after the navigation and the server popups.
        /// </summary>
        protected System.Web.UI.WebControls.ContentPlaceHolder MainContent;
        
        #line default
        #line hidden
        /// <summary>
        /// Template holding the child page's MainContent block. When it is null, the MainContent
        /// placeholder is left empty, because no default content is added for it.
        /// </summary>
        private System.Web.UI.ITemplate __Template_MainContent;
        
        [System.Diagnostics.DebuggerNonUserCode()]
        public configuration_config_master() {
            this.AppRelativeVirtualPath = "~/configuration/Config.master";
            if ((global::ASP.configuration_config_master.@__initialized == false)) {
                global::ASP.configuration_config_master.@__initialized = true;
            }
            // Registers both placeholder names in lower case, while the build methods give the
            // placeholders the mixed-case IDs HeadContent and MainContent. Content pages are
            // matched against this list, so a name that is missing here cannot be filled.
            System.Collections.IList __contentPlaceHolderList = ContentPlaceHolders;
            __contentPlaceHolderList.Add("headcontent");
            __contentPlaceHolderList.Add("maincontent");
        }
        
        /// <summary>
        /// Gives typed access to the request's profile. A direct cast is used, so a profile of any
        /// other type throws InvalidCastException on first access.
        /// </summary>
        protected System.Web.Profile.DefaultProfile Profile {
            get {
                return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
            }
        }
        
        /// <summary>
        /// Returning false turns off automatic wiring of handlers by method name. A method named
        /// like Page_Load would not be called unless it is hooked up explicitly.
        /// </summary>
        protected override bool SupportAutoEvents {
            get {
                return false;
            }
        }
        
        /// <summary>
        /// Typed view of the application object. The direct cast throws if the running application
        /// instance is not a global_asax.
        /// </summary>
        protected global_asax ApplicationInstance {
            get {
                return ((global_asax)(this.Context.ApplicationInstance));
            }
        }
        
        /// <summary>
        /// TemplateContainer tells the parser the template's container type.
        /// TemplateInstance.Single means the template is instantiated only once, so its controls
        /// can be reached as fields. The setter lets the framework supply the template, but
        /// __BuildControlHeadContent overwrites the field whenever ContentTemplates is non-null.
        /// </summary>
        [System.Web.UI.TemplateContainer(typeof(System.Web.UI.MasterPage))]
        [System.Web.UI.TemplateInstanceAttribute(System.Web.UI.TemplateInstance.Single)]
        public virtual System.Web.UI.ITemplate Template_HeadContent {
            get {
                return this.__Template_HeadContent;
            }
            set {
                this.__Template_HeadContent = value;
            }
        }
        
        /// <summary>
        /// Same contract as Template_HeadContent, for the MainContent block. The stored value is
        /// read only by __BuildControlMainContent when the placeholder is created.
        /// </summary>
        [System.Web.UI.TemplateContainer(typeof(System.Web.UI.MasterPage))]
        [System.Web.UI.TemplateInstanceAttribute(System.Web.UI.TemplateInstance.Single)]
        public virtual System.Web.UI.ITemplate Template_MainContent {
            get {
                return this.__Template_MainContent;
            }
            set {
                this.__Template_MainContent = value;
            }
        }
        
        /// <summary>
        /// Typed view of the parent master. The render methods cast this value further to main
        /// whenever they need ScanServers or CloudConfigOverView.
        /// </summary>
        public main_master Master {
            get {
                return ((main_master)(base.Master));
            }
        }
        
        /// <summary>
        /// Creates the HeadContent placeholder, binds it to this master and fills it. It uses the
        /// child page's template when one exists, and a single whitespace literal otherwise. It
        /// returns the placeholder for __BuildControlContent1 to attach.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.ContentPlaceHolder @__BuildControlHeadContent() {
            System.Web.UI.WebControls.ContentPlaceHolder @__ctrl;
            #line 11 "C:\Assetry_main\configuration\Config.master"
            @__ctrl = new System.Web.UI.WebControls.ContentPlaceHolder();
            
            #line default
            #line hidden
            
            #line 11 "C:\Assetry_main\configuration\Config.master"
            // The field is assigned before filling, so it already points at the live placeholder
            // while the template's controls are being created.
            this.HeadContent = @__ctrl;
            
            #line default
            #line hidden
            
            #line 11 "C:\Assetry_main\configuration\Config.master"
            // Makes this master the template control of the placeholder, so template lookups and
            // relative paths inside it resolve against this master.
            @__ctrl.TemplateControl = this;
            
            #line default
            #line hidden
            
            #line 11 "C:\Assetry_main\configuration\Config.master"
            // The ID must match the key used in ContentTemplates below, HeadContent. Renaming one
            // without the other would stop child pages from filling the placeholder.
            @__ctrl.ID = "HeadContent";
            
            #line default
            #line hidden
            
            #line 11 "C:\Assetry_main\configuration\Config.master"
            // ContentTemplates is null when no child page supplied templates. In that case the
            // field keeps any value set earlier through Template_HeadContent.
            if ((this.ContentTemplates != null)) {
                #line default
                #line hidden
                
                #line 11 "C:\Assetry_main\configuration\Config.master"
                // The dictionary's non-generic indexer yields null for a key that is absent. So a
                // child page with no HeadContent block leaves the field null and sends control to
                // the default branch.
                this.__Template_HeadContent = ((System.Web.UI.ITemplate)(this.ContentTemplates["HeadContent"]));
                
                #line default
                #line hidden
                
                #line 11 "C:\Assetry_main\configuration\Config.master"
            }
            
            #line default
            #line hidden
            
            #line 13 "C:\Assetry_main\configuration\Config.master"
            // Chooses between the child page's content and the master's own default for this
            // placeholder.
            if ((this.__Template_HeadContent != null)) {
                #line default
                #line hidden
                
                #line 14 "C:\Assetry_main\configuration\Config.master"
                // Creates the template's controls inside the placeholder, making them children of
                // the placeholder.
                this.InstantiateInContentPlaceHolder(@__ctrl, this.__Template_HeadContent);
                
                #line default
                #line hidden
                
                #line 15 "C:\Assetry_main\configuration\Config.master"
            }
            else {
                // Default path: the placeholder gets only the parsed whitespace that sat between
                // its tags, added through the parser interface as the page parser would add it.
                global::System.Web.UI.IParserAccessor @__parser = ((global::System.Web.UI.IParserAccessor)(@__ctrl));
                
                #line default
                #line hidden
                
                #line 14 "C:\Assetry_main\configuration\Config.master"
                @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n    "));
            }
            
            #line default
            #line hidden
            // Returns the filled placeholder. The caller adds it as the container's only child.
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private void @__BuildControlContent1(System.Web.UI.Control @__ctrl) {
            #line 11 "C:\Assetry_main\configuration\Config.master"
            System.Web.UI.WebControls.ContentPlaceHolder @__ctrl1;
            #line default
            #line hidden
            
            #line 11 "C:\Assetry_main\configuration\Config.master"
            // The placeholder is built first, so it is complete, with its template content, before
            // it joins the container.
            @__ctrl1 = this.@__BuildControlHeadContent();
            
            #line default
            #line hidden
            
            #line 11 "C:\Assetry_main\configuration\Config.master"
            global::System.Web.UI.IParserAccessor @__parser = ((global::System.Web.UI.IParserAccessor)(@__ctrl));
            
            #line default
            #line hidden
            
            #line 11 "C:\Assetry_main\configuration\Config.master"
            // Adds the placeholder as the container's first and only child. __RenderContent1
            // reaches it as Controls[0], so adding any child before it would make the head render
            // the wrong control.
            @__parser.AddParsedSubObject(@__ctrl1);
            
            #line default
            #line hidden
            
            #line 11 "C:\Assetry_main\configuration\Config.master"
            // Once a render delegate is set, the container renders by calling __RenderContent1
            // instead of rendering its children in order. The placeholder then appears only where
            // that method calls RenderControl.
            @__ctrl.SetRenderMethodDelegate(new System.Web.UI.RenderMethod(this.@__RenderContent1));
            
            #line default
            #line hidden
        }
        
        /// <summary>
        /// Writes the head block in order: anti-caching headers and the permission check,
        /// conditional stylesheet, inline CSS, script includes, inline jQuery handlers, and last
        /// the child page's head content. The UI-modernization flag is read again at each point
        /// where the two layouts differ.
        /// </summary>
        private void @__RenderContent1(System.Web.UI.HtmlTextWriter @__w, System.Web.UI.Control parameterContainer) {
            @__w.Write("\r\n    ");
            
            #line 16 "C:\Assetry_main\configuration\Config.master"
            
    // These three settings tell browsers and proxies not to reuse a cached copy. Expires is in
    // minutes, so -1 marks the response as already expired.
    this.Response.CacheControl = "no-cache";
    this.Response.AddHeader("Pragma", "no-cache");
    this.Response.Expires = -1;
    // Runs the current user's check for the LicensePage permission. It happens during rendering of
    // the head, after the cache headers and before any stylesheet or navigation markup is written.
    LS.User.Current().CheckRoleRedirect(LS.Enums.Permission.LicensePage);

            
            #line default
            #line hidden
            
            #line 21 "C:\Assetry_main\configuration\Config.master"
            // The modern layout loads an extra navigation stylesheet. The legacy layout styles the
            // sidebar with the inline rules written further down instead.
            if (LS.Utility.ApplicationProperties.IsUiModernizationEnabled()) {
                
                #line default
                #line hidden
                @__w.Write("\n        <link rel=\"stylesheet\" type=\"text/css\" href=\"");
                
                #line 22 "C:\Assetry_main\configuration\Config.master"
                // The path prefix is written as is, ahead of the stylesheet path.
                @__w.Write(LS.General.PathPrefix());
                
                #line default
                #line hidden
                @__w.Write("css/Navigation.css.aspx?");
                
                #line 22 "C:\Assetry_main\configuration\Config.master"
                // Appending the HTML-encoded web version as a query string changes the URL with
                // each version, so browsers fetch a fresh copy after an upgrade. The same pattern
                // is used for every script include below.
                @__w.Write(System.Web.HttpUtility.HtmlEncode(LS.General.GetWebversion(false)));
                
                #line default
                #line hidden
                @__w.Write("\" />\n    ");
                
                #line 23 "C:\Assetry_main\configuration\Config.master"
            }
            
            #line default
            #line hidden
            // Base page styles shared by both layouts. The CSS comment it ends with opens the
            // left-menu section, whose rules follow only for the legacy layout.
            @__w.Write("\r\n\r\n    <style type=\"text/css\">\r\n\r\n        body {\r\n             \r\n        font-family: Arial, sans-serif;\r\n        font-size: 12px;\r\n        margin: 1px 0px 20px 0px;\r\n        color: #333333;\r\n        min-width: 1000px;\r\n        padding: 0;\r\n        margin: 0;\r\n        }\r\n        html {\r\n             padding: 0;\r\n             margin: 0;\r\n        }\r\n\r\n       /* MENU LEFT */\n       ");
            
            #line 55 "C:\Assetry_main\configuration\Config.master"
            // Legacy sidebar: a fixed 185px column with a border, kept above content by z-index
            // 10. The modern layout gets its sidebar styling from Navigation.css.
            if (!LS.Utility.ApplicationProperties.IsUiModernizationEnabled()) {
                
                #line default
                #line hidden
                @__w.Write("\r\n            #navigationLeft {\r\n                position: fixed;\r\n                left: 0px;\r\n                width: 185px;                       /*EDITED*/\r\n\t\t\t    height:100%;\r\n\t\t\t    border-right: 1px solid #B6B6B6;\r\n\t\t\t    background-color: white;\r\n\t\t\t    z-index: 10;\r\n            }\n        ");
                
                #line 67 "C:\Assetry_main\configuration\Config.master"
            }
            
            #line default
            #line hidden
            @__w.Write("\r\n        \r\n        /* SITE CONTENT */\r\n        #contentSite {\r\n            position: static;\r\n            left: auto;\r\n            top: auto;\r\n            padding: 0px;\r\n            margin: 0px;\r\n                  \r\n            margin-left: ");
            
            #line 82 "C:\Assetry_main\configuration\Config.master"
            // The content area's left margin is the navigation width plus 10, so the page clears
            // the sidebar. For example, a width of 185 gives margin-left: 195px. The integer sum
            // is HTML-encoded as text before being written.
            @__w.Write(System.Web.HttpUtility.HtmlEncode((LS.General.GetNavigationLeftWidth() + 10)));
            
            #line default
            #line hidden
            // Remaining content-area rules, plus styles for headings, config tables and cells, and
            // buttons. The last rule lets the sidebar scroll vertically when its links exceed its
            // height.
            @__w.Write("px;\r\n            margin-bottom: 10px;\r\n            border-top: none;\r\n            min-height: 575px;\r\n                         /*EDITTED*/\r\n            padding-left: 10px;\r\n            padding-bottom: 10px;\r\n            float: none;\r\n            width: auto;\r\n        }\r\n\r\n       h3{ \r\n    \r\n          \r\n            color: black;          \r\n            font-size: 12px;\r\n            font-weight: bold;\r\n            margin-left: -10px; \r\n\t\t\tpadding-left: 10px;     \r\n            text-align: left;\r\n            width: 100%;\r\n        }\r\n       \r\n\r\n        \r\n        /* PAGE TEST */\r\n        .content \r\n        {\r\n             float: left;\r\n            width: 100%;\r\n        }\r\n\r\n        .yourlicensetable {\r\n            float: left;\r\n        }\r\n\r\n        \r\n        .configcell {\r\n            background-color: white;\r\n           border-bottom: 1px dotted #E1E1E1;\r\n        }\r\n        .configblock {\r\n                width: 100%;\r\n            float: left;\r\n            padding: 0px;\r\n            margin-top: -13px;\r\n            padding-bottom: 10px;\r\n        \r\n}\r\n\r\n.btn img {\r\n    float: left;\r\n}\r\n.showdetails img {\r\n    float: left;\r\n}\r\na.scannow {\r\n    width: 75px;\r\n}\r\n#navigationLeft {\r\n    overflow-y: auto;\r\n    \r\n}\n\n");
            
            #line 150 "C:\Assetry_main\configuration\Config.master"
            // Legacy only: active links in the sidebar and in the two server popups are
            // highlighted in orange.
            if (!LS.Utility.ApplicationProperties.IsUiModernizationEnabled()) {
                
                #line default
                #line hidden
                @__w.Write("\r\n    #navigationLeft a.active, #serveroptionstblleft a.active, #serverlogstblleft a.active { color: #FF6600;} \r\n");
                
                #line 152 "C:\Assetry_main\configuration\Config.master"
            }
            
            #line default
            #line hidden
            // Styles for the jQuery UI spinner widget and for headings inside actworkscan. They
            // are written for both layouts.
            @__w.Write("\r\n\r\n\r\n\r\n\r\n/* UI SPINNER TIME */\r\n\r\n\r\n\r\n.ui-spinner {\r\n    display: inline-block;\r\n    overflow: hidden;\r\n    padding: 0;\r\n    position: relative;\r\n    vertical-align: middle; \r\n}\r\n\r\n.ui-spinner-input {\r\n    background: none repeat scroll 0 0 transparent;\r\n    border: medium none;\r\n    margin: 0.2em 22px 0.2em 0.4em;\r\n    padding: 0;\r\n    vertical-align: middle;\r\n}\r\n.ui-spinner-button {\r\n    cursor: default;\r\n    display: block;\r\n    font-size: 0.5em;\r\n    height: 50%;\r\n    margin: 0;\r\n    overflow: hidden;\r\n    padding: 0;\r\n    position: absolute;\r\n    right: 0;\r\n    text-align: center;\r\n    width: 16px;\r\n    z-index: 100;\r\n}\r\n.ui-spinner a.ui-spinner-button {\r\n    border-bottom: medium none;\r\n    border-right: medium none;\r\n    border-top: medium none;\r\n}\r\n.ui-spinner .ui-icon {\r\n    left: 0;\r\n    margin-top: -8px;\r\n    position: absolute;\r\n    top: 50%;\r\n}\r\n.ui-spinner-up {\r\n    top: 0;\r\n}\r\n.ui-spinner-down {\r\n    bottom: 0;\r\n}\r\nspan.ui-spinner {\r\n    background: none repeat scroll 0 0 transparent;\r\n}\r\n.ui-spinner .ui-icon-triangle-1-s {\r\n    background-position: -65px -16px;\r\n}    \r\n\r\n#actworkscan h5\r\n{\r\n    margin-top: 5px;    \r\n}\r\n\n");
            
            #line 255 "C:\Assetry_main\configuration\Config.master"
            // Legacy popups start hidden and parked at left -999px with fixed position. The hover
            // handlers written into the script below move them next to the hovered menu row and
            // show them.
            if (!LS.Utility.ApplicationProperties.IsUiModernizationEnabled()) {
                
                #line default
                #line hidden
                @__w.Write("\r\n    #serverlogstblleft, #serveroptionstblleft, #Emailalertstblleft {\r\n        display: none;\r\n        left: -999px;\r\n        position: fixed;\r\n        border: 1px solid #888;\r\n        border-left: none;\r\n        background-color: #ffffff;\r\n        padding: 5px 5px 5px 0px;\r\n        border-top-right-radius: 5px;\r\n        border-top-left-radius: 5px;\r\n        border-bottom-right-radius: 5px;\r\n        box-shadow: 3px 0px 6px #999;\r\n        z-index: 100;\r\n    }\r\n    #serverlogstblleft div, #serveroptionstblleft div, #Emailalertstblleft div {\r\n        margin-top: -5px;\r\n        border-left: solid 1px #000000;\r\n        float: left;\r\n        border-top-left-radius: 5px;\r\n    }\n");
                
                #line 279 "C:\Assetry_main\configuration\Config.master"
            }
            
            #line default
            #line hidden
            // Closes the style block and starts the script includes. Each one follows the prefix,
            // path and encoded-version pattern described above.
            @__w.Write("\r\n\r\n.dottedCheckbox {\r\n    border-bottom: dotted 2px #FF6600;\r\n    cursor: help;\r\n}\r\n\r\n#categoriesBlock {\r\n    margin: 24px 0 0 0;\r\n}\r\n\r\n#categoryTitle {\r\n    margin: 0 0 12px 0;\r\n}\r\n\r\n    </style>\r\n    <script src=\"");
            
            #line 315 "C:\Assetry_main\configuration\Config.master"
            // globalize.js is included first among these scripts, ahead of the table, jeditable
            // and JSON helpers.
            @__w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            @__w.Write("js/globalize.js?");
            
            #line 315 "C:\Assetry_main\configuration\Config.master"
            @__w.Write(System.Web.HttpUtility.HtmlEncode(LS.General.GetWebversion(false)));
            
            #line default
            #line hidden
            @__w.Write("\" type=\"text/javascript\"></script>\r\n    <script src=\"");
            
            #line 316 "C:\Assetry_main\configuration\Config.master"
            @__w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            @__w.Write("js/jquery.jeditable.js?");
            
            #line 316 "C:\Assetry_main\configuration\Config.master"
            @__w.Write(System.Web.HttpUtility.HtmlEncode(LS.General.GetWebversion(false)));
            
            #line default
            #line hidden
            @__w.Write("\" type=\"text/javascript\"></script>\r\n    <script src=\"");
            
            #line 317 "C:\Assetry_main\configuration\Config.master"
            @__w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            @__w.Write("js/ConfigTable.js.aspx?");
            
            #line 317 "C:\Assetry_main\configuration\Config.master"
            @__w.Write(System.Web.HttpUtility.HtmlEncode(LS.General.GetWebversion(false)));
            
            #line default
            #line hidden
            @__w.Write("\" type=\"text/javascript\"></script>\r\n    <script src=\"");
            
            #line 318 "C:\Assetry_main\configuration\Config.master"
            @__w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            @__w.Write("js/jquery.dataTables.Tomextensions.js?");
            
            #line 318 "C:\Assetry_main\configuration\Config.master"
            @__w.Write(System.Web.HttpUtility.HtmlEncode(LS.General.GetWebversion(false)));
            
            #line default
            #line hidden
            @__w.Write("\" type=\"text/javascript\"></script>\r\n    <script src=\"");
            
            #line 319 "C:\Assetry_main\configuration\Config.master"
            @__w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            @__w.Write("js/JSON2.js?");
            
            #line 319 "C:\Assetry_main\configuration\Config.master"
            @__w.Write(System.Web.HttpUtility.HtmlEncode(LS.General.GetWebversion(false)));
            
            #line default
            #line hidden
            // On document ready, AJAX caching is turned off for all jQuery requests. .configheader
            // is also kept aligned with horizontal scrolling: its initial left is read once and
            // the scroll offset is subtracted on every scroll. For example, a left of 200 with a
            // scroll of 50 gives 150. Finally, contentSite is floated when a config table is wider
            // than the content area minus 50px.
            @__w.Write("\" type=\"text/javascript\"></script>\r\n    <script type=\"text/javascript\">\r\n\r\n        $(document).ready(function () {\r\n            $.ajaxSetup({ cache: false });\r\n            var confhleft = parseInt($('.configheader').css('left'));\r\n\r\n            $(window).scroll(function () {\r\n                $('.configheader').css({ 'left': confhleft - $(this).scrollLeft() });\r\n            });\r\n\r\n            var w = $(\"#contentSite\").width() - 50;\r\n            var w2 = Math.max($(\".configtable\").width());\r\n            if (w < w2) $(\"#contentSite\").css(\"float\", \"left\"); //panic! let's float...\n\n            ");
            
            #line 341 "C:\Assetry_main\configuration\Config.master"
            // Modern layout only: triggering resize once at load runs the height handler
            // registered further down, so the sidebar is sized before the user resizes anything.
            if (LS.Utility.ApplicationProperties.IsUiModernizationEnabled()) {
                
                #line default
                #line hidden
                @__w.Write("\n                $(window).trigger('resize');\n            ");
                
                #line 343 "C:\Assetry_main\configuration\Config.master"
            }
            
            #line default
            #line hidden
            // Delegated click handler for the language links. It opens a dialog on
            // HdConfigActions.aspx, passing the link's class, data-type and data-id. If the JSON
            // reply has Error, it shows Emsg in the button pane and returns false. Otherwise,
            // unless data-type is autoclosemessage, it writes AddedRows[0][0] into the first table
            // cell that holds no img or select and is not dummy. For cells [icon, dummy, name,
            // note], name is filled, then note if AddedRows[0][1] is non-empty.
            @__w.Write("\r\n        });\r\n\r\n        $(document).on('click', '.alteritemlanguages, .altertextlanguages', function (e) {\r\n            e.preventDefault();\r\n            var element = $(this);\r\n            StandardDialog('");
            
            #line 349 "C:\Assetry_main\configuration\Config.master"
            // The path prefix is written inside a single-quoted JavaScript string. The dialog URL
            // is therefore built from the prefix followed by the literal path and the attribute
            // values.
            @__w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            @__w.Write("configuration/HdConfigActions.aspx?action=' + $(this).attr('class') + '&type=' + $(this).attr('data-type') + '&id=' + $(this).attr('data-id'), 'Alter language data', function (data) {\r\n                var data = JSON.parse(data);\r\n                    if (data.Error) {\r\n                        $(\".ui-dialog-buttonpane .verror\").remove();\r\n                        $(\".ui-dialog-buttonpane\").prepend(\"<div style='float: left;' class='verror' data-cy='errormessage'>  <span class='rred'>\" + data.Emsg + \"</span><br></div>\");\r\n\r\n                        return false;\r\n                    }\r\n                else {\r\n                    if (element.attr('data-type') != 'autoclosemessage') {\r\n                        var first = element.closest('tr').find('> td:first-child');\r\n                        while (first.find('img').length > 0 || first.hasClass('dummy') || first.find('select').length > 0) {\r\n                            first = first.next();\r\n                        }\r\n                        first.html(data.AddedRows[0][0]);\r\n                        if (data.AddedRows[0][1] != '') {\r\n                            first = first.next();\r\n                            while (first.hasClass('dummy')) first = first.next();\r\n                            first.html(data.AddedRows[0][1]);\r\n                        }\r\n                    }\r\n                }\r\n            });\r\n        });\r\n        ");
            
            #line 381 "C:\Assetry_main\configuration\Config.master"
            // The hover scripts are written only for the legacy layout with more than one scan
            // server. That matches the condition under which the legacy popup divs are written in
            // the main block. With a single server, neither the popups nor their handlers exist.
            if (!LS.Utility.ApplicationProperties.IsUiModernizationEnabled() && ((global::main)Master).ScanServers.Rows.Count > 1) {
                
                #line default
                #line hidden
                // Mouseover on a menu row places its popup at the row's right edge. The top is
                // computed as row top − 2 − scroll − popup height + 12; a row at 300 with a 100px
                // popup and no scroll gives 210. If the popup would pass the window's right edge,
                // it flips to the left and its side border div is hidden. Mouseout starts a timer
                // to hide and park it, and mouseover on the popup clears that timer, so the cursor
                // can cross from row to popup.
                @__w.Write("\r\n            $(document).on('mouseover', '.serverlogmenuleft', function (e) {\r\n                clearTimeout(window.serverlogtimeout);\r\n                var left = $(this).offset().left + $(this).width();\r\n                var top = $(this).offset().top - 2 - $(window).scrollTop();\r\n                $('#serveroptionstblleft').hide();\r\n                $('#Emailalertstblleft').hide();\r\n                $('#serverlogstblleft').show();\n                $('#serverlogstblleft').removeClass();\r\n                $('#serverlogstblleft').css({ 'left': left + 'px', 'top': (top - $('#serverlogstblleft').height() + 12) + 'px' });\r\n                $('#serverlogstblleft div').css('height', ($('#serverlogstblleft table').height() - 11) + 'px');\r\n                if (left + $('#serverlogstblleft').width() + 5 > $(window).width()) {\r\n                    $('#serverlogstblleft').css({ 'left': $(this).offset().left - $('#serverlogstblleft').width() - 5 + 'px' });\r\n                    $('#serverlogstblleft div').hide();\r\n                } else {\r\n                    $('#serverlogstblleft div').show();\r\n                }\r\n            });\r\n            $(document).on('mouseout', '.serverlogmenuleft', function (e) {\r\n                window.serverlogtimeout = setTimeout(function () {\r\n                    $('#serverlogstblleft').hide();\r\n                    $('#serverlogstblleft').css('left', '-999px;');\r\n                }, 200);\r\n            });\r\n            $(document).on('mouseover', '#serverlogstblleft', function (e) {\r\n                clearTimeout(window.serverlogtimeout);\r\n                $('#serverlogstblleft').show();\r\n            });\r\n            $(document).on('mouseout', '#serverlogstblleft', function (e) {\r\n                window.serverlogtimeout = setTimeout(function () {\r\n                    $('#serverlogstblleft').hide();\r\n                    $('#serverlogstblleft').css('left', '-999px;');\r\n                }, 200);\r\n            });\r\n\r\n            $(document).on('mouseover', '.serveroptionsmenuleft', function (e) {\r\n                clearTimeout(window.serveroptionstimeout);\r\n                var left = $(this).offset().left + $(this).width();\r\n                var top = $(this).offset().top - 2 - $(window).scrollTop();\r\n                $('#serverlogstblleft').hide();\r\n                $('#Emailalertstblleft').hide();\r\n                $('#serveroptionstblleft').show();\r\n                $('#serverlogstblleft').removeClass();\r\n                $('#serveroptionstblleft').css({ 'left': left + 'px', 'top': (top - $('#serveroptionstblleft').height() + 12) + 'px' });\r\n                $('#serveroptionstblleft div').css('height', ($('#serveroptionstblleft table').height() - 11) + 'px');\r\n                if (left + $('#serverlogstblleft').width() + 5 > $(window).width()) {\r\n                    $('#serveroptionstblleft').css({ 'left': $(this).offset().left - $('#serveroptionstblleft').width() - 5 + 'px' });\r\n                    $('#serveroptionstblleft div').hide();\r\n                } else {\r\n                    $('#serveroptionstblleft div').show();\r\n                }\r\n            });\r\n        $(document).on('mouseout', '.serveroptionsmenuleft', function (e) {\r\n                window.serveroptionstimeout = setTimeout(function () {\r\n                    $('#serveroptionstblleft').hide();\r\n                    $('#serveroptionstblleft').css('left', '-999px;');\r\n                }, 100);\r\n            });\r\n            $(document).on('mouseover', '#serveroptionstblleft', function (e) {\r\n                clearTimeout(window.serveroptionstimeout);\r\n                $('#serveroptionstblleft').show();\r\n            });\r\n            $(document).on('mouseout', '#serveroptionstblleft', function (e) {\r\n                window.serveroptionstimeout = setTimeout(function () {\r\n                    $('#serveroptionstblleft').hide();\r\n                    $('#serveroptionstblleft').css('left', '-999px;');\r\n                }, 100);\r\n            });\r\n\r\n            $(document).on('mouseover', '.Emailalertsmenuleft', function (e) {\r\n                clearTimeout(window.serveroptionstimeout);\r\n                var left = $(this).offset().left + $(this).width();\r\n                var top = $(this).offset().top - 2 - $(window).scrollTop();\r\n                $('#serverlogstblleft').hide();\r\n                $('#serveroptionstblleft').hide();\r\n                $('#Emailalertstblleft').show();\r\n                $('#serverlogstblleft').removeClass();\r\n                $('#Emailalertstblleft').css({ 'left': left + 'px', 'top': (top - $('#Emailalertstblleft').height() + 12) + 'px' });\r\n                $('#Emailalertstblleft div').css('height', ($('#Emailalertstblleft table').height() - 11) + 'px');\r\n                if (left + $('#Emailalertstblleft').width() + 5 > $(window).width()) {\r\n                    $('#Emailalertstblleft').css({ 'left': $(this).offset().left - $('#Emailalertstblleft').width() - 5 + 'px' });\r\n                    $('#Emailalertstblleft div').hide();\r\n                } else {\r\n                    $('#Emailalertstblleft div').show();\r\n                }\r\n            });\r\n            $(document).on('mouseleave', '.Emailalertsmenuleft', function (e) {\r\n                window.Emailalertstimeout = setTimeout(function () {\r\n                    $('#Emailalertstblleft').hide();\r\n                    $('#Emailalertstblleft').css('left', '-999px;');\r\n                }, 100);\r\n            });\r\n            $(document).on('mouseover', '#Emailalertstblleft', function (e) {\r\n                clearTimeout(window.Emailalertstimeout);\r\n                $('#Emailalertstblleft').show();\r\n            });\r\n            $(document).on('mouseleave', '#Emailalertstblleft', function (e) {\r\n                window.Emailalertstimeout = setTimeout(function () {\r\n                    $('#Emailalertstblleft').hide();\r\n                    $('#Emailalertstblleft').css('left', '-999px;');\r\n                }, 100);\r\n            });\r\n        ");
                
                #line 502 "C:\Assetry_main\configuration\Config.master"
            }
            
            #line default
            #line hidden
            
            #line 503 "C:\Assetry_main\configuration\Config.master"
            // Modern layout only: on every window resize the sidebar height is set to the window
            // height minus the menu height minus 16. For example, a 900px window with a 60px menu
            // gives 824px.
            if (LS.Utility.ApplicationProperties.IsUiModernizationEnabled()) {
                
                #line default
                #line hidden
                @__w.Write("\n            $(window).resize(function () {\r\n                $('#navigationLeft').css('height', parseInt($(window).height()) - parseInt('");
                
                #line 505 "C:\Assetry_main\configuration\Config.master"
                // The menu height is HTML-encoded into a quoted JavaScript string, then parsed
                // back to a number with parseInt in the browser.
                @__w.Write(System.Web.HttpUtility.HtmlEncode(LS.General.GetMenuHeight()));
                
                #line default
                #line hidden
                @__w.Write("') - 16 + 'px');\r\n            });\n        ");
                
                #line 507 "C:\Assetry_main\configuration\Config.master"
            }
            
            #line default
            #line hidden
            @__w.Write("\r\n    </script>\r\n    ");
            
            #line 509 "C:\Assetry_main\configuration\Config.master"
            // The child page's head placeholder is rendered last. Its styles and scripts therefore
            // come after the master's, and at equal specificity its CSS rules win.
            parameterContainer.Controls[0].RenderControl(__w);
            
            #line default
            #line hidden
            @__w.Write("\r\n    \r\n\r\n    \r\n\r\n");
        }
        
        /// <summary>
        /// Creates the MainContent placeholder the same way as the head placeholder. If the child
        /// page supplies no MainContent template, nothing is added and the placeholder renders
        /// empty.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.ContentPlaceHolder @__BuildControlMainContent() {
            System.Web.UI.WebControls.ContentPlaceHolder @__ctrl;
            #line 166 "C:\Assetry_main\configuration\Config.master"
            @__ctrl = new System.Web.UI.WebControls.ContentPlaceHolder();
            
            #line default
            #line hidden
            
            #line 166 "C:\Assetry_main\configuration\Config.master"
            this.MainContent = @__ctrl;
            
            #line default
            #line hidden
            
            #line 166 "C:\Assetry_main\configuration\Config.master"
            @__ctrl.TemplateControl = this;
            
            #line default
            #line hidden
            
            #line 166 "C:\Assetry_main\configuration\Config.master"
            @__ctrl.ID = "MainContent";
            
            #line default
            #line hidden
            
            #line 166 "C:\Assetry_main\configuration\Config.master"
            // As with the head, a null ContentTemplates leaves the template field as set through
            // Template_MainContent.
            if ((this.ContentTemplates != null)) {
                #line default
                #line hidden
                
                #line 166 "C:\Assetry_main\configuration\Config.master"
                // The non-generic dictionary yields null for a missing MainContent key, which
                // skips instantiation below.
                this.__Template_MainContent = ((System.Web.UI.ITemplate)(this.ContentTemplates["MainContent"]));
                
                #line default
                #line hidden
                
                #line 166 "C:\Assetry_main\configuration\Config.master"
            }
            
            #line default
            #line hidden
            
            #line 168 "C:\Assetry_main\configuration\Config.master"
            // No else branch here, unlike the head placeholder: there is no default content for
            // the main body.
            if ((this.__Template_MainContent != null)) {
                #line default
                #line hidden
                
                #line 169 "C:\Assetry_main\configuration\Config.master"
                this.InstantiateInContentPlaceHolder(@__ctrl, this.__Template_MainContent);
                
                #line default
                #line hidden
                
                #line 170 "C:\Assetry_main\configuration\Config.master"
            }
            
            #line default
            #line hidden
            return @__ctrl;
        }
        
        /// <summary>
        /// Build method for the MainContent template given to the parent master. It gives the
        /// parent's container a single child, the placeholder, and routes rendering to
        /// __RenderContent2.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private void @__BuildControlContent2(System.Web.UI.Control @__ctrl) {
            #line 166 "C:\Assetry_main\configuration\Config.master"
            System.Web.UI.WebControls.ContentPlaceHolder @__ctrl1;
            #line default
            #line hidden
            
            #line 166 "C:\Assetry_main\configuration\Config.master"
            // The placeholder must exist before it is attached, because __RenderContent2 relies on
            // it being the container's first child.
            @__ctrl1 = this.@__BuildControlMainContent();
            
            #line default
            #line hidden
            
            #line 166 "C:\Assetry_main\configuration\Config.master"
            global::System.Web.UI.IParserAccessor @__parser = ((global::System.Web.UI.IParserAccessor)(@__ctrl));
            
            #line default
            #line hidden
            
            #line 166 "C:\Assetry_main\configuration\Config.master"
            // Makes the placeholder Controls[0] of the container, the index __RenderContent2 uses
            // to render the child page's body.
            @__parser.AddParsedSubObject(@__ctrl1);
            
            #line default
            #line hidden
            
            #line 166 "C:\Assetry_main\configuration\Config.master"
            // From here on the container renders only through __RenderContent2. The placeholder is
            // written only where that method explicitly renders it.
            @__ctrl.SetRenderMethodDelegate(new System.Web.UI.RenderMethod(this.@__RenderContent2));
            
            #line default
            #line hidden
        }
        
        /// <summary>
        /// Writes the main block: the navigationLeft div with either the modern frame controls or
        /// the legacy HTML table. Then come the per-server popups when more than one scan server
        /// exists, and last the contentSite div holding the child page's body. The modern and
        /// legacy paths list the same destinations with matching link IDs, but in a different
        /// section order.
        /// </summary>
        private void @__RenderContent2(System.Web.UI.HtmlTextWriter @__w, System.Web.UI.Control parameterContainer) {
            @__w.Write("\n\n    \n    <div id=\"navigationLeft\">\r\n        ");
            
            #line 661 "C:\Assetry_main\configuration\Config.master"
            // Locals are declared up front so the modern branch can build some frames field by
            // field across nested blocks. bn, bp and br are row counters for the three legacy
            // popup loops.
            LS.CustomControls.NavigationFrameControl ac;
            LS.CustomControls.NavigationLinkControl ag, ah;
            #line default
            #line hidden
            
            #line 661 "C:\Assetry_main\configuration\Config.master"
            LS.CustomControls.NavigationFrameControl ai;
            
            #line default
            #line hidden
            
            #line 661 "C:\Assetry_main\configuration\Config.master"
            LS.CustomControls.NavigationLinkControl aj, ak;
            #line default
            #line hidden
            
            #line 661 "C:\Assetry_main\configuration\Config.master"
            LS.CustomControls.NavigationFrameControl al;
            
            #line default
            #line hidden
            
            #line 661 "C:\Assetry_main\configuration\Config.master"
            LS.CustomControls.NavigationLinkControl ao, ap;
            #line default
            #line hidden
            
            #line 661 "C:\Assetry_main\configuration\Config.master"
            LS.CustomControls.NavigationFrameControl bb;
            
            #line default
            #line hidden
            
            #line 661 "C:\Assetry_main\configuration\Config.master"
            LS.CustomControls.NavigationLinkControl bj;
            #line default
            #line hidden
            
            #line 661 "C:\Assetry_main\configuration\Config.master"
            int bn, bp, br;
            #line default
            #line hidden
            
            #line 661 "C:\Assetry_main\configuration\Config.master"
            // Picks the sidebar markup. The modern branch writes NavigationFrameControl objects to
            // the writer. The legacy branch writes a hand-built table whose sections are gated by
            // role checks on the current user.
            if (LS.Utility.ApplicationProperties.IsUiModernizationEnabled()) {
                
                #line default
                #line hidden
                
                #line 662 "C:\Assetry_main\configuration\Config.master"
                // Installation frame, restricted by its LicensePage permission. The update link's
                // query carries the lowest service version and the web version, appended without
                // URL encoding. The extra target attribute opens it in a new browser tab.
                @__w.Write(new LS.CustomControls.NavigationFrameControl() {
                    Text = "Installation settings",
                    Permission = LS.Enums.Permission.LicensePage,
                    Links = new LS.CustomControls.LsControl[] {
                        new LS.CustomControls.NavigationLinkControl() {
                            // Link IDs such as license are the same element IDs the legacy table
                            // uses, so scripts or styles keyed on them apply in either layout.
                            ID = "license",
                            Image = "license_key.png",
                            Text = "Your Assetry license",
                            Link = LS.General.PathPrefix() + "Configuration/"
                        },
                        new LS.CustomControls.NavigationLinkControl() {
                            ID = "inventoryHost",
                            Image = "Cloud-Scanning-Icon-48x48.png",
							Text = "Link with Cloud site",
							Link = LS.General.PathPrefix() + "Configuration/LinkWithCloudSite"

						},
						new LS.CustomControls.NavigationLinkControl() {
							ID = "getLatestSoftware",
							Image = "update.png",
                            Text = "Get latest software",
                            Link = "https://www.assetry.example/update.aspx?s=" + LS.General.GetLowestServiceVersion() + "&ws=" + LS.General.GetWebversion(false),
                            ExtraAttributes = new System.Collections.Generic.Dictionary<string,string>() {
                                { "target", "_blank" }
                            }
                        }
                    }
                });
                
                #line default
                #line hidden
                // Frames are written one after another, each separated by whitespace. Their order
                // here sets the order of sections in the modern sidebar.
                @__w.Write("\r\n\r\n            ");
                
                #line 719 "C:\Assetry_main\configuration\Config.master"
                // The Security frame is built step by step rather than with one initializer,
                // because two of its links need extra properties set after creation. The writer is
                // kept in co and the frame in ac, and the frame is written at the end of its
                // block.
                global::System.Web.UI.HtmlTextWriter co = __w;
                ac = new LS.CustomControls.NavigationFrameControl();
                #line default
                #line hidden
                
                #line 719 "C:\Assetry_main\configuration\Config.master"
                ac.Text = "Security settings";
                
                #line default
                #line hidden
                
                #line 719 "C:\Assetry_main\configuration\Config.master"
                ac.Permission = LS.Enums.Permission.LicensePage;
                
                #line default
                #line hidden
                
                #line 719 "C:\Assetry_main\configuration\Config.master"
                // These locals alias arrays, slot indexes and controls for the Security,
                // Integrations, Scanning and Helpdesk frames. The nested blocks that follow only
                // scope temporaries; each frame is fully filled and written before the next one
                // starts.
                LS.CustomControls.NavigationFrameControl cp = ac;
                LS.CustomControls.NavigationLinkControl[] cw;
                int cx;
                LS.CustomControls.NavigationLinkControl cy;
                LS.CustomControls.NavigationLinkControl[] dc;
                int dd;
                LS.CustomControls.NavigationLinkControl de;
                System.Web.UI.HtmlTextWriter di;
                LS.CustomControls.NavigationFrameControl dj;
                LS.CustomControls.NavigationLinkControl[] dk;
                int dl;
                LS.CustomControls.NavigationLinkControl dm;
                LS.CustomControls.NavigationLinkControl[] dq;
                int dr;
                LS.CustomControls.NavigationLinkControl ds;
                System.Web.UI.HtmlTextWriter dw;
                LS.CustomControls.NavigationFrameControl dx;
                LS.CustomControls.NavigationLinkControl[] ee;
                int ef;
                LS.CustomControls.NavigationLinkControl[] ei;
                int ej;
                System.Web.UI.HtmlTextWriter fi;
                LS.CustomControls.NavigationFrameControl fj;
                LS.CustomControls.NavigationLinkControl[] fy;
                int fz;
                {
                    // Five slots for the five Security links: indexes 0 to 2 are filled inline,
                    // and 3 and 4 get the SSO and MFA links below. An unfilled slot would stay
                    // null in the array handed to the frame.
                    LS.CustomControls.NavigationLinkControl[] bt = new LS.CustomControls.NavigationLinkControl[5];
                    bt[0] = new LS.CustomControls.NavigationLinkControl() {
                        ID = "hdusers",
                        Image = "user2.png",
                        Text = "User access & roles",
                        Link = LS.General.PathPrefix() + "Configuration/HelpdeskUsers"
                    };
                    bt[1] = new LS.CustomControls.NavigationLinkControl() {
                        ID = "webaccess",
                        Image = "page_white_world.png",
                        Text = "Website settings",
                        Link = LS.General.PathPrefix() + "Configuration/WebUsers"
                    };
                    bt[2] = new LS.CustomControls.NavigationLinkControl() {
                        ID = "privacyoptions",
                        Image = "shield.png",
                        Text = "Privacy settings",
                        Link = LS.General.PathPrefix() + "Configuration/PrivacyOptions"
                    };
                    cw = bt;
                    // Slot 3 is reserved for the SSO link. cw aliases the same array as bt, so the
                    // store into cw[cx] lands in bt[3].
                    cx = 3;
                    ag = new LS.CustomControls.NavigationLinkControl();
                    #line default
                    #line hidden
                    
                    #line 730 "C:\Assetry_main\configuration\Config.master"
                    ag.Text = "SSO settings";
                    
                    #line default
                    #line hidden
                    
                    #line 730 "C:\Assetry_main\configuration\Config.master"
                    ag.Image = "lock_login.png";
                    
                    #line default
                    #line hidden
                    
                    #line 730 "C:\Assetry_main\configuration\Config.master"
                    // IsNew marks the link as new. The legacy layout shows the same state with a
                    // "New" badge span.
                    ag.IsNew = true;
                    
                    #line default
                    #line hidden
                    
                    #line 730 "C:\Assetry_main\configuration\Config.master"
                    cy = ag;
                    {
                        // The cloud info type's Id goes into Rel as text, and CssClass is set to
                        // cloudInfo. This is the same rel and class pair the legacy anchors carry.
                        int bu = LS.Models.Cloud.CloudInfoType.Sso.Id;
                        
                        #line default
                        #line hidden
                        
                        #line 730 "C:\Assetry_main\configuration\Config.master"
                        ((LS.CustomControls.LsControl)(cy)).Rel = bu.ToString();
                        
                        #line default
                        #line hidden
                        
                        #line 730 "C:\Assetry_main\configuration\Config.master"
                        ((System.Web.UI.WebControls.WebControl)(ag)).CssClass = "cloudInfo";
                        
                        #line default
                        #line hidden
                        
                        #line 730 "C:\Assetry_main\configuration\Config.master"
                        // The link comes from the SSO cloud info type. When the parent has no
                        // CloudConfigOverView, the literal "#" is passed in place of a site name,
                        // so the URL is built from "#" rather than from a real site.
                        ag.Link = LS.Models.Cloud.CloudInfoType.Sso.GetCloudUrl(((global::main)Master).CloudConfigOverView == null ? "#" : ((global::main)Master).CloudConfigOverView.SiteName);
                        
                        #line default
                        #line hidden
                        
                        #line 730 "C:\Assetry_main\configuration\Config.master"
                        // The legacy layout writes the SSO and MFA rows only when
                        // IsCloudAwarenessEnabled is true. Here the toggle's value is handed to
                        // the control as SpecialRequirements instead.
                        ag.SpecialRequirements = Ralvorix.FeatureToggles.FeatureTogglesProvider.IsCloudAwarenessEnabled;
                        
                        #line default
                        #line hidden
                        
                        #line 730 "C:\Assetry_main\configuration\Config.master"
                        // Stores the SSO link in slot 3. dc and dd then point at the same array
                        // with index 4 for the MFA link.
                        cw[cx] = ag;
                        dc = bt;
                        dd = 4;
                        ah = new LS.CustomControls.NavigationLinkControl();
                        #line default
                        #line hidden
                        
                        #line 730 "C:\Assetry_main\configuration\Config.master"
                        ah.Text = "MFA settings";
                        
                        #line default
                        #line hidden
                        
                        #line 730 "C:\Assetry_main\configuration\Config.master"
                        ah.Image = "lock_login.png";
                        
                        #line default
                        #line hidden
                        
                        #line 730 "C:\Assetry_main\configuration\Config.master"
                        ah.IsNew = true;
                        
                        #line default
                        #line hidden
                        
                        #line 730 "C:\Assetry_main\configuration\Config.master"
                        de = ah;
                        {
                            int bv = LS.Models.Cloud.CloudInfoType.Mfa.Id;
                            
                            #line default
                            #line hidden
                            
                            #line 730 "C:\Assetry_main\configuration\Config.master"
                            ((LS.CustomControls.LsControl)(de)).Rel = bv.ToString();
                            
                            #line default
                            #line hidden
                            
                            #line 730 "C:\Assetry_main\configuration\Config.master"
                            ((System.Web.UI.WebControls.WebControl)(ah)).CssClass = "cloudInfo";
                            
                            #line default
                            #line hidden
                            
                            #line 730 "C:\Assetry_main\configuration\Config.master"
                            // The MFA URL follows the same rule as SSO: "#" in place of a site
                            // name when the parent has no cloud overview.
                            ah.Link = LS.Models.Cloud.CloudInfoType.Mfa.GetCloudUrl(((global::main)Master).CloudConfigOverView == null ? "#" : ((global::main)Master).CloudConfigOverView.SiteName);
                            
                            #line default
                            #line hidden
                            
                            #line 730 "C:\Assetry_main\configuration\Config.master"
                            ah.SpecialRequirements = Ralvorix.FeatureToggles.FeatureTogglesProvider.IsCloudAwarenessEnabled;
                            
                            #line default
                            #line hidden
                            
                            #line 730 "C:\Assetry_main\configuration\Config.master"
                            // Fills the last Security slot. Only now is the complete array given
                            // to the frame and the frame written, so all five links appear in that
                            // order.
                            dc[dd] = ah;
                            cp.Links = bt;
                            co.Write(ac);
                            __w.Write("\n\n            ");
                            
                            #line 733 "C:\Assetry_main\configuration\Config.master"
                            // Integrations frame. Unlike the other frames, the cloud-awareness
                            // toggle is set on the frame itself, matching the legacy layout, which
                            // writes the whole section only when that toggle is on.
                            di = __w;
                            ai = new LS.CustomControls.NavigationFrameControl();
                            #line default
                            #line hidden
                            
                            #line 733 "C:\Assetry_main\configuration\Config.master"
                            ai.Text = "Integrations & API";
                            
                            #line default
                            #line hidden
                            
                            #line 733 "C:\Assetry_main\configuration\Config.master"
                            ai.Permission = LS.Enums.Permission.LicensePage;
                            
                            #line default
                            #line hidden
                            
                            #line 733 "C:\Assetry_main\configuration\Config.master"
                            ai.SpecialRequirements = Ralvorix.FeatureToggles.FeatureTogglesProvider.IsCloudAwarenessEnabled;
                            
                            #line default
                            #line hidden
                            
                            #line 733 "C:\Assetry_main\configuration\Config.master"
                            dj = ai;
                            {
                                // Two slots: index 0 for Integrations and index 1 for Public API.
                                // Both are filled through aliases before the array is attached.
                                LS.CustomControls.NavigationLinkControl[] bw = new LS.CustomControls.NavigationLinkControl[2];
                                dk = bw;
                                dl = 0;
                                aj = new LS.CustomControls.NavigationLinkControl();
                                #line default
                                #line hidden
                                
                                #line 734 "C:\Assetry_main\configuration\Config.master"
                                aj.Text = "Integrations";
                                
                                #line default
                                #line hidden
                                
                                #line 734 "C:\Assetry_main\configuration\Config.master"
                                aj.Image = "cloudcomp16_orange.png";
                                
                                #line default
                                #line hidden
                                
                                #line 734 "C:\Assetry_main\configuration\Config.master"
                                aj.IsNew = true;
                                
                                #line default
                                #line hidden
                                
                                #line 734 "C:\Assetry_main\configuration\Config.master"
                                dm = aj;
                                {
                                    int bx = LS.Models.Cloud.CloudInfoType.Integrations.Id;
                                    
                                    #line default
                                    #line hidden
                                    
                                    #line 734 "C:\Assetry_main\configuration\Config.master"
                                    ((LS.CustomControls.LsControl)(dm)).Rel = bx.ToString();
                                    
                                    #line default
                                    #line hidden
                                    
                                    #line 734 "C:\Assetry_main\configuration\Config.master"
                                    ((System.Web.UI.WebControls.WebControl)(aj)).CssClass = "cloudInfo";
                                    
                                    #line default
                                    #line hidden
                                    
                                    #line 734 "C:\Assetry_main\configuration\Config.master"
                                    // Same URL rule as the security links: "#" in place of the
                                    // site name when no cloud overview is present.
                                    aj.Link = LS.Models.Cloud.CloudInfoType.Integrations.GetCloudUrl(((global::main)Master).CloudConfigOverView == null ? "#" : ((global::main)Master).CloudConfigOverView.SiteName);
                                    
                                    #line default
                                    #line hidden
                                    
                                    #line 734 "C:\Assetry_main\configuration\Config.master"
                                    dk[dl] = aj;
                                    dq = bw;
                                    dr = 1;
                                    ak = new LS.CustomControls.NavigationLinkControl();
                                    #line default
                                    #line hidden
                                    
                                    #line 734 "C:\Assetry_main\configuration\Config.master"
                                    ak.Text = "Public API";
                                    
                                    #line default
                                    #line hidden
                                    
                                    #line 734 "C:\Assetry_main\configuration\Config.master"
                                    ak.Image = "cloudcomp16_orange.png";
                                    
                                    #line default
                                    #line hidden
                                    
                                    #line 734 "C:\Assetry_main\configuration\Config.master"
                                    ak.IsNew = true;
                                    
                                    #line default
                                    #line hidden
                                    
                                    #line 734 "C:\Assetry_main\configuration\Config.master"
                                    ds = ak;
                                    {
                                        int by = LS.Models.Cloud.CloudInfoType.PublicApi.Id;
                                        
                                        #line default
                                        #line hidden
                                        
                                        #line 734 "C:\Assetry_main\configuration\Config.master"
                                        ((LS.CustomControls.LsControl)(ds)).Rel = by.ToString();
                                        
                                        #line default
                                        #line hidden
                                        
                                        #line 734 "C:\Assetry_main\configuration\Config.master"
                                        ((System.Web.UI.WebControls.WebControl)(ak)).CssClass = "cloudInfo";
                                        
                                        #line default
                                        #line hidden
                                        
                                        #line 734 "C:\Assetry_main\configuration\Config.master"
                                        ak.Link = LS.Models.Cloud.CloudInfoType.PublicApi.GetCloudUrl(((global::main)Master).CloudConfigOverView == null ? "#" : ((global::main)Master).CloudConfigOverView.SiteName);
                                        
                                        #line default
                                        #line hidden
                                        
                                        #line 734 "C:\Assetry_main\configuration\Config.master"
                                        // Fills slot 1, attaches the two-link array to the frame
                                        // and writes the frame, completing the Integrations
                                        // section.
                                        dq[dr] = ak;
                                        dj.Links = bw;
                                        di.Write(ai);
                                        __w.Write("\r\n\r\n            ");
                                        
                                        #line 736 "C:\Assetry_main\configuration\Config.master"
                                        // Scanning setup frame with four slots. General and Server
                                        // options are filled inline; Server log and Database
                                        // tables are built afterwards because they set
                                        // CypressAttribute and a separate permission.
                                        dw = __w;
                                        al = new LS.CustomControls.NavigationFrameControl();
                                        #line default
                                        #line hidden
                                        
                                        #line 736 "C:\Assetry_main\configuration\Config.master"
                                        al.Text = "Scanning setup";
                                        
                                        #line default
                                        #line hidden
                                        
                                        #line 736 "C:\Assetry_main\configuration\Config.master"
                                        al.Permission = LS.Enums.Permission.LicensePage;
                                        
                                        #line default
                                        #line hidden
                                        
                                        #line 736 "C:\Assetry_main\configuration\Config.master"
                                        dx = al;
                                        {
                                            LS.CustomControls.NavigationLinkControl[] bz = new LS.CustomControls.NavigationLinkControl[4];
                                            // The General link carries the productivity-displays
                                            // toggle as SpecialRequirements. The legacy table
                                            // writes its row only when that toggle is on.
                                            bz[0] = new LS.CustomControls.NavigationLinkControl() {
                                                ID = "ScanningSetupGeneral",
                                                CssClass = "scanningsetupgeneralmenuleft",
                                                Image = "setup.png",
                                                Text = "General",
                                                Link = LS.General.PathPrefix() + "Configuration/ScanningSetupGeneral",
                                                SpecialRequirements = Ralvorix.FeatureToggles.FeatureTogglesProvider.IsProductivityDisplaysEnabled
                                            };
                                            // PopupId names the popup rendered later for this
                                            // link, but only when more than one scan server
                                            // exists. With one server it is empty, matching the
                                            // case where no popup is written at all.
                                            bz[1] = new LS.CustomControls.NavigationLinkControl() {
                                                ID = "serveroptions",
                                                Image = "server.png",
                                                Text = "Server options",
                                                Link = LS.General.PathPrefix() + "Configuration/ServerOptions",
                                                PopupId = ((global::main)Master).ScanServers.Rows.Count > 1 ? "serveroptionstblleft" : string.Empty
											};
                                            ee = bz;
                                            // Slot 2 is reserved for the server log link. ee
                                            // aliases the same array as bz.
                                            ef = 2;
                                            ao = new LS.CustomControls.NavigationLinkControl();
                                            #line default
                                            #line hidden
                                            
                                            #line 763 "C:\Assetry_main\configuration\Config.master"
                                            ((System.Web.UI.Control)(ao)).ID = "serverlog";
                                            
                                            #line default
                                            #line hidden
                                            
                                            #line 763 "C:\Assetry_main\configuration\Config.master"
                                            ao.Image = "serverlog.png";
                                            
                                            #line default
                                            #line hidden
                                            
                                            #line 763 "C:\Assetry_main\configuration\Config.master"
                                            ao.Text = "Server log";
                                            
                                            #line default
                                            #line hidden
                                            
                                            #line 763 "C:\Assetry_main\configuration\Config.master"
                                            ao.Link = LS.General.PathPrefix() + "Configuration/ServerLog";
                                            
                                            #line default
                                            #line hidden
                                            
                                            #line 763 "C:\Assetry_main\configuration\Config.master"
                                            // Same rule as Server options: the serverlogstblleft
                                            // popup is linked only when more than one scan server
                                            // exists.
                                            ao.PopupId = ((global::main)Master).ScanServers.Rows.Count > 1 ? "serverlogstblleft" : string.Empty;

											#line default
											#line hidden
                                            
                                            #line 763 "C:\Assetry_main\configuration\Config.master"
                                            ((LS.CustomControls.LsControl)(ao)).CypressAttribute = "configuration-serverlog";
                                            
                                            #line default
                                            #line hidden
                                            
                                            #line 763 "C:\Assetry_main\configuration\Config.master"
                                            ee[ef] = ao;
                                            ei = bz;
                                            // Slot 3, the last one, is for the database tables
                                            // link.
                                            ej = 3;
                                            ap = new LS.CustomControls.NavigationLinkControl();
                                            #line default
                                            #line hidden
                                            
                                            #line 767 "C:\Assetry_main\configuration\Config.master"
                                            ((System.Web.UI.Control)(ap)).ID = "scripts";
                                            
                                            #line default
                                            #line hidden
                                            
                                            #line 767 "C:\Assetry_main\configuration\Config.master"
                                            ap.Image = "database.png";
                                            
                                            #line default
                                            #line hidden
                                            
                                            #line 767 "C:\Assetry_main\configuration\Config.master"
                                            ap.Text = "Database tables";
                                            
                                            #line default
                                            #line hidden
                                            
                                            #line 767 "C:\Assetry_main\configuration\Config.master"
                                            ap.Link = LS.General.PathPrefix() + "Configuration/DatabaseOptions"; 
                                            
                                            #line default
                                            #line hidden
                                            
                                            #line 767 "C:\Assetry_main\configuration\Config.master"
                                            // This link needs RetainDatabase rather than
                                            // LicensePage. The legacy table applies the same rule
                                            // with IsInRole(RetainDatabase).
                                            ap.Permission = LS.Enums.Permission.RetainDatabase; 
                                            
                                            #line default
                                            #line hidden
                                            
                                            #line 767 "C:\Assetry_main\configuration\Config.master"
                                            ((LS.CustomControls.LsControl)(ap)).CypressAttribute = "configuration-databasetables";
                                            
                                            #line default
                                            #line hidden
                                            
                                            #line 767 "C:\Assetry_main\configuration\Config.master"
                                            ei[ej] = ap;
                                            // All four scanning slots are filled before the array
                                            // is attached and the frame written.
                                            dx.Links = bz;
                                            dw.Write(al);
                                            __w.Write("\r\n\r\n            ");
                                            
                                            #line 769 "C:\Assetry_main\configuration\Config.master"
                                            // Asset management frame with six links, all set in
                                            // one initializer because none needs properties
                                            // outside it.
                                            __w.Write(new LS.CustomControls.NavigationFrameControl() {
                                                Text = "Asset management",
                                                Permission = LS.Enums.Permission.LicensePage,
                                                Links = new LS.CustomControls.LsControl[] {
                                                    new LS.CustomControls.NavigationLinkControl() {
                                                        ID = "assetgroups",
                                                        Image = "tag_green.png",
                                                        Text = "Asset groups",
                                                        Link = LS.General.PathPrefix() + "Configuration/AssetGroups"
                                                    },
                                                    new LS.CustomControls.NavigationLinkControl() {
                                                        ID = "assetpages",
                                                        Image = "page_white_wrench.png",
                                                        Text = "Asset pages",
                                                        Link = LS.General.PathPrefix() + "Configuration/AssetPages"
                                                    },
                                                    new LS.CustomControls.NavigationLinkControl() {
                                                        ID = "userpages",
                                                        Image = "user.png",
                                                        Text = "User pages",
                                                        Link = LS.General.PathPrefix() + "Configuration/UserPages"
                                                    },
                                                    new LS.CustomControls.NavigationLinkControl() {
                                                        ID = "assetmap",
                                                        Image = "mapping.png",
                                                        Text = "Asset mapping",
                                                        Link = LS.General.PathPrefix() + "Configuration/AssetMapping"
                                                    },
                                                    new LS.CustomControls.NavigationLinkControl() {
                                                        ID = "relationalmap",
                                                        Image = "relationalmapping.png",
                                                        Text = "Relational mapping",
                                                        Link = LS.General.PathPrefix() + "Configuration/RelationalMapping"
                                                    },
                                                    new LS.CustomControls.NavigationLinkControl() {
                                                        ID = "widgets",
                                                        Image = "widget.png",
                                                        Text = "Widgets",
                                                        Link = LS.General.PathPrefix() + "Configuration/Widgets"
                                                    }
                                                }
                                            });
                                            
                                            #line default
                                            #line hidden
                                            @__w.Write("\r\n\r\n            ");
                                            
                                            #line 857 "C:\Assetry_main\configuration\Config.master"
                                            // Reports and alerts frame. Only E-mail alerts links
                                            // to a popup, again only when more than one scan
                                            // server exists.
                                            __w.Write(new LS.CustomControls.NavigationFrameControl() {
                                                Text = "Reports & alerts",
                                                Permission = LS.Enums.Permission.LicensePage,
                                                Links = new LS.CustomControls.LsControl[] {
                                                    new LS.CustomControls.NavigationLinkControl() {
                                                        ID = "dashboardrep",
                                                        Image = "alertreport.png",
                                                        Text = "Report options",
                                                        Link = LS.General.PathPrefix() + "Configuration/Reports"
                                                    },
                                                    new LS.CustomControls.NavigationLinkControl() {
                                                        ID = "emailalerts",
                                                        Image = "email_error.png",
                                                        Text = "E-mail alerts",
                                                        Link = LS.General.PathPrefix() + "Configuration/Emailalerts",
                                                        PopupId = ((global::main)Master).ScanServers.Rows.Count > 1 ? "Emailalertstblleft" : string.Empty
                                                    },
                                                    new LS.CustomControls.NavigationLinkControl() {
                                                        ID = "notifications",
                                                        Image = "bell_bright.png",
                                                        Text = "In-app notifications",
                                                        Link = LS.General.PathPrefix() + "Configuration/Notifications",
                                                    }
                                                }
                                            });
                                            
                                            #line default
                                            #line hidden
                                            @__w.Write("\n\n            ");
                                            
                                            #line 948 "C:\Assetry_main\configuration\Config.master"
                                            // Helpdesk frame with eight slots: seven inline links,
                                            // then Translations at index 7, built separately so it
                                            // can carry CypressAttribute.
                                            fi = __w;
                                            bb = new LS.CustomControls.NavigationFrameControl();
                                            #line default
                                            #line hidden
                                            
                                            #line 948 "C:\Assetry_main\configuration\Config.master"
                                            bb.Text = "Helpdesk settings";
                                            
                                            #line default
                                            #line hidden
                                            
                                            #line 948 "C:\Assetry_main\configuration\Config.master"
                                            bb.Permission = LS.Enums.Permission.LicensePage;
                                            
                                            #line default
                                            #line hidden
                                            
                                            #line 948 "C:\Assetry_main\configuration\Config.master"
                                            fj = bb;
                                            {
                                                LS.CustomControls.NavigationLinkControl[] cc = new LS.CustomControls.NavigationLinkControl[8];
                                                cc[0] = new LS.CustomControls.NavigationLinkControl() {
                                                    ID = "hdmainpage",
                                                    Image = "bank--pencil.png",
                                                    Text = "News page",
                                                    Link = LS.General.PathPrefix() + "configuration/MainPage"
                                                };
                                                cc[1] = new LS.CustomControls.NavigationLinkControl() {
                                                    ID = "hdsetup",
                                                    Image = "setup.png",
                                                    Text = "General settings",
                                                    Link = LS.General.PathPrefix() + "configuration/HelpdeskSetup"
                                                };
                                                cc[2] = new LS.CustomControls.NavigationLinkControl() {
                                                    ID = "hdemail",
                                                    Image = "email_edit.png",
                                                    Text = "E-mail settings",
                                                    Link = LS.General.PathPrefix() + "configuration/HelpdeskEmail" 
                                                };
                                                cc[3] = new LS.CustomControls.NavigationLinkControl() {
                                                    ID = "hdcontent",
                                                    Image = "layout.png",
                                                    Text = "Ticket content",
                                                    Link = LS.General.PathPrefix() + "configuration/TicketContent"
                                                };
                                                cc[4] = new LS.CustomControls.NavigationLinkControl() {
                                                    ID = "hdlook",
                                                    Image = "palette.png",
                                                    Text = "Look & feel",
                                                    Link = LS.General.PathPrefix() + "configuration/HelpdeskLook"
                                                };
                                                cc[5] = new LS.CustomControls.NavigationLinkControl() {
                                                    ID = "hdapi",
                                                    Image = "multigear.png",
                                                    Text = "Ticket API",
                                                    Link = LS.General.PathPrefix() + "configuration/Api/HelpdeskApi.aspx"
                                                };
                                                cc[6] = new LS.CustomControls.NavigationLinkControl() {
                                                    ID = "tickettransfer",
                                                    Image = "link-comp.png",
                                                    Text = "Import tickets",
                                                    Link = LS.General.PathPrefix() + "configuration/TicketTransfer/TicketTransfer.aspx"
                                                };
                                                fy = cc;
                                                // Slot 7 is the last of eight. fy aliases cc, so the
                                                // store at fy[fz] fills cc[7].
                                                fz = 7;
                                                bj = new LS.CustomControls.NavigationLinkControl();
                                                #line default
                                                #line hidden
                                                
                                                #line 981 "C:\Assetry_main\configuration\Config.master"
                                                ((System.Web.UI.Control)(bj)).ID = "translations";
                                                
                                                #line default
                                                #line hidden
                                                
                                                #line 981 "C:\Assetry_main\configuration\Config.master"
                                                bj.Image = "translate.png";
                                                
                                                #line default
                                                #line hidden
                                                
                                                #line 981 "C:\Assetry_main\configuration\Config.master"
                                                bj.Text = "Translations";
                                                
                                                #line default
                                                #line hidden
                                                
                                                #line 981 "C:\Assetry_main\configuration\Config.master"
                                                bj.Link = LS.General.PathPrefix() + "configuration/Translations/Translations.aspx";
                                                
                                                #line default
                                                #line hidden
                                                
                                                #line 981 "C:\Assetry_main\configuration\Config.master"
                                                ((LS.CustomControls.LsControl)(bj)).CypressAttribute = "configuration-translations";
                                                
                                                #line default
                                                #line hidden
                                                
                                                #line 981 "C:\Assetry_main\configuration\Config.master"
                                                // Fills the final slot, attaches the array and
                                                // writes the Helpdesk frame, which is the last frame
                                                // of the modern sidebar.
                                                fy[fz] = bj;
                                                fj.Links = cc;
                                                fi.Write(bb);
                                                __w.Write("\r\n    ");
                                                
                                                #line 983 "C:\Assetry_main\configuration\Config.master"
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else {
                
                #line default
                #line hidden
                // Legacy sidebar: one table with a category header row and a nested link table per
                // section. Its order is Installation, Helpdesk, Security, Integrations, Scanning,
                // Asset management, Reports, unlike the modern order. A 62px spacer row ends it.
                @__w.Write("\n\r\n        <table width=\"100%\" border=\"0\" cellspacing=\"0\" cellpadding=\"0\" id=\"configtable\">\r\n            ");
                
                #line 989 "C:\Assetry_main\configuration\Config.master"
                // Installation section, shown only to users in the LicensePage role. The legacy
                // table has no row for the external update link that the modern frame includes.
                if (LS.User.Current().IsInRole(LS.Enums.Permission.LicensePage)) {
                    
                    #line default
                    #line hidden
                    @__w.Write("\r\n                <tr>\r\n                    <td class=\"configcategory\" style=\"border-bottom:1px solid #b6b6b6;\">\r\n                        Installation Settings\r\n                    </td>\r\n                </tr>\r\n                <tr>\r\n                    <td>\r\n                        <table width=\"100%\" border=\"0\" cellpadding=\"2\" cellspacing=\"0\">\r\n                            <tr>\r\n                                <td width=\"16\"><img src=\"");
                    
                    #line 1000 "C:\Assetry_main\configuration\Config.master"
                    @__w.Write(LS.General.PathPrefix());
                    
                    #line default
                    #line hidden
                    @__w.Write("images/license_key.png\" width=\"16\" height=\"16\" align=\"absbottom\" /></td>\r\n                                <td class=\"stippel\"><a href=\"");
                    
                    #line 1001 "C:\Assetry_main\configuration\Config.master"
                    @__w.Write(LS.General.PathPrefix());
                    
                    #line default
                    #line hidden
                    @__w.Write("Configuration/\" id=\"license\">Your Assetry License</a></td>\r\n                            </tr>\n                            <tr>\n                                <td width=\"16\"><img src=\"");
                    
                    #line 1003 "C:\Assetry_main\configuration\Config.master"
                    @__w.Write(LS.General.PathPrefix());
                    
                    #line default
                    #line hidden
                    @__w.Write("images/Cloud-Scanning-Icon-48x48.png\" width=\"16\" height=\"16\" align=\"absbotto");
                    @__w.Write("m\" /></td>\n                                <td class=\"stippel\"><a href=\"");
                    
                    #line 1004 "C:\Assetry_main\configuration\Config.master"
                    @__w.Write(LS.General.PathPrefix());
                    
                    #line default
                    #line hidden
                    @__w.Write("Configuration/");
                    
                    #line 1004 "C:\Assetry_main\configuration\Config.master"
                    // Encoding a constant route segment writes it unchanged. The link ends up as
                    // prefix plus Configuration/LinkWithCloudSite.
                    @__w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
                    
                    #line default
                    #line hidden
                    @__w.Write("\" id=\"inventoryHost\">Link With ");
                    
                    #line 1004 "C:\Assetry_main\configuration\Config.master"
                    @__w.Write(System.Web.HttpUtility.HtmlEncode("Cloud"));
                    
                    #line default
                    #line hidden
                    @__w.Write(" Site</a></td>\n                            </tr>\r\n                        </table>\r\n                    </td>\r\n                </tr>\r\n            ");
                    
                    #line 1009 "C:\Assetry_main\configuration\Config.master"
                }
                
                #line default
                #line hidden
                
                #line 1010 "C:\Assetry_main\configuration\Config.master"
                // A separate LicensePage check gates the Helpdesk section, so each section's
                // visibility can be changed on its own.
                if (LS.User.Current().IsInRole(LS.Enums.Permission.LicensePage)) {
                    
                    #line default
                    #line hidden
                    @__w.Write("\r\n             <tr>\r\n                <td class=\"configcategory\" style=\"border-bottom:1px solid #b6b6b6;border-top:1px solid #b6b6b6;\">\r\n                    Helpdesk Settings\r\n                </td>\r\n            </tr>\r\n            <tr>\r\n                <td><table width=\"100%\" border=\"0\" cellspacing=\"0\" cellpadding=\"2\">\r\n                    <tr>\r\n                      <td width=\"16\"><img src=\"");
                    
                    #line 1021 "C:\Assetry_main\configuration\Config.master"
                    @__w.Write(LS.General.PathPrefix());
                    
                    #line default
                    #line hidden
                    @__w.Write("images/bank--pencil.png\" width=\"16\" height=\"16\" alt=\"\"/></td>\r\n                      <td class=\"stippel\"><a href=\"");
                    
                    #line 1022 "C:\Assetry_main\configuration\Config.master"
                    @__w.Write(LS.General.PathPrefix());
                    
                    #line default
                    #line hidden
                    @__w.Write("configuration/MainPage\" id=\"hdmainpage\">News Page</a></td>\r\n                    </tr>\r\n                    <tr>\r\n                      <td width=\"16\"><img src=\"");
                    
                    #line 1024 "C:\Assetry_main\configuration\Config.master"
                    @__w.Write(LS.General.PathPrefix());
                    
                    #line default
                    #line hidden
                    @__w.Write("images/setup.png\" width=\"16\" height=\"16\" alt=\"\"/></td>\r\n                      <td class=\"stippel\"><a href=\"");
                    
                    #line 1025 "C:\Assetry_main\configuration\Config.master"
                    @__w.Write(LS.General.PathPrefix());
                    
                    #line default
                    #line hidden
                    @__w.Write("configuration/HelpdeskSetup\" id=\"hdsetup\">General Settings</a></td>\r\n                    </tr>\r\n                    <tr>\r\n                      <td width=\"16\"><img src=\"");
                    
                    #line 1027 "C:\Assetry_main\configuration\Config.master"
                    @__w.Write(LS.General.PathPrefix());
                    
                    #line default
                    #line hidden
                    @__w.Write("images/email_edit.png\" width=\"16\" height=\"16\" alt=\"\"/></td>\r\n                      <td class=\"stippel\"><a href=\"");
                    
                    #line 1028 "C:\Assetry_main\configuration\Config.master"
                    @__w.Write(LS.General.PathPrefix());
                    
                    #line default
                    #line hidden
                    @__w.Write("configuration/HelpdeskEmail\" id=\"hdemail\">E-mail Settings</a></td>\r\n                    </tr>\r\n                    <tr>\r\n                      <td width=\"16\"><img src=\"");
                    
                    #line 1030 "C:\Assetry_main\configuration\Config.master"
                    @__w.Write(LS.General.PathPrefix());
                    
                    #line default
                    #line hidden
                    @__w.Write("images/layout.png\" width=\"16\" height=\"16\" alt=\"\"/></td>\r\n                      <td class=\"stippel\"><a href=\"");
                    
                    #line 1031 "C:\Assetry_main\configuration\Config.master"
                    @__w.Write(LS.General.PathPrefix());
                    
                    #line default
                    #line hidden
                    @__w.Write("configuration/TicketContent\" id=\"hdcontent\">Ticket Content</a></td>\r\n                    </tr>\r\n                    <tr>\r\n                      <td width=\"16\"><img width=\"16\" height=\"16\" src=\"");
                    
                    #line 1033 "C:\Assetry_main\configuration\Config.master"
                    @__w.Write(LS.General.PathPrefix());
                    
                    #line default
                    #line hidden
                    @__w.Write("images/palette.png\"/></td>\r\n                      <td class=\"stippel\"><a href=\"");
                    
                    #line 1034 "C:\Assetry_main\configuration\Config.master"
                    @__w.Write(LS.General.PathPrefix());
                    
                    #line default
                    #line hidden
                    @__w.Write("configuration/HelpdeskLook\" id=\"hdlook\">Look &amp; Feel</a></td>\r\n                    </tr>\r\n                    <tr>\r\n                      <td width=\"16\"><img width=\"16\" height=\"16\" src=\"");
                    
                    #line 1036 "C:\Assetry_main\configuration\Config.master"
                    @__w.Write(LS.General.PathPrefix());
                    
                    #line default
                    #line hidden
                    @__w.Write("images/multigear.png\"/></td>\r\n                      <td class=\"stippel\"><a href=\"");
                    
                    #line 1037 "C:\Assetry_main\configuration\Config.master"
                    @__w.Write(LS.General.PathPrefix());
                    
                    #line default
                    #line hidden
                    @__w.Write("configuration/Api/HelpdeskApi.aspx\" id=\"hdapi\">Ticket API</a></td>\r\n                    </tr>\r\n                    <tr>\r\n                      <td width=\"16\"><img width=\"16\" height=\"16\" src=\"");
                    
                    #line 1039 "C:\Assetry_main\configuration\Config.master"
                    @__w.Write(LS.General.PathPrefix());
                    
                    #line default
                    #line hidden
                    @__w.Write("images/link-comp.png\"/></td>\r\n                      <td class=\"stippel\"><a href=\"");
                    
                    #line 1040 "C:\Assetry_main\configuration\Config.master"
                    @__w.Write(LS.General.PathPrefix());
                    
                    #line default
                    #line hidden
                    @__w.Write("configuration/TicketTransfer/TicketTransfer.aspx\" id=\"tickettransfer\">Import Tickets</a></td>\r\n                    </tr>\r\n                    <tr>\r\n                      <td width=\"16\"><img width=\"16\" height=\"16\" src=\"");
                    
                    #line 1043 "C:\Assetry_main\configuration\Config.master"
                    @__w.Write(LS.General.PathPrefix());
                    
                    #line default
                    #line hidden
                    @__w.Write("images/translate.png\"/></td>\r\n                        <td class=\"stippel\"><a href=\"");
                    
                    #line 1044 "C:\Assetry_main\configuration\Config.master"
                    @__w.Write(LS.General.PathPrefix());
                    
                    #line default
                    #line hidden
                    @__w.Write("configuration/Translations/Translations.aspx\" id=\"translations\" data-cy=\"configuration-translations\">Translations</a></td>\r\n                    </tr>\r\n                </table></td>\r\n                </tr>\r\n                ");
                    
                    #line 1047 "C:\Assetry_main\configuration\Config.master"
                }
                
                #line default
                #line hidden
                
                #line 1048 "C:\Assetry_main\configuration\Config.master"
                // One LicensePage check covers every section from Security through Reports.
                // Removing it would show all of them, including the RetainDatabase-gated row, to
                // users without the role.
                if (LS.User.Current().IsInRole(LS.Enums.Permission.LicensePage)) {
                    
                    #line default
                    #line hidden
                    @__w.Write("\r\n                <tr>\r\n                    <td class=\"configcategory\" style=\"border-bottom:1px solid #b6b6b6;border-top:1px solid #b6b6b6;\">\r\n                        Security Settings\r\n                    </td>\r\n                </tr>\r\n                <tr>\r\n                    <td><table width=\"100%\" border=\"0\" cellspacing=\"0\" cellpadding=\"2\">\r\n                        <tr>\r\n                          <td><img width=\"16\" height=\"16\" src=\"");
                    
                    #line 1064 "C:\Assetry_main\configuration\Config.master"
                    @__w.Write(LS.General.PathPrefix());
                    
                    #line default
                    #line hidden
                    @__w.Write("images/user2.png\"/></td>\r\n                          <td class=\"stippel\"><a href=\"");
                    
                    #line 1065 "C:\Assetry_main\configuration\Config.master"
                    @__w.Write(LS.General.PathPrefix());
                    
                    #line default
                    #line hidden
                    @__w.Write("configuration/HelpdeskUsers\" id=\"hdusers\">User Access &amp; Roles</a></td>\r\n                        </tr>\r\n                        <tr>\r\n                            <td width=\"16\"><img src=\"");
                    
                    #line 1067 "C:\Assetry_main\configuration\Config.master"
                    @__w.Write(LS.General.PathPrefix());
                    
                    #line default
                    #line hidden
                    @__w.Write("images/page_white_world.png\" width=\"16\" height=\"16\"/></td>\r\n                            <td class=\"stippel\"><a href=\"");
                    
                    #line 1068 "C:\Assetry_main\configuration\Config.master"
                    @__w.Write(LS.General.PathPrefix());
                    
                    #line default
                    #line hidden
                    @__w.Write("configuration/WebUsers/\" id=\"webaccess\">Website Settings</a></td>\r\n                        </tr>\r\n                        <tr>\r\n                            <td width=\"16\"><img src=\"");
                    
                    #line 1070 "C:\Assetry_main\configuration\Config.master"
                    @__w.Write(LS.General.PathPrefix());
                    
                    #line default
                    #line hidden
                    @__w.Write("images/shield.png\" width=\"16\" height=\"16\"/></td>\r\n                            <td class=\"stippel\"><a href=\"");
                    
                    #line 1071 "C:\Assetry_main\configuration\Config.master"
                    @__w.Write(LS.General.PathPrefix());
                    
                    #line default
                    #line hidden
                    @__w.Write("configuration/PrivacyOptions/\" id=\"privacyoptions\">Privacy Settings</a></td>\r\n                        </tr>\n                        ");
                    
                    #line 1073 "C:\Assetry_main\configuration\Config.master"
                    // The SSO and MFA rows exist only with the cloud-awareness toggle on. Each
                    // carries class cloudInfo and a rel holding the cloud info type's Id.
                    if (Ralvorix.FeatureToggles.FeatureTogglesProvider.IsCloudAwarenessEnabled) {
                        
                        #line default
                        #line hidden
                        @__w.Write("\r\n                            <tr>\r\n                                <td width=\"16\"><img src=\"");
                        
                        #line 1075 "C:\Assetry_main\configuration\Config.master"
                        @__w.Write(LS.General.PathPrefix());
                        
                        #line default
                        #line hidden
                        @__w.Write("images/lock_login.png\" width=\"16\" height=\"16\"/></td>\r\n                                <td class=\"stippel\"><a href=\"");
                        
                        #line 1076 "C:\Assetry_main\configuration\Config.master"
                        // The href is the cloud URL written as returned, with "#" passed in place
                        // of a site name when the parent has no cloud overview. Only the rel value
                        // is HTML-encoded.
                        @__w.Write(LS.Models.Cloud.CloudInfoType.Sso.GetCloudUrl(((global::main)Master).CloudConfigOverView == null ? "#" : ((global::main)Master).CloudConfigOverView.SiteName));
                        
                        #line default
                        #line hidden
                        @__w.Write("\" class=\"cloudInfo\" rel=\"");
                        
                        #line 1076 "C:\Assetry_main\configuration\Config.master"
                        @__w.Write(System.Web.HttpUtility.HtmlEncode(LS.Models.Cloud.CloudInfoType.Sso.Id));
                        
                        #line default
                        #line hidden
                        @__w.Write("\">SSO settings</a><span style=\"float: right; background-color: #D6EBF6; border-radius: 3px; padding: 1px 3px;\">New</span></td>\r\n                            </tr>\n                            <tr>\r\n                                <td width=\"16\"><img src=\"");
                        
                        #line 1079 "C:\Assetry_main\configuration\Config.master"
                        @__w.Write(LS.General.PathPrefix());
                        
                        #line default
                        #line hidden
                        @__w.Write("images/lock_login.png\" width=\"16\" height=\"16\"/></td>\r\n                                <td class=\"stippel\"><a href=\"");
                        
                        #line 1080 "C:\Assetry_main\configuration\Config.master"
                        @__w.Write(LS.Models.Cloud.CloudInfoType.Mfa.GetCloudUrl(((global::main)Master).CloudConfigOverView == null ? "#" : ((global::main)Master).CloudConfigOverView.SiteName));
                        
                        #line default
                        #line hidden
                        @__w.Write("\" class=\"cloudInfo\" rel=\"");
                        
                        #line 1080 "C:\Assetry_main\configuration\Config.master"
                        @__w.Write(System.Web.HttpUtility.HtmlEncode(LS.Models.Cloud.CloudInfoType.Mfa.Id));
                        
                        #line default
                        #line hidden
                        @__w.Write("\">MFA settings</a><span style=\"float: right; background-color: #D6EBF6; border-radius: 3px; padding: 1px 3px;\">New</span></td>\r\n                            </tr>\r\n                        ");
                        
                        #line 1082 "C:\Assetry_main\configuration\Config.master"
                    }
                    
                    #line default
                    #line hidden
                    @__w.Write("\n                    </table></td>\r\n                </tr>\n                ");
                    
                    #line 1085 "C:\Assetry_main\configuration\Config.master"
                    // The whole Integrations & API section, header included, is written only with
                    // the cloud-awareness toggle on.
                    if (Ralvorix.FeatureToggles.FeatureTogglesProvider.IsCloudAwarenessEnabled) {
                        
                        #line default
                        #line hidden
                        @__w.Write("\n                    <tr>\r\n                        <td class=\"configcategory\" style=\"border-bottom:1px solid #b6b6b6;border-top:1px solid #b6b6b6;\">\r\n                            Integrations & API\r\n                        </td>\r\n                    </tr>\n                    <tr>\r\n                        <td><table width=\"100%\" border=\"0\" cellspacing=\"0\" cellpadding=\"2\">\n                            <tr>\r\n                                <td width=\"16\"><img src=\"");
                        
                        #line 1093 "C:\Assetry_main\configuration\Config.master"
                        @__w.Write(LS.General.PathPrefix());
                        
                        #line default
                        #line hidden
                        @__w.Write("images/cloudcomp16_orange.png\" width=\"16\" height=\"16\"/></td>\r\n                                <td class=\"stippel\"><a href=\"");
                        
                        #line 1094 "C:\Assetry_main\configuration\Config.master"
                        @__w.Write(LS.Models.Cloud.CloudInfoType.Integrations.GetCloudUrl(((global::main)Master).CloudConfigOverView == null ? "#" : ((global::main)Master).CloudConfigOverView.SiteName));
                        
                        #line default
                        #line hidden
                        @__w.Write("\" class=\"cloudInfo\" rel=\"");
                        
                        #line 1094 "C:\Assetry_main\configuration\Config.master"
                        @__w.Write(System.Web.HttpUtility.HtmlEncode(LS.Models.Cloud.CloudInfoType.Integrations.Id));
                        
                        #line default
                        #line hidden
                        @__w.Write("\">Integrations</a><span style=\"float: right; background-color: #D6EBF6; border-radius: 3px; padding: 1px 3px;\">New</span></td>\r\n                            </tr>\n                            <tr>\r\n                                <td width=\"16\"><img src=\"");
                        
                        #line 1097 "C:\Assetry_main\configuration\Config.master"
                        @__w.Write(LS.General.PathPrefix());
                        
                        #line default
                        #line hidden
                        @__w.Write("images/cloudcomp16_orange.png\" width=\"16\" height=\"16\"/></td>\r\n                                <td class=\"stippel\"><a href=\"");
                        
                        #line 1098 "C:\Assetry_main\configuration\Config.master"
                        @__w.Write(LS.Models.Cloud.CloudInfoType.PublicApi.GetCloudUrl(((global::main)Master).CloudConfigOverView == null ? "#" : ((global::main)Master).CloudConfigOverView.SiteName));
                        
                        #line default
                        #line hidden
                        @__w.Write("\"  class=\"cloudInfo\" rel=\"");
                        
                        #line 1098 "C:\Assetry_main\configuration\Config.master"
                        @__w.Write(System.Web.HttpUtility.HtmlEncode(LS.Models.Cloud.CloudInfoType.PublicApi.Id));
                        
                        #line default
                        #line hidden
                        @__w.Write("\">Public API</a><span style=\"float: right; background-color: #D6EBF6; border-radius: 3px; padding: 1px 3px;\">New</span></td>\r\n                            </tr>\r\n                        </table></td>\r\n                    </tr>\n                ");
                        
                        #line 1101 "C:\Assetry_main\configuration\Config.master"
                    }
                    
                    #line default
                    #line hidden
                    @__w.Write("\r\n                <tr>\r\n                    <td class=\"configcategory\" style=\"border-bottom:1px solid #b6b6b6;border-top:1px solid #b6b6b6;\">\r\n                        Scanning Setup\r\n                    </td>\r\n                </tr>\r\n                <tr>\r\n                    <td ><table width=\"100%\" border=\"0\" cellpadding=\"2\" cellspacing=\"0\">\r\n                    ");
                    
                    #line 1112 "C:\Assetry_main\configuration\Config.master"
                    // The General row appears only with the productivity-displays toggle on. Its
                    // row class matches the CssClass the modern link sets.
                    if (Ralvorix.FeatureToggles.FeatureTogglesProvider.IsProductivityDisplaysEnabled) {
                        
                        #line default
                        #line hidden
                        @__w.Write("\r\n                        <tr class=\"scanningsetupgeneralmenuleft\">\r\n                            <td width=\"16\"><img src=\"");
                        
                        #line 1114 "C:\Assetry_main\configuration\Config.master"
                        @__w.Write(LS.General.PathPrefix());
                        
                        #line default
                        #line hidden
                        @__w.Write("images/setup.png\" width=\"16\" height=\"16\"/></td>\r\n                            <td class=\"stippel\"><a style=\"float: left;\" href=\"");
                        
                        #line 1115 "C:\Assetry_main\configuration\Config.master"
                        @__w.Write(LS.General.PathPrefix());
                        
                        #line default
                        #line hidden
                        @__w.Write("configuration/ScanningSetupGeneral\" id=\"ScanningSetupGeneral\">General</a></td>\r\n                        </tr>\r\n                    ");
                        
                        #line 1117 "C:\Assetry_main\configuration\Config.master"
                    }
                    
                    #line default
                    #line hidden
                    // The serveroptionsmenuleft class on this row is what the legacy hover script
                    // binds to, in order to show the server options popup.
                    @__w.Write("\r\n                            <tr class=\"serveroptionsmenuleft\">\r\n                        <td width=\"16\"><img src=\"");
                    
                    #line 1119 "C:\Assetry_main\configuration\Config.master"
                    @__w.Write(LS.General.PathPrefix());
                    
                    #line default
                    #line hidden
                    @__w.Write("images/server.png\" width=\"16\" height=\"16\" /></td>\r\n                        <td class=\"stippel\"><a style=\"float: left;\" href=\"");
                    
                    #line 1120 "C:\Assetry_main\configuration\Config.master"
                    @__w.Write(LS.General.PathPrefix());
                    
                    #line default
                    #line hidden
                    @__w.Write("Configuration/");
                    @__w.Write("ServerOptions/\" id=\"serveroptions\">Server Options</a>");
                    
                    #line 1120 "C:\Assetry_main\configuration\Config.master"
                    // The arrow image signals a popup and is written only when more than one scan
                    // server exists, the same condition that writes the popup itself.
                    if (((global::main)Master).ScanServers.Rows.Count > 1) {
                        
                        #line default
                        #line hidden
                        @__w.Write("<img alt=\"\" src=\"");
                        
                        #line 1120 "C:\Assetry_main\configuration\Config.master"
                        @__w.Write(LS.General.PathPrefix());
                        
                        #line default
                        #line hidden
                        @__w.Write("images/arrow_right.png\" style=\"float: right; font-size: 16px; opacity: 0.7;\"/>");
                        
                        #line 1120 "C:\Assetry_main\configuration\Config.master"
                    }
                    
                    #line default
                    #line hidden
                    @__w.Write("</td>\r\n                    </tr>\r\n                    <tr class=\"serverlogmenuleft\">\r\n                        <td width=\"16\"><img src=\"");
                    
                    #line 1123 "C:\Assetry_main\configuration\Config.master"
                    @__w.Write(LS.General.PathPrefix());
                    
                    #line default
                    #line hidden
                    @__w.Write("images/serverlog.png\" width=\"16\" height=\"16\" /></td>\r\n                        <td class=\"stippel\"><a style=\" float: left;\" href=\"");
                    
                    #line 1124 "C:\Assetry_main\configuration\Config.master"
                    @__w.Write(LS.General.PathPrefix());
                    
                    #line default
                    #line hidden
                    @__w.Write("Configuration/");
                    @__w.Write("ServerLog/\" id=\"serverlog\" data-cy=\"configuration-serverlog\">Server Log</a>");
                    
                    #line 1124 "C:\Assetry_main\configuration\Config.master"
                    if (((global::main)Master).ScanServers.Rows.Count > 1) {
                        
                        #line default
                        #line hidden
                        @__w.Write("<img alt=\"\" src=\"");
                        
                        #line 1124 "C:\Assetry_main\configuration\Config.master"
                        @__w.Write(LS.General.PathPrefix());
                        
                        #line default
                        #line hidden
                        @__w.Write("images/arrow_right.png\" style=\"float: right; font-size: 16px; opacity: 0.7;\"/>");
                        
                        #line 1124 "C:\Assetry_main\configuration\Config.master"
                    }
                    
                    #line default
                    #line hidden
                    @__w.Write("</td>\r\n                    </tr>\r\n                    ");
                    
                    #line 1126 "C:\Assetry_main\configuration\Config.master"
                    // Database Tables needs the RetainDatabase role in addition to the enclosing
                    // LicensePage check.
                    if (LS.User.Current().IsInRole(LS.Enums.Permission.RetainDatabase)) {
                        
                        #line default
                        #line hidden
                        @__w.Write("\r\n                    <tr>\r\n                        <td width=\"16\"><img src=\"");
                        
                        #line 1128 "C:\Assetry_main\configuration\Config.master"
                        @__w.Write(LS.General.PathPrefix());
                        
                        #line default
                        #line hidden
                        @__w.Write("images/database.png\" width=\"16\" height=\"16\" /></td>\r\n                        <td><a href=\"");
                        
                        #line 1129 "C:\Assetry_main\configuration\Config.master"
                        @__w.Write(LS.General.PathPrefix());
                        
                        #line default
                        #line hidden
                        @__w.Write("Configuration/");
                        @__w.Write("DatabaseOptions/\" id=\"scripts\" data-cy=\"configuration-databasetables\">Database Tables</a></td>\r\n                    </tr>\r\n                    ");
                        
                        #line 1131 "C:\Assetry_main\configuration\Config.master"
                    }
                    
                    #line default
                    #line hidden
                    @__w.Write("\r\n                    </table>\r\n                    </td>\r\n                </tr>\r\n                <tr>\r\n                    <td class=\"configcategory\" style=\"border-bottom:1px solid #b6b6b6;border-top:1px solid #b6b6b6;\">\r\n                        Asset Management\r\n                    </td>\r\n                </tr>\r\n                <tr>\r\n                    <td ><table width=\"100%\" border=\"0\" cellpadding=\"2\" cellspacing=\"0\">\r\n                    <tr>\r\n                        <td width=\"16\"><img src=\"");
                    
                    #line 1147 "C:\Assetry_main\configuration\Config.master"
                    @__w.Write(LS.General.PathPrefix());
                    
                    #line default
                    #line hidden
                    @__w.Write("images/tag_green.png\" width=\"16\" height=\"16\"/></td>\r\n                        <td class=\"stippel\"><a href=\"");
                    
                    #line 1148 "C:\Assetry_main\configuration\Config.master"
                    @__w.Write(LS.General.PathPrefix());
                    
                    #line default
                    #line hidden
                    @__w.Write("configuration/AssetGroups/\" id=\"assetgroups\">Asset Groups</a></td>\r\n                    </tr>\r\n                    <tr>\r\n                        <td width=\"16\"><img src=\"");
                    
                    #line 1150 "C:\Assetry_main\configuration\Config.master"
                    @__w.Write(LS.General.PathPrefix());
                    
                    #line default
                    #line hidden
                    @__w.Write("images/page_white_wrench.png\" width=\"16\" height=\"16\"/></td>\r\n                        <td class=\"stippel\"><a href=\"");
                    
                    #line 1151 "C:\Assetry_main\configuration\Config.master"
                    @__w.Write(LS.General.PathPrefix());
                    
                    #line default
                    #line hidden
                    @__w.Write("Configuration/AssetPages/\" id=\"assetpages\">Asset Pages</a></td>\r\n                    </tr>\r\n                    <tr>\r\n                        <td width=\"16\"><img src=\"");
                    
                    #line 1153 "C:\Assetry_main\configuration\Config.master"
                    @__w.Write(LS.General.PathPrefix());
                    
                    #line default
                    #line hidden
                    @__w.Write("images/user.png\" width=\"16\" height=\"16\"/></td>\r\n                        <td class=\"stippel\"><a href=\"");
                    
                    #line 1154 "C:\Assetry_main\configuration\Config.master"
                    @__w.Write(LS.General.PathPrefix());
                    
                    #line default
                    #line hidden
                    @__w.Write("Configuration/UserPages/\" id=\"userpages\">User Pages</a></td>\r\n                    </tr>\r\n                    <tr>\r\n                        <td width=\"16\"><img src=\"");
                    
                    #line 1156 "C:\Assetry_main\configuration\Config.master"
                    @__w.Write(LS.General.PathPrefix());
                    
                    #line default
                    #line hidden
                    @__w.Write("images/mapping.png\" width=\"16\" height=\"16\"/></td>\r\n                        <td class=\"stippel\"><a href=\"");
                    
                    #line 1157 "C:\Assetry_main\configuration\Config.master"
                    @__w.Write(LS.General.PathPrefix());
                    
                    #line default
                    #line hidden
                    @__w.Write("Configuration/AssetMapping/\" id=\"assetmap\">Asset Mapping</a></td>\r\n                    </tr>\r\n                    <tr>\r\n                        <td width=\"16\"><img src=\"");
                    
                    #line 1159 "C:\Assetry_main\configuration\Config.master"
                    @__w.Write(LS.General.PathPrefix());
                    
                    #line default
                    #line hidden
                    @__w.Write("images/relationalmapping.png\" width=\"16\" height=\"16\"/></td>\r\n                        <td class=\"stippel\"><a href=\"");
                    
                    #line 1160 "C:\Assetry_main\configuration\Config.master"
                    @__w.Write(LS.General.PathPrefix());
                    
                    #line default
                    #line hidden
                    @__w.Write("Configuration/RelationalMapping/\" id=\"relationalmap\">Relational Mapping</a></td>\r\n                    </tr>\r\n                    <tr>\r\n                        <td width=\"16\"><img src=\"");
                    
                    #line 1162 "C:\Assetry_main\configuration\Config.master"
                    @__w.Write(LS.General.PathPrefix());
                    
                    #line default
                    #line hidden
                    @__w.Write("images/widget.png\" width=\"16\" height=\"16\"/></td>\r\n                        <td ><a href=\"");
                    
                    #line 1163 "C:\Assetry_main\configuration\Config.master"
                    @__w.Write(LS.General.PathPrefix());
                    
                    #line default
                    #line hidden
                    @__w.Write("Configuration/Widgets/\" id=\"widgets\">Widgets</a></td>\r\n                    </tr>\r\n                    </table></td>\r\n                </tr>\r\n                <tr>\r\n                    <td class=\"configcategory\" style=\"border-bottom:1px solid #b6b6b6;border-top:1px solid #b6b6b6;\">\r\n                        Reports &amp; Alerts\r\n                    </td>\r\n                </tr>\r\n                <tr>\r\n                    <td><table width=\"100%\" border=\"0\" cellspacing=\"0\" cellpadding=\"2\">\r\n                    <tr>\r\n                        <td width=\"16\"><img src=\"");
                    
                    #line 1176 "C:\Assetry_main\configuration\Config.master"
                    @__w.Write(LS.General.PathPrefix());
                    
                    #line default
                    #line hidden
                    @__w.Write("images/alertreport.png\" width=\"16\" height=\"16\"/></td>\r\n                        <td class=\"stippel\"><a href=\"");
                    
                    #line 1177 "C:\Assetry_main\configuration\Config.master"
                    @__w.Write(LS.General.PathPrefix());
                    
                    #line default
                    #line hidden
                    @__w.Write("configuration/Reports/\" id=\"dashboardrep\">Report Options</a></td>\r\n                    </tr>\r\n                    <tr class=\"Emailalertsmenuleft\">\r\n                        <td width=\"16\"><img src=\"");
                    
                    #line 1179 "C:\Assetry_main\configuration\Config.master"
                    @__w.Write(LS.General.PathPrefix());
                    
                    #line default
                    #line hidden
                    @__w.Write("images/email_error.png\" width=\"16\" height=\"16\"/></td>\r\n                        <td class=\"stippel\"><a style=\"float: left;\" href=\"");
                    
                    #line 1180 "C:\Assetry_main\configuration\Config.master"
                    @__w.Write(LS.General.PathPrefix());
                    
                    #line default
                    #line hidden
                    @__w.Write("Configuration/Emailalerts/\" id=\"emailalerts\">E-mail Alerts</a>");
                    
                    #line 1180 "C:\Assetry_main\configuration\Config.master"
                    // Same more-than-one-server rule for the E-mail alerts arrow, paired with the
                    // Emailalertstblleft popup.
                    if (((global::main)Master).ScanServers.Rows.Count > 1) {
                        
                        #line default
                        #line hidden
                        @__w.Write("<img alt=\"\" src=\"");
                        
                        #line 1180 "C:\Assetry_main\configuration\Config.master"
                        @__w.Write(LS.General.PathPrefix());
                        
                        #line default
                        #line hidden
                        @__w.Write("images/arrow_right.png\" style=\"float: right; font-size: 16px; opacity: 0.7;\"/>");
                        
                        #line 1180 "C:\Assetry_main\configuration\Config.master"
                    }
                    
                    #line default
                    #line hidden
                    @__w.Write("</td>\r\n                    </tr>\r\n                    <tr class=\"Notificationsmenuleft\">\r\n                        <td width=\"16\"><img src=\"");
                    
                    #line 1183 "C:\Assetry_main\configuration\Config.master"
                    @__w.Write(LS.General.PathPrefix());
                    
                    #line default
                    #line hidden
                    @__w.Write("images/bell_bright.png\" width=\"16\" height=\"16\"/></td>\r\n                        <td class=\"stippel\"><a style=\"float: left;\" href=\"");
                    
                    #line 1184 "C:\Assetry_main\configuration\Config.master"
                    @__w.Write(LS.General.PathPrefix());
                    
                    #line default
                    #line hidden
                    @__w.Write("Configuration/Notifications/\" id=\"notifications\">In-app Notifications</a></td>\r\n                    </tr>\r\n                    </table></td>\r\n                </tr>\r\n                ");
                    
                    #line 1187 "C:\Assetry_main\configuration\Config.master"
                }
                
                #line default
                #line hidden
                // A fixed-height empty row closes the table, leaving space below the last section.
                @__w.Write("\r\n                <tr style=\"height: 62px;\">\r\n                    <td></td>   \r\n                </tr>\r\n        \r\n            </table>\n        ");
                
                #line 1191 "C:\Assetry_main\configuration\Config.master"
            }
            
            #line default
            #line hidden
            // Closes the navigationLeft div for both layouts before any popups are written.
            @__w.Write("\r\n    </div>    \r\n        \r\n        ");
            
            #line 1193 "C:\Assetry_main\configuration\Config.master"
            // The server popups are written only when the parent's ScanServers table holds more
            // than one row. With zero or one row, the sidebar links go straight to their pages.
            if (((global::main)Master).ScanServers.Rows.Count > 1) {
                
                #line default
                #line hidden
                
                #line 1194 "C:\Assetry_main\configuration\Config.master"
                if (LS.Utility.ApplicationProperties.IsUiModernizationEnabled()) {
                    
                    #line default
                    #line hidden
                    
                    #line 1195 "C:\Assetry_main\configuration\Config.master"
                    // Each modern popup maps every server name to its page URL with the name
                    // URL-encoded, so a server named "scan 01" gives ?server=scan+01. ToDictionary
                    // throws if two rows share a name or a name is null.
                    @__w.Write(new LS.CustomControls.NavigationPopupControl() {
                        ID = "serverlogstblleft",
                        Image = "serverlog.png",
                        Links = ((global::main)Master).ScanServers.AsEnumerable().ToDictionary(x => x.Field<string>("Servername"), x => LS.General.PathPrefix() + "Configuration/ServerLog/Default.aspx?server=" + HttpUtility.UrlEncode(x.Field<string>("Servername")))
                    });
                    
                    #line default
                    #line hidden
                    @__w.Write("\n\n                ");
                    
                    #line 1202 "C:\Assetry_main\configuration\Config.master"
                    @__w.Write(new LS.CustomControls.NavigationPopupControl() {
                        ID = "serveroptionstblleft",
                        Image = "server.png",
						Links = ((global::main)Master).ScanServers.AsEnumerable().ToDictionary(x => x.Field<string>("Servername"), x => LS.General.PathPrefix() + "Configuration/ServerOptions/Default.aspx?server=" + HttpUtility.UrlEncode(x.Field<string>("Servername")))
                    });
                    
                    #line default
                    #line hidden
                    @__w.Write("\n\n                ");
                    
                    #line 1209 "C:\Assetry_main\configuration\Config.master"
                    @__w.Write(new LS.CustomControls.NavigationPopupControl() {
                        ID = "Emailalertstblleft",
                        Image = "email_error.png",
                        Links = ((global::main)Master).ScanServers.AsEnumerable().ToDictionary(x => x.Field<string>("Servername"), x => LS.General.PathPrefix() + "Configuration/Emailalerts/Default.aspx?server=" + HttpUtility.UrlEncode(x.Field<string>("Servername")))
                    });
                    
                    #line default
                    #line hidden
                    @__w.Write("\r\n            ");
                    
                    #line 1216 "C:\Assetry_main\configuration\Config.master"
                }
                else {
                    
                    #line default
                    #line hidden
                    // Legacy popups are plain divs: a spacer div, then tables of server links. The
                    // head CSS hides them and the head script positions them on hover.
                    @__w.Write("\r\n                <div id=\"serverlogstblleft\">\r\n                    <div>&nbsp;</div>\r\n                    <table style=\"background-color: #ffffff; float: left;\">\r\n                        ");
                    
                    #line 1219 "C:\Assetry_main\configuration\Config.master"
                    // The counter restarts at zero for each popup. Each loop splits its servers
                    // into columns of seven independently.
                    bn = 0;
                    
                    #line default
                    #line hidden
                    
                    #line 1220 "C:\Assetry_main\configuration\Config.master"
                    foreach (System.Data.DataRow bo in ((global::main)Master).ScanServers.Rows) {
                        
                        #line default
                        #line hidden
                        
                        #line 1221 "C:\Assetry_main\configuration\Config.master"
                        // Every seventh row closes the current table and opens a new floated one,
                        // producing columns. With 16 servers the breaks come before rows 7 and 14,
                        // giving columns of 7, 7 and 2. The bn != 0 test stops a break before the
                        // first row.
                        if (bn != 0 && bn % 7 == 0) {
                            
                            #line default
                            #line hidden
                            @__w.Write("\r\n                                </table>\r\n                                <table style=\"background-color: #ffffff; float: left;\">\r\n                            ");
                            
                            #line 1223 "C:\Assetry_main\configuration\Config.master"
                        }
                        
                        #line default
                        #line hidden
                        
                        #line 1223 "C:\Assetry_main\configuration\Config.master"
                        @__w.Write("\r\n                            <tr>\r\n                                <td>&nbsp;</td>\r\n                                <td width=\"16\"><img src=\"");
                        
                        #line 1225 "C:\Assetry_main\configuration\Config.master"
                        @__w.Write(LS.General.PathPrefix());
                        
                        #line default
                        #line hidden
                        @__w.Write("images/serverlog.png\" width=\"16\" height=\"16\" align=\"absbottom\" /></td>\r\n                                <td class=\"stippel\"><a href=\"");
                        
                        #line 1226 "C:\Assetry_main\configuration\Config.master"
                        @__w.Write(LS.General.PathPrefix());
                        
                        #line default
                        #line hidden
                        @__w.Write("Configuration/");
                        @__w.Write("ServerLog/Default.aspx?server=");
                        
                        #line 1226 "C:\Assetry_main\configuration\Config.master"
                        // The server name is URL-encoded for the query string and then
                        // HTML-encoded for the attribute. A DBNull value turns into an empty
                        // string, giving an empty server parameter.
                        @__w.Write(System.Web.HttpUtility.HtmlEncode(System.Web.HttpUtility.UrlEncode(bo["Servername"].ToString())));
                        
                        #line default
                        #line hidden
                        @__w.Write("\">");
                        
                        #line 1226 "C:\Assetry_main\configuration\Config.master"
                        @__w.Write(System.Web.HttpUtility.HtmlEncode(bo["Servername"]));
                        
                        #line default
                        #line hidden
                        @__w.Write("</a></td>\r\n                            </tr> \r\n                        ");
                        
                        #line 1228 "C:\Assetry_main\configuration\Config.master"
                        // Incremented after the row is written, so the next iteration's modulo
                        // test sees how many rows have already been written.
                        bn++;
                    }
                    
                    #line default
                    #line hidden
                    @__w.Write("\r\n                    </table> \r\n                </div> \r\n                <div id=\"serveroptionstblleft\">\r\n                    <div>&nbsp;</div>\r\n                    <table style=\"background-color: #ffffff; float: left;\">\r\n                        ");
                    
                    #line 1233 "C:\Assetry_main\configuration\Config.master"
                    // Same seven-per-column layout for the server options popup, with its own
                    // counter.
                    bp = 0;
                    
                    #line default
                    #line hidden
                    
                    #line 1234 "C:\Assetry_main\configuration\Config.master"
                    foreach (System.Data.DataRow bq in ((global::main)Master).ScanServers.Rows) {
                        
                        #line default
                        #line hidden
                        
                        #line 1235 "C:\Assetry_main\configuration\Config.master"
                        if (bp != 0 && bp % 7 == 0) {
                            
                            #line default
                            #line hidden
                            @__w.Write("\r\n                                </table>\r\n                                <table style=\"background-color: #ffffff; float: left;\">\r\n                            ");
                            
                            #line 1237 "C:\Assetry_main\configuration\Config.master"
                        }
                        
                        #line default
                        #line hidden
                        
                        #line 1237 "C:\Assetry_main\configuration\Config.master"
                        @__w.Write("\r\n                            <tr>\r\n                                <td>&nbsp;</td>\r\n                                <td width=\"16\"><img src=\"");
                        
                        #line 1239 "C:\Assetry_main\configuration\Config.master"
                        @__w.Write(LS.General.PathPrefix());
                        
                        #line default
                        #line hidden
                        @__w.Write("images/server.png\" width=\"16\" height=\"16\" align=\"absbottom\" /></td>\r\n                                <td class=\"stippel\"><a href=\"");
                        
                        #line 1240 "C:\Assetry_main\configuration\Config.master"
                        @__w.Write(LS.General.PathPrefix());
                        
                        #line default
                        #line hidden
                        @__w.Write("Configuration/");
                        @__w.Write("ServerOptions/Default.aspx?server=");
                        
                        #line 1240 "C:\Assetry_main\configuration\Config.master"
                        @__w.Write(System.Web.HttpUtility.HtmlEncode(System.Web.HttpUtility.UrlEncode(bq["Servername"].ToString())));
                        
                        #line default
                        #line hidden
                        @__w.Write("\">");
                        
                        #line 1240 "C:\Assetry_main\configuration\Config.master"
                        @__w.Write(System.Web.HttpUtility.HtmlEncode(bq["Servername"]));
                        
                        #line default
                        #line hidden
                        @__w.Write("</a></td>\r\n                            </tr> \r\n                        ");
                        
                        #line 1242 "C:\Assetry_main\configuration\Config.master"
                        bp++;
                    }
                    
                    #line default
                    #line hidden
                    @__w.Write("\r\n                    </table> \r\n                </div>\r\n                <div id=\"Emailalertstblleft\">\r\n                    <div>&nbsp;</div>\r\n                    <table style=\"background-color: #ffffff; float: left;\">\r\n                        ");
                    
                    #line 1247 "C:\Assetry_main\configuration\Config.master"
                    // Same seven-per-column layout for the e-mail alerts popup, with its own
                    // counter.
                    br = 0;
                    
                    #line default
                    #line hidden
                    
                    #line 1248 "C:\Assetry_main\configuration\Config.master"
                    foreach (System.Data.DataRow bs in ((global::main)Master).ScanServers.Rows) {
                        
                        #line default
                        #line hidden
                        
                        #line 1249 "C:\Assetry_main\configuration\Config.master"
                        if (br != 0 && br % 7 == 0) {
                            
                            #line default
                            #line hidden
                            @__w.Write("\r\n                                </table>\r\n                                <table style=\"background-color: #ffffff; float: left;\">\r\n                            ");
                            
                            #line 1251 "C:\Assetry_main\configuration\Config.master"
                        }
                        
                        #line default
                        #line hidden
                        
                        #line 1251 "C:\Assetry_main\configuration\Config.master"
                        @__w.Write("\r\n                            <tr>\r\n                                <td>&nbsp;</td>\r\n                                <td width=\"16\"><img src=\"");
                        
                        #line 1253 "C:\Assetry_main\configuration\Config.master"
                        @__w.Write(LS.General.PathPrefix());
                        
                        #line default
                        #line hidden
                        @__w.Write("images/email_error.png\" width=\"16\" height=\"16\" align=\"absbottom\" /></td>\r\n                                <td class=\"stippel\"><a href=\"");
                        
                        #line 1254 "C:\Assetry_main\configuration\Config.master"
                        @__w.Write(LS.General.PathPrefix());
                        
                        #line default
                        #line hidden
                        @__w.Write("Configuration/");
                        @__w.Write("Emailalerts/Default.aspx?server=");
                        
                        #line 1254 "C:\Assetry_main\configuration\Config.master"
                        @__w.Write(System.Web.HttpUtility.HtmlEncode(System.Web.HttpUtility.UrlEncode(bs["Servername"].ToString())));
                        
                        #line default
                        #line hidden
                        @__w.Write("\">");
                        
                        #line 1254 "C:\Assetry_main\configuration\Config.master"
                        @__w.Write(System.Web.HttpUtility.HtmlEncode(bs["Servername"]));
                        
                        #line default
                        #line hidden
                        @__w.Write("</a></td>\r\n                            </tr> \r\n                        ");
                        
                        #line 1256 "C:\Assetry_main\configuration\Config.master"
                        br++;
                    }
                    
                    #line default
                    #line hidden
                    @__w.Write("\r\n                    </table> \r\n                </div>\n            ");
                    
                    #line 1258 "C:\Assetry_main\configuration\Config.master"
                }
                
                #line default
                #line hidden
                
                #line 1259 "C:\Assetry_main\configuration\Config.master"
            }
            
            #line default
            #line hidden
            // contentSite takes its left margin from the head CSS (navigation width plus 10),
            // which keeps the child page's body clear of the sidebar.
            @__w.Write("\r\n        \r\n             \r\n        \r\n        <div id=\"contentSite\">\r\n          \r\n            ");
            
            #line 1265 "C:\Assetry_main\configuration\Config.master"
            // Renders the MainContent placeholder, which __BuildControlContent2 made the
            // container's first child, so the child page's body lands inside contentSite.
            parameterContainer.Controls[0].RenderControl(__w);
            
            #line default
            #line hidden
            @__w.Write("\r\n         <div class=\"clear\"></div>    \r\n         </div>\r\n    \r\n");
        }
        
        /// <summary>
        /// Sets the parent master and registers this master's two content templates with it. Each
        /// template is a compiled builder, so the build methods run only when the parent
        /// instantiates the template.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private void @__BuildControlTree(configuration_config_master @__ctrl) {
            #line 1 "C:\Assetry_main\configuration\Config.master"
            // Set during initialization, so the parent master is known before the page's master
            // chain is assembled.
            @__ctrl.MasterPageFile = "~/main.master";
            
            #line default
            #line hidden
            
            #line 1 "C:\Assetry_main\configuration\Config.master"
            // The templates are stored under HeadContent and MainContent for the parent master to
            // look up. Each builder calls its build method with the parent's container.
            this.AddContentTemplate(@"HeadContent", new System.Web.UI.CompiledTemplateBuilder(new System.Web.UI.BuildTemplateMethod(this.@__BuildControlContent1)));
            
            #line default
            #line hidden
            
            #line 1 "C:\Assetry_main\configuration\Config.master"
            this.AddContentTemplate(@"MainContent", new System.Web.UI.CompiledTemplateBuilder(new System.Web.UI.BuildTemplateMethod(this.@__BuildControlContent2)));
            
            #line default
            #line hidden
            
            #line 1 "C:\Assetry_main\configuration\Config.master"
            global::System.Web.UI.IParserAccessor @__parser = ((global::System.Web.UI.IParserAccessor)(@__ctrl));
            
            #line default
            #line hidden
            
            #line 9 "C:\Assetry_main\configuration\Config.master"
            // The whitespace between the directives and the content blocks is added as literal
            // children of this master.
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n"));
            
            #line default
            #line hidden
            
            #line 164 "C:\Assetry_main\configuration\Config.master"
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n\r\n"));
            
            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void FrameworkInitialize() {
            // The base initialization runs first, and only then is this master's tree built. The
            // content templates and MasterPageFile therefore exist before the rest of the page
            // lifecycle reads them.
            base.FrameworkInitialize();
            this.@__BuildControlTree(this);
        }
    }
}
