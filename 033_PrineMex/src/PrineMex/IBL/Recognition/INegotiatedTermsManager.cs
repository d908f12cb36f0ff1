using Ralvorix.EF.Toolkit;

namespace PrineMex.IBL.Recognition;

/// <summary>
/// The negotiated terms of the device recognition (NegotiatedTermsManager).
/// </summary>
public interface INegotiatedTermsManager
{
    void DisableDeviceRecognitionForAllScanServers(IDbContext dbContext);

    void UpdateNegotiatedTermsIfNotSet(IDbContext dbContext);

    bool HasNegotiatedTerms(IDbContext dbContext);
}
