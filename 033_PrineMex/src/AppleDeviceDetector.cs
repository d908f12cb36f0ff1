using System;
using System.Linq;
using PrineMex.Domain.Scanning;
using PrineMex.Utilities.BaseClasses;

internal sealed class AppleDeviceDetector
{
    /// <summary>
    /// Try to determine if device is mac OS
    /// </summary>
    /// <param name="assetdata"></param>
    /// <returns></returns>
    public static bool IsAppleDevice(IScanningAsset assetdata)
    {
        if (!string.IsNullOrEmpty(assetdata.Manufacturer) && !assetdata.Manufacturer.ToLowerInvariant().Contains("apple"))
            return false;

        // OSX has fixed default ttl of 64

        if (assetdata.PingTTL > 64 && assetdata.PingTTL != 0)
            return false;

        // Both ports must answer: TCP 62078 and the multicast DNS UDP port 5353.
        return assetdata.PortScanner.CheckOpenPortTcp(62078) && assetdata.PortScanner.CheckOpenPortUdp(5353);
    }
}
