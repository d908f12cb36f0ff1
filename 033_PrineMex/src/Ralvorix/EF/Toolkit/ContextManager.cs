using System;
using System.Data;

namespace Ralvorix.EF.Toolkit;

/// <summary>
/// Hands out the context given, or one made by the factory (on the connection given, if any) that
/// it disposes at the end.
/// </summary>
public sealed class ContextManager : IDisposable
{
    private readonly bool owned;

    public ContextManager(IDbContextFactory factory, IDbContext context = null, IDbConnection connection = null)
    {
        owned = context == null;
        Context = context ?? (connection == null ? factory.Create() : factory.Create(connection));
    }

    public IDbContext Context { get; }

    /// <summary>
    /// The context has no change detection to turn off: its changes are the statements added to it.
    /// </summary>
    public void DisableChangeDetection()
    {
    }

    public int SaveChanges() => Context.SaveChanges();

    public void Dispose()
    {
        if (owned)
        {
            Context.Dispose();
        }
    }
}
