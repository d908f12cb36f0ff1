/*
 * Base for items that an active scan puts in a queue; each subclass decides how AddToScanQueue
 * builds and queues its entry.
 */
using System;
using Ralvorix.Scanning;

namespace PrineMex.BaseClasses
{
	public abstract class ActiveScanInfo
	{
		public DateTime LastScan { get; set; }

		public string OU { get; set; }

		public bool LoggedIn { get; set; }

		public bool ForceRescan { get; set; }

		public int MinRescanTimeInSeconds { get; set; }

		public int MaxRescanTimeInSeconds { get; set; }

		protected ActiveScanInfo()
		{
		}

		public abstract void AddToScanQueue(DateTime currentDbDateTime, IAssetFactory assetFactory);
	}
}
