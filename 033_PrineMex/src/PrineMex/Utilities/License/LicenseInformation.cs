using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using PrineMex.BL.Licenses.Counters;
using PrineMex.DL.Infrastructure;
using PrineMex.Utilities.Hashing;
using PrineMex.Utilities.License.Permissions;

namespace PrineMex.Utilities.License;

/// <summary>
/// Edition of a licence.
/// </summary>
public enum LicenseType
{
    Freeware, Trial, Standard, Professional, Premium, Enterprise, Consultant, NetworkSupport, Ultimate, Corporate, AssetsLimited
}

/// <summary>
/// Status of a licence key; a key that is not verified is Invalid.
/// </summary>
public enum LicenseStatus
{
    Invalid, Valid, Expired
}

/// <summary>
/// What a licence key grants. A key that is not verified grants nothing: Status Invalid, edition
/// Freeware, no features and no assets.
/// </summary>
public class LicenseInformation : IDeploymentPermission, ISqlServerScanningPermission, IWindowsClusterScanningPermission
{
    public string Key { get; set; }
    public LicenseStatus Status { get; set; }
    public LicenseType Type { get; set; }
    public string OrderReference { get; set; } = string.Empty;
    public string OrderedByEmail { get; set; } = string.Empty;
    public DateTime ValidTo { get; set; }

    /// <summary>
    /// The number of assets the licence covers; 0 is no limit.
    /// </summary>
    public int Assets { get; set; }

    /// <summary>
    /// Whether the licence was confirmed beyond its key (its order is one of the known hashes).
    /// </summary>
    public bool Validated { get; set; }

    public static LicenseInformation Refused(string key) => new LicenseInformation { Key = key, Status = LicenseStatus.Invalid, Type = LicenseType.Freeware };

    /// <summary>
    /// True for a verified licence of a paid edition, which opens the features freeware lacks.
    /// </summary>
    public bool HasAccessToFeatures() => Status == LicenseStatus.Valid && Type != LicenseType.Freeware;

    public bool IsDeploymentAllowed() => HasAccessToFeatures();

    public bool IsSqlServerScanningAllowed() => HasAccessToFeatures();

    public bool IsWindowsClusterScanningAllowed() => HasAccessToFeatures();

    /// <summary>
    /// Whether the assets that count (not excluded) have reached what the licence covers; without a
    /// verified licence that is none, so it is reached at once.
    /// </summary>
    public bool IsOverAssetLimit(IDbConnection connection)
    {
        if (Status != LicenseStatus.Valid) return true;
        return Assets > 0 && new LicensedAssetCounter().Count(connection) >= Assets;
    }

    public override string ToString() => $"{Type} ({Status})";
}

/// <summary>
/// The installation's licence, as loaded last.
/// </summary>
public interface ILicenseCache
{
    /// <summary>
    /// Whether a verified licence is loaded; without one the service runs unlicensed.
    /// </summary>
    bool HasLicense { get; }

    LicenseInformation License { get; }

    LicenseStatus LicenseStatus { get; }

    /// <summary>
    /// Reads and decodes the key again unless it was at this update time (tsysUpdate.License)
    /// already; a licence whose order is among the known hashes counts as validated.
    /// </summary>
    void RefreshLicense(DateTime? updated, IDbConnection conn, int installStatus, IEnumerable<string> knownHashes);
}

/// <summary>
/// The encoded licence key as the installation stores it.
/// </summary>
public interface IEncodedLicenseInformationSource
{
    string GetEncodedLicenseInformation(IDbConnection conn);
}

/// <summary>
/// What an encoded key grants.
/// </summary>
public interface ILicenseInformationSource
{
    LicenseInformation GetLicenseInformation(string encodedKey);
}

/// <summary>
/// The key from the installation's settings (tblConfiguration, setting "license"), as the web
/// console keeps it.
/// </summary>
public class TsysConfigLicenseInformationSource : IEncodedLicenseInformationSource
{
    public string GetEncodedLicenseInformation(IDbConnection conn) =>
        DB.Instance.ExecuteScalar(conn, "SELECT Value FROM tblConfiguration WHERE Setting = 'license'") as string;
}

/// <summary>
/// Decodes licence keys. The key format is not part of this source, so no key can be verified
/// here: every key is refused, and the service runs as it does without a licence.
/// </summary>
public class LicenseInformationDecoder : ILicenseInformationSource
{
    public LicenseInformation GetLicenseInformation(string encodedKey) => LicenseInformation.Refused(encodedKey);
}

public class LicenseCache : ILicenseCache
{
    private readonly IEncodedLicenseInformationSource source;
    private readonly ILicenseInformationSource decoder;
    private readonly IDateTimeService dateTimeService;
    private DateTime? loadedAt;

    public LicenseCache(IEncodedLicenseInformationSource source, ILicenseInformationSource decoder, IDateTimeService dateTimeService)
    {
        this.source = source;
        this.decoder = decoder;
        this.dateTimeService = dateTimeService;
    }

    public LicenseInformation License { get; private set; } = LicenseInformation.Refused(null);

    public bool HasLicense => License.Status == LicenseStatus.Valid;

    public LicenseStatus LicenseStatus => License.Status;

    public void RefreshLicense(DateTime? updated, IDbConnection conn, int installStatus, IEnumerable<string> knownHashes)
    {
        if (updated.HasValue && updated == loadedAt) return;
        LicenseInformation license = decoder.GetLicenseInformation(source.GetEncodedLicenseInformation(conn)) ?? LicenseInformation.Refused(null);
        if (license.Status == LicenseStatus.Valid && license.ValidTo < dateTimeService.GetUtcDateTime()) license.Status = LicenseStatus.Expired;
        license.Validated |= Hash.LicenseHashMatch(knownHashes ?? Enumerable.Empty<string>(), license.OrderReference);
        License = license;
        loadedAt = updated;
    }
}
