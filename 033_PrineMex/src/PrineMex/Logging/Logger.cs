using System;
using System.Configuration;
using log4net;

namespace PrineMex.Logging;

/// <summary>
/// The service log. log4net writes it (Log4Net.config beside the exe); a line is
/// "[section] asset: message", followed by the exception when there is one. Levels below
/// <see cref="LogLevel.Normal"/> and the DBG lines are written only in debug mode.
/// </summary>
public static class Logger
{
    /// <summary>
    /// Lines of LoggingType.Section go to this logger. Other types go to "PrineMex." plus the type
    /// name, which Log4Net.config can route apart.
    /// </summary>
    private static readonly ILog Log = LogManager.GetLogger("PrineMex");

    public static bool IsInDebugMode { get; set; }

    /// <summary>
    /// Takes debug mode from the setting "debug" until the configuration is loaded.
    /// </summary>
    public static void Initialize() => IsInDebugMode = ConfigurationManager.AppSettings["debug"] == "1";

    /// <summary>
    /// The section is not consulted. In debug mode everything passes; otherwise only Normal and
    /// above.
    /// </summary>
    public static bool ShouldBeLogged(LogSection section, LogLevel level) => IsInDebugMode || level >= LogLevel.Normal;

    /// <summary>
    /// With no level given, these log at LogLevel.Debug and go through ShouldBeLogged.
    /// </summary>
    public static void LogSection(LogSection section, string message) => LogSection(section, LogLevel.Debug, message);

    public static void LogSection(LogSection section, Exception ex, string message) => LogSection(section, LogLevel.Debug, ex, message);

    public static void LogSection(LogSection section, LogLevel level, string message, LoggingType type = LoggingType.Section) =>
        LogSection(section, level, null, null, message, type);

    public static void LogSection(LogSection section, LogLevel level, Exception ex, string message = null, LoggingType type = LoggingType.Section) =>
        LogSection(section, level, null, ex, message, type);

    public static void LogSection(LogSection section, LogLevel level, IHasLoggingDescription asset, string message, LoggingType type = LoggingType.Section) =>
        LogSection(section, level, asset, null, message, type);

    public static void LogSection(LogSection section, LogLevel level, IHasLoggingDescription asset, Exception ex, string message, LoggingType type = LoggingType.Section)
    {
        if (ShouldBeLogged(section, level))
        {
            Write(type, section, level, asset, ex, message);
        }
    }

    /// <summary>
    /// Skips ShouldBeLogged, so the line is written at any level, in debug mode or not.
    /// </summary>
    public static void AlwaysLogSection(LogSection section, LogLevel level, string message, IHasLoggingDescription asset = null, Exception ex = null) =>
        Write(LoggingType.Section, section, level, asset, ex, message);

    public static void DBG(string message) => DBG(null, null, message);

    public static void DBG(Exception ex, string message) => DBG(null, ex, message);

    public static void DBG(IHasLoggingDescription asset, string message) => DBG(asset, null, message);

    public static void DBG(IHasLoggingDescription asset, Exception ex, string message = null)
    {
        if (IsInDebugMode)
        {
            Write(LoggingType.Debug, null, LogLevel.Debug, asset, ex, message);
        }
    }

    public static void Debug(string message) => DBG(message);

    /// <summary>
    /// Info, Warn and Error skip ShouldBeLogged and carry no section, so no "[section]" prefix.
    /// </summary>
    public static void Info(string message) => Write(LoggingType.Section, null, LogLevel.Info, null, null, message);

    public static void Info(Exception ex, string message = null) => Write(LoggingType.Section, null, LogLevel.Info, null, ex, message);

    public static void Info(IHasLoggingDescription asset, Exception ex, string message = null) =>
        Write(LoggingType.Section, null, LogLevel.Info, asset, ex, message);

    public static void Warn(string message) => Write(LoggingType.Section, null, LogLevel.Warn, null, null, message);

    public static void Error(string message, Exception ex = null) => Write(LoggingType.Section, null, LogLevel.Error, null, ex, message);

    /// <summary>
    /// Doubles single quotes, for text placed between quotes in SQL.
    /// </summary>
    public static string UnQuote(string text) => text?.Replace("'", "''");

    private static void Write(LoggingType type, LogSection? section, LogLevel level, IHasLoggingDescription asset, Exception ex, string message)
    {
        try
        {
            var log = type == LoggingType.Section ? Log : LogManager.GetLogger("PrineMex." + type);
            // There is no prefix without a section or with NoPrefix. With no message, the
            // exception's message stands in. For example, section Ssh, asset "srv01" and message
            // "timeout" give "[Ssh] srv01: timeout".
            var line = (section == null || type == LoggingType.NoPrefix ? "" : "[" + section + "] ")
                       + (asset == null ? "" : asset.LoggingDescription + ": ") + (message ?? ex?.Message);
            // Checked from highest down: Error and above go to log4net Error, Warn up to Error go
            // to Warn, Normal up to Warn go to Info, and anything lower goes to Debug.
            if (level >= LogLevel.Error) log.Error(line, ex);
            else if (level >= LogLevel.Warn) log.Warn(line, ex);
            else if (level >= LogLevel.Normal) log.Info(line, ex);
            else log.Debug(line, ex);
        }
        catch
        {
            // Logging never stops the work it reports on.
        }
    }
}
