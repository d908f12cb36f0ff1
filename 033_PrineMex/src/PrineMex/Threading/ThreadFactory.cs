namespace PrineMex.Threading
{
    using System;
    using System.Threading;
    using PrineMex.Utilities.BaseClasses;

    /// <summary>
    /// The thread factory.
    /// </summary>
    public class ThreadFactory : IThreadFactory
    {
        /// <summary>
        /// The create ip scan thread.
        /// </summary>
        /// <param name="start">
        /// The start.
        /// </param>
        /// <param name="arg">
        /// The arg.
        /// </param>
        /// <returns>
        /// The thread.
        /// </returns>
        public ScanThread CreateIpScanThread(Action<IPThreadInfo> start, IPThreadInfo arg)
        {
            // Threads are background threads, so they do not keep the process alive, and are named
            // with the IP to ping for identification.
            Thread t = new Thread(() => start(arg)) { IsBackground = true, Name = "SCAN_" + arg.NewScanIp.IPToPing };
            // The ScanThread is built before Start so the caller gets it even for a thread that
            // finishes immediately.
            ScanThread st = new ScanThread(t, arg.NewScanIp.IPToPing);
            t.Start();
            return st;
        }

        /// <summary>
        /// Creates a scan thread for the computer.
        /// </summary>
        /// <param name="start">
        /// The start.
        /// </param>
        /// <param name="info">
        /// The info.
        /// </param>
        /// <returns>
        /// The thread.
        /// </returns>
        public ScanThread CreateComputerScanThread(Action<ThreadInfo> start, ThreadInfo info)
        {
            // PowerShell scans get a "_PS" suffix so their thread names differ from other scans of
            // the same asset.
            string methodType = info.ScanningAsset.ScanMethod == ScanMethod.PowerShell ? "_PS" : string.Empty;
            Thread t = new Thread(() => start(info)) { IsBackground = true, Name = info.ScanningAsset.AssetUnique + methodType };
            ScanThread st = new ScanThread(t, info.ScanningAsset.AssetUnique);
            t.Start();
            return st;
        }
    }
}
