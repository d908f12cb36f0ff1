/// <summary>
/// Stand-in for the obfuscator's start-up of its string and resource tables, whose data is not in
/// the repository. There is nothing to load, so it does nothing.
/// </summary>
internal static class AppInitializer
{
    internal static void axa()
    {
    }
}
