namespace ASP
{
    using System.Web;
    using System.Web.UI;

    /// <summary>
    /// The parts of the compiled ~/configuration/HelpdeskEmail/HelpdeskEmailActions.aspx that 056_ASP
    /// lacks: its constructor and its content, the form of the mailbox that the code-behind loads
    /// (passwords shown as *****, which keeps them).
    /// </summary>
    public partial class configuration_helpdeskemail_helpdeskemailactions_aspx
    {
        /// <summary>
        /// The constructor sets this page's virtual path and records the .aspx file itself as the
        /// one file the compiled page depends on.
        /// </summary>
        public configuration_helpdeskemail_helpdeskemailactions_aspx()
        {
            this.AppRelativeVirtualPath = "~/configuration/HelpdeskEmail/HelpdeskEmailActions.aspx";
            __fileDependencies = this.GetWrappedFileDependencies(new[] { this.AppRelativeVirtualPath });
        }

        private void __BuildControlTree(configuration_helpdeskemail_helpdeskemailactions_aspx __ctrl)
        {
            __ctrl.SetRenderMethodDelegate(this.__Render);
        }

        private void __Render(HtmlTextWriter __w, Control parameterContainer)
        {
            // The form posts back to this page with action=saveaccount and the id of the account
            // being shown.
            __w.Write("<form id=\"emailaccountform\" method=\"post\" action=\"HelpdeskEmailActions.aspx?action=saveaccount&amp;id=" + Account["AccountID"] + "\">\r\n");
            foreach (var field in new[] { "Address", "DisplayName", "ServerIncoming", "ServerOutgoing" })
            {
                // The input name is the field in lower case, so "ServerIncoming" posts as
                // "serverincoming". The value is attribute-encoded.
                __w.Write("<label>" + field + " <input name=\"" + field.ToLowerInvariant() + "\" value=\"" + HttpUtility.HtmlAttributeEncode(Account[field].ToString()) + "\" /></label>\r\n");
            }

            foreach (var field in new[] { "PasswordIncoming", "PasswordOutgoing" })
            {
                // A stored password is written only as *****, and a value that is not a string is
                // written as an empty field. The real password never reaches the page, but the
                // field still shows whether one is set.
                __w.Write("<label>" + field + " <input type=\"password\" name=\"" + field.ToLowerInvariant() + "\" value=\"" + (Account[field] is string ? "*****" : string.Empty) + "\" /></label>\r\n");
            }

            __w.Write("</form>\r\n");
        }
    }
}
