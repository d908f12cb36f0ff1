/*
 * Builds and renders the helpdesk client master page. The page framework calls
 * FrameworkInitialize, which assembles a control tree of a doctype literal, a head control and a
 * body control. Each of those is wired to a render delegate that writes most of the markup
 * directly and renders its child controls by index. The head delegate emits meta tags, versioned
 * asset links and inline scripts for the date format, upload size, banner prompt, keyboard
 * shortcuts and a notificationsInit function. The body delegate writes the top bar, the server
 * form holding the main content region, and the agent dropdowns for unassigned tickets,
 * notifications and event reminders. Output is decided at render time from hdheader, hdSettings,
 * hdcache, hdshortcuts, user, Session and Application entries, the current user and two UI feature
 * flags.
 */
namespace ASP {
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Data;
    using System.Linq;
    using System.Web;
    using System.Web.Hosting;
    using System.Web.Security;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    
    
    /// <summary>
    /// Master page class for Client.master. It derives from helpdesk_Client and is not partial, so
    /// the fields it reads and assigns but does not declare come from that base: hdheader,
    /// hdSettings, hdshortcuts, hdcache, hdlogo, user, Head1, Body1, serverform, HeadContent and
    /// MainContent. Content pages plug into two regions, HeadContent inside the head and
    /// MainContent inside the server form. Any change to the order in which child controls are
    /// added must be matched in the render delegates, which address children by position.
    /// </summary>
    public class helpdesk_client_master : global::helpdesk_Client {
        
        /// <summary>
        /// Template from a content page for the HeadContent region. __BuildControlHeadContent fills
        /// it from ContentTemplates and instantiates it into the placeholder. When it is still null
        /// at that point, the placeholder gets no children and renders nothing inside the head.
        /// </summary>
        private System.Web.UI.ITemplate __Template_HeadContent;
        
        /// <summary>
        /// Template for the MainContent region inside the server form. It follows the same
        /// lookup-then-instantiate contract as __Template_HeadContent, but under the MainContent
        /// key and in __BuildControlMainContent.
        /// </summary>
        private System.Web.UI.ITemplate __Template_MainContent;
        
        /// <summary>
        /// Static, so one value is shared by every instance of this master and by all requests in
        /// the application domain. The constructor sets it to true the first time any instance is
        /// built.
        /// </summary>
        private static bool __initialized;
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public helpdesk_client_master() {
            this.AppRelativeVirtualPath = "~/helpdesk/Client.master";
            if ((global::ASP.helpdesk_client_master.__initialized == false)) {
                global::ASP.helpdesk_client_master.__initialized = true;
            }
            // The names are registered in lower case, while the builders look up templates under
            // the mixed-case keys HeadContent and MainContent. Keep both spellings in step with
            // the IDs set on the placeholders when renaming a region.
            ContentPlaceHolders.Add(((object)("headcontent")));
            ContentPlaceHolders.Add(((object)("maincontent")));
        }
        
        /// <summary>
        /// TemplateContainer declares that controls from this template are instantiated inside a
        /// MasterPage naming container. TemplateInstance.Single means the template is instantiated
        /// only once, so controls declared in it can be reached as fields of the content page.
        /// </summary>
        [System.Web.UI.TemplateContainer(typeof(System.Web.UI.MasterPage))]
        [System.Web.UI.TemplateInstanceAttribute(System.Web.UI.TemplateInstance.Single)]
        public virtual System.Web.UI.ITemplate Template_HeadContent {
            get {
                return this.__Template_HeadContent;
            }
            set {
                // The setter lets the framework assign the template directly. When
                // ContentTemplates exists, __BuildControlHeadContent overwrites this field with
                // the entry from that collection, so the collection wins.
                this.__Template_HeadContent = value;
            }
        }
        
        /// <summary>
        /// Same attributes and contract as Template_HeadContent, for the MainContent region.
        /// __BuildControlMainContent overwrites the backing field from ContentTemplates whenever
        /// that collection is present.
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
        /// Builds the first head child, an http-equiv X-UA-Compatible meta element.
        /// __BuildControlHead1 adds it first, which makes it Controls[0]. __RenderHead1 renders
        /// children purely by position, so this must remain the first child added.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.HtmlControls.HtmlMeta __BuildControl__control2() {
            System.Web.UI.HtmlControls.HtmlMeta @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlMeta();
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("http-equiv", "X-UA-Compatible");
            @__ctrl.Content = "IE=edge,chrome=1";
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the second head child, a Content-Type meta element declaring UTF-8 HTML. Because
        /// it is added second it becomes Controls[1], and __RenderHead1 renders it right after the
        /// X-UA-Compatible tag.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.HtmlControls.HtmlMeta __BuildControl__control3() {
            System.Web.UI.HtmlControls.HtmlMeta @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlMeta();
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("http-equiv", "Content-Type");
            @__ctrl.Content = "text/html; charset=utf-8";
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the third head child, Controls[2], an empty PlaceHolder whose whole output comes
        /// from __Render__control4. Once a render delegate is set, the placeholder no longer
        /// renders children the usual way, so the delegate is the only source of its markup.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.PlaceHolder __BuildControl__control4() {
            System.Web.UI.WebControls.PlaceHolder @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.PlaceHolder();
            // The delegate is bound to this page instance. __Render__control4 therefore reads the
            // current user, the feature flags and the version when the head renders, not when the
            // control tree is built.
            @__ctrl.SetRenderMethodDelegate(new System.Web.UI.RenderMethod(this.__Render__control4));
            return @__ctrl;
        }
        
