/// <summary>
/// Stand-in for the obfuscator's string table, whose data is not in the repository. It decodes
/// nothing: each string reads as the number that names it.
/// </summary>
internal static class StringTable
{
    internal static string asp(int id) => id.ToString();
}
