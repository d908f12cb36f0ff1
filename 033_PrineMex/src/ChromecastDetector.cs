/*
 * Probes a scanned host for a cast device by checking whether TCP port 8008 is open and then
 * fetching the JSON document at the eureka_info path on that port. The asset's fields are filled
 * in only when the document has cast_build_revision, mac_address and name keys. The asset type
 * then depends on whether the reported manufacturer mentions google. Any exception is logged and
 * turns into false. SafeToString maps missing JSON tokens to empty strings, so every field
 * assignment gets a non-null value.
 */
using System;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Net.NetworkInformation;
using PrineMex.Utilities;
using PrineMex.Utilities.Data;
using PrineMex.Logging;
using PrineMex.Utilities.BaseClasses;
using PrineMex.Utilities.Strings;
using PrineMex.Domain.Scanning;
using PrineMex.Domain.Scanning.IpScanning;
using PrineMex.Utilities.IpScanning;
using System.Web;
using Newtonsoft.Json.Linq;

static class ChromecastDetector
{
    public static bool TryIdentifyChromecast(IScanningAsset scanningAsset)
    {
        try
        {
            if (scanningAsset.PortScanner.CheckOpenPortTcp(8008))
            {
                string data = HttpUtils.DownloadString("http://" + scanningAsset.IpAddress + ":8008/setup/eureka_info?options=detail");
                if (!String.IsNullOrEmpty(data))
                {
                    JObject jO = JObject.Parse(data);
                    // If any of the three keys is missing, control falls through to return false
                    // and no asset field has been changed yet.
                    if (jO["cast_build_revision"] != null && jO["mac_address"] != null && jO["name"] != null)
                    {
                        scanningAsset.Manufacturer = SafeToString(jO["detail"]?["manufacturer"]);
                        // Manufacturer is never null here because SafeToString returns empty for a
                        // missing detail or manufacturer, and an empty value takes the
                        // ChromecastDisplay branch; "Google Inc." lowercases to contain "google"
                        // and is replaced by the normalized name.
                        if (scanningAsset.Manufacturer.ToLowerInvariant().Contains("google"))
                        {
                            scanningAsset.AssetType = AssetTypes.ChromecastGoogleTv;
                            scanningAsset.Manufacturer = "Google, Inc.";
                        }
                        else
                        {
                            scanningAsset.AssetType = AssetTypes.ChromecastDisplay;
                        }
                        scanningAsset.MacAddresses.AddLast(SafeToString(jO["mac_address"]));
                        // The serial number reuses the MAC address string.
                        scanningAsset.SerialNumber = SafeToString(jO["mac_address"]);
                        scanningAsset.AssetName = SafeToString(jO["name"]);
                        scanningAsset.Model = SafeToString(jO["detail"]?["model_name"]);
                        // The model rename applies only in the Google branch, so a non-Google
                        // "Eureka Dongle" keeps its reported model.
                        if (scanningAsset.Model == "Eureka Dongle" && scanningAsset.AssetType == AssetTypes.ChromecastGoogleTv)
                        {
                            scanningAsset.Model = "Chromecast";
                        }
                        scanningAsset.HardwareVersion = MyStrings.Trim(SafeToString(jO["cast_build_revision"]));
                        if (scanningAsset.AssetType == AssetTypes.ChromecastGoogleTv)
                        {
                            scanningAsset.Location = SafeToString(jO["timezone"]);
                        }
                        try
                        {
                            // A missing uptime gives an empty string, so double.Parse throws, the
                            // catch swallows it and Uptime keeps its earlier value; "1234.9"
                            // becomes 1234 by truncation.
                            scanningAsset.Uptime = (Int64)double.Parse(SafeToString(jO["uptime"]));
                        }
                        catch
                        {
                            //cast does not have uptime
                        }
                        return true;
                    }

                }
            }
        }
        catch (Exception e)
        {
            // Failures from the port check, the download or JSON parsing all end here and lead to
            // false.
            Logger.DBG(e, "Error during check chromecast");
        }
        return false;
    }

    /// <summary>
    /// Returns empty for null and trimmed text otherwise.
    /// </summary>
    private static string SafeToString(object obj)
    {
        if (obj == null)
        {
            return String.Empty;
        }
        return obj.ToString().Trim();
    }

}
