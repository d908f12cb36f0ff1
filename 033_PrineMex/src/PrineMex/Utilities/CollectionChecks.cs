using System.Collections;

namespace PrineMex.Utilities;

public static class CollectionChecks
{
    /// <summary>
    /// Whether the collection is there and holds at least one item.
    /// </summary>
    public static bool HasItems(IEnumerable collection) => collection != null && collection.GetEnumerator().MoveNext();
}
