namespace LS.Models.Cloud
{
    /// <summary>
    /// A feature that lives on the linked cloud site; Id is the number the site's scripts use for it.
    /// </summary>
    public class CloudInfo
    {
        private readonly string path;

        public CloudInfo(int id, string title, string path)
        {
            this.Id = id;
            this.Title = title;
            this.path = path;
        }

        public int Id { get; }

        public string Title { get; }

        /// <summary>
        /// The feature's page on the cloud site of that name; "#" (no site linked) stays "#".
        /// </summary>
        public string GetCloudUrl(string siteName)
        {
            return siteName == "#" ? siteName : "https://app.vendor.example/" + System.Web.HttpUtility.UrlEncode(siteName) + "/" + this.path;
        }
    }

    /// <summary>
    /// The cloud features the navigation links to.
    /// </summary>
    public static class CloudInfoType
    {
        public static readonly CloudInfo Sso = new CloudInfo(1, "SSO settings", "settings/sso");
        public static readonly CloudInfo Mfa = new CloudInfo(2, "MFA settings", "settings/mfa");
        public static readonly CloudInfo Integrations = new CloudInfo(3, "Integrations", "integrations");
        public static readonly CloudInfo PublicApi = new CloudInfo(4, "Public API", "settings/api");
    }
}
