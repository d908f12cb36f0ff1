using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PrineMex.Queue;

namespace PrineMex.Utilities.Collections;

/// <summary>
/// A first-in first-out queue for each priority from 0 to the highest given.
/// </summary>
public class PriorityQueue<T> : IPriorityQueue<T>
{
    /// <summary>
    /// The index is the priority; Dequeue serves 0 first.
    /// </summary>
    private readonly List<Queue<T>> queues;

    public PriorityQueue(int highestPriority) => queues = Enumerable.Range(0, highestPriority + 1).Select(_ => new Queue<T>()).ToList();

    /// <summary>
    /// Nothing here takes this lock. Callers lock on it around use from several threads.
    /// </summary>
    public object LockObject { get; } = new object();

    public int Count => queues.Sum(q => q.Count);

    public int Enqueue(T item, int priority)
    {
        // A priority outside 0 through the highest throws ArgumentOutOfRangeException.
        queues[priority].Enqueue(item);
        return Count;
    }

    /// <summary>
    /// Serves the lowest number first, first-in first-out within it. When every queue is empty, it
    /// throws InvalidOperationException.
    /// </summary>
    public T Dequeue() => queues.First(q => q.Count > 0).Dequeue();

    public int Clear()
    {
        var count = Count;
        queues.ForEach(q => q.Clear());
        return count;
    }

    public bool AlreadyInQueue(Func<T, bool> match) => this.Any(match);

    public int GetCount(ComputerQueue queue) => queues[(int)queue].Count;

    public IEnumerable<T> GetEnumerator(ComputerQueue queue) => queues[(int)queue];

    public IEnumerator<T> GetEnumerator() => queues.SelectMany(q => q).GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
