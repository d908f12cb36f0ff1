namespace PrineMex.Logging;

/// <summary>
/// Writes to the service's log in one section, for a class that is handed where to log.
/// </summary>
public class FileLogger
{
    private readonly LogSection section;

    public FileLogger(LogSection section) => this.section = section;

    public void Log(LogLevel level, string message) => Logger.LogSection(section, level, message);
}
