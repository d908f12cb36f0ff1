using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ralvorix.GatherLogs.Domain;

namespace Ralvorix.GatherLogs.Util
{
    /// <summary>
    /// Reads log files into results for the zip
    /// </summary>
    internal class LogFilesFetcher
    {
        private static readonly Print Printer = new Print();
        private static readonly char[] Wildcards = { '*', '?' };

        /// <summary>
        /// Reads one file, also while another process writes it. Its folder in the zip is the file
        /// type, or the file's own folder where the type is a file pattern.
        /// </summary>
        internal LogFileResult FetchSingleFile(string path, string fileType)
        {
            try
            {
                using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                using (var reader = new StreamReader(stream))
                {
                    var folder = fileType.IndexOfAny(Wildcards) < 0 ? fileType : Path.GetFileName(Path.GetDirectoryName(path));
                    return new LogFileResult(Path.GetFileName(path), folder, reader.ReadToEnd());
                }
            }
            catch (IOException ex)
            {
                Printer.Warning($"Could not read {path}: {ex.Message}");
                return null;
            }
        }

        internal List<LogFileResult> FetchMultipleFiles(string folder, string searchPattern, string fileType)
        {
            if (!Directory.Exists(folder))
            {
                Printer.Warning($"Folder not found... {folder} skipping this...");
                return new List<LogFileResult>();
            }

            return Directory.GetFiles(folder, searchPattern)
                .Select(file => this.FetchSingleFile(file, fileType))
                .Where(result => result != null)
                .ToList();
        }
    }
}
