using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace ASP
{
    /// <summary>
    /// What 030_ASP's pieces of this page lack: its path, its source files and its control tree, the
    /// form addscanningtargetfrm whose render method (030) places the 33 controls below by position,
    /// and which of the page's two forms a request shows.
    /// </summary>
    public partial class scanning_scanningmethods_scanningserveractions_aspx
    {
        private static object __fileDependencies;

        public scanning_scanningmethods_scanningserveractions_aspx()
        {
            this.AppRelativeVirtualPath = "~/Scanning/ScanningMethods/ScanningServerActions.aspx";
            __fileDependencies = __fileDependencies ?? this.GetWrappedFileDependencies(new[] { "~/Scanning/ScanningMethods/ScanningServerActions.aspx" });
        }

        private void __BuildControlTree(scanning_scanningmethods_scanningserveractions_aspx __ctrl)
        {
            __ctrl.EnableViewState = false;
            __ctrl.EnableEventValidation = false;
            var form = new HtmlForm { ID = "addscanningtargetfrm" };
            foreach (var id in new[] { "DomainDns", "AdsiPath", "DomainNetbios", "Workgroup", "existingAwsCredential", "newAwsCredential", "Target", "existingMsCredential", "newMsCredential",
                "CredentialName", "ApplicationId", "DirectoryId", "SccmServer", "IPStart", "IPEnd", "Timeout", "NoSsh", "NoSnmp", "NoHttp", "NoUpnp", "NoMdns", "SshPort", "SipPort",
                "chMon", "chTue", "chWed", "chThu", "chFri", "chSat", "chSun", "Waittime", "AssetCollection", "Enabled" })
            {
                form.Controls.Add(id.StartsWith("existing") || id.StartsWith("new") ? new RadioButton { ID = id, GroupName = id.Contains("Aws") ? "awsCredential" : "msCredential", Checked = id.StartsWith("existing") }
                    : id.StartsWith("ch") || id.StartsWith("No") || id == "AssetCollection" || id == "Enabled" ? new CheckBox { ID = id, Checked = id == "Enabled", Text = id.StartsWith("ch") ? id.Substring(2) : id }
                    : new TextBox { ID = id, Text = id == "Timeout" ? "1" : id == "SshPort" ? "22" : id == "SipPort" ? "5060" : string.Empty });
            }

            form.SetRenderMethodDelegate(this.__Renderaddscanningtargetfrm);
            this.addscanningtargetfrm = form;
            ((IParserAccessor)__ctrl).AddParsedSubObject(form);
            // One form a request: the edit dialog's (029's layout piece adds it) for acteditscantarget, else the add form.
            __ctrl.SetRenderMethodDelegate((w, c) => (this.Request["action"] == "acteditscantarget" ? this.acteditscantargetFrm : form).RenderControl(w));
        }

        protected HtmlForm addscanningtargetfrm;
    }
}
