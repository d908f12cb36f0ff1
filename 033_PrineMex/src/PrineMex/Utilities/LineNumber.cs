using System.Runtime.CompilerServices;

namespace PrineMex.Utilities;

public static class LineNumber
{
    /// <summary>
    /// The caller's line in its file, as the connection log names the caller.
    /// </summary>
    public static int Get([CallerLineNumber] int line = 0) => line;
}
