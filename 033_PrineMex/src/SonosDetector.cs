/*
 * Recognises Sonos players from the manufacturer text and enriches them from the device's own
 * description document. DetectSonos returns true and marks the asset as Sonos whenever the
 * manufacturer contains sonos followed by a comma, even if port 1400 is closed or the XML cannot
 * be read. Otherwise it downloads the description and walks the children of the first device
 * element. From there it copies the serial, model, software version and names onto the asset.
 */
using PrineMex.Domain.Scanning;
using PrineMex.Logging;
using PrineMex.Utilities.BaseClasses;
using PrineMex.Utilities.IpScanning;
using PrineMex.Utilities.Strings;
using System;
using System.IO;
using System.Text;
using System.Xml;

internal static class SonosDetector
{
    public static bool DetectSonos(IScanningAsset asset)
    {
        if (asset.Manufacturer.IndexOf("sonos,", StringComparison.InvariantCultureIgnoreCase) != -1)
        {
            asset.AssetType = AssetTypes.Sonos;

            if (asset.PortScanner.CheckOpenPortTcp(1400))
            {
                var doc = HttpUtils.DownloadString("http://" + asset.IpAddress + ":1400/xml/device_description.xml");

                if (!string.IsNullOrEmpty(doc))
                {
                    // With no resolver, the loader fetches no external entities or DTDs referenced
                    // by the downloaded text.
                    var xd = new XmlDataDocument { XmlResolver = null };
                    xd.XmlResolver = null;
                    MemoryStream stream = null;

                    try
                    {
                        // The downloaded text is re-encoded as UTF-8, so non-ASCII characters
                        // in room or display names are kept intact for parsing.
                        stream = new MemoryStream(Encoding.UTF8.GetBytes(doc));
                        stream.Position = 0;
                        xd.Load(stream);

                        // Throws when no device element exists; the catch below logs it and keeps
                        // whatever was already set on the asset.
                        var childs = xd.GetElementsByTagName("device")[0].ChildNodes;

                        var zoneName = "";

                        foreach (XmlNode n in childs)
                        {
                            switch (MyStrings.LCase(n.Name))
                            {
                                case "serialnum":
                                    try
                                    {
                                        // The first 17 characters are taken as a MAC address, the
                                        // length of six hex pairs with five separators; the full
                                        // text still becomes the serial number.
                                        asset.MacAddresses.AddLast(MyStrings.Left(n.InnerText, 17));
                                        asset.SerialNumber = n.InnerText;
                                    }
                                    catch
                                    { }
                                    break;
                                case "roomname":
                                    try
                                    {
                                        // Held until after the loop, so the room name is appended
                                        // after the display name whatever the element order,
                                        // giving Sonos, then the display name, then the room name.
                                        zoneName = n.InnerText;
                                    }
                                    catch
                                    { }
                                    break;
                                case "displayname":
                                    try
                                    {
                                        asset.AssetName = "Sonos " + n.InnerText;
                                    }
                                    catch
                                    { }
                                    break;
                                case "modelname":
                                    try
                                    {
                                        asset.Model = n.InnerText;
                                    }
                                    catch
                                    { }
                                    break;
                                case "softwareversion":
                                    try
                                    {
                                        asset.SoftwareVersion = n.InnerText;
                                    }
                                    catch
                                    { }
                                    break;
                            }
                        }

                        if (zoneName != "")
                            asset.AssetName += " " + zoneName;
                    }
                    catch (Exception ex)
                    {
                        Logger.DBG(ex, "Error during check sonos");
                    }

                    if (stream != null)
                    {
                        stream.Dispose();
                        stream = null;
                    }
                    xd = null;
                }
            }

            return true;
        }

        return false;
    }
}
