namespace PrineMex.Logging;

/// <summary>
/// How much a log line matters, from least to most. Names that mean the same level share its value:
/// the levels below <see cref="Normal"/> are written only in debug mode.
/// </summary>
public enum LogLevel
{
    Trace, TRACE = Trace, DATA = Trace, AllExtra = Trace,
    Verbose, Detail = Verbose, Detailed = Verbose, DebugDetail = Verbose,
    Debug, DEBUG = Debug, MoreInfo = Debug,
    Normal, Screen = Normal, Info = Normal, INFO = Normal, INF = Normal, Cleanup = Normal, llStatus = Normal, Medium = Normal,
    Warn, WARN = Warn, Warning = Warn, llWarning = Warn, High = Warn,
    Error, ERROR = Error, llError = Error,
    Critical, Alert = Critical
}
