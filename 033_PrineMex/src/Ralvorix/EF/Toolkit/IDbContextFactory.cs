using System.Data;
using System.Runtime.CompilerServices;

namespace Ralvorix.EF.Toolkit;

/// <summary>
/// Makes units of work: on a connection of their own, which the caller's line, member and file
/// name in the debug log, or on the caller's connection.
/// </summary>
public interface IDbContextFactory
{
    IDbContext Create([CallerLineNumber] int line = 0, [CallerMemberName] string member = "", [CallerFilePath] string file = "");

    IDbContext Create(IDbConnection context, [CallerLineNumber] int line = 0, [CallerMemberName] string member = "", [CallerFilePath] string file = "");
}
