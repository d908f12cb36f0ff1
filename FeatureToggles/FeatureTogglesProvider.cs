using System.Configuration;

namespace Ralvorix.FeatureToggles
{
    /// <summary>
    /// Features that are switched on or off in the running program's settings file: the setting
    /// FeatureToggle.&lt;name&gt; is "true" or "false", and a feature without one is off.
    /// </summary>
    public static partial class FeatureTogglesProvider
    {
        public static bool IsUiNotificationsEnabled => IsEnabled("UiNotifications");

        public static bool IsProductivityDisplaysEnabled => IsEnabled("ProductivityDisplays");

        public static bool IsCloudAwarenessEnabled => IsEnabled("CloudAwareness");

        public static bool IsViewLapsEnabled => IsEnabled("ViewLaps");

        public static bool IsAdDomainScanningOptionsEnabled => IsEnabled("AdDomainScanningOptions");

        public static bool IsLdapsEnabled => IsEnabled("Ldaps");

        internal static bool IsEnabled(string name)
        {
            return bool.TryParse(ConfigurationManager.AppSettings["FeatureToggle." + name], out var on) && on;
        }
    }
}
