namespace Ralvorix.Scanning;

/// <summary>
/// Readies the scanning libraries before the first scan, beside the vendor tables that the start loads. The
/// first commit's scanners need nothing readied beforehand, so there is nothing to do.
/// </summary>
public static class ScanningInitializer
{
    public static void Initialize()
    {
    }
}
