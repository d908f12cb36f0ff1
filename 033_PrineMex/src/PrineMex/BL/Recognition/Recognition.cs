using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using PrineMex.DL.Infrastructure;
using PrineMex.Domain;
using PrineMex.Domain.Enums;
using PrineMex.Domain.Recognition;
using PrineMex.Domain.Scanning;
using PrineMex.IBL.Recognition;
using PrineMex.IDL.Recognition;
using PrineMex.Utilities;
using PrineMex.Utilities.IpAddresses;
using Ralvorix.EF.Toolkit;

namespace PrineMex.IBL.Recognition
{
    /// <summary>
    /// Device recognition: the fingerprints of devices by MAC address (tblDeviceFingerPrint), the
    /// data scans captured of them, queued to be handed on (tblSystemRecognitionQueue), and what
    /// recognition answered (tblDeviceRecognition).
    /// </summary>
    public interface IRecognitionManager
    {
        void UpdateDeviceData(IScanningAsset asset, CaptureProtocol protocol, string data, IDbContext context);

        SystemRecognitionData GetSystemRecognitionData(int assetId, CaptureProtocol protocol, IDbConnection connection);

        void AddAssetAsFingerPrintIfNotExists(Asset fingerprint);

        void AddAssetsAsFingerPrintWithoutSave(IList<Asset> assets, IDbContext context);

        void AddAssetRadarDevicesAsFingerPrintWithoutSave(IList<AssetRadarDevice> devices, IDbContext context);

        DeviceRecognition GetRecognizedDevice(string macAddress);
    }

    /// <summary>
    /// Asset radar: the devices seen on the network, and this server's network interfaces it listens on.
    /// </summary>
    public interface IAssetRadarManager
    {
        void CleanOlderDevices(int days, IDbContext context);

        void SyncInterfaces(IDbConnection connection, bool isFirstRun);
    }
}

namespace PrineMex.BL.Recognition
{
    public class RecognitionManager : IRecognitionManager
    {
        private readonly IDateTimeService dateTimeService;

        public RecognitionManager(IDateTimeService dateTimeService)
        {
            this.dateTimeService = dateTimeService;
        }

        /// <summary>
        /// Queues what a protocol captured of the device, replacing what it captured before; a
        /// device without a MAC address cannot be recognized and is left out.
        /// </summary>
        public void UpdateDeviceData(IScanningAsset asset, CaptureProtocol protocol, string data, IDbContext context)
        {
            // Without a MAC address nothing is queued, and nothing queued before is removed.
            if (string.IsNullOrWhiteSpace(asset.Mac))
            {
                return;
            }

            // The delete and the insert run in one batch, which keeps one row per MAC address and
            // protocol. Null data is stored as an empty string, and Added takes the database's
            // time.
            DB.Instance.ExecuteNonQuery(context.Connection, "DELETE FROM tblSystemRecognitionQueue WHERE MacAddress = @m AND Protocol = @p; " +
                "INSERT INTO tblSystemRecognitionQueue (MacAddress, Protocol, Data, Added) VALUES (@m, @p, @d, @t)",
                P("@m", asset.Mac), P("@p", protocol), P("@d", data ?? string.Empty), P("@t", dateTimeService.GetDatabaseDateTime()));
        }

        /// <summary>
        /// What a scan with credentials stored of the asset, or null when it is not stored.
        /// </summary>
        public SystemRecognitionData GetSystemRecognitionData(int assetId, CaptureProtocol protocol, IDbConnection connection)
        {
            // The LEFT JOIN keeps an asset that has no tblAssetCustom row. Its manufacturer, model
            // and serial number then read as null.
            var row = DB.Instance.ExecuteDataset(connection, "SELECT a.AssetName, a.Assettype, a.OScode, a.Version, a.BuildNumber, c.Manufacturer, c.Model, c.Serialnumber " +
                "FROM tblAssets a LEFT JOIN tblAssetCustom c ON c.AssetID = a.AssetID WHERE a.AssetID = @a", P("@a", assetId)).Rows.Cast<DataRow>().FirstOrDefault();
            return row == null ? null : new SystemRecognitionData
            {
                AssetName = row["AssetName"] as string, AssetType = row["Assettype"].FixDbNullInt(), Manufacturer = row["Manufacturer"] as string,
                Model = row["Model"] as string, SerialNumber = row["Serialnumber"] as string, OsCode = row["OScode"] as string,
                OsVersion = row["Version"] as string, OsBuild = row["BuildNumber"] as string
            };
        }

        public void AddAssetAsFingerPrintIfNotExists(Asset fingerprint)
        {
            // The fingerprint takes the asset's first non-blank MAC address. An asset without one
            // writes nothing. This runs at once, outside any context.
            var mac = fingerprint.AssetMacAddresses.Select(m => m.Mac).FirstOrDefault(m => !string.IsNullOrWhiteSpace(m));
            if (mac != null)
            {
                DB.Instance.ExecuteNonQuery(Insert, Values(mac, fingerprint));
            }
        }

        public void AddAssetsAsFingerPrintWithoutSave(IList<Asset> assets, IDbContext context)
        {
            foreach (var asset in assets.Where(a => !string.IsNullOrWhiteSpace(a.Mac)))
            {
                // Nothing is run here; the statement is handed to the context.
                context.Add(Insert, Values(asset.Mac, asset));
            }
        }

