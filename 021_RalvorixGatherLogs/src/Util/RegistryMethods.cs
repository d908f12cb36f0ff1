using Microsoft.Win32;

namespace Ralvorix.GatherLogs.Util
{
    /// <summary>
    /// Finds the install folders from their uninstall entries in the local machine's registry
    /// </summary>
    internal class RegistryMethods
    {
        /// <summary>
        /// The native view comes first, then the 32-bit view under WOW6432Node. The first non-empty
        /// location wins.
        /// </summary>
        private static readonly string[] UninstallKeys =
        {
            @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\",
            @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\",
        };

        internal string GetRalvorixInstallLocation() => GetInstallLocation("Ralvorix_is1");

        internal string GetLsAgentInstallLocation() => GetInstallLocation("LsAgent_is1");

        private static string GetInstallLocation(string product)
        {
            foreach (var uninstallKey in UninstallKeys)
            {
                using (var key = Registry.LocalMachine.OpenSubKey(uninstallKey + product))
                {
                    // A missing key or value, or a value that is not a string, gives null.
                    var location = key?.GetValue("InstallLocation") as string;

                    if (!string.IsNullOrEmpty(location))
                    {
                        return location;
                    }
                }
            }

            // Null when neither view holds a non-empty location.
            return null;
        }
    }
}
