/*
 * Scans a Windows host's Hyper-V virtual machines over WMI and stores them as guest rows of that
 * host's asset. ScanHyperV connects to the host's virtualization namespace and keeps the scope on
 * the scanning asset. It then lists the VMs, adds memory and MAC addresses to each by finding its
 * SystemName inside each result's InstanceID, and passes the list to UpdateAsset. UpdateAsset
 * tries to link each VM to an asset of its own, found by MAC or system name or newly created. It
 * then syncs the tblHyperVGuest and tblHyperVGuestNetwork tables and rewrites the scan-time record
 * of the host and each linked guest.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using Ralvorix.EF.Toolkit;
using System.Data.Common;
using System.Linq;
using System.Management;
using Ralvorix.Scanning.Extensions;
using PrineMex.BL;
using PrineMex.Domain.Enums;
using PrineMex.Domain.HyperV;
using PrineMex.IBL;
using PrineMex.IDL;
using PrineMex.Logging;
using PrineMex.Interfaces;
using PrineMex.Utilities.Data;
using PrineMex.Domain.Scanning;
using PrineMex.Utilities.Wmi;
using PrineMex.IDL.Base;
using PrineMex.Domain;
using PrineMex.Utilities;
using PrineMex.Utilities.ELinq;
using PrineMex.IpScanning.Hardware;
using EnumerableExtensions = PrineMex.Utilities.ELinq.EnumerableExtensions;

namespace PrineMex.HyperV
{
    public partial class HypervScanning : IHypervScanning
    {
        /// <summary>
        /// Asset type code of Hyper-V guests, checked against the scan configuration's exclude list
        /// before a missing guest asset is created.
        /// </summary>
        private const int HyperVGuestAssetType = (int)PrineMex.Utilities.BaseClasses.AssetTypes.HyperVGuestComputer;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly IScanConfig _scanConfig;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly IDB _db;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly IAssetManager _assetManager;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly IAssetCustomManager _assetCustomManager;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly IAssetMacAddressManager _assetMacAddressManager;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly IDbContextFactory _dbContextFactory;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly IDateTimeService _dateTimeService;

        /// <summary>
        /// Every dependency is required; a null argument throws ArgumentNullException naming that
        /// parameter.
        /// </summary>
        public HypervScanning(
            IScanConfig scanConfig,
            IDB db,
            IAssetManager assetManager,
            IAssetCustomManager assetCustomManager,
            IAssetMacAddressManager assetMacAddressManager, 
            IDbContextFactory dbContextFactory, 
            IDateTimeService dateTimeService)
        {
            _scanConfig = scanConfig ?? throw new ArgumentNullException("scanConfig");
            _db = db ?? throw new ArgumentNullException("db");
            _assetManager = assetManager ?? throw new ArgumentNullException("assetManager");
            _assetCustomManager = assetCustomManager ?? throw new ArgumentNullException("assetCustomManager");
            _assetMacAddressManager = assetMacAddressManager ?? throw new ArgumentNullException("assetMacAddressManager");
            _dbContextFactory = dbContextFactory ?? throw new ArgumentNullException("dbContextFactory");
            _dateTimeService = dateTimeService ?? throw new ArgumentNullException("dateTimeService");
        }

        /// <summary>
        /// Resolved once from the DI container when the type initializes and shared by all
        /// instances; used only to replace last-scan records.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly ILastScanRepository LastScanRepository = DiContainer.GetInstance<ILastScanRepository>();

        /// <summary>
        /// Returns true once the WMI connection succeeds, even if later queries or saving fail,
        /// since those failures are only logged. Returns false when the asset may not be scanned
        /// for HYPERV or when connecting throws.
        /// </summary>
        public bool ScanHyperV(ScanningAsset myScanningAsset, IDbConnection dbConnection)
        {
            List<HyperVVmInfo> hyperVVmInfoList;
            bool issuccessful = false;

            if (!myScanningAsset.OkToScan("HYPERV"))
                return issuccessful;

            Logger.LogSection(LogSection.ServiceWmi, LogLevel.Info, myScanningAsset, "HyperV scan started", LoggingType.Debug);

            // The start time is taken from the database clock before any WMI work, so the scan
            // time later written for each asset covers connecting, querying and saving.
            DateTime? startCurrentHyperScan = _dateTimeService.GetDatabaseDateTime();

            try
            {
                string wmiScope = string.Concat("\\\\", myScanningAsset.ScanDestination, "\\root\\virtualization");
                // When the asset's WindowsVersion value, cast to int, is 63 or more, the v2
                // virtualization namespace is used instead.
                if ((int)myScanningAsset.WindowsVersion >= 63)
                {
                    wmiScope += "\\v2";
                }

                Logger.LogSection(LogSection.ServiceWmi, LogLevel.Info, myScanningAsset, "Namespace: " + wmiScope, LoggingType.Debug);

                // The connected scope is stored on the asset's WMI info, where the three query
                // helpers read it, so they must run after Connect.
                myScanningAsset.WmiInfo.OmsVirtualization = new ManagementScope(wmiScope, myScanningAsset.WmiInfo.Options);
                myScanningAsset.WmiInfo.OmsVirtualization.Connect();
                issuccessful = true;

                // Order matters: the memory and network lookups fill entries of this list by
                // SystemName, and UpdateAsset needs the MAC addresses to match guest assets.
                hyperVVmInfoList = GetVirtualMachines(myScanningAsset);
                GetAssetVirtualMachinesMemoryInfo(myScanningAsset, hyperVVmInfoList);
                GetAssetVirtualMachinesNetworkInterface(myScanningAsset, hyperVVmInfoList);

                UpdateAsset(myScanningAsset, dbConnection, hyperVVmInfoList, startCurrentHyperScan);
            }
            catch (ManagementException e)
            {
                // An invalid namespace or class means the host has no Hyper-V WMI provider, which
                // is logged as a normal outcome rather than as an error.
                if (e.ErrorCode == ManagementStatus.InvalidNamespace || e.ErrorCode == ManagementStatus.InvalidClass)
                {
                    // asset does not have HyperV
                    Logger.LogSection(LogSection.ServiceWmi, LogLevel.Info, "Asset does not have Hyper-V enabled", LoggingType.Debug);
                }
                else
                {
                    Logger.LogSection(LogSection.ServiceWmi, LogLevel.Info, myScanningAsset, e, null, LoggingType.Debug);
                }
            }
            catch (Exception e)
            {
                Logger.DBG(myScanningAsset, e);
            }

            Logger.LogSection(LogSection.ServiceWmi, LogLevel.Info, myScanningAsset, "HyperV scan done", LoggingType.Debug);

            return issuccessful;
        }

        private static List<HyperVVmInfo> GetVirtualMachines(IScanningAsset myScanningAsset)
        {
            // Only rows whose elementname differs from name are kept. The name value becomes
            // SystemName, the key that the memory and network queries match on and the InstanceID
            // stored in each guest row.
            ObjectQuery objQuery = new ObjectQuery("SELECT elementname,enabledstate,healthstate,name FROM Msvm_ComputerSystem where elementname <> name");
            List<HyperVVmInfo> hyperVVmInfoList = new List<HyperVVmInfo>();

            // Forward-only, non-rewindable enumeration with a configured timeout; each result
            // object is disposed once its values are copied.
            using (ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher(objQuery)
                   {
                       Options =
                       {
                           ReturnImmediately = true,
                           Rewindable = false,
                           Timeout = WmiUtils.GetQueryTimeoutFromSettingsOrDefaultTo15Minutes()
                       },
                       Scope = myScanningAsset.WmiInfo.OmsVirtualization
                   })
            {
                try
                {
                    // A failure partway through is passed on to the caller, so a partial list is
                    // never returned; a host without Hyper-V still gives an empty list.
                    foreach (ManagementBaseObject managementBaseObject in managementObjectSearcher.Get())
                    {
                        // A null property makes ToString throw; the general catch logs and
                        // rethrows it, so ScanHyperV ends before anything is saved.
                        var info = new HyperVVmInfo()
                        {
                            Name = managementBaseObject["elementname"].ToString(),
                            SystemName = managementBaseObject["name"].ToString(),
                            Healthstate = Convert.ToInt32(managementBaseObject["healthstate"]),
                            Enabledstate = Convert.ToInt32(managementBaseObject["enabledstate"])
                        };

                        Logger.LogSection(LogSection.ServiceWmi, LogLevel.Info, myScanningAsset, "Found VM: " + info.Name, LoggingType.Debug);

                        hyperVVmInfoList.Add(info);
                        managementBaseObject.Dispose();
                    }
                }
                catch (ManagementException e)
                {
                    if (e.ErrorCode == ManagementStatus.InvalidNamespace || e.ErrorCode == ManagementStatus.InvalidClass)
                    {
                        //no hyper v
                        Logger.LogSection(LogSection.ServiceWmi, LogLevel.Info, myScanningAsset, e, null, LoggingType.Debug);
                    }
                    else
                    {
                        Logger.DBG(myScanningAsset, e);
                        throw;
                    }
                }
                catch (Exception e)
                {
                    Logger.DBG(myScanningAsset, e);
                    throw;
                }
            }

            return hyperVVmInfoList;
        }

        private static void GetAssetVirtualMachinesMemoryInfo(IScanningAsset myScanningAsset, IReadOnlyCollection<HyperVVmInfo> vmInfoList)
        {
            // Each settings row is matched to every VM whose SystemName occurs anywhere in its
            // InstanceID; if several rows match one VM, the last one read sets its TotalMemory.
            ObjectQuery objQuery = new ObjectQuery("SELECT VirtualQuantity, InstanceID FROM Msvm_MemorySettingData");

            using (ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher(objQuery)
                   {
                       Options =
                       {
                           ReturnImmediately = true,
                           Rewindable = false,
                           Timeout = WmiUtils.GetQueryTimeoutFromSettingsOrDefaultTo15Minutes()
                       },
                       Scope = myScanningAsset.WmiInfo.OmsVirtualization
                   })
            {
                // Unlike the other two queries, every error here is only logged. A memory failure
                // leaves TotalMemory null, the scan continues, and the guest row then stores
                // DBNull.
                try
                {
                    foreach (ManagementBaseObject managementBaseObject in managementObjectSearcher.Get())
                    {
                        foreach (HyperVVmInfo vmInfo in
                            vmInfoList.Where(x => managementBaseObject["InstanceID"].ToString().Contains(x.SystemName)))
                        {
                            vmInfo.TotalMemory = managementBaseObject["VirtualQuantity"].ToString();
                            Logger.LogSection(LogSection.ServiceWmi, LogLevel.Info, myScanningAsset, vmInfo.Name + " has " + vmInfo.TotalMemory + " memory", LoggingType.Debug);
                        }
                        managementBaseObject.Dispose();
                    }
                }
                catch (ManagementException e)
                {
                    if (e.ErrorCode == ManagementStatus.InvalidNamespace || e.ErrorCode == ManagementStatus.InvalidClass)
                    {
                        //no hyper v
                        Logger.LogSection(LogSection.ServiceWmi, LogLevel.Info, myScanningAsset, e, null, LoggingType.Debug);
                    }
                    else
                    {
                        Logger.DBG(myScanningAsset, e);
                    }
                }
                catch (Exception e)
                {
                    Logger.DBG(myScanningAsset, e);
                }
            }
        }

        private static void GetAssetVirtualMachinesNetworkInterface(IScanningAsset myScanningAsset, IReadOnlyCollection<HyperVVmInfo> vmInfoList)
        {
            // Uses the same InstanceID substring match as the memory query, but each matching row
            // appends a MAC, so a VM with several adapters gets several addresses in read order.
            ObjectQuery objQuery = new ObjectQuery("SELECT Address, InstanceID FROM Msvm_SyntheticEthernetPortSettingData");

            using (ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher(objQuery)
                   {
                       Options =
                       {
                           ReturnImmediately = true,
                           Rewindable = false,
                           Timeout = WmiUtils.GetQueryTimeoutFromSettingsOrDefaultTo15Minutes()
                       },
                       Scope = myScanningAsset.WmiInfo.OmsVirtualization
                   })
            {
                // Errors other than a missing namespace or class are rethrown, so ScanHyperV skips
                // saving when adapters cannot be read.
                try
                {
                    foreach (ManagementBaseObject managementBaseObject in managementObjectSearcher.Get())
                    {
                        foreach (HyperVVmInfo vmInfo in vmInfoList.Where(x => managementBaseObject["InstanceID"].ToString().Contains(x.SystemName)))
                        {
                            vmInfo.MacAddresses.Add(DesignMacAddress(managementBaseObject["Address"].ToString()));
                            Logger.LogSection(LogSection.ServiceWmi, LogLevel.Info, myScanningAsset, vmInfo.Name + " has MAC address " + DesignMacAddress(managementBaseObject["Address"].ToString()), LoggingType.Debug);
                        }
                        managementBaseObject.Dispose();
                    }
                }
                catch (ManagementException e)
                {
                    if (e.ErrorCode == ManagementStatus.InvalidNamespace || e.ErrorCode == ManagementStatus.InvalidClass)
                    {
                        //no hyper v
                        Logger.LogSection(LogSection.ServiceWmi, LogLevel.Info, myScanningAsset, e, null, LoggingType.Debug);
                    }
                    else
                    {
                        Logger.DBG(myScanningAsset, e);
                        throw;
                    }
                }
                catch (Exception e)
                {
                    Logger.DBG(myScanningAsset, e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Saves in two passes: first the tblHyperVGuest rows for the host, then each guest's
        /// network rows, which need the guest ids written by the first pass. Finally it records the
        /// scan duration for the host and every linked guest asset.
        /// </summary>
        public void UpdateAsset(ScanningAsset hostScanningAsset, IDbConnection dbConnection, List<HyperVVmInfo> hypervGuestVmsInfo, DateTime? startCurrentHyperScan)
        {
            // The host is always in the list, so a scan time is written for it even when no VM is
            // found.
            List<int> guestAssetIds = new List<int>();
            guestAssetIds.Add(hostScanningAsset.AssetIdNumeric);

            const string hypervGuestTable = "tblHyperVGuest";

            using (var destHypervGuestTable = new DataTable())
            using (var daHypervGuest = _db.NewDbDataAdapter())
            using (daHypervGuest.SelectCommand = _db.NewDbCommand($"select * from {hypervGuestTable} where AssetID = @assetid", dbConnection))
            {
                _db.AddParameterWithValue(daHypervGuest.SelectCommand, "@assetid", hostScanningAsset.AssetIdNumeric);

                daHypervGuest.Fill(destHypervGuestTable);
                // Set before Clone so the source table copies the nullable column and new rows can
                // leave lastchanged empty.
                destHypervGuestTable.Columns["lastchanged"].AllowDBNull = true;

                using (var srcHypervGuestTable = destHypervGuestTable.Clone())
                {
                    foreach (var vmInfo in hypervGuestVmsInfo)
                    {
                        // Finds or creates the guest's own asset. The result is null when nothing
                        // matches and the guest asset type is excluded, and GuestAssetId then
                        // stays unset.
                        var guestAssetOfVm = GetHyperVGuestAsset(hostScanningAsset, vmInfo, dbConnection);

                        var row = srcHypervGuestTable.NewRow();
                        row["AssetID"] = hostScanningAsset.AssetIdNumeric;
                        row["Name"] = vmInfo.Name;
                        row["Enabledstate"] = vmInfo.Enabledstate;
                        row["Healthstate"] = vmInfo.Healthstate;
                        // TotalMemory stays null when the memory query failed or found no matching
                        // setting.
                        row["Memory"] = (object)vmInfo.TotalMemory ?? DBNull.Value;
                        row["instanceID"] = vmInfo.SystemName;
                        
                        if (guestAssetOfVm != null)
                        {
                            row["GuestAssetId"] = guestAssetOfVm.Id;

                            // Two VMs can resolve to the same asset, for example through a shared
                            // MAC address; the id is kept once so only one last-scan record is
                            // written for it.
                            if (!guestAssetIds.Contains(guestAssetOfVm.Id))
                                guestAssetIds.Add(guestAssetOfVm.Id);
                        }

                        srcHypervGuestTable.Rows.Add(row);
                    }

                    Logger.LogSection(LogSection.ServiceWmi, LogLevel.Info, hostScanningAsset, $"{destHypervGuestTable.Rows.Count} existing Vms, {srcHypervGuestTable.Rows.Count} scanned", LoggingType.Debug);
                    // The stored and scanned tables are passed with AssetID, Name and GuestAssetId
                    // as key columns; afterwards only the stored table is handed to the adapter
                    // for saving.
                    DataSetSync.CompareDatasets(
                        "HYPERV", destHypervGuestTable, srcHypervGuestTable, hypervGuestTable, hostScanningAsset, dbConnection,
                        new[] {"AssetID", "Name", "GuestAssetId"}, null, null);

                    DataTableSaver.UpdateTable(daHypervGuest, $"WMI{hypervGuestTable}", destHypervGuestTable, dbConnection, false);
                }

            }

            foreach (var vmInfo in hypervGuestVmsInfo)
            {
                using (var destHypervGuestNetworkTable = new DataTable())
                using (var daGuestHypervGuestNetwork = _db.NewDbDataAdapter())
                using (daGuestHypervGuestNetwork.SelectCommand = _db.NewDbCommand("select * from tblHyperVGuestNetwork where hypervguestid = @id", dbConnection))
                {
                    // Looks up the guest row just saved, by host asset and InstanceID, so this
                    // loop must follow the first pass. The same id filters the existing network
                    // rows and is written into each new one.
                    var hyperVGuestId = Utils.FixDbNullInt(_db.ExecuteScalar(dbConnection, "select hypervguestid from tblhypervguest where assetid = @assetid and InstanceID = @id", _db.NewDBParameter("@assetid", hostScanningAsset.AssetIdNumeric), _db.NewDBParameter("@id", vmInfo.SystemName)));

                    _db.AddParameterWithValue(daGuestHypervGuestNetwork.SelectCommand, "@id", hyperVGuestId);

                    daGuestHypervGuestNetwork.Fill(destHypervGuestNetworkTable);
                    destHypervGuestNetworkTable.Columns["lastchanged"].AllowDBNull = true;

                    using (var scrHypervGuestNetworkTable = destHypervGuestNetworkTable.Clone())
                    {
                        // One source row per MAC read for the VM, including the error text
                        // DesignMacAddress returns for a malformed address.
                        foreach (string macAddress in vmInfo.MacAddresses)
                        {
                            var row = scrHypervGuestNetworkTable.NewRow();
                            row["HyperVGuestID"] = hyperVGuestId;
                            row["MacAddress"] = macAddress;
                            scrHypervGuestNetworkTable.Rows.Add(row);
                        }

                        DataSetSync.MergeRows(
                            "HYPERV", destHypervGuestNetworkTable, scrHypervGuestNetworkTable, "tblHyperVGuestNetwork",
                            hostScanningAsset, dbConnection);
                        DataTableSaver.UpdateTable(daGuestHypervGuestNetwork, $"WMItblHyperVGuestNetwork",
                            destHypervGuestNetworkTable, dbConnection, false);
                    }
                }
            }

            // A separate context is opened for the last-scan records after all table saves are
            // done.
            using (var dbContext = _dbContextFactory.Create(dbConnection))
                ProcessMultipleAssetsProcessArgs(guestAssetIds, dbContext, startCurrentHyperScan);
        }

        /// <summary>
        /// Resolves the asset that stands for a VM: an existing one found by MAC or system name, or
        /// else a newly saved Hyper-V guest asset, unless that type is excluded.
        /// </summary>
        private Asset GetHyperVGuestAsset(IScanningAsset myScanningAsset, HyperVVmInfo vmInfo, IDbConnection dbConnection)
        {
            var scanDestinationMacAddress = vmInfo.MacAddresses != null && vmInfo.MacAddresses.Count > 0
                ? vmInfo.MacAddresses[0]
                : String.Empty;

            // The unique value is the first MAC, unless the list is empty or the first MAC is
            // blacklisted, in which case it is SystemName. Example: MACs ["00:15:5D:0A:0B:0C"],
            // not blacklisted, give that MAC; an empty list gives the VM's SystemName.
            var hypervSysamUnique = EnumerableExtensions.IsNullOrEmpty(vmInfo.MacAddresses) || (vmInfo.MacAddresses[0] != null && _scanConfig.MacAddressBlackListFilter.IsMatch(vmInfo.MacAddresses[0]))
                ? vmInfo.SystemName
                : vmInfo.MacAddresses?.Count > 0 && vmInfo.MacAddresses[0] != null
                    ? vmInfo.MacAddresses[0]
                    : string.Empty;

            using (var dbContext = _dbContextFactory.Create(dbConnection))
            {
                var hyperHostAsset = _assetManager.GetAsset(myScanningAsset.AssetIdNumeric, dbContext);
                // Location 0 is used when the host asset cannot be loaded.
                var locationId = hyperHostAsset?.LocationID ?? 0;


                decimal? totalMemory = null;
                // A TotalMemory that does not parse as a decimal is treated like a missing one and
                // passed on as null.
                if (!string.IsNullOrEmpty(vmInfo.TotalMemory) && decimal.TryParse(vmInfo.TotalMemory, out decimal memory))
                    totalMemory = memory;

                // First Try to find the asset based on the MacAddresses.
                if (vmInfo.MacAddresses != null)
                {
                    // Try to find the Asset with the use of the MacAddresses of the vm.
                    var assetByMacAddress = FindAssetByMacAddress(vmInfo, scanDestinationMacAddress, hypervSysamUnique, locationId, totalMemory, dbContext);

                    if (assetByMacAddress != null)
                        return assetByMacAddress;
                }

                // Exclusion is checked only after the lookup, so VMs of an excluded type still
                // link to assets that already exist.
                if (_scanConfig.TsysAssetTypeExclude.GetData(HyperVGuestAssetType) != null)
                    return null;
                
                // The new asset gets the VM name, the host's logged-on user, the first MAC, the
                // unique value above and the host's location, with fixed manufacturer and model
                // strings.
                return _assetManager.AddAndSaveHyperV(
                    dbContext, 
                    vmInfo.Name, 
                    myScanningAsset.LoggedOn, 
                    scanDestinationMacAddress, 
                    hypervSysamUnique, 
                    locationId, 
                    totalMemory, 
                    "Microsoft Corporation", 
                    "Virtual Machine", 
                    _scanConfig.ThisServer);
            }
        }

        /// <summary>
        /// Returns the first asset found for any non-blacklisted MAC, in list order, after updating
        /// it; otherwise it may fall back to matching SystemName against the asset unique value.
        /// </summary>
        private Asset FindAssetByMacAddress(HyperVVmInfo vmInfo, string hostingMacAddress, string sysname, int locationid, decimal? totalMemory, IDbContext dbContext)
        {
            foreach (var macAddress in vmInfo.MacAddresses)
            {
                // ignore blacklisted adresses
                if (_scanConfig.MacAddressBlackListFilter.IsMatch(macAddress))
                    continue;
                
                // When an asset with the same mac exists => select that asset.
                var asset = _assetManager.GetAssetByMacAddress(macAddress, dbContext);

                if (asset != null)
                {
                    //add macaddress to the assets list of mac addresses (es Network Adapters)
                    if (_assetMacAddressManager.GetAllAssetIdsByMacAddress(macAddress, dbContext).Count <= 0)
                    {
                        var newMacAddress = new AssetMacAddress();
                        newMacAddress.AssetID = asset.Id;
                        newMacAddress.LastChanged = _dateTimeService.GetDatabaseDateTime();
                        newMacAddress.Mac = macAddress;
                        _assetMacAddressManager.CreateMacAddress(newMacAddress, dbContext);
                    }

                    return UpdateHyperVAsset(vmInfo, asset, sysname, hostingMacAddress, locationid, totalMemory, dbContext);
                }
            }


            // With a non-empty MAC list, the SystemName fallback is reached only when the
            // blacklist filter matches the list as a whole; an empty list always falls back.
            if (
                !EnumerableExtensions.IsNullOrEmpty(vmInfo.MacAddresses) &&
                !_scanConfig.MacAddressBlackListFilter.IsMatch(vmInfo.MacAddresses))
                return null;

            var assetBySysname = _assetManager.GetAssetByAssetUnique(vmInfo.SystemName, dbContext);

            return assetBySysname != null
                ? UpdateHyperVAsset(vmInfo, assetBySysname, sysname, hostingMacAddress, locationid, totalMemory, dbContext)
                : null;


        }

        /// <summary>
        /// Design a proper macaddress string (totally misconfiguration of Microsoft)
        /// </summary>
        private static string DesignMacAddress(string tmpMacAddress)
        {
            var tmp = String.Empty;
            try
            {
                // Takes the first 12 characters as six two-character pairs and joins them with
                // colons, ignoring any extra characters. Example: "00155D0A0B0C" becomes
                // "00:15:5D:0A:0B:0C".
                for (int i = 0; i <= 10; i += 2)
                {
                    tmp += tmpMacAddress.Substring(i, 2) + ":";
                }
                tmp = tmp.TrimEnd(':');
            }
            catch (Exception ex)
            {
                // An input shorter than 12 characters makes Substring throw; the caller then
                // stores this text as the address.
                tmp = "Error retrieving value";
                Logger.Info(ex, "Error during design mac address");
            }
            return tmp;
        }

        /// <summary>
        /// Replaces each asset's ScanInfoSeconds last-scan record with one holding the current
        /// database time and the elapsed scan seconds; does nothing without a start time.
        /// </summary>
        private void ProcessMultipleAssetsProcessArgs(List<int> guestAssetIds, IDbContext dbContext, DateTime? startCurrentHyperScan)
        {
            if (!startCurrentHyperScan.HasValue)
                return;

            if (guestAssetIds.Count > 0)
            {
                DateTime currentDateTime = _dateTimeService.GetDatabaseDateTime();

                // Elapsed time since the scan began, in database time; a start at 10:00:00 and a
                // current time of 10:02:30 gives 150.
                decimal seconds = Convert.ToDecimal(currentDateTime.Subtract(startCurrentHyperScan.Value).TotalSeconds);

                foreach (int guetAssetId in guestAssetIds)
                {
                    // The old record is removed and saved before the new one is added, so it is
                    // replaced rather than kept beside the new one.
                    LastScan lastScan = LastScanRepository.GetLastScanByAssetIdAndCode(guetAssetId, WaitTimeType.ScanInfoSeconds, dbContext);

                    if (lastScan != null)
                        LastScanRepository.RemoveAndSave(lastScan, dbContext);

                    lastScan = new LastScan()
                    {
                        AssetID = guetAssetId,
                        CFGcode = (int)WaitTimeType.ScanInfoSeconds,
                        Lasttime = currentDateTime,
                        Scantime = seconds
                    };
                    LastScanRepository.AddAndSave(lastScan, dbContext);
                }
            }
        }
    }
}
