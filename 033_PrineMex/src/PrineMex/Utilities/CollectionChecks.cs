using System.Collections.Generic;
using System.Linq;

namespace PrineMex.Utilities;

public static class CollectionChecks
{
    /// <summary>
    /// Whether the collection is there and holds an item.
    /// </summary>
    public static bool HasItems<T>(IEnumerable<T> items) => items != null && items.Any();
}
