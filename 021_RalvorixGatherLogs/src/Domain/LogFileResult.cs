/*
 * Holds one collected log file as its name, folder and text content. Gatherer adds the instances
 * returned by the fetcher to its result list, and SaveScans passes that list to the zip writer.
 */
namespace Ralvorix.GatherLogs.Domain
{
    internal class LogFileResult
    {
        #region ClassVars
        private string _fileName;
        private string _folder;
        private string _data;
        #endregion

        #region constructor
        /// <summary>
        /// All three values are stored as given, with no null checks, and the properties stay
        /// settable afterwards.
        /// </summary>
        internal LogFileResult(string fileName, string folder, string data)
        {
            this.FileName = fileName;
            this.Folder = folder;
            this.Data = data;
        }
        #endregion

        #region Public properties

        internal string FileName
        {
            get => this._fileName;
            set => this._fileName = value;
        }

        internal string Folder
        {
            get => this._folder;
            set => this._folder = value;
        }

        internal string Data
        {
            get => this._data;
            set => this._data = value;
        }
        #endregion
    }
}
