using System;
using System.IO;

namespace Ralvorix.GatherLogs.Util
{
    /// <summary>
    /// Writes what the gatherer reports to its own log file, which goes into the zip
    /// </summary>
    internal class Logger
    {
        private static readonly string LogFile = Path.Combine(Utils.GetTempDirectory(), $"GatherLogs_{Utils.GetFormattedDate()}.log");
        private static readonly object LogLock = new object();

        internal string GetLogFileLocation() => LogFile;

        internal void Write(string level, string message)
        {
            lock (LogLock)
            {
                File.AppendAllText(LogFile, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} {level,-7} {message}{Environment.NewLine}");
            }
        }
    }
}
