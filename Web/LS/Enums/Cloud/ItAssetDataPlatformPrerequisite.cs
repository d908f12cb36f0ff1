using LS.Utility;

namespace LS.Enums.Cloud
{
    /// <summary>
    /// The checks that must pass before the installation links with a cloud site, by the number the
    /// link page's rows (prerequisite{Number}) and scripts use.
    /// </summary>
    public class ItAssetDataPlatformPrerequisite
    {
        public static readonly ItAssetDataPlatformPrerequisite WebsiteInternetAccess = new ItAssetDataPlatformPrerequisite(1, "The web console can reach the " + Constants.CloudPlatform);
        public static readonly ItAssetDataPlatformPrerequisite ScanningServerInternetAccess = new ItAssetDataPlatformPrerequisite(2, "The scanning server can reach the " + Constants.CloudPlatform);

        public static readonly ItAssetDataPlatformPrerequisite[] All = { WebsiteInternetAccess, ScanningServerInternetAccess };

        /// <summary>
        /// Shown beside a check that was not run because one it depends on failed.
        /// </summary>
        public const string DependencyFailureDescription = "This check depends on a check that failed.";

        private ItAssetDataPlatformPrerequisite(int number, string name)
        {
            this.Number = number;
            this.Name = name;
        }

        public int Number { get; }

        public string Name { get; }
    }
}
