namespace LS.Enums
{
    /// <summary>
    /// The links whose clicks the site counts, by the number its scripts send.
    /// </summary>
    public enum WebsiteClicks
    {
        MenuCloudInfoLink = 1
    }
}

namespace LS.Enums
{
    /// <summary>
    /// What a counted click did, beside the links of WebsiteClicks: a cloud feature's information shown.
    /// </summary>
    public enum WebsiteClickType
    {
        CloudInfoShown = 2
    }
}
