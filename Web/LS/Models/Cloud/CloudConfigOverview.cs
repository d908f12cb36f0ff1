namespace LS.Models.Cloud
{
    /// <summary>
    /// The installation's link with a cloud site (tsysCloudConfiguration).
    /// </summary>
    public class CloudConfigOverview
    {
        public string SiteName { get; set; }
    }
}
