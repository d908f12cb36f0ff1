using PrineMex.Domain.Scanning;
using PrineMex.Utilities.Credentials;
using Ralvorix.EF.Toolkit;

namespace PrineMex.IBL;

/// <summary>
/// The Xen Management API scan of a XenServer host's pool (CitrixScanning).
/// </summary>
public interface ICitrixScanning
{
    void ScanXenserver(IScanningAsset asset, KeyRing credentials);

    void SetPoolLastTried(string ipAddress, IDbContext dbContext);
}
