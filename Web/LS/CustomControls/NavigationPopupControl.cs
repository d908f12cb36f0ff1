using System.Collections.Generic;
using System.Web;
using System.Web.UI;

namespace LS.CustomControls
{
    /// <summary>
    /// The popup that a navigation link with this PopupId opens: one link for each entry of Links
    /// (text, address), each with the popup's image.
    /// </summary>
    public class NavigationPopupControl : LsControl
    {
        public string Image { get; set; }

        public Dictionary<string, string> Links { get; set; }

        protected override void Write(HtmlTextWriter w)
        {
            w.Write("<div class=\"navigation-popup\"");
            Attribute(w, "id", this.ID);
            w.Write(">");
            foreach (var link in this.Links ?? new Dictionary<string, string>())
            {
                w.Write("<a href=\"" + HttpUtility.HtmlAttributeEncode(link.Value) + "\"><img src=\"" + General.PathPrefix() + "images/" + HttpUtility.HtmlAttributeEncode(this.Image) + "\" width=\"16\" height=\"16\" alt=\"\"/>" + HttpUtility.HtmlEncode(link.Key) + "</a>");
            }

            w.Write("</div>");
        }
    }
}
