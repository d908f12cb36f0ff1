using System.Drawing;

/// <summary>
/// Stand-in for the obfuscator's resource table, whose data is not in the repository: the logo is a
/// blank image.
/// </summary>
internal static class ResourceLoader
{
    internal static Image bdh() => new Bitmap(1, 1);
}
