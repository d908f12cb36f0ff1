using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Ralvorix.GatherLogs.Util
{
    /// <summary>
    /// Exports the machine's event logs to CSV files
    /// </summary>
    internal class EventViewer
    {
        internal void GetSystemEventLogs(string file) => Export("System", file);

        internal void GetApplicationEventLogs(string file) => Export("Application", file);

        private static void Export(string logName, string file)
        {
            // false overwrites an existing file instead of appending to it.
            using (var eventLog = new EventLog(logName))
            using (var writer = new StreamWriter(file, false))
            {
                writer.WriteLine("TimeGenerated,EntryType,Source,InstanceId,Message");

                foreach (EventLogEntry entry in eventLog.Entries)
                {
                    var values = new object[] { entry.TimeGenerated, entry.EntryType, entry.Source, entry.InstanceId, entry.Message };
                    // Every value is quoted and its inner quotes doubled, as CSV needs, so commas
                    // and line breaks in messages stay in one field. A null value gives "".
                    writer.WriteLine(string.Join(",", values.Select(value => $"\"{value?.ToString().Replace("\"", "\"\"")}\"")));
                }
            }
        }
    }
}
