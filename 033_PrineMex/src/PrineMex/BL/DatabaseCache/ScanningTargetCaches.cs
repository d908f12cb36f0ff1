using System;
using System.Collections.Generic;
using System.Data;
using PrineMex.BL.DatabaseCache;
using PrineMex.Domain.AzureAd;
using PrineMex.Domain.ScanningTargets;
using PrineMex.IDL.AzureAd;
using PrineMex.IDL.PerformanceCounters;
using PrineMex.IDL.ScanningTargets;
using Ralvorix.EF.Toolkit;

namespace PrineMex.BL;

/// <summary>
/// The scanning targets of a kind that this server scans, loaded by <see cref="Update"/> when their time in tsysUpdate moves.
/// </summary>
public interface IScanningTargetCache<T>
{
    IEnumerable<T> CachedItems { get; }

    void Update(DateTime? updated, IDbConnection connection);
}

/// <summary>
/// A table of scanning targets held through <see cref="TableCache{TRow}"/>: this server's rows (Servername), or all
/// of them for a table kept for every server.
/// </summary>
public abstract class ScanningTargetCache<T>(string table, IScanConfig config) : TableCache<T>(
    config == null ? $"SELECT * FROM {table}" : $"SELECT * FROM {table} WHERE Servername = @ThisServer", config), IScanningTargetCache<T>
{
    public IEnumerable<T> CachedItems => GetData();

    public void Update(DateTime? updated, IDbConnection connection) => Update(connection, updated);
}

public class AzureScanningTargetCache(IDbContextFactory factory, IAzureScanningTargetRepository repository, IScanConfig config)
    : ScanningTargetCache<AzureScanningTarget>("tsysAzureScanningTargets", config);

public class AzureAdScanningTargetCache(IAzureAdScanningTargetRepository repository, IDbContextFactory factory, IScanConfig config)
    : ScanningTargetCache<AzureAdScanningTarget>("tsysAzureAdScanningTargets", config);

public class IntuneScanningTargetCache(IDbContextFactory factory, IIntuneScanningTargetRepository repository, IScanConfig config)
    : ScanningTargetCache<IntuneScanningTarget>("tsysIntuneScanningTargets", config);

public class IntuneV2ScanningTargetCache(IIntuneV2ScanningTargetRepository repository, IDbContextFactory factory, IScanConfig config)
    : ScanningTargetCache<IntuneV2ScanningTarget>("tsysIntuneV2ScanningTargets", config);

public class ChromeOsScanningTargetCache(IDbContextFactory factory, IChromeOsScanningTargetRepository repository, IScanConfig config)
    : ScanningTargetCache<ChromeOsScanningTarget>("tsysChromeOsScanningTargets", config);

public class SccmScanningTargetCache(IDbContextFactory factory, ISccmScanningTargetRepository repository, IScanConfig config)
    : ScanningTargetCache<SccmScanningTarget>("tsysSccmScanningTargets", config);

public class Office365ScanningTargetCache(IOffice365ScanningTargetRepository repository, IDbContextFactory factory, IScanConfig config)
    : ScanningTargetCache<Office365ScanningTarget>("tsysO365ScanningTargets", config);

public class Office365V2ScanningTargetCache(IOffice365V2ScanningTargetRepository repository, IDbContextFactory factory, IScanConfig config)
    : ScanningTargetCache<Office365V2ScanningTarget>("tsysO365V2ScanningTargets", config);

public class AirWatchScanningTargetCache(IDbContextFactory factory, IAirWatchScanningTargetRepository repository, IScanConfig config)
    : ScanningTargetCache<AirWatchScanningTarget>("tsysAirWatchScanningTargets", config);

public class AwsScanningRegionCache(IDbContextFactory factory, IAwsScanningRegionRepository repository, IScanConfig config)
    : ScanningTargetCache<AwsScanningRegion>("tsysAwsScanningRegions", config);

/// <summary>
/// The assets of every server whose performance counters are scanned.
/// </summary>
public class PerformanceCounterTargetsCache(IDbContextFactory factory, IPerformanceCounterTargetRepository repository)
    : ScanningTargetCache<PerformanceCounterTarget>("tsysPerformanceCounterTargets", null);

/// <summary>
/// The directory servers that the domains are read from (tsysLdapConfiguration, for every server).
/// </summary>
public class LdapConfigurationCache(IDbContextFactory factory, ILdapConfigurationRepository repository, IScanConfig config)
    : TableCache<LdapConfiguration>("SELECT * FROM tsysLdapConfiguration");
