using LS.Enums;

namespace LS
{
    /// <summary>
    /// The installation's licence, from its key (the setting "license"). The key format is not part
    /// of this source, so no key can be verified here: every field keeps its default, Status stays
    /// InvalidKey and the edition Freeware, and the site runs as it does without a licence.
    /// </summary>
    public class License
    {
        public License(string key)
        {
            this.Key = key;
        }

        public string Key { get; }

        public LicenseStatus Status { get; } = LicenseStatus.InvalidKey;

        public LicenseType Edition { get; } = LicenseType.Freeware;

        public string Orderedby { get; } = string.Empty;

        public string OrderReference { get; } = string.Empty;

        /// <summary>
        /// The number of assets the licence covers; 0 is no limit.
        /// </summary>
        public int Assets { get; }

        /// <summary>
        /// True for a verified licence of a paid edition, which opens the features that freeware lacks.
        /// </summary>
        public bool HasAccessToFeatures()
        {
            return this.Status == LicenseStatus.ValidKey && this.Edition != LicenseType.Freeware;
        }

        /// <summary>
        /// True when the given number of assets is more than a verified licence covers; without one, any asset is.
        /// </summary>
        public bool AboveAssetLimit(int assets)
        {
            return this.Status != LicenseStatus.ValidKey ? assets > 0 : this.Assets > 0 && assets > this.Assets;
        }
    }
}
