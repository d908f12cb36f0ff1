using System;
using System.Data;

namespace Ralvorix.EF.Toolkit;

/// <summary>
/// A unit of work over one database connection: repositories read through <see cref="Connection"/>
/// and add their changes, which <see cref="SaveChanges"/> writes together. Changes not saved when
/// the context is disposed are dropped.
/// </summary>
public interface IDbContext : IDisposable
{
    IDbConnection Connection { get; }

    /// <summary>
    /// Adds a change, a statement with its DbParameters, for the next <see cref="SaveChanges"/>.
    /// </summary>
    void Add(string sql, params object[] parameters);

    /// <summary>
    /// Writes the changes added since the last save in one transaction; gives the rows they touched.
    /// </summary>
    int SaveChanges();

    /// <summary>
    /// The entities of a type, to add to this context's changes.
    /// </summary>
    IEntitySet<T> Set<T>() where T : class;
}

public interface IEntitySet<in T>
    where T : class
{
    void AddRange(System.Collections.Generic.IEnumerable<T> entities);
}
