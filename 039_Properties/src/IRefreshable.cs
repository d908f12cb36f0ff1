/// <summary>
/// Declares one parameterless Apply operation that implementing types must provide.
/// </summary>
internal interface IRefreshable
{
    void Apply();
}