        /// <summary>
        /// Writes the shared favicon, stylesheet and script tags of the head. Each URL begins with
        /// the text returned by PathPrefix. Versioned assets append the HTML-encoded
        /// GetWebversion(false) result as their query string, so a new version value yields new
        /// URLs. Scripts execute in the order written, so a file that uses something defined by an
        /// earlier file must stay after it. Only the last script, the menu notification script, is
        /// conditional.
        /// </summary>
        private void __Render__control4(System.Web.UI.HtmlTextWriter __w, System.Web.UI.Control parameterContainer) {
            // The literal markup is split around each dynamic value. An edit to these pieces must
            // keep each href or src attribute's opening and closing quotes in separate writes
            // balanced.
            __w.Write("\r\n        <link rel=\"shortcut icon\" href=\"");
            
            #line 129 "..\..\helpdesk\client.master"
            // PathPrefix is called again before every asset path instead of being stored once, so
            // each URL uses its value at the moment it is written. All favicon, stylesheet and
            // script locations in this method depend on it.
            __w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            __w.Write("favicon.ico\" type=\"image/x-icon\" />\r\n        <link rel=\"stylesheet\" type=\"text/cs" +
                    "s\" href=\"");
            
            #line 130 "..\..\helpdesk\client.master"
            __w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            // Some assets, such as the cleditor stylesheet here, carry no query string. Only the
            // ones followed by the GetWebversion value change URL when that value changes.
            __w.Write("cleditor/jquery.cleditor.css\" /> \r\n        <link rel=\"stylesheet\" type=\"text/cs" +
                    "s\" href=\"");
            
            #line 131 "..\..\helpdesk\client.master"
            __w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            __w.Write("css/bootstrap-select.css?");
            
            #line 131 "..\..\helpdesk\client.master"
            // HtmlEncode keeps characters such as quotes, angle brackets or ampersands in the
            // version text from ending the href attribute early. The same encoding is applied to
            // every version value written in this method.
            __w.Write(System.Web.HttpUtility.HtmlEncode(LS.General.GetWebversion(false)));
            
            #line default
            #line hidden
            __w.Write("\" />\r\n        <link rel=\"stylesheet\" type=\"text/css\" href=\"");
            
            #line 132 "..\..\helpdesk\client.master"
            __w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            __w.Write("css/style.aspx?");
            
            #line 132 "..\..\helpdesk\client.master"
            __w.Write(System.Web.HttpUtility.HtmlEncode(LS.General.GetWebversion(false)));
            
            #line default
            #line hidden
            
            #line 132 "..\..\helpdesk\client.master"
            // After style.aspx? three values are written back to back with no separator: the
            // version, then the modernization flag, then the notifications flag. The bool
            // overloads produce True or False, so version text 7.1 with both flags on gives
            // style.aspx?7.1TrueTrue. Switching either flag changes the URL.
            __w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.ApplicationProperties.IsUiModernizationEnabled()));
            
            #line default
            #line hidden
            
            #line 132 "..\..\helpdesk\client.master"
            __w.Write(System.Web.HttpUtility.HtmlEncode(Ralvorix.FeatureToggles.FeatureTogglesProvider.IsUiNotificationsEnabled));
            
            #line default
            #line hidden
            __w.Write("\" />\r\n        <link rel=\"stylesheet\" type=\"text/css\" href=\"");
            
            #line 133 "..\..\helpdesk\client.master"
            __w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            __w.Write("css/ralvorix/jquery-ui-1.10.1.custom.css?");
            
            #line 133 "..\..\helpdesk\client.master"
            __w.Write(System.Web.HttpUtility.HtmlEncode(LS.General.GetWebversion(false)));
            
            #line default
            #line hidden
            __w.Write("\" />\r\n        <link href=\"");
            
            #line 134 "..\..\helpdesk\client.master"
            __w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            __w.Write("css/tableMultiselect.css\" rel=\"stylesheet\" type=\"text/css\"/>\n        <link re" +
                    "l=\"stylesheet\" type=\"text/css\" href=\"");
            
            #line 135 "..\..\helpdesk\client.master"
            __w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            __w.Write("css/design-tokens.css.aspx?");
            
            #line 135 "..\..\helpdesk\client.master"
            __w.Write(System.Web.HttpUtility.HtmlEncode(LS.General.GetWebversion(false)));
            
            #line default
            #line hidden
            __w.Write("\" />\r\n        <script src=\"");
            
            #line 136 "..\..\helpdesk\client.master"
            __w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            __w.Write("js/jquery-1.9.1.min.js\" type=\"text/javascript\" language=\"javascript\"></script>\r\n  " +
                    "      <script src=\"");
            
            #line 137 "..\..\helpdesk\client.master"
            __w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            __w.Write("js/jquery.browser.min.js\" type=\"text/javascript\"></script>\r\n        <script sr" +
                    "c=\"");
            
            #line 138 "..\..\helpdesk\client.master"
            __w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            __w.Write("cleditor/jquery.cleditor.min.js.aspx?");
            
            #line 138 "..\..\helpdesk\client.master"
            __w.Write(System.Web.HttpUtility.HtmlEncode(LS.General.GetWebversion(false)));
            
            #line default
            #line hidden
            __w.Write("\" type=\"text/javascript\" ></script>\r\n        <script src=\"");
            
            #line 139 "..\..\helpdesk\client.master"
            __w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            __w.Write("js/DragUpload.js\" type=\"text/javascript\"></script>\r\n        <script src=\"");
            
            #line 140 "..\..\helpdesk\client.master"
            __w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            __w.Write("js/jquery.MultiFile.js.aspx?");
            
            #line 140 "..\..\helpdesk\client.master"
            __w.Write(System.Web.HttpUtility.HtmlEncode(LS.General.GetWebversion(false)));
            
            #line default
            #line hidden
            __w.Write("\" type=\"text/javascript\"></script>\r\n        <script src=\"");
            
            #line 141 "..\..\helpdesk\client.master"
            __w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            __w.Write("js/ralvorix.js.aspx?");
            
            #line 141 "..\..\helpdesk\client.master"
            __w.Write(System.Web.HttpUtility.HtmlEncode(LS.General.GetWebversion(false)));
            
            #line default
            #line hidden
            
            #line 141 "..\..\helpdesk\client.master"
            // The main script URL uses the same version-plus-two-flags pattern as style.aspx, then
            // adds lang and dateformat parameters taken from the current user.
            __w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.ApplicationProperties.IsUiModernizationEnabled()));
            
            #line default
            #line hidden
            
            #line 141 "..\..\helpdesk\client.master"
            __w.Write(System.Web.HttpUtility.HtmlEncode(Ralvorix.FeatureToggles.FeatureTogglesProvider.IsUiNotificationsEnabled));
            
            #line default
            #line hidden
            __w.Write("&lang=");
            
            #line 141 "..\..\helpdesk\client.master"
            // The cast writes Lang as a number rather than by name, so a Lang whose numeric value
            // is 3 yields lang=3. The master script in __RenderHead1 uses the same cast without
            // HTML encoding.
            __w.Write(System.Web.HttpUtility.HtmlEncode(((int)(LS.User.Current().Lang))));
            
            #line default
            #line hidden
            __w.Write("&dateformat=");
            
            #line 141 "..\..\helpdesk\client.master"
            // DateFormat sits inside the src attribute here, which is why it is HTML-encoded. The
            // same value is also published to scripts as window.dateFormat by __RenderHead1.
            __w.Write(System.Web.HttpUtility.HtmlEncode(LS.User.Current().DateFormat));
            
            #line default
            #line hidden
            __w.Write("\" type=\"text/javascript\" language=\"javascript\"></script>\r\n        <script src=" +
                    "\"");
            
            #line 142 "..\..\helpdesk\client.master"
            __w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            __w.Write("js/jquery-ui-1.10.1.custom.min.js\" type=\"text/javascript\" language=\"javascript\"" +
                    "></script>\r\n        <script src=\"");
            
            #line 143 "..\..\helpdesk\client.master"
            __w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            __w.Write("js/jquery.dataTables.js\" type=\"text/javascript\" language=\"javascript\"></script>" +
                    " \r\n        <script src=\"");
            
            #line 144 "..\..\helpdesk\client.master"
            __w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            __w.Write("js/jquery.form.min.js\" type=\"text/javascript\"></script>\r\n        <script src=\"");
            
            #line 145 "..\..\helpdesk\client.master"
            __w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            __w.Write("js/TabsV.min.js\" type=\"text/javascript\"></script>\r\n        <script src=\"");
            
            #line 146 "..\..\helpdesk\client.master"
            __w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            __w.Write("js/bootstrap-select.js.aspx?");
            
            #line 146 "..\..\helpdesk\client.master"
            __w.Write(System.Web.HttpUtility.HtmlEncode(LS.General.GetWebversion(false)));
            
            #line default
            #line hidden
            __w.Write("\" type=\"text/javascript\"></script>\r\n        <script src=\"");
            
            #line 147 "..\..\helpdesk\client.master"
            __w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            __w.Write("js/visibility.fallback.js\" type=\"text/javascript\"></script>\r\n        <script sr" +
                    "c=\"");
            
            #line 148 "..\..\helpdesk\client.master"
            __w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            __w.Write("js/visibility.core.js\" type=\"text/javascript\"></script>\r\n        <script src=" +
                    "\"");
            
            #line 149 "..\..\helpdesk\client.master"
            __w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            __w.Write("js/visibility.timers.js\" type=\"text/javascript\"></script>\r\n        <script sr" +
                    "c=\"");
            
            #line 150 "..\..\helpdesk\client.master"
            __w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            __w.Write("js/dateFormat.js\" type=\"text/javascript\"></script>\r\n        <script src=\"");
            
            #line 151 "..\..\helpdesk\client.master"
            __w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            __w.Write("js/jquery.dateFormat.js\" type=\"text/javascript\"></script>\r\n        <script src" +
                    "=\"");
            
            #line 152 "..\..\helpdesk\client.master"
            __w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            __w.Write("js/moment.min.js\" type=\"text/javascript\"></script>\r\n        <script src=\"");
            
            #line 153 "..\..\helpdesk\client.master"
            __w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            __w.Write("js/jquery.numeric.js\" type=\"text/javascript\"></script>\r\n        <script src=\""
                    );
            
            #line 154 "..\..\helpdesk\client.master"
            __w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            __w.Write("js/jquery.validate_1-11-1.js.aspx?");
            
            #line 154 "..\..\helpdesk\client.master"
            __w.Write(System.Web.HttpUtility.HtmlEncode(LS.General.GetWebversion(false)));
            
            #line default
            #line hidden
            __w.Write("\" type=\"text/javascript\" language=\"javascript\"></script>\r\n        <script src=\"" +
                    "");
            
            #line 155 "..\..\helpdesk\client.master"
            __w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            __w.Write("js/Validate-additional-methods-v6.js?");
            
            #line 155 "..\..\helpdesk\client.master"
            __w.Write(System.Web.HttpUtility.HtmlEncode(LS.General.GetWebversion(false)));
            
            #line default
            #line hidden
            __w.Write("\" type=\"text/javascript\"></script>\r\n        <script src=\"");
            
            #line 156 "..\..\helpdesk\client.master"
            __w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            // enums.js is the last script written unconditionally; anything that must load after
            // all shared scripts belongs below it.
            __w.Write("js/enums.js\" type=\"text/javascript\"></script>\n        ");
            
            #line 158 "..\..\helpdesk\client.master"
            // The menu notification script is included only when both the UI modernization flag
            // and the notifications flag are on. __RenderBody1 uses the same pair to choose
            // between the BarTool menu and the legacy indicators, and __RenderHead1 uses its
            // negation for the legacy notificationsInit rows. All three checks must stay in step.
            if ((LS.Utility.ApplicationProperties.IsUiModernizationEnabled() && Ralvorix.FeatureToggles.FeatureTogglesProvider.IsUiNotificationsEnabled)) {
                
                #line default
                #line hidden
                __w.Write("\n            <script src=\"");
                
                #line 159 "..\..\helpdesk\client.master"
                __w.Write(LS.General.PathPrefix());
                
                #line default
                #line hidden
                __w.Write("js/MenuNotifications.js.aspx?");
                
                #line 159 "..\..\helpdesk\client.master"
                // The version query ties this script's URL to the same version value as the other
                // versioned assets.
                __w.Write(System.Web.HttpUtility.HtmlEncode(LS.General.GetWebversion(false)));
                
                #line default
                #line hidden
                __w.Write("\" type=\"text/javascript\"></script>\n        ");
                
                #line 160 "..\..\helpdesk\client.master"
            }
            
            #line default
            #line hidden
        }
        
        /// <summary>
        /// Builds the HeadContent placeholder, which becomes head Controls[3]. The field assignment
        /// and ID come first. The content page's template is then taken from ContentTemplates under
        /// the key HeadContent and instantiated inside the placeholder. When ContentTemplates is
        /// null the lookup is skipped, and the field keeps any template assigned earlier through
        /// Template_HeadContent.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.ContentPlaceHolder __BuildControlHeadContent() {
            System.Web.UI.WebControls.ContentPlaceHolder @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.ContentPlaceHolder();
            
            #line 164 "..\..\helpdesk\client.master"
            this.HeadContent = @__ctrl;
            
            #line default
            #line hidden
            @__ctrl.ID = "HeadContent";
            // Only a non-null ContentTemplates is indexed, which avoids a NullReferenceException
            // for pages that supply no content templates.
            if ((this.ContentTemplates != null)) {
                this.__Template_HeadContent = ((System.Web.UI.ITemplate)(this.ContentTemplates[((object)("HeadContent"))]));
            }
            if ((this.__Template_HeadContent != null)) {
                // The template's controls are created inside this placeholder, so they render
                // exactly where __RenderHead1 calls Controls[3].RenderControl.
                this.InstantiateInContentPlaceHolder(@__ctrl, this.__Template_HeadContent);
            }
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the head element and its four children in a fixed order: X-UA-Compatible meta,
        /// Content-Type meta, the asset placeholder, then HeadContent. __RenderHead1 addresses them
        /// as Controls[0] to Controls[3]. Inserting, removing or reordering a child here requires
        /// the same change to the indexes there, or the wrong control renders in each spot.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.HtmlControls.HtmlHead __BuildControlHead1() {
            System.Web.UI.HtmlControls.HtmlHead @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlHead("head");
            
            #line 128 "..\..\helpdesk\client.master"
            this.Head1 = @__ctrl;
            
            #line default
            #line hidden
            @__ctrl.ID = "Head1";
            System.Web.UI.HtmlControls.HtmlMeta __ctrl2 = this.__BuildControl__control2();
            // AddParsedSubObject appends to the head's Controls collection in call order. Each
            // call below therefore fixes the index the render delegate uses.
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(__ctrl2);
            System.Web.UI.HtmlControls.HtmlMeta __ctrl3 = this.__BuildControl__control3();
            @__parser.AddParsedSubObject(__ctrl3);
            // The asset placeholder becomes Controls[2]. __RenderHead1 renders it before the
            // inline script and before HeadContent, so the shared scripts are in the page before
            // any head markup a content page supplies.
            System.Web.UI.WebControls.PlaceHolder __ctrl4 = this.__BuildControl__control4();
            @__parser.AddParsedSubObject(__ctrl4);
            // HeadContent is added last and becomes Controls[3].
            System.Web.UI.WebControls.ContentPlaceHolder __ctrl5 = this.__BuildControlHeadContent();
            @__parser.AddParsedSubObject(__ctrl5);
            // With a render delegate set, none of the four children renders unless __RenderHead1
            // calls RenderControl on it. A child added here without a matching call in the
            // delegate produces no output.
            @__ctrl.SetRenderMethodDelegate(new System.Web.UI.RenderMethod(this.__RenderHead1));
            return @__ctrl;
        }
        
        /// <summary>
        /// Writes the head in this order: meta and asset children; a script publishing the date
        /// format and upload limit; the HeadContent region; the master stylesheet; optional custom
        /// header styles; the master script; and one script holding the banner prompt, the keyboard
        /// shortcuts and notificationsInit. parameterContainer is the head control, so Controls[n]
        /// follows the order set in __BuildControlHead1. Many branches parse columns of the first
        /// hdheader or hdSettings row with bool.Parse, which throws FormatException for text other
        /// than True or False (case ignored).
        /// </summary>
        private void __RenderHead1(System.Web.UI.HtmlTextWriter __w, System.Web.UI.Control parameterContainer) {
            // Controls[0] to [2] are the two meta tags and the asset placeholder. Rendering them
            // first puts the meta tags at the top of the head, ahead of every script and
            // stylesheet.
            parameterContainer.Controls[0].RenderControl(__w);
            parameterContainer.Controls[1].RenderControl(__w);
            parameterContainer.Controls[2].RenderControl(__w);
            __w.Write("\r\n\r\n    <script type=\"text/javascript\">\r\n        window.dateFormat = \"");
            
            #line 168 "..\..\helpdesk\client.master"
            // The date format goes into a double-quoted JavaScript string that client scripts read
            // as window.dateFormat. The same value also reaches the main script's query string in
            // __Render__control4.
            __w.Write(System.Web.HttpUtility.HtmlEncode(LS.User.Current().DateFormat));
            
            #line default
            #line hidden
            __w.Write("\";\r\n        window.maxFileSize = \'");
            
            #line 169 "..\..\helpdesk\client.master"
            // The section is fetched with an as cast, so a null or differently typed result makes
            // the property access throw. The empty catch swallows that and any other error,
            // leaving nothing between the quotes of window.maxFileSize. MaxRequestLength is the
            // configured request size limit in kilobytes; for example, a setting of 4096 writes
            // '4096'.
            try { __w.Write((System.Configuration.ConfigurationManager.GetSection("system.web/httpRuntime") as System.Web.Configuration.HttpRuntimeSection).MaxRequestLength); } catch { }
            
            #line default
            #line hidden
            __w.Write("\';\r\n    </script>\r\n    ");
            
            #line 171 "..\..\helpdesk\client.master"
            // HeadContent renders after the inline script, so scripts supplied by a content page
            // run after window.dateFormat and window.maxFileSize exist. It renders before the
            // master stylesheet, so Client.master.css rules of equal specificity come later in the
            // cascade and take precedence over head styles from the content page.
            parameterContainer.Controls[3].RenderControl(__w);
            
            #line default
            #line hidden
            __w.Write("\r\n        <link rel=\"stylesheet\" type=\"text/css\" href=\"");
            
            #line 172 "..\..\helpdesk\client.master"
            __w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            // Client.master.css.aspx receives three query values: customheader as 1 or 0,
            // webversion, and newui as True or False.
            __w.Write("css/Client.master.css.aspx?customheader=");
            
            #line 172 "..\..\helpdesk\client.master"
            // customheader is parsed from the first hdheader row; text True writes 1 and False
            // writes 0. The same expression is evaluated again for the master script URL and for
            // the style block below, so each parse can throw independently on bad data.
            __w.Write(bool.Parse(hdheader.Rows[0]["customheader"].ToString()) ? "1" : "0");
            
            #line default
            #line hidden
            __w.Write("&webversion=");
            
            #line 172 "..\..\helpdesk\client.master"
            __w.Write(System.Web.HttpUtility.HtmlEncode(LS.General.GetWebversion(false)));
            
            #line default
            #line hidden
            __w.Write("&newui=");
            
            #line 172 "..\..\helpdesk\client.master"
            __w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.ApplicationProperties.IsUiModernizationEnabled()));
            
            #line default
            #line hidden
            __w.Write("\" />\r\n        ");
            
            #line 173 "..\..\helpdesk\client.master"
            // The inline style block is emitted only for a custom header. It targets .grtop, the
            // wrapper __RenderBody1 writes around the top bar in both layouts, and #hdtitle, the
            // name link written only in the custom layout.
            if (bool.Parse(hdheader.Rows[0]["customheader"].ToString())) {
                
                #line default
                #line hidden
                // Everything written from here to the closing style tag is CSS inside the head.
                // Only the declarations for the chosen background mode, single color or gradient,
                // are included.
                __w.Write("\r\n            <style type=\"text/css\">\r\n                .grtop \r\n            " +
                        "    {\r\n                    ");
                
                #line 176 "..\..\helpdesk\client.master"
                // singlebg True writes one background color from colorbg. Otherwise colorgradient1
                // becomes the plain background-color under the gradient images, and both gradient
                // colors are repeated in each gradient and filter declaration that follows.
                // Changing the gradient means changing every one of those places together.
                if (bool.Parse(hdheader.Rows[0]["singlebg"].ToString())) {
                    
                    #line default
                    #line hidden
                    __w.Write("\r\n                        background-color: ");
                    
                    #line 177 "..\..\helpdesk\client.master"
                    // HtmlEncode takes the column object and writes its string form. A DBNull
                    // column therefore writes nothing, yielding a declaration such as
                    // background-color: ; which the browser discards.
                    __w.Write(System.Web.HttpUtility.HtmlEncode(hdheader.Rows[0]["colorbg"]));
                    
                    #line default
                    #line hidden
                    __w.Write(";\r\n                    ");
                    
                    #line 178 "..\..\helpdesk\client.master"
                } else {
                    
                    #line default
                    #line hidden
                    __w.Write("\r\n                        background-color: ");
                    
                    #line 179 "..\..\helpdesk\client.master"
                    // colorgradient1 serves as the solid background color in gradient mode and as
                    // the start color of each gradient below.
                    __w.Write(System.Web.HttpUtility.HtmlEncode(hdheader.Rows[0]["colorgradient1"]));
                    
                    #line default
                    #line hidden
                    __w.Write(";\r\n                        background-image: -webkit-gradient(linear, left to" +
                            "p, left bottom, from(");
                    
                    #line 180 "..\..\helpdesk\client.master"
                    __w.Write(System.Web.HttpUtility.HtmlEncode(hdheader.Rows[0]["colorgradient1"]));
                    
                    #line default
                    #line hidden
                    __w.Write("), to(");
                    
                    #line 180 "..\..\helpdesk\client.master"
                    __w.Write(System.Web.HttpUtility.HtmlEncode(hdheader.Rows[0]["colorgradient2"]));
                    
                    #line default
                    #line hidden
                    __w.Write(")); /* Chrome, Safari 4+ */\r\n                        background-image: -w" +
                            "ebkit-linear-gradient(top, ");
                    
                    #line 181 "..\..\helpdesk\client.master"
                    __w.Write(System.Web.HttpUtility.HtmlEncode(hdheader.Rows[0]["colorgradient1"]));
                    
                    #line default
                    #line hidden
                    __w.Write(", ");
                    
                    #line 181 "..\..\helpdesk\client.master"
                    __w.Write(System.Web.HttpUtility.HtmlEncode(hdheader.Rows[0]["colorgradient2"]));
                    
                    #line default
                    #line hidden
                    __w.Write("); /* Chrome 10-25, iOS 5+, Safari 5.1+ */\r\n                        backgroun" +
                            "d-image:    -moz-linear-gradient(top, ");
                    
                    #line 182 "..\..\helpdesk\client.master"
                    __w.Write(System.Web.HttpUtility.HtmlEncode(hdheader.Rows[0]["colorgradient1"]));
                    
                    #line default
                    #line hidden
                    __w.Write(", ");
                    
                    #line 182 "..\..\helpdesk\client.master"
                    __w.Write(System.Web.HttpUtility.HtmlEncode(hdheader.Rows[0]["colorgradient2"]));
                    
                    #line default
                    #line hidden
                    __w.Write("); /* Firefox 3.6-15 */\r\n                        background-image:        " +
                            " linear-gradient(to bottom, ");
                    
                    #line 183 "..\..\helpdesk\client.master"
                    __w.Write(System.Web.HttpUtility.HtmlEncode(hdheader.Rows[0]["colorgradient1"]));
                    
                    #line default
                    #line hidden
                    __w.Write(", ");
                    
                    #line 183 "..\..\helpdesk\client.master"
                    __w.Write(System.Web.HttpUtility.HtmlEncode(hdheader.Rows[0]["colorgradient2"]));
                    
                    #line default
                    #line hidden
                    __w.Write("); /* Chrome 26, Firefox 16+, IE 10+, Opera 12.10+ */  \r\n                 " +
                            "       filter:  progid:DXImageTransform.Microsoft.gradient(GradientType=0,s" +
                            "tartColorstr=");
                    
                    #line 184 "..\..\helpdesk\client.master"
                    __w.Write(System.Web.HttpUtility.HtmlEncode(hdheader.Rows[0]["colorgradient1"]));
                    
                    #line default
                    #line hidden
                    __w.Write(", endColorstr=");
                    
                    #line 184 "..\..\helpdesk\client.master"
                    __w.Write(System.Web.HttpUtility.HtmlEncode(hdheader.Rows[0]["colorgradient2"]));
                    
                    #line default
                    #line hidden
                    __w.Write("); /* IE6 & IE7 */\r\n\t                    -ms-filter: \"progid:DXImageTransform.M" +
                            "icrosoft.gradient(GradientType=0,startColorstr=");
                    
                    #line 185 "..\..\helpdesk\client.master"
                    __w.Write(System.Web.HttpUtility.HtmlEncode(hdheader.Rows[0]["colorgradient1"]));
                    
                    #line default
                    #line hidden
                    __w.Write(", endColorstr=");
                    
                    #line 185 "..\..\helpdesk\client.master"
                    __w.Write(System.Web.HttpUtility.HtmlEncode(hdheader.Rows[0]["colorgradient2"]));
                    
                    #line default
                    #line hidden
                    __w.Write(")\"; /* IE8 */\r\n                    ");
                    
                    #line 186 "..\..\helpdesk\client.master"
                }
                
                #line default
                #line hidden
                // This closes the .grtop rule after either background variant. The #hdtitle rules
                // that follow are written in both variants.
                __w.Write("\r\n                }\r\n            \r\n                #hdtitle \r\n          " +
                        "      {\r\n                    color: ");
                
                #line 191 "..\..\helpdesk\client.master"
                // colortext also colors the user name in the custom top bar that __RenderBody1
                // writes, so one setting drives both the title and the name.
                __w.Write(System.Web.HttpUtility.HtmlEncode(hdheader.Rows[0]["colortext"]));
                
                #line default
                #line hidden
                __w.Write(";\r\n                    text-shadow: ");
                
                #line 192 "..\..\helpdesk\client.master"
                // With nameshadow True the declaration becomes text-shadow: 2px 1px #888888.
                // Otherwise the value is empty, leaving text-shadow: ; which browsers drop as
                // invalid, so no shadow applies.
                __w.Write(System.Web.HttpUtility.HtmlEncode(bool.Parse(hdheader.Rows[0]["nameshadow"].ToString()) ? "2px 1px #888888" : ""));
                
                #line default
                #line hidden
                __w.Write(";\r\n                    font-family: ");
                
                #line 193 "..\..\helpdesk\client.master"
                // The font column becomes the title's font-family. A DBNull value writes an empty
                // declaration that the browser ignores.
                __w.Write(System.Web.HttpUtility.HtmlEncode(hdheader.Rows[0]["font"]));
                
                #line default
                #line hidden
                __w.Write("; \r\n                }\r\n            </style>\r\n        ");
                
                #line 196 "..\..\helpdesk\client.master"
            }
            
            #line default
            #line hidden
            // The master script loads after all stylesheets and after HeadContent, so it runs once
            // the shared scripts from the asset placeholder are present.
            __w.Write("\r\n    <script src=\"");
            
            #line 197 "..\..\helpdesk\client.master"
            __w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            __w.Write("js/Client.master.js.aspx?customheader=");
            
            #line 197 "..\..\helpdesk\client.master"
            // Query values passed to Client.master.js.aspx are customheader (1/0), agent (1/0),
            // the user's UserId, the date-time format, the numeric Lang, Application
            // LanguageUpdate, the version and the modernization flag.
            __w.Write(bool.Parse(hdheader.Rows[0]["customheader"].ToString()) ? "1" : "0");
            
            #line default
            #line hidden
            __w.Write("&agent=");
            
            #line 197 "..\..\helpdesk\client.master"
            // IsAgent is evaluated per call. The value here and the ones in the shortcut and
            // notification blocks reflect the same current user.
            __w.Write(LS.User.Current().IsAgent() ? "1" : "0");
            
            #line default
            #line hidden
            __w.Write("&uid=");
            
            #line 197 "..\..\helpdesk\client.master"
            __w.Write(LS.User.Current().UserId);
            
            #line default
            #line hidden
            __w.Write("&dt");
            
            #line 197 "..\..\helpdesk\client.master"
            // UrlEncode is used because the format is a query value. For example, dd/MM/yyyy HH:mm
            // becomes dd%2fMM%2fyyyy+HH%3amm, with space encoded as a plus sign and hex digits in
            // lower case.
            __w.Write(System.Web.HttpUtility.UrlEncode(LS.User.Current().DateTimeFormat));
            
            #line default
            #line hidden
            __w.Write("&lang=");
            
            #line 197 "..\..\helpdesk\client.master"
            // Lang is cast to its numeric value here as well, unencoded, matching the lang
            // parameter in __Render__control4.
            __w.Write(((int)(LS.User.Current().Lang)));
            
            #line default
            #line hidden
            __w.Write("&langupdate=");
            
            #line 197 "..\..\helpdesk\client.master"
            // Application LanguageUpdate must be set before any request renders this master. A
            // null entry makes ToString throw NullReferenceException and stops the page from
            // rendering.
            __w.Write(this.Application["LanguageUpdate"].ToString());
            
            #line default
            #line hidden
            __w.Write("&webversion=");
            
            #line 197 "..\..\helpdesk\client.master"
            __w.Write(System.Web.HttpUtility.HtmlEncode(LS.General.GetWebversion(false)));
            
            #line default
            #line hidden
            __w.Write("&newui=");
            
            #line 197 "..\..\helpdesk\client.master"
            __w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.ApplicationProperties.IsUiModernizationEnabled()));
            
            #line default
            #line hidden
            // The script element opened here holds the document-ready banner logic, the shortcut
            // handlers and notificationsInit. Because they share one script element, a syntax
            // error anywhere in the emitted text prevents all of it from running.
            __w.Write("\" type=\"text/javascript\"></script>\r\n    <script type=\"text/javascript\">\r\n     " +
                    "   $(document).ready(function() {\r\n            ");
            
            #line 199 "..\..\helpdesk\client.master"
            // The banner prompt is written only when Session has no bannershown entry and the
            // Application banner name is non-empty. && short-circuits, so Application banner is
            // read only for sessions without the flag. For those sessions a missing Application
            // entry throws NullReferenceException during rendering.
            if (((this.Session["bannershown"] == null) 
                        && (this.Application["banner"].ToString() != ""))) {
                
                #line default
                #line hidden
                __w.Write("\r\n                $.get(\'");
                
                #line 201 "..\..\helpdesk\client.master"
                // The banner is fetched with $.get from customdata/ under the PathPrefix value,
                // with the Application banner name appended.
                __w.Write(LS.General.PathPrefix());
                
                #line default
                #line hidden
                __w.Write("customdata/");
                
                #line 201 "..\..\helpdesk\client.master"
                __w.Write(this.Application["banner"].ToString());
                
                #line default
                #line hidden
                // The fetched content is shown through CustomConfirmdialog. Confirming posts
                // action=bannershown to HelpdeskActions2.aspx, and declining sends the browser to
                // login.aspx?lo=1. On the server side, the check above keeps emitting this prompt
                // on every render as long as Session has no bannershown entry.
                __w.Write("\', function(data) {\r\n                    CustomConfirmdialog(data, function(c" +
                        "onf) {\r\n                        if (conf) {\r\n                            $.po" +
                        "st(\'");
                
                #line 204 "..\..\helpdesk\client.master"
                __w.Write(LS.General.PathPrefix());
                
                #line default
                #line hidden
                __w.Write("helpdesk/HelpdeskActions2.aspx?action=bannershown\');\r\n                        " +
                        "} else window.location = \'");
                
                #line 205 "..\..\helpdesk\client.master"
                __w.Write(LS.General.PathPrefix());
                
                #line default
                #line hidden
                __w.Write("login.aspx?lo=1\';\r\n                    }, ");
                
                #line 206 "..\..\helpdesk\client.master"
                // The final dialog argument is 3 when the current user's CustomAuth is true and 2
                // otherwise. How CustomConfirmdialog uses it is decided by that client function.
                __w.Write(LS.User.Current().CustomAuth ? "3" : "2");
                
                #line default
                #line hidden
                __w.Write(");\r\n                });\r\n            ");
                
                #line 208 "..\..\helpdesk\client.master"
            }
            
            #line default
            #line hidden
            // This closes the ready handler. The shortcut handlers and notificationsInit below are
            // written at the top level of the same script, not inside the ready callback.
            __w.Write("\r\n        });\r\n\r\n        ");
            
            #line 212 "..\..\helpdesk\client.master"
            // Shortcut handlers are emitted only when the first hdSettings row enables shortcuts,
            // and then only for non-agents or for agents whose Session agentconfig table also
            // enables them. The || short-circuits, so Session agentconfig is read only for agents.
            // For an agent it must hold a DataTable with at least one row, or the cast or row
            // access throws.
            if (bool.Parse(hdSettings.Rows[0]["shortcuts"].ToString())) {
                
                #line default
                #line hidden
                
                #line 214 "..\..\helpdesk\client.master"
                if (((LS.User.Current().IsAgent() == false) 
                            || (LS.User.Current().IsAgent() 
                            && bool.Parse(((System.Data.DataTable)(this.Session["agentconfig"])).Rows[0]["shortcuts"].ToString())))) {
                    
                    #line default
                    #line hidden
                    // The emitted script keeps a page-global shorcutignore flag. Keydown sets it
                    // when a modifier property is true or e.which is one of the listed codes, and
                    // keyup does the same check first. A shortcut body runs only when the flag is
                    // unset, no input, textarea or select has focus, no bootstrap-select is open
                    // and no #DialogLoader exists.
                    __w.Write("\r\n            $(document).on(\'keydown\', \'body\', function(e) {\r\n            " +
                            "    if (e.shiftKey || e.ctrlKey || e.altKey || e.metaKey || e.which == 16 |" +
                            "| e.which == 17 || e.which == 18 || e.which == 91) shorcutignore = true;\r\n  " +
                            "          });\r\n            $(document).on(\'keyup\', \'body\', function(e) " +
                            "{\r\n                if(e.shiftKey || e.ctrlKey || e.altKey || e.metaKey || e.whic" +
                            "h == 16 || e.which == 17 || e.which == 18 || e.which == 91) shorcutignore =" +
                            " true;\r\n                if(!$(\"input,textarea,select\").is(\":focus\") && $(" +
                            "\'.bootstrap-select.open\').length == 0 && $(\'#DialogLoader\').length == 0 &&" +
                            " !shorcutignore) {\r\n                    ");
                    
                    #line 221 "..\..\helpdesk\client.master"
                    // One if block is written per entry in hdshortcuts.Values, comparing e.which
                    // with the entry's Code in quotes. JavaScript loose equality lets the numeric
                    // key code match quoted text such as '65'. The blocks are separate ifs, not
                    // else-ifs, so two entries with the same Code both fire on one key release.
                    foreach (LS.Models.Helpdesk.HDShortcut s in hdshortcuts.Values) {
                        
                        #line default
                        #line hidden
                        __w.Write("\r\n                        if (e.which == \'");
                        
                        #line 222 "..\..\helpdesk\client.master"
                        // Code is written between single quotes inside the comparison, so the
                        // code's text must not itself contain a single quote.
                        __w.Write(s.Code);
                        
                        #line default
                        #line hidden
                        __w.Write("\') {\r\n                            ");
                        
                        #line 223 "..\..\helpdesk\client.master"
                        // ShortcutID picks the JavaScript action placed inside the if. An ID
                        // outside 1 to 11 matches no case, leaving an empty block, so that key
                        // does nothing.
                        switch ((s.ShortcutID)) {
                                case 1:
                            
                            #line default
                            #line hidden
                            // Shortcut 1 navigates to helpdesk/Default.aspx under the path prefix.
                            __w.Write("window.location = \'");
                            
                            #line 224 "..\..\helpdesk\client.master"
                            __w.Write(LS.General.PathPrefix());
                            
                            #line default
                            #line hidden
                            __w.Write("helpdesk/Default.aspx\';");
                            
                            #line 225 "..\..\helpdesk\client.master"
                            break;
                        case 2:
                            
                            #line default
                            #line hidden
                            __w.Write("window.location = \'");
                            
                            #line 226 "..\..\helpdesk\client.master"
                            __w.Write(LS.General.PathPrefix());
                            
                            #line default
                            #line hidden
                            __w.Write("helpdesk/Tickets.aspx?fid=");
                            
                            #line 226 "..\..\helpdesk\client.master"
                            // Shortcut 2 opens Tickets.aspx with fid set to the first element of
                            // GetPrevTabs(), evaluated on the server while this page renders. If
                            // that collection is empty, the indexer throws and rendering of the
                            // whole page fails, not just this shortcut.
                            __w.Write(LS.WS.HelpdeskActions2.GetPrevTabs()[0]);
                            
                            #line default
                            #line hidden
                            __w.Write("\';");
                            
                            #line 227 "..\..\helpdesk\client.master"
                            break;
                        case 3:
                            
                            #line default
                            #line hidden
                            
                            #line 228 "..\..\helpdesk\client.master"
                            // Shortcut 3 navigates to schedule.aspx only for agents. For other
                            // users the case writes nothing, and the if block stays empty.
                            if (LS.User.Current().IsAgent()) {
                                
                                #line default
                                #line hidden
                                __w.Write("\r\n                                                    window.l" +
                                        "ocation = \'");
                                
                                #line 229 "..\..\helpdesk\client.master"
                                __w.Write(LS.General.PathPrefix());
                                
                                #line default
                                #line hidden
                                __w.Write("helpdesk/schedule.aspx\';\r\n                                       " +
                                        "         ");
                                
                                #line 230 "..\..\helpdesk\client.master"
                            }
                            
                            #line default
                            #line hidden
                            
                            #line 230 "..\..\helpdesk\client.master"
                            break;
                        case 4:
                            
                            #line default
                            #line hidden
                            
                            #line 231 "..\..\helpdesk\client.master"
                            // Two server-side checks gate shortcut 4: kbenabled must be True in
                            // hdSettings, and if kbagentonly is True the user must be an agent.
                            // When either check fails the block stays empty. When both pass, the
                            // emitted action navigates to helpdesk/Default.aspx.
                            if (bool.Parse(hdSettings.Rows[0]["kbenabled"].ToString())) {
                                
                                #line default
                                #line hidden
                                
                                #line 233 "..\..\helpdesk\client.master"
                                if (((bool.Parse(hdSettings.Rows[0]["kbagentonly"].ToString()) == false) 
                                            || LS.User.Current().IsAgent())) {
                                    
                                    #line default
                                    #line hidden
                                    __w.Write("\r\n                                                    windo" +
                                            "w.location = \'");
                                    
                                    #line 234 "..\..\helpdesk\client.master"
                                    __w.Write(LS.General.PathPrefix());
                                    
                                    #line default
                                    #line hidden
                                    __w.Write("helpdesk/Default.aspx\';\r\n                                     " +
                                            "           ");
                                    
                                    #line 235 "..\..\helpdesk\client.master"
                                }
                                
                                #line default
                                #line hidden
                                
                                #line 236 "..\..\helpdesk\client.master"
                            }
                            
                            #line default
                            #line hidden
                            
                            #line 236 "..\..\helpdesk\client.master"
                            break;
                        case 5:
                            
                            #line default
                            #line hidden
                            __w.Write("window.location = \'");
                            
                            #line 237 "..\..\helpdesk\client.master"
                            __w.Write(LS.General.PathPrefix());
                            
                            #line default
                            #line hidden
                            __w.Write("helpdesk/NewTicket.aspx?tid=");
                            
                            #line 237 "..\..\helpdesk\client.master"
                            // SessionObjects is cast to a string-keyed dictionary and its
                            // newticket entry unboxed to int. A missing key throws
                            // KeyNotFoundException and a value that is not a boxed int throws
                            // InvalidCastException. Either way, the entire page fails to render,
                            // not just this shortcut.
                            __w.Write(((int)(((System.Collections.Generic.Dictionary<string, object>)(LS.User.Current().SessionObjects))["newticket"])));
                            
                            #line default
                            #line hidden
                            __w.Write("\';");
                            
                            #line 238 "..\..\helpdesk\client.master"
                            break;
                        case 6:
                            
                            #line default
                            #line hidden
                            // Shortcut 6 opens a StandardDialog loading GlobalActions.aspx with
                            // action=shortcutinfo.
                            __w.Write("StandardDialog(\'");
                            
                            #line 239 "..\..\helpdesk\client.master"
                            __w.Write(LS.General.PathPrefix());
                            
                            #line default
                            #line hidden
                            __w.Write("GlobalActions.aspx?action=shortcutinfo\', \'");
                            
                            #line 239 "..\..\helpdesk\client.master"
                            // The Tr.Do result lands inside a single-quoted script string, which
                            // is why TranslationEncoding.JavaScript is passed here while markup
                            // elsewhere passes Html.
                            __w.Write(LS.Tr.Do("Helpdesk shortcuts info", LS.Tr.TranslationEncoding.JavaScript));
                            
                            #line default
                            #line hidden
                            __w.Write("\');");
                            
                            #line 240 "..\..\helpdesk\client.master"
                            break;
                        case 7:
                            
                            #line default
                            #line hidden
                            
                            #line 241 "..\..\helpdesk\client.master"
                            // Shortcut 7 moves to the previous tab. For users with
                            // AllowViewHelpdeskTickets, the emitted script looks for that tab
                            // through .selectedtab's parent element; for others it checks
                            // .selectedtab's own previous sibling. Navigation happens only when a
                            // non-selected tab is found, using the href of its first link.
                            if (LS.User.Current().IsInRole(LS.Enums.Permission.AllowViewHelpdeskTickets)) {
                                
                                #line default
                                #line hidden
                                __w.Write("if($(\'.selectedtab\').parent().prev().find(\'.notselectedtab\').length" +
                                        " > 0) { window.location = $(\'.selectedtab\').parent().prev().find(\'" +
                                        "a:first-child\').attr(\'href\'); } ");
                                
                                #line 242 "..\..\helpdesk\client.master"
                            } else {
                                
                                #line default
                                #line hidden
                                __w.Write("if($(\'.selectedtab\').prev().hasClass(\'notselectedtab\')) { window.l" +
                                        "ocation = $(\'.selectedtab\').prev().find(\'a:first-child\').attr(\'href" +
                                        "\'); } ");
                                
                                #line 243 "..\..\helpdesk\client.master"
                            }
                            
                            #line default
                            #line hidden
                            
                            #line 244 "..\..\helpdesk\client.master"
                            break;
                        case 8:
                            
                            #line default
                            #line hidden
                            
                            #line 245 "..\..\helpdesk\client.master"
                            // Shortcut 8 mirrors shortcut 7 with next() in place of prev(), using
                            // the same split on AllowViewHelpdeskTickets.
                            if (LS.User.Current().IsInRole(LS.Enums.Permission.AllowViewHelpdeskTickets)) {
                                
                                #line default
                                #line hidden
                                __w.Write("if($(\'.selectedtab\').parent().next().find(\'.notselectedtab\').length" +
                                        " > 0) { window.location = $(\'.selectedtab\').parent().next().find(\'" +
                                        "a:first-child\').attr(\'href\'); } ");
                                
                                #line 246 "..\..\helpdesk\client.master"
                            } else {
                                
                                #line default
                                #line hidden
                                __w.Write("if($(\'.selectedtab\').next().hasClass(\'notselectedtab\')) { window.l" +
                                        "ocation = $(\'.selectedtab\').next().find(\'a:first-child\').attr(\'href" +
                                        "\'); } ");
                                
                                #line 247 "..\..\helpdesk\client.master"
                            }
                            
                            #line default
                            #line hidden
                            
                            #line 248 "..\..\helpdesk\client.master"
                            break;
                        case 9:
                            
                            #line default
                            #line hidden
                            // Shortcut 9 simulates a click on #closeticket2. On pages without that
                            // element the jQuery selector matches nothing and the key has no
                            // effect.
                            __w.Write("$(\'#closeticket2\').trigger(\'click\');");
                            
                            #line 249 "..\..\helpdesk\client.master"
                            break;
                        case 10:
                            
                            #line default
                            #line hidden
                            // Shortcut 10 simulates a click on #editticketdetails, with the same
                            // no-op behavior on pages lacking that element.
                            __w.Write("$(\'#editticketdetails\').trigger(\'click\');");
                            
                            #line 250 "..\..\helpdesk\client.master"
                            break;
                        case 11:
                            
                            #line default
                            #line hidden
                            // Shortcut 11 opens the jumptoticket dialog from HelpdeskActions.aspx.
                            // Its callback parses the response as JSON. When Error is falsy it
                            // navigates to ticket.aspx with Emsg as the tid. Otherwise it clears
                            // .verror elements and shows Emsg in the dialog's button pane,
                            // appending to an existing .verror there or prepending a new one, then
                            // returns false.
                            __w.Write("\r\n                                                StandardDialog(\'" +
                                    "");
                            
                            #line 251 "..\..\helpdesk\client.master"
                            __w.Write(LS.General.PathPrefix());
                            
                            #line default
                            #line hidden
                            __w.Write("helpdesk/HelpdeskActions.aspx?action=jumptoticket\', \'");
                            
                            #line 251 "..\..\helpdesk\client.master"
                            __w.Write(LS.Tr.Do("Go to ticket nr", LS.Tr.TranslationEncoding.JavaScript));
                            
                            #line default
                            #line hidden
                            __w.Write("\', function (data) {\r\n                                                    var dat = JSON.parse(data);\r\n                                                    if (!dat.Error) {\r\n                                                        window.location = \'");
                            
                            #line 253 "..\..\helpdesk\client.master"
                            __w.Write(LS.General.PathPrefix());
                            
                            #line default
                            #line hidden
                            __w.Write("helpdesk/ticket.aspx?tid=\' + dat.Emsg;\r\n                                                    }  \r\n                                                    else {\r\n                                                        $(\'.verror\').html(\'\');\r\n                                                        if ($(\'#DialogLoader\').parent().find(\'.ui-dialog-buttonpane .verror\').length > 0) $(\'#DialogLoader\').parent().find(\'.ui-dialog-buttonpane .verror\').html($(\'#DialogLoader\').parent().find(\'.ui-dialog-buttonpane .verror\').html() + \'<span class=\"rred\">\' + dat.Emsg + \'</span>\');\r\n                                                        else $(\'#DialogLoader\').parent().find(\'.ui-dialog-buttonpane\').prepend(\'<div class=\"verror\" style=\"float: left;\" data-cy=\"errormessage\"><span class=\"rred\">\' + dat.Emsg + \'</span><br></div>\');\r\n                                                        return false;\r\n                                                    }\r\n                                                });\r\n                                            ");
                            
                            #line 265 "..\..\helpdesk\client.master"
                            break;
                            }
                            
                            #line default
                            #line hidden
                            // This closes the if block for one shortcut entry. The foreach then
                            // writes the next entry's block.
                            __w.Write("\r\n                        }\r\n                    ");
                            
                            #line 267 "..\..\helpdesk\client.master"
                    }
                    
                    #line default
                    #line hidden
                    // After the entry blocks, the emitted keyup handler schedules shorcutignore to
                    // reset after 1000 ms on every keyup, whether or not a shortcut ran. A
                    // shortcut key released within that second after a modifier is therefore
                    // ignored.
                    __w.Write("\r\n                }\r\n                setTimeout(function() { shorcutignore" +
                            " = false; }, 1000);\r\n            });\r\n        ");
                    
                    #line 271 "..\..\helpdesk\client.master"
                }
                
                #line default
                #line hidden
                
                #line 271 "..\..\helpdesk\client.master"
            }
            
            #line default
            #line hidden
            // notificationsInit is always declared, but its body may be empty. The legacy branch
            // below fills notification rows only when the modernized notification UI is off, and
            // the tab count loop runs for agents in every mode. Both branches require IsAgent, so
            // non-agents get an empty function.
            __w.Write("\r\n\r\n\r\n        function notificationsInit() {\r\n\n            ");
            
            #line 276 "..\..\helpdesk\client.master"
            if ((!LS.Utility.ApplicationProperties.IsUiModernizationEnabled() || !Ralvorix.FeatureToggles.FeatureTogglesProvider.IsUiNotificationsEnabled)) {
                
                #line default
                #line hidden
                
                #line 278 "..\..\helpdesk\client.master"
                // The notification rows are emitted only for agents with at least one cached
                // notification. && short-circuits, so hdcache.Notifications is not touched for
                // other users.
                if (LS.User.Current().IsAgent() && hdcache.Notifications.Count > 0) {
                    
                    #line default
                    #line hidden
                    // var text is declared once and reused by every emitted notification block.
                    // Each block assigns it afresh before appending, so nothing carries over
                    // between rows.
                    __w.Write("\r\n                    var text;\r\n                    ");
                    
                    #line 280 "..\..\helpdesk\client.master"
                    // doneTickets holds ticket ids that have reached a notification made by the
                    // current user. Once an id is in the list, the remaining notifications for
                    // that ticket are skipped.
                    System.Collections.Generic.List<int> doneTickets = new List<int>();
                    string curDate = "";
                    int amount = 1;
                    
                    #line default
                    #line hidden
                    
                    #line 282 "..\..\helpdesk\client.master"
                    // Notifications are copied to a list and sorted newest first by Date, so for
                    // each ticket the latest notification is the first one seen.
                    foreach (LS.Models.Helpdesk.Notification not in hdcache.Notifications.Values.ToList().OrderByDescending(x => x.Date).ToList()) {
                        
                        #line default
                        #line hidden
                        
                        #line 283 "..\..\helpdesk\client.master"
                        // Example, newest first: A on ticket 5 by another user is rendered. B on
                        // ticket 5 by the current user adds 5 to doneTickets and renders nothing.
                        // C on ticket 5 by another user is then skipped. Only the current user's
                        // notifications add ids to doneTickets, so consecutive notifications from
                        // others on one ticket each render until one by the current user is met.
                        if ((amount <= 200 && doneTickets.Contains(not.TicketID) == false)) {
                            
                            #line default
                            #line hidden
                            
                            #line 284 "..\..\helpdesk\client.master"
                            if (not.UserID == LS.User.Current().UserId) {
                                
                                #line default
                                #line hidden
                                
                                #line 285 "..\..\helpdesk\client.master"
                                doneTickets.Add(not.TicketID);
                                
                                #line default
                                #line hidden
                                
                                #line 286 "..\..\helpdesk\client.master"
                            } else {
                                
                                #line default
                                #line hidden
                                // The emitted code builds one table row per rendered notification,
                                // which is then appended to #notificationsdiv table tbody.
                                __w.Write("\r\n                        var noti = JSON.parse(\"");
                                
                                #line 287 "..\..\helpdesk\client.master"
                                // The notification is serialized to JSON and then
                                // JavaScript-string-encoded, so quotes and backslashes survive
                                // inside the double-quoted literal. JSON.parse in the browser
                                // recovers the object, and noti then feeds makeTicketHistoryItem.
                                __w.Write(System.Web.HttpUtility.JavaScriptStringEncode(Newtonsoft.Json.JsonConvert.SerializeObject(not)));
                                
                                #line default
                                #line hidden
                                __w.Write("\");\r\n                        var tr = $(\'<tr class=\"popup\" rel=\"h" +
                                        "di||");
                                
                                #line 288 "..\..\helpdesk\client.master"
                                // The ticket id is written three ways: into rel as hdi|| plus the
                                // id, into data-tid, and into the Ticket.aspx link and title
                                // below.
                                __w.Write(not.TicketID);
                                
                                #line default
                                #line hidden
                                __w.Write("\" data-tid=\"");
                                
                                #line 288 "..\..\helpdesk\client.master"
                                __w.Write(not.TicketID);
                                
                                #line default
                                #line hidden
                                __w.Write("\"><td valign=\"top\"><img alt=\"\" src=\"");
                                
                                #line 288 "..\..\helpdesk\client.master"
                                __w.Write(LS.General.PathPrefix());
                                
                                #line default
                                #line hidden
                                // Markup inside these single-quoted script strings writes closing
                                // slashes as \/, for example <\/td>. This keeps the sequence </
                                // out of the script text so it cannot end the enclosing script
                                // element early.
                                __w.Write("images/notification.png\" align=\"top\" style=\"margin: 1px 7px 7px; visibility: hid" +
                                        "den;\"\\/><br\\/><img title=\"clear\" alt=\"\" src=\"");
                                
                                #line 288 "..\..\helpdesk\client.master"
                                __w.Write(LS.General.PathPrefix());
                                
                                #line default
                                #line hidden
                                // The tick image carries the notificationcheck class, the hook
                                // client scripts can use to clear one notification.
                                __w.Write("images/tick.png\" class=\"notificationcheck btn\" align=\"top\" style=\"margin: 1" +
                                        "px 7px 7px;\"\\/><\\/td><\\/tr>\');\r\n                        text = \'<" +
                                        "td width=\"100%\"><a class=\"stoppropagation\" style=\"display: block;\"" +
                                        " href=\"");
                                
                                #line 289 "..\..\helpdesk\client.master"
                                __w.Write(LS.General.PathPrefix());
                                
                                #line default
                                #line hidden
                                __w.Write("helpdesk/Ticket.aspx?tid=");
                                
                                #line 289 "..\..\helpdesk\client.master"
                                __w.Write(not.TicketID);
                                
                                #line default
                                #line hidden
                                __w.Write("\"><div><b class=\"notificationtitle\" style=\"margin-bottom: 4px;\"\">#");
                                
                                #line 289 "..\..\helpdesk\client.master"
                                __w.Write(not.TicketID);
                                
                                #line default
                                #line hidden
                                __w.Write(": ");
                                
                                #line 289 "..\..\helpdesk\client.master"
                                // The subject is HTML-encoded because the script inserts it as
                                // markup, then JavaScript-encoded because it sits inside a
                                // single-quoted string. The browser first unescapes the string and
                                // then parses the result as HTML.
                                __w.Write(System.Web.HttpUtility.JavaScriptStringEncode(System.Web.HttpUtility.HtmlEncode(not.Subject)));
                                
                                #line default
                                #line hidden
                                // makeTicketHistoryItem is a client-side function that receives
                                // fields of the parsed noti object. It must already be defined
                                // when notificationsInit runs.
                                __w.Write("<\\/b><\\/div><div>\';\r\n                        text += makeTicketHistoryItem(n" +
                                        "oti.TypeID, noti.Action, noti.ActionName, noti.Type, noti.IconColor," +
                                        " \'\', \'\', noti.RuleName);\r\n                        text += \'<\\/div" +
                                        "><div class=\"notificationhistoryid\">");
                                
                                #line 291 "..\..\helpdesk\client.master"
                                // HistoryID goes into a div with class notificationhistoryid
                                // inside the row's markup.
                                __w.Write(not.HistoryID);
                                
                                #line default
                                #line hidden
                                __w.Write("<\\/div>\';            \r\n                        tr.append(text + \'<div>\' + ((");
                                
                                #line 292 "..\..\helpdesk\client.master"
                                // TypeID is written as a bare number and compared in the browser
                                // with historyType.DispatcherRuleApplied. For that type the
                                // by-name part is omitted; otherwise the Tr.Do result and the
                                // JavaScript-encoded Name are appended.
                                __w.Write(not.TypeID);
                                
                                #line default
                                #line hidden
                                __w.Write(" == historyType.DispatcherRuleApplied ? \'\' : \' \' + htmlEncode(\'");
                                
                                #line 292 "..\..\helpdesk\client.master"
                                __w.Write(LS.Tr.Do("by", LS.Tr.TranslationEncoding.JavaScript));
                                
                                #line default
                                #line hidden
                                __w.Write("\') + \' <b>");
                                
                                #line 292 "..\..\helpdesk\client.master"
                                __w.Write(System.Web.HttpUtility.JavaScriptStringEncode(not.Name));
                                
                                #line default
                                #line hidden
                                __w.Write("<\\/b>\') + \'<\\/div><div style=\"font-size: 11px;\">@");
                                
                                #line 292 "..\..\helpdesk\client.master"
                                // The date uses the user's DateTimeFormat under the invariant
                                // culture, so a pattern with MMM writes English month
                                // abbreviations whatever the server culture. The unassigned list
                                // in __RenderBody1 instead formats with the thread's current
                                // culture.
                                __w.Write(curDate == "" ? not.Date.ToString(LS.User.Current().DateTimeFormat, System.Globalization.CultureInfo.InvariantCulture) : curDate);
                                
                                #line default
                                #line hidden
                                // Rows are appended into the notifications table that
                                // __RenderBody1 writes with an empty body when there are
                                // notifications. If notificationsInit is not called in the
                                // browser, that table stays empty.
                                __w.Write("<\\/div><\\/a><\\/td>\') + \'<\\/div>\');\r\n                        $(\'#n" +
                                        "otificationsdiv table tbody\').append(tr);\r\n                    ");
                                
                                #line 293 "..\..\helpdesk\client.master"
                            }
                            
                            #line default
                            #line hidden
                            
                            #line 294 "..\..\helpdesk\client.master"
                        }
                        
                        #line default
                        #line hidden
                        
                        #line 295 "..\..\helpdesk\client.master"
                    }
                    
                    #line default
                    #line hidden
                    
                    #line 296 "..\..\helpdesk\client.master"
                }
                
                #line default
                #line hidden
                
                #line 297 "..\..\helpdesk\client.master"
            }
            
            #line default
            #line hidden
            
            #line 298 "..\..\helpdesk\client.master"
            // Tab counts are written for agents in both UI modes. Each TabTicketCount entry yields
            // one script block aimed at the element whose id is filtertab followed by the entry's
            // Key.
            if (LS.User.Current().IsAgent()) {
                
                #line default
                #line hidden
                
                #line 299 "..\..\helpdesk\client.master"
                foreach (var tabTicketCount in @hdcache.TabTicketCount) {
                    
                    #line default
                    #line hidden
                    __w.Write("\r\n                if($(\'#filtertab");
                    
                    #line 300 "..\..\helpdesk\client.master"
                    // The emitted block does nothing when no #filtertab element with that Key
                    // exists, or when that tab's parent has the selectedtab class.
                    __w.Write(tabTicketCount.Key);
                    
                    #line default
                    #line hidden
                    __w.Write("\').length > 0) if(!$(\'#filtertab");
                    
                    #line 300 "..\..\helpdesk\client.master"
                    __w.Write(tabTicketCount.Key);
                    
                    #line default
                    #line hidden
                    __w.Write("\').parent().hasClass(\'selectedtab\')) {\r\n                    if ($(\'#filterta" +
                            "b");
                    
                    #line 301 "..\..\helpdesk\client.master"
                    __w.Write(tabTicketCount.Key);
                    
                    #line default
                    #line hidden
                    __w.Write(" .otherfilteramount\').length === 0) {\r\n                        if(!$(\'#filt" +
                            "ertab");
                    
                    #line 302 "..\..\helpdesk\client.master"
                    __w.Write(tabTicketCount.Key);
                    
                    #line default
                    #line hidden
                    __w.Write("\').parent().hasClass(\'selectedtab\')) $(\'#filtertab");
                    
                    #line 302 "..\..\helpdesk\client.master"
                    __w.Write(tabTicketCount.Key);
                    
                    #line default
                    #line hidden
                    __w.Write("\').append(\'<span class=\"otherfilteramount\"> (");
                    
                    #line 302 "..\..\helpdesk\client.master"
                    // When the tab has no .otherfilteramount span yet, one is appended showing
                    // Value in parentheses, such as (12).
                    __w.Write(tabTicketCount.Value);
                    
                    #line default
                    #line hidden
                    __w.Write(")</span>\');\r\n                    }\r\n                    else {\r\n     " +
                            "                   var total = parseInt($(\'#filtertab");
                    
                    #line 305 "..\..\helpdesk\client.master"
                    // When the span exists, the old count is parsed from its text after stripping
                    // the parentheses, and any earlier change span is removed. The difference
                    // Value minus the old count is then shown if non-zero. Example: span (7) with
                    // Value 10 gives +3; Value 5 gives -2, the minus coming from the number
                    // itself; Value 7 adds nothing. The span's own number is left unchanged.
                    __w.Write(tabTicketCount.Key);
                    
                    #line default
                    #line hidden
                    __w.Write(" .otherfilteramount\').html().replace(\'(\', \'\').replace(\')\', \'\'));\r\n           " +
                            "             $(\'#filtertab");
                    
                    #line 306 "..\..\helpdesk\client.master"
                    __w.Write(tabTicketCount.Key);
                    
                    #line default
                    #line hidden
                    __w.Write(" .otherfilteramountchange\').remove();\r\n                        var addage = p" +
                            "arseInt(\'");
                    
                    #line 307 "..\..\helpdesk\client.master"
                    __w.Write(tabTicketCount.Value);
                    
                    #line default
                    #line hidden
                    __w.Write("\') - total;\r\n                        if (addage != 0) $(\'#filtertab");
                    
                    #line 308 "..\..\helpdesk\client.master"
                    __w.Write(tabTicketCount.Key);
                    
                    #line default
                    #line hidden
                    __w.Write("\').append(\'<span class=\"otherfilteramountchange\"> \' + (addage > 0 ? \'+\' : \'\') + add" +
                            "age + \'</span>\');\r\n                    }\r\n                }\r\n        ");
                    
                    #line 311 "..\..\helpdesk\client.master"
                }
                
                #line default
                #line hidden
                
                #line 312 "..\..\helpdesk\client.master"
            }
            
            #line default
            #line hidden
            // This closes notificationsInit and the script element opened before the banner logic.
            __w.Write("\r\n    }\r\n    </script>\r\n    ");
            
            #line 315 "..\..\helpdesk\client.master"
        }
        
        /// <summary>
        /// Builds the MainContent placeholder, the single child of the server form. It uses the
        /// same template lookup and instantiation rules as __BuildControlHeadContent, under the
        /// MainContent key, so the content page's main controls end up inside the form.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.ContentPlaceHolder __BuildControlMainContent() {
            System.Web.UI.WebControls.ContentPlaceHolder @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.ContentPlaceHolder();
            
            #line 364 "..\..\helpdesk\client.master"
            this.MainContent = @__ctrl;
            
            #line default
            #line hidden
            @__ctrl.ID = "MainContent";
            if ((this.ContentTemplates != null)) {
                // When ContentTemplates is null the lookup is skipped, and the field keeps
                // whatever Template_MainContent was given.
                this.__Template_MainContent = ((System.Web.UI.ITemplate)(this.ContentTemplates[((object)("MainContent"))]));
            }
            if ((this.__Template_MainContent != null)) {
                // The template's controls are instantiated inside the placeholder; with no
                // template the placeholder stays empty and the form shows only the CSRF markup and
                // the #load block.
                this.InstantiateInContentPlaceHolder(@__ctrl, this.__Template_MainContent);
            }
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the server form with MainContent as its only child, Controls[0], plus a render
        /// delegate. Adding another child here means updating the index used in __Renderserverform.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.HtmlControls.HtmlForm __BuildControlserverform() {
            System.Web.UI.HtmlControls.HtmlForm @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlForm();
            
            #line 362 "..\..\helpdesk\client.master"
            this.serverform = @__ctrl;
            
            #line default
            #line hidden
            @__ctrl.ID = "serverform";
            @__ctrl.Name = "serverform";
            System.Web.UI.WebControls.ContentPlaceHolder __ctrl6 = this.__BuildControlMainContent();
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(__ctrl6);
            // With the delegate set, MainContent renders only through the explicit RenderControl
            // call in __Renderserverform.
            @__ctrl.SetRenderMethodDelegate(new System.Web.UI.RenderMethod(this.__Renderserverform));
            return @__ctrl;
        }
        
        /// <summary>
        /// Writes the inside of the form in this order: the markup from GetCsrfHtml, then the
        /// MainContent region, then the #load block. Placing the GetCsrfHtml output inside the form
        /// puts it ahead of all content page controls in the same form element.
        /// </summary>
        private void __Renderserverform(System.Web.UI.HtmlTextWriter __w, System.Web.UI.Control parameterContainer) {
            __w.Write("\r\n    ");
            
            #line 363 "..\..\helpdesk\client.master"
            __w.Write(LS.General.GetCsrfHtml());
            
            #line default
            #line hidden
            __w.Write("\r\n    ");
            
            #line 364 "..\..\helpdesk\client.master"
            // Controls[0] is the MainContent placeholder added in __BuildControlserverform.
            parameterContainer.Controls[0].RenderControl(__w);
            
            #line default
            #line hidden
            // The #load block with its arrow and ac children is written after the main content on
            // every page that uses this master.
            __w.Write("\r\n\r\n    <div id=\"load\">\r\n        <div id=\"arrow\"></div>\r\n        <div id=\"ac" +
                    "\"></div>\r\n    </div>\r\n");
        }
        
        /// <summary>
        /// Builds the body element with the server form as its only child, Controls[0].
        /// __RenderBody1 writes all other body markup around that child.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.HtmlControls.HtmlGenericControl __BuildControlBody1() {
            System.Web.UI.HtmlControls.HtmlGenericControl @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlGenericControl("body");
            
            #line 359 "..\..\helpdesk\client.master"
            this.Body1 = @__ctrl;
            
            #line default
            #line hidden
            @__ctrl.ID = "Body1";
            System.Web.UI.HtmlControls.HtmlForm __ctrl7 = this.__BuildControlserverform();
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(__ctrl7);
            // As with the head, the render delegate decides where the form appears; without its
            // RenderControl call in __RenderBody1 the form and all content page controls would be
            // missing.
            @__ctrl.SetRenderMethodDelegate(new System.Web.UI.RenderMethod(this.__RenderBody1));
            return @__ctrl;
        }
        
        /// <summary>
        /// Writes the page body. It emits the .grtop top bar in one of two layouts chosen by the
        /// customheader column, the server form, hidden popup containers, the legacy agent
        /// dropdowns, a hidden snooze template and the inactive-agent notice. The two top-bar
        /// layouts repeat the same indicator, avatar and menu logic with different styling, so a
        /// behavior change in one generally needs the same change in the other.
        /// </summary>
        private void __RenderBody1(System.Web.UI.HtmlTextWriter __w, System.Web.UI.Control parameterContainer) {
            // #minwidth opens here and closes after the server form, so the top bar and the main
            // content share that wrapper.
            __w.Write("\r\n    <div id=\"minwidth\">\r\n<div class=\"grtop\">\r\n    ");
            
            #line 326 "..\..\helpdesk\client.master"
            // customheader True selects the layout styled from hdheader columns and hdlogo. The
            // else branch uses fixed colors and images/logo.png.
            if (bool.Parse(hdheader.Rows[0]["customheader"].ToString())) {
                
                #line default
                #line hidden
                __w.Write("\r\n        <div class=\"topbar\" style=\"background-repeat: repeat-x; height: ");
                
                #line 327 "..\..\helpdesk\client.master"
                // The bar height comes from GetMenuHeight and is encoded before going into the
                // style attribute; both layouts use the same call.
                __w.Write(System.Web.HttpUtility.HtmlEncode(LS.General.GetMenuHeight()));
                
                #line default
                #line hidden
                __w.Write("px;\">\r\n            <div style=\"float:left;\" class=\"hidem\">\r\n                <a " +
                        "id=\"hdlogo\" href=\"");
                
                #line 329 "..\..\helpdesk\client.master"
                // In the custom layout the logo link goes to helpdesk/Default.aspx; the default
                // layout's logo links to Default.aspx at the prefix root instead.
                __w.Write(LS.General.PathPrefix());
                
                #line default
                #line hidden
                __w.Write("helpdesk/Default.aspx\">\r\n                    ");
                
                #line 330 "..\..\helpdesk\client.master"
                // The logo image is written only when hdlogo is non-empty. Its src is
                // ../helpdesk/logo/ plus hdlogo, a path relative to the current page rather than
                // one built from PathPrefix.
                if (hdlogo != "") {
                    
                    #line default
                    #line hidden
                    __w.Write("\r\n                        <img src=\"");
                    
                    #line 331 "..\..\helpdesk\client.master"
                    __w.Write(System.Web.HttpUtility.HtmlEncode(("../helpdesk/logo/" + hdlogo)));
                    
                    #line default
                    #line hidden
                    __w.Write("\" alt=\"\"/>\r\n                    ");
                    
                    #line 332 "..\..\helpdesk\client.master"
                }
                
                #line default
                #line hidden
                __w.Write("\r\n                </a>\r\n                ");
                
                #line 334 "..\..\helpdesk\client.master"
                // With showname True, the name column becomes a link with id hdtitle. That is the
                // element the custom style block in __RenderHead1 colors, shadows and sets the
                // font for.
                if (bool.Parse(hdheader.Rows[0]["showname"].ToString())) {
                    
                    #line default
                    #line hidden
                    __w.Write("\r\n                    <a id=\"hdtitle\" href=\"");
                    
                    #line 335 "..\..\helpdesk\client.master"
                    __w.Write(System.Web.HttpUtility.HtmlEncode(LS.General.PathPrefix()));
                    
                    #line default
                    #line hidden
                    __w.Write("helpdesk/\">");
                    
                    #line 335 "..\..\helpdesk\client.master"
                    __w.Write(System.Web.HttpUtility.HtmlEncode(hdheader.Rows[0]["name"]));
                    
                    #line default
                    #line hidden
                    __w.Write("</a>\r\n                ");
                    
                    #line 336 "..\..\helpdesk\client.master"
                }
                
                #line default
                #line hidden
                __w.Write("\r\n            </div>\r\n        \r\n            <div style=\"position: absolute" +
                        "; right: 5px; top: 0px; padding-top:6px;padding-right:5px;\">\r\n                ");
                
                #line 339 "..\..\helpdesk\client.master"
                // Legacy indicators appear only when the modernized notification UI is off and the
                // user is an agent. Each count span gets display: none when its count is zero and
                // shows the count otherwise. For example, 3 unassigned tickets shows 3, while 0
                // leaves an empty hidden span.
                if ((!LS.Utility.ApplicationProperties.IsUiModernizationEnabled() || !Ralvorix.FeatureToggles.FeatureTogglesProvider.IsUiNotificationsEnabled)) {
                    
                    #line default
                    #line hidden
                    
                    #line 340 "..\..\helpdesk\client.master"
                    if (LS.User.Current().IsAgent()) {
                        
                        #line default
                        #line hidden
                        __w.Write("\r\n                        <div style=\"display: inline-block; margin-top" +
                                ": 8px; margin-right: 25px;\" id=\"unassignedtickets\">\r\n                     " +
                                "       <a href=\"#\" class=\"unassignedtickets\" style=\"opacity: 0.7; color" +
                                ": #ffffff;\"><img alt=\"unassignedtickets\" src=\"");
                        
                        #line 341 "..\..\helpdesk\client.master"
                        __w.Write(LS.General.PathPrefix());
                        
                        #line default
                        #line hidden
                        __w.Write("images/full-star.png\" align=\"absbottom\" width=\"16\" height=\"16\"/><span ");
                        
                        #line 341 "..\..\helpdesk\client.master"
                        // Unassigned, notifications and event counts all follow the same pattern:
                        // the style test and the text test read Count separately, so both reflect
                        // the cache at render time.
                        if ((hdcache.Unassigned.Count == 0)) {
                            
                            #line default
                            #line hidden
                            __w.Write("style=\"display: none;\"");
                            
                            #line 341 "..\..\helpdesk\client.master"
                        }
                        
                        #line default
                        #line hidden
                        __w.Write(">");
                        
                        #line 341 "..\..\helpdesk\client.master"
                        __w.Write(hdcache.Unassigned.Count > 0 ? hdcache.Unassigned.Count.ToString() : "");
                        
                        #line default
                        #line hidden
                        __w.Write("</span></a>\r\n                        </div>\r\n                       " +
                                " <div style=\"display: inline-block; margin-top: 8px; margin-right: 25px;\" " +
                                "id=\"notifications\">\r\n                            <a href=\"#\" class=\"n" +
                                "otifications\" style=\"opacity: 0.7;\"><img alt=\"notifications\" src=\"");
                        
                        #line 344 "..\..\helpdesk\client.master"
                        __w.Write(LS.General.PathPrefix());
                        
                        #line default
                        #line hidden
                        __w.Write("images/notification.png\" align=\"absbottom\" width=\"16\" height=\"16\"/><span ");
                        
                        #line 344 "..\..\helpdesk\client.master"
                        if ((hdcache.Notifications.Count == 0)) {
                            
                            #line default
                            #line hidden
                            __w.Write("style=\"display: none;\"");
                            
                            #line 344 "..\..\helpdesk\client.master"
                        }
                        
                        #line default
                        #line hidden
                        __w.Write(">");
                        
                        #line 344 "..\..\helpdesk\client.master"
                        __w.Write(hdcache.Notifications.Count > 0 ? hdcache.Notifications.Count.ToString() : "");
                        
                        #line default
                        #line hidden
                        __w.Write("</span></a>\r\n                        </div>\r\n                        ");
                        
                        #line 346 "..\..\helpdesk\client.master"
                        // The events indicator requires the HelpdeskAgent permission. Without it,
                        // an empty hidden div with the same eventreminders id is written, so that
                        // id still exists in the page.
                        if (LS.User.Current().IsInRole(LS.Enums.Permission.HelpdeskAgent)) {
                            
                            #line default
                            #line hidden
                            __w.Write("\r\n                            <div style=\"display: inline-block; mar" +
                                    "gin-top: 8px; margin-right: 9px;\" id=\"eventreminders\">\r\n             " +
                                    "                   <a href=\"#\" class=\"eventreminders\" style=\"opacit" +
                                    "y: 0.7; color: #ffffff;\"><img alt=\"tasks\" src=\"");
                            
                            #line 347 "..\..\helpdesk\client.master"
                            __w.Write(LS.General.PathPrefix());
                            
                            #line default
                            #line hidden
                            __w.Write("images/date.png\" align=\"absbottom\"/><span ");
                            
                            #line 347 "..\..\helpdesk\client.master"
                            if ((hdcache.EventReminders.Count == 0)) {
                                
                                #line default
                                #line hidden
                                __w.Write("style=\"display: none;\"");
                                
                                #line 347 "..\..\helpdesk\client.master"
                            }
                            
                            #line default
                            #line hidden
                            __w.Write(">");
                            
                            #line 347 "..\..\helpdesk\client.master"
                            __w.Write(hdcache.EventReminders.Count > 0 ? hdcache.EventReminders.Count.ToString() : "");
                            
                            #line default
                            #line hidden
                            __w.Write("</span></a>\r\n                            </div>\r\n                  " +
                                    "      ");
                            
                            #line 349 "..\..\helpdesk\client.master"
                        } else {
                            
                            #line default
                            #line hidden
                            __w.Write("\r\n                            <div style=\"display: none; margin-to" +
                                    "p: 8px; margin-right: 9px; visibility: hidden;\" id=\"eventreminders\"></d" +
                                    "iv>\r\n                        ");
                            
                            #line 351 "..\..\helpdesk\client.master"
                        }
                        
                        #line default
                        #line hidden
                        
                        #line 352 "..\..\helpdesk\client.master"
                    }
                    
                    #line default
                    #line hidden
                    
                    #line 353 "..\..\helpdesk\client.master"
                }
                
                #line default
                #line hidden
                __w.Write("\r\n                <div style=\"display: inline-block;");
                
                #line 354 "..\..\helpdesk\client.master"
                // When the notifications flag is on, the avatar block floats right. This check
                // reads only that flag, not the modernization flag.
                if (Ralvorix.FeatureToggles.FeatureTogglesProvider.IsUiNotificationsEnabled) {
                    
                    #line default
                    #line hidden
                    __w.Write("float: right;");
                    
                    #line 354 "..\..\helpdesk\client.master"
                }
                
                #line default
                #line hidden
                __w.Write("\">\r\n                    <img src=\"");
                
                #line 355 "..\..\helpdesk\client.master"
                __w.Write(LS.General.PathPrefix());
                
                #line default
                #line hidden
                __w.Write("Thumbnail.aspx?user=");
                
                #line 355 "..\..\helpdesk\client.master"
                // Username and domain are URL-encoded as query values. The separators are written
                // as &amp; because the URL sits in an HTML attribute, and the browser decodes them
                // back to &. The GetUserImageVersion result follows the last separator and becomes
                // part of the query string.
                __w.Write(System.Web.HttpUtility.UrlEncode(user.Rows[0]["username"].ToString()));
                
                #line default
                #line hidden
                __w.Write("&amp;domain=");
                
                #line 355 "..\..\helpdesk\client.master"
                __w.Write(System.Web.HttpUtility.UrlEncode(user.Rows[0]["userdomain"].ToString()));
                
                #line default
                #line hidden
                __w.Write("&amp;size=22&amp;");
                
                #line 355 "..\..\helpdesk\client.master"
                __w.Write(LS.WS.HelpdeskActions.GetUserImageVersion("", user.Rows[0]["userdomain"].ToString(), user.Rows[0]["username"].ToString()));
                
                #line default
                #line hidden
                __w.Write("\" width=\"22\" height=\"22\" class=\"avatar\" style=\"float: left;\"/>\r\n            " +
                        "        ");
                
                #line 356 "..\..\helpdesk\client.master"
                // The inactive marker needs disablehelpdesk False in Application hdsetup and the
                // current user's Inactive set. The direct (bool) cast throws InvalidCastException
                // if the column holds DBNull or a non-bool value, and a missing hdsetup entry
                // throws NullReferenceException at the Rows access.
                if ((!(bool)(((System.Data.DataTable)(this.Application["hdsetup"])).Rows[0]["disablehelpdesk"]) 
                            && LS.User.Current().Inactive)) {
                    
                    #line default
                    #line hidden
                    __w.Write("\r\n                        <span style=\"position: relative; float: left;\"><" +
                            "img alt=\"I\" title=\"");
                    
                    #line 357 "..\..\helpdesk\client.master"
                    __w.Write(LS.Tr.Do("Inactive helpdesk agent", LS.Tr.TranslationEncoding.Html));
                    
                    #line default
                    #line hidden
                    __w.Write("\" src=\"");
                    
                    #line 357 "..\..\helpdesk\client.master"
                    __w.Write(LS.General.PathPrefix());
                    
                    #line default
                    #line hidden
                    __w.Write("images/crossover_red.png\" style=\"position: absolute; left: -24px; top: 0px;\" width" +
                            "=\"24\" height=\"24\"/></span>    \r\n                    ");
                    
                    #line 358 "..\..\helpdesk\client.master"
                }
                
                #line default
                #line hidden
                __w.Write("\r\n                    <div style=\"float:left;margin-left:4px;padding-top:6px;\"> " +
                        "\r\n                        <span style=\"color: ");
                
                #line 360 "..\..\helpdesk\client.master"
                // The custom layout colors the name with colortext and shows the current user's
                // Displayname. The default layout uses a fixed color and reads the name column
                // from the first row of user.
                __w.Write(System.Web.HttpUtility.HtmlEncode(hdheader.Rows[0]["colortext"]));
                
                #line default
                #line hidden
                __w.Write("; float: left;\" id=\"menuUsername\"><b>");
                
                #line 360 "..\..\helpdesk\client.master"
                __w.Write(System.Web.HttpUtility.HtmlEncode(LS.User.Current().Displayname));
                
                #line default
                #line hidden
                __w.Write("</b></span>\r\n                        <a id=\"userdetails\" class=\"btn\" href=\"#\"" +
                        "><img width=\"18\" height=\"18\" alt=\"\" src=\"");
                
                #line 361 "..\..\helpdesk\client.master"
                __w.Write(LS.General.PathPrefix());
                
                #line default
                #line hidden
                __w.Write("images/gearb24.png\" align=\"absbottom\"/>&nbsp;<span class=\"unicodefont\">&#x25BE;" +
                        "</span></a>\r\n                    </div>\r\n                </div>\n                " +
                        "");
                
                #line 364 "..\..\helpdesk\client.master"
                // With both flags on, the BarTool container is written in place of the legacy
                // indicators. Server.Execute runs MenuNotifications.aspx within this request at
                // this point of rendering.
                if ((LS.Utility.ApplicationProperties.IsUiModernizationEnabled() && Ralvorix.FeatureToggles.FeatureTogglesProvider.IsUiNotificationsEnabled)) {
                    
                    #line default
                    #line hidden
                    __w.Write("\n                    <div id=\"BarTool\" style=\"float: right; margin-right: 10" +
                            "px;\">\r\n                        ");
                    
                    #line 366 "..\..\helpdesk\client.master"
                    this.Server.Execute(LS.General.PathPrefix() + "MainMaster/MenuNotifications.aspx");
                    
                    #line default
                    #line hidden
                    __w.Write("\r\n                    </div>\n                ");
                    
                    #line 368 "..\..\helpdesk\client.master"
                }
                
                #line default
                #line hidden
                __w.Write("\r\n            </div>\r\n        </div>\r\n    ");
                
                #line 371 "..\..\helpdesk\client.master"
            }
            else {
                
                #line default
                #line hidden
                // Default layout: a fixed dark background and the stock logo. Indicator logic
                // matches the custom branch, but non-empty count spans get margin-left: 1px.
                __w.Write("\r\n        <div class=\"topbar\" style=\"background: #222831; height: ");
                
                #line 372 "..\..\helpdesk\client.master"
                __w.Write(System.Web.HttpUtility.HtmlEncode(LS.General.GetMenuHeight()));
                
                #line default
                #line hidden
                __w.Write("px;\">\r\n            <div style=\"float:left;width:174px;\" class=\"hidem\">\r\n      " +
                        "          <a href=\"");
                
                #line 374 "..\..\helpdesk\client.master"
                __w.Write(LS.General.PathPrefix());
                
                #line default
                #line hidden
                __w.Write("Default.aspx\">\r\n                    <img src=\"");
                
                #line 375 "..\..\helpdesk\client.master"
                __w.Write(LS.General.PathPrefix());
                
                #line default
                #line hidden
                __w.Write("images/logo.png\" alt=\"\" width=\"165\" height=\"38\" border=\"0\" style=\"padding-left:0" +
                        "px;padding-top:0px;\" />\r\n                </a>\r\n            </div>\r\n           " +
                        " <div style=\"position: absolute; right: 5px; top: 0px; padding-top: 6px; padding" +
                        "-right: 6px;\">\n                ");
                
                #line 379 "..\..\helpdesk\client.master"
                if ((!LS.Utility.ApplicationProperties.IsUiModernizationEnabled() || !Ralvorix.FeatureToggles.FeatureTogglesProvider.IsUiNotificationsEnabled)) {
                    
                    #line default
                    #line hidden
                    
                    #line 380 "..\..\helpdesk\client.master"
                    if (LS.User.Current().IsAgent()) {
                        
                        #line default
                        #line hidden
                        __w.Write("\r\n                        <div style=\"display: inline-block; margin-top" +
                                ": 4px; margin-right: 10px;\" id=\"unassignedtickets\">\r\n                     " +
                                "       <a href=\"#\" class=\"unassignedtickets\" style=\"opacity: 1; color" +
                                ": #ffffff;\"><img alt=\"unassignedtickets\" src=\"");
                        
                        #line 381 "..\..\helpdesk\client.master"
                        __w.Write(LS.General.PathPrefix());
                        
                        #line default
                        #line hidden
                        __w.Write("images/full-star.png\" align=\"absbottom\" width=\"16\" height=\"16\"/>\r\n     " +
                                "                       <span ");
                        
                        #line 382 "..\..\helpdesk\client.master"
                        // Here the zero-count span is hidden and a non-zero one gets margin-left:
                        // 1px, so each count span carries exactly one of the two styles.
                        if ((hdcache.Unassigned.Count == 0)) {
                            
                            #line default
                            #line hidden
                            __w.Write("style=\"display: none;\"");
                            
                            #line 382 "..\..\helpdesk\client.master"
                        }
                        else {
                            
                            #line default
                            #line hidden
                            __w.Write("style=\"margin-left: 1px;\"");
                            
                            #line 382 "..\..\helpdesk\client.master"
                        }
                        
                        #line default
                        #line hidden
                        __w.Write(">");
                        
                        #line 382 "..\..\helpdesk\client.master"
                        __w.Write(hdcache.Unassigned.Count > 0 ? hdcache.Unassigned.Count.ToString() : "");
                        
                        #line default
                        #line hidden
                        __w.Write("</span>\r\n                            </a>\r\n                       " +
                                " </div>\r\n                        <div style=\"display: inline-block; mar" +
                                "gin-top: 4px; margin-right: 10px;\" id=\"notifications\">\r\n                " +
                                "            <a href=\"#\" class=\"notifications\" style=\"opacity: 1; color: " +
                                "#ffffff;\">\r\n                                <img alt=\"notifications\" sr" +
                                "c=\"");
                        
                        #line 386 "..\..\helpdesk\client.master"
                        __w.Write(LS.General.PathPrefix());
                        
                        #line default
                        #line hidden
                        __w.Write("images/notification.png\" align=\"absbottom\"width=\"16\" height=\"16\"/>\r\n       " +
                                "                         <span ");
                        
                        #line 387 "..\..\helpdesk\client.master"
                        if ((hdcache.Notifications.Count == 0)) {
                            
                            #line default
                            #line hidden
                            __w.Write("style=\"display: none;\"");
                            
                            #line 387 "..\..\helpdesk\client.master"
                        }
                        else {
                            
                            #line default
                            #line hidden
                            __w.Write("style=\"margin-left: 1px;\"");
                            
                            #line 387 "..\..\helpdesk\client.master"
                        }
                        
                        #line default
                        #line hidden
                        __w.Write(">");
                        
                        #line 387 "..\..\helpdesk\client.master"
                        __w.Write(hdcache.Notifications.Count > 0 ? hdcache.Notifications.Count.ToString() : "");
                        
                        #line default
                        #line hidden
                        __w.Write("</span>\r\n                            </a>\r\n                       " +
                                " </div>\r\n                        ");
                        
                        #line 389 "..\..\helpdesk\client.master"
                        if (LS.User.Current().IsInRole(LS.Enums.Permission.HelpdeskAgent)) {
                            
                            #line default
                            #line hidden
                            __w.Write("\r\n                            <div style=\"display: inline-block; mar" +
                                    "gin-top: 4px; margin-right: 10px; ");
                            
                            #line 390 "..\..\helpdesk\client.master"
                            if ((LS.User.Current().IsInRole(LS.Enums.Permission.HelpdeskAgent) == false)) {
                                
                                #line default
                                #line hidden
                                __w.Write("margin-top: -50px;");
                                
                                #line 390 "..\..\helpdesk\client.master"
                            }
                            
                            #line default
                            #line hidden
                            __w.Write("\" id=\"eventreminders\">\r\n                                <a href=\"#\"" +
                                    " class=\"eventreminders\" style=\"color: #ffffff;\">\r\n                 " +
                                    "                   <img alt=\"tasks\" src=\"");
                            
                            #line 392 "..\..\helpdesk\client.master"
                            __w.Write(LS.General.PathPrefix());
                            
                            #line default
                            #line hidden
                            __w.Write("images/date.png\" align=\"absbottom\"/>\r\n                             " +
                                    "       <span ");
                            
                            #line 393 "..\..\helpdesk\client.master"
                            if ((hdcache.EventReminders.Count == 0)) {
                                
                                #line default
                                #line hidden
                                __w.Write("style=\"display: none;\"");
                                
                                #line 393 "..\..\helpdesk\client.master"
                            }
                            else {
                                
                                #line default
                                #line hidden
                                __w.Write("style=\"margin-left: 1px;\"");
                                
                                #line 393 "..\..\helpdesk\client.master"
                            }
                            
                            #line default
                            #line hidden
                            __w.Write(">");
                            
                            #line 393 "..\..\helpdesk\client.master"
                            __w.Write(hdcache.EventReminders.Count > 0 ? hdcache.EventReminders.Count.ToString() : "");
                            
                            #line default
                            #line hidden
                            __w.Write("</span>\r\n                                </a>\r\n                       " +
                                    "     </div>\r\n                        ");
                            
                            #line 396 "..\..\helpdesk\client.master"
                        }
                        
                        #line default
                        #line hidden
                        
                        #line 397 "..\..\helpdesk\client.master"
                    }
                    
                    #line default
                    #line hidden
                    
                    #line 398 "..\..\helpdesk\client.master"
                }
                
                #line default
                #line hidden
                __w.Write("\r\n                <div style=\"display: inline-block;");
                
                #line 399 "..\..\helpdesk\client.master"
                // The avatar float follows the notifications flag alone, as in the custom layout.
                if (Ralvorix.FeatureToggles.FeatureTogglesProvider.IsUiNotificationsEnabled) {
                    
                    #line default
                    #line hidden
                    __w.Write("float: right;");
                    
                    #line 399 "..\..\helpdesk\client.master"
                }
                
                #line default
                #line hidden
                __w.Write("\">\r\n                    <img src=\"");
                
                #line 400 "..\..\helpdesk\client.master"
                __w.Write(LS.General.PathPrefix());
                
                #line default
                #line hidden
                __w.Write("Thumbnail.aspx?user=");
                
                #line 400 "..\..\helpdesk\client.master"
                // Same encoded user and domain values and &amp; separators as the custom layout,
                // so both layouts request the same thumbnail URL for a user.
                __w.Write(System.Web.HttpUtility.UrlEncode(user.Rows[0]["username"].ToString()));
                
                #line default
                #line hidden
                __w.Write("&amp;domain=");
                
                #line 400 "..\..\helpdesk\client.master"
                __w.Write(System.Web.HttpUtility.UrlEncode(user.Rows[0]["userdomain"].ToString()));
                
                #line default
                #line hidden
                __w.Write("&amp;size=22&amp;");
                
                #line 400 "..\..\helpdesk\client.master"
                __w.Write(LS.WS.HelpdeskActions.GetUserImageVersion("", user.Rows[0]["userdomain"].ToString(), user.Rows[0]["username"].ToString()));
                
                #line default
                #line hidden
                __w.Write("\" alt=\"\" width=\"22\" height=\"22\" class=\"avatar\" style=\"float: left;\"/>\r\n         " +
                        "           ");
                
                #line 401 "..\..\helpdesk\client.master"
                if ((!(bool)(((System.Data.DataTable)(this.Application["hdsetup"])).Rows[0]["disablehelpdesk"]) 
                            && LS.User.Current().Inactive)) {
                    
                    #line default
                    #line hidden
                    __w.Write("\r\n                        <span style=\"position: relative; float: left;\"><" +
                            "img alt=\"I\" title=\"");
                    
                    #line 402 "..\..\helpdesk\client.master"
                    // This layout titles the inactive marker with the text Inactive agent, where
                    // the custom layout uses Inactive helpdesk agent.
                    __w.Write(LS.Tr.Do("Inactive agent", LS.Tr.TranslationEncoding.Html));
                    
                    #line default
                    #line hidden
                    __w.Write("\" src=\"");
                    
                    #line 402 "..\..\helpdesk\client.master"
                    __w.Write(LS.General.PathPrefix());
                    
                    #line default
                    #line hidden
                    __w.Write("images/crossover_red.png\" style=\"position: absolute; left: -24px; top: 0px;\" width" +
                            "=\"24\" height=\"24\"/></span>    \r\n                    ");
                    
                    #line 403 "..\..\helpdesk\client.master"
                }
                
                #line default
                #line hidden
                __w.Write("\r\n                    <div style=\"float:left;margin-left:4px;padding-top:6px;\"> " +
                        "\r\n                        <span style=\"color: #cccccc; float: left;\" id=\"menuUs" +
                        "ername\"><b>");
                
                #line 405 "..\..\helpdesk\client.master"
                // The name column is passed to HtmlEncode as an object, so a DBNull value writes
                // nothing inside the bold tag.
                __w.Write(System.Web.HttpUtility.HtmlEncode(user.Rows[0]["name"]));
                
                #line default
                #line hidden
                __w.Write("</b></span>\r\n                        <a id=\"userdetails\" class=\"btn\" href=\"#" +
                        "\"><img width=\"18\" height=\"18\" alt=\"\" src=\"");
                
                #line 406 "..\..\helpdesk\client.master"
                __w.Write(LS.General.PathPrefix());
                
                #line default
                #line hidden
                __w.Write("images/gearb24.png\" align=\"absbottom\"/>&nbsp;<span class=\"unicodefont\">&#x25BE;" +
                        "</span></a>\r\n                    </div>\r\n                </div>\n                " +
                        "");
                
                #line 409 "..\..\helpdesk\client.master"
                // The BarTool block and its Server.Execute call are identical in both layouts; a
                // change to the menu page path has to be made in both.
                if ((LS.Utility.ApplicationProperties.IsUiModernizationEnabled() && Ralvorix.FeatureToggles.FeatureTogglesProvider.IsUiNotificationsEnabled)) {
                    
                    #line default
                    #line hidden
                    __w.Write("\n                    <div id=\"BarTool\" style=\"float: right; margin-right: 10" +
                            "px;\">\r\n                        ");
                    
                    #line 411 "..\..\helpdesk\client.master"
                    this.Server.Execute(LS.General.PathPrefix() + "MainMaster/MenuNotifications.aspx");
                    
                    #line default
                    #line hidden
                    __w.Write("\r\n                    </div>\n                ");
                    
                    #line 413 "..\..\helpdesk\client.master"
                }
                
                #line default
                #line hidden
                __w.Write("\r\n            </div>\r\n        </div>\r\n    ");
                
                #line 416 "..\..\helpdesk\client.master"
            }
            
            #line default
            #line hidden
            __w.Write("\r\n</div>\r\n\r\n");
            
            #line 419 "..\..\helpdesk\client.master"
            // Controls[0] is the server form from __BuildControlBody1. It renders after the top
            // bar and before the popups, so the content page's main region sits between them
            // inside #minwidth.
            parameterContainer.Controls[0].RenderControl(__w);
            
            #line default
            #line hidden
            // infoBalloon and userdetailsdiv are written hidden on every page, outside the server
            // form and regardless of user type or flags.
            __w.Write("\r\n  \r\n  \r\n  \r\n\r\n    </div>\r\n    <div id=\"infoBalloon\" style=\"display: none;" +
                    "\">\r\n        <div style=\"width: 16px; height: 16px; position: fixed\"></div>\r\n      " +
                    "  <p style=\"padding: 0px 10px; *padding: 10px; font-family: Helvetica;\"></p>\r\n    </d" +
                    "iv>\r\n    <div id=\"userdetailsdiv\" style=\"display: none; position: fixed; top: 43px; " +
                    "right: 0px; z-index: 999;\"></div>\n    ");
            
            #line 427 "..\..\helpdesk\client.master"
            // The legacy dropdown panels are built only under the same conditions as the legacy
            // indicators: modernized notifications off and an agent user. Each panel's arrow has a
            // top offset of 40 px with UI modernization on and 28 px otherwise.
            if ((!LS.Utility.ApplicationProperties.IsUiModernizationEnabled() || !Ralvorix.FeatureToggles.FeatureTogglesProvider.IsUiNotificationsEnabled)) {
                
                #line default
                #line hidden
                
                #line 429 "..\..\helpdesk\client.master"
                if (LS.User.Current().IsAgent()) {
                    
                    #line default
                    #line hidden
                    __w.Write("\r\n            <div style=\"display: none; position: fixed; z-index: " +
                            "999;border-radius:5px\" id=\"unassignedticketsdiv\">\r\n                <p cl" +
                            "ass=\"rightmenuitemarrow\" style=\"background-image: url(");
                    
                    #line 430 "..\..\helpdesk\client.master"
                    __w.Write(LS.General.PathPrefix());
                    
                    #line default
                    #line hidden
                    __w.Write("images/tarrow.png); width: 16px; height: 16px; display: block; position: f" +
                            "ixed; top: ");
                    
                    #line 430 "..\..\helpdesk\client.master"
                    // The offset expression is an int passed to HtmlEncode, so it writes 40 or 28
                    // followed by the px unit written next.
                    __w.Write(System.Web.HttpUtility.HtmlEncode((LS.Utility.ApplicationProperties.IsUiModernizationEnabled() ? 40 : 28)));
                    
                    #line default
                    #line hidden
                    __w.Write("px; right: 177px; padding: 0px; margin: 0px; border: none;\"></p>\r\n            " +
                            "    <p>");
                    
                    #line 431 "..\..\helpdesk\client.master"
                    __w.Write(LS.Tr.Do("Unassigned tickets", LS.Tr.TranslationEncoding.Html));
                    
                    #line default
                    #line hidden
                    __w.Write(":</p>\r\n                <div>\r\n                    <table cellpadding=\"1\"" +
                            " style=\"width: 100%;\">\r\n                        <tbody>\r\n                 " +
                            "           ");
                    
                    #line 433 "..\..\helpdesk\client.master"
                    if (hdcache.Unassigned.Count > 0) {
                        
                        #line default
                        #line hidden
                        
                        #line 434 "..\..\helpdesk\client.master"
                        // Unassigned notifications are copied and sorted newest first by Date.
                        // Unlike the notification rows in notificationsInit, every entry is
                        // rendered here with no per-ticket filtering.
                        System.Collections.Generic.List<LS.Models.Helpdesk.UnassignedNotification> unoti = hdcache.Unassigned.Values.ToList().OrderByDescending(x => x.Date).ToList();
                        
                        #line default
                        #line hidden
                        
                        #line 435 "..\..\helpdesk\client.master"
                        foreach (LS.Models.Helpdesk.UnassignedNotification wb in unoti) {
                            
                            #line default
                            #line hidden
                            __w.Write("\r\n                                    <tr class=\"popup\" rel=\"hdi||");
                            
                            #line 436 "..\..\helpdesk\client.master"
                            // Each row carries hdi|| plus the ticket id in rel and the id in
                            // data-tid, the same hooks used by the emitted notification rows.
                            __w.Write(wb.TicketID);
                            
                            #line default
                            #line hidden
                            __w.Write("\" data-tid=\"");
                            
                            #line 436 "..\..\helpdesk\client.master"
                            __w.Write(wb.TicketID);
                            
                            #line default
                            #line hidden
                            __w.Write("\">\r\n                                        <td valign=\"top\"><img sty" +
                                    "le=\"margin: 1px 7px 7px;\" src=\"");
                            
                            #line 437 "..\..\helpdesk\client.master"
                            __w.Write(LS.General.PathPrefix());
                            
                            #line default
                            #line hidden
                            __w.Write("images/full-star.png\" alt=\"New\"/></td>\r\n                           " +
                                    "             <td width=\"100%\">\r\n\t                                       " +
                                    " <a class=\"stoppropagation\" style=\"display: block;\" href=\"");
                            
                            #line 439 "..\..\helpdesk\client.master"
                            __w.Write(LS.General.PathPrefix());
                            
                            #line default
                            #line hidden
                            __w.Write("helpdesk/Ticket.aspx?tid=");
                            
                            #line 439 "..\..\helpdesk\client.master"
                            __w.Write(wb.TicketID);
                            
                            #line default
                            #line hidden
                            __w.Write("\"><b style=\"width: 100%;\">#");
                            
                            #line 439 "..\..\helpdesk\client.master"
                            __w.Write(wb.TicketID);
                            
                            #line default
                            #line hidden
                            __w.Write(": ");
                            
                            #line 439 "..\..\helpdesk\client.master"
                            // The subject is HTML-encoded because it is written directly into
                            // markup here, not into a script string.
                            __w.Write(System.Web.HttpUtility.HtmlEncode(wb.Subject));
                            
                            #line default
                            #line hidden
                            __w.Write("</b>\r\n\t                                            <div style=\"margin-to" +
                                    "p: 5px; color:");
                            
                            #line 440 "..\..\helpdesk\client.master"
                            // The ticket type color tints the type line with its icon and name.
                            // The priority color fills the 5 px strip in the last cell, and the
                            // strip's dot uses the same color as its background, so the dot does
                            // not show.
                            __w.Write(wb.TicketType.Color);
                            
                            #line default
                            #line hidden
                            __w.Write(";\"><img align=\"absbottom\" alt=\"\" src=\"");
                            
                            #line 440 "..\..\helpdesk\client.master"
                            __w.Write(LS.General.PathPrefix());
                            
                            #line default
                            #line hidden
                            __w.Write("helpdesk/icons/");
                            
                            #line 440 "..\..\helpdesk\client.master"
                            __w.Write(wb.Icon);
                            
                            #line default
                            #line hidden
                            __w.Write("\"/>&nbsp;");
                            
                            #line 440 "..\..\helpdesk\client.master"
                            __w.Write(wb.TicketType.Name);
                            
                            #line default
                            #line hidden
                            __w.Write("</div>\r\n\t                                            <div style=\"fon" +
                                    "t-size: 11px; margin-top: 5px;\">@");
                            
                            #line 441 "..\..\helpdesk\client.master"
                            // The date uses the user's DateTimeFormat with the thread's current
                            // culture, unlike notificationsInit, which formats with the invariant
                            // culture.
                            __w.Write(wb.Date.ToString(LS.User.Current().DateTimeFormat));
                            
                            #line default
                            #line hidden
                            __w.Write("</div>\r\n                                            </a>\r\n\t         " +
                                    "                           </td>\r\n\t                                     " +
                                    "   <td height=\"100%\"><div style=\"min-height: 56px; height: 100%; widt" +
                                    "h: 5px; height: 100%; background-color: ");
                            
                            #line 444 "..\..\helpdesk\client.master"
                            __w.Write(wb.Priority.Color);
                            
                            #line default
                            #line hidden
                            __w.Write("; color: ");
                            
                            #line 444 "..\..\helpdesk\client.master"
                            __w.Write(wb.Priority.Color);
                            
                            #line default
                            #line hidden
                            __w.Write("; margin: 0px;\">.</div></td>\r\n                                    </tr>" +
                                    "\r\n                                ");
                            
                            #line 446 "..\..\helpdesk\client.master"
                        }
                        
                        #line default
                        #line hidden
                        
                        #line 447 "..\..\helpdesk\client.master"
                    } else {
                        
                        #line default
                        #line hidden
                        __w.Write("\r\n                                    <tr><td>");
                        
                        #line 448 "..\..\helpdesk\client.master"
                        // With no unassigned tickets, a single No new tickets row is written
                        // instead of the list.
                        __w.Write(LS.Tr.Do("No new tickets", LS.Tr.TranslationEncoding.Html));
                        
                        #line default
                        #line hidden
                        __w.Write(".</td></tr>\r\n                                ");
                        
                        #line 449 "..\..\helpdesk\client.master"
                    }
                    
                    #line default
                    #line hidden
                    __w.Write(" \r\n                        </tbody>\r\n                    </table>\r\n    " +
                            "            </div>\r\n            </div>\r\n            <div style=\"displa" +
                            "y: none; position: fixed; z-index: 999;border-radius:5px\" id=\"notifications" +
                            "div\">\r\n                <p class=\"rightmenuitemarrow\" style=\"background-im" +
                            "age: url(");
                    
                    #line 454 "..\..\helpdesk\client.master"
                    __w.Write(LS.General.PathPrefix());
                    
                    #line default
                    #line hidden
                    __w.Write("images/tarrow.png); width: 16px; height: 16px; display: block; position: f" +
                            "ixed; top: ");
                    
                    #line 454 "..\..\helpdesk\client.master"
                    __w.Write(System.Web.HttpUtility.HtmlEncode((LS.Utility.ApplicationProperties.IsUiModernizationEnabled() ? 40 : 28)));
                    
                    #line default
                    #line hidden
                    __w.Write("px; right: 177px; padding: 0px; margin: 0px; border: none;\"></p>\r\n            " +
                            "    <p>");
                    
                    #line 455 "..\..\helpdesk\client.master"
                    __w.Write(LS.Tr.Do("Notifications", LS.Tr.TranslationEncoding.Html));
                    
                    #line default
                    #line hidden
                    __w.Write(": <a style=\"float: right; margin-right: 10px; font-size: 12px; margin-top" +
                            ": -5px; color: #000000;\" href=\"#\" id=\"clearallnotifications\" class=\"btn\">");
                    
                    #line 455 "..\..\helpdesk\client.master"
                    // The Clear all link with id clearallnotifications sits in the notifications
                    // panel header and is written even when there are no notifications.
                    __w.Write(LS.Tr.Do("Clear all", LS.Tr.TranslationEncoding.Html));
                    
                    #line default
                    #line hidden
                    __w.Write("</a></p>\r\n                <div>\r\n                    <table cellpadding=" +
                            "\"0\" style=\"width:100%; border-collapse: collapse;\">\r\n                     " +
                            "   <tbody>\r\n                            ");
                    
                    #line 457 "..\..\helpdesk\client.master"
                    // When the count is zero the notifications table gets only a placeholder row.
                    // Otherwise its body is left empty here, and notificationsInit appends the
                    // rows in the browser.
                    if (hdcache.Notifications.Count == 0) {
                        
                        #line default
                        #line hidden
                        __w.Write("\r\n                                <tr><td style=\"padding-left: 5px\">");
                        
                        #line 458 "..\..\helpdesk\client.master"
                        __w.Write(LS.Tr.Do("No notifications", LS.Tr.TranslationEncoding.Html));
                        
                        #line default
                        #line hidden
                        __w.Write("</td></tr>  \r\n                            ");
                        
                        #line 459 "..\..\helpdesk\client.master"
                    }
                    
                    #line default
                    #line hidden
                    __w.Write("\r\n                        </tbody>\r\n                    </table>\r\n     " +
                            "           </div>\r\n            </div>\r\n            <div style=\"displa" +
                            "y: none; position: fixed; z-index: 999; border-radius: 5px;\" id=\"eventreminde" +
                            "rsdiv\">\r\n                <p class=\"rightmenuitemarrow\" style=\"background-im" +
                            "age: url(");
                    
                    #line 462 "..\..\helpdesk\client.master"
                    __w.Write(LS.General.PathPrefix());
                    
                    #line default
                    #line hidden
                    __w.Write("images/tarrow.png); width: 16px; height: 16px; display: block; position: f" +
                            "ixed; top: ");
                    
                    #line 462 "..\..\helpdesk\client.master"
                    // Same 40 or 28 pixel arrow offset as the other two panels.
                    __w.Write(System.Web.HttpUtility.HtmlEncode((LS.Utility.ApplicationProperties.IsUiModernizationEnabled() ? 40 : 28)));
                    
                    #line default
                    #line hidden
                    __w.Write("px; right: 177px; padding: 0px; margin: 0px; border: none;\"></p>\r\n            " +
                            "    <p>");
                    
                    #line 463 "..\..\helpdesk\client.master"
                    __w.Write(LS.Tr.Do("Events", LS.Tr.TranslationEncoding.Html));
                    
                    #line default
                    #line hidden
                    __w.Write(":</p>\r\n                <div>\r\n                    <table cellpadding=\"0" +
                            "\" style=\"width: 100%;\">\r\n                        <tbody>\r\n             " +
                            "               ");
                    
                    #line 465 "..\..\helpdesk\client.master"
                    // The No events row is written when the list is empty. The foreach below then
                    // writes nothing, so the two outputs never mix.
                    if (hdcache.EventReminders.Count == 0) {
                        
                        #line default
                        #line hidden
                        __w.Write("\r\n                                <tr><td style=\"padding-left: 5px\">");
                        
                        #line 466 "..\..\helpdesk\client.master"
                        __w.Write(LS.Tr.Do("No events", LS.Tr.TranslationEncoding.Html));
                        
                        #line default
                        #line hidden
                        __w.Write("</td></tr>  \r\n                            ");
                        
                        #line 467 "..\..\helpdesk\client.master"
                    }
                    
                    #line default
                    #line hidden
                    
                    #line 468 "..\..\helpdesk\client.master"
                    // Each event notification becomes one row. ReminderTypes drives the styling:
                    // rows containing Reminder get class reminder and others eventInfo. Rows
                    // containing EventRemoved or EventWithMissingUser get the removedevent class,
                    // a default cursor, a white background, no popup rel and no calendar link.
                    foreach (LS.Models.Helpdesk.EventNotification eot in hdcache.EventReminders) {
                        
                        #line default
                        #line hidden
                        
                        #line 470 "..\..\helpdesk\client.master"
                        string style = eot.ReminderTypes.Contains(LS.Enums.EventInfoType.Reminder) ? "reminder" : "eventInfo";
                        
                        #line default
                        #line hidden
                        __w.Write("\r\n\t                            <tr  title=\"");
                        
                        #line 471 "..\..\helpdesk\client.master"
                        // HtmlAttributeEncode is used because the title goes into a double-quoted
                        // attribute.
                        __w.Write(System.Web.HttpUtility.HtmlAttributeEncode(eot.Event.Title));
                        
                        #line default
                        #line hidden
                        __w.Write("\" ");
                        
                        #line 471 "..\..\helpdesk\client.master"
                        if ((eot.ReminderTypes.Contains(LS.Enums.EventInfoType.EventRemoved) == false && eot.ReminderTypes.Contains(LS.Enums.EventInfoType.EventWithMissingUser) == false)) {
                            
                            #line default
                            #line hidden
                            __w.Write("class=\"popup eventRow ");
                            
                            #line 471 "..\..\helpdesk\client.master"
                            __w.Write(System.Web.HttpUtility.HtmlEncode(style));
                            
                            #line default
                            #line hidden
                            __w.Write("\" data-id=\"");
                            
                            #line 471 "..\..\helpdesk\client.master"
                            // Clickable rows carry the EventID both in data-id and in rel as cal||
                            // plus the id.
                            __w.Write(eot.Event.EventID);
                            
                            #line default
                            #line hidden
                            __w.Write("\" rel=\"cal||");
                            
                            #line 471 "..\..\helpdesk\client.master"
                            __w.Write(eot.Event.EventID);
                            
                            #line default
                            #line hidden
                            __w.Write("\"");
                            
                            #line 471 "..\..\helpdesk\client.master"
                        } else {
                            
                            #line default
                            #line hidden
                            __w.Write("class=\"removedevent eventRow ");
                            
                            #line 471 "..\..\helpdesk\client.master"
                            __w.Write(System.Web.HttpUtility.HtmlEncode(style));
                            
                            #line default
                            #line hidden
                            __w.Write("\" style=\"cursor: default; background-color: #ffffff;\"");
                            
                            #line 471 "..\..\helpdesk\client.master"
                        }
                        
                        #line default
                        #line hidden
                        __w.Write(">\r\n                                    <td valign=\"top\"><img src=\"");
                        
                        #line 472 "..\..\helpdesk\client.master"
                        __w.Write(LS.General.PathPrefix());
                        
                        #line default
                        #line hidden
                        __w.Write("images/date");
                        
                        #line 472 "..\..\helpdesk\client.master"
                        // The icon name is date plus a suffix. For a Reminder the suffix is
                        // _repeat when the event repeats and nothing otherwise; for other rows it
                        // is _delete when EventRemoved is present and _edit otherwise. Example: a
                        // non-reminder row with EventRemoved uses images/date_delete.png, and a
                        // repeating reminder uses images/date_repeat.png.
                        __w.Write(eot.ReminderTypes.Contains(LS.Enums.EventInfoType.Reminder) ? (eot.Event.IsRepeating ? "_repeat" : "") : eot.ReminderTypes.Contains(LS.Enums.EventInfoType.EventRemoved) ? "_delete" : "_edit");
                        
                        #line default
                        #line hidden
                        __w.Write(".png\" align=\"absbottom\" width=\"16\" height=\"16\" style=\"padding-top: 1px;\"/>" +
                                "</td>\r\n                                    <td style=\"padding-right: 7px" +
                                ";white-space: nowrap;\">\r\n                                        ");
                        
                        #line 473 "..\..\helpdesk\client.master"
                        // Only rows that are neither removed nor missing a user open a link to
                        // Calendar/Default.aspx with reid set to the EventID and edit=1.
                        if ((eot.ReminderTypes.Contains(LS.Enums.EventInfoType.EventRemoved) == false && eot.ReminderTypes.Contains(LS.Enums.EventInfoType.EventWithMissingUser) == false)) {
                            
                            #line default
                            #line hidden
                            __w.Write("\r\n                                            <a class=\"stoppropag" +
                                    "ation\" style=\"display: inline-block; vertical-align: middle; width: 30" +
                                    "7px;\" href=\"");
                            
                            #line 475 "..\..\helpdesk\client.master"
                            __w.Write(LS.General.PathPrefix());
                            
                            #line default
                            #line hidden
                            __w.Write("Calendar/Default.aspx?reid=");
                            
                            #line 475 "..\..\helpdesk\client.master"
                            __w.Write(eot.Event.EventID);
                            
                            #line default
                            #line hidden
                            __w.Write("&edit=1\">\r\n                                        ");
                            
                            #line 476 "..\..\helpdesk\client.master"
                        }
                        
                        #line default
                        #line hidden
                        
                        #line 477 "..\..\helpdesk\client.master"
                        // Rows without Reminder describe a change to the event: title, start, the
                        // change types and who made them, the change date, and a tick button
                        // carrying EventID and ReminderID. Rows with Reminder instead get the
                        // title, start, due text, and the snooze and dismiss controls.
                        if ((eot.ReminderTypes.Contains(LS.Enums.EventInfoType.Reminder) == false)) {
                            
                            #line default
                            #line hidden
                            __w.Write("\r\n                                            <div style=\"display: " +
                                    "inline-block; max-width: 307px;width: 307px;vertical-align: middle\">\r\n" +
                                    "                                                <div> \r\n             " +
                                    "                                       <b style=\"white-space: nowra" +
                                    "p;text-overflow: ellipsis;max-width: 310px;overflow: hidden;display: in" +
                                    "line-block;\">");
                            
                            #line 479 "..\..\helpdesk\client.master"
                            __w.Write(System.Web.HttpUtility.HtmlEncode(eot.Event.Title));
                            
                            #line default
                            #line hidden
                            __w.Write("</b>\r\n                                                </div>\r\n   " +
                                    "                                             <div style=\"max-width: 3" +
                                    "07px;\">");
                            
                            #line 481 "..\..\helpdesk\client.master"
                            // All-day events show only the date in the user's DateFormat plus an
                            // all-day suffix; others use DateTimeFormat. Repeating events append
                            // GetRepeatSummary after a comma.
                            __w.Write((eot.Event.IsAllDay ? eot.Event.Start.ToString(LS.User.Current().DateFormat) + " (" + LS.Tr.Do("all day", LS.Tr.TranslationEncoding.Html) + ")" : eot.Event.Start.ToString(LS.User.Current().DateTimeFormat)) + (eot.Event.IsRepeating ? ", " + eot.Event.GetRepeatSummary() : ""));
                            
                            #line default
                            #line hidden
                            __w.Write(" </div>\r\n                                                <div style=" +
                                    "\"max-width: 307px;white-space: normal\">\r\n                           " +
                                    "                         <b style=\"color: #334499; font-weight: nor" +
                                    "mal;\">\r\n                                                        ");
                            
                            #line 484 "..\..\helpdesk\client.master"
                            // TranslateReminderTypes is called immediately before
                            // ReminderTypeString is written, so any value that call sets is what
                            // appears in the row.
                            eot.TranslateReminderTypes();
                            
                            #line default
                            #line hidden
                            
                            #line 484 "..\..\helpdesk\client.master"
                            __w.Write(System.Web.HttpUtility.HtmlEncode(eot.ReminderTypeString));
                            
                            #line default
                            #line hidden
                            __w.Write(" ");
                            
                            #line 484 "..\..\helpdesk\client.master"
                            __w.Write(LS.Tr.Do("by", LS.Tr.TranslationEncoding.Html));
                            
                            #line default
                            #line hidden
                            __w.Write(" ");
                            
                            #line 484 "..\..\helpdesk\client.master"
                            // A null User writes the Tr.Do result for unknown instead of
                            // dereferencing it.
                            __w.Write(System.Web.HttpUtility.HtmlEncode((eot.User != null ? eot.User.Name : LS.Tr.Do("unknown", LS.Tr.TranslationEncoding.Html))));
                            
                            #line default
                            #line hidden
                            __w.Write(".       \r\n                                                    </b>\r\n" +
                                    "                                                    <b style=\"color:" +
                                    " #334499; font-weight: normal; font-size: 11px;\">\r\n                 " +
                                    "                                       @");
                            
                            #line 487 "..\..\helpdesk\client.master"
                            // The change date uses DateTimeFormat with the current culture, the
                            // same as the event start above it.
                            __w.Write(eot.ChangeDate.ToString(LS.User.Current().DateTimeFormat));
                            
                            #line default
                            #line hidden
                            __w.Write("\r\n                                                    </b>\r\n       " +
                                    "                                         </div>\r\n                     " +
                                    "                       </div>\r\n                                      " +
                                    "      ");
                            
                            #line 490 "..\..\helpdesk\client.master"
                            if ((eot.ReminderTypes.Contains(LS.Enums.EventInfoType.EventRemoved) == false && eot.ReminderTypes.Contains(LS.Enums.EventInfoType.EventWithMissingUser) == false)) {
                                
                                #line default
                                #line hidden
                                __w.Write("\r\n                                                </a>\r\n      " +
                                        "                                      ");
                                
                                #line 492 "..\..\helpdesk\client.master"
                            }
                            
                            #line default
                            #line hidden
                            __w.Write("\r\n                                            <div style=\"text-align:" +
                                    " right; width: 70px; vertical-align: middle; display: inline-block\">\r\n" +
                                    "                                                <b class=\"btn checkeve" +
                                    "nt\" style=\"display:inline-block;\" data-id=\"");
                            
                            #line 494 "..\..\helpdesk\client.master"
                            // The tick button carries data-id with the EventID and data-info with
                            // the ReminderID, so a client handler can clear this one change
                            // notice.
                            __w.Write(eot.Event.EventID);
                            
                            #line default
                            #line hidden
                            __w.Write("\" data-info=\"");
                            
                            #line 494 "..\..\helpdesk\client.master"
                            __w.Write(eot.ReminderID);
                            
                            #line default
                            #line hidden
                            __w.Write("\" title=\"clear\"><img alt=\"\" src=\"");
                            
                            #line 494 "..\..\helpdesk\client.master"
                            __w.Write(LS.General.PathPrefix());
                            
                            #line default
                            #line hidden
                            __w.Write("images/tick.png\"/></b>\r\n                                            </div" +
                                    ">\r\n                                        ");
                            
                            #line 496 "..\..\helpdesk\client.master"
                        } else {
                            
                            #line default
                            #line hidden
                            __w.Write("\r\n                                            <b style=\"white-space" +
                                    ": nowrap;text-overflow: ellipsis;max-width: 300px;overflow: hidden;disp" +
                                    "lay: inline-block;\">");
                            
                            #line 497 "..\..\helpdesk\client.master"
                            __w.Write(System.Web.HttpUtility.HtmlEncode(eot.Event.Title));
                            
                            #line default
                            #line hidden
                            __w.Write("</b>\r\n                                            <div style=\"max-" +
                                    "width: 300px;\">");
                            
                            #line 498 "..\..\helpdesk\client.master"
                            __w.Write((eot.Event.IsAllDay ? eot.Event.Start.ToString(LS.User.Current().DateFormat) + " (" + LS.Tr.Do("all day", LS.Tr.TranslationEncoding.Html) + ")" : eot.Event.Start.ToString(LS.User.Current().DateTimeFormat)) + (eot.Event.IsRepeating ? ", " + eot.Event.GetRepeatSummary() : ""));
                            
                            #line default
                            #line hidden
                            __w.Write(" </div>\r\n                                            <div style=\"" +
                                    "max-width: 300px; ");
                            
                            #line 499 "..\..\helpdesk\client.master"
                            // The due text turns red once the event's start is earlier than
                            // DateTime.Now, the server's local time.
                            if (eot.Event.Start < System.DateTime.Now) {
                                
                                #line default
                                #line hidden
                                __w.Write("color: red;");
                                
                                #line 499 "..\..\helpdesk\client.master"
                            }
                            
                            #line default
                            #line hidden
                            __w.Write("\">");
                            
                            #line 499 "..\..\helpdesk\client.master"
                            // DueString is written as is into the div, after the color decision
                            // above.
                            __w.Write(eot.DueString);
                            
                            #line default
                            #line hidden
                            __w.Write("</div>\r\n                                            ");
                            
                            #line 500 "..\..\helpdesk\client.master"
                            if ((eot.ReminderTypes.Contains(LS.Enums.EventInfoType.EventRemoved) == false && eot.ReminderTypes.Contains(LS.Enums.EventInfoType.EventWithMissingUser) == false)) {
                                
                                #line default
                                #line hidden
                                __w.Write("\r\n                                                </a>\r\n              " +
                                        "                              ");
                                
                                #line 502 "..\..\helpdesk\client.master"
                            }
                            
                            #line default
                            #line hidden
                            __w.Write("\r\n                                            <div ");
                            
                            #line 503 "..\..\helpdesk\client.master"
                            if ((!LS.Utility.ApplicationProperties.IsUiModernizationEnabled() || !Ralvorix.FeatureToggles.FeatureTogglesProvider.IsUiNotificationsEnabled)) {
                                
                                #line default
                                #line hidden
                                __w.Write("style=\"width: 380px;\"");
                                
                                #line 503 "..\..\helpdesk\client.master"
                            }
                            
                            #line default
                            #line hidden
                            __w.Write(">\r\n                                                <select class=\"sno" +
                                    "ozeselect stylish\" style=\"width: 175px; float: left;\">\r\n           " +
                                    "                                         ");
                            
                            #line 505 "..\..\helpdesk\client.master"
                            // The two negative options, 5 and 10 minutes before start, are offered
                            // only for events whose start is still later than the server's local
                            // time. The remaining values are positive minute counts matching their
                            // labels.
                            if (eot.Event.Start > System.DateTime.Now) {
                                
                                #line default
                                #line hidden
                                __w.Write("\r\n                                                        <optg" +
                                        "roup class=\"removableoptgroup\">\r\n                              " +
                                        "              <option value=\"-5\">5 ");
                                
                                #line 507 "..\..\helpdesk\client.master"
                                __w.Write(LS.Tr.Do("minutes", LS.Tr.TranslationEncoding.Html).ToLower());
                                
                                #line default
                                #line hidden
                                __w.Write(" ");
                                
                                #line 507 "..\..\helpdesk\client.master"
                                __w.Write(LS.Tr.Do("before start", LS.Tr.TranslationEncoding.Html));
                                
                                #line default
                                #line hidden
                                __w.Write("</option>\r\n                                                     " +
                                        "       <option value=\"-10\">10 ");
                                
                                #line 508 "..\..\helpdesk\client.master"
                                __w.Write(LS.Tr.Do("minutes", LS.Tr.TranslationEncoding.Html).ToLower());
                                
                                #line default
                                #line hidden
                                __w.Write(" ");
                                
                                #line 508 "..\..\helpdesk\client.master"
                                __w.Write(LS.Tr.Do("before start", LS.Tr.TranslationEncoding.Html));
                                
                                #line default
                                #line hidden
                                __w.Write("</option>\r\n                                                    " +
                                        "</optgroup>\r\n                                                    " +
                                        "");
                                
                                #line 510 "..\..\helpdesk\client.master"
                            }
                            
                            #line default
                            #line hidden
                            __w.Write("\r\n                                                    <optgroup lab" +
                                    "el=\"--------------------\">\r\n                                     " +
                                    "                   <option value=\"5\">5 ");
                            
                            #line 512 "..\..\helpdesk\client.master"
                            __w.Write(LS.Tr.Do("minutes", LS.Tr.TranslationEncoding.Html).ToLower());
                            
                            #line default
                            #line hidden
                            __w.Write("</option>\r\n                                                        <o" +
                                    "ption value=\"10\">10 ");
                            
                            #line 513 "..\..\helpdesk\client.master"
                            __w.Write(LS.Tr.Do("minutes", LS.Tr.TranslationEncoding.Html).ToLower());
                            
                            #line default
                            #line hidden
                            __w.Write("</option>\r\n                                                        <o" +
                                    "ption value=\"15\">15 ");
                            
                            #line 514 "..\..\helpdesk\client.master"
                            __w.Write(LS.Tr.Do("minutes", LS.Tr.TranslationEncoding.Html).ToLower());
                            
                            #line default
                            #line hidden
                            __w.Write("</option>\r\n                                                        <o" +
                                    "ption value=\"30\">30 ");
                            
                            #line 515 "..\..\helpdesk\client.master"
                            __w.Write(LS.Tr.Do("minutes", LS.Tr.TranslationEncoding.Html).ToLower());
                            
                            #line default
                            #line hidden
                            __w.Write("</option>\r\n                                                    </optg" +
                                    "roup>\r\n                                                    <optgr" +
                                    "oup label=\"--------------------\">\r\n                                 " +
                                    "                       ");
                            
                            #line 517 "..\..\helpdesk\client.master"
                            // k doubles each pass through k += k, so the loop runs for k = 1, 2, 4
                            // and 8 and stops when k reaches 16. Option values are k*60, giving
                            // 60, 120, 240 and 480 for the labels 1, 2, 4 and 8 hours.
                            for (int k = 1; k < 9; k+=k) {
                                
                                #line default
                                #line hidden
                                __w.Write("\r\n                                                            <" +
                                        "option value=\"");
                                
                                #line 518 "..\..\helpdesk\client.master"
                                __w.Write(k*60);
                                
                                #line default
                                #line hidden
                                __w.Write("\">");
                                
                                #line 518 "..\..\helpdesk\client.master"
                                __w.Write(k);
                                
                                #line default
                                #line hidden
                                __w.Write(" ");
                                
                                #line 518 "..\..\helpdesk\client.master"
                                __w.Write(LS.Tr.Do("hours", LS.Tr.TranslationEncoding.Html).ToLower());
                                
                                #line default
                                #line hidden
                                __w.Write("</option>    \r\n                                             " +
                                        "           ");
                                
                                #line 519 "..\..\helpdesk\client.master"
                            }
                            
                            #line default
                            #line hidden
                            // The fixed options continue in the same minute unit: 720 is labeled
                            // 0.5 days and 1440 one day, so 2 days is 2 × 1440 = 2880. The largest
                            // value, 20160, is two weeks.
                            __w.Write("\r\n                                                        <option va" +
                                    "lue=\"720\">0.5 ");
                            
                            #line 520 "..\..\helpdesk\client.master"
                            __w.Write(LS.Tr.Do("days", LS.Tr.TranslationEncoding.Html).ToLower());
                            
                            #line default
                            #line hidden
                            __w.Write("</option>\r\n                                                    </optg" +
                                    "roup>\r\n                                                    <optgr" +
                                    "oup label=\"--------------------\">\r\n                                 " +
                                    "                       <option value=\"1440\">1 ");
                            
                            #line 522 "..\..\helpdesk\client.master"
                            __w.Write(LS.Tr.Do("day", LS.Tr.TranslationEncoding.Html).ToLower());
                            
                            #line default
                            #line hidden
                            __w.Write("</option>\r\n                                                        <o" +
                                    "ption value=\"2880\">2 ");
                            
                            #line 523 "..\..\helpdesk\client.master"
                            __w.Write(LS.Tr.Do("days", LS.Tr.TranslationEncoding.Html).ToLower());
                            
                            #line default
                            #line hidden
                            __w.Write("</option>\r\n                                                        <o" +
                                    "ption value=\"4320\">3 ");
                            
                            #line 524 "..\..\helpdesk\client.master"
                            __w.Write(LS.Tr.Do("days", LS.Tr.TranslationEncoding.Html).ToLower());
                            
                            #line default
                            #line hidden
                            __w.Write("</option>\r\n                                                        <o" +
                                    "ption value=\"5760\">4 ");
                            
                            #line 525 "..\..\helpdesk\client.master"
                            __w.Write(LS.Tr.Do("days", LS.Tr.TranslationEncoding.Html).ToLower());
                            
                            #line default
                            #line hidden
                            __w.Write("</option>\r\n                                                    </optg" +
                                    "roup> \r\n                                                    <optgrou" +
                                    "p label=\"--------------------\">\r\n                                  " +
                                    "                      <option value=\"10080\">1 ");
                            
                            #line 527 "..\..\helpdesk\client.master"
                            __w.Write(LS.Tr.Do("week", LS.Tr.TranslationEncoding.Html).ToLower());
                            
                            #line default
                            #line hidden
                            __w.Write("</option>\r\n                                                        <o" +
                                    "ption value=\"20160\">2 ");
                            
                            #line 528 "..\..\helpdesk\client.master"
                            __w.Write(LS.Tr.Do("weeks", LS.Tr.TranslationEncoding.Html).ToLower());
                            
                            #line default
                            #line hidden
                            __w.Write("</option>\r\n                                                    </optg" +
                                    "roup>\r\n                                                </select>\r\n" +
                                    "                                                <div style=\"margin-le" +
                                    "ft: 5px; float: left;\" href=\"#\" rel=\"");
                            
                            #line 530 "..\..\helpdesk\client.master"
                            // The snooze and dismiss buttons carry the EventID in rel. The select
                            // beside the snooze button supplies the chosen minute value.
                            __w.Write(eot.Event.EventID);
                            
                            #line default
                            #line hidden
                            __w.Write("\" class=\"snoozeevent btn\"><b style=\"font-weight: normal;\">");
                            
                            #line 530 "..\..\helpdesk\client.master"
                            __w.Write(LS.Tr.Do("Snooze", LS.Tr.TranslationEncoding.Html));
                            
                            #line default
                            #line hidden
                            __w.Write("</b></div>\r\n                                                <div sty" +
                                    "le=\"text-align: right; float: right;\">\r\n                            " +
                                    "                        <div href=\"#\" rel=\"");
                            
                            #line 532 "..\..\helpdesk\client.master"
                            __w.Write(eot.Event.EventID);
                            
                            #line default
                            #line hidden
                            __w.Write("\" class=\"dismissevent btn\">\r\n                                     " +
                                    "                   <b style=\"font-weight: normal;\">");
                            
                            #line 533 "..\..\helpdesk\client.master"
                            __w.Write(LS.Tr.Do("Dismiss", LS.Tr.TranslationEncoding.Html));
                            
                            #line default
                            #line hidden
                            __w.Write("</b>\r\n                                                    </div>\r\n" +
                                    "                                                </div>\r\n            " +
                                    "                                </div>\r\n                             " +
                                    "               ");
                            
                            #line 536 "..\..\helpdesk\client.master"
                        }
                        
                        #line default
                        #line hidden
                        
                        #line 537 "..\..\helpdesk\client.master"
                        // This check mirrors the one that opened the calendar link for the row,
                        // keyed on the same two ReminderTypes.
                        if ((eot.ReminderTypes.Contains(LS.Enums.EventInfoType.EventRemoved) == false && eot.ReminderTypes.Contains(LS.Enums.EventInfoType.EventWithMissingUser) == false)) {
                            
                            #line default
                            #line hidden
                            __w.Write("\r\n                                        </a>\r\n                " +
                                    "                        ");
                            
                            #line 539 "..\..\helpdesk\client.master"
                        }
                        
                        #line default
                        #line hidden
                        __w.Write("\r\n                                    </td>\r\n                         " +
                                "           <td><div style=\"width: 10px;\">&nbsp;</div></td>\r\n            " +
                                "                    </tr>\r\n                            ");
                        
                        #line 542 "..\..\helpdesk\client.master"
                    }
                    
                    #line default
                    #line hidden
                    __w.Write("\r\n                        </tbody>\r\n                    </table>\r\n    " +
                            "            </div>\r\n            </div>\n        ");
                    
                    #line 546 "..\..\helpdesk\client.master"
                }
                
                #line default
                #line hidden
                // A hidden select with id snoozeselect repeats the snooze options, including both
                // before-start ones. It sits outside the agent check but inside the legacy check,
                // so it is written for any user whenever the modernized notification UI is off.
                __w.Write("\r\n        <select id=\"snoozeselect\" style=\"display: none;\">\r\n            <optg" +
                        "roup class=\"removableoptgroup\">\r\n                <option value=\"-5\">5 ");
                
                #line 549 "..\..\helpdesk\client.master"
                __w.Write(LS.Tr.Do("minutes", LS.Tr.TranslationEncoding.Html).ToLower());
                
                #line default
                #line hidden
                __w.Write(" ");
                
                #line 549 "..\..\helpdesk\client.master"
                __w.Write(LS.Tr.Do("before start", LS.Tr.TranslationEncoding.Html));
                
                #line default
                #line hidden
                __w.Write("</option>\r\n                <option value=\"-10\">10 ");
                
                #line 550 "..\..\helpdesk\client.master"
                __w.Write(LS.Tr.Do("minutes", LS.Tr.TranslationEncoding.Html).ToLower());
                
                #line default
                #line hidden
                __w.Write(" ");
                
                #line 550 "..\..\helpdesk\client.master"
                __w.Write(LS.Tr.Do("before start", LS.Tr.TranslationEncoding.Html));
                
                #line default
                #line hidden
                __w.Write("</option>\r\n            </optgroup>\r\n            <optgroup label=\"--------------" +
                        "------\">\r\n                <option value=\"5\">5 ");
                
                #line 552 "..\..\helpdesk\client.master"
                __w.Write(LS.Tr.Do("minutes", LS.Tr.TranslationEncoding.Html).ToLower());
                
                #line default
                #line hidden
                __w.Write("</option>\r\n                <option value=\"10\">10 ");
                
                #line 553 "..\..\helpdesk\client.master"
                __w.Write(LS.Tr.Do("minutes", LS.Tr.TranslationEncoding.Html).ToLower());
                
                #line default
                #line hidden
                __w.Write("</option>\r\n                <option value=\"15\">15 ");
                
                #line 554 "..\..\helpdesk\client.master"
                __w.Write(LS.Tr.Do("minutes", LS.Tr.TranslationEncoding.Html).ToLower());
                
                #line default
                #line hidden
                __w.Write("</option>\r\n                <option value=\"30\">30 ");
                
                #line 555 "..\..\helpdesk\client.master"
                __w.Write(LS.Tr.Do("minutes", LS.Tr.TranslationEncoding.Html).ToLower());
                
                #line default
                #line hidden
                __w.Write("</option>\r\n            </optgroup>\r\n            <optgroup label=\"--------------" +
                        "------\">\r\n                ");
                
                #line 557 "..\..\helpdesk\client.master"
                // Same doubling loop as the per-event list, giving values 60, 120, 240 and 480.
                for (int k = 1; k < 9; k+=k) {
                    
                    #line default
                    #line hidden
                    __w.Write("\r\n                    <option value=\"");
                    
                    #line 558 "..\..\helpdesk\client.master"
                    __w.Write(k*60);
                    
                    #line default
                    #line hidden
                    __w.Write("\">");
                    
                    #line 558 "..\..\helpdesk\client.master"
                    __w.Write(k);
                    
                    #line default
                    #line hidden
                    __w.Write(" ");
                    
                    #line 558 "..\..\helpdesk\client.master"
                    __w.Write(LS.Tr.Do("hours", LS.Tr.TranslationEncoding.Html));
                    
                    #line default
                    #line hidden
                    __w.Write("</option>    \r\n                ");
                    
                    #line 559 "..\..\helpdesk\client.master"
                }
                
                #line default
                #line hidden
                __w.Write("\r\n                <option value=\"720\">0.5 ");
                
                #line 560 "..\..\helpdesk\client.master"
                __w.Write(LS.Tr.Do("days", LS.Tr.TranslationEncoding.Html).ToLower());
                
                #line default
                #line hidden
                __w.Write("</option>\r\n            </optgroup>\r\n            <optgroup label=\"--------------" +
                        "------\">\r\n                <option value=\"1440\">1 ");
                
                #line 562 "..\..\helpdesk\client.master"
                __w.Write(LS.Tr.Do("day", LS.Tr.TranslationEncoding.Html).ToLower());
                
                #line default
                #line hidden
                __w.Write("</option>\r\n                <option value=\"2880\">2 ");
                
                #line 563 "..\..\helpdesk\client.master"
                __w.Write(LS.Tr.Do("days", LS.Tr.TranslationEncoding.Html).ToLower());
                
                #line default
                #line hidden
                __w.Write("</option>\r\n                <option value=\"4320\">3 ");
                
                #line 564 "..\..\helpdesk\client.master"
                __w.Write(LS.Tr.Do("days", LS.Tr.TranslationEncoding.Html).ToLower());
                
                #line default
                #line hidden
                __w.Write("</option>\r\n                <option value=\"5760\">4 ");
                
                #line 565 "..\..\helpdesk\client.master"
                __w.Write(LS.Tr.Do("days", LS.Tr.TranslationEncoding.Html).ToLower());
                
                #line default
                #line hidden
                __w.Write("</option>\r\n            </optgroup>\r\n            <optgroup label=\"--------------" +
                        "------\">\r\n                <option value=\"10080\">1 ");
                
                #line 567 "..\..\helpdesk\client.master"
                __w.Write(LS.Tr.Do("week", LS.Tr.TranslationEncoding.Html).ToLower());
                
                #line default
                #line hidden
                __w.Write("</option>\r\n                <option value=\"20160\">2 ");
                
                #line 568 "..\..\helpdesk\client.master"
                __w.Write(LS.Tr.Do("weeks", LS.Tr.TranslationEncoding.Html).ToLower());
                
                #line default
                #line hidden
                __w.Write("</option>\r\n            </optgroup>\r\n        </select>\r\n    ");
                
                #line 570 "..\..\helpdesk\client.master"
            }
            
            #line default
            #line hidden
            
            #line 571 "..\..\helpdesk\client.master"
            // The inactive-agent notice shows when disablehelpdesk is False, the user is Inactive
            // and the session has no inactiveagenterror entry. && evaluates left to right, so the
            // session is consulted only after the first two checks pass. The same (bool) cast
            // rules as the avatar marker apply.
            if ((!(bool)(((System.Data.DataTable)(this.Application["hdsetup"])).Rows[0]["disablehelpdesk"]) 
                        && (LS.User.Current().Inactive && (this.Session["inactiveagenterror"] == null)))) {
                
                #line default
                #line hidden
                // The notice uses z-index 1001, above the 999 layer of the dropdown panels and the
                // user details container, so it stays on top of them.
                __w.Write("\r\n        <div id=\"inactiveagenterror\" style=\"position: fixed; top: 40px; ri" +
                        "ght:10px; padding: 10px; border-radius: 3px; background-color: #ffffff; color: #" +
                        "ff0000; cursor: pointer; box-shadow: 0 4px 8px #888888; border: 1px solid #b6b6b" +
                        "6; z-index: 1001;\">\r\n            \r\n            <span style=\"float: left; margi" +
                        "n-left: 4px;\">");
                
                #line 574 "..\..\helpdesk\client.master"
                // The notice text and button labels are written through Tr.Do with Html encoding
                // because they go straight into markup.
                __w.Write(LS.Tr.Do("You are currently an inactive helpdesk agent", LS.Tr.TranslationEncoding.Html));
                
                #line default
                #line hidden
                __w.Write(".</span><br class=\"clear\"/>\r\n            <table>\r\n                <tr>\r\n                " +
                        "    <td><img width=\"16\" height=\"16\" src=\"");
                
                #line 577 "..\..\helpdesk\client.master"
                __w.Write(LS.General.PathPrefix());
                
                #line default
                #line hidden
                __w.Write("images/evinformation.png\" alt=\"\" align=\"absbottom\" style=\"float: left; margin-t" +
                        "op: 2px;\"></td>\r\n                    <td><span style=\"color: #000000; float: left" +
                        "; margin-top: 2px;\"><a href=\"http://www.vendor.example/kb/204/you-are-currently-a" +
                        "n-inactive-helpdesk-agent.html\" target=\"_blank\">");
                
                #line 578 "..\..\helpdesk\client.master"
                __w.Write(LS.Tr.Do("Click here", LS.Tr.TranslationEncoding.Html));
                
                #line default
                #line hidden
                __w.Write("</a> ");
                
                #line 578 "..\..\helpdesk\client.master"
                __w.Write(LS.Tr.Do("to resolve this notification", LS.Tr.TranslationEncoding.Html));
                
                #line default
                #line hidden
                __w.Write(".</span></td>\r\n                </tr>\r\n            </table>\r\n           " +
                        " <br class=\"clear\"/>\r\n            <a href=\"#\" class=\"btn\" style=\"margin-left" +
                        ": 3px;\">");
                
                #line 581 "..\..\helpdesk\client.master"
                // The OK link has no href target beyond #; any dismissal behavior comes from
                // client script.
                __w.Write(LS.Tr.Do("OK", LS.Tr.TranslationEncoding.Html));
                
                #line default
                #line hidden
                __w.Write("</a>\r\n        </div>\r\n    ");
                
                #line 582 "..\..\helpdesk\client.master"
            }
            
            #line default
            #line hidden
        }
        
        /// <summary>
        /// Assembles the top-level tree in order: a literal with the doctype and opening html tag,
        /// the head, a whitespace literal, the body, and the closing html literal. Top-level
        /// controls render in the order added, so this sequence is the final shape of the page.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void __BuildControlTree(global::ASP.helpdesk_client_master __ctrl) {
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(__ctrl));
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\"" +
                        " \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">\r\n<html xmlns=\"http" +
                        "://www.w3.org/1999/xhtml\" >\r\n\r\n    "));
            // The head is built here, which also builds HeadContent and instantiates the content
            // page's head template at tree-building time.
            System.Web.UI.HtmlControls.HtmlHead __ctrl5 = this.__BuildControlHead1();
            @__parser.AddParsedSubObject(__ctrl5);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n    "));
            // Building the body builds the server form and MainContent, instantiating the main
            // content template.
            System.Web.UI.HtmlControls.HtmlGenericControl __ctrl6 = this.__BuildControlBody1();
            @__parser.AddParsedSubObject(__ctrl6);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n</html>\r\n"));
        }
        
        /// <summary>
        /// The framework calls this while constructing the page's controls. Base initialization
        /// runs first, then __BuildControlTree builds the tree. ContentTemplates is read at that
        /// point, so the content page's templates must already be assigned for their controls to
        /// appear.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected override void FrameworkInitialize() {
            base.FrameworkInitialize();
            this.__BuildControlTree(this);
        }
    }
}
