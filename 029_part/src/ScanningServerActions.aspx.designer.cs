/// <summary>
/// Scanning_ScanningMethods_ScanningServerActions class.
/// </summary>
/// <remarks>
/// Auto-generated class.
/// </remarks>
public partial class Scanning_ScanningMethods_ScanningServerActions {
    
    /// <summary>
    /// Control editExistingAwsCredential.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.RadioButton editExistingAwsCredential;
    
    /// <summary>
    /// Control editNewAwsCredential.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.RadioButton editNewAwsCredential;
    
    /// <summary>
    /// Control acteditscantargetFrm.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.HtmlControls.HtmlForm acteditscantargetFrm;
}
