/*
 * Finds the cloud info entry whose Id equals the "type" request value and records a click under
 * its title.
 */
using System;
using System.Linq;
using LS;
using LS.Controllers;
using LS.DAL;
using LS.Enums;
using LS.Models.Cloud;
using StackExchange.Profiling;

public partial class MainMaster_CloudInfo : System.Web.UI.Page
{
    public CloudInfo Info;

    protected void Page_Load(object sender, EventArgs e)
    {
        var type = int.Parse(Request["type"]);
        Info = CloudInfoType.AllCloudInfoTypes.FirstOrDefault(x => x.Id == type);
        // Unknown Id: Info stays null and no click is recorded.
        if (Info != null)
        {
            new WebsiteClickController(new WebsiteClickRepository()).AddWebsiteClick(Info.Title, WebsiteClickType.CloudInfoShown);
        }
    }

}
