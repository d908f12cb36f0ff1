using System.Collections.Generic;
using System.Web;
using System.Web.UI;

namespace LS.CustomControls
{
    /// <summary>
    /// A link of the left navigation: its image (from images/), its text, and a chevron when it
    /// opens the popup PopupId.
    /// </summary>
    public class NavigationLinkControl : LsControl
    {
        public string Image { get; set; }

        public string Text { get; set; }

        public string Link { get; set; }

        /// <summary>
        /// Marks a link to a feature that is new.
        /// </summary>
        public bool IsNew { get; set; }

        /// <summary>
        /// The id of the NavigationPopupControl that this link opens; empty for none.
        /// </summary>
        public string PopupId { get; set; }

        public Dictionary<string, string> ExtraAttributes { get; set; }

        protected override void Write(HtmlTextWriter w)
        {
            w.Write("<div class=\"navigation-link\"");
            Attribute(w, "id", this.ID);
            w.Write("><a");
            Attribute(w, "href", this.Link);
            Attribute(w, "class", this.CssClass);
            Attribute(w, "rel", this.Rel);
            Attribute(w, "data-cy", this.CypressAttribute);
            Attribute(w, "data-popup", this.PopupId);
            foreach (var attribute in this.ExtraAttributes ?? new Dictionary<string, string>())
            {
                Attribute(w, attribute.Key, attribute.Value);
            }

            w.Write("><table cellpadding=\"0\" cellspacing=\"0\"><tr><td><img src=\"" + General.PathPrefix() + "images/" + HttpUtility.HtmlAttributeEncode(this.Image) + "\" width=\"16\" height=\"16\" alt=\"\"/></td><td>");
            w.Write(HttpUtility.HtmlEncode(this.Text));
            if (this.IsNew)
            {
                w.Write("<span class=\"navigation-amount\">" + Tr.Do("New", Tr.TranslationEncoding.HtmlEncode) + "</span>");
            }

            w.Write("</td><td>");
            if (!string.IsNullOrEmpty(this.PopupId))
            {
                w.Write("<img class=\"left-menu-chevron\" src=\"" + General.PathPrefix() + "images/arrow_right.png\" alt=\"\"/>");
            }

            w.Write("</td></tr></table></a></div>");
        }
    }
}
