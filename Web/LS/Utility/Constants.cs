namespace LS.Utility
{
    /// <summary>
    /// The names the pages use for the company and its cloud platform, and the pages' messages.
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

        /// <summary>
        /// The messages of the scanning target form's checks.
        /// </summary>
        public const string NoSpecialSignsError = "Special characters such as < > \" ' are not allowed.";
        public const string NoSpecialSignsExtendedError = "Special characters such as < > \" ' % ; are not allowed.";
        public const string DirectoryIdFormatError = "The directory (tenant) ID must be a GUID.";
        public const string ApplicationIdFormatError = "The application (client) ID must be a GUID.";
        public const string CredentialNameMaxLengthError = "The credential name can be at most 250 characters.";
        public const string CredentialNameIsAlreadyInUseError = "This credential name is already in use.";
        public const string CertificateThumbprintLengthError = "A certificate thumbprint has 40 characters.";
    }
}
