namespace PrineMex.DL.Repositories.Base;

/// <summary>
/// The base of the repositories of entity type T. DiContainer finds every class built on it and
/// registers it under its own interfaces; a repository works on the IDbContext each call hands it.
/// </summary>
public abstract class RepositoryBase<T>
    where T : class
{
}