        public void AddAssetRadarDevicesAsFingerPrintWithoutSave(IList<AssetRadarDevice> devices, IDbContext context)
        {
            foreach (var device in devices.Where(d => !string.IsNullOrWhiteSpace(d.MacAddress)))
            {
                // A radar device gives only its IPv4 address and the time now. Its name, domain
                // and FQDN are stored as null.
                context.Add(Insert, Values(device.MacAddress, new Asset { IPAddress = device.Ipv4Address, Lastseen = dateTimeService.GetDatabaseDateTime() }));
            }
        }

        /// <summary>
        /// A blank MAC address returns null without querying.
        /// </summary>
        public DeviceRecognition GetRecognizedDevice(string macAddress) =>
            string.IsNullOrWhiteSpace(macAddress) ? null : DL.Repositories.AssetRepository.Own(null, c => new DL.Repositories.DeviceRecognitionRepository().FindByMacAddresses(new[] { macAddress }, c).FirstOrDefault());

        // A device's fingerprint is added once.
        private const string Insert = "INSERT INTO tblDeviceFingerPrint (MacAddress, AssetName, Domain, FQDN, IPAddress, LastSeen) " +
            "SELECT @m, @n, @d, @f, @i, @l WHERE NOT EXISTS (SELECT 1 FROM tblDeviceFingerPrint WHERE MacAddress = @m)";

        private static object[] Values(string mac, Asset asset) => new object[]
        {
            P("@m", mac), P("@n", asset.AssetName), P("@d", asset.Domain), P("@f", asset.FQDN), P("@i", asset.IPAddress), P("@l", asset.Lastseen)
        };

        internal static System.Data.Common.DbParameter P(string name, object value) => DB.Instance.NewDBParameter(name, value);
    }

    public class AssetRadarManager : IAssetRadarManager
    {
        private readonly IDateTimeService dateTimeService;
        private readonly BL.IScanConfig config;

        public AssetRadarManager(IDateTimeService dateTimeService, BL.IScanConfig config)
        {
            this.dateTimeService = dateTimeService;
            this.config = config;
        }

        /// <summary>
        /// Removes devices last seen more than the given number of days before the database's time.
        /// With 0 days, everything seen before now goes.
        /// </summary>
        public void CleanOlderDevices(int days, IDbContext context) =>
            DB.Instance.ExecuteNonQuery(context.Connection, "DELETE FROM tblAssetRadarDevice WHERE LastSeen < @d", RecognitionManager.P("@d", dateTimeService.GetDatabaseDateTime().AddDays(-days)));

        /// <summary>
        /// Records this server's working network interfaces with the IPv4 range of each
        /// (tsysInitialNetworkInterfaces, the ranges a first run scans), drops those it no longer
        /// has, and moves the cache time when they changed. On a first run the devices asset radar
        /// saw so far are marked as seen during the install.
        /// </summary>
        public void SyncInterfaces(IDbConnection connection, bool isFirstRun)
        {
            // One entry per IPv4 address with a mask on an interface that is up and is not
            // loopback. An interface with two addresses gives two entries.
            var found = NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .SelectMany(n => n.GetIPProperties().UnicastAddresses.Where(a => a.Address.AddressFamily == AddressFamily.InterNetwork && a.IPv4Mask != null)
                    .Select(a => (Name: n.Name, Start: a.Address.GetNetworkAddress(a.IPv4Mask).ToString(), End: a.Address.GetBroadcastAddress(a.IPv4Mask).ToString())))
                .ToList();
            // A row is identified by Name and IpStart only. If IpEnd changes while the start stays
            // the same, no change is seen.
            var known = DB.Instance.ExecuteDataset(connection, "SELECT Name, IpStart FROM tsysInitialNetworkInterfaces WHERE Servername = @s", RecognitionManager.P("@s", config.ThisServer))
                .Rows.Cast<DataRow>().Select(r => (Name: r[0] as string, Start: r[1] as string)).ToList();
            var changed = false;
            // Names and starts are compared with ==, so case counts.
            foreach (var gone in known.Where(k => !found.Any(f => f.Name == k.Name && f.Start == k.Start)))
            {
                changed = true;
                DB.Instance.ExecuteNonQuery(connection, "DELETE FROM tsysInitialNetworkInterfaces WHERE Servername = @s AND Name = @n AND IpStart = @a",
                    RecognitionManager.P("@s", config.ThisServer), RecognitionManager.P("@n", gone.Name), RecognitionManager.P("@a", gone.Start));
            }

            foreach (var nic in found.Where(f => !known.Any(k => k.Name == f.Name && k.Start == f.Start)))
            {
                changed = true;
                // New rows start enabled. The Enabled value of rows already known is left as it
                // is.
                DB.Instance.ExecuteNonQuery(connection, "INSERT INTO tsysInitialNetworkInterfaces (Servername, Name, IpStart, IpEnd, Enabled) VALUES (@s, @n, @a, @e, 1)",
                    RecognitionManager.P("@s", config.ThisServer), RecognitionManager.P("@n", nic.Name), RecognitionManager.P("@a", nic.Start), RecognitionManager.P("@e", nic.End));
            }

            if (isFirstRun)
            {
                // Every radar device is marked, not only those this server saw.
                DB.Instance.ExecuteNonQuery(connection, "UPDATE tblAssetRadarDevice SET DetectedDuringFreshInstall = 1");
            }

            if (changed)
            {
                // Only run when a row was added or removed. GETDATE() is the database server's
                // clock.
                DB.Instance.ExecuteNonQuery(connection, "UPDATE tsysUpdate SET InitialNetworkInterfaces = GETDATE()");
            }
        }
    }
}
