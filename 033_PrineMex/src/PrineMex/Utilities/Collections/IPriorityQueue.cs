using System;
using System.Collections.Generic;
using PrineMex.Queue;

namespace PrineMex.Utilities.Collections;

/// <summary>
/// A queue whose items wait by priority, 0 first. Its users lock <see cref="LockObject"/> around it.
/// </summary>
public interface IPriorityQueue<T> : IEnumerable<T>
{
    object LockObject { get; }

    int Count { get; }

    /// <summary>
    /// Gives the number of items now waiting.
    /// </summary>
    int Enqueue(T item, int priority);

    /// <summary>
    /// The longest waiting item of the first priority that has one.
    /// </summary>
    T Dequeue();

    /// <summary>
    /// Gives the number of items removed.
    /// </summary>
    int Clear();

    bool AlreadyInQueue(Func<T, bool> match);

    int GetCount(ComputerQueue queue);

    IEnumerable<T> GetEnumerator(ComputerQueue queue);
}
