/*
 * Contract for building scan threads, each pairing a start delegate with its argument, for IP
 * scans and for computer scans.
 */
using System;
using PrineMex.Utilities.BaseClasses;

namespace PrineMex.Threading;

public interface IThreadFactory
{
	ScanThread CreateIpScanThread(Action<IPThreadInfo> start, IPThreadInfo arg);

	ScanThread CreateComputerScanThread(Action<ThreadInfo> start, ThreadInfo info);
}
