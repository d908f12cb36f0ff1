/*
 * Builds a master page's control tree during framework initialization. The override runs the base
 * setup and then the private builder, which turns view state off and appends the children in
 * order: the doctype and opening html literal, a head control, a generic HTML control, and the
 * closing html literal.
 */
namespace ASP {
    #line 4 "c:\Ralvorix\Framework\Masters\main.master"
    
    #line default
    #line hidden
    using System.Diagnostics;
    using System.Web;
    using System.Web.Security;
    
    #line 1 "c:\Ralvorix\Framework\Masters\main.master"
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;

    
    #line 37 "c:\Ralvorix\Framework\Masters\main.master"
    
    #line default
    #line hidden
    
    #line 104 "c:\Ralvorix\Framework\Masters\main.master"
    
    #line default
    #line hidden
    
    #line 106 "c:\Ralvorix\Framework\Masters\main.master"
    using System.Data.SqlClient;
    
    #line default
    #line hidden
    
    #line 35 "c:\Ralvorix\Framework\Masters\main.master"
    
    #line default
    #line hidden
    
    
    public partial class main_master : global::main {
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void __BuildControlTree(main_master __ctrl) {
            // Both switches turn view state off for this master page, and child controls added
            // below inherit that setting unless they change it themselves.
            __ctrl.ViewStateMode = System.Web.UI.ViewStateMode.Disabled;

            #line 9 "c:\Ralvorix\Framework\Masters\main.master"
            __ctrl.EnableViewState = false;
            
            #line default
            #line hidden
            // AddParsedSubObject appends each child in call order, so the sequence of these calls
            // is the order the markup renders.
            System.Web.UI.IParserAccessor __parser = ((System.Web.UI.IParserAccessor)(__ctrl));
            __parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">\r\n<html xmlns=\"http://www.w3.org/1999/xhtml\" >\r\n"));
            System.Web.UI.HtmlControls.HtmlHead @__ctrl1;
            @__ctrl1 = this.__BuildControlmaster_Head();
            __parser.AddParsedSubObject(@__ctrl1);
            __parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n    "));
            System.Web.UI.HtmlControls.HtmlGenericControl @__ctrl4;
            @__ctrl4 = this.__BuildControl__control4();
            __parser.AddParsedSubObject(@__ctrl4);
            __parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n</html>\r\n"));
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected override void FrameworkInitialize() {
            // Base initialization runs first, and only then is the tree built, once for each page
            // instance.
            base.FrameworkInitialize();
            this.__BuildControlTree(this);
        }
    }
}
