/// <summary>
/// Declares validity checking, state retrieval and resetting for implementing types.
/// </summary>
internal interface IConfigSource
{
    bool IsValid();
    object GetState();
    void Reset();
}
