using Newtonsoft.Json;

/// <summary>
/// The body of a Graph send request: the message under its "message" property.
/// </summary>
internal sealed class Envelope<T>
{
    public Envelope(T message)
    {
        Message = message;
    }

    [JsonProperty("message")]
    public T Message { get; }
}
