namespace LS.Enums
{
    /// <summary>
    /// What LS.Controllers.CacheController keeps for the whole site.
    /// </summary>
    public enum CacheItem
    {
        License
    }
}
