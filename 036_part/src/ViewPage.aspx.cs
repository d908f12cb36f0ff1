/*
 * Code-behind that only declares public page fields and contains no logic.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;


public partial class ViewPage : LS.NoViewStatePage
{
    /// <summary>
    /// Defaults to 1; the other fields keep their type defaults until set elsewhere.
    /// </summary>
    public int TemplateID = 1;
    public string Loadertext;
    public int NumberOfWidgets;
    public int tabID;
    public bool isGlobal;
}
