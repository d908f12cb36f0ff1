/*
 * Contract for tracking scans per target: a scan is registered, updated by type and deleted. It
 * also exposes the list of IPs being processed and queues assets by priority.
 */
using System.Collections.Generic;
using PrineMex.Domain;
using PrineMex.Domain.Scanning;

namespace PrineMex.Helper;

public interface IScanProgressManager
{
	List<string> IpProcessList { get; }

	void NewScan(string target, bool priority, ScanProgressType scanType, string ipAddress);

	void UpdateScan(string target, ScanProgressType scanType);

	void DeleteScan(string target);

	void AddComputerToQueue(ScanningAsset myScanningAsset, bool priority);
}
