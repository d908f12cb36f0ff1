using System.Data;
using System.Runtime.CompilerServices;
using PrineMex.DL.Infrastructure;
using Ralvorix.EF.Toolkit;

namespace PrineMex.DL.Toolkit;

/// <summary>
/// Makes <see cref="DatabaseContext"/>s.
/// </summary>
public class DbContextFactory : IDbContextFactory
{
    /// <summary>
    /// The compiler fills line, member and file with the caller's details, and they go to the new
    /// connection. Only this overload creates the context with true.
    /// </summary>
    public IDbContext Create([CallerLineNumber] int line = 0, [CallerMemberName] string member = "", [CallerFilePath] string file = "") =>
        new DatabaseContext(DB.Instance.NewDbConnection(line, member, file), true);

    public IDbContext Create(IDbConnection context, [CallerLineNumber] int line = 0, [CallerMemberName] string member = "", [CallerFilePath] string file = "") =>
        new DatabaseContext(context);
}
