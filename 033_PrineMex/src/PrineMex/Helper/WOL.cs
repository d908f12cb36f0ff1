/*
 * Sends Wake-on-LAN packets for one asset. WakeOnLan loads the asset, queries its MAC addresses
 * joined to the IP addresses and subnets stored in several network tables, and for each row sends
 * a packet to the limited broadcast address, to each computed subnet broadcast and to each usable
 * unicast address. Each MAC is parsed into six bytes, expanded into a 102-byte packet and sent
 * over UDP to the configured WOL port. Socket errors are ignored per send, while any other
 * exception is logged and ends the remaining rows.
 */
namespace PrineMex.Helper
{
    using System;
    using System.Data;
    using System.Net;
    using System.Net.Sockets;
    using System.Text.RegularExpressions;

    using Ralvorix.Scanning;
    using PrineMex.DL.Infrastructure;
    using PrineMex.Domain.Scanning;
    using PrineMex.Logging;
    using PrineMex.Utilities.IpAddresses;

    public static class WOL
    {
        public static void WakeOnLan(int scanAssetId, IDbConnection scanQueueSqlCon, IAssetFactory assetFactory)
        {
            // Holds the destination port; it is read from config at the first row with a MAC and
            // read again while it is not positive.
            var subNetRepeater = 0;
            IPAddress ipAddress;

            var targetAsset = assetFactory.Create();

            targetAsset.ScanMethod = PrineMex.Utilities.BaseClasses.ScanMethod.WakeOnLan;
            targetAsset.ScanMethodDescription = "Wake On LAN";

            // The query filters on targetAsset.AssetID, so the asset details must be loaded first.
            RescanQueue.LoadAssetDetails(scanAssetId, targetAsset, scanQueueSqlCon);

            try
            {
                // The WHERE on n.AssetID turns the LEFT JOIN into a match-only join: MAC rows with
                // no network row for the same asset and MAC are not returned.
                using (var results = DB.Instance.ExecuteDataset(
                    @"SELECT m.Mac, n.IPAddress, n.IPSubnet, n.MACaddress FROM tblAssetMacAddress m 
LEFT JOIN (SELECT AssetId, IPAddress, IPSubnet, MACaddress FROM tblNetwork 
UNION 
SELECT AssetId, Ipv4,Subnetmask, Mac FROM tblLinuxNetworkDetection 
UNION 
SELECT AssetId, IPAddress, Subnet, MAC FROM tblVmwareNetwork 
UNION 
SELECT AssetID, IfIPAddress, IfMask, IfMacaddress FROM tblSNMPInfo 
UNION 
SELECT AssetID, Ipv4, Ipv4Mask, Mac FROM tblMacNetwork 
UNION 
SELECT AssetID, Ipv6, Ipv6Prefix, Mac FROM tblMacNetwork ) n 
ON n.MACaddress = m.Mac AND m.AssetID = n.AssetID
WHERE n.AssetID = @assetid",
                    DB.Instance.NewDBParameter("@assetid", targetAsset.AssetID)))
                {
                    foreach (DataRow row in results.Rows)
                    {
                        var macString = row["mac"].ToString();
                        macString = MacAddressHelper.CleanMacAddress(macString).Replace(":", string.Empty);

                        if (string.IsNullOrEmpty(macString))
                        {
                            continue;
                        }

                        if (subNetRepeater <= 0)
                        {
                            subNetRepeater = ServiceStart.ScanConfig.TsysConfig.Config.WolPort;
                        }

                        var macByte = MacToByteArray(macString);

                        SendWolToAddress(macByte, subNetRepeater);

                        var ipAddresses = row["IPAddress"].ToString();
                        if (!string.IsNullOrWhiteSpace(ipAddresses))
                        {
                            var ipArray = ipAddresses.Split(',');
                            var subnetArray = row["IPSubnet"].ToString().Split(',');
                            for (var i = 0; i < ipArray.Length; i++)
                            {
                                var ipAddress1 = ipArray[i].Trim().Trim('[', ']').Trim();
                                var sub = i < subnetArray.Length ? subnetArray[i].Trim().Trim('[', ']').Trim() : "";
                                var broadCastIp = IpTools.GetBroadcastAddress(ipAddress1, sub);

                                // A packet goes to the subnet broadcast whenever one can be
                                // computed, even if the address itself fails to parse below.
                                if (broadCastIp != null)
                                {
                                    SendWolToAddress(macByte, subNetRepeater, broadCastIp);
                                }

                                if (!IPAddress.TryParse(ipAddress1, out ipAddress))
                                {
                                    continue;
                                }

                                // && binds tighter than ||, so the 127 check applies only to IPv4;
                                // IPv6 link-local, multicast, site-local and Teredo addresses are
                                // skipped too.
                                if (ipAddress.IsIPv6LinkLocal ||
                                    ipAddress.IsIPv6Multicast ||
                                    ipAddress.IsIPv6SiteLocal ||
                                    ipAddress.IsIPv6Teredo ||
                                    ipAddress.AddressFamily == AddressFamily.InterNetwork &&
                                    ipAddress.GetAddressBytes()[0] == 127)
                                {
                                    continue;
                                }

                                SendWolToAddress(macByte, subNetRepeater, ipAddress);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.DBG(targetAsset, ex, "WOL error");
            }
        }

        private static void SendWolToAddress(byte[] macAddress, int subNetRepeater, IPAddress targetIpAddress = null)
        {
            // Without a target the packet goes to the limited broadcast address.
            targetIpAddress = targetIpAddress ?? IPAddress.Broadcast;

            var endpoint = new IPEndPoint(targetIpAddress, subNetRepeater);
            SendWakeOnLan(GetWakeOnLanByteArray(macAddress), endpoint);
        }

        /// <summary>
        /// Non-hex characters are removed first, e.g. "00:1A:2B:3C:4D:5E" becomes twelve digits and
        /// then {0x00,0x1A,0x2B,0x3C,0x4D,0x5E}; any other digit count throws, which WakeOnLan's
        /// catch logs and which ends its loop.
        /// </summary>
        private static byte[] MacToByteArray(string macAddress)
        {
            byte[] macBytes = new byte[6];

            var mac = Regex.Replace(macAddress, "[^0-9A-Fa-f]", string.Empty);
            var length = mac.Length;
            if (length != 12)
            {
                throw new ArgumentException("Mac Adress must be " + 12.ToString() + " digits of 0-9, A-F, a-f characters in length.");
            }

            for (int i = 0; i < 6; i++)
            {
                var b = new string(new[] { mac[i * 2], mac[i * 2 + 1] });
                macBytes[i] = byte.Parse(b, System.Globalization.NumberStyles.AllowHexSpecifier);
            }

            return macBytes;
        }

        /// <summary>
        /// Six 0xFF bytes followed by the MAC repeated 16 times: 6 + 16 × 6 = 102 bytes, byte j of
        /// repetition i landing at i * 6 + j + 6.
        /// </summary>
        private static byte[] GetWakeOnLanByteArray(byte[] macAddress)
        {
            // Generate the WOL packet byte array.
            int i, j;

            var wakeOnLanByteArray = new byte[102];
            for (i = 0; i < 6; i++)
            {
                wakeOnLanByteArray[i] = 0xFF;
            }

            for (i = 0; i < 16; i++)
            {
                for (j = 0; j < 6; j++)
                {
                    wakeOnLanByteArray[i * 6 + j + 6] = macAddress[j];
                }
            }

            return wakeOnLanByteArray;
        }

        /// <summary>
        /// Broadcast is enabled only for IPv4, Connect fixes the destination, and the packet is
        /// sent twice, first with fragmentation allowed and then with don't-fragment set; a
        /// SocketException at any step ends the attempt for this endpoint and the caller moves on.
        /// </summary>
        private static void SendWakeOnLan(byte[] wakeOnLanByteArray, EndPoint endpoint)
        {
            using (var socket = new Socket(endpoint.AddressFamily, SocketType.Dgram, ProtocolType.Udp))
            {
                try
                {
                    if (endpoint.AddressFamily == AddressFamily.InterNetwork)
                    {
                        socket.EnableBroadcast = true;
                    }

                    socket.Connect(endpoint);
                    socket.DontFragment = false;
                    socket.Send(wakeOnLanByteArray, 0, wakeOnLanByteArray.Length, SocketFlags.None);
                    socket.DontFragment = true;
                    socket.Send(wakeOnLanByteArray, 0, wakeOnLanByteArray.Length, SocketFlags.None);
                }
                catch (SocketException)
                {
                    //not doing anything some networks block udp (UDP datagram is too large)
                }
                finally
                {
                    socket.Close();
                }
            }
        }
    }
}
