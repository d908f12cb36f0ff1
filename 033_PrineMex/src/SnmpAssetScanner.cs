/*
 * Collects SNMP data about one scanned asset and writes it onto the ScanningAsset object.
 * ScanWithCredentials tries each SNMP or SNMPv3 credential in turn and stops at the first one for
 * which TryScanSnmpForAsset succeeds. That method either runs the custom OID processing through
 * the injected IOidManager or calls TryGetOid. TryGetOid reads the object ID, the system fields,
 * uptime, serial numbers, printer data, interfaces and MAC addresses, then sets the asset type and
 * model. The helper methods run in a fixed order on the same asset and provider, and later steps
 * read flags and values that earlier steps set, such as IsPrinter, Manufacturer and SerialNumber.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Linq;
using Ralvorix.EF.Toolkit;
using PrineMex.BL.SNMP;
using PrineMex.Domain;
using PrineMex.Domain.Scanning;
using PrineMex.IBL;
using PrineMex.Logging;
using PrineMex.Utilities;
using PrineMex.Utilities.Credentials;
using PrineMex.Utilities.Strings;
using PrineMex.BaseClasses;
using PrineMex.Helper;
using PrineMex.IpScanning.Hardware;
using PrineMex.SnmpScanning;
using SnmpSharpNet;
using Ralvorix.FeatureToggles;
using PrineMex.Utilities.BaseClasses;

/// <summary>
/// Credential scanner that turns SNMP replies into fields on a ScanningAsset; besides its two
/// injected services it keeps no per-scan state.
/// </summary>
internal sealed class SnmpAssetScanner : ICredentialScanner
{
    /// <summary>
    /// Used only by ScanCustomSnmpByOid to process custom OIDs for an asset that already has a
    /// numeric ID.
    /// </summary>
    private readonly IOidManager _oidManager;
    /// <summary>
    /// Passed to ContextManager together with the caller's IDbContext when custom OID results are
    /// saved.
    /// </summary>
    private readonly IDbContextFactory _dbContextFactory;

    /// <summary>
    /// Both dependencies are required; a null for either throws ArgumentNullException before any
    /// field is set.
    /// </summary>
    public SnmpAssetScanner(IOidManager oidManager, IDbContextFactory dbContextFactory)
    {
        if (oidManager == null) throw new ArgumentNullException("oidManager");
        if (dbContextFactory == null) throw new ArgumentNullException("dbContextFactory");

        _oidManager = oidManager;
        _dbContextFactory = dbContextFactory;
    }

    /// <summary>
    /// Scans for all relevant SNMP info of specified asset, and stores to database
    /// </summary>
    /// <param name="asset">The asset to scan and store</param>
    /// <param name="credentials">The credentials to try</param>
    /// <param name="connection"></param>
    /// <param name="dbContext"></param>
    /// <param name="scanCustomSnmpByOid"></param>
    /// <param name="justUptime"></param>
    public  void ScanWithCredentials(ScanningAsset asset, IEnumerable<ICredential> credentials, IDbConnection connection, IDbContext dbContext, bool scanCustomSnmpByOid = false, bool justUptime = false)
    {
        // Credentials are tried in enumeration order, and the method returns as soon as one
        // attempt succeeds, so any credentials after the first working one are never tried or
        // recorded.
        Logger.LogSection(LogSection.ScanSnmepCrendential, LogLevel.Debug, "Scanning SNMP for " + asset.IpAddress);
        foreach (var c in credentials)
        {
            // Each SNMP credential is added to CredentialsTried before any request. The low two
            // bits of Flags pick the versions: 0 tries Ver2 then Ver1, 2 tries only Ver2, 1 tries
            // only Ver1, and 3 tries neither.
            if (c.Type == CredentialType.Snmp)
            {
                asset.CredentialsTried.Add(c);
                if ((c.Flags & 3) == 0 || (c.Flags & 3) == 2)
                {
                    // The credential's Password secure string is converted to plain text for the
                    // provider, with a 4000 ms timeout; a Ver2 success returns before Ver1 is
                    // tried.
                    var snmp = new SnmpRequestProvider(SnmpVersion.Ver2, asset.IpAddress, c.Password.SecureStringToString(), 4000);
                    if (TryScanSnmpForAsset(asset, connection, dbContext, scanCustomSnmpByOid, justUptime, snmp,c)) return;
                }
                if ((c.Flags & 3) == 0 || (c.Flags & 3) == 1)
                {
                    var snmp = new SnmpRequestProvider(SnmpVersion.Ver1, asset.IpAddress, c.Password.SecureStringToString(), 4000);
                    if (TryScanSnmpForAsset(asset, connection, dbContext, scanCustomSnmpByOid, justUptime, snmp,c)) return;
                }
                if ((c.Flags & 3) == 4)
                {
                    Logger.DBG($"Invalid Version for SNMP credential {c}");
                }
            }
            else if (c.Type == CredentialType.Snmpv3)
            {
                asset.CredentialsTried.Add(c);
                // The v3 provider gets the username, both secrets, the Flags value and the
                // Context, with a 1000 ms timeout, and justUptime is always passed as false for
                // v3.
                var snmp = new SnmpV3Provider(asset.IpAddress, c.Username, c.Password.SecureStringToString(), c.Password2.SecureStringToString(), c.Flags, c.Context, 1000);
                if (TryScanSnmpForAsset(asset, connection, dbContext, scanCustomSnmpByOid, false, snmp,c)) return;
            }
        }
    }

    /// <summary>
    /// Set the asset as valid if we can read the ObjectID, continues reading other info, if demanded
    /// </summary>
    /// <param name="asset">The asset to scan for SNMP info</param>
    /// <param name="snmp">The SNMP credentials used to scan</param>
    /// <returns>Gets if we can / could get anything from SNMP</returns>
    /// <param name="dbContext"></param>
    /// <param name="scanCustomSnmpByOid"></param>
    /// <param name="justUptime"></param>
    /// <param name="connection"></param>
    /// <param name="credential"></param>
    private bool TryScanSnmpForAsset(ScanningAsset asset, IDbConnection connection, IDbContext dbContext, bool scanCustomSnmpByOid, bool justUptime, SnmpProvider snmp, ICredential credential)
    {
        // The log message names the SNMP version of the provider and the credential, and it is
        // reused with a suffix to report the outcome.
        var credentialName=snmp.Version.ToString();
        var scanningMessage = $"Scanning {credentialName} for {asset.IpAddress} with {credential}";
        Logger.LogSection(LogSection.ScanSnmepCrendential, LogLevel.Debug, scanningMessage);
        // An invalid provider is not queried at all and counts as a failure, so the caller moves
        // on to the next version or credential.
        if (snmp.Valid)
        {
            bool result;
            if (scanCustomSnmpByOid)
            {
                // The custom OID scan runs only when the license grants feature access. Without it
                // the method falls back to the ordinary TryGetOid scan, unless justUptime is set,
                // in which case the attempt simply fails.
                if (ServiceStart.ScanConfig.LicenseCache.License.HasAccessToFeatures())
                {
                    result = ScanCustomSnmpByOid(asset, snmp, dbContext);
                }
                else
                {
                    Logger.LogSection(LogSection.ScanSnmepCrendential, LogLevel.Debug, $"Skipping Custom OID scan due to outdated unlimited asset license...");
                    if (!justUptime)
                    {
                        result = TryGetOid(asset, snmp, connection);
                    }
                    else
                    {
                        result = false;
                    }
                }
            }
            else
            {
                result = TryGetOid(asset, snmp, connection);
            }

            // On success the credential is recorded on the asset and stored as the working SNMP
            // credential. Assets on the same subnet are keyed by MAC and others by IP address, so
            // a later scan can start from it.
            if (result)
            {
                Logger.LogSection(LogSection.ScanSnmepCrendential, LogLevel.Debug, scanningMessage + ": success");
                asset.CredentialsUsed.Add(credential);
                ServiceStart.ScanConfig.CredentialManager.SetCorrectCredentialForIpMacAddress(asset.SameSubnet ? asset.Mac : asset.IpAddress, CredentialFamily.Snmp, credential.Id);
                return true;
            }
            // The "failed" message is logged only for the ordinary scan or when justUptime is set;
            // a failed custom OID scan without justUptime logs nothing here.
            if (!scanCustomSnmpByOid || justUptime)
            {
                Logger.LogSection(LogSection.ScanSnmepCrendential, LogLevel.Debug, scanningMessage + ": failed");
            }
        }
        else
        {
            Logger.LogSection(LogSection.ScanSnmepCrendential, LogLevel.Debug, scanningMessage + ": not valid");
        }
        return false;
    }

    /// <summary>
    /// Returns false when the object ID cannot be read or is empty. Once the second Get returns a
    /// dictionary, it marks the asset as SNMP-capable and fills its fields. Apart from the step
    /// that gets the object ID and the second Get, failures end in the outer catch, which logs them
    /// and returns false.
    /// </summary>
    private static bool TryGetOid(ScanningAsset asset, SnmpProvider snmp, IDbConnection connection)
    {
        var oidOidV2C = new Oid("1.3.6.1.2.1.1.5.0");
        var sysDescOid = new Oid("1.3.6.1.2.1.1.1.0");
        var oidOidV1 = new Oid("1.3.6.1.2.1.1.2.0");
        var sysUptimeOid = new Oid("1.3.6.1.2.1.1.3.0");
        var sysContactOid = new Oid("1.3.6.1.2.1.1.4.0");
        var sysLocationOid = new Oid("1.3.6.1.2.1.1.6.0");
        var printerNameOid = new Oid("1.3.6.1.2.1.25.3.2.1.3.1");
        var winHwId = new Oid("1.3.6.1.4.1.311.1.1.3.1.1");
        var winWksId = new Oid("1.3.6.1.4.1.311.1.1.3.1.2");
        var winSrvId = new Oid("1.3.6.1.4.1.311.1.1.3.1.3");
        var winDomain = new Oid("1.3.6.1.4.1.311.1.1.3.3");
        var ipRouter = new Oid("1.3.6.1.2.1.4.1.0");
        var lanManagerDomain = new Oid("1.3.6.1.4.1.77.1.4.1.0");

        try
        {
            IDictionary<Oid, AsnType> dict;
            // The first request asks only for oidOidV1, with the extra binding added below for
            // providers whose exact type is not SnmpV3Provider. If the reply is null or lacks
            // oidOidV1, a plain Pdu with that single OID is sent before the attempt is abandoned.
            var pdu = new FixedPdu { Type = PduType.Get, VbList = { oidOidV1 } };


            if (snmp.GetType() != typeof (SnmpV3Provider)) //If AuthPriv v3 OID.V2 needs authorization.
            {
                pdu.VbList.Add("1.2.3"); //hack for OID.V2
            }
            dict = snmp.Get(pdu);
            if (dict == null || !dict.ContainsKey(oidOidV1))
            {
                var snmp1 = new Pdu { Type = PduType.Get, VbList = { oidOidV1 } };
                dict = snmp.Get(snmp1);
                if (dict == null || !dict.ContainsKey(oidOidV1))
                {
                    Logger.LogSection(LogSection.ScanSnmepCrendential, LogLevel.Debug, asset, "Object OID could not be retrieved.");
                    return false;
                }
            }
            asset.ObjectID = dict[oidOidV1].GetSnmpString() ?? String.Empty;
            Logger.LogSection(LogSection.ScanSnmepCrendential, LogLevel.Debug, asset, "OID: " + asset.ObjectID);

            // An object ID that is blank or the literal text "null" in any letter case is treated
            // as no answer, so this credential does not count.
            if (string.IsNullOrWhiteSpace(asset.ObjectID) || string.Equals(asset.ObjectID, "null", StringComparison.InvariantCultureIgnoreCase))
            {
                return false;
            }
            
            // The asset is flagged as a Windows SNMP agent only when its object ID exactly equals
            // one of the three win*Id OID strings.
            asset.IsWindowsSnmp = asset.ObjectID == winWksId.ToString() || asset.ObjectID == winSrvId.ToString()
                                  || asset.ObjectID == winHwId.ToString();

            // The second request gathers name, description, uptime, contact, location, printer
            // name and forwarding state in one Get. A null reply fails the attempt, but missing
            // keys are checked one by one below.
            pdu = new FixedPdu();
            pdu.VbList.Add(oidOidV2C);
            pdu.VbList.Add(sysDescOid);
            pdu.VbList.Add(sysUptimeOid);
            pdu.VbList.Add(sysContactOid);
            pdu.VbList.Add(sysLocationOid);
            pdu.VbList.Add(printerNameOid);
            pdu.VbList.Add(ipRouter);

            dict = snmp.Get(pdu);
            if (dict == null)
            {
                return false;
            }
            
            // SNMP is set to true as soon as the second Get answers, before any later step that
            // might throw.
            asset.SNMP = true;
            // Manufacturer and IsNetwork come from the object ID only for agents that are not
            // Windows. Windows agents go through the domain lookup instead, and only when no
            // domain is known yet.
            if (!asset.IsWindowsSnmp)
            {
                bool IsNetwork;
                asset.Manufacturer = GetManufacturer(asset.ObjectID, out IsNetwork) ?? string.Empty;
                asset.IsNetwork = IsNetwork;
            }
            else if (string.IsNullOrWhiteSpace(asset.Domain))
            {
                Logger.LogSection(LogSection.ScanSnmepCrendential, LogLevel.Debug, asset, "Windows detected");

                var pdu2 = new FixedPdu();
                pdu2.VbList.Add(lanManagerDomain);

                var dict2 = snmp.Get(pdu2);
                // The domain is applied only when the extra Get returns the lanManagerDomain value
                // and the earlier reply held oidOidV2C, because that value supplies the host name.
                if (dict2 != null && dict2.ContainsKey(lanManagerDomain) && dict.ContainsKey(oidOidV2C))
                {
                    var domain = dict2[lanManagerDomain].GetSnmpString() ?? string.Empty;

                    if (!string.IsNullOrEmpty(domain))
                    {
                        asset.Domain = domain;
                        var hostname = dict[oidOidV2C].GetSnmpString() ?? string.Empty;
                        // The host name is cut at its first dot, so "srv01.corp.local" becomes
                        // "srv01"; a leading dot (p == 0) leaves it unchanged.
                        var p = hostname.IndexOf('.');
                        if (p > 0)
                        {
                            hostname = hostname.Remove(p);
                        }

                        asset.AssetName = hostname;
                        if (!string.IsNullOrEmpty(asset.AssetName))
                        {
                            // AssetUnique joins domain, asset name and site ID with backslashes,
                            // for example "CORP\srv01\<SiteId>", and is set only when the name is
                            // not empty.
                            asset.AssetUnique = asset.Domain + "\\" + asset.AssetName + "\\" + ServiceStart.ScanConfig.SiteId;
                        }
                    }
                }
                Logger.LogSection(LogSection.ScanSnmepCrendential, LogLevel.Debug, asset,
                                  "Windows: " + asset.Domain + "\\" + asset.AssetName);
            }

            // IsNetwork is true only when GetManufacturer saw enterprise number 9 or 43, and here
            // it also sets IsCisco.
            if (asset.IsNetwork)
            {
                asset.IsCisco = true;
                Logger.LogSection(LogSection.ScanSnmepCrendential, LogLevel.Debug, asset, "Cisco detected");
            }

            // Each field is null when its OID is missing from the reply, and the copies on the
            // asset below turn those nulls into empty strings.
            var snmpInfo = new Snmp
                               {
                                   Sysoid = asset.ObjectID,
                                   Name = dict.ContainsKey(oidOidV2C)
                                              ? dict[oidOidV2C].GetSnmpString()
                                              : null,
                                   Description = dict.ContainsKey(sysDescOid)
                                                     ? dict[sysDescOid].GetSnmpString()
                                                     : null,
                                   Location =
                                       dict.ContainsKey(sysLocationOid) ? dict[sysLocationOid].GetSnmpString() : null
                                   ,
                                   Contact =
                                       dict.ContainsKey(sysContactOid)
                                           ? dict[sysContactOid].GetSnmpString()
                                           : null
                               };

            asset.SnmpInfo = snmpInfo;
            asset.Hostname = snmpInfo.Name ?? string.Empty;
            asset.Contact = snmpInfo.Contact ?? string.Empty;
            asset.Description = snmpInfo.Description ?? string.Empty;
            asset.Location = snmpInfo.Location ?? string.Empty;

            try
            {
                // TimeTicks milliseconds are divided by 1000 to store seconds, so 123456 ms gives
                // 123. A missing key or a value of another type throws, and the catch sets 0.
                asset.Uptime = ((TimeTicks) dict[sysUptimeOid]).Milliseconds;
                asset.Uptime = asset.Uptime/1000;
            }
            catch
            {
                //some devices don't support sysUptime
                asset.Uptime = 0;
            }

            if (dict.ContainsKey(ipRouter))
            {
                // IpForwarding is set only for the exact text "1"; any other value, including a
                // missing key, leaves it unchanged.
                if (dict[ipRouter] != null && dict[ipRouter].ToString() == "1")
                {
                    asset.IpForwarding = true;
                }
            }

            // ScanSerial runs early, so the printer, alternate and UPS steps below see any serial
            // it found, and ScanPrinter may still overwrite it.
            ScanSerial(asset, snmp);
            if (dict.ContainsKey(printerNameOid))
            {
                // The printer name is taken unless the object ID equals the winDomain OID string.
                if (asset.ObjectID != winDomain.ToString())
                {
                    asset.MyPrinterInfo.PrinterName = dict[printerNameOid].GetSnmpString() ?? string.Empty;
                    Logger.LogSection(LogSection.ScanSnmepCrendential, LogLevel.Debug, asset, "Printer name: " + asset.MyPrinterInfo.PrinterName);
                }
            }
            // ScanAlternatePrinterServer can clear PrinterName, and it must run before IsPrinter
            // is computed so that such assets are not treated as printers.
            ScanAlternatePrinterServer(asset, snmp);
            ScanKyocera(asset, snmp);

            // IsPrinter depends only on a non-blank printer name, and ScanPrinter returns at once
            // when it is false, so this order is needed.
            asset.IsPrinter = !string.IsNullOrWhiteSpace(asset.MyPrinterInfo.PrinterName);
            ScanPrinter(asset, snmp);

            if (asset.IsNetwork && !string.IsNullOrWhiteSpace(asset.Description) &&
                string.Equals(asset.Description.Left(18), "cisco ios software",
                              StringComparison.InvariantCultureIgnoreCase))
            {
                // Substring(19) skips the 18 matched characters plus one separator. For "<18
                // chars>, M100 Software (x)" the rest trims to "M100 Software (x)", the text
                // before the first space is "M100", and the brackets and comma are trimmed off.
                // With no space left, CiscoName stays unset.
                var p1 = asset.Description.Substring(19).Trim();
                var p2 = p1.IndexOf(" ", StringComparison.Ordinal);
                if (p2 >= 0)
                {
                    asset.CiscoName = p1.Left(p2).Trim().Trim(new[]
                                                                        {
                                                                            ',',
                                                                            '[',
                                                                            ']'
                                                                        });
                    Logger.LogSection(LogSection.ScanSnmepCrendential, LogLevel.Debug, asset, "Cisco name: " + asset.CiscoName);
                }
            }

            // UPS data is requested only while the type is still Unknown or NetworkPrintServer.
            if (asset.AssetType == AssetTypes.Unknown || asset.AssetType == AssetTypes.NetworkPrintServer)
            {
                Logger.LogSection(LogSection.ScanSnmepCrendential, LogLevel.Debug, asset, "Getting UPS info");
                PrineMex.IpScanning.Hardware.Ups.UpsSnmp(asset, snmp);
            }

            // GetDracInfo runs for iLO assets or for object IDs under the 1.3.6.1.4.1.674.10892.
            // prefix, and it also receives the database connection.
            if (asset.AssetType == AssetTypes.iLO || asset.ObjectID.StartsWith("1.3.6.1.4.1.674.10892."))
            {
                Logger.LogSection(LogSection.ScanSnmepCrendential, LogLevel.Debug, asset, "Getting DRAC info");
                MacAddressHelper.GetDracInfo(snmp, asset, connection);
            }

            try
            {
                // Interface failures are logged and swallowed, so an asset whose system data was
                // read still counts as a success.
                GetInterfaces(asset, snmp);
            }
            catch (Exception ex)
            {
                Logger.DBG(asset, ex);
            }
            
            return true;
        }
        catch (Exception ex)
        {
            Logger.Info(asset, ex, "SNMP error");
            return false;
        }
    }

    /// <summary>
    /// Fills SnmpInterfaceInfo and the MAC list, then sets the manufacturer from the MAC, reads
    /// extra model and serial data for one object ID, and sets the asset type and model from what
    /// has been gathered. It runs last because it reads Description, IpForwarding, IsNetwork,
    /// CiscoName and the printer name set earlier.
    /// </summary>
    private static void GetInterfaces(ScanningAsset asset, SnmpProvider snmp)
    {
        // The longer timeout set below stays on the provider, so the single-OID Gets later in this
        // method also use it.
        Logger.LogSection(LogSection.ScanSnmepCrendential, LogLevel.Debug, asset, "Scanning interfaces");
        snmp.Timeout = 60000; //short times fail on some switches with many ports
        
        var snmpIfScanner = new SnmpInterfaceScanner();
        asset.SnmpInterfaceInfo = snmpIfScanner.GetSnmpInterfaces(snmp);

        if (asset.SnmpInterfaceInfo != null)
        {
            foreach (var interfaceInfo in asset.SnmpInterfaceInfo)
            {
                try
                {
                    Logger.LogSection(LogSection.ScanSnmepCrendential, LogLevel.Debug, asset,
                                      "Found interface " + interfaceInfo.Index + ", IP: " +
                                      interfaceInfo.IpAddress + ", MAC: " + interfaceInfo.PhysAddress);
                    // Interfaces whose IP starts with "127." are skipped entirely, so their MACs
                    // are never added.
                    if (!string.IsNullOrWhiteSpace(interfaceInfo.IpAddress) &&
                        interfaceInfo.IpAddress.StartsWith("127."))
                    {
                        continue;
                    }
                    var physAddress = interfaceInfo.PhysAddress;
                    if (!string.IsNullOrEmpty(physAddress))
                    {
                        // A MAC whose interface IP list contains the asset's scanned IP goes to
                        // the front of MacAddresses as the primary one; all other MACs are
                        // appended in interface order.
                        if (!string.IsNullOrWhiteSpace(interfaceInfo.IpAddress) &&
                            MatchesIpAddress(interfaceInfo.IpAddress, asset.IpAddress))
                        {
                            asset.MacAddresses.AddFirst(physAddress);
                            Logger.LogSection(LogSection.ScanSnmepCrendential, LogLevel.Debug, asset,
                                              "Set primary MAC: " + interfaceInfo.PhysAddress);
                        }
                        else
                        {
                            asset.MacAddresses.AddLast(physAddress);
                        }
                    }
                    Logger.LogSection(LogSection.ScanSnmepCrendential, LogLevel.Debug, asset,
                                      "Added MAC: " + physAddress);
                }
                catch (Exception ex)
                {
                    // A failure on one interface is logged and the loop moves on to the next one.
                    Logger.LogSection(LogSection.ScanSnmepCrendential, LogLevel.Error, ex, "Error adding mac to device");
                }
            }
        }

        // When no MAC was found and the object ID matches this exact value, one extra OID is read
        // and its non-blank string is put first as the MAC.
        if (string.IsNullOrWhiteSpace(asset.Mac) && asset.ObjectID == "1.3.6.1.4.1.2021.250.10")
        {
            Logger.LogSection(LogSection.ScanSnmepCrendential, LogLevel.Debug, asset, "Detected Yealink");
            var response = snmp.Get("1.3.6.1.2.1.37459.2.1.8.0");
            var yealinkMac = SnmpMethods.GetSnmpString(response);
            if (!string.IsNullOrWhiteSpace(yealinkMac))
            {
                asset.MacAddresses.AddFirst(yealinkMac);
            }
        }

        // The manufacturer is looked up from the MAC only when a MAC exists and no manufacturer
        // was set from the object ID.
        if (!string.IsNullOrWhiteSpace(asset.Mac) && string.IsNullOrWhiteSpace(asset.Manufacturer))
        {
            asset.Manufacturer = MacAddressHelper.GetManufacturerFromMac(asset.Mac, ServiceStart.ScanConfig);
        }

        // For this object ID and a manufacturer matching the pattern, model and serial are read
        // only when they are blank, because GetSnmpStringOrDefault keeps a value that is already
        // set.
        if (asset.ObjectID == "1.3.6.1.4.1.8072.3.2.10" && asset.Manufacturer.Like("Synology%"))
        {
            asset.Model = GetSnmpStringOrDefault("1.3.6.1.4.1.6574.1.5.1.0", asset.Model, snmp); //Model
            asset.SerialNumber = GetSnmpStringOrDefault("1.3.6.1.4.1.6574.1.5.2.0", asset.SerialNumber, snmp); //Serial Number
        }

        // Only an Unknown type is changed, and the first matching test wins. A description that
        // contains both "switch" and "vmware" becomes CiscoSwitch. Forwarding is tested before the
        // interface count, and 4 or more interfaces mean a switch.
        if (asset.AssetType == AssetTypes.Unknown)
        {
            if (!string.IsNullOrWhiteSpace(asset.Description) && asset.Description.ToLowerInvariant().Contains("switch"))
            {
                asset.AssetType = AssetTypes.CiscoSwitch;
            }
            else if (!string.IsNullOrWhiteSpace(asset.Description) && asset.Description.ToLowerInvariant().Contains("vmware"))
            {
                asset.AssetType = AssetTypes.VMwareVirtualPlatform;
            }
            else if (!string.IsNullOrWhiteSpace(asset.Description) && asset.Description.ToLowerInvariant().Contains("esx"))
            {
                asset.AssetType = AssetTypes.VMwareVirtualPlatform;
            }
            else if (asset.IpForwarding)
            {
                asset.AssetType = AssetTypes.CiscoRouter;
            }
            else if (asset.SnmpInterfaceInfo != null && asset.SnmpInterfaceInfo.Count > 3)
            {
                asset.AssetType = AssetTypes.CiscoSwitch;
            }
            else if (!string.IsNullOrWhiteSpace(asset.Description) && asset.Description.ToLowerInvariant().Contains("imm2"))
            {
                asset.AssetType = AssetTypes.iLO;
                asset.Model = "IMM";
            }
            else if (!string.IsNullOrWhiteSpace(asset.Description) && asset.Description.ToLowerInvariant().Contains("idrac"))
            {
                asset.AssetType = AssetTypes.iLO;
                asset.Model = "iDRAC";
            }
            Logger.LogSection(LogSection.ScanSnmepCrendential, LogLevel.Debug, asset, $"Set type to {asset.AssetType}");
        }

        // A blank model falls back to the printer name, except for VMware types, and otherwise to
        // CiscoName for network assets.
        if (string.IsNullOrWhiteSpace(asset.Model))
        {
            if (asset.MyPrinterInfo.PrinterName != String.Empty)
            {
                if (asset.AssetType != AssetTypes.VMwareVirtualPlatform && asset.AssetType != AssetTypes.VMwareESXi)
                {
                    asset.Model = asset.MyPrinterInfo.PrinterName;
                }
            }
            else if (asset.IsNetwork)
            {
                asset.Model = asset.CiscoName;
            }
        }
    }
    
    public static bool MatchesIpAddress(string macAddressString, string ipAddressString)
    {
        if (string.IsNullOrWhiteSpace(macAddressString) || string.IsNullOrWhiteSpace(ipAddressString)) return false;
        if (macAddressString.Contains(';'))
        {
            return macAddressString.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Any(x => x.Trim().Equals(ipAddressString.Trim()));
        }
        return macAddressString.Trim().Equals(ipAddressString.Trim());
    }

    /// <summary>
    /// Runs only for assets flagged as printers. It fills DNSName and Hostname gaps, then lets
    /// SnmpPrinterScanner fill MyPrinterInfo, and copies and cleans its serial.
    /// </summary>
    private static void ScanPrinter(ScanningAsset asset, SnmpProvider snmp)
    {
        if (!asset.IsPrinter) return;
        if (asset.DNSName == String.Empty)
        {
            asset.DNSName = DnsNameHelper.GetDnsName(asset);
        }
        // The printer name becomes the hostname only when both the SNMP name and the DNS name are
        // empty.
        if (asset.Hostname == string.Empty)
        {
            if (string.IsNullOrEmpty(asset.DNSName))
            {
                asset.Hostname = asset.MyPrinterInfo.PrinterName;
            }
        }
        Logger.LogSection(LogSection.ScanSnmepCrendential, LogLevel.Debug, asset, "Scanning printer info of " + asset.MyPrinterInfo.PrinterName);
        SnmpPrinterScanner.ScanPrinter(snmp, asset);
        // A non-blank printer serial replaces any serial set earlier. For the listed object IDs a
        // fixed suffix is cut off, so "ABC123-99-13" becomes "ABC123", and the seven-character
        // "-131-13" suffix is handled the same way.
        if (!String.IsNullOrWhiteSpace(asset.MyPrinterInfo.Serialnumber))
        {
            asset.SerialNumber = asset.MyPrinterInfo.Serialnumber ?? string.Empty;
            if ("1.3.6.1.4.1.674.10898.2.100.100.51.1094473267"==(asset.ObjectID) && asset.SerialNumber.EndsWith("-99-13"))
            {
                //Dell printer 1720 4060, Dell 5230DN 4200 suffix
                asset.SerialNumber = asset.SerialNumber.Remove(asset.SerialNumber.Length - 6);
            }
            if (("1.3.6.1.4.1.674.10898.1.1.1094472485"==(asset.ObjectID)) && asset.SerialNumber.EndsWith("-86-13"))
            {
                //Dell MFP 1125 suffix
                asset.SerialNumber = asset.SerialNumber.Remove(asset.SerialNumber.Length - 6);
            }
            if ("1.3.6.1.4.1.674.10898.2.100.100.51.1094473270"==(asset.ObjectID) && asset.SerialNumber.EndsWith("-131-13"))
            {
                //Dell printer 1130NW suffix
                asset.SerialNumber = asset.SerialNumber.Remove(asset.SerialNumber.Length - 7);
            }

            // For this object ID the serial is read again from a different OID, and it is used
            // only if it is not blank and not "null".
            if ("1.3.6.1.4.1.18334.1.1.1.1.1.30.1.1" == (asset.ObjectID))
            {
                //Konica Minolta find correct serial
                var serial = SnmpMethods.GetSnmpString(snmp.Get("1.3.6.1.4.1.641.2.1.2.1.6.1"));
                if (!string.IsNullOrWhiteSpace(serial) && !String.Equals(serial, "null", StringComparison.InvariantCultureIgnoreCase))
                {
                    asset.SerialNumber = serial;
                    Logger.LogSection(LogSection.ScanSnmepCrendential, LogLevel.Debug, asset, "KONICA MINOLTA bizhub 4700P serial: " + asset.SerialNumber);
                }
            }
        }

        // A printer name that starts with this word and a space, in any letter case, overrides the
        // manufacturer with a fixed name.
        if(asset.MyPrinterInfo != null && asset.MyPrinterInfo.PrinterName!=null && asset.MyPrinterInfo.PrinterName.StartsWith("brother ",StringComparison.InvariantCultureIgnoreCase))
        {
            asset.Manufacturer = "Brother Industries, Ltd.";
        }
    }

    /// <summary>
    /// Acts only on object IDs under the 1.3.6.1.4.1.2636. prefix. It reads serial, model and
    /// description from fixed OIDs, each only when that field is still blank and the reply is not
    /// blank or "null".
    /// </summary>
    private static void ScanKyocera(ScanningAsset asset, SnmpProvider snmp)
    {
        if (!asset.ObjectID.StartsWith("1.3.6.1.4.1.2636.")) return; //Juniper oid
        Logger.LogSection(LogSection.ScanSnmepCrendential, LogLevel.Debug, asset, "Juniper detected");
        //chassisSerialNumberString
        if (string.IsNullOrWhiteSpace(asset.SerialNumber))
        {
            var serial =
                SnmpMethods.GetSnmpString(snmp.Get("1.3.6.1.4.1.2636.3.1.3.0"));
            if (!string.IsNullOrWhiteSpace(serial) && !string.Equals(serial, "null", StringComparison.InvariantCultureIgnoreCase))
            {
                asset.SerialNumber = serial;
            }
        }
        //jnxBoxModel
        if (string.IsNullOrWhiteSpace(asset.Model))
        {
            var result =
                SnmpMethods.GetSnmpString(snmp.Get("1.3.6.1.4.1.2636.3.40.1.4.1.1.1.8.0"));
            if (!string.IsNullOrWhiteSpace(result) && !string.Equals(result, "null", StringComparison.InvariantCultureIgnoreCase))
            {
                asset.Model = result;
            }
        }
        //jnxChassisDescr
        if (string.IsNullOrWhiteSpace(asset.Description))
        {
            var result =
                SnmpMethods.GetSnmpString(snmp.Get("1.3.6.1.4.1.2636.3.1.2.0"));
            if (!string.IsNullOrWhiteSpace(result) && !string.Equals(result, "null", StringComparison.InvariantCultureIgnoreCase))
            {
                asset.Description = result;
            }
        }
    }

    /// <summary>
    /// For object IDs under the 1.3.6.1.4.1.25461. prefix it clears PrinterName, so the asset is
    /// never treated as a printer. It then walks one table column and, for each row whose value is
    /// 3, reads the row with the same last index from another column. The first non-blank answer
    /// becomes the model and ends the search.
    /// </summary>
    private static void ScanAlternatePrinterServer(ScanningAsset asset, SnmpProvider snmp)
    {
        if (!asset.ObjectID.StartsWith("1.3.6.1.4.1.25461.")) return; //paloalto
        Logger.LogSection(LogSection.ScanSnmepCrendential, LogLevel.Debug, asset, "Palo Alto detected");
        asset.MyPrinterInfo.PrinterName = string.Empty;

        var listOfScsi = snmp.Walk("1.3.6.1.2.1.47.1.1.1.1.5");
        foreach (var keyValuePair in listOfScsi)
        {
            if ((int)(keyValuePair.Value as Integer32) == 3)
            {
                var scsiStr = "1.3.6.1.2.1.47.1.1.1.1.13." + keyValuePair.Key.Last();
                var rms = SnmpMethods.GetSnmpString(snmp.Get(scsiStr));
                if (!string.IsNullOrWhiteSpace(rms))
                {
                    asset.Model = rms;
                    Logger.LogSection(LogSection.ScanSnmepCrendential, LogLevel.Debug, asset, "Palo Alto model: " + asset.Model);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Fills SerialNumber only when it is blank. Sources are tried in a fixed order, and each later
    /// one runs only if every earlier one found nothing.
    /// </summary>
    private static void ScanSerial(ScanningAsset asset, SnmpProvider snmp)
    {
        //skip serial scanning if we already have a serial
        if (!string.IsNullOrWhiteSpace(asset.SerialNumber))
        {
            return;
        }

        Logger.LogSection(LogSection.ScanSnmepCrendential, LogLevel.Debug, asset, "Scanning serial");
        // Manufacturers containing "dell" in lower case get two subtree walks merged into one
        // dictionary, where a repeated key keeps the later value. All other manufacturers get one
        // walk of a shared table column.
        var list = asset.Manufacturer.ToLowerInvariant().Contains("dell")
                       ? new Dictionary<Oid, AsnType>()
                       : null;

        IDictionary<Oid, AsnType> list2;
        if (list != null)
        {
            foreach (var e in snmp.Walk("1.3.6.1.4.1.674.10895.3000.1.2.100.8.1.4", null,1))
            {
                list[e.Key] = e.Value;
            }
            foreach (var e in snmp.Walk("1.3.6.1.4.1.674.10892.1.300.10.1.11", null,1))
            {
                list[e.Key] = e.Value;
            }
            list2 = list;
        }
        else
        {
            list2 = snmp.Walk("1.3.6.1.2.1.47.1.1.1.1.11");
        }
        
        // The first entry in dictionary order whose text is not null, blank or "null" becomes the
        // serial; later entries are ignored.
        foreach (var key in list2)
        {
            if (null != key.Value &&
                !string.Equals(key.Value.ToString(), "null", StringComparison.InvariantCultureIgnoreCase) &&
                !string.IsNullOrWhiteSpace(key.Value.ToString()))
            {
                asset.SerialNumber = key.Value.ToString();
                Logger.LogSection(LogSection.ScanSnmepCrendential, LogLevel.Debug, asset, "Default or Dell serial: " + asset.SerialNumber);
                break;
            }
        }
        if (string.IsNullOrWhiteSpace(asset.SerialNumber))
        {
            // The test is a plain substring check on the lower-cased manufacturer, so any name
            // containing "hp" qualifies.
            if (asset.Manufacturer.ToLowerInvariant().Contains("hp"))
            {
                var serial = SnmpMethods.GetSnmpString(snmp.Get("1.3.6.1.4.1.232.2.2.2.1"));
                if (!string.IsNullOrWhiteSpace(serial) && !string.Equals(serial, "null", StringComparison.InvariantCultureIgnoreCase))
                {
                    asset.SerialNumber = serial;
                    Logger.LogSection(LogSection.ScanSnmepCrendential, LogLevel.Debug, asset, "HP serial: " + asset.SerialNumber);
                }
            }
        }

        // The next three fallbacks are chosen by object ID prefix, and each reads one OID and
        // accepts only a reply that is not blank and not "null".
        if (string.IsNullOrWhiteSpace(asset.SerialNumber) && asset.ObjectID.StartsWith("1.3.6.1.4.1.318."))
        {
            //APC serial
            var serial = SnmpMethods.GetSnmpString(snmp.Get("1.3.6.1.4.1.318.1.1.4.1.5.0"));
            if (!string.IsNullOrWhiteSpace(serial) && !string.Equals(serial, "null", StringComparison.InvariantCultureIgnoreCase))
            {
                asset.SerialNumber = serial;
                Logger.LogSection(LogSection.ScanSnmepCrendential, LogLevel.Debug, asset, "APC serial: " + asset.SerialNumber);
            }
        }

        if (string.IsNullOrWhiteSpace(asset.SerialNumber) && asset.ObjectID.StartsWith("1.3.6.1.4.1.714."))
        {

            var serial = SnmpMethods.GetSnmpString(snmp.Get("1.3.6.1.4.1.714.1.2.6.2.1.0"));
            if (!string.IsNullOrWhiteSpace(serial) && !string.Equals(serial, "null", StringComparison.InvariantCultureIgnoreCase))
            {
                asset.SerialNumber = serial;
                Logger.LogSection(LogSection.ScanSnmepCrendential, LogLevel.Debug, asset, "Wyse serial: " + asset.SerialNumber);
            }
        }

        if (string.IsNullOrWhiteSpace(asset.SerialNumber) && asset.ObjectID.StartsWith("1.3.6.1.4.1.12740."))
        {
            var serial = SnmpMethods.GetSnmpString(snmp.Get("1.3.6.1.4.1.12740.2.1.11.1.8.0"));
            if (!string.IsNullOrWhiteSpace(serial) && !string.Equals(serial, "null", StringComparison.InvariantCultureIgnoreCase))
            {
                asset.SerialNumber = serial;
                Logger.LogSection(LogSection.ScanSnmepCrendential, LogLevel.Debug, asset, "EqualLogic serial: " + asset.SerialNumber);
            }
        }
    }

    /// <summary>
    /// Runs the custom OID processing for assets that already have a numeric ID above zero; for any
    /// other ID it logs and returns false. Changes are saved through the ContextManager before the
    /// result is returned, and any exception is logged and reported as false.
    /// </summary>
    private bool ScanCustomSnmpByOid(IScanningAsset asset, SnmpProvider snmp, IDbContext dbContext)
    {
        try
        {
            if (asset.AssetIdNumeric > 0)
            {
                using (var context = new ContextManager(_dbContextFactory, dbContext))
                {
                    var result = _oidManager.Process(asset.AssetIdNumeric, asset.AssetType, asset.Manufacturer, asset.Model,2, snmp, asset.IpAddress, ServiceStart.ScanConfig.IsSqlServer, ServiceStart.ScanConfig.ThisServer, context.Context);
                    context.SaveChanges();
                    return result;
                }
            }
            else
            {
                Logger.LogSection(LogSection.ScanSnmepCrendential, LogLevel.Debug, "ScanCustomSnmpByOid: Invalid AssetID: " + asset.AssetID);
            }
            return false;
        }
        catch (Exception ex)
        {
            Logger.Info(asset, ex, "SNMP error");
            return false;
        }
    }

    #region Fetches

    /// <summary>
    /// Returns the current value when it is not blank, without any request. Otherwise it reads the
    /// OID and returns the reply, or the original value when the reply is blank or "null".
    /// </summary>
    public static string GetSnmpStringOrDefault(string oid, string value, SnmpProvider snmp)
    {
        if (!string.IsNullOrWhiteSpace(value))
        {
            return value;
        }
        var serial =
            SnmpMethods.GetSnmpString(snmp.Get(oid));

        if (string.IsNullOrWhiteSpace(serial) || string.Equals(serial, "null", StringComparison.InvariantCultureIgnoreCase))
        {
            return value;
        }
        return serial;
    }

    /// <summary>
    /// Reads the seventh dot-separated part of the object ID as an integer. For
    /// "1.3.6.1.4.1.9.1.516" that is 9, which sets isNetwork and is looked up in VenderOids. A
    /// short or non-numeric ID, an unknown number or any exception gives an empty string.
    /// </summary>
    private static string GetManufacturer(string oid, out bool isNetwork)
    {
        isNetwork = false;
        try
        {

            var parts = oid.Split('.');
            if (parts.Length <= 6 || !int.TryParse(parts[6], out int id))
                return string.Empty;
            isNetwork = id == 9 || id == 43;
            VenderOids.TryGetValue(id, out var manufacturer);
            // A match is passed through the configured manufacturer translation before it is
            // returned; a blank match returns an empty string.
            return string.IsNullOrWhiteSpace(manufacturer) ? string.Empty : ServiceStart.ScanConfig.TranslateManufacturer(manufacturer);
            
        }
        catch (Exception ex)
        {
            Logger.DBG(ex, "Error during get vendor from oid");
            return string.Empty;
        }
    }

    #endregion

}
