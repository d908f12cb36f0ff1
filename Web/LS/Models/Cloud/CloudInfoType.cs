using System.Linq;
using System.Text.RegularExpressions;

namespace LS.Models.Cloud
{
    /// <summary>
    /// A feature that lives on the linked cloud site; Id is the number the site's scripts use for it.
    /// Without a linked site its link opens MainMaster/CloudInfo.aspx, which shows Text (and Image or
    /// VideoUrl, when set) about the feature.
    /// </summary>
    public class CloudInfo
    {
        private readonly string path;

        public CloudInfo(int id, string title, string path, string text)
        {
            this.Id = id;
            this.Title = title;
            this.path = path;
            this.Text = text;
        }

        public int Id { get; }

        public string Title { get; }

        /// <summary>
        /// The feature's description, as HTML.
        /// </summary>
        public string Text { get; }

        /// <summary>
        /// An image in images/ shown above the text; none so far.
        /// </summary>
        public string Image { get; set; }

        /// <summary>
        /// The address of a video about the feature, with a query string; none so far.
        /// </summary>
        public string VideoUrl { get; set; }

        /// <summary>
        /// The feature's page on the cloud site of that name; "#" (no site linked) stays "#".
        /// </summary>
        public string GetCloudUrl(string siteName)
        {
            return siteName == "#" ? siteName : "https://app.vendor.example/" + System.Web.HttpUtility.UrlEncode(siteName) + "/" + this.path;
        }

        /// <summary>
        /// The campaign term that the "Learn more" link carries for the feature of that id: its title
        /// in lower case, words joined by "-" ("SSO settings" gives "sso-settings"); empty for an unknown id.
        /// </summary>
        public string GetUtmTerm(int id)
        {
            var info = CloudInfoType.AllCloudInfoTypes.FirstOrDefault(type => type.Id == id);
            return info == null ? string.Empty : Regex.Replace(info.Title.ToLowerInvariant(), @"[^a-z0-9]+", "-").Trim('-');
        }
    }

    /// <summary>
    /// The cloud features the navigation links to.
    /// </summary>
    public static class CloudInfoType
    {
        public static readonly CloudInfo Sso = new CloudInfo(1, "SSO settings", "settings/sso", "Let your users sign in to the Cloud with your own identity provider (single sign-on).");
        public static readonly CloudInfo Mfa = new CloudInfo(2, "MFA settings", "settings/mfa", "Require a second factor when your users sign in to the Cloud (multi-factor authentication).");
        public static readonly CloudInfo Integrations = new CloudInfo(3, "Integrations", "integrations", "Connect the Cloud with the other tools your team uses.");
        public static readonly CloudInfo PublicApi = new CloudInfo(4, "Public API", "settings/api", "Read your asset data from the Cloud in your own programs.");

        public static readonly CloudInfo[] AllCloudInfoTypes = { Sso, Mfa, Integrations, PublicApi };
    }
}
