using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using PrineMex.Domain;
using PrineMex.Domain.ExtendedDisplay;
using PrineMex.Domain.Lec;
using PrineMex.IDL;
using PrineMex.Logging;
using Ralvorix.EF.Toolkit;

namespace PrineMex.BL.DatabaseCache;

// The caches of the managers' tables, refreshed as the others when their tsysUpdate column moves.

/// <summary>
/// The settings that the installation's cloud site set for it (tsysRemoteConfiguration).
/// </summary>
/// <summary>
/// This server's settings that the web console's server options page keeps (tsysRemoteConfiguration): each load
/// sets the listen port and the numbers of computer, IP and deployment threads, with the page's defaults where a
/// setting is unset.
/// </summary>
public class RemoteConfigurationCache : TableCache<RemoteConfigurationCachedRow>
{
    public RemoteConfigurationCache(IScanConfig config) : base("SELECT Setting, Value FROM tsysRemoteConfiguration WHERE Servername = @ThisServer", config) { }

    protected override void Loaded(List<RemoteConfigurationCachedRow> read)
    {
        int Setting(string name, int unset) => int.TryParse(read.FirstOrDefault(r => r.Setting == name)?.Value, out var value) ? value : unset;
        Config.ListenPort = Setting("Listenport", 9524);
        Config.ComputerThreads = Setting("Servicemaxthreads", 20);
        Config.IpScanThreads = Setting("Servicemaxipthreads", 20);
        Config.MaxDeploymentThreads = Setting("MaxDeploymentThreads", 20);
    }
}

public class RemoteConfigurationCachedRow
{
    public string Setting { get; set; }
    public string Value { get; set; }
}

/// <summary>
/// The link with a cloud site (tsysCloudConfiguration), when there is one.
/// </summary>
public class CloudConfigurationCache : TableCache<CloudConfiguration>
{
    public CloudConfigurationCache() : base("SELECT * FROM tsysCloudConfiguration") { }
}

/// <summary>
/// The keys the cloud site encrypts the cloud scanning targets' credentials with (tsysCloudEncryption).
/// </summary>
public class CloudEncryptionCache : TableCache<CloudEncryptionCachedRow>
{
    public CloudEncryptionCache() : base("SELECT KeyHash, EncryptionKey FROM tsysCloudEncryption") { }
}

public class CloudEncryptionCachedRow
{
    public string KeyHash { get; set; }
    public string EncryptionKey { get; set; }
}

/// <summary>
/// This server's network interfaces with the IP range of each (tsysInitialNetworkInterfaces).
/// </summary>
public class InitialNetworkInterfacesCache
{
    private readonly IDbContextFactory contextFactory;
    private readonly ISystemInitialNetworkInterfaceRepository repository;
    private readonly IScanConfig config;
    private DateTime? loadedAt;

    public InitialNetworkInterfacesCache(IDbContextFactory contextFactory, ISystemInitialNetworkInterfaceRepository repository, IScanConfig config)
    {
        this.contextFactory = contextFactory;
        this.repository = repository;
        this.config = config;
    }

    public IList<SystemInitialNetworkInterface> Interfaces { get; private set; } = new List<SystemInitialNetworkInterface>();

    public void Update(DateTime? updated, IDbConnection connection)
    {
        if (updated.HasValue && updated == loadedAt)
        {
            return;
        }

        using (var context = contextFactory.Create(connection))
        {
            Interfaces = repository.FindBy(i => string.Equals(i.Servername, config.ThisServer, StringComparison.OrdinalIgnoreCase), context);
        }

        loadedAt = updated;
    }
}

/// <summary>
/// The list of display models with what is known of each beyond its EDID: lines of Manufacturer,
/// Model, DisplayName, ScreenSize, Resolution, PanelType between tabs. The list built into the
/// service is the resource "ExtendedDisplays"; an external one replaces it. A list stored encrypted
/// cannot be read here (its key is not in the source) and gives none.
/// </summary>
public class ExtendedDisplayUniCache
{
    private readonly IScanConfig config;

    public ExtendedDisplayUniCache(IScanConfig config)
    {
        this.config = config;
    }

    public List<ExtendedDisplayUni> GetExtendedDisplayUnis(string resourceFile, bool isEncrypted)
    {
        var text = resourceFile ?? Builtin();
        if (string.IsNullOrEmpty(text) || isEncrypted && resourceFile != null)
        {
            Logger.LogSection(LogSection.Monitor, LogLevel.Debug, string.IsNullOrEmpty(text) ? "No extended display list" : "The extended display list is encrypted and cannot be read");
            return new List<ExtendedDisplayUni>();
        }

        return text.Split('\n').Select(l => l.TrimEnd('\r').Split('\t')).Where(f => f.Length >= 2 && f[1].Length > 0)
            .Select(f => new ExtendedDisplayUni
            {
                Manufacturer = f[0], Model = f[1], DisplayName = f.ElementAtOrDefault(2), ScreenSize = decimal.TryParse(f.ElementAtOrDefault(3), System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out var size) ? size : null,
                Resolution = f.ElementAtOrDefault(4), PanelType = f.ElementAtOrDefault(5)
            }).ToList();
    }

    public string GetOriginalMonitorFileHash() => Builtin() is string text && text.Length > 0 ? PrineMex.Utilities.Hashing.Hash.Of(text) : string.Empty;

    private static string Builtin() => LicenseHashes.GetResourceManager().GetString("ExtendedDisplays");
}
