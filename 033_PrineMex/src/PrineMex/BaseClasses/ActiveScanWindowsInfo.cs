/*
 * Queues a domain Windows computer for an active scan. A ScanningAsset is built from the factory,
 * filled from this object's fields and the current database time, and handed to the scan progress
 * manager.
 */
using System;
using Ralvorix.Scanning;
using PrineMex.Domain.Enums;
using PrineMex.Domain.Scanning;
using PrineMex.Utilities.BaseClasses;

namespace PrineMex.BaseClasses
{
	public class ActiveScanWindowsInfo : ActiveScanInfo
	{
		public string Netbiosname { get; set; }

		public string Domain { get; set; }

		public string FQDN { get; set; }

		public override void AddToScanQueue(DateTime currentDbDateTime, IAssetFactory assetFactory)
		{
			if (string.IsNullOrWhiteSpace(Netbiosname))
			{
				// Without a NetBIOS name no asset is created, so the factory is not called.
				return;
			}
			ScanningAsset scanningAsset = assetFactory.Create();
			scanningAsset.AssetName = Netbiosname;
			scanningAsset.Domain = Domain;
			scanningAsset.FQDN = FQDN;
			scanningAsset.OU = OU;
			scanningAsset.LoggedOn = currentDbDateTime;
			scanningAsset.PartOfDomain = true;
			// The unique key joins domain, name and site id; for example domain CORP, name PC01
			// and site 3 give CORP\PC01\3.
			scanningAsset.AssetUnique = Domain + "\\" + Netbiosname + "\\" + ServiceStart.ScanConfig.SiteId;
			scanningAsset.ScanMethod = ScanMethod.SCAN_NETWORKDEVICE;
			scanningAsset.ScanMethodDescription = OU + " " + Domain + "\\" + Netbiosname;
			scanningAsset.ScannedBy = ScannedBy.Active;
			global::PrineMex.Logging.Logger.LogSection(global::PrineMex.Logging.LogSection.ACTIVE, global::PrineMex.Logging.LogLevel.AllExtra, "Adding " + scanningAsset.AssetUnique + " to scan queue");
			ServiceStart.ScanProgressManager.AddComputerToQueue(scanningAsset, false);
		}
	}
}
