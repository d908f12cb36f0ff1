/// <summary>
/// The code-behind of ~/Firstrun/LicenseKey.aspx, the wizard's unlock step, whose markup holds all
/// it shows (the key it asks for is saved with the wizard's form).
/// </summary>
public partial class Firstrun_LicenseKey : System.Web.UI.Page
{
}
