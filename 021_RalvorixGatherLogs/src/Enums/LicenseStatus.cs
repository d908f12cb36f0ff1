namespace Ralvorix.GatherLogs.Enums
{
    /// <summary>
    /// Status of a license key; a key that is not verified keeps the first value
    /// </summary>
    internal enum LicenseStatus
    {
        InvalidKey,
        ValidKey,
        ExpiredKey,
    }
}
