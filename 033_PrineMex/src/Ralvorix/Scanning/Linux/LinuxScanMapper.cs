using System;
using System.Linq;
using PrineMex.Domain.Linux;
using PrineMex.Domain.Scanning;
using PrineMex.Utilities.BaseClasses;

namespace Ralvorix.Scanning.Linux
{
    /// <summary>
    /// A Linux scan's result onto the asset: kept whole for the save, and its name, maker, serial, system, addresses.
    /// </summary>
    public class LinuxScanMapper
    {
        /// <summary>
        /// A field left blank by the scan keeps the asset's value. The asset passed in is changed
        /// and returned.
        /// </summary>
        public IScanningAsset MapLinuxScanResultToAsset(DeprecatedLinuxScanResult result, ScanningAsset asset)
        {
            asset.DeprecatedLinuxScanResult = result;
            // A missing System section leaves name, maker, serial and system as they were.
            var system = result.System ?? new LinuxSystemInfo();
            // Only the part before the first dot is kept: "srv1.corp.lan" gives "srv1".
            asset.AssetName = string.IsNullOrWhiteSpace(system.NetworkNodeHostname) ? asset.AssetName : system.NetworkNodeHostname.Split('.')[0];
            asset.Manufacturer = string.IsNullOrWhiteSpace(system.Manufacturer) ? asset.Manufacturer : system.Manufacturer;
            asset.SerialNumber = string.IsNullOrWhiteSpace(system.Serial) ? asset.SerialNumber : system.Serial;
            asset.OSVersion = string.IsNullOrWhiteSpace(system.OsRelease) ? asset.OSVersion : system.OsRelease;
            // The interface named exactly "lo" is skipped. MACs are appended in interface order.
            // The first non-blank IPv4 is taken only if the asset has no address yet.
            foreach (var network in (result.NetworkDetection ?? Enumerable.Empty<LinuxNetworkDetection>()).Where(n => !string.Equals(n.Name, "lo", StringComparison.Ordinal)))
            {
                if (!string.IsNullOrWhiteSpace(network.Mac)) asset.MacAddresses.AddLast(network.Mac);
                if (string.IsNullOrWhiteSpace(asset.IpAddress) && !string.IsNullOrWhiteSpace(network.Ip4)) asset.IpAddress = network.Ip4;
            }

            return asset;
        }
    }
}

namespace Ralvorix.Scanning.Linux.JSON
{
    using System.Collections.Generic;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// An SMBIOS structure of an agent's JSON: its fields by name, each a text or an object with Value and MaxLength
    /// (a text's column takes 255 characters).
    /// </summary>
    public class SMBiosItemConverter : JsonConverter<SMBiosItem>
    {
        public override SMBiosItem ReadJson(JsonReader reader, Type objectType, SMBiosItem existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null) return null;
            var item = new SMBiosItem();
            foreach (var property in JObject.Load(reader).Properties())
            {
                // An object is read as a whole field. A plain value becomes a field with MaxLength
                // 255, and a JSON null becomes a null Value rather than the text "null".
                item[property.Name] = property.Value.Type == JTokenType.Object
                    ? property.Value.ToObject<SMBiosField>()
                    : new SMBiosField { Value = property.Value.Type == JTokenType.Null ? null : property.Value.ToString(), MaxLength = 255 };
            }

            return item;
        }

        /// <summary>
        /// Only the values are written, so MaxLength is lost; reading the output back gives 255 for
        /// every plain field.
        /// </summary>
        public override void WriteJson(JsonWriter writer, SMBiosItem value, JsonSerializer serializer) =>
            JObject.FromObject(value.ToDictionary(f => f.Key, f => f.Value.Value)).WriteTo(writer);
    }

    /// <summary>
    /// The SMBIOS structures of a Linux agent's JSON, where a list may come as one structure.
    /// </summary>
    public class LinuxSMBiosInfoConverter : JsonConverter<LinuxSmBiosInfo>
    {
        public override LinuxSmBiosInfo ReadJson(JsonReader reader, Type objectType, LinuxSmBiosInfo existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null) return null;
            var json = JObject.Load(reader);
            // A lone object under a property typed List<SMBiosItem> is wrapped in a one-item
            // array. Names match the property case-sensitively. ToList is needed because values
            // are replaced while the properties are walked.
            foreach (var property in json.Properties().Where(p => p.Value.Type == JTokenType.Object && typeof(LinuxSmBiosInfo).GetProperty(p.Name)?.PropertyType == typeof(List<SMBiosItem>)).ToList())
            {
                property.Value = new JArray(property.Value);
            }

            var info = new LinuxSmBiosInfo();
            // Only properties present under their exact name are set; the rest keep their
            // defaults.
            foreach (var property in typeof(LinuxSmBiosInfo).GetProperties().Where(p => json[p.Name] != null))
            {
                property.SetValue(info, json[property.Name].ToObject(property.PropertyType, serializer));
            }

            return info;
        }

        public override void WriteJson(JsonWriter writer, LinuxSmBiosInfo value, JsonSerializer serializer) => JObject.FromObject(value, serializer).WriteTo(writer);
    }
}
