/// <summary>
/// 029_part's markup names ~/Scanning/Scanning.master, which is not in the first commit: the page
/// takes the main master, whose placeholders (HeadContent, MainContent) it fills, set here as a
/// plain page must (README, "Web console").
/// </summary>
public partial class Scanning_ScanningMethods_ScanServer
{
    protected override void OnPreInit(System.EventArgs e)
    {
        this.MasterPageFile = "~/main.master";
        base.OnPreInit(e);
    }
}
