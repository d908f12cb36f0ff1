namespace PrineMex.IBL;

/// <summary>
/// The named IP ranges (tsysIPLocations) that assets are placed in.
/// </summary>
public interface ITsysIpLocations
{
    /// <summary>
    /// The location whose range holds the address, or -1.
    /// </summary>
    int GetLocationIdForIp(string ipAddress);
}
