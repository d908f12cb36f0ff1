namespace LS.Models.Cloud
{
    /// <summary>
    /// The installation's link with a cloud site (tsysCloudConfiguration): the site, the scanning
    /// server that syncs with it and the link's Status (0 linked, 1 initial push, 2 unlinking).
    /// </summary>
    public class CloudConfigOverview
    {
        public string SiteName { get; set; }

        /// <summary>
        /// The site's name, as the cloud calls it.
        /// </summary>
        public string ClientName => this.SiteName;

        public string ScanningServerName { get; set; }

        public int Status { get; set; }

        public bool IsInitialPush => this.Status == 1;

        public bool IsDeleting => this.Status == 2;

        /// <summary>
        /// The link, or null when the installation is linked with no site.
        /// </summary>
        public static CloudConfigOverview Read()
        {
            var rows = DB.ExecuteDataset("SELECT SiteName, ScanningServerName, Status FROM tsysCloudConfiguration").Rows;
            return rows.Count == 0 ? null : new CloudConfigOverview { SiteName = rows[0]["SiteName"].ToString(), ScanningServerName = rows[0]["ScanningServerName"] as string, Status = rows[0]["Status"] as int? ?? 0 };
        }

        public string StatusText()
        {
            return this.IsInitialPush ? "Initial push..." : this.IsDeleting ? "Unlinking..." : "Linked";
        }

        public string GetSyncColor()
        {
            return this.IsDeleting ? "red" : this.IsInitialPush ? "orange" : "green";
        }
    }
}
