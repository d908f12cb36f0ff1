using System;
using Ralvorix.Scanning;
using PrineMex.BL;
using PrineMex.Domain.Scanning;
using PrineMex.Utilities.Collections.Chains;
using PrineMex.Utilities.Filters;
using PrineMex.Utilities.MacAddresses;

namespace PrineMex.BaseClasses
{
	/// <summary>
	/// Implementation of the <see cref="T:Ralvorix.Scanning.IAssetFactory" />
	/// </summary>
	public class AssetFactory : IAssetFactory
	{
		/// <summary>
		/// Builds scanning assets whose MAC address lists filter addresses through the configured
		/// blacklist.
		/// </summary>
		private readonly IScanConfig scanConfig;

		private readonly ConverterChain<string> defaultMacAddressFilter;

		/// <summary>
		/// Initializes a new instance of <see cref="T:PrineMex.BaseClasses.AssetFactory" />
		/// </summary>
		/// <param name="scanConfig">scan config to use</param>
		/// <exception cref="T:System.ArgumentNullException">scanConfig may not be null</exception>
		public AssetFactory(IScanConfig scanConfig)
		{
			this.scanConfig = scanConfig ?? throw new ArgumentNullException("scanConfig");
			// Fallback chain: a filter that always passes once inverted, so every converted MAC
			// address is kept.
			defaultMacAddressFilter = new ConverterChain<string>(new MacAddressConverter(), new FilteredChain<string>(new InvertedFilter<string>(new DummyFilter<string>(filter: false)), null));
		}

		/// <summary>
		/// Creates a new scanningAsset
		/// </summary>
		/// <returns>ScanningAsset</returns>
		public ScanningAsset Create()
		{
			ScanningAsset scanningAsset = new ScanningAsset(scanConfig);
			bool flag = false;
			try
			{
				// Any failure while building the configured MAC chain is swallowed and the default
				// filter is used instead, so Create never fails on a bad blacklist.
				if (scanConfig != null)
				{
					// A new ordered set for each asset keeps MAC addresses unique and in order
					// within that asset only.
					ConverterChain<string> chain = new ConverterChain<string>(new MacAddressConverter(), new FilteredChain<string>(scanConfig.MacAddressBlackListFilter, new OrderedSetChain<string>()));
					scanningAsset.MacAddresses = new MacAddressCollection(chain);
					flag = true;
				}
			}
			catch (Exception)
			{
			}
			if (!flag)
			{
				scanningAsset.MacAddresses = new MacAddressCollection(defaultMacAddressFilter);
			}
			return scanningAsset;
		}
	}
}
