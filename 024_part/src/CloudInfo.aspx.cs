/*
 * Looks up the cloud info entry whose id equals the numeric type request value.
 */
using System;
using System.Linq;
using LS.Models.Cloud;

public partial class MainMaster_CloudInfo : System.Web.UI.Page
{
    public CloudInfo Info;

    protected void Page_Load(object sender, EventArgs e)
    {
        // Throws if type is absent or not an integer.
        var type = int.Parse(Request["type"]);

        // Stays null when no entry has that id.
        Info = CloudInfoType.AllCloudInfoTypes.FirstOrDefault(x => x.Id == type);
    }
}
