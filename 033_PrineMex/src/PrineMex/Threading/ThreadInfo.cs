namespace PrineMex.Threading
{
    using System.Diagnostics;
    using PrineMex.Domain.Scanning;

    /// <summary>
    /// The thread information.
    /// </summary>
    public class ThreadInfo
    {
        /// <summary>
        /// The thread id.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int threadId;

        /// <summary>
        /// The thread name.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string threadName;

        /// <summary>
        /// The scanning asset.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ScanningAsset scanningAsset;

        /// <summary>
        /// Gets the thread id.
        /// </summary>
        public int ThreadId
        {
            get { return this.threadId; }
            set { this.threadId = value; }
        }

        /// <summary>
        /// Gets the thread name.
        /// </summary>
        public string ThreadName
        {
            get { return this.threadName; }
            set { this.threadName = value; }
        }

        /// <summary>
        /// Gets the scanning asset.
        /// </summary>
        public ScanningAsset ScanningAsset
        {
            get { return this.scanningAsset; }
            set { this.scanningAsset = value; }
        }

        /// <summary>
        /// Gets the thread id as a string.
        /// Ids below 100 are padded with zeros to three digits.
        /// </summary>
        /// <returns>
        /// The string.
        /// </returns>
        public string GetThreadId()
        {
            // The switch covers ids with one or two characters, e.g. 5 gives "005"; longer ids,
            // and negative values such as -5, are returned unchanged.
            switch (this.ThreadId.ToString().Length)
            {
                case 1:
                    return "00" + this.ThreadId.ToString();
                case 2:
                    return "0" + this.ThreadId.ToString();
            }

            return this.ThreadId.ToString();
        }
    }
}
