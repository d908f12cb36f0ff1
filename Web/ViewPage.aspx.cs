using System;
using System.Data;

/// <summary>
/// What 036_part's dashboard page lacks, its loading: the tab of the query's tabID (tsysDashboardTabs,
/// one of the user's or a global one; the user's first when none is named) and its widgets
/// (tsysDashboardWidgets, each a widget page the tab loads).
/// </summary>
public partial class ViewPage : System.Web.SessionState.IRequiresSessionState
{
    public DataTable Widgets = new DataTable();

    protected void Page_Load(object sender, EventArgs e)
    {
        LS.User.Current().CheckRoleRedirect(LS.Enums.Permission.HomePage);
        var tabs = LS.DB.ExecuteDataset("SELECT TabID, TabName, TemplateID, IsGlobal FROM tsysDashboardTabs WHERE (@tab = 0 OR TabID = @tab) AND (IsGlobal = 1 OR CAST(UserID AS nvarchar(50)) = @user) ORDER BY TabID",
            LS.DB.NewDBParameter("@tab", int.TryParse(Request["tabID"], out var tab) ? tab : 0), LS.DB.NewDBParameter("@user", LS.User.Current().UserId));
        if (tabs.Rows.Count == 0)
        {
            LS.General.NotFound("The dashboard tab was not found.");
        }

        tabID = (int)tabs.Rows[0]["TabID"];
        TemplateID = tabs.Rows[0]["TemplateID"] as int? ?? TemplateID;
        isGlobal = (bool)tabs.Rows[0]["IsGlobal"];
        Widgets = LS.DB.ExecuteDataset("SELECT WidgetID, Widget FROM tsysDashboardWidgets WHERE TabID = @tab ORDER BY Position", LS.DB.NewDBParameter("@tab", tabID));
        NumberOfWidgets = Widgets.Rows.Count;
        Loadertext = "Loading " + tabs.Rows[0]["TabName"] + " ...";
    }
}
