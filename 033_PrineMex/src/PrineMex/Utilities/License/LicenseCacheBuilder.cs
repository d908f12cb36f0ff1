using System;
using PrineMex.DL.Infrastructure;
using PrineMex.IBL.Privacy;
using PrineMex.IDL;
using PrineMex.Utilities.Encryption;

namespace PrineMex.Utilities.License;

/// <summary>
/// Builds the licence cache that ScanConfiguration keeps: the key from the installation's
/// settings, decoded by the decoder (which refuses every key).
/// </summary>
public static class LicenseCacheBuilder
{
    public static ILicenseCache BuildLicenseCache(IPasswordEncoder staticKeyEncryption, string thisServer, ISqlRepository sqlRepository,
        IDateTimeService dateTimeService, IPrivacyManager privacyManager, ISystemUpdateRepository systemUpdateRepository) =>
        new LicenseCache(new TsysConfigLicenseInformationSource(), new LicenseInformationDecoder(), dateTimeService);
}

/// <summary>
/// Reads and decodes the installation's licence for the jobs that check it apart from the cache.
/// </summary>
public interface ILicenseManager
{
    LicenseInformation GetLicense(System.Data.IDbConnection conn);
}

public class LicenseManager : ILicenseManager
{
    private readonly ILicenseInformationSource decoder;
    private readonly IEncodedLicenseInformationSource source;

    public LicenseManager(ILicenseInformationSource decoder, IDateTimeService dateTimeService, IEncodedLicenseInformationSource source,
        ISystemUpdateRepository systemUpdateRepository, PrineMex.BL.IScanConfig scanConfig, string machineHash)
    {
        this.decoder = decoder;
        this.source = source;
    }

    public LicenseInformation GetLicense(System.Data.IDbConnection conn) => decoder.GetLicenseInformation(source.GetEncodedLicenseInformation(conn));
}
