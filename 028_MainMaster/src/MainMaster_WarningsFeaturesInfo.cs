using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ASP.mainmaster;
using Ralvorix.FeatureToggles;
using LS;
using LS.CustomControls.Notifications;
using LS.Extensions;
using LS.Models;
using LS.Utility;
using Notification = LS.Enums.Notification;

public partial class MainMaster_WarningsFeaturesInfo : LS.Pages.UserPage
{
}
