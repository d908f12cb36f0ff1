namespace LS.Utility
{
    /// <summary>
    /// The names the pages use for the company and its cloud platform.
    /// </summary>
    public static class Constants
    {
        public const string Company = "Ralvorix";
        public const string CloudPlatform = "Cloud";
        public const string CloudPlatformSite = "Cloud site";
        public const string CloudPlatformSiteAndNonParticularNoun = "a Cloud site";
        public const string CloudPlatformSiteAndParticularNoun = "the Cloud site";
        public const string CloudPlatformSiteLinkAndNonParticularNoun = "link with a Cloud site";
        public const string CloudPlatformSiteLinkingAndNonParticularNoun = "linking with a Cloud site";
        public const string CloudPlatformSiteUnlinkVerbAndParticularNoun = "unlink this installation from the Cloud site";

        /// <summary>
        /// The folder of the cloud link pages, under configuration/.
        /// </summary>
        public const string CloudPlatformPage = "LinkWithCloudSite";
        public const string CloudPlatformPageTitle = "Link with Cloud";
        public const string CloudPlatformPageLinkButton = "Link with Cloud";
        public const string CloudPlatformPageUnlinkButton = "Unlink from Cloud";
        public const string CloudPlatformPageUnlinkTitle = "Unlink from Cloud";
    }
}
