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
