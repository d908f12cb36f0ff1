using System.Linq;
using PrineMex.BL.SNMP;
using PrineMex.Domain;
using PrineMex.Domain.Scanning;
using PrineMex.Logging;

namespace PrineMex.IpScanning.Hardware
{
    /// <summary>
    /// Uninterruptible power supplies: read over SNMP in the UPS MIB (RFC 1628).
    /// </summary>
    public static class Ups
    {
        private const string UpsMib = "1.3.6.1.2.1.33.1.";

        /// <summary>
        /// Reads the UPS identity and battery; an agent without the UPS MIB leaves the asset as it
        /// was. The UPS's manufacturer and model fill those of the asset when they are blank.
        /// </summary>
        public static void UpsSnmp(ScanningAsset asset, SnmpProvider snmp)
        {
            string Read(string oid) => snmp.Get(UpsMib + oid).GetSnmpString()?.Trim() ?? "";
            var info = new UpsSnmpInfo { Manufacturer = Read("1.1.0"), Model = Read("1.2.0") };
            if (info.Manufacturer == "" && info.Model == "") return;
            info.UpsSoftwareVersion = Read("1.3.0");
            info.AgentSoftwareVersion = Read("1.4.0");
            info.Name = Read("1.5.0");
            info.AttachedDevices = Read("1.6.0");
            info.BatteryStatus = Read("2.1.0");
            info.MinutesRemaining = Read("2.3.0");
            info.ChargeRemaining = Read("2.4.0");
            asset.UpsSnmpInfo = info;
            if (string.IsNullOrWhiteSpace(asset.Manufacturer)) asset.Manufacturer = info.Manufacturer;
            if (string.IsNullOrWhiteSpace(asset.Model)) asset.Model = info.Model;
            Logger.LogSection(LogSection.ScanSnmepCrendential, LogLevel.Debug, asset, "UPS: " + info.Manufacturer + " " + info.Model);
        }

        /// <summary>
        /// Whether the asset is a UPS: it answered the UPS MIB, or the title of its web page names a UPS.
        /// </summary>
        public static bool CheckUps(IScanningAsset asset) =>
            asset.UpsSnmpInfo != null || asset.HttpData.Any(h => System.Text.RegularExpressions.Regex.IsMatch(h.HttpTitle ?? "", @"\bUPS\b"));
    }
}
