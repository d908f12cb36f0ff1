namespace ASP
{
    using System.Data;
    using System.Web;
    using System.Web.UI;
    using LS;

    /// <summary>
    /// The parts of the compiled ~/configuration/HelpdeskEmail/Default.aspx that 056_ASP lacks: its
    /// constructor and its content, the helpdesk's mail settings that the code-behind (008_part) loads.
    /// </summary>
    public partial class configuration_helpdeskemail_default_aspx
    {
        public configuration_helpdeskemail_default_aspx()
        {
            this.AppRelativeVirtualPath = "~/configuration/HelpdeskEmail/Default.aspx";
            __fileDependencies = this.GetWrappedFileDependencies(new[] { this.AppRelativeVirtualPath });
        }

        private void __BuildControlTree(configuration_helpdeskemail_default_aspx __ctrl)
        {
            __ctrl.SetRenderMethodDelegate(this.__Render);
        }

        private void __Render(HtmlTextWriter __w, Control parameterContainer)
        {
            __w.Write("<!DOCTYPE html>\r\n<html>\r\n<head><title>E-mail Settings | Configuration</title></head>\r\n<body>\r\n");
            // hasherror, the flags and the data sets are fields of the code-behind. Only DsSetup
            // is checked for null; the others are read directly.
            if (hasherror)
            {
                __w.Write("<p class=\"error\" id=\"hasherror\">A mailbox password was encrypted with a key that no scanning server has: enter it again.</p>\r\n");
            }

            __w.Write("<table class=\"configtable\" id=\"emailaccounts\">\r\n<tr><th>Address</th><th>Name</th><th>Incoming</th><th>Outgoing</th><th></th></tr>\r\n");
            foreach (DataRow account in DsEmailAccounts.Rows)
            {
                // Each text from the data is HTML-encoded before writing. The &amp; is the encoded
                // query separator of the href.
                __w.Write("<tr><td>" + HttpUtility.HtmlEncode(account["Address"]) + "</td><td>" + HttpUtility.HtmlEncode(account["DisplayName"]) + "</td><td>" + HttpUtility.HtmlEncode(account["ServerIncoming"])
                    + "</td><td>" + HttpUtility.HtmlEncode(account["ServerOutgoing"]) + "</td><td><a class=\"editaccount\" href=\"HelpdeskEmailActions.aspx?action=editaccount&amp;id=" + account["AccountID"] + "\">Edit</a></td></tr>\r\n");
            }

            // The same action page without an id adds a mailbox instead of editing one.
            __w.Write("</table>\r\n<a class=\"editaccount\" href=\"HelpdeskEmailActions.aspx?action=editaccount\">Add mailbox</a>\r\n");
            if (BasicAuthenticationConfigured)
            {
                __w.Write("<p id=\"basicauthentication\">A mailbox signs in with a password (basic authentication).</p>\r\n");
            }

            if (DsSetup != null)
            {
                // The checkbox is disabled, so it only shows the stored setting.
                __w.Write("<label><input type=\"checkbox\" id=\"acceptunknown\" disabled=\"disabled\" " + ConvertChecked(DsSetup["AcceptMailFromUnknownUsers"].ToString()) + " /> Create tickets from mail of unknown senders</label>\r\n");
            }

            __w.Write("<h3>Filters</h3><ul id=\"emailfilters\">");
            foreach (DataRow filter in DsFilters.Rows)
            {
                __w.Write("<li>" + HttpUtility.HtmlEncode(filter["Filter"]) + "</li>");
            }

            __w.Write("</ul>\r\n<h3>Templates</h3><ul id=\"emailtemplates\">");
            // DsTemplates and DsAutomaticClose are walked by their Values, so they are listed in
            // their own enumeration order.
            foreach (var template in DsTemplates.Values)
            {
                __w.Write("<li>" + HttpUtility.HtmlEncode(template.Name) + ": " + HttpUtility.HtmlEncode(template.Subject) + "</li>");
            }

            __w.Write("</ul>\r\n<h3>Rules</h3><ul id=\"emailrules\">");
            foreach (DataRow rule in DsRules.Rows)
            {
                __w.Write("<li>" + HttpUtility.HtmlEncode(rule["Name"]) + "</li>");
            }

            __w.Write("</ul>\r\n<h3>Automatic closing</h3><ul id=\"automaticclose\">");
            foreach (var rule in DsAutomaticClose.Values)
            {
                __w.Write("<li>" + HttpUtility.HtmlEncode(rule.State) + " after " + rule.Days + " days</li>");
            }

            __w.Write("</ul>\r\n<h3>Scanning servers that fetch the mail</h3><ul id=\"scanservers\">");
            foreach (DataRow server in scanservers.Rows)
            {
                __w.Write("<li>" + HttpUtility.HtmlEncode(server["Servername"]) + "</li>");
            }

            __w.Write("</ul>\r\n</body>\r\n</html>\r\n");
        }
    }
}
