using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using LS.Controllers;
using LS.Enums;
using LS.Enums.Notification;
using LS.Models;
using LS.Models.Cloud;
using LS.Models.ViewModels;

namespace LS.WS
{
    /// <summary>
    /// The bar at the top of every page: the signed-in user, the site's version, the licence and the linked cloud site.
    /// </summary>
    public static class TopBar
    {
        public static TopBarViewModel Load()
        {
            return new TopBarViewModel
            {
                Displayname = User.Current().Displayname,
                Version = General.GetWebversion(false),
                License = (License)CacheController.GetFromCache(CacheItem.License),
                CloudSiteName = CloudConfigOverview.Read()?.SiteName,
            };
        }
    }

    /// <summary>
    /// The main menu: the parts of the console the user's permissions open.
    /// </summary>
    public static class NavBar
    {
        private static readonly Tuple<string, string, Permission>[] Menus =
        {
            Tuple.Create("Dashboard", "Default.aspx", Permission.HomePage),
            Tuple.Create("Assets", "Assets.aspx", Permission.READ),
            Tuple.Create("Software", "Software/Default.aspx", Permission.viewSoftware),
            Tuple.Create("Helpdesk", "helpdesk/Default.aspx", Permission.AllowViewHelpdeskTickets | Permission.HelpdeskAgent),
            Tuple.Create("Deployment", "deployment/CurrentPackages.aspx", Permission.DeviceDataDeployment | Permission.ManageDeploymentPackages),
            Tuple.Create("Configuration", "configuration/ServerOptions/Default.aspx", Permission.Configuration),
        };

        public static NavBarViewModel Load()
        {
            return new NavBarViewModel { Items = Menus.Where(menu => User.Current().IsInRole(menu.Item3)).Select(menu => new[] { Tr.Do(menu.Item1, Tr.TranslationEncoding.Html), menu.Item2 }).ToList() };
        }
    }

    /// <summary>
    /// The notices of the top bar.
    /// </summary>
    public static class MenuNotifications
    {
        public static MenuNotificationsViewModel Load()
        {
            return new MenuNotificationsViewModel { NotificationCount = ForUser().Count };
        }

        /// <summary>
        /// The installation notices (tsysLocalInstallationNotifications) for the user: those without a
        /// PermissionId and those whose permission the user holds.
        /// </summary>
        internal static List<LocalInstallationNotification> ForUser()
        {
            return DB.ExecuteDataset("SELECT Id, Title, Description, Icon, Category, Criticality, MenuUrl, KbUrl, IsDismissable, PermissionId, EventDate FROM tsysLocalInstallationNotifications ORDER BY Id").AsEnumerable()
                .Where(row => !(row["PermissionId"] is int permission) || User.Current().IsInRole((Permission)(1L << permission)))
                .Select(row => new LocalInstallationNotification
                {
                    Id = (int)row["Id"],
                    Title = row["Title"] as string,
                    Description = row["Description"] as string,
                    Icon = row["Icon"] as string,
                    Category = (Category)(int)row["Category"],
                    Criticality = (Criticality)(int)row["Criticality"],
                    MenuUrl = row["MenuUrl"] as string,
                    KbUrl = row["KbUrl"] as string,
                    IsDismissable = (bool)row["IsDismissable"],
                    EventDateToShow = row["EventDate"] as DateTime?,
                }).ToList();
        }
    }

    /// <summary>
    /// The top bar's list of warnings: the installation notices, and the features a licence without
    /// access to them lacks.
    /// </summary>
    public static class WarningsFeaturesInfo
    {
        public static WarningsFeaturesInfoViewModel Load(object sender, EventArgs e)
        {
            var license = (License)CacheController.GetFromCache(CacheItem.License);
            var details = "pid=" + license.OrderReference + "&email=" + license.Orderedby + "&licensetype=" + license.Edition + "&assetlimit=" + license.Assets + "&assetcount=" + User.Current().SessionObjects["assetcount"];
            return new WarningsFeaturesInfoViewModel
            {
                License = license,
                // The first commit lists no new features, nor the features that freeware lacks.
                NewFeatures = new List<NewFeature>(),
                GatedFeatures = new List<string[]>(),
                FeatureWarningQuerystring = Convert.ToBase64String(Encoding.UTF8.GetBytes(details)),
                LocalInstallationNotifications = MenuNotifications.ForUser(),
            };
        }
    }

    /// <summary>
    /// The dialog that introduces the cloud.
    /// </summary>
    public static class CloudIntroduction
    {
        /// <summary>
        /// On the dialog's post with "Don't show this again" ticked, keeps the setting HideCloudIntroduction "True".
        /// </summary>
        public static void Load()
        {
            var page = (Page)HttpContext.Current.Handler;
            if (page.IsPostBack && page.Request.Form["HideCloudIntroduction"] == "on")
            {
                var setting = ConfigManager.Setting("HideCloudIntroduction");
                setting.Value = "True";
                setting.Save();
            }
        }
    }
}
