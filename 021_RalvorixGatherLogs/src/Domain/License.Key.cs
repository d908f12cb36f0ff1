namespace Ralvorix.GatherLogs.Domain
{
    internal partial class License
    {
        /// <summary>
        /// The license key format is not part of this source, so no key can be verified here:
        /// every field keeps its default and <see cref="Status"/> stays InvalidKey (refused).
        /// </summary>
        private void SetLicenseParameters(string licenseKey)
        {
        }

        internal int GetAssetLimit() => this._assetLimit;
    }
}
