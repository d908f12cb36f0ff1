using System;
using System.Collections.Generic;

namespace PrineMex.Utilities.Collections;

/// <summary>
/// A priority queue: the entry with the smallest key comes first (equal keys in the order added).
/// </summary>
public interface IHeap<TKey, TValue>
{
    int Count { get; }

    void Add(TKey key, TValue value);

    /// <summary>
    /// The first entry, left in the queue; null when it is empty.
    /// </summary>
    KeyValuePair<TKey, TValue>? Peek();

    /// <summary>
    /// The first entry, taken from the queue; null when it is empty.
    /// </summary>
    KeyValuePair<TKey, TValue>? Pop();
}

/// <summary>
/// The deployment's queue of packages by due time. The callers add, peek and pop only, so it
/// keeps its entries in a binary heap.
/// </summary>
public class FibonacciHeap<TKey, TValue> : IHeap<TKey, TValue>
    where TKey : IComparable<TKey>
{
    private readonly List<(TKey Key, long Order, TValue Value)> items = new List<(TKey, long, TValue)>();
    private long added;

    public int Count => items.Count;

    public void Add(TKey key, TValue value)
    {
        items.Add((key, added++, value));
        for (var i = items.Count - 1; i > 0 && Less(i, (i - 1) / 2); i = (i - 1) / 2)
            Swap(i, (i - 1) / 2);
    }

    public KeyValuePair<TKey, TValue>? Peek() =>
        items.Count == 0 ? null : new KeyValuePair<TKey, TValue>(items[0].Key, items[0].Value);

    public KeyValuePair<TKey, TValue>? Pop()
    {
        var first = Peek();
        if (first == null) return null;
        items[0] = items[items.Count - 1];
        items.RemoveAt(items.Count - 1);
        for (var i = 0; ;)
        {
            var least = i;
            foreach (var child in new[] { 2 * i + 1, 2 * i + 2 })
                if (child < items.Count && Less(child, least)) least = child;
            if (least == i) return first;
            Swap(i, least);
            i = least;
        }
    }

    private bool Less(int a, int b)
    {
        var order = items[a].Key.CompareTo(items[b].Key);
        return order < 0 || order == 0 && items[a].Order < items[b].Order;
    }

    private void Swap(int a, int b) => (items[a], items[b]) = (items[b], items[a]);
}
