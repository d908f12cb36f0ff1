/*
 * Queues a network device for an active scan by its IP address, with a description made from the
 * OU and the IP.
 */
using System;
using Ralvorix.Scanning;
using PrineMex.Utilities.BaseClasses;

namespace PrineMex.BaseClasses
{
	public class ActiveScanDeviceInfo : ActiveScanInfo
	{
		public string IP { get; set; }

		public override void AddToScanQueue(DateTime currentDbDateTime, IAssetFactory assetFactory)
		{
			// A null, empty or whitespace IP queues nothing and logs nothing.
			if (string.IsNullOrWhiteSpace(IP))
			{
				return;
			}
			global::PrineMex.Logging.Logger.LogSection(global::PrineMex.Logging.LogSection.ACTIVE, global::PrineMex.Logging.LogLevel.AllExtra, "Adding device " + IP + " to scan queue");
			RescanQueue.QueueIpScan(IP, ScanMethod.SCAN_NETWORKDEVICE, OU + " " + IP, false, true, false);
		}
	}
}
