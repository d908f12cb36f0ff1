namespace PrineMex.Logging;

/// <summary>
/// Something the log names on each line written about it, such as the asset being scanned.
/// </summary>
public interface IHasLoggingDescription
{
    string LoggingDescription { get; }
}
