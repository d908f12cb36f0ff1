namespace PrineMex.Utilities.Collections.Chains;

/// <summary>
/// A step that an item passes before it is kept: it gives back the item to keep, or null to drop it.
/// </summary>
public interface IChain<T> where T : class
{
    T Handle(T item);
}

public interface IConverter<T>
{
    T Convert(T item);
}

/// <summary>
/// Converts the item, then hands it to the next step; an item that does not convert is dropped.
/// </summary>
public class ConverterChain<T> : IChain<T> where T : class
{
    private readonly IConverter<T> converter;
    private readonly IChain<T> next;

    public ConverterChain(IConverter<T> converter, IChain<T> next)
    {
        this.converter = converter;
        this.next = next;
    }

    public T Handle(T item)
    {
        var converted = converter.Convert(item);
        return converted == null || next == null ? converted : next.Handle(converted);
    }
}

/// <summary>
/// Drops the items that the filter matches and hands the others to the next step.
/// </summary>
public class FilteredChain<T> : IChain<T> where T : class
{
    private readonly Filters.IFilter<T> filter;
    private readonly IChain<T> next;

    public FilteredChain(Filters.IFilter<T> filter, IChain<T> next)
    {
        this.filter = filter;
        this.next = next;
    }

    public T Handle(T item) => filter.IsMatch(item) ? null : next == null ? item : next.Handle(item);
}

/// <summary>
/// The end of a chain whose collection keeps each item once, in the order added.
/// </summary>
public class OrderedSetChain<T> : IChain<T> where T : class
{
    public T Handle(T item) => item;
}
