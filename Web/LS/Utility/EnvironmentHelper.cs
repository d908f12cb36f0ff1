using System;
using System.Configuration;
using LS.Enums;

namespace LS.Utility
{
    public static class EnvironmentHelper
    {
        /// <summary>
        /// The setting Environment of web.config (Production or Staging); Production when unset.
        /// </summary>
        public static ConfigurationEnvironment GetCurrentEnvironment()
        {
            return Enum.TryParse(ConfigurationManager.AppSettings["Environment"], true, out ConfigurationEnvironment environment) ? environment : ConfigurationEnvironment.Production;
        }
    }
}
