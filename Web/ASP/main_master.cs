namespace ASP
{
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using LS;
    using LS.Enums;
    using LS.Utility;
    using Ralvorix.FeatureToggles;

    /// <summary>
    /// The parts of the compiled ~/main.master that 040_ASP lacks: its constructor and the builders
    /// of its head and body. The head links the site's styles and scripts (the main master's script
    /// with the user's flags and the number of scanning servers) and holds the HeadContent
    /// placeholder; the body holds the top bar (MainMaster/TopBar.aspx) and the server form around MainContent.
    /// </summary>
    public partial class main_master
    {
        private ITemplate __Template_HeadContent;
        private ITemplate __Template_MainContent;

        public main_master()
        {
            this.AppRelativeVirtualPath = "~/main.master";
            // These lower-case names list the placeholders that a content page may fill.
            this.ContentPlaceHolders.Add("headcontent");
            this.ContentPlaceHolders.Add("maincontent");
        }

        /// <summary>
        /// Page events are not wired to methods by name.
        /// </summary>
        protected override bool SupportAutoEvents => false;

        private HtmlHead __BuildControlmaster_Head()
        {
            var head = new HtmlHead("head") { ID = "master_Head" };
            this.master_Head = head;
            this.HeadContent = new ContentPlaceHolder { ID = "HeadContent" };
            // Without a content page, or without a HeadContent template, the placeholder stays
            // empty.
            this.__Template_HeadContent = (ITemplate)this.ContentTemplates?["HeadContent"];
            if (this.__Template_HeadContent != null)
            {
                this.InstantiateInContentPlaceHolder(this.HeadContent, this.__Template_HeadContent);
            }

            ((IParserAccessor)head).AddParsedSubObject(this.HeadContent);
            head.SetRenderMethodDelegate(this.__Rendermaster_Head);
            return head;
        }

        private void __Rendermaster_Head(HtmlTextWriter __w, Control parameterContainer)
        {
            var version = HttpUtility.HtmlEncode(General.GetWebversion(false));
            var modern = ApplicationProperties.IsUiModernizationEnabled();
            var user = User.Current();
            __w.Write("\r\n    <meta http-equiv=\"X-UA-Compatible\" content=\"IE=edge,chrome=1\" />\r\n    <meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\" />\r\n");
            __w.Write("    <link rel=\"shortcut icon\" href=\"" + General.PathPrefix() + "favicon.ico\" type=\"image/x-icon\" />\r\n");
            // style.aspx's query is the version followed by both flags. Version "X" with both
            // flags on gives "css/style.aspx?XTrueTrue", so turning either flag on or off changes
            // the URL.
            foreach (var style in new[] { "css/style.aspx?" + version + modern + FeatureTogglesProvider.IsUiNotificationsEnabled, "css/design-tokens.css.aspx?" + version, "css/Navigation.css.aspx?" + version, "css/NavBar.css.aspx?" + version, "css/TopBar.css.aspx?" + version, "css/ralvorix/jquery-ui-1.10.1.custom.css?" + version })
            {
                __w.Write("    <link rel=\"stylesheet\" type=\"text/css\" href=\"" + General.PathPrefix() + style + "\" />\r\n");
            }

            // Both values go inside single-quoted script strings, so they are
            // JavaScript-string-encoded.
            __w.Write("    <script type=\"text/javascript\">\r\n        window.pathPrefix = '" + HttpUtility.JavaScriptStringEncode(General.PathPrefix()) + "';\r\n        window.dateFormat = '" + HttpUtility.JavaScriptStringEncode(user.DateFormat) + "';\r\n    </script>\r\n");
            foreach (var script in new[] { "js/jquery-1.9.1.min.js", "js/jquery-ui-1.10.1.custom.min.js", "js/moment.min.js", "js/ralvorix.js.aspx?" + version + "&lang=" + (int)user.Lang + "&dateformat=" + HttpUtility.UrlEncode(user.DateFormat) })
            {
                // The date format is URL-encoded into the query. The whole path is then
                // attribute-encoded, so "&" is written as "&amp;".
                __w.Write("    <script src=\"" + General.PathPrefix() + HttpUtility.HtmlAttributeEncode(script) + "\" type=\"text/javascript\"></script>\r\n");
            }

            // The master script gets the user's flags as 1 or 0 and the number of scanning
            // servers.
            __w.Write("    <script src=\"" + General.PathPrefix() + "js/main.master.js.aspx?webversion=" + HttpUtility.UrlEncode(General.GetWebversion(false))
                + "&amp;canconfigure=" + (user.IsInRole(Permission.Configuration) ? "1" : "0") + "&amp;agent=" + (user.IsAgent() ? "1" : "0")
                + "&amp;servers=" + this.ScanServers.Rows.Count + "\" type=\"text/javascript\"></script>\r\n");
            // The notifications script loads only with the modern look and the notifications
            // toggle both on.
            if (modern && FeatureTogglesProvider.IsUiNotificationsEnabled)
            {
                __w.Write("    <script src=\"" + General.PathPrefix() + "js/MenuNotifications.js.aspx?" + version + "\" type=\"text/javascript\"></script>\r\n");
            }

            // The HeadContent placeholder comes last, so that a page's own styles follow the site's.
            parameterContainer.Controls[0].RenderControl(__w);
            __w.Write("\r\n");
        }

        private HtmlGenericControl __BuildControl__control4()
        {
            var body = new HtmlGenericControl("body");
            this.serverform = new HtmlForm { ID = "serverform" };
            this.MainContent = new ContentPlaceHolder { ID = "MainContent" };
            this.__Template_MainContent = (ITemplate)this.ContentTemplates?["MainContent"];
            if (this.__Template_MainContent != null)
            {
                this.InstantiateInContentPlaceHolder(this.MainContent, this.__Template_MainContent);
            }

            ((IParserAccessor)this.serverform).AddParsedSubObject(this.MainContent);
            ((IParserAccessor)body).AddParsedSubObject(this.serverform);
            body.SetRenderMethodDelegate(this.__Render__control4);
            return body;
        }

        private void __Render__control4(HtmlTextWriter __w, Control parameterContainer)
        {
            // The top bar (with the notices and the main menu) is the page MainMaster/TopBar.aspx.
            __w.Write("\r\n");
            // The top bar page writes into the same writer. With preserveForm false it gets no
            // copy of this request's query string and form.
            this.Server.Execute(General.PathPrefix() + "MainMaster/TopBar.aspx", __w, false);
            // The content starts GetMenuHeight() pixels down, below the top bar.
            __w.Write("\r\n    <div id=\"Maincontent\" style=\"margin-top: " + General.GetMenuHeight() + "px;\">\r\n");

            // Controls[0] is the server form around MainContent.
            parameterContainer.Controls[0].RenderControl(__w);
            __w.Write("\r\n    </div>\r\n");
        }
    }
}
