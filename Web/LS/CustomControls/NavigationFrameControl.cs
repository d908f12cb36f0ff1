using System.Linq;
using System.Web;
using System.Web.UI;

namespace LS.CustomControls
{
    /// <summary>
    /// A titled group of links in the left navigation; written only when one of its links is shown.
    /// </summary>
    public class NavigationFrameControl : LsControl
    {
        public string Text { get; set; }

        public LsControl[] Links { get; set; }

        protected override void Write(HtmlTextWriter w)
        {
            var links = (this.Links ?? new LsControl[0]).Where(link => link != null).Select(link => link.ToString()).Where(link => link.Length > 0).ToList();
            if (links.Count == 0)
            {
                return;
            }

            w.Write("<div class=\"navigation-frame\"");
            Attribute(w, "id", this.ID);
            Attribute(w, "data-cy", this.CypressAttribute);
            w.Write("><span>" + HttpUtility.HtmlEncode(this.Text) + "</span>");
            links.ForEach(w.Write);
            w.Write("</div>");
        }
    }
}
