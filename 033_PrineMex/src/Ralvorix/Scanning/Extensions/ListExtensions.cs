using System.Collections.Generic;

namespace Ralvorix.Scanning.Extensions;

public static class ListExtensions
{
    /// <summary>
    /// False for null as well as for an empty list.
    /// </summary>
    public static bool IsNotNullOrEmpty<T>(this List<T> items) => items != null && items.Count > 0;
}
