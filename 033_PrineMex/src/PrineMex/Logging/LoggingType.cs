namespace PrineMex.Logging;

/// <summary>
/// The log a line goes to: the log4net logger "PrineMex.{type}", so Log4Net.config can route each
/// kind to its own file. <see cref="NoPrefix"/> lines are written without the section.
/// </summary>
public enum LoggingType
{
    Section, AD, DatabaseEntry, Debug, Diagnostics, File, Instance, NoPrefix, Recognition, Scan, Service, Verbose
}
