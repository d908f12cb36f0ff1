using System;
using System.Collections.Generic;
using System.Linq;

namespace PrineMex.Utilities.ELinq;

public static class EnumerableExtensions
{
    public static bool IsNullOrEmpty<T>(this IEnumerable<T> items) => items == null || !items.Any();

    public static bool IsNotNullOrEmpty<T>(this IEnumerable<T> items) => !items.IsNullOrEmpty();

    /// <summary>
    /// The items in batches of the size given, the last one shorter.
    /// </summary>
    public static IEnumerable<List<T>> Slice<T>(this IEnumerable<T> items, int size)
    {
        var batch = new List<T>(size);
        foreach (var item in items)
        {
            batch.Add(item);
            if (batch.Count == size)
            {
                yield return batch;
                batch = new List<T>(size);
            }
        }

        if (batch.Count > 0) yield return batch;
    }

    /// <summary>
    /// Copies the entries; a key already present keeps its value unless overwrite is set.
    /// </summary>
    public static void AddRange<TKey, TValue>(this IDictionary<TKey, TValue> target, IEnumerable<KeyValuePair<TKey, TValue>> source, bool overwrite)
    {
        foreach (var pair in source)
        {
            if (overwrite || !target.ContainsKey(pair.Key)) target[pair.Key] = pair.Value;
        }
    }

    public static IEnumerable<T> GetSlice<T>(this T[] items, int start, int count) => new ArraySegment<T>(items, start, count);

    /// <summary>
    /// A WMI array value as one text, its elements joined by the separator.
    /// </summary>
    public static string ConvertArray(this Array items, string separator) => items == null ? "" : string.Join(separator, items.Cast<object>());
}
