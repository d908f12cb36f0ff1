namespace PrineMex.Queue;

/// <summary>
/// The parts of a wait queue, by their priority number.
/// </summary>
public enum ComputerQueue
{
    PriorityQueue = 0,
    NormalQueue = 1
}
