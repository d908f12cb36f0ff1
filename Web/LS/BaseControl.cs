using System.Web.UI.HtmlControls;

namespace LS
{
    /// <summary>
    /// The base of the dashboard's widgets, each a page that the dashboard loads into a tab: the widget's
    /// own form (WidgetForm), whose settings its loader reads.
    /// </summary>
    public class BaseControl : NoViewStatePage
    {
        protected HtmlForm WidgetForm;
    }
}
