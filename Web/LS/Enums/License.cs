namespace LS.Enums
{
    /// <summary>
    /// Edition of a license
    /// </summary>
    public enum LicenseType
    {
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

    /// <summary>
    /// Status of a license key; a key that is not verified keeps the first value
    /// </summary>
    public enum LicenseStatus
    {
        InvalidKey,
        ValidKey,
        ExpiredKey,
    }
}
