/*
 * ASP.NET page class for the scanning server actions page, layering control construction on the
 * Scanning_ScanningMethods_ScanningServerActions code-behind. FrameworkInitialize builds the
 * controls, ProcessRequest passes the request to the base page, and GetTypeHashCode gives a fixed
 * type hash.
 */
namespace ASP {
    /// <summary>
    ///scanning_scanningmethods_scanningserveractions_aspx 的类
    ///</summary>
    [global::System.Runtime.CompilerServices.CompilerGlobalScopeAttribute()]
    public partial class scanning_scanningmethods_scanningserveractions_aspx : global::Scanning_ScanningMethods_ScanningServerActions, System.Web.IHttpHandler {
        /// <summary>
        ///FrameworkInitialize()方法，包含生成到非正式文件的此页面的所有控件。
        ///</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected override void FrameworkInitialize() {
            base.FrameworkInitialize();
            // Runs only after the base initialization, so the controls are added to an already
            // initialized page.
            this.__BuildControlTree(this);
            // Registers the files in __fileDependencies with the page, so changes to them can
            // invalidate the compiled page.
            this.AddWrappedFileDependencies(__fileDependencies);
        }
        
        /// <summary>
        ///GetTypeHashCode()方法，它提供的哈希代码由基于所有输入
        ///文件编译的类类型算法算出。
        ///</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override int GetTypeHashCode() {
            // Returns a fixed value instead of computing one on each call.
            return -492721879;
        }
        
        /// <summary>
        ///ProcessRequest（）方法处理辅助的页面逻辑
        ///请求，生成对应的控件树结构并调用渲染方法。
        ///</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override void ProcessRequest(System.Web.HttpContext context) {
            // Adds no logic of its own; the base Page runs the whole request lifecycle.
            base.ProcessRequest(context);
        }
    }
}
