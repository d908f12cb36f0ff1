namespace PrineMex.Utilities.Caching;

/// <summary>
/// A cached row that is named by its Id, as the exclusions are.
/// </summary>
public interface ICachedData<out T>
{
    T Id { get; }
}
