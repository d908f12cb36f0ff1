/*
 * Returns the asset's stored DNSName once it is flagged as checked; otherwise resolves its IP
 * address, excluding this scan server's name.
 */
using PrineMex.Domain.Scanning;
using PrineMex.Utilities.IpAddresses;

internal static class DnsNameHelper
{
    public static string GetDnsName(IScanningAsset scanningAsset)
    {
        if (scanningAsset.AlreadyCheckedDnsName) 
            return scanningAsset.DNSName;
            
        string dnsName = IpTools.GetDnsNameForIpAddressExcludeScanServerName(scanningAsset.IpAddress, ServiceStart.ScanConfig.ThisServer);
        // Set only after the lookup returns, so a throwing lookup leaves the asset unflagged.
        scanningAsset.AlreadyCheckedDnsName = true;
        return dnsName;
    }
}
