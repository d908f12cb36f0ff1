using LS.Models;

namespace LS
{
    /// <summary>
    /// The installation notices that the site's pages name; they stand in tsysLocalInstallationNotifications under these titles.
    /// </summary>
    public static class LocalInstallationNotifications
    {
        public static readonly LocalInstallationNotification AdpInitialPushComplete = new LocalInstallationNotification { Title = "Initial push to the Cloud completed" };

        public static readonly LocalInstallationNotification AssetLimitAlmostReached = new LocalInstallationNotification { Title = "Asset limit almost reached" };
    }
}
