using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using PrineMex.Domain.Scanning;
using PrineMex.Utilities.BaseClasses;
using PrineMex.Utilities.Strings;

namespace PrineMex.IpScanning.Hardware
{
    /// <summary>
    /// Network devices told from what the probes found: the SNMP description and object id, the web
    /// pages' titles and login realms, and the certificate names the caller hands in. Each check that
    /// matches sets the type and, where the asset has none yet, the maker and model, and says so.
    /// </summary>
    public static class NetworkDeviceDetectors
    {
        private const string Cisco = "Cisco Systems";

        public static bool CheckHwSwitch(IScanningAsset asset) =>
            asset.ObjectID.StartsWith("1.3.6.1.4.1.2011.") && asset.Description.CaseInsensitiveContains("switch")
            && Set(asset, AssetTypes.Switch, "Huawei Technologies");

        public static bool CheckNetGear(IScanningAsset asset, List<string> serialNumber)
        {
            var name = Pages(asset, serialNumber).FirstOrDefault(t => t.CaseInsensitiveContains("netgear"));
            if (name == null) return false;
            var model = Regex.Match(name, @"netgear\s+(\w[\w-]*)", RegexOptions.IgnoreCase).Groups[1].Value;
            return Set(asset, Regex.IsMatch(model, "^(GS|FS|XS|JGS)", RegexOptions.IgnoreCase) ? AssetTypes.Switch : AssetTypes.Router, "Netgear", model);
        }

        public static bool CheckCiscoL220StackableSwitch(IScanningAsset asset, List<string> title)
        {
            var name = Pages(asset, title).FirstOrDefault(t => t.CaseInsensitiveContains("stackable") && t.CaseInsensitiveContains("switch"));
            return name != null && Set(asset, AssetTypes.Switch, Cisco, Regex.Match(name, @"\bS[FGX]\d{3}\w*").Value);
        }

        public static bool CheckCiscoRouter(IScanningAsset asset) =>
            asset.Description.CaseInsensitiveContains("cisco ios") && !asset.Description.CaseInsensitiveContains("switch")
            && Set(asset, AssetTypes.Router, Cisco, cisco: true);

        public static bool CheckCiscoSbkc(IScanningAsset asset, List<string> title) =>
            Pages(asset, title).Any(t => t.CaseInsensitiveContains("cisco small business")) && Set(asset, AssetTypes.Router, Cisco, cisco: true);

        public static bool CheckCiscoPixFirewalls(IScanningAsset asset) =>
            (asset.Description.CaseInsensitiveContains("cisco pix") || asset.Description.CaseInsensitiveContains("adaptive security appliance"))
            && Set(asset, AssetTypes.Firewall, Cisco, cisco: true);

        public static bool CheckDlinkSwitches(IScanningAsset asset) =>
            asset.ObjectID.StartsWith("1.3.6.1.4.1.171.") && Set(asset, AssetTypes.Switch, "D-Link", Regex.Match(asset.Description, @"\bD[GEX]S-[\w-]+").Value);

        public static bool CheckDlinkSwitch2(IScanningAsset asset, List<string> title)
        {
            var model = Pages(asset, title).Select(t => Regex.Match(t, @"\bD[GEX]S-[\w-]+").Value).FirstOrDefault(m => m != "");
            return model != null && Set(asset, AssetTypes.Switch, "D-Link", model);
        }

        public static bool CheckHpSwitch(IScanningAsset asset) =>
            (asset.Description.CaseInsensitiveContains("procurve") || asset.Description.StartsWith("HP J")) && asset.Description.CaseInsensitiveContains("switch")
            && Set(asset, AssetTypes.Switch, "Hewlett Packard", Regex.Match(asset.Description, @"\bJ\d{4}[A-Z]\b").Value);

        /// <summary>
        /// The SNMP description or a page that names the kind of device: switch, router or firewall.
        /// </summary>
        public static bool GeneralNetworkDeviceCheck(IScanningAsset asset, List<string> title) =>
            ByName(asset, new[] { asset.Description }.Concat(Pages(asset, title)));

        /// <summary>
        /// The same from the pages' titles alone, for assets without SNMP.
        /// </summary>
        public static bool CheckNetworkDeviceByTitle(IScanningAsset asset, List<string> title) =>
            ByName(asset, asset.HttpData.Select(h => h.HttpTitle).Concat(title));

        private static bool ByName(IScanningAsset asset, IEnumerable<string> names)
        {
            var text = string.Join("\n", names.Where(n => n != null));
            var type = new[] { ("firewall", AssetTypes.Firewall), ("router", AssetTypes.Router), ("switch", AssetTypes.Switch) }
                .FirstOrDefault(k => Regex.IsMatch(text, @"\b" + k.Item1 + @"\b", RegexOptions.IgnoreCase)).Item2;
            if (type == AssetTypes.Unknown) return false;
            asset.AssetType = type;
            return true;
        }

        /// <summary>
        /// The pages' titles and login realms, then the names the caller hands in.
        /// </summary>
        private static IEnumerable<string> Pages(IScanningAsset asset, IEnumerable<string> names) =>
            asset.HttpData.SelectMany(h => h.HttpHeaderWwwAuthenticate.Prepend(h.HttpTitle)).Concat(names).Where(n => !string.IsNullOrEmpty(n));

        private static bool Set(IScanningAsset asset, AssetTypes type, string manufacturer, string model = "", bool cisco = false)
        {
            asset.AssetType = type;
            asset.IsCisco |= cisco;
            if (string.IsNullOrEmpty(asset.Manufacturer)) asset.Manufacturer = manufacturer;
            if (string.IsNullOrEmpty(asset.Model) && !string.IsNullOrEmpty(model)) asset.Model = model;
            return true;
        }
    }
}
