using PrineMex.Utilities.BaseClasses;

namespace PrineMex.Threading
{
    using System.Diagnostics;
    using PrineMex.Utilities.BaseClasses;

    /// <summary>
    /// The thread information.
    /// </summary>
    public class IPThreadInfo
    {
        /// <summary>
        /// The new ip address to scan.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IpAddressToScan newScanIp;

        /// <summary>
        /// Gets or sets the new ip address to scan.
        /// </summary>
        public IpAddressToScan NewScanIp
        {
            get { return this.newScanIp; }
            set { this.newScanIp = value; }
        }

        /// <summary>
        /// The thread id.
        /// </summary>
        public int ThreadId
        {
            get { return this.threadId; }
            set { this.threadId = value; }
        }

        /// <summary>
        /// The thread id.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int threadId;

        /// <summary>
        /// Gets or sets the thread name.
        /// </summary>
        public string ThreadName
        {
            get { return this.threadName; }
            set { this.threadName = value; }
        }

        /// <summary>
        /// The thread name.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string threadName;

        /// <summary>
        /// Get the id as a string.
        /// </summary>
        /// <returns>
        /// The id as string. A 0 id will be 000
        /// </returns>
        public string GetThreadId()
        {
            // Pads to three digits, e.g. 7 gives "007" and 42 gives "042"; three or more digits,
            // and negative values like -5, are returned unchanged.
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
