using System.Runtime.CompilerServices;

namespace PrineMex.Logging;

/// <summary>
/// The caller's line, which the database's connection log records beside its member and file.
/// </summary>
public static class LineNumber
{
    public static int Get([CallerLineNumber] int line = 0) => line;
}
