using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using Ralvorix.GatherLogs.Domain;

namespace Ralvorix.GatherLogs.Util
{
    /// <summary>
    /// Writes the gathered results into the output zip
    /// </summary>
    internal class ZipStreamMethods
    {
        private static readonly Print Printer = new Print();

        /// <summary>
        /// Zips a file too large for the output zip on its own, in the temp folder, and gives the
        /// name of that zip relative to the temp folder
        /// </summary>
        internal string AddTempZipFile(string path)
        {
            var relativeFilePath = $"{Path.GetFileName(path)}_{Utils.GetFormattedDate()}.zip";

            using (var zip = ZipFile.Open(Path.Combine(Utils.GetTempDirectory(), relativeFilePath), ZipArchiveMode.Create))
            {
                AddFile(zip, Path.GetFileName(path), path);
            }

            return relativeFilePath;
        }

        /// <summary>
        /// Saves the log files, the database results and the gatherer's own log into one zip, and
        /// moves the zips of the large files next to it
        /// </summary>
        internal void SaveToZipFile(string destinationFile, List<LogFileResult> fileList, Dictionary<string, DataTable> dbResults, string logFileLocation, List<Tuple<string, string>> bigFileList)
        {
            var destinationFolder = Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(destinationFile))).FullName;

            using (var zip = ZipFile.Open(destinationFile, ZipArchiveMode.Create))
            {
                foreach (var file in fileList)
                {
                    using (var writer = new StreamWriter(zip.CreateEntry($"{file.Folder}/{file.FileName}").Open()))
                    {
                        writer.Write(file.Data);
                    }
                }

                foreach (var result in dbResults)
                {
                    result.Value.TableName = result.Key;
                    using (var stream = zip.CreateEntry($"Database/{result.Key}.xml").Open())
                    {
                        result.Value.WriteXml(stream, XmlWriteMode.WriteSchema);
                    }
                }

                if (File.Exists(logFileLocation))
                {
                    AddFile(zip, Path.GetFileName(logFileLocation), logFileLocation);
                }
            }

            foreach (var bigFile in bigFileList)
            {
                var separateFile = Path.Combine(destinationFolder, bigFile.Item1);
                File.Move(Path.Combine(Utils.GetTempDirectory(), bigFile.Item1), separateFile);
                Printer.Info($"Large {bigFile.Item2} file saved separately: {separateFile}");
            }
        }

        private static void AddFile(ZipArchive zip, string entryName, string path)
        {
            using (var source = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            using (var entry = zip.CreateEntry(entryName).Open())
            {
                source.CopyTo(entry);
            }
        }
    }
}
