using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using PrineMex.Domain.MsStore;
using PrineMex.Utilities.Wmi;
using Ralvorix.IScanning.MsStore;

namespace Ralvorix.IScanning.MsStore
{
    public interface IMsStoreScanningManager
    {
        /// <summary>
        /// The Store apps installed on the machine of the scope (for the user of the SID, when given).
        /// </summary>
        List<MsStoreApp> ScanMsStoreApps(ManagementScope scope, ConnectionOptions options, string userSid, Action<string> log);
    }
}

namespace Ralvorix.Scanning.Windows.MsStore
{
    /// <summary>
    /// Reads the machine's package repository from its registry over WMI: each key is a package's full name
    /// (name_version_architecture_resource_publisherid); the packages of a user hold a key of the user's SID.
    /// </summary>
    public class MsStoreScanningManager : IMsStoreScanningManager
    {
        private const string PackagesKey = @"SOFTWARE\Classes\Local Settings\Software\Microsoft\Windows\CurrentVersion\AppModel\PackageRepository\Packages";

        public List<MsStoreApp> ScanMsStoreApps(ManagementScope scope, ConnectionOptions options, string userSid, Action<string> log)
        {
            var apps = new List<MsStoreApp>();
            foreach (var package in WmiUtils.GetRegistryKeysWithWmi(PackagesKey, scope, options))
            {
                var parts = package.Split('_');
                if (parts.Length != 5 || !string.IsNullOrEmpty(userSid) && !WmiUtils.GetRegistryKeysWithWmi(PackagesKey + "\\" + package, scope, options).Contains(userSid, StringComparer.OrdinalIgnoreCase))
                {
                    continue;
                }

                apps.Add(new MsStoreApp
                {
                    Name = parts[0], Version = parts[1], PackageFamilyName = parts[0] + "_" + parts[4],
                    InstallLocation = WmiUtils.GetRegistryValueWithWmi(PackagesKey + "\\" + package, "Path", scope, options, false) as string
                });
            }

            log($"{apps.Count} Store packages read.");
            return apps;
        }
    }
}
