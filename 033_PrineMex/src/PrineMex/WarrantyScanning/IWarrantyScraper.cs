/*
 * Contract for fetching warranty data, one asset's warranty at a time or a batch of assets keyed
 * by string, through proxy settings it also exposes.
 */
using System.Collections.Generic;
using System.Net;
using PrineMex.WarrantyScanning.Helper;
using PrineMex.BL;
using PrineMex.Domain.Scanning;
using Ralvorix.WarrantyScanning;

namespace PrineMex.WarrantyScanning;

public interface IWarrantyScraper : IHasProxySettings
{
	/// <summary>
	/// login, password and domain default to null, so callers may pass only the address, port and
	/// timeout.
	/// </summary>
	void SetProxy(string proxyAddress, int proxyPort, int proxyTimeout, string login = null, string password = null,
		string domain = null);

	List<Ralvorix.WarrantyScanning.Warranty> GetWarranty(NormalWarranty assetWarranty, IScanConfig scanConfig,
		bool forceManufacturer = false);

	Dictionary<string, AssetWarranty> GetWarrantyHp(List<IScanningAsset> assetList, string instanceId);
}
/// <summary>
/// Read-only view of the proxy and timeout that IWarrantyScraper inherits.
/// </summary>
public interface IHasProxySettings
{
	IWebProxy Proxy { get; }

	int TimeOut { get; }
}
