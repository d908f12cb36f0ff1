namespace Ralvorix.GatherLogs.Enums
{
    /// <summary>
    /// Edition of a license
    /// </summary>
    internal enum LicenseType
    {
        /// <summary>
        /// The order sets each member's value, counting from zero, so reordering changes the stored
        /// numbers.
        /// </summary>
        Freeware,
        Trial,
        Standard,
        Professional,
        Premium,
        Enterprise,
        Consultant,
        NetworkSupport,
        Ultimate,
        Corporate,
        AssetsLimited,
    }
}
