using System;
using System.IO;
using PrineMex.BL.Echo;
using PrineMex.BL.Echo.Enums;
using PrineMex.Domain;
using PrineMex.BL.Echo.Enums;
using PrineMex.Domain.Echo;
using PrineMex.Domain.Enums;
using Ralvorix.EF.Toolkit;

namespace PrineMex.IBL;

/// <summary>
/// The agents' requests and scans (EchoManager), as the listener, the push scanner and the
/// agents' job call them.
/// </summary>
public interface IEchoManager
{
    RequestVariable FillVariables(Stream inputStream, string userHostAddress);

    byte[] GetInstallerFile(OperatingSystemFamily operatingSystem);

    LsAgentConfig GetEchoConfig(Guid assetKey, OperatingSystemFamily operatingSystem);

    EchoAssetStatus GetEchoAssetStatus(Guid echoAssetId, IDbContext dbContext);

    LsScanInfo SaveEchoFile(byte[] scanFile, Guid assetId, LsAgentScanSource lsAgentScanSource);

    bool ProcessEchoScan(byte[] scanFile, Guid assetId, DateTime scanDate);

    void UpdateLsAgentAsset(EchoAsset lsAgentAsset, IDbContext dbContext);

    EchoAsset LinkLsAgentAsset(LsScanInfo lsScanInfo, int assetId, IDbContext dbContext);
}
