using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Ralvorix.FeatureToggles
{
    /// <summary>
    /// The switches the scanning service reads, and the list of all switches. Like the others, each
    /// is off unless its setting FeatureToggle.&lt;name&gt; is "true"; the name is the property's,
    /// less "Is" and "Enabled" (or "Use"): UseDeploymentsV2 is FeatureToggle.DeploymentsV2.
    /// </summary>
    public static partial class FeatureTogglesProvider
    {
        public static bool IsMsGraphAzureAdScanningEnabled => IsEnabled("MsGraphAzureAdScanning");

        public static bool UseDeploymentsV2 => IsEnabled("DeploymentsV2");

        public static bool IsLsAgentGroupUpdateEnabled => IsEnabled("LsAgentGroupUpdate");

        public static bool IsCredentialfullFingerprintingEnabled => IsEnabled("CredentialfullFingerprinting");

        public static bool IsCloudScanningCredentialEncryptionEnabled => IsEnabled("CloudScanningCredentialEncryption");

        public static bool IsScanQueueStuckRestartEnabled => IsEnabled("ScanQueueStuckRestart");

        public static bool IsScanQueueStuckLogThreadsEnabled => IsEnabled("ScanQueueStuckLogThreads");

        public static bool IsScanQueueStuckAbortThreadsEnabled => IsEnabled("ScanQueueStuckAbortThreads");

        public static bool IsResourceApiEnabled => IsEnabled("ResourceApi");

        public static bool IsLapsEnabled => IsEnabled("Laps");

        public static bool IsAdGroupsCleanupEnabled => IsEnabled("AdGroupsCleanup");

        public static bool IsMonitoringEnabled => IsEnabled("Monitoring");

        public static bool IsFingV3Enabled => IsEnabled("FingV3");

        public static bool IsCatalogSoftwareEnabled => IsEnabled("CatalogSoftware");

        /// <summary>
        /// The switches that are on; the service runs the gated scripts named after them.
        /// </summary>
        public static IReadOnlyCollection<FeatureToggle> GetAllEnabledFeatureToggles() => GetAll().Where(t => t.IsEnabled).ToList();

        /// <summary>
        /// Every switch with its state, as JSON: [{"Key":"DeploymentsV2","IsEnabled":false},...].
        /// </summary>
        public static string GetAsJson() =>
            "[" + string.Join(",", GetAll().Select(t => $"{{\"Key\":\"{t.Key}\",\"IsEnabled\":{(t.IsEnabled ? "true" : "false")}}}")) + "]";

        /// <summary>
        /// Tells of each switch that the settings file turns on, as all are off by default.
        /// </summary>
        public static void LogFeatureTogglesEnabledOrDisabledByUser(Action<string> log)
        {
            foreach (FeatureToggle toggle in GetAllEnabledFeatureToggles())
            {
                log($"Feature toggle {toggle.Key} is enabled in the settings file.");
            }
        }

        private static IEnumerable<FeatureToggle> GetAll() =>
            typeof(FeatureTogglesProvider).GetProperties(BindingFlags.Public | BindingFlags.Static)
                .Where(p => p.PropertyType == typeof(bool))
                .Select(p => new FeatureToggle(KeyOf(p.Name)))
                .OrderBy(t => t.Key);

        private static string KeyOf(string property) =>
            property.StartsWith("Use") ? property.Substring(3) : property.Substring(2, property.Length - "IsEnabled".Length);
    }
}
