using System;
using System.IO;

namespace Ralvorix.GatherLogs.Util
{
    /// <summary>
    /// Small helpers shared by the scans
    /// </summary>
    internal static class Utils
    {
        internal static string GetFormattedDate(DateTime? date = null)
        {
            return (date ?? DateTime.Now).ToString("yyyy-MM-dd_HH-mm-ss");
        }

        /// <summary>
        /// The gatherer's own working folder under the user's temp folder
        /// </summary>
        internal static string GetTempDirectory()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "RalvorixGatherLogs")).FullName;
        }

        internal static T FixDbNull<T>(object value)
        {
            return value == null || value == DBNull.Value ? default(T) : (T)Convert.ChangeType(value, typeof(T));
        }
    }
}
