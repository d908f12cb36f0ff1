using System;
using System.Collections.Generic;
using System.Data;
using PrineMex.DL.Infrastructure;
using Ralvorix.EF.Toolkit;

namespace PrineMex.DL;

/// <summary>
/// The service's unit of work over SqlClient, on a connection of its own (closed on dispose) or on
/// the caller's.
/// </summary>
public class DatabaseContext : IDbContext
{
    private readonly List<KeyValuePair<string, object[]>> changes = new List<KeyValuePair<string, object[]>>();
    private readonly bool ownsConnection;

    public DatabaseContext()
        : this(DB.Instance.NewDbConnection(), true)
    {
    }

    public DatabaseContext(IDbConnection connection)
        : this(connection, false)
    {
    }

    /// <summary>
    /// On a connection of its own, opened for the caller named (its line and member, as DB.NewDbConnection logs them).
    /// </summary>
    public DatabaseContext(int line, string member)
        : this(DB.Instance.NewDbConnection(line, member), true)
    {
    }

    internal DatabaseContext(IDbConnection connection, bool ownsConnection)
    {
        Connection = connection;
        this.ownsConnection = ownsConnection;
    }

    public IDbConnection Connection { get; }

    public void Add(string sql, params object[] parameters) => changes.Add(new KeyValuePair<string, object[]>(sql, parameters));

    public int SaveChanges()
    {
        if (changes.Count == 0)
        {
            return 0;
        }

        var rows = 0;
        DB.Instance.OpenConn(Connection);
        using (var transaction = Connection.BeginTransaction())
        {
            foreach (var change in changes)
            {
                using (var command = Connection.CreateCommand())
                {
                    command.Transaction = transaction;
                    command.CommandText = change.Key;
                    Array.ForEach(change.Value, p => command.Parameters.Add(p));
                    rows += command.ExecuteNonQuery();
                    command.Parameters.Clear();
                }
            }

            transaction.Commit();
        }

        changes.Clear();
        return rows;
    }

    public IEntitySet<T> Set<T>() where T : class => new EntitySet<T>(this);

    public void Dispose()
    {
        if (ownsConnection)
        {
            Connection.Dispose();
        }
    }
}

/// <summary>
/// Adds entities to a context as inserts into the table of their repository.
/// </summary>
internal class EntitySet<T> : IEntitySet<T>
    where T : class
{
    private readonly IDbContext context;

    public EntitySet(IDbContext context) => this.context = context;

    public void AddRange(IEnumerable<T> entities)
    {
        var repository = RepositoryBuilder.Of<T>();
        foreach (var entity in entities)
        {
            repository.AddTo(context, entity);
        }
    }
}
