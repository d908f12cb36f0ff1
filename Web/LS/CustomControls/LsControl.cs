using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace LS.CustomControls
{
    /// <summary>
    /// A piece of the navigation, written out as HTML by ToString() (the pages write it with
    /// Write(object)). It is shown only to users with its Permission, when set, and only while
    /// its SpecialRequirements (a feature switch, say) hold.
    /// </summary>
    public abstract class LsControl : WebControl
    {
        public Enums.Permission? Permission { get; set; }

        public bool SpecialRequirements { get; set; } = true;

        /// <summary>
        /// Written as the rel attribute; the scripts read it (e.g. the cloud information's number).
        /// </summary>
        public string Rel { get; set; }

        /// <summary>
        /// Written as the data-cy attribute, which names the element for the front-end tests.
        /// </summary>
        public string CypressAttribute { get; set; }

        public bool Shown => this.SpecialRequirements && (this.Permission == null || User.Current().IsInRole(this.Permission.Value));

        public override string ToString()
        {
            using (var text = new StringWriter())
            {
                if (this.Shown)
                {
                    this.Write(new HtmlTextWriter(text));
                }

                return text.ToString();
            }
        }

        protected abstract void Write(HtmlTextWriter w);

        protected static void Attribute(HtmlTextWriter w, string name, string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                w.Write(" " + name + "=\"" + HttpUtility.HtmlAttributeEncode(value) + "\"");
            }
        }
    }
}
