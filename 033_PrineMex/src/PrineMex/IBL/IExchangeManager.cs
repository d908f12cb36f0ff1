using System.Collections.Generic;
using PrineMex.BL.Credentials;
using PrineMex.Domain.Enums;
using PrineMex.Domain.Scanning;
using PrineMex.Utilities.Credentials;
using PrineMex.Utilities.Data;
using Ralvorix.EF.Toolkit;

namespace PrineMex.IBL;

/// <summary>
/// The scan of Windows assets that run Microsoft Exchange (wait-time section 82).
/// </summary>
public interface IExchangeManager
{
    bool IsScanNow(int assetId, int waitDays, ScanItemMode mode, IDbContext context);

    bool HasRunningExchangeService(string ipAddress, List<ICredential> credentials);

    void ScanAsset(ScanningAsset asset, ICredentialManager credentialManager, IDB db);
}
