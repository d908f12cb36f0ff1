namespace PrineMex.Utilities.Filters;

/// <summary>
/// Says whether an item matches, i.e. is to be filtered out (as a blacklisted MAC address is).
/// </summary>
public interface IFilter<in T>
{
    bool IsMatch(T item);
}

/// <summary>
/// A filter with a fixed answer: it lets every item through when <c>filter</c> is true, none when false.
/// </summary>
public class DummyFilter<T> : IFilter<T>
{
    private readonly bool filter;

    public DummyFilter(bool filter) => this.filter = filter;

    public bool IsMatch(T item) => !filter;
}

/// <summary>
/// Matches what the inner filter lets through.
/// </summary>
public class InvertedFilter<T> : IFilter<T>
{
    private readonly IFilter<T> inner;

    public InvertedFilter(IFilter<T> inner) => this.inner = inner;

    public bool IsMatch(T item) => !inner.IsMatch(item);
}
