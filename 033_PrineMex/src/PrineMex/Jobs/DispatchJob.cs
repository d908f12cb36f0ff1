/*
 * Every 500 ms, moves queued computers and IP addresses onto new scan threads until the configured
 * thread limits are reached. Each run clears finished threads from the shared thread lists, and
 * stuck ones too when a feature toggle allows. It then fills the free slots from the wait queues.
 * The computer path also keeps the shared process table; the IP path keeps the progress manager's
 * IP process list. When a list stays full with no add or remove for too long, the service is
 * restarted. ScanIp is the body each IP thread runs: it checks exclusions, probes reachability and
 * hands reachable addresses to the IP scanner.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PrineMex.BaseClasses;
using PrineMex.Helper;
using PrineMex.Interfaces;
using PrineMex.Queue;
using PrineMex.Threading;
using Ralvorix.Scanning;
using PrineMex.BL;
using PrineMex.BL.Helper;
using PrineMex.Domain;
using PrineMex.Domain.Scanning;
using PrineMex.IBL;
using PrineMex.IBL.DatabaseCache;
using PrineMex.Logging;
using PrineMex.Utilities;
using PrineMex.Utilities.BaseClasses;
using PrineMex.Utilities.Data;
using PrineMex.Utilities.Exceptions;
using PrineMex.Utilities.Jobs;
using PrineMex.Utilities.Strings;
using PrineMex.Utilities.Threading;
using Ralvorix.FeatureToggles;

namespace PrineMex.Jobs
{
	/// <summary>
	/// Job used to periodically hand queued computers and IP addresses to scanning threads.
	/// The job also checks if the maximum number of scanning threads has been reached; if so, the dispatching is ended.
	/// </summary>
	public class DispatchJob : JobDefinition
	{
		private readonly IScanConfig _scanConfig;

		private readonly ISsdpDiscovery _ssdpDiscovery;

		private readonly IThreadListManager _threadListManager;

		private readonly IProcessTableManager _processTableManager;

		private readonly IComputerWaitQueue _computerWaitQueue;

		private readonly IScanProgressManager _scanProgressManager;

		private readonly IIpWaitQueue _ipWaitQueue;

		private readonly IComputerScanning _computerScanning;

		private readonly IDateTimeService _dateTimeService;

		private readonly IAssetFactory _assetFactory;

		private readonly IThreadFactory _threadFactory;

		/// <summary>
		/// Set whenever an IP thread is added to or removed from the list; DispatchIpScans compares
		/// it with IpThreadStuckTimeout to decide whether to restart.
		/// </summary>
		private DateTime _lastIpThreadChange = DateTime.UtcNow;

		/// <summary>
		/// Same role as _lastIpThreadChange, for the computer thread list.
		/// </summary>
		private DateTime _lastComputerThreadChange = DateTime.UtcNow;

		/// <summary>
		/// Age past which a live thread counts as stuck and may be aborted, when the abort toggle
		/// is on.
		/// </summary>
		private TimeSpan _computerThreadTimeout = TimeSpan.FromHours(3.0);

		private TimeSpan _ipThreadTimeout = TimeSpan.FromHours(3.0);

		/// <summary>
		/// How long a full thread list may go unchanged before the service is restarted, when the
		/// restart toggle is on.
		/// </summary>
		private TimeSpan _computerThreadStuckTimeout = TimeSpan.FromHours(4.0);

		private TimeSpan _ipThreadStuckTimeout = TimeSpan.FromHours(4.0);

		public TimeSpan ComputerThreadTimeout
		{
			get
			{
				return _computerThreadTimeout;
			}
			set
			{
				_computerThreadTimeout = value;
			}
		}

		public TimeSpan IpThreadTimeout
		{
			get
			{
				return _ipThreadTimeout;
			}
			set
			{
				_ipThreadTimeout = value;
			}
		}

		public TimeSpan ComputerThreadStuckTimeout
		{
			get
			{
				return _computerThreadStuckTimeout;
			}
			set
			{
				_computerThreadStuckTimeout = value;
			}
		}

		public TimeSpan IpThreadStuckTimeout
		{
			get
			{
				return _ipThreadStuckTimeout;
			}
			set
			{
				_ipThreadStuckTimeout = value;
			}
		}

		/// <summary>
		/// The base interval of 500 ms sets how often Execute runs.
		/// </summary>
		public DispatchJob(IScanConfig scanConfig, ISsdpDiscovery ssdpDiscovery, IThreadListManager threadListManager, IProcessTableManager processTableManager, IComputerWaitQueue computerWaitQueue, IScanProgressManager scanProgressManager, IIpWaitQueue ipWaitQueue, IComputerScanning computerScanning, IDateTimeService dateTimeService, IAssetFactory assetFactory, IThreadFactory threadFactory)
			: base(TimeSpan.FromMilliseconds(500.0))
		{
			_scanConfig = scanConfig ?? throw new ArgumentNullException("scanConfig");
			_ssdpDiscovery = ssdpDiscovery ?? throw new ArgumentNullException("ssdpDiscovery");
			_threadListManager = threadListManager ?? throw new ArgumentNullException("threadListManager");
			_processTableManager = processTableManager ?? throw new ArgumentNullException("processTableManager");
			_computerWaitQueue = computerWaitQueue ?? throw new ArgumentNullException("computerWaitQueue");
			_scanProgressManager = scanProgressManager ?? throw new ArgumentNullException("scanProgressManager");
			_ipWaitQueue = ipWaitQueue ?? throw new ArgumentNullException("ipWaitQueue");
			_computerScanning = computerScanning ?? throw new ArgumentNullException("computerScanning");
			_dateTimeService = dateTimeService ?? throw new ArgumentNullException("dateTimeService");
			_assetFactory = assetFactory ?? throw new ArgumentNullException("assetFactory");
			_threadFactory = threadFactory ?? throw new ArgumentNullException("threadFactory");
			base.TriggerOnStartup = true;
			// The thread lists belong to the injected manager, so the constructor empties them
			// under their own locks; each list then holds only threads added by this job.
			lock (_threadListManager.LockMyThreadList)
			{
				_threadListManager.MyThreadList.Clear();
			}
			lock (_threadListManager.LockIpThreadList)
			{
				_threadListManager.IpThreadList.Clear();
			}
		}

		public override void Execute(JobExecutionResultEventArgs e)
		{
			// Without a license the job returns quietly and nothing is dispatched on this run.
			if (!_scanConfig.LicenseCache.HasLicense)
			{
				return;
			}
			Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
			new ThreadExceptionHandler();
			// Dispatching waits for this call to return; computer scans are then handed out before
			// IP scans.
			_ssdpDiscovery.WaitForFirstDiscovery();
			Logger.LogSection(LogSection.SCANNING, LogLevel.INFO, "Handling scan queues");
			DispatchComputerScans();
			DispatchIpScans();
		}

		/// <summary>
		/// The slot count comes from CleanupIpThreads, so dead and aborted threads free their slots
		/// before any new work is taken.
		/// </summary>
		private void DispatchIpScans()
		{
			int num = CleanupIpThreads();
			// Only an exactly full list is tested here; a count above the limit skips both this
			// check and the loop below. Example: limit 20, 20 live threads and no add or remove
			// for over 4 hours means a restart.
			if (num == _scanConfig.IpScanThreads)
			{
				if (FeatureTogglesProvider.IsScanQueueStuckRestartEnabled && _lastIpThreadChange < DateTime.UtcNow.Subtract(IpThreadStuckTimeout))
				{
					Logger.Warn("IP scanning queue seems to be stuck for too long => restarting service");
					WindowsService.RestartService(Constants.ServiceName);
				}
				else
				{
					Logger.LogSection(LogSection.SCANNING, LogLevel.INFO, string.Format("Maximum number of IP scanning threads reached ({0})", num));
				}
			}
			while (num < _scanConfig.IpScanThreads)
			{
				IpAddressToScan ipAddressToScan = null;
				// The queue is checked and dequeued under one lock, so no other holder of that
				// lock can empty it in between; an empty queue ends dispatching for this run.
				lock (_ipWaitQueue.LockObject)
				{
					if (_ipWaitQueue.Count > 0)
					{
						ipAddressToScan = _ipWaitQueue.Dequeue();
					}
					else
					{
						return;
					}
				}
				if (ipAddressToScan != null)
				{
					try
					{
						// IpProcessList is guarded by the IP queue's lock here, in
						// CleanupIpThreads and in ScanIp, so all three changes to it are
						// serialized.
						lock (_ipWaitQueue.LockObject)
						{
							_scanProgressManager.IpProcessList.Add(ipAddressToScan.IPToPing);
						}
						_scanProgressManager.UpdateScan(ipAddressToScan.IPToPing, global::PrineMex.Domain.ScanProgressType.IpScanning);
						Logger.LogSection(LogSection.SCANNING, LogLevel.DEBUG, "Add IP scanning thread for " + ipAddressToScan.IPToPing);
						ScanThread scanThread = _threadFactory.CreateIpScanThread(ScanIp, new IPThreadInfo
						{
							NewScanIp = ipAddressToScan
						});
						// Adding the thread and stamping the change time happen together under the
						// list lock, so cleanup never sees a new thread without the matching
						// timestamp.
						lock (_threadListManager.LockIpThreadList)
						{
							_threadListManager.IpThreadList.Add(scanThread);
							_lastIpThreadChange = DateTime.UtcNow;
							Logger.LogSection(LogSection.SCANNING, LogLevel.DEBUG, string.Format("Add IP scanning thread for {0} (ID: {1})", ipAddressToScan.IPToPing, scanThread.TheThread.ManagedThreadId));
						}
					}
					catch (Exception ex)
					{
						Logger.DBG(ex, "Error adding ip to ip thread list during dispatch");
					}
				}
				// The list is recounted instead of incremented: if creating a thread failed above,
				// the count stays the same and the loop tries the next queued address.
				lock (_threadListManager.LockIpThreadList)
				{
					num = _threadListManager.IpThreadList.Count;
				}
				if (num == _scanConfig.IpScanThreads)
				{
					Logger.LogSection(LogSection.SCANNING, LogLevel.DEBUG, string.Format("Maximum number of IP scanning threads reached ({0})", num));
					break;
				}
			}
		}

		/// <summary>
		/// Walks the IP thread list backwards so RemoveAt does not shift entries not yet visited,
		/// and returns how many threads remain. If anything throws, 0 is returned, so the caller
		/// then treats every slot as free.
		/// </summary>
		private int CleanupIpThreads()
		{
			int num = 0;
			// Cutoff for stuck threads: with the default 3 hours, a thread started 3 h 1 min ago
			// has a StartTime before this value.
			DateTime dateTime = DateTime.UtcNow.Subtract(IpThreadTimeout);
			lock (_threadListManager.LockIpThreadList)
			{
				try
				{
					for (int num2 = _threadListManager.IpThreadList.Count - 1; num2 >= 0; num2--)
					{
						ScanThread scanThread = _threadListManager.IpThreadList[num2];
						string text = scanThread.TheThread.Name?.Replace("SCAN_", string.Empty);
						if (!scanThread.TheThread.IsAlive)
						{
							_threadListManager.IpThreadList.RemoveAt(num2);
							_lastIpThreadChange = DateTime.UtcNow;
							Logger.LogSection(LogSection.SCANNING, LogLevel.DEBUG, string.Format("Remove IP scanning thread for {0} (ID: {1})", text, scanThread.TheThread.ManagedThreadId));
						}
						else if (FeatureTogglesProvider.IsScanQueueStuckAbortThreadsEnabled && scanThread.StartTime < dateTime)
						{
							_threadListManager.IpThreadList.RemoveAt(num2);
							_lastIpThreadChange = DateTime.UtcNow;
							Logger.LogSection(LogSection.SCANNING, LogLevel.DEBUG, $"Remove IP scanning thread for '{text}' (ID: {scanThread.TheThread.ManagedThreadId}) because it seems to be stuck");
							// Progress and the IP process entry are cleared only when
							// TryAbortThread reports success; on a timeout they are kept.
							if (TryAbortThread(scanThread, $"Error aborting IP scanning thread for '{text}' (ID: {scanThread.TheThread.ManagedThreadId})"))
							{
								_scanProgressManager.DeleteScan(scanThread.UniqueScanId);
								lock (_ipWaitQueue.LockObject)
								{
									_scanProgressManager.IpProcessList.Remove(scanThread.UniqueScanId);
								}
							}
						}
					}
					num = _threadListManager.IpThreadList.Count;
					return num;
				}
				catch (Exception ex)
				{
					Logger.DBG(ex, "Error removing ip from ip thread list during dispatch");
					return num;
				}
			}
		}

		/// <summary>
		/// Same flow as DispatchIpScans, except the slot count is read after cleanup and each
		/// dequeued computer also gets a process table entry.
		/// </summary>
		private void DispatchComputerScans()
		{
			CleanupComputerThreads();
			int num = 0;
			lock (_threadListManager.LockMyThreadList)
			{
				num = _threadListManager.MyThreadList.Count;
			}
			// As with IP threads, only an exactly full list triggers the stuck restart check.
			if (num == _scanConfig.ComputerThreads)
			{
				if (FeatureTogglesProvider.IsScanQueueStuckRestartEnabled && _lastComputerThreadChange < DateTime.UtcNow.Subtract(ComputerThreadStuckTimeout))
				{
					Logger.Warn("Computer scanning seems to be stuck for too long => restarting service");
					WindowsService.RestartService(Constants.ServiceName);
				}
				else
				{
					Logger.LogSection(LogSection.SCANNING, LogLevel.INFO, string.Format("Maximum number of computer scanning threads reached ({0})", num));
				}
			}
			while (num < _scanConfig.ComputerThreads)
			{
				ScanningAsset scanningAsset = null;
				// A failed dequeue is logged and leaves the asset null, so the loop only recounts
				// and tries again.
				lock (_computerWaitQueue.LockObject)
				{
					try
					{
						if (_computerWaitQueue.Count > 0)
						{
							scanningAsset = _computerWaitQueue.Dequeue();
						}
						else
						{
							return;
						}
					}
					catch (Exception ex)
					{
						Logger.DBG(ex, "Error dequeuing asset during dispatch");
					}
				}
				if (scanningAsset != null)
				{
					lock (_processTableManager.LockProcessTable)
					{
						try
						{
							// The process table maps the lowercased asset key to its IP address.
							// CMD_LINE scans get no entry, and an existing key is left as it is,
							// so a duplicate does not throw.
							if (scanningAsset.ScanMethod != ScanMethod.CMD_LINE && !_processTableManager.ProcessTable.ContainsKey(scanningAsset.AssetUnique.ToLower()))
							{
								_processTableManager.ProcessTable.Add(scanningAsset.AssetUnique.ToLower(), scanningAsset.IpAddress);
							}
						}
						catch (Exception ex2)
						{
							Logger.DBG(ex2, "Error adding asset " + scanningAsset.AssetUnique + " to process table during dispatch");
						}
					}
					_scanProgressManager.UpdateScan(scanningAsset.AssetUnique, global::PrineMex.Domain.ScanProgressType.ComputerScanning);
					try
					{
						Logger.LogSection(LogSection.SCANNING, LogLevel.DEBUG, "Add computer scanning thread for '" + scanningAsset.AssetUnique + "'");
						ScanThread scanThread = _threadFactory.CreateComputerScanThread(_computerScanning.ScanOneComputer, new ThreadInfo
						{
							ScanningAsset = scanningAsset
						});
						// The thread is added and the change time stamped together under the list
						// lock, as on the IP path.
						lock (_threadListManager.LockMyThreadList)
						{
							_threadListManager.MyThreadList.Add(scanThread);
							_lastComputerThreadChange = DateTime.UtcNow;
							Logger.LogSection(LogSection.SCANNING, LogLevel.DEBUG, $"Add computer scanning thread for '{scanningAsset.AssetUnique}' (ID: {scanThread.TheThread.ManagedThreadId})");
						}
					}
					catch (Exception ex3)
					{
						Logger.DBG(ex3, "Error adding thread to my thread list during dispatch");
					}
				}
				lock (_threadListManager.LockMyThreadList)
				{
					num = _threadListManager.MyThreadList.Count;
				}
				if (num == _scanConfig.ComputerThreads)
				{
					Logger.LogSection(LogSection.SCANNING, LogLevel.DEBUG, string.Format("Maximum number of computer scanning threads reached ({0})", num));
					break;
				}
			}
		}

		/// <summary>
		/// Removes dead threads, and stuck ones when the abort toggle is on, then deletes their
		/// process table entries by lowercased thread name. The names are gathered under the thread
		/// list lock and removed under the process table lock afterwards, so this method never
		/// holds both locks at once.
		/// </summary>
		private void CleanupComputerThreads()
		{
			List<string> list = new List<string>();
			// Same cutoff rule as CleanupIpThreads, using ComputerThreadTimeout.
			DateTime dateTime = DateTime.UtcNow.Subtract(ComputerThreadTimeout);
			lock (_threadListManager.LockMyThreadList)
			{
				try
				{
					for (int num = _threadListManager.MyThreadList.Count - 1; num >= 0; num--)
					{
						ScanThread scanThread = _threadListManager.MyThreadList[num];
						if (!scanThread.TheThread.IsAlive)
						{
							list.Add(MyStrings.LCase(scanThread.TheThread.Name));
							_threadListManager.MyThreadList.RemoveAt(num);
							_lastComputerThreadChange = DateTime.UtcNow;
							Logger.LogSection(LogSection.SCANNING, LogLevel.DEBUG, $"Remove computer scanning thread for '{scanThread.TheThread.Name}' (ID: {scanThread.TheThread.ManagedThreadId})");
						}
						else if (FeatureTogglesProvider.IsScanQueueStuckAbortThreadsEnabled && scanThread.StartTime < dateTime)
						{
							list.Add(MyStrings.LCase(scanThread.TheThread.Name));
							_threadListManager.MyThreadList.RemoveAt(num);
							_lastComputerThreadChange = DateTime.UtcNow;
							Logger.LogSection(LogSection.SCANNING, LogLevel.DEBUG, $"Remove computer scanning thread for '{scanThread.TheThread.Name}' (ID: {scanThread.TheThread.ManagedThreadId}) because it seems to be stuck");
							// Only scan progress is cleared on a successful abort; the process
							// table entry is removed below in either case, since the name was
							// already added to the list.
							if (TryAbortThread(scanThread, $"Error aborting computer scanning thread for '{scanThread.TheThread.Name}' (ID: {scanThread.TheThread.ManagedThreadId})"))
							{
								_scanProgressManager.DeleteScan(scanThread.UniqueScanId);
							}
						}
					}
				}
				catch (Exception ex)
				{
					Logger.DBG(ex, "Error adding computer scanning thread to process remove list during dispatch");
				}
			}
			// Nothing was removed, so the process table lock is not taken.
			if (list.Count <= 0)
			{
				return;
			}
			lock (_processTableManager.LockProcessTable)
			{
				foreach (string item in list)
				{
					try
					{
						if (_processTableManager.ProcessTable.ContainsKey(item))
						{
							_processTableManager.ProcessTable.Remove(item);
						}
					}
					catch (Exception ex2)
					{
						Logger.DBG(ex2, "Error removing process from process table during dispatch");
					}
				}
			}
		}

		/// <summary>
		/// Aborts the thread from a pool task and waits at most 10000 ms. It returns false when the
		/// delay finishes first or setup throws. It returns true when the abort task finishes
		/// first; WhenAny does not rethrow, so a faulted abort task also counts as finished.
		/// </summary>
		private bool TryAbortThread(ScanThread scanThread, string errorMessage)
		{
			try
			{
				CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
				Task task = Task.Run(delegate
				{
					scanThread.TheThread.Abort();
				}, cancellationTokenSource.Token);
				CancellationTokenSource cancellationTokenSource2 = new CancellationTokenSource();
				Task task2 = Task.Delay(10000, cancellationTokenSource2.Token);
				// Blocks the dispatch run synchronously, so a slow abort can hold up this call for
				// up to 10 seconds.
				if (Task.WhenAny(task, task2).ConfigureAwait(continueOnCapturedContext: false).GetAwaiter().GetResult() == task2)
				{
					cancellationTokenSource.Cancel();
					return false;
				}
				// Cancelling the delay once the abort has finished stops the unused timer.
				cancellationTokenSource2.Cancel();
				return true;
			}
			catch (Exception ex)
			{
				Logger.LogSection(LogSection.SCANNING, LogLevel.DEBUG, errorMessage + ": " + ex.Message);
				return false;
			}
		}

		/// <summary>
		/// Body of each IP scan thread. An address counts as reachable when it is outside every
		/// excluded range and either it answers a ping, a MAC lookup returns a MAC, or pinging is
		/// turned off for it. Reachable addresses become an asset that the IP scanner scans; the
		/// rest only add to the processed count.
		/// </summary>
		private void ScanIp(IPThreadInfo threadInfo)
		{
			Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
			int pingTTL = 0;
			new ThreadExceptionHandler();
			IpAddressToScan newScanIp = threadInfo.NewScanIp;
			try
			{
				// Excluded addresses skip the ping and MAC lookup and end in the
				// IncrementTotalProcessed branch.
				bool flag = !_scanConfig.TsysIPExclude.GetData().Any((ITsysIPExcludeCachedRow w) => w.InRange(newScanIp.IPToPing));
				if (flag && !newScanIp.Dontping)
				{
					// With Dontping set, no ping happens: the address is treated as reachable and
					// pingTTL stays 0.
					flag = MacAddressHelper.PingIpAddress(newScanIp.IPToPing, newScanIp.PingTimeOut, out pingTTL);
					if (!flag)
					{
						bool isMacAddress;
						// Fallback when the ping fails: a non-empty MAC address makes the host
						// count as reachable, and the MAC is later put first in the asset's list.
						newScanIp.MacAddress = MacAddressHelper.GetMacAddressNbt(System.Net.IPAddress.Parse(newScanIp.IPToPing), out isMacAddress, 2, false);
						if (!string.IsNullOrEmpty(newScanIp.MacAddress))
						{
							flag = true;
						}
					}
				}
				if (flag)
				{
					ScanningAsset scanningAsset = _assetFactory.Create();
					scanningAsset.DontPing = newScanIp.Dontping;
					scanningAsset.SavePingedIP = newScanIp.SavePingedIP;
					try
					{
						scanningAsset.AssetUnique = "IP__" + newScanIp.IPToPing;
						scanningAsset.ScanOnIP = true;
						scanningAsset.IpAddress = newScanIp.IPToPing;
						scanningAsset.IPIgnoreWindows = newScanIp.IPIgnoreWindows;
						scanningAsset.IPIgnoreKnownWindows = newScanIp.IPIgnoreKnownWindows;
						scanningAsset.NoSsh = newScanIp.NoSsh;
						scanningAsset.SshPort = newScanIp.SshPort;
						scanningAsset.SipPort = newScanIp.SipPort;
						scanningAsset.ScanMethod = newScanIp.ScanMethod;
						scanningAsset.ScanMethodDescription = newScanIp.ScanMethodDescription;
						scanningAsset.LoggedOn = _dateTimeService.GetDatabaseDateTime();
						scanningAsset.PingTimeoutSeconds = newScanIp.PingTimeOut;
						scanningAsset.PingTTL = pingTTL;
						scanningAsset.ForceFullRescan = newScanIp.ForceFullRescan;
						ExtraDebugInfoEx.SetDebugField(ref scanningAsset.DebugInfo.CustTTL, pingTTL.ToString(), _scanConfig);
						if (!string.IsNullOrEmpty(newScanIp.MacAddress))
						{
							scanningAsset.MacAddresses.AddFirst(newScanIp.MacAddress);
						}
						IpScanner.ScanAssetByIp(scanningAsset, _scanConfig, _dateTimeService);
					}
					catch (Exception ex)
					{
						// Timeout messages are logged as warnings, and every other failure as an
						// error with the exception.
						string innermostExceptionMessage = ex.GetInnermostExceptionMessage();
						if (innermostExceptionMessage.CaseInsensitiveContains("The wait operation timed out"))
						{
							Logger.LogSection(LogSection.SCANNING, LogLevel.WARN, "Error setting the asset during the pinger. An error occurred while executing the command definition. The wait operation timed out.");
						}
						else
						{
							Logger.Error("Error setting the asset during the pinger: " + innermostExceptionMessage + " ", ex);
						}
					}
					// Runs after each reachable address, whether or not the scan succeeded.
					Memory.ForceGarbageCollector(_scanConfig);
				}
				else
				{
					_scanConfig.IncrementTotalProcessed();
				}
			}
			catch (Exception ex2)
			{
				Logger.DBG(ex2, "Error during the pinger");
			}
			finally
			{
				// Runs on every exit path, so the address's progress and its IpProcessList entry
				// are always cleared when the thread ends.
				_scanProgressManager.DeleteScan(newScanIp.IPToPing);
				lock (_ipWaitQueue.LockObject)
				{
					_scanProgressManager.IpProcessList.Remove(newScanIp.IPToPing);
				}
			}
			Logger.LogSection(LogSection.SCANNING, LogLevel.DEBUG, "Ended IP scan for IP " + newScanIp.IPToPing);
		}
	}
}
