using System;
using System.Linq;
using PrineMex.DL.Repositories;
using PrineMex.DL.Repositories.Base;

namespace PrineMex.DL;

public static class RepositoryBuilder
{
    /// <summary>
    /// This takes the first concrete type in this assembly that implements T and derives from
    /// RepositoryBase&lt;&gt; at any depth. First throws if there is none, and the type needs a
    /// parameterless constructor.
    /// </summary>
    public static T GetRepository<T>() where T : class =>
        (T)Activator.CreateInstance(typeof(AssetRepository).Assembly.GetTypes().First(t => !t.IsAbstract && typeof(T).IsAssignableFrom(t) && IsRepository(t)));

    /// <summary>
    /// The repository of the entity type, for a context to add entities with.
    /// </summary>
    internal static RepositoryBase<T> Of<T>() where T : class =>
        (RepositoryBase<T>)Activator.CreateInstance(typeof(AssetRepository).Assembly.GetTypes().First(t => !t.IsAbstract && typeof(RepositoryBase<T>).IsAssignableFrom(t)));

    /// <summary>
    /// This walks the whole base chain, so classes under ScanningTargetRepository&lt;T&gt; count as
    /// repositories too.
    /// </summary>
    private static bool IsRepository(Type type) =>
        type.BaseType != null && (type.BaseType.IsGenericType && type.BaseType.GetGenericTypeDefinition() == typeof(RepositoryBase<>) || IsRepository(type.BaseType));
}
