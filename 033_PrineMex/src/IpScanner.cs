/*
 * Probes one IP address, classifies the device behind it and writes the result to the asset
 * tables. ScanAssetByIp drives the scan: it checks the asset limit, runs a small TCP port scan,
 * reads the MAC and credentials, then calls OpenPortScan for a first Windows verdict from RPC,
 * NetBIOS and SMB. A local isWindows flag then moves through the SNMP, FTP/SMTP/HTTP, VMware, SSH,
 * DNS-SD, UPnP/SSDP and hardware stages, and each stage may set or use it to skip later probes.
 * Non-Windows results are saved through UpdateAssetRecord, which writes tblAssets, tblAssetCustom
 * and the child tables; Windows results go to TryAddComputerToWindowsQueue. Every stage reads and
 * mutates the same ScanningAsset, and the static services are resolved once from DiContainer and
 * shared by all calls.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Net;
using System.Web.Services.Protocols;
using PrineMex;
using PrineMex.BaseClasses;
using PrineMex.Helper;
using PrineMex.Interfaces;
using PrineMex.Linux;
using PrineMex.Mac;
using PrineMex.Nbtstat;
using PrineMex.Recognition;
using Ralvorix.EF.Toolkit;
using Ralvorix.FeatureToggles;
using Ralvorix.PassiveScanning.Domain;
using PrineMex.BL;
using PrineMex.BL.Linux;
using PrineMex.DL;
using PrineMex.DL.Infrastructure;
using PrineMex.Domain;
using PrineMex.Domain.Enums;
using PrineMex.Domain.Recognition;
using PrineMex.Domain.Scanning;
using PrineMex.IBL;
using PrineMex.IBL.AssetChangeLog;
using PrineMex.IBL.Credentials;
using PrineMex.IBL.DuplicateMerging;
using PrineMex.IBL.Recognition;
using PrineMex.IBL.SNMP;
using PrineMex.IBL.Vmware;
using PrineMex.Logging;
using PrineMex.Utilities;
using PrineMex.Utilities.BaseClasses;
using PrineMex.Utilities.Credentials;
using PrineMex.Utilities.ELinq;
using PrineMex.Utilities.Exceptions;
using PrineMex.Utilities.IpAddresses;
using PrineMex.Utilities.Strings;
using Newtonsoft.Json;

internal sealed class IpScanner : IIpScan
{
    /// <summary>
    /// Service instances like this one are resolved from DiContainer in static field initializers,
    /// so every scan on every thread shares the same objects. This one removes the scan entry when
    /// the asset limit is reached and queues computers for Windows scanning.
    /// </summary>
    private static readonly IScanProgressManager ScanProgressManager =
        DiContainer.GetInstance<IScanProgressManager>();

    /// <summary>
    /// Used by both the UPnP scan, which receives it as a parameter, and the SSDP fallback that
    /// runs only when UPnP found nothing.
    /// </summary>
    private static readonly ISsdpDiscovery SsdpDiscovery = DiContainer.GetInstance<ISsdpDiscovery>();

    /// <summary>
    /// Called after a save only when both the serial number and the manufacturer are non-blank.
    /// </summary>
    private static readonly IWarrantyScanning WarrantyScanning = DiContainer.GetInstance<IWarrantyScanning>();

    /// <summary>
    /// Persists the vCenter object built during GetVmWareInformation, once UpdateAssetRecord has
    /// given it the numeric asset ID.
    /// </summary>
    private static readonly IVCenterManager VCenterManager = DiContainer.GetInstance<IVCenterManager>();

    /// <summary>
    /// Persists the Esxi object in the same way, after its AssetId has been set from the saved
    /// asset record.
    /// </summary>
    private static readonly IEsxiManager EsxiManager = DiContainer.GetInstance<IEsxiManager>();

    /// <summary>
    /// Runs the Xen management scan for XenServer assets and marks a pool address as tried for
    /// assets that stay NoType.
    /// </summary>
    private static readonly ICitrixScanning CitrixScanning = DiContainer.GetInstance<ICitrixScanning>();

    /// <summary>
    /// ScanSnmp hands it the SNMP-family credentials; it fills asset fields, including
    /// IsWindowsSnmp, that the caller reads back.
    /// </summary>
    private static readonly ICredentialScanner CredentialScanner = DiContainer.GetInstance<ICredentialScanner>();

    /// <summary>
    /// Creates IDbContext instances on an existing IDbConnection, so contexts share the connection
    /// that the ADO.NET code in this class opens and closes.
    /// </summary>
    private static readonly IDbContextFactory DbContextFactory = DiContainer.GetInstance<IDbContextFactory>();

    /// <summary>
    /// Provides the WMI access check used to find a domain before queueing, and
    /// DeleteOldScanErrors, which runs before the current AssetErrors are logged.
    /// </summary>
    private static readonly IComputerScanning ComputerScanning = DiContainer.GetInstance<IComputerScanning>();

    /// <summary>
    /// UpdateDeviceData stores the raw data captured by each protocol (NetBIOS, SNMP, FTP, HTTP,
    /// UPnP and others) as JSON or text for recognition.
    /// </summary>
    private static readonly IRecognitionManager RecognitionManager =
        DiContainer.GetInstance<IRecognitionManager>();

    /// <summary>
    /// Receives the asset for recognition, early once a MAC is known and again before saving, and
    /// can replace asset fields from the recognition result.
    /// </summary>
    private static readonly IScannedAssetRecognitionManager AssetRecognitionManager =
        DiContainer.GetInstance<IScannedAssetRecognitionManager>();

    /// <summary>
    /// Writes change-log entries for new and changed rows of tblAssets and tblAssetCustom; for
    /// changed rows it receives the save as a deferred action.
    /// </summary>
    private static readonly IAssetChangeTracker AssetChangeTracker =
        DiContainer.GetInstance<IAssetChangeTracker>();

    /// <summary>
    /// Saves the credentials tried and used during the scan, once per ScanAssetByIp call, near its
    /// end.
    /// </summary>
    private static readonly IScannedCredentialsManager ScannedCredentialsManager =
        DiContainer.GetInstance<IScannedCredentialsManager>();

    /// <summary>
    /// Decides before any save whether the asset is a duplicate; its result can stop the save or
    /// widen the lookup to an existing AssetID.
    /// </summary>
    private static readonly IDuplicateChecker DuplicateChecker = DiContainer.GetInstance<IDuplicateChecker>();
    /// <summary>
    /// IsUplink decides per SNMP interface whether its connected MAC addresses are recorded, and
    /// fills the Uplink column.
    /// </summary>
    private static readonly ISnmpInterfaceManager SnmpInterfaceManager =
        DiContainer.GetInstance<ISnmpInterfaceManager>();
    /// <summary>
    /// Looks up the scanning server record by name; SaveSNMPInfo needs it for the uplink decision.
    /// </summary>
    private static readonly IAsServerManager AsServerManager = DiContainer.GetInstance<IAsServerManager>();

    /// <summary>
    /// Used only to remove an asset's MAC address rows on a first scan of assets created by IP or
    /// Windows scanning.
    /// </summary>
    private static readonly IAssetMacAddressManager AssetMacAddressManager  =
        DiContainer.GetInstance<IAssetMacAddressManager>();

    /// <summary>
    /// Returns the management MAC for an asset ID and IP, which SaveMacAddresses puts first and
    /// writes into tblAssets.mac.
    /// </summary>
    private static readonly IAssetNetworkManager AssetNetworkManager  =
        DiContainer.GetInstance<IAssetNetworkManager>();
    
    /// <summary>
    /// Exact OID strings for which IsOidPatternValid returns true; matching is whole-string after
    /// trimming, so a longer OID that only starts with one of these entries does not match.
    /// </summary>
    private static readonly string[] SpecialSnmpOidsLikeLinux = { "1.3.6.1.4.1.8072.3.2.1", "1.3.6.1.4.1.8072.3.2.2", "1.3.6.1.4.1.8072.3.2.3", "1.3.6.1.4.1.8072.3.2.4", "1.3.6.1.4.1.8072.3.2.5", "1.3.6.1.4.1.8072.3.2.6", "1.3.6.1.4.1.8072.3.2.7", "1.3.6.1.4.1.8072.3.2.8", "1.3.6.1.4.1.8072.3.2.9", "1.3.6.1.4.1.8072.3.2.10", "1.3.6.1.4.1.8072.3.2.11", "1.3.6.1.4.1.8072.3.2.12", "1.3.6.1.4.1.8072.3.2.14", "1.3.6.1.4.1.8072.3.2.15", "1.3.6.1.4.1.8072.3.2.16", "1.3.6.1.4.1.11.2.3.2.1", "1.3.6.1.4.1.11.2.3.2.2", "1.3.6.1.4.1.11.2.3.2.3", "1.3.6.1.4.1.11.2.3.2.4", "1.3.6.1.4.1.11.2.3.2.5", "1.3.6.1.4.1.11.2.3.2.6", "1.3.6.1.4.1.2.3.1.2.1", "1.3.6.1.4.1.2.3.1.2.1.1.2", "1.3.6.1.4.1.2.3.1.2.1.1.3"};

    /// <summary>
    /// Maps exact OID strings to asset types; the key must equal the whole OID string.
    /// </summary>
    private static readonly Dictionary<string, AssetTypes> SnmpOidAssetTypeMapping = new Dictionary<string, AssetTypes>
    {
        { "1.3.6.1.4.1.8072.3.2.1", AssetTypes.Unix },
        { "1.3.6.1.4.1.8072.3.2.2", AssetTypes.Unix },
        { "1.3.6.1.4.1.8072.3.2.3", AssetTypes.Unix },
        { "1.3.6.1.4.1.8072.3.2.4", AssetTypes.Unix },
        { "1.3.6.1.4.1.8072.3.2.5", AssetTypes.Unix },
        { "1.3.6.1.4.1.8072.3.2.6", AssetTypes.Unix },
        { "1.3.6.1.4.1.8072.3.2.7", AssetTypes.Unix },
        { "1.3.6.1.4.1.8072.3.2.8", AssetTypes.Unix },
        { "1.3.6.1.4.1.8072.3.2.9",AssetTypes.Unix },
        { "1.3.6.1.4.1.8072.3.2.10",AssetTypes.Linux },
        { "1.3.6.1.4.1.8072.3.2.11",AssetTypes.Unix },
        { "1.3.6.1.4.1.8072.3.2.12",AssetTypes.Unix },
        { "1.3.6.1.4.1.8072.3.2.13",AssetTypes.Windows },
        { "1.3.6.1.4.1.8072.3.2.14",AssetTypes.Unix },
        { "1.3.6.1.4.1.8072.3.2.15",AssetTypes.Unix },
        { "1.3.6.1.4.1.8072.3.2.16",AssetTypes.Mac },
        { "1.3.6.1.4.1.8072.3.2.255",AssetTypes.NoType }
    };

    /// <summary>
    /// Bit flags returned by FtpChecked; both bits can be set together (value 3), and
    /// CheckPortInformation tests each bit with a mask to force the FTP or SMTP probe.
    /// </summary>
    [Flags]
    private enum FtpSmtp
    {
        None = 0,
        FTP = 1,
        SMTP = 2
    }

    /// <summary>
    /// Runs the whole scan for one asset and returns nothing; results live on the asset and in the
    /// database. A null asset returns at once. The stages run in a fixed order because later ones
    /// read flags set by earlier ones: port results, MAC, credentials, isWindows, SNMP, ObjectID
    /// and AssetType.
    /// </summary>
    public static void ScanAssetByIp(ScanningAsset asset, IScanConfig dbCon, IDateTimeService now)
    {
        if (asset == null)
        {
            return;
        }

        // The first connection serves only the asset limit check and the server lookup; the using
        // blocks dispose it before any network probing starts.
        using (var db = DB.Instance.NewDbConnection(LineNumber.Get(), "ScanOnIP", DbLogging.GetFileName()))
        {
            DB.Instance.OpenConn(db);
            // When the licence limit is already reached, the scan entry for this IP is removed and
            // nothing is probed or saved.
            if (dbCon.IsOverAssetLimit(db))
            {
                ScanProgressManager.DeleteScan(asset.IpAddress);
                return;
            }

            using (var dataContext = DbContextFactory.Create(db, LineNumber.Get(), "ScanOnIP", DbLogging.GetFileName()))
            {
                // The returned server record is not kept here.
                AsServerManager.GetAsServerByName(dbCon.ThisServer, dataContext);
            }
        }

        #region Initial port scan

        Logger.LogSection(LogSection.IPScan, LogLevel.Normal, asset, "Starting IP scan");
        Logger.LogSection(LogSection.ScanningTroubleshooting, LogLevel.Normal, asset, "Starting IP scan");
        // Records which source last changed an asset field; GetSnmpInformation adds SerialNumber
        // entries, and the dictionary reaches UpdateAssetRecord, where it controls the change log
        // and whether SerialNumberScanned is written.
        var specialAssetInfo = new Dictionary<AssetField, AssetChangeSource>();

        // Starting from NoType matters because many later stages run only while AssetType is still
        // NoType, and DetermineAssetType is the fallback for that case.
        asset.AssetType = AssetTypes.NoType;
        // A SipPort of zero or less becomes 5060; the value is used in both wider port scans and
        // in the SIP phone check of DetermineAssetType.
        if (asset.SipPort <= 0)
        {
            asset.SipPort = 5060;
        }

        // Each scan gets a new PortScanner bound to this IP and the ping timeout; OpenPortScan
        // reads the 135, 139 and 445 results gathered here.
        asset.PortScanner = new PrineMex.Utilities.IpScanning.PortScanner(asset.IpAddress,
            asset.PingTimeoutSeconds);
        asset.PortScanner.ScanOpenPortTCP(135, 139, 445);

        // Get MAC Address for same subnet addresses
        if (string.IsNullOrWhiteSpace(asset.Mac))
        {
            // When no MAC is set yet, the lookup runs a first time; if it reports an ARP result
            // but asset.Mac is still blank, the wide port scan runs and the lookup is repeated
            // with its last argument set to true.
            var mac = MacAddressHelper.GetMacAddress(IPAddress.Parse(asset.IpAddress), out var isArp, 3, false);
            // AddFirst puts the looked-up value at the head of MacAddresses, ahead of MACs added
            // later with AddLast by NetBIOS or ESXi data.
            asset.MacAddresses.AddFirst(mac);
            Logger.LogSection(LogSection.IPScan, LogLevel.Normal,
                asset, $"Set Mac Addr to {mac}");

            if (isArp && string.IsNullOrWhiteSpace(asset.Mac))
            {
                // This port list includes SSH (the configured SshPort, or 22 when it is zero or
                // less), telnet 23, SMTP 25, the HTTP ports, 9100 and the SIP port, so later
                // stages can test them with CheckOpenPortTcp.
                asset.PortScanner.ScanOpenPortTCP(
                    135, 139, 445, 21,
                    asset.SshPort <= 0 ? 22 : asset.SshPort,
                    23,25, 80, 443, 8080, 8443, 8008, 62078, asset.SipPort, 9100
                );
                mac = MacAddressHelper.GetMacAddress(IPAddress.Parse(asset.IpAddress), out isArp, 3, true);
                asset.MacAddresses.AddFirst(mac);
            }
            // SameSubnet is true only when a MAC ended up known; GetVmWareInformation later stores
            // the working credential under the MAC when this is true, and under the IP otherwise.
            asset.SameSubnet = !string.IsNullOrWhiteSpace(asset.Mac);

            Logger.LogSection(LogSection.Discovery, LogLevel.Normal, asset, "ARP result: " + asset.Mac); 
        }
        Logger.LogSection(LogSection.IPScan, LogLevel.Normal,
            asset, string.Format("Asset on same subnet as scan server: {0}", asset.SameSubnet));

        // Get Manufacturer from the Mac Address
        if (!string.IsNullOrWhiteSpace(asset.Mac))
        {
            // With a MAC known, the manufacturer is derived from it and the asset goes to
            // recognition before any protocol probes have run.
            asset.Manufacturer = MacAddressHelper.GetManufacturerFromMac(asset.Mac, dbCon);
            Logger.LogSection(LogSection.Discovery, LogLevel.Normal, asset, "MAC manufacturer: " + asset.Mac);

            AssetRecognitionManager.SendToRecognition(asset);
        }

        // Credentials are collected for both IP and MAC before any probe, because OpenPortScan,
        // SNMP, SSH and VMware all read asset.Credentials.
        asset.Credentials.AddAll(dbCon.CredentialManager.GetAllCredentialsForIp(asset.IpAddress, asset.Mac));

        // OpenPortScan gives the first Windows verdict; the stages below can still change it.
        var isWindows = OpenPortScan(asset);

        #endregion

        // This second connection and data context serve the rest of the scan; the connection is
        // opened after the context is created and closed explicitly near the end of the block.
        using (var dbConnection = DB.Instance.NewDbConnection(LineNumber.Get(), "ScanOnIP", DbLogging.GetFileName()))
        {
            using (var dataContext = DbContextFactory.Create(dbConnection, LineNumber.Get(), "ScanOnIP", DbLogging.GetFileName()))
            {
                DB.Instance.OpenConn(dbConnection);

                // NetBIOS name data is sent to recognition only when OpenPortScan or Nbtstat found
                // a NetBIOS name.
                if (!string.IsNullOrWhiteSpace(asset.NetbiosName))
                {
                    var netbios = new NetbiosData()
                    {
                        HostName = asset.Hostname,
                        NameInDomain = asset.NetbiosName
                    };
                    RecognitionManager.UpdateDeviceData(asset, CaptureProtocol.Netbios,
                        JsonConvert.SerializeObject(netbios), dataContext);
                }

                // Records whether the first SNMP pass ran; the retry after saving passes it on as
                // snmpScannedBefore.
                var snmpScanned = false;

                // The first SNMP pass runs only for non-Windows assets; the lambda writes the
                // captured isWindows, so an SNMP reply that reports Windows switches the rest of
                // the scan to the Windows path.
                if (!isWindows)
                {
                    GetSnmpInformation(asset, specialAssetInfo, AssetChangeSource.AgentAddress,
                        () => isWindows = ScanSnmp(asset, dbConnection, dataContext, false, false, false));

                    snmpScanned = true;

                    if (asset.SnmpInfo != null)
                    {
                        RecognitionManager.UpdateDeviceData(asset, CaptureProtocol.Snmp,
                            JsonConvert.SerializeObject(asset.SnmpInfo), dataContext);
                    }
                }

                // CheckPortInformation can switch isWindows both ways: an FTP or SMTP header that
                // reports a Windows service sets it, and an SMTP header matching the HP-UX or iLO
                // texts clears it.
                isWindows = CheckPortInformation(asset, isWindows, dbConnection, dbCon, dataContext);

                // VMware probing runs only when an earlier stage, such as the HTTP detection, has
                // already typed the asset as VMware or vCenter.
                if (asset.AssetType == AssetTypes.VMware ||
                    asset.AssetType == AssetTypes.vCenter)
                {
                    GetVmWareInformation(asset, dbCon);
                }

                // Any non-empty ObjectID marks the asset as answering SNMP; the SNMP script runs
                // only when the OID is not one of the placeholders or the single OID that
                // IsOidCommon accepts.
                if (asset.ObjectID != string.Empty)
                {
                    if (!IsOidCommon(asset.ObjectID)) MacAddressHelper.ExecuteSnmpScript(asset.ObjectID, asset);
                    asset.SNMP = true;
                }

                // ScanSsh runs after the SNMP and port checks because its decision uses SNMP,
                // IsCisco, AssetType, IsPrinter and ObjectID.
                ScanSsh(asset, isWindows, dbConnection);

                if (!string.IsNullOrWhiteSpace(asset.SSHServer))
                {
                    RecognitionManager.UpdateDeviceData(asset, CaptureProtocol.RawSSH, asset.SSHServer, dataContext);
                }

                // The telnet banner is read only when port 23 was found open by one of the wider
                // port scans, and at most 2000 characters are stored.
                if (asset.PortScanner.CheckOpenPortTcp(23))
                {
                    var telnetBanner = PrineMex.IpScanning.Protocols.Telnet.GetTelnetBanner(asset.IpAddress, 23);
                    if (!string.IsNullOrWhiteSpace(telnetBanner))
                    {
                        RecognitionManager.UpdateDeviceData(asset, CaptureProtocol.TelnetBanner,
                            MyStrings.Left(telnetBanner, 2000), dataContext);
                    }
                }

                Logger.LogSection(LogSection.IPScan, LogLevel.Normal, asset,
                    "Starting manufacturer scan");
                // Covers a MAC that became known after the first manufacturer lookup, for example
                // one taken from Nbtstat.
                if (!string.IsNullOrWhiteSpace(asset.Mac) && string.IsNullOrWhiteSpace(asset.Manufacturer))
                {
                    asset.Manufacturer = MacAddressHelper.GetManufacturerFromMac(asset.Mac, dbCon);
                }

                #region try another way if snmp and /or windows are not beeing used
                // Because && binds tighter than ||, this reads as (Windows without a domain) or
                // (not Windows and still NoType); a host record found this way forces the Windows
                // path.
                if (isWindows && string.IsNullOrWhiteSpace(asset.Domain) ||
                    !isWindows && asset.AssetType == AssetTypes.NoType)
                {
                    if (MacAddressHelper.ScanForHostRecord(asset, dbConnection, dbCon, DB.Instance))
                        isWindows = true;
                }

                #endregion

                // DNS-SD results are tagged as DnsSd in specialAssetInfo when they change the
                // serial number.
                if (!isWindows)
                {
                    Logger.LogSection(LogSection.IPScan, LogLevel.Normal, asset, "Starting DnsSd scan");
                    GetSnmpInformation(asset, specialAssetInfo, AssetChangeSource.DnsSd, () => BonjourAssetScanner.ScanBonjour(asset, dbCon));
                    Logger.LogSection(LogSection.IPScan, LogLevel.Normal, asset, "Asset type is now " + asset.AssetType);

                    if (!asset.DnsSdServices.IsNullOrEmpty())
                    {
                        RecognitionManager.UpdateDeviceData(asset, CaptureProtocol.DnsSd,
                            JsonConvert.SerializeObject(asset.DnsSdServices), dataContext);
                    }
                }

                // upnpFound is set by reference inside ScanUpnp; the SSDP step below runs only
                // when it stays false.
                var upnpFound = false;
                if (!isWindows)
                {
                    Logger.LogSection(LogSection.IPScan, LogLevel.Normal, asset, "Starting UPNP scan");
                    GetSnmpInformation(asset, specialAssetInfo, AssetChangeSource.Upnp, () => UpnpScanner.ScanUpnp(asset, dbCon, SsdpDiscovery, ref upnpFound));
                    Logger.LogSection(LogSection.IPScan, LogLevel.Normal, asset, "Asset type is now " + asset.AssetType);

                    if (upnpFound && asset.UpnpInfo != null)
                    {
                        RecognitionManager.UpdateDeviceData(asset, CaptureProtocol.Upnp,
                            JsonConvert.SerializeObject(asset.UpnpInfo), dataContext);
                    }
                }

                if (!isWindows && !upnpFound)
                {
                    Logger.LogSection(LogSection.IPScan, LogLevel.Normal, asset, "Starting SSDP scan");
                    // SSDP results are tagged with the same Upnp source as the UPnP scan.
                    GetSnmpInformation(asset, specialAssetInfo, AssetChangeSource.Upnp, () => SsdpDiscovery.CheckSsdp(asset));
                    Logger.LogSection(LogSection.IPScan, LogLevel.Normal, asset, "Asset type is now " + asset.AssetType);

                    if (asset.UpnpInfo != null)
                    {
                        RecognitionManager.UpdateDeviceData(asset, CaptureProtocol.Upnp,
                            JsonConvert.SerializeObject(asset.UpnpInfo), dataContext);
                    }
                }

                if (!isWindows)
                {
                    // The hardware check runs when SNMP was not used or the type is still unknown,
                    // since an SNMP reply with a known type needs no further guessing.
                    if ((!asset.SNMP || asset.AssetType == AssetTypes.NoType))
                    {
                        Logger.LogSection(LogSection.IPScan, LogLevel.Normal, asset, "Starting hardware scan");
                        PrineMex.IpScanning.Hardware.Hardware.CheckSpecialHardware(asset, dbCon, now);
                        Logger.LogSection(LogSection.IPScan, LogLevel.Normal, asset, "Asset type is now " + asset.AssetType);
                    }

                    Logger.LogSection(LogSection.IPScan, LogLevel.Normal, asset, "Starting final checks");

                    if (asset.AssetType == AssetTypes.Chromecast)
                    {
                        ChromecastDetector.TryIdentifyChromecast(asset);
                    }

                    // DetermineAssetType applies its ordered rules only when every earlier stage
                    // left the type unknown.
                    if (asset.AssetType == AssetTypes.NoType)
                    {
                        DetermineAssetType(asset, dbCon, now);
                    }

                    // An asset with no model, not Cisco and with an HTTP server banner uses that
                    // banner as its model.
                    if (string.IsNullOrWhiteSpace(asset.Model) && !asset.IsCisco && !string.IsNullOrWhiteSpace(asset.HttpServer)) asset.Model = asset.HttpServer;
                }

                // Passing Length − 7 as the length cuts off the seven-character ".local." suffix,
                // so "printer.local." becomes "printer".
                if (!string.IsNullOrWhiteSpace(asset.AssetName) && asset.AssetName.EndsWith(".local."))
                {
                    asset.AssetName = MyStrings.Mid(asset.AssetName, 0, asset.AssetName.Length - 7);
                }

                // Try to find Windows asset for all networks 
                if (!isWindows && asset.AssetType == AssetTypes.NoType && !string.IsNullOrEmpty(asset.Domain) &&
                    !string.IsNullOrEmpty(asset.AssetName))
                {
                    // With && binding tighter than ||, this accepts TTL 64 to 128 inclusive or TTL
                    // 0: TTL 128 and 0 pass, TTL 255 does not. The Windows switch also needs the
                    // DoFinalWindowsCheck setting to be "1".
                    if (asset.PingTTL >= 64 && asset.PingTTL <= 128 || asset.PingTTL == 0)
                    {
                        if (ConfigurationManager.AppSettings["DoFinalWindowsCheck"] == "1")
                            isWindows = true;
                    }
                }

                if (!isWindows)
                {
                    // ResolveAssetName always returns a non-empty name for the non-Windows path,
                    // falling back to text built from the IP address.
                    asset.AssetName = ResolveAssetName(asset);
                    if (asset.IsCisco && string.IsNullOrWhiteSpace(asset.ObjectID))
                    {
                        asset.AssetErrors.Add(new AssetError
                            { Errortype = AssetErrorType.CiscoDetectedButNoOid, ErrorText = Constants.SnmpCiscoErrorMessage});
                    }
                    asset.AssetUnique = asset.IpAddress + "\\" + dbCon.SiteId;
                    Logger.LogSection(LogSection.IPScan, LogLevel.Normal, asset, "Starting update");
                    asset.DNSName = DnsNameHelper.GetDnsName(asset);

                    // A failure in recognition is logged and swallowed, so the asset can still be
                    // saved with the fields it already has.
                    try
                    {
                        SendAssetToRecognitionAndReplaceSpecialFields(asset, specialAssetInfo);
                    }
                    catch (Exception ex)
                    {
                        Logger.LogSection(LogSection.UnknownException, LogLevel.Error, ex.GetInnermostException());
                    }

                    // The asset is saved only when something identifies it: a type, MAC, DNS name,
                    // manufacturer, model, or saving of pinged IPs with pinging enabled. Otherwise
                    // only a skip is logged.
                    if (asset.AssetType != AssetTypes.NoType || 
                        !string.IsNullOrWhiteSpace(asset.Mac) || 
                        !string.IsNullOrWhiteSpace(asset.DNSName) ||
                        !string.IsNullOrWhiteSpace(asset.Manufacturer) || 
                        !string.IsNullOrWhiteSpace(asset.Model) ||
                        asset.SavePingedIP && !asset.DontPing)
                    {
                        // An asset saved with no type at all is stored as Device.
                        if (asset.AssetType == AssetTypes.NoType)
                            asset.AssetType = AssetTypes.Device;
                        UpdateAssetRecord(asset, dbConnection, now, false, false, specialAssetInfo);

                        // in some cases SNMP failed but asset errors for SNMP are not regenerated since no error code was found. Reuse existing asset error.
                        if (asset.AssetErrors.All(a => a.ErrorText != Constants.SnmpErrorMessage))
                        {
                            // The second SNMP call passes isRetry as true and runs after
                            // UpdateAssetRecord, so the scanner has the saved record by then.
                            GetSnmpInformation(asset, specialAssetInfo, AssetChangeSource.AgentAddress, () => ScanSnmp(asset, dbConnection, dataContext, isWindows, true, snmpScanned));

                            if (asset.SnmpInfo != null)
                            {
                                RecognitionManager.UpdateDeviceData(asset, CaptureProtocol.Snmp,
                                    JsonConvert.SerializeObject(asset.SnmpInfo), dataContext); 
                            }
                        }
                    }
                    else if (!asset.DontPing)
                    {
                        Logger.LogSection(LogSection.ScanningStopped, LogLevel.Normal, asset, "Skipping: ping ok, no open ports");
                        DbLogging.LogToDB(ScanningErrorType.Scanning, asset.IpAddress + " Ping OK, no open ports", dbCon.ThisServer);
                    }
                    else
                    {
                        Logger.LogSection(LogSection.ScanningStopped, LogLevel.Normal, asset, "Skipping unknown device");
                    }
                }
                else
                {
                    // A key still starting with "IP" is rebuilt as Domain\AssetName\SiteId once a
                    // name is known, so the Windows queue works with a name-based key.
                    if (asset.AssetUnique.StartsWith("IP") && !string.IsNullOrWhiteSpace(asset.AssetName))
                    {
                        asset.AssetUnique = asset.Domain + "\\" + asset.AssetName + "\\" +
                                            ServiceStart.ScanConfig.SiteId;
                    }
                    Logger.LogSection(LogSection.IPScan, LogLevel.Normal, asset, "Handing off to Windows scanning");
                    SendAssetToRecognitionAndReplaceSpecialFields(asset, specialAssetInfo);
                    TryAddComputerToWindowsQueue(asset, dbCon, dbConnection, now, specialAssetInfo);
                }

                // SMB OS data is read whenever port 139 was open, on both the Windows and
                // non-Windows paths; the NetBIOS name is preferred over the DNS name for the
                // probe.
                if (asset.Port139Open)
                {
                    var smbData =
                        SmbProbe.GetSmbOsInformation(IPAddress.Parse(asset.IpAddress),
                            asset.NetbiosName ?? asset.DNSName);
                    if (smbData != null && smbData.Count > 0)
                    {
                        var smb = new SmbData();
                        // Only the NativeOs and NativeLm keys are copied; any other keys in the
                        // SMB reply are ignored.
                        if (smbData.TryGetValue("NativeOs", out var nativeOs))
                        {
                            smb.NativeOs = nativeOs;
                        }
                        if (smbData.TryGetValue("NativeLm", out var nativeLM))
                        {
                            smb.NativeLM = nativeLM;
                        }

                        RecognitionManager.UpdateDeviceData(asset, CaptureProtocol.Smb,
                            JsonConvert.SerializeObject(smb), dataContext);
                    }
                }

                // XenServer assets get the management API scan; assets that stayed NoType are
                // marked as tried for the Citrix pool.
                if (asset.AssetType == AssetTypes.XenServer)
                {
                    ScanXenServer(asset, dbCon);
                }
                else if (asset.AssetType == AssetTypes.NoType)
                {
                    CitrixScanning.SetPoolLastTried(asset.IpAddress, dataContext);
                }
                // The list of checked open ports is stored on every path, under the UdpProbe
                // capture protocol.
                RecognitionManager.UpdateDeviceData(asset, CaptureProtocol.UdpProbe, JsonConvert.SerializeObject(asset.PortScanner.GetCheckedOpenPorts()), dataContext);

                ScannedCredentialsManager.SaveScannedCredentials(asset, dbConnection);

                // Credential fingerprints are captured for both the Unix and Windows protocols
                // whenever SSH was flagged, using the asset ID known by this point.
                if (asset.SSH)
                {
                    ScanCredentialFingerprint(asset, dbConnection, CaptureProtocol.Unix);
                    ScanCredentialFingerprint(asset, dbConnection, CaptureProtocol.Windows);
                }

                DB.Instance.CloseConn(dbConnection);
            }
        }

        Logger.LogSection(LogSection.IPScan, LogLevel.Normal, asset, "Ending IP scan");
        Logger.LogSection(LogSection.ScanningTroubleshooting, LogLevel.Normal, asset, "Ending IP scan");
        // MyPrinterInfo and HardDisks are cleared only after UpdateAssetRecord has read them; code
        // that reads the asset after this method returns sees null in both.
        asset.MyPrinterInfo = null;
        asset.HardDisks = null;
    }

    private static void SendAssetToRecognitionAndReplaceSpecialFields(IScanningAsset asset, Dictionary<AssetField, AssetChangeSource> specialAssetInfo)
    {
        // Recognition runs first so that ReplaceFieldsFromRecognition can act on its result;
        // TryAddComputerToWindowsQueue later reads specialAssetInfo for an AssetName entry whose
        // source is Recognition.
        AssetRecognitionManager.SendToRecognition(asset);
        AssetRecognitionManager.ReplaceFieldsFromRecognition(asset, specialAssetInfo);
    }

    private static void GetSnmpInformation(ScanningAsset asset, Dictionary<AssetField, AssetChangeSource> specialAssetInfo, AssetChangeSource source, Action snmpCall)
    {
        // Wraps any probe, not only SNMP: it snapshots SerialNumber, runs the action and compares.
        // If the value changed, including null to a value, the source is written over any earlier
        // entry, so the last probe to change the serial wins. Example: SNMP sets "ABC" and the
        // entry becomes AgentAddress; a later UPnP result "XYZ" replaces it with Upnp.
        var oldSerialNumber = asset.SerialNumber;
        snmpCall();
        if (asset.SerialNumber != oldSerialNumber)
        {
            specialAssetInfo[AssetField.SerialNumber] = source;
        }
    }

    private static void ScanXenServer(IScanningAsset asset, IScanConfig dbCon)
    {
        // Without access to licensed features the Xen scan is skipped with only a log entry; with
        // access, an excluded CitrixPool asset type also skips it.
        if (dbCon.LicenseCache.License.HasAccessToFeatures())
        {
            if (dbCon.TsysAssetTypeExclude.GetData((int)AssetTypes.CitrixPool) != null)
            {
                Logger.LogSection(LogSection.ScanningStopped, LogLevel.Normal, asset, "Skipping Xen Management API scan: Citrix Pool asset type excluded");
                return;
            }

            Logger.LogSection(LogSection.IPScan, LogLevel.Normal, asset, "Starting Xen Management API scan");
            // Uses the asset's collected credentials; any results are written to the asset by the
            // call.
            CitrixScanning.ScanXenserver(asset, asset.Credentials);
            return;
        }

        Logger.LogSection(LogSection.Licensing, LogLevel.Normal, asset, "Skipping Xen Management API scan due to outdated unlimited asset license...");
    }

    private static bool TryAddComputerToWindowsQueue(ScanningAsset asset, IScanConfig dbCon, IDbConnection db, IDateTimeService now, Dictionary<AssetField, AssetChangeSource> specialAssetInfo)
    {
        // Returns whether the asset was queued; an exception at any point is logged and the value
        // reached so far is returned.
        var addToQueue = false;
        try
        {
            if (!asset.IPIgnoreWindows)
            {
                // Queue reason 1: the asset name equals this scan server's name, compared without
                // case, or the domain is anything other than an empty string.
                if (string.Equals(asset.AssetName, dbCon.ThisServer, StringComparison.InvariantCultureIgnoreCase) || asset.Domain != string.Empty)
                {
                    addToQueue = true;
                    Logger.LogSection(LogSection.WindowsDetection, LogLevel.Normal, asset, "Adding to queue (1) during update windows");
                }

                if (!addToQueue)
                {
                    if (asset.Port135Open)
                    {
                        // Queue reason 2: with a usable RPC port, a WMI access check may fill the
                        // domain.
                        ComputerScanning.CheckWMIAccessIP(asset, scanningAsset => ComputerScanning.CheckWMIInitialAccessOK(scanningAsset));
                        if (asset.Domain != string.Empty)
                        {
                            addToQueue = true;
                            Logger.LogSection(LogSection.WindowsDetection, LogLevel.Normal, asset, "Found domain " + asset.Domain + ", adding to queue (2) during update windows");
                        }

                        if (!addToQueue && !string.IsNullOrWhiteSpace(asset.Mac))
                        {
                            DB.Instance.OpenConn(db);
                            // Queue reason 3: an existing Windows asset with the same MAC; its
                            // key, name and domain are copied from the first row, so the queued
                            // scan targets that record.
                            using (var table = DB.Instance.ExecuteDataset(db, "SELECT AssetUnique, Domain, AssetName FROM tblAssets WHERE Mac=@mac AND Assettype=@win",
                                       DB.Instance.NewDBParameter("@mac", asset.Mac),
                                       DB.Instance.NewDBParameter("@win", (int)AssetTypes.Windows)))
                            {
                                // The connection is closed right after the query, inside the using
                                // block, before the rows are read.
                                DB.Instance.CloseConn(db);
                                if (table.Rows.Count > 0)
                                {
                                    addToQueue = true;
                                    asset.AssetUnique = table.Rows[0]["AssetUnique"] as string;
                                    asset.AssetName = table.Rows[0]["AssetName"] as string;
                                    asset.Domain = table.Rows[0]["Domain"] as string;
                                    Logger.LogSection(LogSection.WindowsDetection, LogLevel.Normal, asset, "Found existing Windows asset, adding to queue (3) during update windows");
                                }
                            }
                        }
                    }
                    else
                    {
                        Logger.LogSection(LogSection.WindowsDetection, LogLevel.Normal, asset, "Port 135 closed, logging RPC error during update windows");
                        // A closed or unusable RPC port is stored as an RpcUnavailable error whose
                        // text is the IP address.
                        asset.AssetErrors.Add(new AssetError { Errortype = AssetErrorType.RpcUnavailable, ErrorText = asset.IpAddress });
                    }
                }

                if (!addToQueue)
                {
                    Logger.LogSection(LogSection.WindowsDetection, LogLevel.Normal, asset, "Could not connect, save unknown asset during update windows");
                    // The type is reset to NoType unless recognition supplied the asset name,
                    // because none of the Windows checks succeeded.
                    if (!specialAssetInfo.Any(i => i.Key == AssetField.AssetName && i.Value == AssetChangeSource.Recognition))
                    {
                        asset.AssetType = AssetTypes.NoType;
                    }

                    // Name fallback order: Hostname, then the DNS name, then the IP address
                    // itself; the key becomes IP\SiteId, as on the non-Windows path.
                    asset.AssetName = asset.Hostname;
                    asset.AssetUnique = asset.IpAddress + "\\" + dbCon.SiteId;
                    if (string.IsNullOrWhiteSpace(asset.Model) && !string.IsNullOrWhiteSpace(asset.HttpServer))
                    {
                        asset.Model = asset.HttpServer;
                    }

                    if (string.IsNullOrWhiteSpace(asset.AssetName))
                    {
                        asset.DNSName = DnsNameHelper.GetDnsName(asset);
                        asset.AssetName = asset.DNSName;
                    }

                    if (string.IsNullOrWhiteSpace(asset.AssetName))
                    {
                        asset.AssetName = asset.IpAddress;
                    }

                    asset.DNSName = DnsNameHelper.GetDnsName(asset);
                    // Saved with a null specialAssetInfo, so UpdateAssetRecord treats the serial
                    // number as not coming from recognition and writes SerialNumberScanned.
                    UpdateAssetRecord(asset, db, now, false, false, null);
                }
            }
            else
            {
                Logger.LogSection(LogSection.WindowsDetection, LogLevel.Normal, asset, "Ignoring Windows during update windows");
            }

            // With IPIgnoreKnownWindows set, an asset already in tblAssets under this key is not
            // queued again; a missing row makes ExecuteScalar return null, which counts as 0.
            if (addToQueue && asset.IPIgnoreKnownWindows)
            {
                DB.Instance.OpenConn(db);
                var exists = DB.Instance.ExecuteScalar(db, "SELECT 1 FROM tblAssets WHERE AssetUnique=@AssetUnique",
                    DB.Instance.NewDBParameter("@AssetUnique", asset.AssetUnique));
                DB.Instance.CloseConn(db);
                if ((exists as int?).GetValueOrDefault() > 0)
                {
                    Logger.LogSection(LogSection.WindowsDetection, LogLevel.Normal, asset, "Ignoring known Windows asset during update windows");
                    addToQueue = false;
                }
            }

            if (addToQueue)
            {
                // The Windows type is set only here, after every check has passed, just before the
                // asset enters the queue.
                asset.AssetType = AssetTypes.Windows;
                Logger.LogSection(LogSection.WindowsDetection, LogLevel.Normal, asset, "All checks done, adding to Windows queue during update windows");
                ScanProgressManager.AddComputerToQueue(asset, false);
            }
        }
        catch (Exception ex)
        {
            Logger.Info(ex, "Error during update windows");
        }

        return addToQueue;
    }

    private static void DetermineAssetType(IScanningAsset asset, IScanConfig dbCon, IDateTimeService now)
    {
        // Rules run in a fixed order and the first match returns, so the order decides the type:
        // printer flag, manufacturer, network flag, SIP phone, port 9100, port 139 without SSH,
        // SSH, then HTTP, SMTP, FTP, SNMP, telnet and Apple device checks. An asset that matches
        // nothing stays NoType.
        if (asset.IsPrinter)
        {
            asset.AssetType = AssetTypes.Printer;
            return;
        }

        // The manufacturer must equal "apple computer" exactly, ignoring case; a longer
        // manufacturer string does not match.
        if (string.Equals(asset.Manufacturer, "apple computer", StringComparison.InvariantCultureIgnoreCase))
        {
            asset.AssetType = AssetTypes.Mac;
            return;
        }

        if (asset.IsNetwork)
        {
            asset.AssetType = AssetTypes.Device;
            return;
        }

        if (asset.PortScanner.CheckOpenPortTcp(asset.SipPort))
        {
            // The phone check receives the certificate issuers and WWW-Authenticate headers
            // flattened from every HTTP entry; only a positive identification stops the rules
            // here.
            if (SipPhoneIdentifier.IdentifyPhone(asset, dbCon, now,
                    asset.HttpData.SelectMany(h => h.HttpsCertificateIssuers).ToList(),
                    asset.HttpData.SelectMany(h => h.HttpHeaderWwwAuthenticate).ToList()))
            {
                asset.SIP = true;
                asset.AssetType = AssetTypes.Voip;
                return;
            }
        }

        if (asset.PortScanner.CheckOpenPortTcp(9100))
        {
            // An open port 9100 is enough to type the asset as a printer and set JetDirect.
            asset.JetDirect = true;
            asset.AssetType = AssetTypes.Printer;
            return;
        }

        // Port 139 open with an empty SSH banner is typed as NAS; this rule runs before any HTTP
        // check, so such an asset never becomes WebServer.
        if (asset.Port139Open && asset.SSHServer == string.Empty)
        {
            asset.AssetType = AssetTypes.Nas;
            return;
        }

        if (asset.SSHServer != string.Empty)
        {
            if (asset.ObjectID != string.Empty)
            {
                // Here the SNMP script runs when the OID does not match the Linux-like patterns,
                // the reverse of the IsOidCommon test used earlier in ScanAssetByIp.
                if (!IsOidPatternValid(asset.ObjectID)) MacAddressHelper.ExecuteSnmpScript(asset.ObjectID, asset);
                asset.SNMP = true;
            }

            // Any SSH server on an asset still untyped makes it Linux; the rules after this branch
            // are then skipped.
            if (asset.AssetType == AssetTypes.NoType)
            {
                asset.AssetType = AssetTypes.Linux;
            }
        }
        else
        {
            if (CollectionChecks.HasItems(asset.HttpData))
            {
                asset.AssetType = AssetTypes.WebServer;
                return;
            }

            if (asset.SMTP)
            {
                asset.AssetType = AssetTypes.MailServer;
                return;
            }

            if (asset.FTP)
            {
                asset.AssetType = AssetTypes.FtpServer;
                return;
            }

            if (asset.SNMP)
            {
                asset.AssetType = AssetTypes.Device;
                return;
            }

            if (asset.PortScanner.CheckOpenPortTcp(23))
            {
                asset.AssetType = AssetTypes.Device;
                return;
            }

            // TryIdentifyChromecast is called for its own effect and result; the Apple device
            // check runs only when it returns false.
            if (!ChromecastDetector.TryIdentifyChromecast(asset) && AppleDeviceDetector.IsAppleDevice(asset))
            {
                asset.AssetType = AssetTypes.iDevice;
            }
        }
    }

    private static void ScanSsh(ScanningAsset asset, bool isWindows, IDbConnection db)
    {
        Logger.LogSection(LogSection.IPScan, LogLevel.Normal, asset, "Starting SSH scan");

        // SSH is tried when (not Windows, no SNMP, not Cisco, not VMware or vCenter, not a
        // printer), or the type is Linux, Mac or Unix, or the OID matches the Linux-like patterns
        // or the Dell prefix.
        if (!isWindows && !asset.SNMP && !asset.IsCisco && asset.AssetType != AssetTypes.VMware && asset.AssetType != AssetTypes.vCenter && !asset.IsPrinter ||
            asset.AssetType == AssetTypes.Linux || asset.AssetType == AssetTypes.Mac || asset.AssetType == AssetTypes.Unix ||
            !string.IsNullOrWhiteSpace(asset.ObjectID) && (IsOidPatternValid(asset.ObjectID) || IsDellOid(asset.ObjectID)))
        {
            // The SSH port falls back to 22 when SshPort is zero or less; the NoSsh test runs
            // after this, so a disabled SSH scan is logged from inside the qualifying branch.
            var sshPort = asset.SshPort <= 0 ? 22 : asset.SshPort;
            if (asset.NoSsh)
            {
                Logger.LogSection(LogSection.Ssh, LogLevel.Normal, "Skipping SSH scan for " + asset.IpAddress + ": SSH scan disabled");
                return;
            }

            if (asset.PortScanner.CheckOpenPortTcp(sshPort))
            {
                MacAddressHelper.GetSshInformation(asset, sshPort);
                // A banner containing "cisco" in any case marks the asset as Cisco and stops
                // before any credentials are tried.
                if (!string.IsNullOrWhiteSpace(asset.SSHServer) && asset.SSHServer.ToLowerInvariant().Contains("cisco"))
                {
                    Logger.LogSection(LogSection.Ssh, LogLevel.Normal, "Skipping SSH scan for " + asset.IpAddress + ": detected Cisco network device");
                    asset.IsCisco = true;
                    return;
                }

                // Credential failures are logged with the exception message and do not end the IP
                // scan.
                try
                {
                    MacAddressHelper.ScanSshWithCredentials(asset, db, ServiceStart.ScanConfig.CredentialManager);
                }
                catch (Exception ex)
                {
                    Logger.LogSection(LogSection.Ssh, LogLevel.Normal, "Skipping SSH scan for " + asset.IpAddress + ": " + ex.Message);
                }
            }
            else
            {
                Logger.LogSection(LogSection.Ssh, LogLevel.Normal, string.Format("Skipping SSH scan for {0}: port {1} closed", asset.IpAddress, sshPort));
            }
        }
        else
        {
            // Builds the skip reason from every condition that applies; for example
            // "type=Printer," plus " SNMP," and " printer," trims to "type=Printer, SNMP,
            // printer".
            var reason = "type=" + asset.AssetType + ",";
            if (isWindows) reason += " Windows,";
            if (asset.SNMP) reason += " SNMP,";
            if (asset.IsCisco) reason += " Cisco,";
            if (asset.AssetType == AssetTypes.VMware) reason += " VMware server,";
            if (asset.AssetType == AssetTypes.vCenter) reason += " VMware vCenter,";
            if (asset.IsPrinter) reason += " printer,";
            if (!string.IsNullOrWhiteSpace(asset.ObjectID)) reason += " OID=" + asset.ObjectID + ",";
            reason = reason.Trim(',', ' ');
            Logger.LogSection(LogSection.Ssh, LogLevel.Normal, "Skipping SSH scan for " + asset.IpAddress + ": " + reason);
        }
    }

    public static void ScanCredentialFingerprint(IScanningAsset asset, IDbConnection db, CaptureProtocol protocol)
    {
        // Does nothing unless the credentialed fingerprinting feature toggle is on.
        if (!FeatureTogglesProvider.IsCredentialfullFingerprintingEnabled)
        {
            return;
        }

        try
        {
            // Uses AssetIdNumeric, so it depends on an asset ID set earlier in the scan; nothing
            // is stored when no recognition data comes back.
            var recognitionData = RecognitionManager.GetSystemRecognitionData(asset.AssetIdNumeric, protocol, db);
            if (recognitionData != null)
            {
                // Wraps the caller's connection in a new DatabaseContext for the single
                // UpdateDeviceData call.
                using (var context = new DatabaseContext(db))
                {
                    RecognitionManager.UpdateDeviceData(asset, protocol, JsonConvert.SerializeObject(recognitionData), context);
                }
            }
        }
        catch (Exception ex)
        {
            // Errors are logged at debug level with protocol, key and ID, and never end the scan.
            Logger.DBG(asset, string.Format("Error getting {0} recognition data for asset '{1}' (Id: {2}): {3}", protocol, asset.AssetUnique, asset.AssetIdNumeric, ex.Message));
        }
    }

    private static void GetVmWareInformation(IScanningAsset asset, IScanConfig dbCon)
    {
        Logger.LogSection(LogSection.IPScan, LogLevel.Normal, asset, "Starting VMware scan");
        try
        {
            if (asset.AssetType == AssetTypes.vCenter)
            {
                // A vCenter gets the hostname "VMware " plus its IP before any credential is
                // tried.
                asset.Hostname = "VMware " + asset.IpAddress;
            }

            Exception exception = null;
            var vmWareSuccessful = false;
            // Credentials are tried in list order and the loop stops at the first success;
            // exception holds the last failure and feeds the error summary after the loop.
            var credentials = asset.Credentials.Get(CredentialFamily.Vmware);
            for (int i = 0; i < credentials.Count; i++)
            {
                var credential = credentials[i];

                // The ESXi path is used for VMware hosts, and also for vCenter when licensed
                // features are unavailable, so the vCenter is then scanned like a host.
                if (asset.AssetType == AssetTypes.VMware ||
                    (asset.AssetType == AssetTypes.vCenter && !dbCon.LicenseCache.License.HasAccessToFeatures()))
                {
                    if (asset.AssetType == AssetTypes.vCenter && !dbCon.LicenseCache.License.HasAccessToFeatures())
                    {
                        Logger.LogSection(LogSection.IPScan, LogLevel.Normal, asset, "Replaced VMware vCenter with VMware ESXi scan due to obsolete unlimited asset license...");
                    }

                    // vCenter credentials are skipped on the ESXi path; if every credential is
                    // skipped, exception stays null and the summary below reports "Unknown error".
                    if (credential.Type == CredentialType.VMwareVCenter)
                    {
                        //not a esxi login
                        continue;
                    }

                    asset.CredentialsTried.Add(credential);
                    MacAddressHelper.ScanEsxi(asset, credential, out exception);
                    // Host data is copied only when the ESXi scan raised no exception and did not
                    // leave the asset as vCenter; missing values become empty strings, and a
                    // missing uptime becomes 0.
                    if (exception == null &&
                        asset.AssetType != AssetTypes.vCenter)
                    {
                        var esxi = asset.Esxi;
                        if (esxi != null)
                        {
                            if (esxi.NetworkDevices != null)
                            {
                                foreach (var vmwareNetwork in esxi.NetworkDevices)
                                {
                                    // Each ESXi network device MAC goes to the end of
                                    // MacAddresses, behind any MAC found by the earlier lookups.
                                    asset.MacAddresses.AddLast(vmwareNetwork.Mac);
                                }
                            }

                            asset.Uptime = esxi.UpTime ?? 0;
                            asset.Hostname = esxi.Hostname ?? string.Empty;
                            asset.Model = esxi.Model ?? string.Empty;
                            asset.Manufacturer = esxi.Vendor ?? string.Empty;
                            asset.SerialNumber = esxi.Serial ?? string.Empty;
                        }
                    }
                }
                else
                {
                    asset.CredentialsTried.Add(credential);
                    MacAddressHelper.ScanVCenter(asset, credential, out exception);
                    if (exception == null)
                    {
                        // On success the vCenter vendor and full product name become the
                        // manufacturer and OS version.
                        var productInfo = asset.VCenter.ProductInfo;
                        if (productInfo != null)
                        {
                            asset.Manufacturer = productInfo.Vendor;
                            asset.OSVersion = productInfo.FullName;
                        }
                    }
                }

                if (exception != null)
                {
                    vmWareSuccessful = false;
                    // Only a SoapException adds an error entry per failed credential; other
                    // exceptions are reported once, after the loop.
                    var soapException = exception as SoapException;
                    if (soapException != null)
                    {
                        var mes = "Soap error when scanning VMware on asset " + asset.AssetUnique +
                                  ". Actor: " + soapException.Actor + ", Code: " + soapException.Code.Name + ", Error: " +
                                  soapException.Message;
                        if (soapException.Detail != null) mes += " XML:\r\n\t" + soapException.Detail.OuterXml;
                        asset.AssetErrors.Add(new AssetError
                        {
                            Errortype = AssetErrorType.VmWareError,
                            ErrorText = string.IsNullOrWhiteSpace(soapException.Message) ? soapException.GetType().Name 
                                : soapException.Message
                        });
                        Logger.DBG(mes);
                    }
                }
                else
                {
                    vmWareSuccessful = true;
                    asset.LoginSucceeded = true;
                    asset.CredentialsUsed.Add(credential);
                    // The working credential is remembered under the MAC when the asset is on the
                    // same subnet, otherwise under the IP.
                    dbCon.CredentialManager.SetCorrectCredentialForIpMacAddress(asset.SameSubnet ? asset.Mac : asset.IpAddress, CredentialFamily.Vmware, credential.Id);
                }
                if (vmWareSuccessful) break;
            }

            // Returns without an error only when a credential succeeded and produced ESXi or
            // vCenter data; a success with both objects null falls through to "Unknown error".
            if (vmWareSuccessful && (asset.Esxi != null || asset.VCenter != null)) return;

            if (credentials.Count == 0)
            {
                var mes = "No Vmware ESXi credentials defined.";
                if (asset.AssetType == AssetTypes.vCenter) mes = "No VCenter credentials defined.";
                asset.AssetErrors.Add(new AssetError
                {
                    Errortype = AssetErrorType.VmWareNoCredential,
                    ErrorText = mes
                });
            }
            else if (exception != null && (exception.Message.ToLowerInvariant().Contains("incorrect user name or password") || exception.Message.ToLowerInvariant().Contains("bad username or password")))
            {
                var mes = "Could not scan VMware ESXi with credentials";
                if (asset.AssetType == AssetTypes.vCenter) mes = "Could not scan VCenter with credentials";

                foreach (var umodel in credentials)
                {
                    // For vCenter only VMwareVCenter credentials are listed, for VMware only
                    // VMwareEsxi ones; other types list all. Example: two matching entries give
                    // "Could not scan VMware ESXi with credentials Lab - root, Prod - admin" after
                    // the last comma is trimmed.
                    if ((asset.AssetType != AssetTypes.vCenter || umodel.Type == CredentialType.VMwareVCenter) &&
                        (asset.AssetType != AssetTypes.VMware || umodel.Type == CredentialType.VMwareEsxi))
                    {
                        mes += " " + umodel.DisplayName + " - " + umodel.Username + ",";
                    }
                }

                asset.AssetErrors.Add(new AssetError
                {
                    Errortype = AssetErrorType.VmWareWrongCredential,
                    ErrorText = mes.Trim(',')
                });
            }
            else if (exception != null)
            {
                asset.AssetErrors.Add(new AssetError
                {
                    Errortype = AssetErrorType.VmWareError,
                    ErrorText = exception.Message
                });
            }
            else
            {
                asset.AssetErrors.Add(new AssetError
                {
                    Errortype = AssetErrorType.VmWareError,
                    ErrorText = "Unknown error"
                });
            }
        }
        catch (Exception ex)
        {
            // Any unexpected error in the VMware stage is logged and the IP scan goes on.
            Logger.DBG(asset, ex, "VMware");
        }
    }

    private static bool CheckPortInformation(IScanningAsset asset, bool isWindows, IDbConnection dbConnection, IScanConfig dbCon, IDbContext dataContext)
    {
        // FtpChecked returns flags for earlier non-Windows assets at this IP without a MAC that
        // stored FTP or SMTP headers; each flag forces that probe even when SNMP or Windows would
        // skip it.
        var duplicates = FtpChecked(asset, dbConnection);

        Logger.LogSection(LogSection.IPScan, LogLevel.Normal, asset, "Starting various scans");

        // Ports 21 and 25 are probed here because the wider port list below runs only for
        // non-Windows assets.
        asset.PortScanner.ScanOpenPortTCP(21, 25);

        // Reads as (not Windows and no SNMP) or a stored FTP header; the flag lets a known FTP
        // header be refreshed on an SNMP device.
        if (!isWindows && !asset.SNMP || (duplicates & FtpSmtp.FTP) == FtpSmtp.FTP)
        {
            if (asset.PortScanner.CheckOpenPortTcp(21))
            {
                asset.FTP = true;
                asset.FtpHeader = asset.PortScanner.GetPortHeader(asset.IpAddress, 21, asset.FtpHeader);
                if (!string.IsNullOrWhiteSpace(asset.FtpHeader))
                {
                    RecognitionManager.UpdateDeviceData(asset, CaptureProtocol.Ftp, asset.FtpHeader, dataContext);
                }

                // A header from the Windows FTP service switches the scan to the Windows path.
                if (asset.FtpHeader.CaseInsensitiveContains("microsoft ftp service"))
                {
                    isWindows = true;
                }

                Logger.LogSection(LogSection.Discovery, LogLevel.Normal, asset, "FTP: " + asset.FtpHeader?.TrimEnd('\0', '\r', '\n'));
            }
            else
            {
                Logger.LogSection(LogSection.Discovery, LogLevel.Normal, asset, "No FTP");
            }
        }
        else
        {
            string logLine = "Skipping FTP";
            if (isWindows) logLine += ", Windows";
            if (asset.SNMP) logLine += ", SNMP";
            if ((duplicates & FtpSmtp.FTP) == FtpSmtp.FTP)
                logLine += ", duplicate with FTP";
            Logger.LogSection(LogSection.Discovery, LogLevel.Normal, asset, logLine);
        }

        // SMTP is probed regardless of isWindows, unless SNMP answered and no SMTP header is
        // stored.
        if (!asset.SNMP || (duplicates & FtpSmtp.SMTP) == FtpSmtp.SMTP)
        {
            if (asset.PortScanner.CheckOpenPortTcp(25))
            {
                asset.SMTP = true;
                asset.SMTPHeader = asset.PortScanner.GetPortHeader(asset.IpAddress, 25, asset.SMTPHeader);
                // Header texts are matched in lowercase: the Windows mail service sets Windows,
                // while the "phne_" and "hp-ux" texts clear it and set Linux or Unix.
                if (asset.SMTPHeader.ToLowerInvariant().Contains("microsoft esmtp mail service"))
                {
                    isWindows = true;
                }
                else if (asset.SMTPHeader.ToLowerInvariant().Contains("phne_"))
                {
                    // An HPE iLO SMTP header
                    isWindows = false;
                    asset.AssetType = AssetTypes.Linux;
                }
                else if (asset.SMTPHeader.ToLowerInvariant().Contains("hp-ux"))
                {
                    // HP-UX
                    isWindows = false;
                    asset.AssetType = AssetTypes.Unix;
                }

                Logger.LogSection(LogSection.Discovery, LogLevel.Normal, asset, "SMTP: " + asset.SMTPHeader?.TrimEnd('\0', '\r', '\n'));
            }
            else
            {
                Logger.LogSection(LogSection.Discovery, LogLevel.Normal, asset, "No SMTP");
            }
        }
        else
        {
            string logLine = "Skipping SMTP";
            if (asset.SNMP) logLine += ", SNMP";
            if ((duplicates & FtpSmtp.SMTP) == FtpSmtp.SMTP)
                logLine += ", duplicate with SMTP";
            Logger.LogSection(LogSection.Discovery, LogLevel.Normal, asset, logLine);
        }

        // The wide port list runs only for non-Windows assets; the HTTP checks below and
        // DetermineAssetType use its results.
        if (!isWindows) asset.PortScanner.ScanOpenPortTCP(21, asset.SshPort <= 0 ? 22 : asset.SshPort, 23, 25, 80, 443, 8080, 8443, 8008, 62078, asset.SipPort, 9100);

        if (isWindows)
        {
            Logger.LogSection(LogSection.Http, LogLevel.Normal, asset, "Skipping HTTP, Windows detected");
        }
        else
        {
            // ScanHttp takes isWindows by reference, so each HTTP probe can change the result for
            // the probes after it.
            HttpAssetDetector.ScanHttp(80, HTTPProtocol.HTTP, asset, dbCon, ref isWindows);
        }

        // HTTPS on 443 is skipped for Windows, Cisco, vCenter and Linux assets.
        if (!isWindows && !asset.IsCisco && asset.AssetType != AssetTypes.vCenter && asset.AssetType != AssetTypes.Linux)
        {
            HttpAssetDetector.ScanHttp(443, HTTPProtocol.HTTPS, asset, dbCon, ref isWindows);
        }
        else
        {
            var sLogline = "Skipping HTTPS";
            if (isWindows) sLogline += ", Windows detected";
            if (asset.IsCisco) sLogline += ", Cisco detected";
            if (asset.AssetType == AssetTypes.VMware) sLogline += ", VMware server detected";
            if (asset.AssetType == AssetTypes.vCenter) sLogline += ", VMware vCenter detected";
            if (asset.AssetType == AssetTypes.Linux) sLogline += ", Linux detected";
            Logger.LogSection(LogSection.Http, LogLevel.Normal, asset, sLogline);
        }

        // Port 8080 is tried only when port 80 produced no HTTP entry, and also not for Windows,
        // Cisco, VMware, vCenter or Linux assets.
        if (!isWindows && !asset.IsCisco && asset.AssetType != AssetTypes.VMware && asset.AssetType != AssetTypes.vCenter && asset.AssetType != AssetTypes.Linux && !asset.HttpData.Any(h => h.HttpProtocol == HTTPProtocol.HTTP))
        {
            HttpAssetDetector.ScanHttp(8080, HTTPProtocol.HTTP, asset, dbCon, ref isWindows);
        }
        else
        {
            var sLogline = "Skipping HTTP 8080";
            if (isWindows) sLogline += ", Windows detected";
            if (asset.IsCisco) sLogline += ", Cisco detected";
            if (asset.AssetType == AssetTypes.VMware) sLogline += ", VMware server detected";
            if (asset.AssetType == AssetTypes.vCenter) sLogline += ", VMware vCenter detected";
            if (asset.AssetType == AssetTypes.Linux) sLogline += ", Linux detected";
            Logger.LogSection(LogSection.Http, LogLevel.Normal, asset, sLogline);
        }

        // Port 8443 is tried only when no HTTPS entry exists yet, under the same exclusions as
        // 8080.
        if (!isWindows && !asset.IsCisco && asset.AssetType != AssetTypes.VMware && asset.AssetType != AssetTypes.vCenter && asset.AssetType != AssetTypes.Linux && !asset.HttpData.Any(h => h.HttpProtocol == HTTPProtocol.HTTPS))
        {
            HttpAssetDetector.ScanHttp(8443, HTTPProtocol.HTTPS, asset, dbCon, ref isWindows);
        }
        else
        {
            var sLogline = "Skipping HTTP 8443";
            if (isWindows) sLogline += ", Windows detected";
            if (asset.IsCisco) sLogline += ", Cisco detected";
            if (asset.AssetType == AssetTypes.VMware) sLogline += ", VMware server detected";
            if (asset.AssetType == AssetTypes.vCenter) sLogline += ", VMware vCenter detected";
            if (asset.AssetType == AssetTypes.Linux) sLogline += ", Linux detected";
            Logger.LogSection(LogSection.Http, LogLevel.Normal, asset, sLogline);
        }

        Logger.LogSection(LogSection.WindowsDetection, LogLevel.Normal, asset, "Port checks done, result: " + (isWindows ? "Windows" : "not Windows"));

        if (CollectionChecks.HasItems(asset.HttpData))
        {
            // The flags come from the protocol of each entry, not the port, so an HTTP answer on
            // 8080 also sets HTTP.
            asset.HTTP = asset.HttpData.Any(h => h.HttpProtocol == HTTPProtocol.HTTP);
            asset.HTTPS = asset.HttpData.Any(h => h.HttpProtocol == HTTPProtocol.HTTPS);
            // The title is the first non-blank one from any entry; the HTTP and HTTPS server
            // banners each come from the first entry of their own protocol, and each falls back to
            // an empty string.
            asset.HttpTitle =
                asset.HttpData.FirstOrDefault(h => !string.IsNullOrWhiteSpace(h.HttpTitle))?.HttpTitle
                ?? string.Empty;
            asset.HttpServer =
                asset.HttpData.FirstOrDefault(h => h.HttpProtocol == HTTPProtocol.HTTP && !string.IsNullOrWhiteSpace(h.HttpServer))?.HttpServer
                ?? string.Empty;
            asset.HttpsServer =
                asset.HttpData.FirstOrDefault(h => h.HttpProtocol == HTTPProtocol.HTTPS && !string.IsNullOrWhiteSpace(h.HttpServer))?.HttpServer
                ?? string.Empty;

            RecognitionManager.UpdateDeviceData(asset, CaptureProtocol.Http,
                JsonConvert.SerializeObject(asset.HttpData), dataContext);
        }

        return isWindows;
    }

    private static bool OpenPortScan(IScanningAsset asset)
    {
        var isWindows = false;

        Logger.LogSection(LogSection.IPScan, LogLevel.Normal, asset, "Starting port scan");

        // Reads the result of the earlier scan of port 135; Port135Open is set only when the RPC
        // bind probe also succeeds.
        var port135Open = asset.PortScanner.CheckOpenPortTcp(135);
        var checkRpcAccess = false;
        if (port135Open)
        {
            checkRpcAccess = MacAddressHelper.CheckRpcBind(asset.IpAddress);
        }

        asset.Port135Open = port135Open && checkRpcAccess;
        Logger.LogSection(LogSection.WindowsDetection, LogLevel.Normal, asset, $"Port 135 {(port135Open ? $"open, RPC probe {(checkRpcAccess ? "successful" : "failed")}" : "closed")}");

        if (asset.Port135Open)
        {
            // With SSH allowed and its port open, the banner is read first: a banner containing
            // "sun" or "hpn" keeps the asset off the Windows path, and any other banner counts as
            // Windows.
            if (!asset.NoSsh)
            {
                //knowledge that this is linux is necessary for the smb scan. First assume linux / mac device and check wether this is correct by scanning ssh
                if (asset.PortScanner.CheckOpenPortTcp(asset.SshPort <= 0 ? 22 : asset.SshPort))
                {
                    MacAddressHelper.GetSshInformation(asset, asset.SshPort <= 0 ? 22 : asset.SshPort);
                    if (string.IsNullOrWhiteSpace(asset.SSHServer) || !asset.SSHServer.ToLowerInvariant().Contains("sun"))
                    {
                        if (!asset.SSHServer.CaseInsensitiveContains("hpn"))
                        {
                            isWindows = true;
                        }
                        else
                        {
                            Logger.LogSection(LogSection.WindowsDetection, LogLevel.Normal, asset, "HP-UX RPC is not Windows, SSH: " + asset.SSHServer);
                        }
                    }
                    else
                    {
                        Logger.LogSection(LogSection.WindowsDetection, LogLevel.Normal, asset, "Sun RPC is not Windows, SSH: " + asset.SSHServer);
                    }
                }
                else
                {
                    // A usable RPC port with SSH closed, or with SSH scanning disabled, is taken
                    // as Windows.
                    isWindows = true;
                }
            }
            else
            {
                isWindows = true;
            }
        }

        asset.Port139Open = asset.PortScanner.CheckOpenPortTcp(139);
        Logger.LogSection(LogSection.WindowsDetection, LogLevel.Normal, asset, "Port 139 " + (asset.Port139Open ? "open" : "closed"));

        asset.Port445Open = asset.PortScanner.CheckOpenPortTcp(445);
        Logger.LogSection(LogSection.WindowsDetection, LogLevel.Normal, asset, "Port 445 " + (asset.Port445Open ? "open" : "closed"));

        if (asset.Port139Open || asset.Port445Open)
        {
            Logger.LogSection(LogSection.WindowsDetection, LogLevel.Normal, asset, "Trying GetNetBiosInfo From Net Api");
            // The Net API query fills the NetBIOS name, domain and OS version when port 139 or 445
            // is open.
            MacAddressHelper.GetNetBiosInfo(asset);
            if (!string.IsNullOrWhiteSpace(asset.NetbiosName))
            {
                Logger.LogSection(LogSection.WindowsDetection, LogLevel.Normal, asset, "Netbios name:" + asset.NetbiosName + ", version: " + asset.VersionMajor + "." + asset.VersionMinor);

                // A major version below 5 but not 0 is not treated as Windows. Example: "4" sets
                // isWindows false and builds a description, while "0" and "6" take the Windows
                // branch, which sets Hostname to Domain\Name.
                if (int.Parse(asset.VersionMajor) < 5 && int.Parse(asset.VersionMajor) != 0)
                {
                    isWindows = false;
                    if (string.IsNullOrWhiteSpace(asset.Description))
                    {
                        asset.Description = asset.NetbiosDomain + @"\" + asset.NetbiosName + " " + asset.VersionMajor + "." + asset.VersionMinor;
                    }

                    asset.Hostname = asset.AssetName;
                    asset.AssetUnique = asset.NetbiosDomain + @"\" + asset.NetbiosName + @"\" + ServiceStart.ScanConfig.SiteId;
                }
                else
                {
                    asset.Hostname = asset.NetbiosDomain + @"\" + asset.NetbiosName;
                    asset.AssetUnique = asset.NetbiosDomain + @"\" + asset.NetbiosName + @"\" + ServiceStart.ScanConfig.SiteId;
                }
            }
            else
            {
                Logger.LogSection(LogSection.WindowsDetection, LogLevel.Normal, asset, "GetNetBiosInfo From Net Api failed");
            }
        }

        //can use the mac from netbios here
        if (string.IsNullOrWhiteSpace(asset.NetbiosName) || string.IsNullOrWhiteSpace(asset.NetbiosDomain) || string.IsNullOrWhiteSpace(asset.Mac))
        {
            Logger.LogSection(LogSection.WindowsDetection, LogLevel.Normal, asset, "Trying Nbtstat");
            var nbtstatInfo = NbtstatProbe.NetbiosProbe(IPAddress.Parse(asset.IpAddress));
            if (nbtstatInfo != null)
            {
                Logger.LogSection(LogSection.WindowsDetection, LogLevel.Normal, asset, "Domain and name from netbios: " + nbtstatInfo.DomainName + @"\" + nbtstatInfo.ComputerName);
                // Names containing control characters are rejected, so a malformed reply cannot
                // overwrite the name or domain.
                if (!String.IsNullOrEmpty(nbtstatInfo.ComputerName) && !nbtstatInfo.ComputerName.Any(char.IsControl))
                {
                    asset.AssetName = nbtstatInfo.ComputerName;
                    asset.NetbiosName = nbtstatInfo.ComputerName;
                }
                if (!String.IsNullOrEmpty(nbtstatInfo.DomainName) && !nbtstatInfo.DomainName.Any(char.IsControl))
                {
                    asset.Domain = nbtstatInfo.DomainName;
                    asset.NetbiosDomain = nbtstatInfo.DomainName;
                }
                var macAddressStr = nbtstatInfo.MacAddress;
                Logger.LogSection(LogSection.WindowsDetection, LogLevel.Normal, asset, "MAC from netbios: " + macAddressStr + " (previous: "+ asset.Mac+")");

                // The Nbtstat MAC is added at the end of MacAddresses, and the manufacturer is
                // recomputed from asset.Mac.
                asset.MacAddresses.AddLast(macAddressStr);
                asset.Manufacturer = MacAddressHelper.GetManufacturerFromMac(asset.Mac, ServiceStart.ScanConfig);
            }
            else
            {
                Logger.LogSection(LogSection.WindowsDetection, LogLevel.Normal, asset, "Nbtstat failed");
            }

            // A domain of "mshome", in any case, forces the Windows path; this check runs whenever
            // the Nbtstat block runs, even if the probe itself failed.
            if (string.Equals(asset.Domain, "mshome", StringComparison.InvariantCultureIgnoreCase))
            {
                Logger.LogSection(LogSection.WindowsDetection, LogLevel.Normal, asset, "Mshome workgroup");
                isWindows = true;//Windows if this is the case
            }
        }


        if (asset.Port445Open)
        {
            // by default asset is linux/mac etc..
            if (string.IsNullOrWhiteSpace(asset.Domain) || asset.Domain.Any(Char.IsControl))
            {
                Logger.LogSection(LogSection.WindowsDetection, LogLevel.Normal, asset, "Trying SMB Netbios");
                if (string.IsNullOrWhiteSpace(asset.NetbiosName) ||
                    string.IsNullOrWhiteSpace(asset.NetbiosDomain) ||
                    asset.Domain.Any(Char.IsControl))
                {
                    // The SMB NetBIOS probe fills missing name and domain values; it runs when the
                    // domain is blank or contains control characters.
                    var smbData = SmbProbe.GetNetBiosInformation(IPAddress.Parse(asset.IpAddress));
                    if (!smbData.IsNullOrEmpty())
                    {
                        if (smbData.TryGetValue("ComputerName", out var computerName))
                        {
                            asset.AssetName = computerName;
                            asset.NetbiosName = computerName;
                        }

                        if (smbData.TryGetValue("Domain", out var domain))
                        {
                            asset.Domain = domain;
                            asset.NetbiosDomain = domain;
                        }

                        Logger.LogSection(LogSection.WindowsDetection, LogLevel.Normal, asset, "Domain and name from netbios via SMB: '" + domain + @"\" + computerName + "'");
                    }
                }

                // DNS is the last name source: the first label of the DNS name becomes the asset
                // name, so "nas01.corp.local" gives "nas01", and IsAssetNameDerivedFromDns is set.
                if (string.IsNullOrWhiteSpace(asset.AssetName) || asset.AssetName.Any(Char.IsControl))
                {
                    Logger.LogSection(LogSection.WindowsDetection, LogLevel.Normal, asset, "Trying IP to DNS conversion");
                    asset.DNSName = DnsNameHelper.GetDnsName(asset);
                    if (!string.IsNullOrWhiteSpace(asset.DNSName))
                    {
                        asset.IsAssetNameDerivedFromDns = true;
                        asset.AssetName =
                            asset.DNSName.Contains(".") ? asset.DNSName.Split('.')[0] : asset.DNSName;
                    }
                    Logger.LogSection(LogSection.WindowsDetection, LogLevel.Normal, asset, "Ip to DNS conversion done");
                }

                if (string.Equals(asset.Hostname, "localhost", StringComparison.InvariantCultureIgnoreCase))
                {
                    // A host that reports itself as "localhost" is renamed "Nas-Localhost".
                    asset.Hostname = "Nas-Localhost";
                }
            }
        }

        if (!string.IsNullOrWhiteSpace(asset.AssetName))
        {
            // Any known name gives a Domain\Name\SiteId key, for example "CORP\PC01\1"; with an
            // empty domain the key starts with a backslash.
            asset.AssetUnique = asset.Domain + @"\" + asset.AssetName + @"\" + ServiceStart.ScanConfig.SiteId;
        }

        Logger.LogSection(LogSection.WindowsDetection, LogLevel.Normal, asset, "Windows checks done, result: " + (isWindows ? "Windows" : "not Windows"));

        return isWindows;
    }

    private static FtpSmtp FtpChecked(IScanningAsset asset, IDbConnection db)
    {
        Logger.LogSection(LogSection.IPScan, LogLevel.Normal, asset, "Checking existing duplicate");
        var result = default(FtpSmtp);

        using (var adapter = DB.Instance.NewDbDataAdapter())
        {
            // The aggregate has no GROUP BY, so it always returns exactly one row; with no
            // matching assets, MAX yields NULL and both columns become 0, so the result is None.
            adapter.SelectCommand = DB.Instance.NewDbCommand(@"
SELECT 
  CASE WHEN MAX(CASE WHEN (FTPheader <> '' AND FTPheader IS NOT NULL) THEN 1 ELSE 0 END) = 1 THEN 1 ELSE 0 END AS FTPheader,
  CASE WHEN MAX(CASE WHEN (SMTPheader <> '' AND SMTPheader IS NOT NULL) THEN 1 ELSE 0 END) = 1 THEN 1 ELSE 0 END AS SMTPheader
FROM tblAssets a 
  JOIN tblAssetCustom c on a.AssetID = c.AssetID
WHERE 
  (Mac = '' OR Mac IS NULL)
  AND IPAddress = @ip
  AND Assettype <> @windows
"
                , db);
            DB.Instance.AddParameterWithValue(adapter.SelectCommand, "@ip", asset.IpAddress);
            DB.Instance.AddParameterWithValue(adapter.SelectCommand, "@windows", (int)AssetTypes.Windows);

            using (var datatable = new DataTable())
            {
                adapter.Fill(datatable);
                foreach (DataRow dataRow in datatable.Rows)
                {
                    if (Convert.ToBoolean(dataRow["FTPheader"])) result |= FtpSmtp.FTP;
                    if (Convert.ToBoolean(dataRow["SMTPheader"])) result |= FtpSmtp.SMTP;
                }
            }
        }

        // Fill leaves a connection that was already open still open, so this close leaves the
        // connection closed for the callers that follow.
        DB.Instance.CloseConn(db);
        return result;
    }

    /// <summary>
    /// The asset type will be shown before the asset name if asset is unknown
    /// </summary>
    /// <param name="asset"></param>
    /// <returns></returns>
    public static string ResolveAssetName(IScanningAsset asset)
    {
      // Fallback order: AssetName, Hostname, then a DNS lookup, which also stores DNSName on the
      // asset. After that an iDevice gets "Ipad/Iphone <ip>", VMware and vCenter get "VMware
      // <ip>", and others get the first 50 characters of the HTTP title, or the manufacturer, a
      // space and the IP; with no manufacturer the result starts with a space.
      var assetName = asset.AssetName;
      if (!string.IsNullOrWhiteSpace(assetName)) return assetName;
      assetName = asset.Hostname;
      if (!string.IsNullOrWhiteSpace(assetName)) return assetName;

      asset.DNSName = DnsNameHelper.GetDnsName(asset);
      assetName = asset.DNSName;
      if (!string.IsNullOrWhiteSpace(assetName)) return assetName;

      if (asset.AssetType == AssetTypes.iDevice )
      {
          assetName = "Ipad/Iphone " + asset.IpAddress;
      }
      else if (asset.AssetType != AssetTypes.VMware && asset.AssetType != AssetTypes.vCenter)
      {
        if (!string.IsNullOrWhiteSpace(asset.HttpTitle))
        {
            assetName = MyStrings.Left(asset.HttpTitle, 50);
        }else
        { 
            assetName = asset.Manufacturer + " " + asset.IpAddress.Trim(); //to mark ip addresses that are not able to retrieve a name by other means
        }
      }
      else
      {
        assetName = "VMware " + asset.IpAddress.Trim();
      }

      return assetName;
    }

    private static bool ScanSnmp(ScanningAsset asset, IDbConnection db, IDbContext dataContext, bool isWindows, bool isRetry, bool snmpScannedBefore)
    {
        Logger.LogSection(LogSection.IPScan, LogLevel.Normal, asset, "Starting SNMP scan");
        // Only SNMP-family credentials are tried; they are copied into a new list before being
        // passed on.
        var credentials = new List<ICredential>();
        credentials.AddRange(asset.Credentials.Get(CredentialFamily.Snmp));
        CredentialScanner.ScanWithCredentials(asset, credentials, db, dataContext, isRetry, snmpScannedBefore);
        // The OR means a Windows verdict passed in is never cleared here; SNMP can only add one.
        isWindows |= asset.IsWindowsSnmp;
        Logger.LogSection(LogSection.WindowsDetection, LogLevel.Normal, asset, "SNMP Windows check done, result: " + (isWindows ? "Windows" : "not Windows"));
        return isWindows;
    }

    /// <summary>
    /// Adds the ip scan information to the database without overwriting certain information
    /// </summary>
    /// <param name="asset"></param>
    /// <param name="db"></param>
    /// <param name="now"></param>
    public static ScanningAsset UpdateAssetRecord(ScanningAsset asset, IDbConnection db, IDateTimeService now, bool scanAboutToContinue, bool isLsAgentScan, Dictionary<AssetField, AssetChangeSource> specialAssetSystemInfo)
    {
        // Returns the asset after a save attempt, or null when the type is excluded, the duplicate
        // check says Existing or Invalid, or the licence limit blocks an insert. The steps run in
        // order: load the tblAssets row, insert or update it, save the tblAssetCustom row, save
        // child data, then log errors. An exception inside is logged, and the method still counts
        // the asset as processed and returns it.
        var dT = new DataTable();
        try
        {
            var oDataAdapter = DB.Instance.NewDbDataAdapter();
            var oDataRow = dT.NewRow();

            Logger.LogSection(LogSection.ScanningStopped, LogLevel.Normal, asset, "Starting update checks");

            try
            {
                // isIpScan is true only when neither a continued scan nor an agent scan is
                // running, and it controls ServiceVersion, ScanServer and LastIPScan.
                var isIpScan = !scanAboutToContinue && !isLsAgentScan;

                if (IsAssetTypeExcluded(asset))
                {
                    Logger.LogSection(LogSection.ScanningStopped, LogLevel.Normal, asset, "Skipping: asset type excluded");	                 
                    oDataAdapter.Dispose();
                    dT.Dispose();
                    return null;
                }

                string sqlText;

                DuplicateCheckResult? checkDuplicatesResult = null;

                // The duplicate check runs when there is an IP, or for a vCenter that has MAC
                // addresses; otherwise the result stays null and the switch below matches no case.
                if (!string.IsNullOrWhiteSpace(asset.IpAddress) ||
                    asset.AssetType == AssetTypes.vCenter && (asset.MacAddresses?.Any()).GetValueOrDefault())
                {
                    checkDuplicatesResult = DuplicateChecker.CheckForDuplicates(asset, db);
                }

                switch (checkDuplicatesResult)
                {
                    case DuplicateCheckResult.Existing:
                    {
                        Logger.DBG($"Skipping unknown device '{asset.IpAddress}', found similar Windows asset. Check credentials for IP-range scanning.");
                        Logger.LogSection(LogSection.ScanningStopped, LogLevel.Normal, asset, "Skipping unknown device, found similar Windows asset.");

                        oDataAdapter.Dispose();
                        dT.Dispose();

                        return null;
                    }
                    case DuplicateCheckResult.Invalid:
                    {
                        Logger.LogSection(LogSection.ScanningStopped, LogLevel.Normal, asset, "Skipping: error while checking duplicates.");
                        // if assetid is unknown, we don't want to log errors in tblassetErrors, regarding duplicate merging ones..
                        if (asset.AssetIdNumeric < 1)
                        {
                            oDataAdapter.Dispose();
                            dT.Dispose();
                            return null;
                        }

                        Logger.LogSection(LogSection.ScanningStopped, LogLevel.Normal, asset, "Deleting old scan errors and logging asset errors.");

                        ComputerScanning.DeleteOldScanErrors(asset, db);

                        foreach (var assetError in asset.AssetErrors)
                        {
                            DbLogging.LogAssetError(assetError.Errortype, asset.AssetIdNumeric, assetError.ErrorText, db);
                        }

                        oDataAdapter.Dispose();
                        dT.Dispose();
                        return null;
                    }
                }

                sqlText = "SELECT * FROM tblAssets WHERE AssetUnique=@AssetUnique";

                // When the duplicate check injected a related asset ID, the row is also looked up
                // by that ID, so an existing record stored under another key is updated.
                if (checkDuplicatesResult == DuplicateCheckResult.RelatedAssetIdInjected &&
                    asset.AssetIdNumeric > 0)
                    sqlText += " OR AssetID=@AssetID";

                oDataAdapter.SelectCommand = DB.Instance.NewDbCommand(sqlText, db);
                DB.Instance.AddParameterWithValue(oDataAdapter.SelectCommand, "@AssetUnique", asset.AssetUnique);
                if (checkDuplicatesResult == DuplicateCheckResult.RelatedAssetIdInjected &&
                    asset.AssetIdNumeric > 0)
                {
                    DB.Instance.AddParameterWithValue(oDataAdapter.SelectCommand, "@AssetID",
                        asset.AssetIdNumeric);
                }

                oDataAdapter.Fill(dT);

                // Assets detected during a fresh install are found by MAC or IP when the key
                // lookup found no row.
                LoadRadarDetectedRows(asset, db, dT, oDataAdapter);

                var setNewFields = true;
                // setNewFields is false only when an existing row is typed Mac, the new result is
                // Linux and errors were recorded, which keeps the stored Mac record from being
                // overwritten.
                setNewFields = dT.Rows.Count <= 0 || asset.AssetType != AssetTypes.Linux ||
                               !CollectionChecks.HasItems(asset.AssetErrors) || (AssetTypes) dT.Rows[0]["AssetType"] != AssetTypes.Mac;

                // It is also false when errors exist and no MAC is known at all; in that case only
                // the scan timestamps are written below.
                setNewFields = setNewFields && (!CollectionChecks.HasItems(asset.AssetErrors) || !asset.MacAddresses.IsNullOrEmpty() || !string.IsNullOrEmpty(asset.Mac));

                var addedDevice = false;
                var changedDevice = false;

                var now1 = now.GetDatabaseDateTime();
                if (dT.Rows.Count == 0)
                {
                    //insert
                    Logger.LogSection(LogSection.ScanningStopped, LogLevel.Normal, asset, "Adding new asset");
                    // The limit is checked again just before inserting; an update never hits this
                    // check.
                    if (ServiceStart.ScanConfig.IsOverAssetLimit(db)) return null;

                    addedDevice = true;
                    asset.FirstScan = true;

                    oDataRow["AssetUnique"] = asset.AssetUnique;
                    oDataRow["Ipaddress"] = asset.IpAddress;
                    // IPtoIPnumeric returning null is stored as DBNull.
                    oDataRow["IPnumeric"] = (object)IpTools.IPtoIPnumeric(asset.IpAddress) ?? DBNull.Value;
                    // On insert the MAC goes through the MAC blacklist filter.
                    oDataRow["Mac"] = ServiceStart.ScanConfig.MacAddressBlackListFilter.Filter(asset.Mac);
                    oDataRow["ManualMAC"] = false;
                    oDataRow["Domain"] = asset.Domain;
                    oDataRow["AssetType"] = asset.AssetType;
                    // Name and description are trimmed and cut to 200 and 250 characters.
                    oDataRow["Assetname"] = asset.AssetName.Trim().Left(200);
                    oDataRow["Description"] = asset.Description.Trim().Left(250);
                    if (isIpScan) oDataRow["ServiceVersion"] = ServiceStart.ScanConfig.ServiceVersion;
                    oDataRow["FirstSeen"] = now1;
                    oDataRow["siteID"] = ServiceStart.ScanConfig.SiteId;
                    oDataRow["CloudStatusId"] = (int)CloudStatus.Local;
                    oDataRow["CreatedBy"] = (int)AssetCreatedBy.ScannerIp;

                    if (asset.Uptime != 0)
                    {
                        oDataRow["uptime"] = asset.Uptime;
                    }
                    else
                    {
                        oDataRow["uptime"] = DBNull.Value;
                    }

                    oDataRow["lasttried"] = now1;

                    if (asset.ScanMethod == ScanMethod.IpScanWithDevice || asset.ScanMethod == ScanMethod.Ipscan)
                    {
                        oDataRow["LastTriggered"] = now1;
                    }

                    // For SSH-type assets LastSeen is set only after a successful login; other
                    // inserted assets always get LastSeen, so a new device without SSH counts as
                    // seen.
                    if (asset.NoSsh == false && (asset.SSHServer != string.Empty || 
                                                 asset.AssetType == AssetTypes.Linux ||
                                                 asset.AssetType == AssetTypes.Unix ||
                                                 asset.AssetType == AssetTypes.VMware ||
                                                 asset.AssetType == AssetTypes.Mac ||
                                                 asset.AssetType == AssetTypes.vCenter))
                    {
                        if (asset.LoginSucceeded)
                        {
                            oDataRow["LastSeen"] = now1;
                            asset.ScanSuccessful = true;
                        }
                    }
                    else
                    {
                        //Hp switches and printers that are added here don't have ssh either, so we want the last seen to be set in those situations
                        oDataRow["LastSeen"] = now1;
                        asset.ScanSuccessful = true;
                    }

                    oDataRow["LocationID"] = ServiceStart.ScanConfig.TsysIPLocations.GetLocationIdForIp(asset.IpAddress);

                    dT.Rows.Add(oDataRow);
                    Logger.LogSection(LogSection.Loading, LogLevel.Normal, "Creating new asset with IP " + asset.IpAddress + ", unique " + asset.AssetUnique + " and type " + asset.AssetType);

                }
                else
                {
                    //update
                    Logger.LogSection(LogSection.ScanningStopped, LogLevel.Normal, asset, "Updating existing asset");
                    // AssetID and CreatedBy are read back from the stored row so that later steps
                    // can use them.
                    oDataRow = dT.Rows[0];
                    asset.AssetID = oDataRow["AssetID"].ToString();
                    // FirstScan is true when FirstSeen equals LastSeen, which also holds when both
                    // are null.
                    asset.FirstScan = oDataRow["Firstseen"].FixDbNullNullableDateTime() ==
                                      oDataRow["Lastseen"].FixDbNullNullableDateTime();
                    asset.CreatedBy = (AssetCreatedBy)oDataRow["CreatedBy"].FixDbNullInt();
                    if (setNewFields)
                    {
                        oDataRow.BeginEdit();

                        oDataRow["AssetUnique"] = asset.AssetUnique;

                        //somehow a public snmp response detected as private ip
                        //when ip is still the same, why change ip info?
                        var ip = oDataRow["Ipaddress"].FixDbNull<string>();
                        // The IP is updated when the override setting is "1" and the new IP is
                        // non-empty, or when the stored IP is blank or not private, or the new IP
                        // is blank or not public. So a stored private IP is kept against a new
                        // public one unless the override is set.
                        if ((ConfigurationManager.AppSettings["OverridePrivateIpWithPublic"] ?? string.Empty) == "1" && !string.IsNullOrEmpty(asset.IpAddress) 
                            || (string.IsNullOrWhiteSpace(ip) || !IpTools.IsPrivateIp(ip) || string.IsNullOrWhiteSpace(asset.IpAddress) || !IpTools.IsPublicIp(asset.IpAddress)))
                        {   
                            Logger.LogSection(LogSection.ScanningStopped, LogLevel.Normal, asset, "IP address will be updated (current: " + ip + ", new: " + asset.IpAddress + ")");
                            oDataRow["Ipaddress"] = asset.IpAddress;
                            oDataRow["IPnumeric"] = (object)IpTools.IPtoIPnumeric(asset.IpAddress) ?? DBNull.Value;
                            oDataRow["LocationID"] = ServiceStart.ScanConfig.TsysIPLocations.GetLocationIdForIp(asset.IpAddress);
                        }
                        else
                        {
                            Logger.LogSection(LogSection.ScanningStopped, LogLevel.Normal, asset, "IP address will not be updated (current: " + ip + ", new: " + asset.IpAddress + ")");
                            
                            if (oDataRow["LocationID"] == null || oDataRow["LocationID"] is DBNull)
                            {
                                // When a kept IP has no location, a blank stored IP gets location
                                // -1; otherwise the location is looked up.
                                oDataRow["LocationID"] = string.IsNullOrEmpty(ip) ? -1 : ServiceStart.ScanConfig.TsysIPLocations.GetLocationIdForIp(asset.IpAddress);
                            }
                        }
                        
                        // A manually set MAC is never overwritten by the scan.
                        if (!oDataRow["ManualMAC"].FixDbNull<bool>())
                        {
                            oDataRow["Mac"] = asset.Mac;
                        }

                        // Unless the type is locked, a Device result replaces the stored type only
                        // when that type is Device too: a stored Printer stays Printer, while a
                        // Printer result replaces a stored Device.
                        if (!oDataRow["AssetTypeLock"].Locked())
                        {
                            string oldtype = oDataRow["AssetType"]?.ToString();

                            if (oldtype == ((int)AssetTypes.Device).ToString() ||
                                asset.AssetType != AssetTypes.Device)
                            {
                                oDataRow["AssetType"] = asset.AssetType;
                            }
                        }

                        // The name is updated for Mac only with macOS data, for VMware only with
                        // ESXi data and for vCenter only with vCenter data; other types always
                        // update it, and the name lock applies in every case.
                        if (asset.AssetType == AssetTypes.Mac)
                        {
                            if (asset.MacScanResult != null && asset.MacScanResult.MacOSInfo != null)
                            {
                                if (!oDataRow["Assetnamelock"].Locked())
                                {
                                    oDataRow["Assetname"] = asset.AssetName.Trim().Left(200);
                                }                                    
                            }
                            
                        }
                        else if (asset.AssetType == AssetTypes.VMware)
                        {
                            if (asset.Esxi != null)
                            {
                                if (!oDataRow["Assetnamelock"].Locked())
                                {
                                    oDataRow["Assetname"] = asset.AssetName.Trim().Left(200);
                                }                                      
                            }
                        }
                        else if (asset.AssetType == AssetTypes.vCenter)
                        {
                            if (asset.VCenter != null)
                            {
                                if (!oDataRow["Assetnamelock"].Locked())
                                {
                                    oDataRow["Assetname"] = asset.AssetName.Trim().Left(200);
                                }  
                            }
                        }
                        else
                        {
                            if (!oDataRow["Assetnamelock"].Locked())
                            {
                                oDataRow["Assetname"] = asset.AssetName.Trim().Left(200);
                            }
                        }

                        if (!oDataRow["Descriptionlock"].Locked())
                        {
                            oDataRow["Description"] = asset.Description.Trim().Left(250);
                        }

                        // The domain is written for Windows assets or whenever one is known, so a
                        // blank domain never clears a stored one on other types.
                        if (asset.AssetType == AssetTypes.Windows || !string.IsNullOrEmpty(asset.Domain))
                        {
                            oDataRow["Domain"] = asset.Domain;
                        }

                        if (!string.IsNullOrEmpty(ServiceStart.ScanConfig.SiteId))
                        {
                            oDataRow["siteID"] = ServiceStart.ScanConfig.SiteId;
                        }

                        if (asset.Uptime != 0)
                        {
                            oDataRow["uptime"] = asset.Uptime;
                        }
                        else
                        {
                            oDataRow["uptime"] = DBNull.Value;
                        }

                        oDataRow["lasttried"] = now1;

                        if (asset.ScanMethod == ScanMethod.IpScanWithDevice || asset.ScanMethod == ScanMethod.Ipscan)
                        {
                            oDataRow["LastTriggered"] = now1;
                        }

                        // On update, SSH-type assets need a successful login for LastSeen; other
                        // assets also need a MAC, manufacturer, model or pinged-IP saving.
                        if (asset.NoSsh == false && (asset.SSHServer != string.Empty || 
                                                     asset.AssetType == AssetTypes.Linux ||
                                                     asset.AssetType == AssetTypes.VMware ||
                                                     asset.AssetType == AssetTypes.Mac || 
                                                     asset.AssetType == AssetTypes.vCenter))
                        {
                            if (asset.LoginSucceeded)
                            {
                                oDataRow["LastSeen"] = now1;
                                asset.ScanSuccessful = true;
                            }
                        }
                        else if (!string.IsNullOrWhiteSpace(asset.Mac) ||
                                 !string.IsNullOrWhiteSpace(asset.Manufacturer) ||
                                 !string.IsNullOrWhiteSpace(asset.Model) ||
                                 (asset.SavePingedIP && !asset.DontPing))
                        {
                            //Hp switches and printers that are added here don't have ssh either, so we want the last seen to be set in those situations
                            oDataRow["LastSeen"] = now1;
                            asset.ScanSuccessful = true;
                        }

                        if (isIpScan)
                            oDataRow["ServiceVersion"] = ServiceStart.ScanConfig.ServiceVersion;

                        oDataRow["LocationID"] = ServiceStart.ScanConfig.TsysIPLocations.GetLocationIdForIp(asset.IpAddress);

                        oDataRow.EndEdit();
                        Logger.LogSection(LogSection.Loading, LogLevel.Normal, "Editing existing asset " + oDataRow["assetid"] + " with IP " + asset.IpAddress + ", unique " + asset.AssetUnique + " and type " + asset.AssetType);
                        changedDevice = true;
                    }

                    else if (isIpScan)
                    {
                        // Without new fields an IP scan writes only the scan server and timestamps
                        // and saves at once; changedDevice stays false, so tblAssetCustom and the
                        // child tables are not touched.
                        oDataRow.BeginEdit();
                        oDataRow["Scanserver"] = ServiceStart.ScanConfig.ThisServer;
                        oDataRow["LastIPScan"] = now1;
                        oDataRow["Lasttried"] = now1;
                        if (asset.ScanMethod == ScanMethod.IpScanWithDevice || asset.ScanMethod == ScanMethod.Ipscan)
                        {
                            oDataRow["LastTriggered"] = now1;
                        }

                        oDataRow.EndEdit();
                        DataTableSaver.UpdateTable(oDataAdapter, "UpdateDevice", dT, db, false);
                        changedDevice = false;
                    }
                }

                if (addedDevice || changedDevice)
                {
                    // The scan server is written for every insert, and on updates only for IP
                    // scans.
                    if (addedDevice || isIpScan)
                    {
                        oDataRow["Scanserver"] = ServiceStart.ScanConfig.ThisServer;
                    }

                    if (isIpScan)
                    {
                        oDataRow["LastIPScan"] = now1;
                    }

                    // Agent scans record the time and version both in total and for the path used,
                    // relay or direct.
                    if (isLsAgentScan)
                    {
                        asset.LastLsAgent = now1;
                        oDataRow["LastLsAgent"] = asset.LastLsAgent;
                        oDataRow["LsAgentVersion"] = asset.LsAgentVersion;
                        if (asset.LsAgentScanSource == LsAgentScanSource.Relay)
                        {
                            asset.LastLsAgentThroughRelay = now1;
                            oDataRow["LastLsAgentThroughRelay"] = asset.LastLsAgentThroughRelay;
                            oDataRow["LsAgentVersionThroughRelay"] = asset.LsAgentVersionThroughRelay;
                        }
                        else
                        {
                            asset.LastLsAgentDirect = now1;
                            oDataRow["LastLsAgentDirect"] = asset.LastLsAgentDirect;
                            oDataRow["LsAgentVersionDirect"] = asset.LsAgentVersionDirect;
                        }
                    }

                    // For quick network scans, a stored value that is empty or only
                    // QuickScanNetwork stays QuickScanNetwork; otherwise the asset's own flags
                    // plus QuickScanNetwork are stored. Other scans add the Ip bit and OR it with
                    // the stored flags.
                    var scannedBy = (ScannedBy)oDataRow["ScannedBy"].FixDbNullInt();

                    if (asset.ScanMethod == ScanMethod.QuickScanNetwork)
                    {
                        oDataRow["ScannedBy"] = (((int)scannedBy == (int)ScannedBy.QuickScanNetwork || scannedBy == ScannedBy.NotScanned)
                            ? ScannedBy.QuickScanNetwork
                            : asset.ScannedBy | ScannedBy.QuickScanNetwork);
                        oDataRow["LastAssetRadarScan"] = now1;
                    }
                    else
                    {
                        if (((int)asset.ScannedBy & (int)ScannedBy.Ip) != (int)ScannedBy.Ip)
                        {
                            asset.ScannedBy |= ScannedBy.Ip;
                        }

                        oDataRow["ScannedBy"] = scannedBy | asset.ScannedBy;
                    }

                    if (addedDevice)
                    {
                        // After an insert the new AssetID is read back by key, because the change
                        // log and all later saves need the numeric ID.
                        DataTableSaver.UpdateTable(oDataAdapter, "UpdateDevice", dT, db, true);
                        asset.AssetID = GetAssetIdByUnique(asset.AssetUnique, db).ToString();

                        AssetChangeTracker.AddChangeLogForNewAsset(oDataRow, asset.AssetIdNumeric, AssetChangeSource.Scanner, specialAssetSystemInfo);
                    }
                    else
                    {
                        // On update the save is not run here; it is handed to the change tracker
                        // as an action.
                        Action sp = () =>
                            DataTableSaver.UpdateTable(oDataAdapter, "UpdateDevice", dT, db, true);

                        AssetChangeTracker.AddChangeLogForChangedAsset(oDataRow, asset.AssetIdNumeric,
                            AssetChangeSource.Scanner, sp, specialAssetSystemInfo);
                    }

                    // The same adapter is reused for tblAssetCustom; clearing the commands and
                    // calling Reset drops the tblAssets schema so that Fill loads the custom
                    // table's columns.
                    oDataAdapter.InsertCommand = null;
                    oDataAdapter.DeleteCommand = null;
                    oDataAdapter.UpdateCommand = null;
                    oDataAdapter.SelectCommand =
                        DB.Instance.NewDbCommand("select * from tblAssetCustom where assetid =@assetid", db);
                    DB.Instance.AddParameterWithValue(oDataAdapter.SelectCommand, "@assetid", asset.AssetIdNumeric);
                    dT.Reset();

                    oDataAdapter.Fill(dT);

                    // No custom row yet: a new row in state New, and addedDevice now means "custom
                    // row is new", which makes every lock check below pass.
                    if (dT.Rows.Count == 0)
                    {
                        addedDevice = true;
                        oDataRow = dT.NewRow();
                        dT.Rows.Add(oDataRow);
                        oDataRow.BeginEdit();
                        oDataRow["AssetiD"] = asset.AssetID;
                        oDataRow["State"] = (int)ScanningState.New;
                    }
                    else
                    {
                        addedDevice = false;
                        oDataRow = dT.Rows[0];
                        oDataRow.BeginEdit();

                        // An existing custom row returns to state New only when this scan server
                        // has MAKEACTIVE set.
                        if (ServiceStart.ScanConfig.TsysAsServersCache.ThisServer.MAKEACTIVE)
                        {
                            oDataRow["State"] = (int)ScanningState.New;
                        }
                    }

                    oDataRow["HTTPTitle"] = asset.HttpTitle.Trim().Left(500);
                    oDataRow["SnmpOID"] = asset.ObjectID.Trim().Left(150);
                    // Header and banner texts have NUL characters removed, then are trimmed and
                    // cut to the column width.
                    oDataRow["HttpServer"] = asset.HttpServer.Replace("\0", string.Empty).Trim().Left(500);
                    oDataRow["HttpsServer"] = asset.HttpsServer.Replace("\0", string.Empty).Trim().Left(500);
                    oDataRow["FTPheader"] = asset.FtpHeader.Replace("\0", string.Empty).Trim().Left(500);
                    oDataRow["SMTPheader"] = asset.SMTPHeader.Replace("\0", string.Empty).Trim().Left(500);
                    if (!asset.DNSName.IsNullOrEmpty())
                    {
                        oDataRow["DNSName"] = asset.DNSName.Replace("\0", string.Empty).Trim().Left(500);
                    }
                    else
                    {
                        oDataRow["DNSName"] = asset.DNSName.Trim().Left(500);
                    }

                    oDataRow["SSHServer"] = asset.SSHServer.Trim().Left(255);
                    oDataRow["DmidecodeError"] = asset.DmidecodeNotInstalled;

                    oDataRow["Printerstatus"] = asset.MyPrinterInfo.PrinterStatus;
                    oDataRow["HardwareVersion"] = asset.HardwareVersion.Trim().Left(50);
                    oDataRow["SoftwareVersion"] = asset.SoftwareVersion.Trim().Left(50);
                    oDataRow["FirmwareVersion"] = asset.FirmwareVersion.Trim().Left(50);
                    oDataRow["DeviceVersion"] = asset.DeviceVersion.Trim().Left(50);

                    // Page counters are stored only when they parse as int: "12345" is stored,
                    // while "n/a" or "3000000000", which exceeds the int range, becomes DBNull.
                    if (int.TryParse(asset.MyPrinterInfo.PrintedPages, out var intPrintedPages))
                    {
                        oDataRow["Printedpages"] = intPrintedPages.ToString();
                    }
                    else
                    {
                        // this field is bigint in the db, so we need to be sure to pass an int
                        oDataRow["Printedpages"] = DBNull.Value;
                    }

                    if (int.TryParse(asset.MyPrinterInfo.PrintedColorPages, out var intPrintedColorPages))
                    {
                        oDataRow["PrintedColorPages"] = intPrintedColorPages.ToString();
                    }
                    else
                    {
                        oDataRow["PrintedColorPages"] = DBNull.Value;
                    }

                    if (int.TryParse(asset.MyPrinterInfo.PrintedMonoPages, out var intPrintedMonoPages))
                    {
                        oDataRow["PrintedMonoPages"] = intPrintedMonoPages.ToString();
                    }
                    else
                    {
                        oDataRow["PrintedMonoPages"] = DBNull.Value;
                    }

                    // Each lock column keeps a value set by hand; a newly created custom row
                    // ignores the locks.
                    if (addedDevice || !oDataRow["Locationlock"].Locked())
                    {
                        oDataRow["Location"] = asset.Location.Trim().Left(300);
                    }

                    if (addedDevice || !oDataRow["Manufacturerlock"].Locked())
                    {
                        oDataRow["Manufacturer"] = asset.Manufacturer.Trim().Left(200);
                    }

                    if (addedDevice || !oDataRow["Contactlock"].Locked())
                    {
                        oDataRow["Contact"] = asset.Contact.Trim().Left(200);
                    }

                    if (addedDevice || !oDataRow["Modellock"].Locked())
                    {
                        oDataRow["Model"] = asset.Model.Trim().Left(200);
                    }

                    var serialNumber = asset.SerialNumber == null ? string.Empty : asset.SerialNumber.Trim();
                    if (addedDevice || !oDataRow["serialnumberlock"].Locked())
                    {
                        oDataRow["Serialnumber"] = serialNumber.Left(100);
                    }

                    // SerialNumberScanned holds what the scanner itself found; it is not written
                    // when recognition was the serial's source, and serials over 100 characters
                    // are logged before being cut.
                    if (!string.IsNullOrEmpty(serialNumber))
                    {
                        if (specialAssetSystemInfo == null || !specialAssetSystemInfo.ContainsKey(AssetField.SerialNumber) || specialAssetSystemInfo[AssetField.SerialNumber] != AssetChangeSource.Recognition)
                        {
                            if (serialNumber.Length > 100)
                            {
                                Logger.Warn("Serial number for " + asset.AssetUnique + " will be truncated: " + serialNumber);
                            }
                            oDataRow["SerialNumberScanned"] = serialNumber.Left(100);
                        }
                    }

                    // A missing SKU is stored as an empty string, not left unchanged.
                    if (addedDevice || !oDataRow["LockSystemSKU"].Locked())
                    {
                        if (!string.IsNullOrEmpty(asset.SystemSKU))
                        {
                            oDataRow["SystemSku"] = asset.SystemSKU.Trim().Left(200);
                        }
                        else
                        {
                            oDataRow["SystemSku"] = string.Empty;
                        }
                    }

                    oDataRow["Lastchanged"] = now.GetDatabaseDateTime();
                    ExtraDebugInfoEx.UpdateAssetWWWHeaders(asset.DebugInfo, oDataRow, ServiceStart.ScanConfig);

                    oDataRow.EndEdit();

                    if (addedDevice)
                    {
                        DataTableSaver.UpdateTable(oDataAdapter, "UpdateDeviceCust", dT, db, true);
                        AssetChangeTracker.AddChangeLogForNewAssetCustom(oDataRow, asset.AssetIdNumeric, AssetChangeSource.Scanner, specialAssetSystemInfo);
                    }
                    else
                    {
                        Action lxAction = () =>
                            DataTableSaver.UpdateTable(oDataAdapter, "UpdateDeviceCust", dT, db, true);

                        AssetChangeTracker.AddChangeLogForChangedAssetCustom(oDataRow, asset.AssetIdNumeric,
                            AssetChangeSource.Scanner, lxAction, specialAssetSystemInfo);
                    }

                    DiContainer.GetInstance<IScanHistory>().LogScan(asset, db);

                    //mimicking old scanner behavior, we always add new assets to the fixed "Network assets" group.
                    DB.Instance.ExecuteNonQuery(db,
                        "INSERT INTO tblassetgrouplink (AssetID) select AssetID from tblAssets where AssetID = @AssetID and AssetID not in (select AssetID from tblassetgrouplink where AssetGroupID=0)",
                        DB.Instance.NewDBParameter("@AssetID", asset.AssetIdNumeric)
                        );

                    // A Linux, Unix or Mac asset without an SSH banner gets an authentication
                    // error, unless SSH scanning is disabled.
                    if (!asset.NoSsh && asset.AssetType == AssetTypes.Linux && asset.SSHServer == string.Empty)
                    {
                        asset.AssetErrors.Add(new AssetError { Errortype = AssetErrorType.LinuxAuthentication, ErrorText = string.Empty });
                    }

                    if (!asset.NoSsh && asset.AssetType == AssetTypes.Unix && asset.SSHServer == string.Empty)
                    {
                        asset.AssetErrors.Add(new AssetError { Errortype = AssetErrorType.UnixAuthentication, ErrorText = string.Empty });
                    }

                    if (!asset.NoSsh && asset.AssetType == AssetTypes.Mac && asset.SSHServer == string.Empty)
                    {
                        asset.AssetErrors.Add(new AssetError { Errortype = AssetErrorType.MacAuthentication, ErrorText = string.Empty });
                    }

                    // Toners are saved from MyPrinterInfo, which ScanAssetByIp clears only after
                    // this method has returned.
                    if (asset.MyPrinterInfo.Toners.Count > 0)
                    {
                        SaveToners(asset, db);
                    }

                    if (asset.SnmpInterfaceInfo != null)
                    {
                        // The SNMP interface save needs this server's record, read through a new
                        // context on the same connection.
                        using var dataContext = DbContextFactory.Create(db, LineNumber.Get(), "UpdateDevice", DbLogging.GetFileName());
                        var asServer = AsServerManager.GetAsServerByName(ServiceStart.ScanConfig.ThisServer, dataContext);
                        SaveSNMPInfo(asset, db, now, ServiceStart.ScanConfig, asServer);
                    }

                    if (asset.AssetType == AssetTypes.vCenter && asset.VCenter != null)
                    {
                        // The ID read back after the insert, or from the stored row, is set on the
                        // vCenter or ESXi object before saving so that its rows point at this
                        // asset.
                        asset.VCenter.AssetId = int.Parse(asset.AssetID);
                        SaveVCenterInfo(asset, db);
                    }

                    if (asset.AssetType == AssetTypes.VMware && asset.Esxi != null)
                    {
                        asset.Esxi.AssetId = int.Parse(asset.AssetID);
                        SaveEsxiInfo(asset, db);
                    }

                    if (asset.MacScanResult != null)
                    {
                        new MacRepository().SaveMacInfo(asset, db);
                    }

                    // Linux and MAC data are saved after every insert or update, whatever the
                    // asset type.
                    SaveLinuxInfo(asset, db, now);
                    SaveMacData(asset, db, ServiceStart.ScanConfig);
                    if (asset.UpsSnmpInfo != null)
                    {
                        SaveUpsSnmpInfo(asset, db);
                    }

                    if (asset.Relations != null)
                    {
                        SaveRelations(asset, db);
                    }
                }

                // Old scan errors are deleted and the current ones logged on every path that
                // reaches this line, including the timestamp-only update.
                ComputerScanning.DeleteOldScanErrors(asset, db);

                foreach (var assetError in asset.AssetErrors)
                {
                    Logger.LogSection(LogSection.ScanningStopped, LogLevel.Normal, asset, "Adding error: " + assetError.Errortype + " - " + assetError.ErrorText);
                    DbLogging.LogAssetError(assetError.Errortype, asset.AssetIdNumeric, assetError.ErrorText, db);
                }
            }
            catch (Exception e)
            {
                Logger.Info(asset, e);
            }
            finally
            {
                oDataAdapter.Dispose();
            }
        }
        finally
        {
            dT.Dispose();
        }

        // Assets that returned early (excluded, duplicate or over the limit) are not counted.
        ServiceStart.ScanConfig.IncrementTotalProcessed();

        if (!string.IsNullOrWhiteSpace(asset.SerialNumber) && !string.IsNullOrWhiteSpace(asset.Manufacturer))
        {
            // Warranty lookup is queued only when both the serial number and the manufacturer are
            // known.
            WarrantyScanning.AddAssetIfNeeded(asset, db);
        }

        DB.Instance.CloseConn(db);			

        return asset;
    }

    private static void SaveLinuxInfo(ScanningAsset asset, IDbConnection db, IDateTimeService now)
    {
        // Assets LinuxDetector recognises use the Linux scanning manager; all others go through
        // the repository.
        if (LinuxDetector.IsLinux(asset))
        {
            DiContainer.GetInstance<LinuxScanningManager>().SaveLinuxInfo(asset, db);
            return;
        }

        new LinuxScanningRepository(now).SaveLinuxInfo(asset, db, ServiceStart.ScanConfig);
    }

    internal static void LoadRadarDetectedRows(ScanningAsset asset, IDbConnection db, DataTable datatable, DbDataAdapter adapter)
    {
        // Fallback lookups run only while nothing has been found, in order: by MAC, by IPv4, then
        // by IPv6, and each matches only assets flagged as detected during a fresh install.
        if (datatable.Rows.Count == 0 && !string.IsNullOrWhiteSpace(asset.Mac))
        {
            // This replaces the adapter's SelectCommand, which UpdateAssetRecord later reuses to
            // save the table.
            adapter.SelectCommand =
            DB.Instance.NewDbCommand(
                @"SELECT tblAssets.* FROM tblAssets 
                  INNER JOIN tblAssetRadarDevice ON tblAssets.Mac = tblAssetRadarDevice.MacAddress 
                  WHERE tblAssets.Mac=@Mac AND tblAssetRadarDevice.DetectedDuringFreshInstall=1",
                        db);
        
            DB.Instance.AddParameterWithValue(adapter.SelectCommand, "@Mac", asset.Mac);

            adapter.Fill(datatable);
        }

        if (datatable.Rows.Count == 0 && !string.IsNullOrWhiteSpace(asset.IpAddress))
        {
            adapter.SelectCommand =
            DB.Instance.NewDbCommand(
                @"SELECT tblAssets.* FROM tblAssets 
                  INNER JOIN tblAssetRadarDevice ON tblAssets.IPAddress = tblAssetRadarDevice.Ipv4Address 
                  WHERE tblAssets.IpAddress=@IpAddress AND tblAssetRadarDevice.DetectedDuringFreshInstall=1",
                db);

            DB.Instance.AddParameterWithValue(adapter.SelectCommand, "@IpAddress", asset.IpAddress);
            adapter.Fill(datatable);

            // if found with ipv4 then return, otherwise continue with ipv6
            if (datatable.Rows.Count == 0)
            {
                adapter.SelectCommand =
                    DB.Instance.NewDbCommand(
                        @"SELECT tblAssets.* FROM tblAssets 
                  INNER JOIN tblAssetRadarDevice ON tblAssets.IPAddress = tblAssetRadarDevice.Ipv6Address 
                  WHERE tblAssets.IpAddress=@IpAddress AND tblAssetRadarDevice.DetectedDuringFreshInstall=1",
                        db);

                DB.Instance.AddParameterWithValue(adapter.SelectCommand, "@IpAddress", asset.IpAddress);
                adapter.Fill(datatable);                    
            }
        }
    }


    private static bool IsAssetTypeExcluded(ScanningAsset asset)
    {
        // A type is excluded when the exclusion cache returns any entry for its numeric value.
        return ServiceStart.ScanConfig.TsysAssetTypeExclude.GetData((int)asset.AssetType) != null;
    }

    public bool AssetTypeIsExcluded(AssetTypes e)
    {
        return ServiceStart.ScanConfig.TsysAssetTypeExclude.GetData((int)e) != null;
    }

    public static int GetAssetIdByUnique(string uniqueId, IDbConnection db)
    {
        // Returns 0 when the query fails; the error is logged at debug level.
        try
        {
            var assetId = DB.Instance.ExecuteScalar(db, "select AssetID from tblAssets where AssetUnique=@AssetUnique",
                DB.Instance.NewDBParameter("@AssetUnique", uniqueId));

            return assetId.FixDbNullInt();
        }
        catch (Exception e)
        {
            Logger.DBG(e, "Error during get assetid from asset unique");
        }

        return 0;
    }


    private static void SaveSNMPInfo(ScanningAsset asset, IDbConnection db, IDateTimeService now, IScanConfig conf, AsServer asServer)
    {
        try
        {
            // Interfaces and connected MACs are each loaded, rebuilt from the scan in an empty
            // copy of the schema, then merged back into the loaded table and saved.
            using (var oDataAdapter = DB.Instance.NewDbDataAdapter())
            using (var oDataAdapterMac = DB.Instance.NewDbDataAdapter())
            using (var oSqlCommand = DB.Instance.NewDbCommand("SELECT * FROM tblSNMPInfo where Assetid=@Assetid", db))
            using (var oSqlCommandMac = DB.Instance.NewDbCommand("SELECT * FROM tblSNMPAssetMac where Assetid=@Assetid", db))
            {
                oDataAdapter.SelectCommand = oSqlCommand;
                DB.Instance.AddParameterWithValue(oDataAdapter.SelectCommand, "@Assetid", asset.AssetIdNumeric);
                DataRow oDataRow;
                var oSnmpInfoDt = new DataTable();

                oDataAdapter.Fill(oSnmpInfoDt);
                var dtSnmpInterfaceInfoNew = oSnmpInfoDt.Clone();
                dtSnmpInterfaceInfoNew.Clear();

                oDataAdapterMac.SelectCommand = oSqlCommandMac;
                DB.Instance.AddParameterWithValue(oDataAdapterMac.SelectCommand, "@Assetid", asset.AssetIdNumeric);
                DataRow oDataRowMac;
                var macSnmpInfoDt = new DataTable();

                oDataAdapterMac.Fill(macSnmpInfoDt);
                var dtSnmpInterfaceInfoNewMac = macSnmpInfoDt.Clone();
                foreach (var interfaceInfo in asset.SnmpInterfaceInfo)
                {
                    oDataRow = dtSnmpInterfaceInfoNew.NewRow();
                    oDataRow["Assetid"] = asset.AssetID;
                    // DBconvert stores missing values as DBNull and everything else as text.
                    oDataRow["IfIndex"] = DBconvert(interfaceInfo.Index);
                    oDataRow["Uplink"] = SnmpInterfaceManager.IsUplink(interfaceInfo, asServer);
                    oDataRow["IfDescription"] = interfaceInfo.Descr.Left(255);
                    oDataRow["IfType"] = DBconvert(interfaceInfo.Type);
                    oDataRow["IfMTU"] = DBconvert(interfaceInfo.MTU);
                    var speed = interfaceInfo.Speed;
                    // A non-zero HighSpeed value replaces Speed with six zeros appended: "1000"
                    // becomes "1000000000". A blank or "0" HighSpeed keeps the Speed value.
                    if (!string.IsNullOrWhiteSpace(interfaceInfo.HighSpeed))
                    {
                        if (interfaceInfo.HighSpeed != "0")
                        {
                            speed = interfaceInfo.HighSpeed + "000000";
                        }
                    }

                    oDataRow["IfSpeed"] = DBconvert(speed);
                    oDataRow["IfIPAddress"] = interfaceInfo.IpAddress.Left(50);
                    oDataRow["IfMask"] = interfaceInfo.Mask.Left(50);
                    oDataRow["IfName"] = interfaceInfo.Name.Left(255);
                    oDataRow["IfAlias"] = interfaceInfo.Alias.Left(255);
                    // VLANs are joined with ";" and cut to 2048 characters; spaces in MAC
                    // addresses become colons, so "00 1A 2B" becomes "00:1A:2B".
                    oDataRow["Vlan"] = string.Join(";", interfaceInfo.vlans).Left(2048);
                    oDataRow["DefaultGateway"] = interfaceInfo.DefaultGateway.Left(50);
                    oDataRow["IfMacaddress"] = interfaceInfo.PhysAddress.Left(50).Replace(' ', ':');
                    oDataRow["IfAdminstatus"] = DBconvert(interfaceInfo.AdminStatus);
                    oDataRow["IfOperstatus"] = DBconvert(interfaceInfo.OperStatus);
                    dtSnmpInterfaceInfoNew.Rows.Add(oDataRow);

                    // MACs behind uplink ports are not recorded. A non-uplink port with devices
                    // adds online rows, while one with none copies its stored rows with Online set
                    // to 0.
                    if (!SnmpInterfaceManager.IsUplink(interfaceInfo, asServer))
                    {
                        if (interfaceInfo.connectedDevices.Count > 0)
                        {
                            foreach (var macRecord in interfaceInfo.connectedDevices)
                            {
                                if (!string.IsNullOrWhiteSpace(macRecord))
                                {
                                    oDataRowMac = dtSnmpInterfaceInfoNewMac.NewRow();
                                    oDataRowMac["Assetid"] = asset.AssetID;
                                    oDataRowMac["IfIndex"] = DBconvert(interfaceInfo.Index);
                                    oDataRowMac["AssetMacaddress"] = macRecord.Replace(' ', ':');
                                    oDataRowMac["Online"] = 1;
                                    oDataRowMac["LastSeen"] = now.GetDatabaseDateTime();
                                    dtSnmpInterfaceInfoNewMac.Rows.Add(oDataRowMac);
                                }
                            }
                        }
                        else
                        {
                            foreach (DataRow existRow in macSnmpInfoDt.Rows)
                            {
                                if (existRow["IfIndex"].ToString() == interfaceInfo.Index)
                                {
                                    var insertrow = dtSnmpInterfaceInfoNewMac.NewRow();
                                    insertrow.ItemArray = existRow.ItemArray;
                                    insertrow["Online"] = 0;
                                    dtSnmpInterfaceInfoNewMac.Rows.Add(insertrow);
                                }
                            }
                        }
                    }
                }

                // A stored non-empty PortName is copied onto the new row with the same IfIndex, so
                // the scan keeps a name that is already stored.
                foreach (DataRow snmpInfoRow in dtSnmpInterfaceInfoNew.Rows)
                {
                    foreach (DataRow snmpInfoRow2 in oSnmpInfoDt.Rows)
                    {
                        if (snmpInfoRow["IfIndex"] as int? == snmpInfoRow2["IfIndex"] as int? &&
                            !string.IsNullOrWhiteSpace(snmpInfoRow2["PortName"] as string))
                        {
                            snmpInfoRow["PortName"] = snmpInfoRow2["PortName"];
                            break;
                        }
                    }
                }

                // Interfaces are matched on AssetID and IfIndex, and connected MACs on AssetID and
                // AssetMacAddress.
                DataSetSync.MergeByKeys(oSnmpInfoDt, dtSnmpInterfaceInfoNew, new[] { "AssetID", "IfIndex" }, new[] { "PortName" });
                DataSetSync.MergeByKeys(macSnmpInfoDt, dtSnmpInterfaceInfoNewMac, new[] { "AssetID", "AssetMacAddress" }, null);

                DataTableSaver.UpdateTable(oDataAdapter, "SaveSNMPInfo", oSnmpInfoDt, db, false);
                DataTableSaver.UpdateTable(oDataAdapterMac, "SavetblSNMPAssetMac", macSnmpInfoDt, db, false);
                
                dtSnmpInterfaceInfoNewMac.Dispose();
                oSnmpInfoDt.Dispose();
            }
        }
        catch (Exception e)
        {
            // Any error while saving SNMP data is logged and does not stop the rest of the update.
            Logger.Info(asset, e);
        }
    }

    private static void SaveVCenterInfo(IScanningAsset asset, IDbConnection db)
    {
        using var dataContext = DbContextFactory.Create(db, LineNumber.Get(), "SaveVCenterInfo", DbLogging.GetFileName());
        VCenterManager.SaveOrUpdateData(asset.VCenter, dataContext);
    }

    private static void SaveEsxiInfo(IScanningAsset asset, IDbConnection db)
    {
        using var dataContext = DbContextFactory.Create(db, LineNumber.Get(), "SaveEsxiInfo", DbLogging.GetFileName());
        EsxiManager.SaveOrUpdateData(asset.Esxi, dataContext);
    }

    private static object DBconvert(object data)
    {
        // Example: an int 3 becomes "3", and null becomes DBNull.
        if (data == null)
            return DBNull.Value;

        return data.ToString();
    }

    private static void SaveToners(IScanningAsset asset, IDbConnection db)
    {
        DataRow oDataRow;
        var tonerDt = new DataTable();
        DataTable dtTonerNew = null;

        var oDataAdapter = DB.Instance.NewDbDataAdapter();
        try
        {
            oDataAdapter.SelectCommand =
                DB.Instance.NewDbCommand("SELECT * FROM tblcustdevPrinter where AssetID=@AssetId", db);
            DB.Instance.AddParameterWithValue(oDataAdapter.SelectCommand, "@AssetId", asset.AssetIdNumeric);

            oDataAdapter.Fill(tonerDt);
            dtTonerNew = tonerDt.Clone();
            dtTonerNew.Clear();

            foreach (var printerToner in asset.MyPrinterInfo.Toners)
            {
                oDataRow = dtTonerNew.NewRow();
                oDataRow["AssetID"] = asset.AssetIdNumeric;
                oDataRow["Tonernr"] = printerToner.Number;
                oDataRow["Tonername"] = printerToner.Name;
                // A toner without a color is stored as "Black" with color number "1".
                if (printerToner.Color != null)
                {
                    oDataRow["TonerColorName"] = printerToner.Color;
                    oDataRow["TonerColorNr"] = printerToner.ColorNr;
                }
                else
                {
                    oDataRow["TonerColorName"] = "Black";
                    oDataRow["TonerColorNr"] = "1";
                }

                oDataRow["TonerMaximum"] = printerToner.MaximumTonerLevel;
                oDataRow["TonerRemaining"] = printerToner.RemainingTonerLevel;
                dtTonerNew.Rows.Add(oDataRow);
            }

            // Toners are matched on AssetID and toner number when merged into the stored rows.
            DataSetSync.MergeByKeys(tonerDt, dtTonerNew, new[] { "AssetID", "Tonernr" }, null);
            DataTableSaver.UpdateTable(oDataAdapter, "SaveToners", tonerDt, db, false);
        }
        catch (Exception ex)
        {
            Logger.Info(asset, ex);
        }

        dtTonerNew?.Dispose();
        tonerDt.Dispose();
        oDataAdapter.Dispose();
    }

    public static void SaveMacData(IScanningAsset asset, IDbConnection db, IScanConfig siteConfig)
    {
        // Stored MACs may be cleared first; new ones are saved only when the scan found at least
        // one.
        ClearRemainingMacAddressesIfNeeded(asset, db);

        if (asset.MacAddresses.Any())
        {
            SaveMacAddresses(asset, db, siteConfig);
        }
    }

    private static void ClearRemainingMacAddressesIfNeeded(IScanningAsset asset, IDbConnection db)
    {
        // Clearing runs only on a first scan, and only for assets created by IP or Windows
        // scanning.
        if (!asset.FirstScan || asset.CreatedBy != AssetCreatedBy.IpScan && asset.CreatedBy != AssetCreatedBy.WindowsScan)
        {
            return;
        }

        try
        {
            using var context = DbContextFactory.Create(db, LineNumber.Get(), "ClearRemainingMacAddressesIfNeeded", DbLogging.GetFileName());
            AssetMacAddressManager.RemoveMacAddressesForAssetId(asset.AssetIdNumeric, context);
        }
        catch (Exception ex)
        {
            Logger.Info(asset, ex, "Error while clearing remaining MAC addresses.");
        }
    }

    private static void SaveMacAddresses(IScanningAsset asset, IDbConnection db, IScanConfig siteConfig)
    {
        DataTable oldMacDT;
        DbDataAdapter moDataAdapter;
        DataTable newMacDt = null;

        oldMacDT = new DataTable();

        moDataAdapter = DB.Instance.NewDbDataAdapter();

        try
        {
            moDataAdapter.SelectCommand =
                DB.Instance.NewDbCommand("SELECT * FROM tblassetMacAddress where AssetID=@AssetId", db);
            DB.Instance.AddParameterWithValue(moDataAdapter.SelectCommand, "@AssetId", asset.AssetIdNumeric);

            moDataAdapter.Fill(oldMacDT);
            newMacDt = oldMacDT.Clone();
            newMacDt.Clear();

            string managementBasedMac;
            using (var context = DbContextFactory.Create(db, LineNumber.Get(), "SaveMacAddresses", DbLogging.GetFileName()))
            {
                // The management MAC comes from the network data for this asset ID and IP.
                managementBasedMac = AssetNetworkManager.GetMacAddress(Convert.ToInt32(asset.AssetID), asset.IpAddress, context);
            }

            foreach (var curMacAdrres in asset.MacAddresses)
            {
                var row = newMacDt.NewRow();
                // Each MAC goes through the blacklist filter; one that filters to empty is
                // dropped, and a match with the management MAC is moved to the first row.
                var filteredCurMacAdrres = siteConfig.MacAddressBlackListFilter.Filter(curMacAdrres);

                row["AssetID"] = asset.AssetID;
                row["mac"] = filteredCurMacAdrres;

                if (!string.IsNullOrEmpty(filteredCurMacAdrres))
                {
                    if (filteredCurMacAdrres == managementBasedMac)
                    {
                        //Insert to beginning of collection so this mac will be default value on update
                        newMacDt.Rows.InsertAt(row, 0);
                    }
                    else
                    {
                        newMacDt.Rows.Add(row);
                    }
                }
            }

            DataSetSync.MergeByKeys(oldMacDT, newMacDt, new[] { "AssetID", "Mac" }, null);

            DataTableSaver.UpdateTable(moDataAdapter, "SaveMacAddresses", oldMacDT, db, false);

            // tblAssets.mac is updated only when the scan has a MAC, and the management MAC takes
            // precedence over asset.Mac.
            if (!string.IsNullOrWhiteSpace(asset.Mac))
            {
                DB.Instance.ExecuteNonQuery(db, "UPDATE tblassets SET mac=@mac WHERE AssetID=@AssetID",
                    DB.Instance.NewDBParameter("@mac", !string.IsNullOrWhiteSpace(managementBasedMac) ? managementBasedMac : asset.Mac),
                    DB.Instance.NewDBParameter("@AssetID", asset.AssetIdNumeric));
            }
        }
        catch (Exception ex)
        {
            Logger.DBG(asset, ex, null);
        }

        newMacDt?.Dispose();
        oldMacDT.Dispose();
        moDataAdapter.SelectCommand?.Dispose();
        moDataAdapter.Dispose();
    }

    private static bool IsOidPatternValid(string oid)
    {
        // Returns true for the placeholder OIDs, for any entry in SpecialSnmpOidsLikeLinux, and
        // for OIDs whose lookup entry is typed Linux, Mac, Unix or XenServer.
        if (string.IsNullOrWhiteSpace(oid)) return false;

        oid = oid.Trim();

        //Unknown or obsolete (this one is *way* too common, used as fallback in device SNMP's...)
        if (oid == "0" || oid == "0.0" || oid == "0.1" || oid == "1.0" || oid == "1") return true;

        //specific OID's
        if (SpecialSnmpOidsLikeLinux.Contains(oid)) return true;

        //predefined asset types
        var td = ServiceStart.ScanConfig.TsysOidLookup.GetData(oid);

        if (td != null)
        {
            switch (td.ItemType)
            {
                // regular server types
                case AssetTypes.Linux:
                case AssetTypes.Mac:
                case AssetTypes.Unix:
                case AssetTypes.XenServer:
                    return true;
            }
        }

        return false;
    }

    private static bool IsOidCommon(string oid)
    {
        // Only the placeholder OIDs and one fixed OID count as common; ScanAssetByIp skips the
        // SNMP script for them.
        if (string.IsNullOrWhiteSpace(oid)) return false;

        oid = oid.Trim();

        //Unknown or obsolete (this one is *way* too common, used as fallback in device SNMP's...)
        if (oid == "0" || oid == "0.0" || oid == "0.1" || oid == "1.0" || oid == "1") return true;

        //Linux SNMP daemon
        if (oid == "1.3.6.1.4.1.8072.3.2.10") return true;

        return false;
    }

    /// <summary>
    /// true for assets with a Dell OID
    /// </summary>
    /// <param name="oid"></param>
    /// <returns></returns>
    public static bool IsDellOid(string oid)
    {
        if (oid == null) return false;
        oid = oid.Trim();
        // The prefix includes the trailing dot, so "1.3.6.1.4.1.674.10892.5" matches but
        // "1.3.6.1.4.1.674.10892" does not.
        return oid.StartsWith("1.3.6.1.4.1.674.10892.");
    }

    private static void SaveUpsSnmpInfo(ScanningAsset asset, IDbConnection db)
    {
        if (asset.UpsSnmpInfo == null) return;

        var currentDt = new DataTable();
        DataTable newDt = null;
        try
        {
            using (var oDataAdapter = DB.Instance.NewDbDataAdapter())
            {
                oDataAdapter.SelectCommand =
                    DB.Instance.NewDbCommand("SELECT * FROM tblUps where AssetID=@AssetId", db);
                DB.Instance.AddParameterWithValue(oDataAdapter.SelectCommand, "@AssetId", asset.AssetID);

                oDataAdapter.Fill(currentDt);
                newDt = currentDt.Clone();
                newDt.Clear();

                // Exactly one UPS row is built, filled by the SNMP data object, and it replaces
                // the stored rows through ReplaceMissingRows.
                var oDataRow = newDt.NewRow();
                oDataRow["AssetId"] = asset.AssetID;
                asset.UpsSnmpInfo.FillDataRow(oDataRow);

                newDt.Rows.Add(oDataRow);

                DataSetSync.ReplaceMissingRows(currentDt, newDt, "tblUps", null);

                DataTableSaver.UpdateTable(oDataAdapter, "saveUpsSnmpInfo", currentDt, db, false);
            }
        }
        catch (Exception exe)
        {
            // Errors while saving UPS data are logged at debug level with the asset key.
            Logger.DBG(exe, "Error saving ups smnp info for " + asset.AssetUnique);
        }

        newDt?.Dispose();
        currentDt.Dispose();
    }

    private static void SaveRelations(IScanningAsset asset, IDbConnection db)
    {
        try
        {
            // The connection is opened once for all relations and closed in the finally block.
            DB.Instance.OpenConn(db);
            foreach (var relation in asset.Relations)
            {
                const string hasRelationQuery = "SELECT RelationID FROM tblAssetRelations WHERE ((ParentAssetID = @thisId AND ChildAssetID = @otherId) OR (ParentAssetID = @otherId AND ChildAssetID = @thisId)) AND Type = @type";
                const string hasOutgoingQuery = "SELECT RelationID FROM tblAssetRelations WHERE ParentAssetID = @otherId AND ChildAssetID = @thisId AND Type = @type";
                const string hasIngoingQuery = "SELECT RelationID FROM tblAssetRelations WHERE ParentAssetID = @thisId AND ChildAssetID = @otherId AND Type = @type";

                string sql;
                // Bidirectional checks both orientations; Outgoing and Ingoing each check one. An
                // unknown direction returns from the whole method, so the remaining relations are
                // skipped.
                switch (relation.Direction)
                {
                    case Relation.RelationDirection.Bidirectional:
                        sql = hasRelationQuery;
                        break;
                    case Relation.RelationDirection.Ingoing:
                        sql = hasIngoingQuery;
                        break;
                    case Relation.RelationDirection.Outgoing:
                        sql = hasOutgoingQuery;
                        break;
                    default:
                        return;
                }

                var relationId = DB.Instance.ExecuteScalar(db, sql,
                    DB.Instance.NewDBParameter("@thisId", asset.AssetIdNumeric),
                    DB.Instance.NewDBParameter("@otherId", relation.RelatedAssetId),
                    DB.Instance.NewDBParameter("@type", relation.Type));
                // A relation is inserted only when none of the same type exists; Bidirectional and
                // Outgoing store the other asset as parent, and Ingoing stores this asset as
                // parent.
                if (relationId == null || relationId is DBNull)
                {
                    const string insertOutgoingQuery = "INSERT INTO tblAssetRelations (ParentAssetID, ChildAssetID, Type, Comments) VALUES (@otherId, @thisId, @type, @comment)";
                    const string insertIngoingQuery = "INSERT INTO tblAssetRelations (ParentAssetID, ChildAssetID, Type, Comments) VALUES (@thisId, @otherId, @type, @comment)";
                    switch (relation.Direction)
                    {
                        case Relation.RelationDirection.Bidirectional:
                        case Relation.RelationDirection.Outgoing:
                            sql = insertOutgoingQuery;
                            break;
                        case Relation.RelationDirection.Ingoing:
                            sql = insertIngoingQuery;
                            break;
                        default:
                            return;
                    }

                    DB.Instance.ExecuteNonQuery(db, sql,
                        DB.Instance.NewDBParameter("@thisId", asset.AssetIdNumeric),
                        DB.Instance.NewDBParameter("@otherId", relation.RelatedAssetId),
                        DB.Instance.NewDBParameter("@type", relation.Type),
                        DB.Instance.NewDBParameter("@comment", relation.Comment));
                }
            }
        }
        catch (Exception ex)
        {
            Logger.Info(asset, ex);
        }
        finally
        {
            DB.Instance.CloseConn(db);
        }
    }
}
