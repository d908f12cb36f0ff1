using System.Configuration;

namespace LS.Utility
{
    /// <summary>
    /// Properties of the whole site, read from web.config.
    /// </summary>
    public static class ApplicationProperties
    {
        /// <summary>
        /// True when the setting UiModernization is "true": the pages then take their modern look.
        /// </summary>
        public static bool IsUiModernizationEnabled()
        {
            return bool.TryParse(ConfigurationManager.AppSettings["UiModernization"], out var on) && on;
        }
    }
}
