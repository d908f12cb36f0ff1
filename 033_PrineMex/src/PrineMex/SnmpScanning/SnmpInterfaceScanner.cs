/*
 * Gathers interface details from an SNMP device and returns one InterfaceInfo per interface, with
 * attached MAC addresses, vlans, IP addresses, masks and a default gateway. GetSnmpVlanInfo and
 * GetSnmpMacAddresses walk OID subtrees into dictionaries, keyed either by the last OID
 * sub-identifier or by the whole index suffix packed into a ulong. GetSnmpInterfaceTable builds
 * the interface objects. LoadMinimalLevelMacInfo fills three caller-owned dictionaries that
 * GetSnmpInterfaces then joins on bridge port and ifIndex. The vlan dictionary is read before
 * LoadMinimalLevelMacInfo runs, because that method adds a placeholder entry when it is empty, and
 * that placeholder later selects the Q-BRIDGE fallback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrineMex.Logging;

namespace PrineMex.SnmpScanning
{
    using System.Globalization;
    using System.Net;
    using PrineMex.Domain;
    using PrineMex.Utilities.BaseClasses;
    using PrineMex.Threading;
    using SnmpSharpNet;

    /// <summary>
    /// SnmpInterfaceScanner
    /// </summary>
    public class SnmpInterfaceScanner
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SnmpInterfaceScanner"/> class.
        /// </summary>
        public SnmpInterfaceScanner()
        {
        }

        /// <summary>
        /// Gets the snmp interfaces.
        /// </summary>
        /// <param name="provider">
        /// The provider.
        /// </param>
        /// <returns>
        /// The list.
        /// </returns>
        public List<InterfaceInfo> GetSnmpInterfaces(SnmpProvider provider)
        {
            //Get VLAN indexes from Cisco MIB
            var vlanINFOS = GetSnmpVlanInfo(provider, "1.3.6.1.4.1.9.9.46.1.3.1.1.4", "", 20, false);

            // create a dictionary with all existing mac-addresses on the SNMP-enabled device.
            // key(ulong): macindex
            // value (string): macaddress
            Dictionary<ulong, string> macAddresses = new Dictionary<ulong, string>();

            // the complete dev tlb. 
            // This contains a combination of MAC's per interface-index. 
            // key = vlan (string)
            // value = Another dictionary: 
            //                          key = macIndex (ulong)
            //                          value = port (string)
            Dictionary<string, Dictionary<ulong, string>> dot1db = new Dictionary<string, Dictionary<ulong, string>>();

            // the bridge ports per vlan.
            // key = vlan (string)
            // value = bridge port => interface index.
            Dictionary<string, Dictionary<string, string>> vlanPorts = new Dictionary<string, Dictionary<string, string>>();

            // Mutates all four dictionaries. If vlanINFOS is empty it gains the entry ("1", null),
            // and the check after the interface loop tests for exactly that entry.
            this.LoadMinimalLevelMacInfo(provider, vlanINFOS, dot1db, macAddresses, vlanPorts);

            // contains interface data:
            // IPAddress, Index, Name, Descr, Alias, Type, MTU, Speed, PhysAddress, AdminStatus, OperStatus, HighSpeed, ConnectedDevices, Vlans, DefaultGateway
            List<InterfaceInfo> returnList = this.GetSnmpInterfaceTable(provider);

            // ipaddress, mask, index of iface
            List<IpAddressEntry> ipAddresses = GetSnmpDeviceIpAddrTblInfo(provider);

            // Assigned inside the try block for each interface; the declarations sit outside only
            // so the loop can reuse them.
            Dictionary<string, string> ipNethop, ipRouteVlanID;
            string[] mBytes;
            // Each interface gets connected MACs and vlans from the bridge tables, then IP
            // addresses and masks from the ipAddrTable, then a default gateway.
            foreach (InterfaceInfo vInterface in returnList)
            {
                // Fresh lists are created for every interface, including the single address-only
                // entry GetSnmpInterfaceTable returns when ifTable is empty. The vlan fallback
                // code below calls Add on these lists without a null check.
                vInterface.connectedDevices = new List<string>();
                vInterface.vlans = new List<string>();
                foreach (KeyValuePair<string, string> kvPair in vlanINFOS)
                {
                    if (dot1db.ContainsKey(kvPair.Key))
                    {

                        foreach (var mac in dot1db[kvPair.Key])
                        {
                            // Joins three tables. dot1db gives packed MAC key to bridge port,
                            // vlanPorts maps that bridge port to an ifIndex, and macAddresses
                            // turns the key into an address. Example: dot1db["10"][k] = "3" and
                            // vlanPorts["10"]["3"] = "10103" attach macAddresses[k] to the
                            // interface whose Index is "10103".
                            if (vlanPorts.ContainsKey(kvPair.Key)
                                && vlanPorts[kvPair.Key].ContainsKey(mac.Value)
                                && macAddresses.ContainsKey(mac.Key)
                                && vlanPorts[kvPair.Key][mac.Value] == vInterface.Index)
                            {
                                // Add the mac address unless it belongs to one of the device's own interfaces.
                                if (!returnList.Any(e => e.PhysAddress == macAddresses[mac.Key])
                                    && !vInterface.connectedDevices.Contains(macAddresses[mac.Key]))
                                {
                                    vInterface.connectedDevices.Add(macAddresses[mac.Key]);
                                }

                                // The value is null for the placeholder vlan "1", so in that case
                                // no vlan name is recorded here.
                                if (kvPair.Value != null
                                    && !vInterface.vlans.Contains(kvPair.Value))
                                {
                                    vInterface.vlans.Add(kvPair.Value);
                                }
                            }
                        }
                    }
                }
                
                foreach (IpAddressEntry ip in ipAddresses)
                {                 
                    if (ip.GetIfIndex() == vInterface.Index)
                    {
                        if (string.IsNullOrWhiteSpace(vInterface.IpAddress)) 
                        {
                            vInterface.IpAddress = ip.GetIpAddress();
                            vInterface.Mask = ip.GetMask();
                        }
                        else
                        {
                            vInterface.IpAddress = vInterface.IpAddress + ";" + ip.GetIpAddress();
                            vInterface.Mask = vInterface.Mask + ";" + ip.GetMask();
                        }
                    }
                }

                // These walks sit inside the per-interface loop, so every interface re-reads both
                // routing subtrees.
                try
                {
                    // next hop interface indexes from the ipForwardTable.
                    ipNethop = GetSnmpVlanInfo(provider, "1.3.6.1.2.1.4.24.4.1.5.0.0.0.0", "", 20, false);

                    // route interface indexes from the ipRouteTable.
                    ipRouteVlanID = GetSnmpVlanInfo(provider, "1.3.6.1.2.1.4.21.1.2.0.0.0.0", "", 20, false);

                    // if there are route entries according to RFC1213.
                    if (ipRouteVlanID.Count >= 1)
                    {
                        // The ipRouteTable rows take priority; the ipForwardTable rows below are
                        // consulted only when this walk found nothing.
                        foreach (KeyValuePair<string, string> ip in ipRouteVlanID)
                        {
                            if (ip.Value == vInterface.Index)
                            {
                                // select next hop.
                                foreach (var oidHit in provider.Walk("1.3.6.1.2.1.4.21.1.7.0.0.0.0", "", 20))
                                {
                                    // The gateway is the first value the next-hop walk returns,
                                    // whichever row matched; break keeps only that first value.
                                    vInterface.DefaultGateway = oidHit.Value.ToString();
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // no route entries found.
                        if (ipNethop.Count >= 1)
                        {
                            // Same lookup as above, against the other table's interface and
                            // next-hop columns.
                            foreach (KeyValuePair<string, string> ip in ipNethop)
                            {
                                if (ip.Value == vInterface.Index)
                                {
                                    foreach (var oidHit in provider.Walk("1.3.6.1.2.1.4.24.4.1.4.0.0.0.0", "", 20))
                                    {
                                        vInterface.DefaultGateway = oidHit.Value.ToString();
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failure leaves DefaultGateway as it was for this interface only; the loop
                    // goes on to the next interface.
                    Logger.DBG(ex, "Could not scan ipRoute Next Hop");
                }
            }

            // True when the only vlan entry has a null value. That is the placeholder
            // LoadMinimalLevelMacInfo adds when the Cisco vlan walk returned no rows.
            if (vlanINFOS.Count == 1
                && vlanINFOS.Values.First() == null)
            {
                // No Vlan info in Cisco MIB, try PortVlan or Q-BridgeMib
                try
                {
                    // Get vlan info
                    vlanINFOS = GetSnmpVlanInfo(provider, "1.3.6.1.2.1.17.7.1.4.3.1.1", "", 20, false);

                    // The index ends in the vlan id, which GetSnmpVlanInfo keeps as the key. The
                    // value is a port bitmap that the code expects as space-separated hex bytes.
                    foreach (KeyValuePair<string, string> portVlan in GetSnmpVlanInfo(provider, "1.3.6.1.2.1.17.7.1.4.2.1.4.0", "", 20, false))
                    {
                        string vlanname;

                        if (vlanINFOS.ContainsKey(portVlan.Key))
                        {
                            vlanname = vlanINFOS[portVlan.Key];
                        }
                        else
                        {
                            // Vlans without a static name get a generated name, for example "Vlan
                            // 5".
                            vlanname = "Vlan " + portVlan.Key;
                        }

                        // Byte z, bit n (counted from the most significant bit) marks port
                        // 8*z+n+1. Example: "80 01" sets port 1 (byte 0, n=0) and port 16 (byte 1,
                        // n=7). Port numbers are compared directly with interface Index values.
                        mBytes = portVlan.Value.Trim().Split(' ');
                        for (int z = 0; z < mBytes.Length; z++)
                        {
                            byte current;
                            // A token that does not parse as hex is skipped, but it still occupies
                            // a byte position, so later ports keep their numbering.
                            if (byte.TryParse(mBytes[z], System.Globalization.NumberStyles.HexNumber, null, out current))
                            {
                                // Examine 8 bits at a time
                                for (int n = 0; n < 8; n++)
                                {
                                    if ((current & (1 << (7 - n))) != 0)
                                    {
                                        // The port is a member of this vlan
                                        var currentPort = $"{8 * z + n + 1}";
                                        foreach (InterfaceInfo nextInterface in returnList)
                                        {
                                            if (nextInterface.Index == currentPort)
                                            {
                                                if (!nextInterface.vlans.Contains(vlanname))
                                                {
                                                    nextInterface.vlans.Add(vlanname);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.DBG(ex, "Could not scan vlan membership 1");
                }

                try
                {
                    // Keys are the last sub-identifier, treated as the port, and values are vlan
                    // ids. This is the reverse of the bitmap walk above, so the lookup in
                    // vlanINFOS uses the value.
                    foreach (KeyValuePair<string, string> vlanValue in GetSnmpVlanInfo(provider, "1.3.6.1.2.1.17.7.1.4.5.1.1", "", 20, false))
                    {
                        string vlanname;
                        if (vlanINFOS.ContainsKey(vlanValue.Value))
                        {
                            vlanname = vlanINFOS[vlanValue.Value];
                        }
                        else
                        {
                            vlanname = "Vlan " + vlanValue.Value;
                        }

                        var currentPort = vlanValue.Key;
                        foreach (InterfaceInfo nextInterface in returnList)
                        {
                            if (nextInterface.Index == currentPort)
                            {
                                if (!nextInterface.vlans.Contains(vlanname))
                                {
                                    nextInterface.vlans.Add(vlanname);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Each of the three membership passes has its own try block, so one failing
                    // pass does not stop the others.
                    Logger.DBG(ex, "Could not scan vlan membership 2");
                }
            }

            // Extra Cisco Vlan membership
            try
            {
                // retrieve the vlan membership list
                foreach (KeyValuePair<string, string> vlanValue in GetSnmpVlanInfo(provider, "1.3.6.1.4.1.9.9.68.1.2.2.1.2", "", 20, false))
                {
                    string vlanname;
                    if (vlanINFOS.ContainsKey(vlanValue.Value))
                    {
                        vlanname = vlanINFOS[vlanValue.Value];
                    }
                    else
                    {
                        vlanname = "Vlan " + vlanValue.Value;
                    }

                    var currentPort = vlanValue.Key;
                    foreach (InterfaceInfo nextInterface in returnList)
                    {
                        if (nextInterface.Index == currentPort)
                        {
                            if (!nextInterface.vlans.Contains(vlanname))
                            {
                                nextInterface.vlans.Add(vlanname);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // On failure the interfaces keep whatever vlans earlier passes added.
                Logger.DBG(ex, "Could not scan vlan membership 3");
            }

            // The list may hold a single entry with only PhysAddress set when the device exposed
            // no ifIndex column.
            return returnList;
        }

        /// <summary>
        /// Fills the caller's dictionaries in one of two ways. With no vlan keys, it uses one
        /// pseudo-vlan "1" and the default community. Otherwise it runs once per vlan key, passing
        /// the key as the community argument. dot1db and vlanPorts get one entry per vlan
        /// processed; macAddresses is shared across vlans, so the first address stored for a key
        /// wins.
        /// </summary>
        private void LoadMinimalLevelMacInfo(SnmpProvider provider, Dictionary<string, string> vlanINFOS, Dictionary<string, Dictionary<ulong, string>> dot1db, Dictionary<ulong, string> macAddresses, Dictionary<string, Dictionary<string, string>> vlanPorts)
        {
            // Devide into vlan groups
            if (vlanINFOS.Count == 0)
            {
                // Written into the caller's dictionary on purpose; GetSnmpInterfaces detects this
                // null-valued entry to decide on the Q-BRIDGE fallback.
                vlanINFOS.Add("1", null);

                // Forwarding-table ports keyed by the MAC suffix packed into a ulong; values are
                // bridge port numbers.
                var dot1dMacaddresses = this.GetSnmpMacAddresses(provider, "1.3.6.1.2.1.17.4.3.1.2", "", 20);

                // These rows carry an extra leading index part. ConvertTo64 packs it into the key
                // above the MAC bytes, so these keys rarely equal the ones above and mostly add
                // new entries.
                Dictionary<ulong, string> dot1QMacaddresses = this.GetSnmpMacAddresses(provider, "1.3.6.1.2.1.17.7.1.2.2.1.2", "", 20);

                foreach (KeyValuePair<ulong, string> entry in dot1QMacaddresses)
                {
                    // On equal keys the entry from the first walk is kept.
                    if (!dot1dMacaddresses.ContainsKey(entry.Key))
                    {
                        dot1dMacaddresses.Add(entry.Key, entry.Value);
                    }
                }

                // Dot1dBaseClass,
                dot1db.Add("1", dot1dMacaddresses);

                // Dot1dBasePortClass.
                foreach (KeyValuePair<ulong, string> entry in this.GetSnmpMacAddresses(provider, "1.3.6.1.2.1.17.4.3.1.1", "", 20))
                {
                    // The address column shares the same index as the port column. Each packed key
                    // maps to the parsed address value, and existing keys are not overwritten.
                    if (!macAddresses.ContainsKey(entry.Key))
                    {
                        macAddresses.Add(entry.Key, MacAddressHelper.ParseBytesDevice(entry.Value));
                    }
                }

                // Generate a mac-address for each dot1dBasePortClass.
                foreach (KeyValuePair<ulong, string> entry in dot1dMacaddresses)
                {
                    if (!macAddresses.ContainsKey(entry.Key))
                    {
                        // Keys with no address row get an address rebuilt from the key's low 48
                        // bits by GenerateMacAddress before parsing. Example: key 0x0A001122334455
                        // yields "00:11:22:33:44:55".
                        macAddresses.Add(entry.Key, MacAddressHelper.ParseBytesDevice(this.GenerateMacAddress(entry.Key)));
                    }
                }

                // Bridge port to ifIndex mapping, keyed by the last sub-identifier.
                var vlan = this.GetSnmpVlanInfo(provider, "1.3.6.1.2.1.17.1.4.1.2", "", 20, false);
                vlanPorts.Add("1", vlan);
            }
            else
            {
                // ElementAt re-enumerates the dictionary on each pass. The loop only reads
                // vlanINFOS, so its order stays stable.
                for (int i = 0; i < vlanINFOS.Count; i++)
                {
                    var vl = vlanINFOS.ElementAt(i).Key;
                    // Skips the literal key "Null" and any vlan key whose context gives no GetNext
                    // answer within 4000. Skipped vlans get no dot1db or vlanPorts entry, and the
                    // join in GetSnmpInterfaces then ignores them.
                    if (vl != "Null"
                        && this.ExistsInSnmpContext(provider, vl))
                    {
                        var dot1dMacaddresses = this.GetSnmpMacAddresses(provider, "1.3.6.1.2.1.17.4.3.1.2", vl, 20);
                        Dictionary<ulong, string> dot1QMacaddresses = this.GetSnmpMacAddresses(provider, "1.3.6.1.2.1.17.7.1.2.2.1.2", vl, 20);
                        foreach (KeyValuePair<ulong, string> entry in dot1QMacaddresses)
                        {
                            if (!dot1dMacaddresses.ContainsKey(entry.Key))
                            {
                                dot1dMacaddresses.Add(entry.Key, entry.Value);
                            }
                        }

                        // Add cannot meet a duplicate here because the keys come from a
                        // dictionary.
                        dot1db.Add(vl, dot1dMacaddresses);

                        foreach (KeyValuePair<ulong, string> entry in this.GetSnmpMacAddresses(provider, "1.3.6.1.2.1.17.4.3.1.1", vl, 20))
                        {
                            if (!macAddresses.ContainsKey(entry.Key))
                            {
                                macAddresses.Add(entry.Key, MacAddressHelper.ParseBytesDevice(entry.Value));
                            }
                        }

                        // Generate a mac-address for each dot1dBasePortClass.
                        foreach (KeyValuePair<ulong, string> entry in dot1dMacaddresses)
                        {
                            if (!macAddresses.ContainsKey(entry.Key))
                            {
                                macAddresses.Add(entry.Key, MacAddressHelper.ParseBytesDevice(this.GenerateMacAddress(entry.Key)));
                            }
                        }

                        // Same per-port mapping as the single-vlan path, read in this vlan's
                        // context.
                        var vlan = this.GetSnmpVlanInfo(provider, "1.3.6.1.2.1.17.1.4.1.2", vl, 20, false);
                        vlanPorts.Add(vl, vlan);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the snmp interfaces.
        /// Indexed by interface
        /// Based on ifTable groups, RFC 1213
        /// </summary>
        /// <param name="provider">
        /// The provider.
        /// </param>
        /// <returns>
        /// The list.
        /// </returns>
        private List<InterfaceInfo> GetSnmpInterfaceTable(SnmpProvider provider)
        {
            // The ifIndex column gives every interface. Index is taken from the value, and the
            // dictionary key is the OID's last sub-identifier used to match the other columns.
            Dictionary<string, InterfaceInfo> interfaces = this.GetSnmpVlanInfo(provider, "1.3.6.1.2.1.2.2.1.1", "", 20, false)
                .ToDictionary(e => e.Key, e => new InterfaceInfo { Index = e.Value });
            // Because nkeys is unsigned, the test below is true only when no rows came back. Later
            // walks pass this count as their timeout argument and allow the bulk fallback.
            uint nkeys = (uint)interfaces.Count;

            if (nkeys <= 0)
            {
                 var emptyList = new List<InterfaceInfo>();
                 // add useable mac address from ifTable. First interface only
                 AsnType resultMac = provider.Get("1.3.6.1.2.1.2.2.1.6", "");
                 if (resultMac != null)
                 {
                     string macAddress = resultMac.ToString();
                     // Rejects blank answers and the literal text "null" in any case.
                     if (!string.IsNullOrWhiteSpace(macAddress)
                         && macAddress.Trim().ToLowerInvariant() != "null")
                     {
                         emptyList.Add(new InterfaceInfo { PhysAddress = macAddress });
                     }
                 }

                 return emptyList;
            }
                
            // Descr
            Dictionary<string, string> desc = this.GetSnmpVlanInfo(provider, "1.3.6.1.2.1.2.2.1.2", "", (int)nkeys, true);
            // Every column below is merged the same way: rows whose key has no ifIndex row are
            // dropped, and missing rows leave the property unset.
            foreach (KeyValuePair<string, string> entry in desc)
            {
                if (interfaces.ContainsKey(entry.Key))
                {
                    interfaces[entry.Key].Descr = entry.Value;
                }
            }

            // Type
            Dictionary<string, string> ptype = this.GetSnmpVlanInfo(provider, "1.3.6.1.2.1.2.2.1.3", "", (int)nkeys, true);
            foreach (KeyValuePair<string, string> entry in ptype)
            {
                if (interfaces.ContainsKey(entry.Key))
                {
                    interfaces[entry.Key].Type = entry.Value;
                }
            }

            // MTU
            Dictionary<string, string> mtu = this.GetSnmpVlanInfo(provider, "1.3.6.1.2.1.2.2.1.4", "", (int)nkeys, true);
            foreach (KeyValuePair<string, string> entry in mtu)
            {
                if (interfaces.ContainsKey(entry.Key))
                {
                    interfaces[entry.Key].MTU = entry.Value;
                }
            }

            // Speed
            Dictionary<string, string> speed = this.GetSnmpVlanInfo(provider, "1.3.6.1.2.1.2.2.1.5", "", (int)nkeys, true);
            foreach (KeyValuePair<string, string> entry in speed)
            {
                if (interfaces.ContainsKey(entry.Key))
                {
                    interfaces[entry.Key].Speed = entry.Value;
                }
            }

            // PhysAddress
            Dictionary<string, string> physaddress = this.GetSnmpVlanInfo(provider, "1.3.6.1.2.1.2.2.1.6", "", (int)nkeys, true);
            foreach (KeyValuePair<string, string> entry in physaddress)
            {
                if (interfaces.ContainsKey(entry.Key))
                {
                    // Only this column is normalised through ParseBytesDevice; the other columns
                    // keep their raw text.
                    interfaces[entry.Key].PhysAddress = MacAddressHelper.ParseBytesDevice(entry.Value);
                }
            }

            // AdminStatus
            Dictionary<string, string> adminstatus = this.GetSnmpVlanInfo(provider, "1.3.6.1.2.1.2.2.1.7", "", (int)nkeys, true);
            foreach (KeyValuePair<string, string> entry in adminstatus)
            {
                if (interfaces.ContainsKey(entry.Key))
                {
                    interfaces[entry.Key].AdminStatus = entry.Value;
                }
            }

            // OperStatus
            Dictionary<string, string> operstatus = this.GetSnmpVlanInfo(provider, "1.3.6.1.2.1.2.2.1.8", "", (int)nkeys, true);
            foreach (KeyValuePair<string, string> entry in operstatus)
            {
                if (interfaces.ContainsKey(entry.Key))
                {
                    interfaces[entry.Key].OperStatus = entry.Value;
                }
            }

            // Alias
            Dictionary<string, string> alias = this.GetSnmpVlanInfo(provider, "1.3.6.1.2.1.31.1.1.1.18", "", (int)nkeys, true);
            foreach (KeyValuePair<string, string> entry in alias)
            {
                if (interfaces.ContainsKey(entry.Key))
                {
                    interfaces[entry.Key].Alias = entry.Value;
                }
            }

            // ifName
            Dictionary<string, string> names = this.GetSnmpVlanInfo(provider, "1.3.6.1.2.1.31.1.1.1.1", "", (int)nkeys, true);
            foreach (KeyValuePair<string, string> entry in names)
            {
                if (interfaces.ContainsKey(entry.Key))
                {
                    interfaces[entry.Key].Name = entry.Value;
                }
            }

            // HighSpeed
            Dictionary<string, string> highspeed = this.GetSnmpVlanInfo(provider, "1.3.6.1.2.1.31.1.1.1.15", "", (int)nkeys, true);
            foreach (KeyValuePair<string, string> entry in highspeed)
            {
                if (interfaces.ContainsKey(entry.Key))
                {
                    interfaces[entry.Key].HighSpeed = entry.Value;
                }
            }

            
            // Sometimes, when the physAddress from ifEntry is not useable, the ifIndex combined with the ifTypeOID
            // of the interface may lead to the useable physAddress
            foreach (var inteface in interfaces.Values)
            {
                // Only an address equal to this exact string triggers a per-instance Get of
                // ifPhysAddress. The reply is stored as raw ToString text without
                // ParseBytesDevice.
                if (inteface.PhysAddress == "00 01 00 00 00 00")
                {
                    string oid = "1.3.6.1.2.1.2.2.1.6." + inteface.Index;
                    AsnType physicalAddress = provider.Get(oid, "");
                    if (physicalAddress != null)
                    {
                        inteface.PhysAddress = physicalAddress.ToString();
                    }
                }
            }

            // Order follows dictionary enumeration, not ifIndex numeric order.
            return interfaces.Values.ToList();
        }

        /// <summary>
        /// Retrieve a list of ip address entries from SNMP device
        /// </summary>
        /// <param name="provider">The provider.</param>
        /// <returns>The ip address entries.</returns>
        private List<IpAddressEntry> GetSnmpDeviceIpAddrTblInfo(SnmpProvider provider)
        {        
            // ipAdEntIfIndex
            Dictionary<ulong, IpAddressEntry> ips = this.GetSnmpMacAddresses(provider, "1.3.6.1.2.1.4.20.1.2", "", 20).ToDictionary(
                e => e.Key, 
                e =>
                {
                    IpAddressEntry ipEntry = new IpAddressEntry();
                    ipEntry.SetIfIndex(e.Value);
                    return ipEntry;
                });

            // ipAdEntAddr
            foreach (KeyValuePair<ulong, string> entry in this.GetSnmpMacAddresses(provider, "1.3.6.1.2.1.4.20.1.1", "", ips.Count))
            {
                // Addresses or masks without an ifIndex row are ignored, and an entry missing a
                // column keeps null there.
                if (ips.ContainsKey(entry.Key))
                {
                    ips[entry.Key].SetIpAddress(entry.Value);
                }
            }

            // ipAdEntNetMask
            foreach (KeyValuePair<ulong, string> entry in this.GetSnmpMacAddresses(provider, "1.3.6.1.2.1.4.20.1.3", "", ips.Count))
            {
                if (ips.ContainsKey(entry.Key))
                {
                    ips[entry.Key].SetMask(entry.Value);
                }
            }

            return ips.Values.ToList();
        }

        /// <summary>
        /// Gets the snmp values of an oid as strings.
        /// </summary>
        /// <param name="provider">
        /// The provider.
        /// </param>
        /// <param name="oid">
        /// The oid.
        /// </param>
        /// <param name="timeout">
        /// The timeout.
        /// </param>
        /// <returns>
        /// The list.
        /// </returns>
        private List<string> GetSnmpVlanInformationFromOidList(SnmpProvider provider, string oid, int timeout)
        {
            // Returns only the values, as strings, in the order the walk's dictionary enumerates
            // them; the OIDs are dropped.
            return provider.Walk(oid, string.Empty, timeout).Values.Select(vbc => vbc.ToString()).ToList();
        }

        /// <summary>
        /// Gets the Snmp vlaninfo struct based on an particular OID.
        /// </summary>
        /// <param name="provider">The provider.</param>
        /// <param name="oid">The oid.</param>
        /// <param name="community">The community.</param>
        /// <param name="timeout">The timeout.</param>
        /// <param name="useBulk">Whether to fall back to a bulk get when the walk returns nothing.</param>
        /// <returns>A dictionary with key (string) = last oid part and value (string) = the value</returns>
        private Dictionary<string, string> GetSnmpVlanInfo(SnmpProvider provider, string oid, string community, int timeout, bool useBulk)
        {
            // Keys keep only the last sub-identifier, so multi-part indexes collapse. Example: an
            // OID ending in .0.7 becomes key "7". When two rows share a last part, the later one
            // overwrites the earlier through the indexer.
            Dictionary<string, string> returnDictionary = new Dictionary<string, string>();
            Dictionary<Oid, AsnType> result = provider.Walk(oid, community, timeout);
            // The bulk request is tried only when the caller allows it and the walk returned
            // nothing.
            if (result.Count == 0 && useBulk)
            {
                result = provider.GetBulk(oid, timeout);
            }

            foreach (KeyValuePair<Oid, AsnType> data in result)
            {
                // create a true list of oid
                uint[] oidIndex = data.Key.ToArray();
                // Invariant culture keeps keys as plain digits so they compare equal to Index
                // strings.
                returnDictionary[oidIndex[oidIndex.Length - 1].ToString(CultureInfo.InvariantCulture)] = data.Value.ToString();
            }

            return returnDictionary;
        }

        /// <summary>
        /// Convert a uint array to a ulong by shifting each value
        /// </summary>
        /// <param name="newBytes">The values.</param>
        /// <param name="offset">The offset.</param>
        /// <returns>The value shifted</returns>
        private ulong ConvertTo64(uint[] newBytes, int offset)
        {
            // Each part from offset onward is shifted in 8 bits at a time. Example: parts
            // 0,17,34,51,68,85 give 0x001122334455. Parts above 255 spill into the neighbouring
            // byte, and more than eight parts push the earliest out of the top.
            ulong ret = 0;
            for (int i = offset; i < newBytes.Length; i++)
            {
                ret = (ret << 8) + newBytes[i];
            }

            return ret;
        }

        private string GenerateMacAddress(ulong id)
        {
            // Reads the low six bytes, least significant first, and prepends each as hex followed
            // by ':'. Example: 0x0A1B2C3D4E5F becomes "0A:1B:2C:3D:4E:5F". Bits above 48 are
            // ignored.
            string macaddress = "";
                        
            for (int i = 0; i < 6; i++)
            {
                int num = (int)(id & 0xff);

                macaddress = num.ToString("X") + ":" + macaddress;

                // Pads single-digit bytes so every pair is two characters, for example 0x0A gives
                // "0A".
                if (num <= 0xf)
                {
                    macaddress = "0" + macaddress;
                }

                id = id >> 8;
            }

            // Removes the trailing ':' left by the first byte that was processed.
            macaddress = macaddress.TrimEnd(':');
            return macaddress;
        }

        /// <summary>
        /// Load a list into the array. If the current value isn't present and the item should be added or changed.
        /// </summary>
        /// <param name="listToLoad">
        /// The list to load.
        /// </param>
        /// <param name="valueToLoad">
        /// The value to load.
        /// </param>
        private void MergeListWithList(List<string> listToLoad, List<string> valueToLoad)
        {
            // Merges by position. Extra values are appended, blank or "null" slots are replaced,
            // and existing non-empty values are kept. Example: ["a","null"] merged with
            // ["x","y","z"] gives ["a","y","z"].
            for (int i = 0; i < valueToLoad.Count; i++)
            {
                if (i >= listToLoad.Count)
                {
                    listToLoad.Add(valueToLoad[i]);
                }
                else
                {
                    if (string.IsNullOrWhiteSpace(listToLoad[i]) || listToLoad[i].Trim().ToLowerInvariant() == "null")
                    {
                        listToLoad[i] = valueToLoad[i];
                    }
                }
            }
        }

        /// <summary>
        /// Verify exist base OID.
        /// </summary>
        /// <param name="provider">
        /// The provider.
        /// </param>
        /// <param name="community">
        /// The community.
        /// </param>
        /// <returns>
        /// True if exists
        /// </returns>
        private bool ExistsInSnmpContext(SnmpProvider provider, string community)
        {
            // Temporarily shortens the provider timeout for this probe. The finally block restores
            // it even when Get throws.
            int oldTimeout = provider.Timeout;
            try
            {
                provider.Timeout = 4000;

                FixedPdu pdu = new FixedPdu(PduType.GetNext);
                // A GetNext from OID "1" asks for the first object the agent exposes, so any
                // non-empty reply counts as the context existing.
                pdu.VbList.Add("1"); // Get the first value
                var result = provider.Get(pdu, community);
                return result != null && result.Count != 0;
            }
            finally
            {
                provider.Timeout = oldTimeout;
            }
        }

        /// <summary>
        /// Walks the subtree and keys each row by the index suffix after the base OID, packed with
        /// ConvertTo64. The first value seen for a key is kept.
        /// </summary>
        private Dictionary<ulong, string> GetSnmpMacAddresses(SnmpProvider provider, string oid, string community, int timeout)
        {
            Dictionary<ulong, string> returnDictionary;

            Oid oidObject = new Oid(oid);
            returnDictionary = new Dictionary<ulong, string>();
            foreach (KeyValuePair<Oid, AsnType> data in provider.Walk(oidObject, community, timeout))
            {
                uint[] oidIndex = data.Key.ToArray();
                // Rows with four or fewer sub-identifiers are skipped before packing.
                if (oidIndex.Length > 4) // some devices return empty oid that would cause an error
                {
                    // The offset equals the base OID length, so only the index suffix is packed.
                    // Example: a MAC suffix of six parts becomes a 48-bit key.
                    ulong macindex = this.ConvertTo64(oidIndex, oidObject.Length);
                    if (!returnDictionary.ContainsKey(macindex))
                    {
                        returnDictionary.Add(macindex, data.Value.ToString());
                    }
                }
            }

            return returnDictionary;
        }

        /// <summary>
        /// An entry of the ip address table.
        /// </summary>
        private sealed class IpAddressEntry
        {
            /// <summary>
            /// The ip address.
            /// </summary>
            private string ipAddress;

            /// <summary>
            /// The net mask.
            /// </summary>
            private string mask;

            /// <summary>
            /// The interface index.
            /// </summary>
            private string ifIndex;

            /// <summary>
            /// IpAddressEntry fields stay null until the matching ipAddrTable column supplies a
            /// row.
            /// </summary>
            public string GetIpAddress()
            {
                return this.ipAddress;
            }

            public void SetIpAddress(string value)
            {
                this.ipAddress = value;
            }

            public string GetMask()
            {
                return this.mask;
            }

            public void SetMask(string value)
            {
                this.mask = value;
            }

            public string GetIfIndex()
            {
                return this.ifIndex;
            }

            public void SetIfIndex(string value)
            {
                this.ifIndex = value;
            }

            /// <summary>
            /// Returns only the address, which is null when no address column row matched.
            /// </summary>
            public override string ToString()
            {
                return this.GetIpAddress();
            }
        }
    }
}
