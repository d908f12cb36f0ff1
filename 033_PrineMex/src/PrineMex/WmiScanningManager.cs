/*
 * Collects Windows inventory from a scanned asset over WMI and reconciles it with that asset's
 * rows in the inventory database. Each public section method first checks OkToScan, picks a WQL
 * query that suits the asset's Windows version, and passes it to GetWMI or to a specialised
 * *WmiToDatabase method. Those methods load the stored rows, fill a same-schema table from the WMI
 * objects, merge or compare the two tables, save the result and stamp the section's last scan
 * time. Repeated text such as service, group, autorun, boot, hotfix, share and feature data is
 * replaced by shared ids, resolved through lock-guarded caches on scanConfig backed by lookup
 * tables. GetWindowsVersion sets OScode, WindowsProductType and WindowsServicePack on the asset,
 * and later scans read them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management;
using System.Net;
using System.Security;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Ralvorix.Scanning.Extensions;
using PrineMex.BL;
using PrineMex.Domain;
using PrineMex.Domain.Scanning;
using PrineMex.Domain.Wmi;
using PrineMex.DL;
using PrineMex.DL.Infrastructure;
using PrineMex.IBL;
using PrineMex.IBL.WindowsCluster;
using PrineMex.IDL;
using PrineMex.Logging;
using PrineMex.Utilities;
using PrineMex.Utilities.Data;
using PrineMex.Utilities.ELinq;
using PrineMex.Utilities.Hashing;
using PrineMex.Utilities.License.Permissions;
using PrineMex.Utilities.Strings;
using PrineMex.Utilities.Wmi;
using PrineMex.Interfaces;

namespace PrineMex
{
    /// <summary>
    /// Centralization of WmiManager
    /// </summary>
    public sealed class WmiScanningManager : IWmiScanningManager
    {
        /// <summary>
        /// Supplies this server's settings, the license cache and the per-asset last uptime event.
        /// It also holds the lock objects and id caches for groups, services, autorun, boot
        /// configuration, hotfixes, shares and features, which every scan through this instance
        /// shares.
        /// </summary>
        private readonly IScanConfig scanConfig;
        /// <summary>
        /// Database helper that builds commands, adapters and parameters and runs the GetUniqueKey
        /// select-or-insert lookups used for the shared id tables.
        /// </summary>
        private readonly IDB db;
        /// <summary>
        /// Each section scan passes its caught exception to HandleConnectionError, so a failed
        /// section is handled there instead of being thrown to the caller.
        /// </summary>
        private readonly IScanningBase scanningCore;
        /// <summary>
        /// Its CheckAutorun decides whether LSAutorun may read startup commands at all.
        /// </summary>
        private readonly IRegistryScanning registryScanning;
        /// <summary>
        /// Turns event log TimeGenerated text into DateTime for uptime rows, using the asset's
        /// Vista flag and bias.
        /// </summary>
        private readonly IEventLogScanning eventLogScanning;
        /// <summary>
        /// LSSQLServer hands SQL Server discovery to this manager.
        /// </summary>
        private readonly ISqlServerManager sqlServerManager;
        /// <summary>
        /// LSWindowsCluster hands cluster node discovery to this manager.
        /// </summary>
        private readonly IWindowsClusterNodeManager windowsClusterNodeManager;
        /// <summary>
        /// Every scan takes its timestamp from GetDatabaseDateTime before it runs, and
        /// UpdateLastScan stores that value.
        /// </summary>
        private readonly IDateTimeService dateTimeService;
        /// <summary>
        /// Stores the WindowsOs records that UpdateTsysOsList builds for OS codes starting with
        /// 10.0.
        /// </summary>
        private readonly IWindowsOsRepository windowsOsRepository;

        /// <summary>
        /// Every dependency is required. A null argument throws ArgumentNullException here, and
        /// because the fields are readonly, no method below has to check them for null.
        /// </summary>
        public WmiScanningManager(IScanConfig scanConfig, IDB db, IScanningBase scanningCore, IRegistryScanning registryScanning, IEventLogScanning eventLogScanning, ISqlServerManager sqlServerManager, IWindowsClusterNodeManager windowsClusterNodeManager, IDateTimeService dateTimeService, IWindowsOsRepository windowsOsRepository)
        {
            this.scanConfig = scanConfig ?? throw new ArgumentNullException(nameof(scanConfig));
            this.db = db ?? throw new ArgumentNullException(nameof(db));
            this.scanningCore = scanningCore ?? throw new ArgumentNullException(nameof(scanningCore));
            this.registryScanning = registryScanning ?? throw new ArgumentNullException(nameof(registryScanning));
            this.eventLogScanning = eventLogScanning ?? throw new ArgumentNullException(nameof(eventLogScanning));
            this.sqlServerManager = sqlServerManager ?? throw new ArgumentNullException(nameof(sqlServerManager));
            this.windowsClusterNodeManager = windowsClusterNodeManager ?? throw new ArgumentNullException(nameof(windowsClusterNodeManager));
            this.dateTimeService = dateTimeService ?? throw new ArgumentNullException(nameof(dateTimeService));
            this.windowsOsRepository = windowsOsRepository ?? throw new ArgumentNullException(nameof(windowsOsRepository));
        }

        /// <summary>
        /// Maps the event log EventCode values selected by LSUptime to the EventType byte stored in
        /// tbluptime. Two codes can share one stored type: 6005 and 12 both become 1, and 6006 and
        /// 13 both become 2. The keys must cover every code the LSUptime query selects, because
        /// uptimeCodeWmiToDb indexes this dictionary directly and an unlisted code throws
        /// KeyNotFoundException inside GetWMI.
        /// </summary>
        static readonly Dictionary<ushort, byte> UptimeEventCodeWmiToDb = new Dictionary<ushort, byte>
        {
            {6005, 1}, // eventlog.RECORDType.EVENTLOG_RECORD_TYPE.StartData
	    {6006, 2}, // eventlog.RECORDType.EVENTLOG_RECORD_TYPE.Shutdown
	    {42, 3}, // eventlog.RECORDType.EVENTLOG_RECORD_TYPE.Sleep (Win7+)
	    {1, 4}, // eventlog.RECORDType.EVENTLOG_RECORD_TYPE.UnSleep (Win7+)
	    {6008, 5}, // eventlog.RECORDType.EVENTLOG_RECORD_TYPE.Unexpected
	    {12, 1}, // eventlog.RECORDType.EVENTLOG_RECORD_TYPE.StartData (Win10+)
	    {13, 2} // eventlog.RECORDType.EVENTLOG_RECORD_TYPE.Shutdown (Win10+)
        };

        /// <summary>
        /// Reads the operating system of the machine running this code, not a scanned asset: no
        /// Scope is set, so the searcher uses the default local namespace. Any WMI failure is
        /// swallowed by the empty catch, and the method returns whatever fields were filled before
        /// the failure, possibly none.
        /// </summary>
        private static OperatingSystemAndServicePackInfo GetOperatingSystemAndServicePackInfo()
        {
            ManagementObject currentOperatingSystem = null;
            var output = new OperatingSystemAndServicePackInfo();
            try
            {
                using (var query = new ManagementObjectSearcher("select OSLanguage, Name, Version, ServicePackMajorVersion from Win32_OperatingSystem"))
                {
                    // ReturnImmediately with Rewindable turned off gives a forward-only result
                    // that can be walked once. The timeout comes from settings and falls back to
                    // fifteen minutes. Every searcher in this class gets the same three options.
                    query.Options.ReturnImmediately = true;
                    query.Options.Rewindable = false;
                    query.Options.Timeout = WmiUtils.GetQueryTimeoutFromSettingsOrDefaultTo15Minutes();
                    foreach (ManagementBaseObject info in query.Get())
                    {
                        currentOperatingSystem = (ManagementObject)info;
                        if (currentOperatingSystem["OSLanguage"] != null)
                        {
                            // When the reported language code equals the installed UI culture's
                            // LCID, the readable English culture name replaces it; otherwise the
                            // raw numeric code is kept. For example, OSLanguage 1033 on a machine
                            // whose installed UI culture has LCID 1033 becomes English (United
                            // States), while 1031 on that same machine stays 1031.
                            output.OsLanguage = currentOperatingSystem["OSLanguage"].ToString() == CultureInfo.InstalledUICulture.LCID.ToString() ? CultureInfo.InstalledUICulture.EnglishName : currentOperatingSystem["OSLanguage"].ToString();
                        }

                        if (currentOperatingSystem["Name"] != null)
                        {
                            // Name holds several fields separated by a vertical bar. Only the text
                            // before the first bar is kept, so a value without a bar is kept
                            // whole.
                            string[] operatingSystemName = currentOperatingSystem["Name"].ToString().Split('|');
                            output.OsName = operatingSystemName[0];
                        }

                        if (currentOperatingSystem["Version"] != null)
                        {
                            output.VersionString = currentOperatingSystem["Version"].ToString();
                        }

                        if (currentOperatingSystem["ServicePackMajorVersion"] != null)
                        {
                            output.ServicePackVersion = currentOperatingSystem["ServicePackMajorVersion"].ToString();
                        }

                        // If an object yields none of the four values, the loop stops. Otherwise
                        // any later object overwrites the fields it carries.
                        if (string.IsNullOrWhiteSpace(output.OsLanguage) && string.IsNullOrWhiteSpace(output.OsName) && string.IsNullOrWhiteSpace(output.VersionString) && string.IsNullOrWhiteSpace(output.ServicePackVersion))
                        {
                            break;
                        }
                    }
                }
            }
            catch
            {
            }

            // The result is never null; fields the query could not read stay at their defaults.
            return output;
        }

        /// <summary>
        /// Puts the local OS name, language, version and service pack on one line. Fields the query
        /// could not read appear as empty text between the labels.
        /// </summary>
        public string GetLocalOSandSPVersionAsString()
        {
            var LocalOsAndSPVersion = GetOperatingSystemAndServicePackInfo();
            return "Operating System: " + LocalOsAndSPVersion.OsName + " (OS language: " + LocalOsAndSPVersion.OsLanguage + ", OS version: " + LocalOsAndSPVersion.VersionString + "), Service Pack version: " + LocalOsAndSPVersion.ServicePackVersion;
        }

        /// <summary>
        /// Returns only the local Version text, which stays at the
        /// OperatingSystemAndServicePackInfo default when the query fails.
        /// </summary>
        public string GetLocalOsVersion()
        {
            var LocalOsAndSPVersion = GetOperatingSystemAndServicePackInfo();
            return LocalOsAndSPVersion.VersionString;
        }

        /// <summary>
        /// Fills the asset's version, service pack, description, uptime, domain role and OScode
        /// from three WMI queries, then writes them to tblAssets and registers the OS code.
        /// LSOperatingSystem, LSGroups, LSUsers, GetWmiAntivirus and GetWmiWinSat read the product
        /// type, OScode or service pack set here, so this method must run before them. Each query
        /// has its own catch, so one failing query does not stop the next; an outer catch logs
        /// anything else at Info level.
        /// </summary>
        public void GetWindowsVersion(ScanningAsset myScanningAsset, IDbConnection connection, bool deployment = false)
        {
            ManagementObject objMgmt = null;
            // Holds the raw Version text. Both Utils.GetWindowsVersion and OScode are built from
            // it, and it stays empty when the first query fails.
            var temp = "";

            try
            {
                using (var query = new ManagementObjectSearcher("select version, ServicePackMajorVersion, OtherTypeDescription, description from Win32_OperatingSystem"))
                {
                    query.Options.ReturnImmediately = true;
                    query.Options.Rewindable = false;
                    query.Options.Timeout = WmiUtils.GetQueryTimeoutFromSettingsOrDefaultTo15Minutes();
                    // Unlike GetOperatingSystemAndServicePackInfo, this query runs against the
                    // scanned asset's WMI scope.
                    query.Scope = myScanningAsset.WmiInfo.OmsWMI;
                    try
                    {
                        foreach (ManagementBaseObject info in query.Get())
                        {
                            objMgmt = (ManagementObject)info;
                            temp = objMgmt["version"].ToString();
                            if (objMgmt["OtherTypeDescription"] != null)
                            {
                                myScanningAsset.OtherTypeDescription = objMgmt["OtherTypeDescription"].ToString();
                            }

                            if (objMgmt["Description"] != null)
                            {
                                myScanningAsset.Description = objMgmt["Description"].ToString();
                            }

                            // An empty ServicePackMajorVersion is stored as "0", and so is a
                            // missing one below. After the first object is read,
                            // WindowsServicePack therefore holds text that LSOperatingSystem can
                            // parse as a number when the value came from WMI as digits.
                            if (objMgmt["ServicePackMajorVersion"] != null)
                            {
                                if (objMgmt["ServicePackMajorVersion"].ToString() == "")
                                {
                                    myScanningAsset.WindowsServicePack = "0";
                                }
                                else
                                {
                                    myScanningAsset.WindowsServicePack =
                                        objMgmt["ServicePackMajorVersion"].ToString();
                                }

                                // Only the first returned object is used: both the service pack
                                // branch and the fallback leave the loop.
                                break;
                            }

                            myScanningAsset.WindowsServicePack = "0";
                            break;
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.DBG(myScanningAsset, ex);
                    }
                }

                // Derives the version enum from the raw text. IsWin2000 and the other version
                // checks used by later scans depend on this value.
                myScanningAsset.WindowsVersion = Utils.GetWindowsVersion(temp);

                // Windows 2000 assets skip the uptime query.
                if (!myScanningAsset.IsWin2000)
                {
                    using (var system = new ManagementObjectSearcher("select systemuptime from Win32_PerfFormattedData_PerfOS_System"))
                    {
                        system.Options.ReturnImmediately = true;
                        system.Options.Rewindable = false;
                        system.Options.Timeout = WmiUtils.GetQueryTimeoutFromSettingsOrDefaultTo15Minutes();
                        system.Scope = myScanningAsset.WmiInfo.OmsWMI;
                        try
                        {
                            foreach (ManagementBaseObject info in system.Get())
                            {
                                objMgmt = (ManagementObject)info;
                                try
                                {
                                    // The counter is parsed as a whole number and written straight
                                    // to tblAssets.uptime as a double. A value that does not parse
                                    // is swallowed by the empty catch, and the loop moves to the
                                    // next object, if any.
                                    myScanningAsset.Uptime = Convert.ToInt64(objMgmt["systemuptime"].ToString());

                                    this.db.ExecuteNonQuery(connection, "update tblassets set uptime=@uptime where assetid=@assetid",
                                                            this.db.NewDBParameter("@uptime", (double)myScanningAsset.Uptime),
                                                            this.db.NewDBParameter("@assetid", myScanningAsset.AssetIdNumeric));
                                    break;
                                }
                                catch
                                {
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.DBG(myScanningAsset, ex, "systemuptime");
                        }
                    }
                }

                // The third query reads the domain role, which decides PartOfDomain and the
                // product type used by many later scans.
                using (var objMgmt2 = new ManagementObjectSearcher("select domainrole from Win32_Computersystem"))
                {
                    objMgmt2.Options.ReturnImmediately = true;
                    objMgmt2.Options.Rewindable = false;
                    objMgmt2.Options.Timeout = WmiUtils.GetQueryTimeoutFromSettingsOrDefaultTo15Minutes();
                    objMgmt2.Scope = myScanningAsset.WmiInfo.OmsWMI;
                    try
                    {
                        foreach (ManagementObject obj in objMgmt2.Get())
                        {
                            objMgmt = obj;
                            // Domain roles 0 and 2 set PartOfDomain to false. Other roles leave
                            // the flag as it was, so it is never set to true here.
                            if (obj["domainrole"].ToString() == "0" || obj["domainrole"].ToString() == "2")
                            {
                                myScanningAsset.PartOfDomain = false;
                            }

                            // Collapses the six domain roles into three product types: 0 and 1
                            // give 1, 2 and 3 give 3, and 4 and 5 give 2. An unlisted value leaves
                            // WindowsProductType unchanged. GetWmiAntivirus documents 1 as
                            // workstation, 2 as domain controller and 3 as server.
                            switch (obj["domainrole"].ToString())
                            {
                                case "0":
                                case "1": myScanningAsset.WindowsProductType = 1; break;
                                case "2":
                                case "3": myScanningAsset.WindowsProductType = 3; break;
                                case "4":
                                case "5": myScanningAsset.WindowsProductType = 2; break;
                            }

                            break;
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.DBG(ex, "Error getting WindowsProducttype during get windows version");
                    }
                }

                // OScode is the raw version, followed by OtherTypeDescription when that is not the
                // empty string, followed by S for product types 2 and 3. For example, version
                // 10.0.20348 with no description on a type 3 asset gives 10.0.20348S, which
                // UpdateTsysOsList then treats as a server code.
                myScanningAsset.OScode = temp;
                // A null OtherTypeDescription also passes this test, and concatenating null adds
                // no text.
                if (myScanningAsset.OtherTypeDescription != string.Empty)
                {
                    myScanningAsset.OScode = myScanningAsset.OScode + myScanningAsset.OtherTypeDescription;
                }

                // Product types 2 and 3 both come from server domain roles; a trailing S is how
                // UpdateTsysOsList tells server codes from client codes.
                if (myScanningAsset.WindowsProductType == 2 || myScanningAsset.WindowsProductType == 3)
                {
                    myScanningAsset.OScode = myScanningAsset.OScode + "S";
                }

                // The CASE keeps a manually locked description. When Descriptionlock is 1 the
                // column is rewritten with its own value; otherwise the scanned description is
                // cast to nvarchar(300).
                using (var myCommand = db.NewDbCommand("update tblAssets set oscode=@oscode, sp=@sp, "
                + "description=case when Descriptionlock=1 then Description else cast(@description AS nvarchar(300)) end where AssetID=@AssetID"))
                {
                    try
                    {

                        myCommand.Connection = (DbConnection)connection;
                        db.AddParameterWithValue(myCommand, "@oscode", myScanningAsset.OScode);
                        db.AddParameterWithValue(myCommand, "@sp", myScanningAsset.WindowsServicePack);
                        db.AddParameterWithValue(myCommand, "@description", myScanningAsset.Description);
                        db.AddParameterWithValue(myCommand, "@AssetID", myScanningAsset.AssetIdNumeric);

                        myCommand.ExecuteNonQuery();
                    }
                    catch (Exception ex)
                    {
                        Logger.DBG(ex, "Error updating oscode service pack during get windows version");
                    }
                }

                // Runs only after OScode is final, because the S suffix chooses between the server
                // and client name tables.
                this.UpdateTsysOsList(myScanningAsset.OScode, connection, myScanningAsset);
            }
            catch (Exception ex)
            {
                Logger.Info(myScanningAsset, ex, "Error during get windows version of wmi");
            }

            // Disposes only the last object seen by any of the three loops.
            if (objMgmt != null)
            {
                objMgmt.Dispose();
            }
        }

        /// <summary>
        /// Registers a WindowsOs record for codes starting with 10.0. and marks the asset as
        /// Windows 10 or later; other codes return at once. ServiceStart.ProcessedOsCodes remembers
        /// codes already handled, so each distinct code is saved at most once while that collection
        /// holds it, across all assets. The asset flag is still set on every call.
        /// </summary>
        public void UpdateTsysOsList(string osCode, IDbConnection sqlConnection, IScanningAsset asset = null)
        {
            if (!osCode.StartsWith("10.0."))
            {
                return;
            }

            // Removes the dots and the letters S and R to build a numeric code: 10.0.19045 gives
            // 10019045, and 10.0.20348S gives 10020348. Any other non-digit character left in the
            // code makes long.Parse throw to the caller.
            long osCodeNumeric = long.Parse(osCode.Replace(".", string.Empty).Replace("S", string.Empty).Replace("R", string.Empty));

            // A trailing S selects the server names; anything else selects the client names.
            WindowsOs windowsOs = osCode.EndsWith("S") ? GetWindowsServerOs(osCode, osCodeNumeric) : GetWindowsClientOs(osCode, osCodeNumeric);

            if (windowsOs == null)
            {
                return;
            }

            // The asset argument is optional, so callers without an asset only register the code.
            if (asset != null)
            {
                asset.IsWindows10OrLater = true;
            }

            // This check comes after the asset flag, so a repeated code still marks the asset and
            // only the database write is skipped.
            if (ServiceStart.ProcessedOsCodes.ContainsKey(osCode))
            {
                return;
            }

            try
            {
                // The code is recorded before the save. The empty catch keeps any failure here
                // from stopping the write below.
                ServiceStart.ProcessedOsCodes.TryAdd(osCode, string.Empty);
            }
            catch
            {
            }

            // Wraps the existing connection in a DatabaseContext just for this repository call and
            // disposes it straight after.
            using (DatabaseContext context = new DatabaseContext(sqlConnection))
            {
                this.windowsOsRepository.AddAndSave(windowsOs, context);
            }
        }

        /// <summary>
        /// Maps a server code ending in S to a name, image and sort order by build number. Builds
        /// below 17623 give Win 2016, builds from 17623 to 19999 give Win 2019, and builds of 20000
        /// or more give Win 2022. For example, 10.0.17763S has build 17763 and becomes Win 2019
        /// with sort order 20. A code without the S, or one with a build that is not positive,
        /// yields null, and UpdateTsysOsList then stops.
        /// </summary>
        private static WindowsOs GetWindowsServerOs(string osCode, long osCodeNumeric)
        {
            if (string.IsNullOrEmpty(osCode) || !osCode.EndsWith("S"))
                return null;

            WindowsOs windowsOs;
            // Trim('S') removes the suffix so System.Version can parse the dotted numbers. A
            // three-part code fills Major, Minor and Build.
            Version osVersion = new Version(osCode.Trim('S'));
            // A two-part code such as 10.0S parses with Build set to -1, so this check returns
            // null for it.
            if (osVersion.Build <= 0)
            {
                return null;
            }

            // The thresholds are compared against Build only; Major and Minor are not examined
            // here.
            if (osVersion.Build < 17623)
            {
                windowsOs = new WindowsOs() { OsCode = osCode, OsName = "Win 2016", OsCodeNumeric = osCodeNumeric, Image = "ten10.png", SortOrder = 19 };
            }
            else if (osVersion.Build < 20000)
            {
                windowsOs = new WindowsOs() { OsCode = osCode, OsName = "Win 2019", OsCodeNumeric = osCodeNumeric, Image = "ten10.png", SortOrder = 20 };
            }
            else
            {
                windowsOs = new WindowsOs() { OsCode = osCode, OsName = "Win 2022", OsCodeNumeric = osCodeNumeric, Image = "eleven10.png", SortOrder = 22 };
            }

            return windowsOs;
        }

        /// <summary>
        /// Client builds of 20000 or more become Win 11 with sort order 21; lower builds become Win
        /// 10 with sort order 18. For example, 10.0.22631 gives Win 11, and 10.0.19045 gives Win
        /// 10. There is no build check here, so a two-part code has Build -1 and falls to Win 10.
        /// </summary>
        private static WindowsOs GetWindowsClientOs(string osCode, long osCodeNumeric)
        {
            Version osVersion = new Version(osCode);

            WindowsOs windowsOs;

            // The same 20000 boundary separates the two client names and the Win 2019 and Win 2022
            // server names.
            if (osVersion.Build >= 20000)
            {
                windowsOs = new WindowsOs() { OsCode = osCode, OsName = "Win 11", OsCodeNumeric = osCodeNumeric, Image = "eleven10.png", SortOrder = 21 };
            }
            else
            {
                windowsOs = new WindowsOs() { OsCode = osCode, OsName = "Win 10", OsCodeNumeric = osCodeNumeric, Image = "ten10.png", SortOrder = 18 };
            }

            return windowsOs;
        }

        /// <summary>
        /// Stores running processes in tblProcesses through GetWMI without key columns, so GetWMI
        /// reconciles the rows with DataSetSync.MergeRows. Like the other section methods, it does
        /// nothing when OkToScan rejects the section.
        /// </summary>
        public void LSProcess(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            if (!myScanningAsset.OkToScan(section))
            {
                return;
            }

            if (myScanningAsset.IsWin2000)
            {
                GetWMI("select Caption,ExecutablePath,Threadcount,Priority FROM Win32_Process", "tblProcesses", myScanningAsset, section, sqlConnection, false);
            }
            else
            {
                GetWMI("select Caption,ExecutablePath,Threadcount,Priority FROM Win32_Process", "tblProcesses", myScanningAsset, section, sqlConnection, false);
            }
        }

        /// <summary>
        /// Stores DCOM application ids and captions in tblDCOMapplication. No key columns are
        /// given, so GetWMI merges rows instead of comparing them by key.
        /// </summary>
        public void LSDCOMApplication(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            if (!myScanningAsset.OkToScan(section))
            {
                return;
            }

            GetWMI("select AppID, Caption FROM Win32_DCOMApplication", "tblDCOMapplication", myScanningAsset, section, sqlConnection, false);
        }

        /// <summary>
        /// Builds the Win32_PhysicalMemory query and passes it to GetWMIMemory, which also writes
        /// the memory total to tblAssets.memory.
        /// </summary>
        public void LSMemory(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            if (!myScanningAsset.OkToScan(section))
            {
                return;
            }

            string query;
            // When the WindowsVersion enum's numeric value is 100 or more, the query adds
            // ConfiguredClockSpeed, ConfiguredVoltage and SMBIOSMemoryType. GetWMIMemory prefers a
            // positive SMBIOSMemoryType over MemoryType.
            if ((int)myScanningAsset.WindowsVersion >= 100)
            {
                query = "select Capacity,DataWidth,DeviceLocator,FormFactor,InterleaveDataDepth,InterleavePosition,MemoryType," +
                        "PositionInRow,Speed,TotalWidth,TypeDetail,Manufacturer,PartNumber,SerialNumber,SKU,ConfiguredClockSpeed,ConfiguredVoltage,SMBIOSMemoryType FROM Win32_PhysicalMemory";
            }
            else
            {
                query = "select Capacity,DataWidth,DeviceLocator,FormFactor,InterleaveDataDepth,InterleavePosition,MemoryType," +
                        "PositionInRow,Speed,TotalWidth,TypeDetail,Manufacturer,PartNumber,SerialNumber,SKU                             FROM Win32_PhysicalMemory";
            }

            GetWMIMemory(query, myScanningAsset, section, sqlConnection);
        }

        /// <summary>
        /// The key columns AssetID and Location make GetWMI compare stored and scanned memory
        /// arrays by location instead of merging whole rows.
        /// </summary>
        public void LSMemoryArray(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            if (!myScanningAsset.OkToScan(section))
            {
                return;
            }

            GetWMI("select Location,MaxCapacity,MemoryDevices,MemoryErrorCorrection,Tag,Use FROM " + "Win32_PhysicalMemoryArray", "tblPhysicalMemoryArray", myScanningAsset, section, sqlConnection, false, false, "", new[] { "AssetID", "Location" });
        }

        /// <summary>
        /// ChassisTypes is an array, which GetWMI stores as comma-separated text.
        /// </summary>
        public void LSSystemEnclosure(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            if (!myScanningAsset.OkToScan(section))
            {
                return;
            }

            GetWMI("select ChassisTypes,LockPresent,Manufacturer,SecurityStatus,SerialNumber,SMBIOSAssetTag,Version from Win32_SystemEnclosure", "tblSystemEnclosure", myScanningAsset, section, sqlConnection, false);
        }

        /// <summary>
        /// Services go through GetWMIServices. It replaces caption, name, path and start account
        /// with a shared ServiceuniqueID and turns State and StartMode into numeric ids.
        /// </summary>
        public void LSServices(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            if (!myScanningAsset.OkToScan(section))
            {
                return;
            }

            GetWMIServices("select Acceptpause,Acceptstop,Caption,Desktopinteract,Name,Pathname,Started,Startmode,Startname,State from Win32_Service",
                myScanningAsset, section, sqlConnection);
        }

        /// <summary>
        /// Properties whose names contain date, such as InstallDate, are converted by
        /// WmiUtils.WmiDateToDate inside GetWMI; the other selected properties are copied only when
        /// tblCodecFile has a column of the same name.
        /// </summary>
        public void LSCodec(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            if (!myScanningAsset.OkToScan(section))
            {
                return;
            }

            GetWMI("select Archive,Caption,Compressed,CompressionMethod,Description,Drive,Encrypted,EncryptionMethod,Extension," +
                   "FileName,FileSize,FileType,FSName,Group,Hidden,InstallDate,Manufacturer,Status,System,Version  FROM Win32_CodecFile", "tblCodecFile", myScanningAsset, section, sqlConnection, false);
        }

        /// <summary>
        /// Monitor rows go to tblDesktopMonitor and are merged without key columns.
        /// </summary>
        public void LSDesktopMonitor(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            if (!myScanningAsset.OkToScan(section))
            {
                return;
            }

            GetWMI("select Availability,Caption,DeviceID,MonitorManufacturer,PixelsPerXLogicalInch,PixelsPerYLogicalInch," +
                   "ScreenHeight,ScreenWidth,PNPDeviceID FROM Win32_DesktopMonitor", "tblDesktopMonitor", myScanningAsset, section, sqlConnection, false);
        }

        /// <summary>
        /// GetWMI copies only properties that have a matching tblDesktop column and skips the rest
        /// of the select list without error.
        /// </summary>
        public void LSDesktop(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            if (!myScanningAsset.OkToScan(section))
            {
                return;
            }

            GetWMI("select BorderWidth,CoolSwitch,CursorBlinkRate,DragFullWindows,GridGranularity,IconSpacing,IconTitleFaceName,IconTitleSize," +
                   "IconTitleWrap,Name,Pattern,ScreenSaverActive,ScreenSaverExecutable,ScreenSaverSecure,ScreenSaverTimeout,Wallpaper,WallpaperStretched,WallpaperTiled FROM Win32_Desktop", "tblDesktop", myScanningAsset, section, sqlConnection, false);
        }

        /// <summary>
        /// Baseboard data goes to tblBaseboard through the generic merge path.
        /// </summary>
        public void LSBaseboard(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            if (!myScanningAsset.OkToScan(section))
            {
                return;
            }

            GetWMI("select HostingBoard,Manufacturer,Product,SerialNumber,Version FROM Win32_BaseBoard", "tblBaseboard", myScanningAsset, section, sqlConnection, false);
        }

        /// <summary>
        /// PowerManagementCapabilities is an array and is stored as comma-separated text.
        /// </summary>
        public void LSBattery(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            if (!myScanningAsset.OkToScan(section))
            {
                return;
            }

            // The padding spaces inside the string literal are part of the WQL text.
            GetWMI("select Availability,BatteryStatus,Chemistry,DesignCapacity,DeviceID,Name,PowerManagementCapabilities,PowerManagementSupported," +
                   "SmartBatteryVersion                                           FROM Win32_Battery", "tblBattery", myScanningAsset, section, sqlConnection, false);
        }

        /// <summary>
        /// Capabilities is an array and is stored as comma-separated text.
        /// </summary>
        public void LSCDrom(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            if (!myScanningAsset.OkToScan(section))
            {
                return;
            }

            GetWMI("select Capabilities,Caption,Drive,Manufacturer,SCSIBus,SCSILogicalUnit,SCSIPort,SCSITargetId                                                          " +
                   "FROM Win32_CDROMDrive", "tblCDROMdrive", myScanningAsset, section, sqlConnection, false);
        }

        /// <summary>
        /// Only captions are read, so tblCOMApplication rows differ by caption and asset alone.
        /// </summary>
        public void LSCOMApplication(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            if (!myScanningAsset.OkToScan(section))
            {
                return;
            }

            GetWMI("select Caption FROM Win32_COMApplication", "tblCOMApplication", myScanningAsset, section, sqlConnection, false);
        }

        /// <summary>
        /// Component category captions and ids go to tblComponentCategory through the generic merge
        /// path.
        /// </summary>
        public void LSComponentcat(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            if (!myScanningAsset.OkToScan(section))
            {
                return;
            }

            GetWMI("select caption,categoryID FROM Win32_ComponentCategory", "tblComponentCategory", myScanningAsset, section, sqlConnection, false);
        }

        /// <summary>
        /// Runs when the section is allowed or when this server has renamedComputerDetection on, so
        /// the serial number and UUID are recorded even with the section turned off. It should run
        /// before LSCompSystem, because ComputerSystemWmiToDatabase copies the
        /// ComputerSystemProductVersion set by this scan into Model for Lenovo manufacturers.
        /// </summary>
        public void LSCompsysprod(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            if (!myScanningAsset.OkToScan(section) && !this.scanConfig.TsysAsServersCache.ThisServer.renamedComputerDetection)
            {
                return;
            }

            this.ComputerSystemProductWmiToDatabase("select IdentifyingNumber,UUID,Version FROM Win32_ComputerSystemProduct", myScanningAsset, section, sqlConnection);
        }

        /// <summary>
        /// ReleaseDate contains date and is converted to DateTime. The BiosCharacteristics and
        /// InstallableLanguages arrays become comma-separated text.
        /// </summary>
        public void LSBios(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            if (!myScanningAsset.OkToScan(section))
            {
                 return;
            }

            if (myScanningAsset.IsWin2000)
            {
                GetWMI("select BiosCharacteristics,Caption,CurrentLanguage,InstallableLanguages,Manufacturer,PrimaryBIOS,ReleaseDate,SerialNumber,SMBIOSBIOSVersion,SMBIOSMajorVersion,SMBIOSMinorVersion,SMBIOSPresent,Version FROM Win32_Bios", "tblbios", myScanningAsset, section, sqlConnection, false);
            }
            else
            {
                GetWMI("select BiosCharacteristics,Caption,CurrentLanguage,InstallableLanguages,Manufacturer,PrimaryBIOS,ReleaseDate,SerialNumber,SMBIOSBIOSVersion,SMBIOSMajorVersion,SMBIOSMinorVersion,SMBIOSPresent,Version FROM Win32_Bios", "tblbios", myScanningAsset, section, sqlConnection, false);
            }
        }

        /// <summary>
        /// Boot configuration goes through BootConfigurationWMIToDB, which replaces its five text
        /// fields with one hashed shared id.
        /// </summary>
        public void LSBootconfiguration(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            if (!myScanningAsset.OkToScan(section))
            {
                return;
            }

            this.BootConfigurationWMIToDB("select BootDirectory,Caption,ConfigurationPath,ScratchDirectory,TempDirectory FROM Win32_BootConfiguration", myScanningAsset, section, sqlConnection);
        }

        /// <summary>
        /// Bus rows go to tblbus through the generic merge path.
        /// </summary>
        public void LSBus(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            if (!myScanningAsset.OkToScan(section))
            {
                return;
            }

            GetWMI("select BusNum,BusType,DeviceID FROM Win32_Bus", "tblbus", myScanningAsset, section, sqlConnection, false);
        }

        /// <summary>
        /// The key columns AssetID and Index match stored and scanned adapter configurations by
        /// adapter index. GetWMI joins the IPAddress and IPSubnet arrays with '-' instead of ','.
        /// The Windows 2000 query omits registration, metric and NetBIOS properties that the later
        /// query requests.
        /// </summary>
        public void LSNetwork(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            if (!myScanningAsset.OkToScan(section))
            {
                return;
            }

            if (myScanningAsset.IsWin2000)
            {
                GetWMI("select Databasepath,DefaultIPGateway,Description,DHCPenabled,DHCPserver,DNSDomain,DNSDomainSuffixSearchOrder," +
                       "DNSEnabledForWinsResolution,DNSHostname,DNSServerSearchOrder,GatewayCostMetric,IPAddress,IPEnabled,IPFiltersecurityEnabled," +
                       "IPPortSecurityEnabled,IPSecPermitIPProtocols,IPSecPermitTCPPorts,IPSubnet,MACaddress,ServiceName,WINSEnableLMHostsLookup,WINSPrimaryserver," +
                       "WINSScopeID,WINSSecondaryserver,Index FROM Win32_NetworkAdapterConfiguration", "tblNetwork", myScanningAsset, section, sqlConnection, false, false, "", new List<string>() { "AssetID", "Index" });
            }
            else
            {
                GetWMI("select Databasepath,DefaultIPGateway,Description,DHCPenabled,DHCPserver,DNSDomain,DNSDomainSuffixSearchOrder," +
                       "DNSEnabledForWinsResolution,DNSHostname,DNSServerSearchOrder,DomainDNSRegistrationEnabled,FullDNSRegistrationEnabled,GatewayCostMetric,IPAddress,IPConnectionMetric,IPEnabled,IPFiltersecurityEnabled," +
                       "IPPortSecurityEnabled,IPSecPermitIPProtocols,IPSecPermitTCPPorts,IPSubnet,MACaddress,ServiceName,TcpipNetbiosOptions,WINSEnableLMHostsLookup,WINSPrimaryserver," +
                       "WINSScopeID,WINSSecondaryserver,Index FROM Win32_NetworkAdapterConfiguration", "tblNetwork", myScanningAsset, section, sqlConnection, false, false, "", new List<string>() { "AssetID", "Index" });
            }

            // During the network section, GetWMI appended each MACAddress to
            // myScanningAsset.MacAddresses, which SaveMacData now uses. The save therefore has to
            // follow the scan.
            IpScanner.SaveMacData(myScanningAsset, sqlConnection, scanConfig);
        }

        /// <summary>
        /// On Vista and later, reads physical adapters whose manufacturer is not Microsoft, plus
        /// those whose PNPDeviceID starts with VMBUS\. Earlier systems other than Windows 2000 read
        /// non-Microsoft adapters whose PNPDeviceID does not start with ROOT\. Windows 2000 assets
        /// get no query. Rows are keyed by NetConnectionID, and GetWMI divides Speed by 1,000,000,
        /// so 1000000000 is stored as 1000.
        /// </summary>
        public void LSNetworkAdapter(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            if (!myScanningAsset.OkToScan(section))
            {
                return;
            }

            if (myScanningAsset.IsVistaOrLater)
            {
                // The C# literal \\\\ becomes \\ in the WQL text, which WQL reads as a single
                // backslash inside the quoted LIKE pattern.
                GetWMI("select MACAddress,Manufacturer,Name,NetConnectionID,NetEnabled,Speed from                 Win32_NetworkAdapter where physicaladapter=true and (Manufacturer != 'Microsoft' or PNPdeviceID like 'VMBUS\\\\%') ", "tblNetworkAdapter", myScanningAsset, section, sqlConnection, false, false, "", new List<string>() { "AssetID", "NetConnectionID" });
            }
            else
            {
                if (!myScanningAsset.IsWin2000)
                {
                    // NetEnabled is not selected on this path, so that column gets no value from
                    // this query.
                    GetWMI("select MACAddress,Manufacturer,Name,NetConnectionID,Speed FROM Win32_NetworkAdapter WHERE Manufacturer != 'Microsoft' AND NOT PNPDeviceID LIKE 'ROOT\\\\%'", "tblNetworkAdapter", myScanningAsset, section, sqlConnection, false, false, "", new List<string>() { "AssetID", "NetConnectionID" });
                }
            }
        }

        /// <summary>
        /// Uses the same renamedComputerDetection override as LSCompsysprod. On assets other than
        /// Windows 2000, WMIQueryValid first checks whether Win32_ComputerSystem accepts
        /// NumberOfLogicalProcessors. The full query includes that property only when the check
        /// succeeds, so a system without it still gets every other column.
        /// </summary>
        public void LSCompSystem(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            if (!myScanningAsset.OkToScan(section) && !this.scanConfig.TsysAsServersCache.ThisServer.renamedComputerDetection)
            {
                return;
            }

            if (myScanningAsset.IsWin2000)
            {
                this.ComputerSystemWmiToDatabase("SELECT AdminPasswordStatus,AutomaticResetBootOption,AutomaticResetCapability,BootOptionOnLimit,BootoptionOnWatchDog,BootRomSupported,ChassisBootupState,"
                                                 + "CurrentTimeZone,DaylightInEffect,Domainrole,FrontPanelResetStatus,Infraredsupported,KeyboardPasswordStatus,Manufacturer,Model,NetworkServerModeEnabled,NumberOfProcessors,PauseAfterReset,PowerOnPasswordStatus,"
                                                 + "Powerstate,PowerSupplyState,ResetCapability,ResetCount,Resetlimit,Roles,SystemStartupDelay,SystemStartupSetting,SystemType,ThermalState,TotalPhysicalMemory,Wakeuptype FROM Win32_ComputerSystem", myScanningAsset, section, sqlConnection);
            }
            else
            {
                // The check runs a real query against the asset, which costs one extra WMI round
                // trip per scan.
                if (WMIQueryValid("select NumberOfLogicalProcessors from Win32_ComputerSystem", myScanningAsset.WmiInfo.OmsWMI))
                {
                    this.ComputerSystemWmiToDatabase("SELECT AdminPasswordStatus,AutomaticResetBootOption,AutomaticResetCapability,BootOptionOnLimit,BootoptionOnWatchDog,BootRomSupported,ChassisBootupState,"
                                                     + "CurrentTimeZone,DaylightInEffect,Domainrole,EnableDaylightSavingsTime,FrontPanelResetStatus,Infraredsupported,KeyboardPasswordStatus,Manufacturer,Model,"
                                                     + "NetworkServerModeEnabled,NumberOfProcessors,NumberOfLogicalProcessors,PartOfDomain,PauseAfterReset,PowerOnPasswordStatus,Powerstate,PowerSupplyState,ResetCapability,ResetCount,Resetlimit,Roles,"
                                                     + "SystemStartupDelay,SystemStartupSetting,SystemType,ThermalState,TotalPhysicalMemory,Wakeuptype FROM Win32_ComputerSystem", myScanningAsset, section, sqlConnection);
                }
                else
                {
                    this.ComputerSystemWmiToDatabase("SELECT AdminPasswordStatus,AutomaticResetBootOption,AutomaticResetCapability,BootOptionOnLimit,BootoptionOnWatchDog,BootRomSupported,ChassisBootupState,"
                                                     + "CurrentTimeZone,DaylightInEffect,Domainrole,EnableDaylightSavingsTime,FrontPanelResetStatus,Infraredsupported,KeyboardPasswordStatus,Manufacturer,Model,"
                                                     + "NetworkServerModeEnabled,NumberOfProcessors,PartOfDomain,PauseAfterReset,PowerOnPasswordStatus,"
                                                     + "Powerstate,PowerSupplyState,ResetCapability,ResetCount,Resetlimit,Roles,SystemStartupDelay,SystemStartupSetting,SystemType,ThermalState,TotalPhysicalMemory,Wakeuptype FROM Win32_ComputerSystem", myScanningAsset, section, sqlConnection);
                }
            }
        }
        /// <summary>
        /// Skipped for product types 0 and 2; GetWindowsVersion sets 2 for domain roles 4 and 5.
        /// Windows 2000 selects groups whose domain equals the asset name, and later systems select
        /// groups with LocalAccount true.
        /// </summary>
        public void LSGroups(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            if (myScanningAsset.OkToScan(section) && myScanningAsset.WindowsProductType != 0 && myScanningAsset.WindowsProductType != 2)
            {
                // The asset name is inserted into the WQL text between single quotes as it stands.
                this.GroupsWMIToDatabase(myScanningAsset.IsWin2000 ? "SELECT Name,SID from Win32_Group where domain = '" + myScanningAsset.AssetName + "'" : "SELECT Name,SID from Win32_Group where LocalAccount='True'", myScanningAsset, section, sqlConnection);
            }
        }

        /// <summary>
        /// Chooses one of three column lists. The middle list, which lacks the
        /// DataExecutionPrevention properties, is used for OScode 5.2.3790 with product type below
        /// 2 and service pack below 2, for 5.2.3790 with product type above 1 and service pack
        /// below 1, and for 5.1.2600 with product type below 2 and service pack below 2. int.Parse
        /// of WindowsServicePack runs only when OScode matches, and GetWindowsVersion must already
        /// have set it to a number.
        /// </summary>
        public void LSOperatingSystem(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            if (!myScanningAsset.OkToScan(section))
            {
                return;
            }

            if (myScanningAsset.IsWin2000)
            {
                GetWMI("SELECT BuildType,Caption,Codeset,Countrycode,Currenttimezone,Debug,ForegroundApplicationBoost,InstallDate,MaxProcessMemorySize,NumberOfLicensedUsers,Organization,OSLanguage,OSProductSuite,OSType," +
                       "PlusProductID,PlusVersionNumber,RegisteredUser,SerialNumber,ServicePackMajorVersion,ServicePackMinorVersion,SizeStoredInPagingFiles,SystemDevice,TotalVirtualMemorysize,TotalVisibleMemorySize,Version,WindowsDirectory       " +
                       "FROM Win32_OperatingSystem", "tblOperatingsystem", myScanningAsset, section, sqlConnection, false);
            }
            else if ((myScanningAsset.OScode == "5.2.3790" && myScanningAsset.WindowsProductType < 2 && int.Parse(myScanningAsset.WindowsServicePack) < 2) ||
                     (myScanningAsset.OScode == "5.2.3790" && myScanningAsset.WindowsProductType > 1 && int.Parse(myScanningAsset.WindowsServicePack) < 1) ||
                     (myScanningAsset.OScode == "5.1.2600" && myScanningAsset.WindowsProductType < 2 && int.Parse(myScanningAsset.WindowsServicePack) < 2))
            {
                // OtherTypeDescription, ProductType and Suitemask appear in both later lists but
                // not in the Windows 2000 list.
                GetWMI("SELECT BuildType,Caption,Codeset,Countrycode,Currenttimezone,Debug,EncryptionLevel,ForegroundApplicationBoost,InstallDate,LargeSystemCache,MaxProcessMemorySize,NumberOfLicensedUsers,Organization,OSLanguage,OSProductSuite,OSType,OtherTypeDescription,"
                       + "PlusProductID,PlusVersionNumber,ProductType,RegisteredUser,SerialNumber,ServicePackMajorVersion,ServicePackMinorVersion,SizeStoredInPagingFiles,Suitemask,SystemDevice,SystemDrive,TotalVirtualMemorysize,TotalVisibleMemorySize,Version,WindowsDirectory "
                       + "FROM Win32_OperatingSystem", "tblOperatingsystem", myScanningAsset, section, sqlConnection, false);
            }
            else
            {
                GetWMI("SELECT BuildType,Caption,Codeset,Countrycode,Currenttimezone,DataExecutionPrevention_32BitApplications,DataExecutionPrevention_Available,DataExecutionPrevention_Drivers,DataExecutionPrevention_Supportpolicy," +
                       "Debug,EncryptionLevel,ForegroundApplicationBoost,InstallDate,LargeSystemCache,MaxProcessMemorySize,NumberOfLicensedUsers,Organization,OSLanguage,OSProductSuite,OSType,OtherTypeDescription,PlusProductID,PlusVersionNumber,ProductType," +
                       "RegisteredUser,SerialNumber,ServicePackMajorVersion,ServicePackMinorVersion,SizeStoredInPagingFiles,Suitemask,SystemDevice,SystemDrive,TotalVirtualMemorysize,TotalVisibleMemorySize,Version,WindowsDirectory    FROM Win32_OperatingSystem", "tblOperatingsystem", myScanningAsset, section, sqlConnection, false);
            }
        }

        /// <summary>
        /// Uses the same product-type gate as LSGroups. Rows are keyed by AssetID and SID, and
        /// GetWMI sets BuildInAdmin when the SID ends in -500.
        /// </summary>
        public void LSUsers(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            if (myScanningAsset.OkToScan(section) && myScanningAsset.WindowsProductType != 0 && myScanningAsset.WindowsProductType != 2)
            {
                if (myScanningAsset.IsWin2000)
                {
                    GetWMI("SELECT Accounttype,Disabled,Fullname,Lockout,Name,PasswordChangeable,PasswordExpires,PasswordRequired,SID,Status from Win32_UserAccount where domain = '" + myScanningAsset.AssetName + "'", "tblUsers", myScanningAsset, section, sqlConnection, false, false, "", new List<string> { "AssetID", "SID" });
                }
                else
                {
                    GetWMI("SELECT Accounttype,Disabled,Fullname,Lockout,Name,PasswordChangeable,PasswordExpires,PasswordRequired,SID,Status from Win32_useraccount where domain = '" + myScanningAsset.AssetName + "'", "tblUsers", myScanningAsset, section, sqlConnection, false, false, "", new List<string> { "AssetID", "SID" });
                }
            }
        }

        /// <summary>
        /// Runs only for assets that are neither Windows 2000 nor Vista or later. The section check
        /// comes after the two version checks.
        /// </summary>
        public void LSProxy(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            if (myScanningAsset.IsWin2000)
            {
                return;
            }

            if (myScanningAsset.IsVistaOrLater)
            {
                return;
            }

            if (myScanningAsset.OkToScan(section))
            {
                GetWMI("SELECT Proxyportnumber,Proxyserver FROM Win32_Proxy", "tblProxy", myScanningAsset, section, sqlConnection, false);
            }
        }

        /// <summary>
        /// Reads Win32_DiskDrive into tblFloppy, keyed by AssetID and Name. On Vista and later it
        /// also reads FirmwareRevision and SerialNumber, and GetWMI passes the serial through
        /// FixHexadecimalSerial for this section.
        /// </summary>
        public void LSFloppy(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            if (!myScanningAsset.OkToScan(section))
            {
                return;
            }

            if (myScanningAsset.IsVistaOrLater)
            {
                GetWMI("select bytespersector,InterfaceType,Manufacturer,Model,Name,Partitions,Sectorspertrack,Size,Status," +
                       "Totalcylinders,Totalheads,Totalsectors,Totaltracks,TracksperCylinder,FirmwareRevision,SerialNumber FROM" +
                       " Win32_DiskDrive", "tblFloppy", myScanningAsset, section, sqlConnection, false, false, "", new List<string> { "AssetID", "Name" });
            }
            else
            {
                GetWMI("select bytespersector,InterfaceType,Manufacturer,Model,Name,Partitions,Sectorspertrack,Size,Status," +
                       "Totalcylinders,Totalheads,Totalsectors,Totaltracks,TracksperCylinder                               " +
                       "FROM Win32_DiskDrive", "tblFloppy", myScanningAsset, section, sqlConnection, false, false, "", new List<string> { "AssetID", "Name" });
            }
        }

        /// <summary>
        /// Share scanning is handled by GetWmiShareSharePermissions, which writes both tblShares
        /// and tblSharePermissions.
        /// </summary>
        public void LSShares(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            if (!myScanningAsset.OkToScan(section))
            {
                return;
            }

            this.GetWmiShareSharePermissions(myScanningAsset, section, sqlConnection);
        }

        /// <summary>
        /// Reads startup commands only when registryScanning.CheckAutorun accepts the asset.
        /// Otherwise it logs a FatalError entry naming the asset to the database and reads nothing.
        /// The query leaves out desktop.ini commands.
        /// </summary>
        public void LSAutorun(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            if (!myScanningAsset.OkToScan(section))
            {
                return;
            }

            // When the check fails, UpdateLastScan is not called for this section.
            if (this.registryScanning.CheckAutorun(myScanningAsset))
            {
                this.AutorunWMIToDatabase("select Caption,Command,Location FROM Win32_StartupCommand where command <> 'desktop.ini'", myScanningAsset, section, sqlConnection);
            }
            else
            {
                DbLogging.LogToDB(ScanningErrorType.FatalError, myScanningAsset.AssetUnique + " is incorrectly configured to allow autorun scanning", this.scanConfig.ThisServer);
            }
        }

        /// <summary>
        /// The key columns AssetID and Caption match logical disks by their drive caption.
        /// </summary>
        public void LSHarddisk(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            if (!myScanningAsset.OkToScan(section))
            {
                return;
            }

            GetWMI("select Caption,Compressed,Description,DriveType,FileSystem,Freespace,Size,Volumename,Volumeserialnumber FROM Win32_LogicalDisk", "tblDiskdrives", myScanningAsset, section, sqlConnection, false, false, "", new List<string> { "AssetID", "Caption" });
        }

        /// <summary>
        /// The later query adds Comment, EnableBIDI, Local, Network and DeviceId to the Windows
        /// 2000 column list.
        /// </summary>
        public void LSPrinters(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            if (!myScanningAsset.OkToScan(section))
            {
                return;
            }

            if (myScanningAsset.IsWin2000)
            {
                GetWMI("select Capabilitydescriptions,Caption,Horizontalresolution,Location,Portname,Printjobdatatype,Printprocessor,Sharename,Status,verticalresolution FROM Win32_Printer", "tblPrinters", myScanningAsset, section, sqlConnection, false);
            }
            else
            {
                GetWMI("select Capabilitydescriptions,Caption,Comment,EnableBIDI,Horizontalresolution,Local,Location,Network,Portname,Printjobdatatype,Printprocessor,Sharename,Status,verticalresolution,DeviceId FROM Win32_Printer", "tblPrinters", myScanningAsset, section, sqlConnection, false);
            }
        }

        /// <summary>
        /// Inside GetWMI, AdapterRAM is replaced by the registry value
        /// HardwareInformation.qwMemorySize when a display class subkey matches the card's
        /// PNPDeviceID. PNPDeviceID must stay in the select list for that lookup.
        /// </summary>
        public void LSVideoController(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            if (!myScanningAsset.OkToScan(section))
            {
                return;
            }

            GetWMI("select AdapterCompatibility,AdapterRAM,Availability,Caption,CurrentBitsPerPixel,CurrentHorizontalResolution," +
                   "CurrentNumberOfColors,CurrentRefreshRate,CurrentScanMode,CurrentVerticalResolution,DeviceID,DeviceSpecificPens," +
                   "DriverVersion,MaxRefreshRate,MinRefreshRate,Monochrome,NumberOfColorPlanes,VideoArchitecture,VideoMemoryType,VideoModeDescription,PNPDeviceID               FROM Win32_VideoController", "tblVideoController", myScanningAsset, section, sqlConnection, false);
        }

        /// <summary>
        /// USB controller captions and manufacturers go to tblUSBController and are merged without
        /// keys.
        /// </summary>
        public void LSUSBController(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            if (!myScanningAsset.OkToScan(section))
            {
                return;
            }

            GetWMI("select Caption,Manufacturer,ProtocolSupported                                    " +
                   "FROM Win32_USBController", "tblUSBController", myScanningAsset, section, sqlConnection, false);
        }

        /// <summary>
        /// Capabilities is an array and is stored as comma-separated text in tblTapeDrive.
        /// </summary>
        public void LSTapeDrive(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            if (!myScanningAsset.OkToScan(section))
            {
                return;
            }

            GetWMI("select Availability,Capabilities,Caption,Compression,DefaultBlockSize,DeviceID,Manufacturer,MaxBlockSize,MaxMediaSize,MaxPartitionCount,MediaType,MinBlockSize,NeedsCleaning,NumberOfMediaSupported,Padding                                     " +
                   "FROM Win32_TapeDrive", "tblTapeDrive", myScanningAsset, section, sqlConnection, false);
        }

        /// <summary>
        /// Only caption and manufacturer are kept for sound devices.
        /// </summary>
        public void LSSoundDevice(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            if (!myScanningAsset.OkToScan(section))
            {
                return;
            }

            GetWMI("select Caption,Manufacturer         " +
                   "FROM Win32_SoundDevice", "tblSoundDevice", myScanningAsset, section, sqlConnection, false);
        }

        /// <summary>
        /// Serial port rows go to tblSerialPort through the generic merge path.
        /// </summary>
        public void LSSerialPort(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            if (!myScanningAsset.OkToScan(section))
            {
                return;
            }

            GetWMI("select Availability,Binary,DeviceID,MaxBaudRate,MaximumInputBufferSize,MaximumOutputBufferSize,OSAutoDiscovered,ProviderType                                    " +
                   "FROM Win32_SerialPort", "tblSerialPort", myScanningAsset, section, sqlConnection, false);
        }

        /// <summary>
        /// SCSI controller rows go to tblSCSIController through the generic merge path.
        /// </summary>
        public void LSSCSIController(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            if (!myScanningAsset.OkToScan(section))
            {
                return;
            }

            GetWMI("select Availability,Caption,Manufacturer,ProtocolSupported                                    " +
                   "FROM Win32_SCSIController", "tblSCSIController", myScanningAsset, section, sqlConnection, false);
        }

        /// <summary>
        /// Hotfixes go through QuickFixEngineeringWmiToDatabase. It turns InstalledBy into an id,
        /// hashes the remaining descriptive fields into a QFEID, and converts InstalledOn with
        /// GetDateFromFileTime.
        /// </summary>
        public void LSQuickFixEngineering(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            if (!myScanningAsset.OkToScan(section))
            {
                return;
            }

            this.QuickFixEngineeringWmiToDatabase("select Description,FixComments,HotFixID,InstalledBy,InstalledOn,ServicePackInEffect" +
                                                               " FROM Win32_QuickFixEngineering", myScanningAsset, section, sqlConnection);
        }

        /// <summary>
        /// Modem rows go to tblPOTSModem through the generic merge path.
        /// </summary>
        public void LSPOTSModem(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            if (!myScanningAsset.OkToScan(section))
            {
                return;
            }

            GetWMI("select AttachedTo,Caption,CountrySelected,DeviceType,MaxBaudRateToPhone,MaxBaudRateToSerialPort,ProviderName         FROM Win32_POTSModem", "tblPOTSModem", myScanningAsset, section, sqlConnection, false);
        }

        /// <summary>
        /// NumberOfLogicalProcessors and NumberOfCores are checked together. If the check query
        /// fails, the processor query leaves out both properties.
        /// </summary>
        public void LSProcessor(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            if (!myScanningAsset.OkToScan(section))
            {
                return;
            }

            // The check runs against the asset's own scope, so the result reflects that machine.
            if (WMIQueryValid("select NumberOfLogicalProcessors,NumberOfCores from Win32_Processor", myScanningAsset.WmiInfo.OmsWMI))
            {
                this.ProcessorWmiToDatabase("select AddressWidth,Architecture,Availability,Caption,CpuStatus,DataWidth,DeviceID,ExtClock,Family,L2CacheSize,L2CacheSpeed,Level,Manufacturer,MaxClockSpeed,Name,NumberOfLogicalProcessors,NumberOfCores,"
                                            + "ProcessorId,ProcessorType,Revision,SocketDesignation,Stepping,UniqueId,UpgradeMethod,Version,VoltageCaps FROM Win32_Processor", myScanningAsset, section, sqlConnection);
            }
            else
            {
                this.ProcessorWmiToDatabase("select AddressWidth,Architecture,Availability,Caption,CpuStatus,DataWidth,DeviceID,ExtClock,Family,L2CacheSize,L2CacheSpeed,Level,Manufacturer,MaxClockSpeed,Name,"
                                            + "ProcessorId,ProcessorType,Revision,SocketDesignation,Stepping,UniqueId,UpgradeMethod,Version,VoltageCaps FROM Win32_Processor", myScanningAsset, section, sqlConnection);
            }
        }

        /// <summary>
        /// Port connector rows go to tblPortConnector; array properties become comma-separated
        /// text.
        /// </summary>
        public void LSPortConnector(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            if (!myScanningAsset.OkToScan(section))
            {
                return;
            }

            GetWMI("select ConnectorType,ExternalReferenceDesignator,InternalReferenceDesignator,PortType FROM Win32_PortConnector", "tblPortConnector", myScanningAsset, section, sqlConnection, false);
        }

        /// <summary>
        /// ManufactureDate contains date and is converted by WmiUtils.WmiDateToDate.
        /// </summary>
        public void LSPortableBattery(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            if (!myScanningAsset.OkToScan(section))
            {
                return;
            }

            GetWMI("select CapacityMultiplier,Chemistry,DesignCapacity,DesignVoltage,DeviceID,Location,ManufactureDate,Manufacturer,MaxBatteryError,Name,SmartBatteryVersion FROM Win32_PortableBattery", "tblPortableBattery", myScanningAsset, section, sqlConnection, false);
        }

        /// <summary>
        /// Pointing device rows go to tblPointingDevice through the generic merge path.
        /// </summary>
        public void LSPointingDevice(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            if (!myScanningAsset.OkToScan(section))
            {
                return;
            }

            GetWMI("select Caption,DeviceInterface,DoubleSpeedThreshold,Handedness,Manufacturer,NumberOfButtons,PointingType,QuadSpeedThreshold FROM Win32_PointingDevice", "tblPointingDevice", myScanningAsset, section, sqlConnection, false);
        }

        /// <summary>
        /// PCMCIA controller rows go to tblPCMCIAController through the generic merge path.
        /// </summary>
        public void LSPCMCIAController(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            if (!myScanningAsset.OkToScan(section))
            {
                return;
            }

            GetWMI("select Caption,ConfigManagerErrorCode,ConfigManagerUserConfig," +
                   "Manufacturer,ProtocolSupported                              " +
                   "FROM Win32_PCMCIAController", "tblPCMCIAController", myScanningAsset, section, sqlConnection, false);
        }

        /// <summary>
        /// ProtocolSupported and the configuration fields go to tblParallelPort through the generic
        /// merge path.
        /// </summary>
        public void LSParallelPort(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            if (!myScanningAsset.OkToScan(section))
            {
                return;
            }

            GetWMI("select Availability,ConfigManagerErrorCode,ConfigManagerUserConfig," +
                   "OSAutoDiscovered,PowerManagementSupported,ProtocolSupported         " +
                   "FROM Win32_ParallelPort", "tblParallelPort", myScanningAsset, section, sqlConnection, false);
        }

        /// <summary>
        /// CreationDate and InstallDate contain date and are converted to DateTime. The boolean
        /// file flags are stored as returned.
        /// </summary>
        public void LSPageFile(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            if (!myScanningAsset.OkToScan(section))
            {
                return;
            }

            GetWMI("select Archive,Caption,CreationDate,FileSize,Hidden,InitialSize,InstallDate," +
                   "MaximumSize,Path,Readable,System,Writeable                                 " +
                   "FROM Win32_PageFile", "tblPageFile", myScanningAsset, section, sqlConnection, false);
        }

        /// <summary>
        /// The later query adds DebugInfoType and MiniDumpDirectory to the Windows 2000 column
        /// list.
        /// </summary>
        public void LSOSRecoveryConfiguration(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            if (!myScanningAsset.OkToScan(section))
            {
                return;
            }

            if (myScanningAsset.IsWin2000)
            {
                GetWMI("select AutoReboot,DebugFilePath,KernelDumpOnly,OverwriteExistingDebugFile,SendAdminAlert,WriteDebugInfo,WriteToSystemLog " +
                       "FROM Win32_OSRecoveryConfiguration", "tblOSRecoveryConfiguration", myScanningAsset, section, sqlConnection, false);
            }
            else
            {
                GetWMI("select AutoReboot,DebugFilePath,DebugInfoType,KernelDumpOnly,MiniDumpDirectory,OverwriteExistingDebugFile,SendAdminAlert,WriteDebugInfo,WriteToSystemLog                          " +
                       "FROM Win32_OSRecoveryConfiguration", "tblOSRecoveryConfiguration", myScanningAsset, section, sqlConnection, false);
            }
        }

        /// <summary>
        /// onlyAddData is left to its default of false, which matches the explicit false used by
        /// the other sections.
        /// </summary>
        public void LSOnBoardDevice(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            if (!myScanningAsset.OkToScan(section))
            {
                return;
            }

            GetWMI("select Description,DeviceType,Enabled,Tag FROM Win32_OnBoardDevice", "tblOnBoardDevice", myScanningAsset, section, sqlConnection);
        }

        /// <summary>
        /// Network client rows go to tblNetworkClient through the generic merge path.
        /// </summary>
        public void LSNetworkClient(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            if (!myScanningAsset.OkToScan(section))
            {
                return;
            }

            GetWMI("select Caption,Manufacturer,Name FROM Win32_NetworkClient", "tblNetworkClient", myScanningAsset, section, sqlConnection, false);
        }

        /// <summary>
        /// Keyboard rows go to tblKeyboard through the generic merge path.
        /// </summary>
        public void LSKeyboard(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            if (!myScanningAsset.OkToScan(section))
            {
                return;
            }

            GetWMI("select Description,ConfigManagerErrorCode,ConfigManagerUserConfig,Layout,NumberOfFunctionKeys FROM Win32_Keyboard", "tblKeyboard", myScanningAsset, section, sqlConnection, false);
        }

        /// <summary>
        /// Infrared device rows go to tblInfraredDevice through the generic merge path.
        /// </summary>
        public void LSInfraredDevice(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            if (!myScanningAsset.OkToScan(section))
            {
                return;
            }

            GetWMI("select Availability,Caption,ConfigManagerErrorCode,ConfigManagerUserConfig,DeviceID,Manufacturer,ProtocolSupported " +
                   "FROM Win32_InfraredDevice", "tblInfraredDevice", myScanningAsset, section, sqlConnection, false);
        }

        /// <summary>
        /// IDE controller rows go to tblIDEController through the generic merge path.
        /// </summary>
        public void LSIDEController(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            if (!myScanningAsset.OkToScan(section))
            {
                return;
            }

            GetWMI("select Caption,Manufacturer,ProtocolSupported " +
                   "FROM Win32_IDEController", "tblIDEController", myScanningAsset, section, sqlConnection, false);
        }

        /// <summary>
        /// Environment variables are merged without key columns, so rows are reconciled by
        /// DataSetSync.MergeRows.
        /// </summary>
        public void LSEnvironment(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            if (!myScanningAsset.OkToScan(section))
            {
                return;
            }

            GetWMI("select Caption,Name,SystemVariable,UserName,VariableValue     " +
                   "FROM Win32_Environment", "tblEnvironment", myScanningAsset, section, sqlConnection, false);
        }

        /// <summary>
        /// Display controller settings go to tblDisplayControllerConfiguration through the generic
        /// merge path.
        /// </summary>
        public void LSDisplaycontrconf(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            if (!myScanningAsset.OkToScan(section))
            {
                return;
            }

            GetWMI("select BitsPerPixel,Caption,ColorPlanes,DeviceEntriesInAColorTable,DeviceSpecificPens,HorizontalResolution,RefreshRate,VerticalResolution,VideoMode                  " +
                   "FROM Win32_DisplayControllerConfiguration", "tblDisplayControllerConfiguration", myScanningAsset, section, sqlConnection, false);
        }

        /// <summary>
        /// Display configuration rows go to tblDisplayConfiguration through the generic merge path.
        /// </summary>
        public void LSDisplayconf(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            if (!myScanningAsset.OkToScan(section))
            {
                return;
            }

            GetWMI("select BitsPerPel,Caption,DisplayFlags,DisplayFrequency,DriverVersion,LogPixels,PelsHeight,PelsWidth,SpecificationVersion          " +
                   "FROM Win32_DisplayConfiguration", "tblDisplayConfiguration", myScanningAsset, section, sqlConnection, false);
        }

        /// <summary>
        /// The key columns AssetID and Index match partitions by their WMI index.
        /// </summary>
        public void LSDiskPartition(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            if (!myScanningAsset.OkToScan(section))
            {
                return;
            }

            GetWMI("select BlockSize,Bootable,BootPartition,DiskIndex,Index,NumberOfBlocks,PrimaryPartition,Size,StartingOffset,Type FROM Win32_DiskPartition", "tblDiskPartition", myScanningAsset, section, sqlConnection, false, false, "", new List<string> { "AssetID", "Index" });
        }

        /// <summary>
        /// Uses the same product-type gate as LSGroups and LSUsers before listing group members.
        /// </summary>
        public void LSUsersInGroup(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            if (myScanningAsset.OkToScan(section) && myScanningAsset.WindowsProductType != 0 && myScanningAsset.WindowsProductType != 2)
            {
                this.UsersInGroupWMIToDatabase(myScanningAsset, section, sqlConnection);
            }
        }

        /// <summary>
        /// Updates usersGroup table with a wmi scan
        /// </summary>
        private void UsersInGroupWMIToDatabase(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            // Lists the members of each local group through Win32_GroupUser and reconciles them
            // with tblUsersInGroup. usersgroup holds the stored rows and is the table saved;
            // usersgroups is its empty clone, filled from WMI. Unlike GetWMI, this method stamps
            // the last scan time only when the whole sequence succeeds, because UpdateLastScan
            // sits inside the try.
            DataTable usersgroups;
            DataTable usersgroup = new DataTable();
            usersgroups = null;

            DbDataAdapter da = db.NewDbDataAdapter();
            string wmistring;
            DateTime dbDateTime = dateTimeService.GetDatabaseDateTime();

            try
            {
                da.SelectCommand = db.NewDbCommand("select * from tblUsersInGroup where AssetID=@AssetID", sqlConnection);
                db.AddParameterWithValue(da.SelectCommand, "@AssetID", myScanningAsset.AssetID);
                da.Fill(usersgroup);
                // Clone copies the schema without rows, so scanned rows are built with the same
                // columns as the stored ones.
                usersgroups = usersgroup.Clone();
                // Windows 2000 groups are selected by domain equal to the asset name after
                // Logger.UnQuote; later systems select groups with LocalAccount true.
                if (myScanningAsset.IsWin2000)
                {
                    wmistring = "SELECT name,SID from Win32_Group where domain = '" + Logger.UnQuote(myScanningAsset.AssetName) + "'";
                }
                else
                {
                    wmistring = "SELECT name,SID from Win32_Group where LocalAccount='true'";
                }

                using (var objMgmt = new ManagementObjectSearcher(wmistring))
                {
                    objMgmt.Options.ReturnImmediately = true;
                    objMgmt.Options.Rewindable = false;
                    objMgmt.Options.Timeout = WmiUtils.GetQueryTimeoutFromSettingsOrDefaultTo15Minutes();
                    objMgmt.Scope = myScanningAsset.WmiInfo.OmsWMI;

                    // Each group object is disposed in the finally below, even when its member
                    // query throws.
                    foreach (ManagementObject objMgmt2 in objMgmt.Get())
                    {
                        try
                        {
                            // A name containing an apostrophe would end the quoted Name value in
                            // the association query built below, so such groups are skipped and
                            // their members are not recorded.
                            if (objMgmt2["Name"].ToString().Contains("'"))
                            {
                                continue;
                            }

                            // Asks for the Win32_GroupUser links whose GroupComponent is this
                            // group on this asset. Each result pairs the group reference with one
                            // member reference in PartComponent.
                            var objMgmt3 = new ManagementObjectSearcher("select * from win32_groupuser where groupcomponent=\"Win32_Group.Domain='" + myScanningAsset.AssetName + "',Name='" + objMgmt2["Name"]?.ToString() + "'\"");
                            try
                            {
                                objMgmt3.Options.ReturnImmediately = true;
                                objMgmt3.Options.Rewindable = false;
                                objMgmt3.Options.Timeout = WmiUtils.GetQueryTimeoutFromSettingsOrDefaultTo15Minutes();
                                objMgmt3.Scope = myScanningAsset.WmiInfo.OmsWMI;
                                // A group with no members produces no rows, and if every group is
                                // empty the stored rows are compared against an empty table.
                                foreach (ManagementObject obj in objMgmt3.Get())
                                {
                                    var drWmi = usersgroups.NewRow();
                                    drWmi["AssetID"] = myScanningAsset.AssetID;
                                    try
                                    {
                                        // Admingroup is true when the group SID ends in -544. If
                                        // reading the SID throws, the error is logged and the
                                        // column keeps its default.
                                        drWmi["Admingroup"] = objMgmt2["SID"].ToString().Right(4) == "-544";
                                    }
                                    catch (Exception ex)
                                    {
                                        Logger.DBG(ex, "Error getting the users and groups during wmi scanning");
                                    }

                                    // WmiUtils parses the group name from the GroupComponent
                                    // reference, and the domain, user name and account type from
                                    // the PartComponent reference.
                                    drWmi["Groupname"] = WmiUtils.GetGroupName(obj["Groupcomponent"].ToString());
                                    drWmi["Domainname"] = WmiUtils.GetDomainName(obj["Partcomponent"].ToString());
                                    drWmi["Username"] = WmiUtils.GetUsername(obj["Partcomponent"].ToString());
                                    drWmi["Accounttype"] = WmiUtils.GetAccountType(obj["Partcomponent"].ToString());
                                    usersgroups.Rows.Add(drWmi);
                                }
                            }
                            finally
                            {
                                objMgmt3.Dispose();
                            }
                        }
                        finally
                        {
                            objMgmt2.Dispose();
                        }
                    }
                }

                // Stored and scanned members are compared on AssetID, Groupname, Domainname and
                // Username, and the stored table is then saved.
                DataSetSync.CompareDatasets(section, usersgroup, usersgroups, "tblUsersInGroup", myScanningAsset, sqlConnection, new[] { "AssetID", "Groupname", "Domainname", "Username" }, null, null);
                DataTableSaver.UpdateTable(da, section, usersgroup, sqlConnection, false);
                // Reached only when the query, the comparison and the save all succeed.
                AssetExtensions.UpdateLastScan(myScanningAsset, section, dbDateTime, sqlConnection, db);
            }
            catch (Exception ex)
            {
                // Any failure, including a lost WMI connection, goes to HandleConnectionError; the
                // tables and adapter are still disposed below.
                this.scanningCore.HandleConnectionError(ex, myScanningAsset, section, sqlConnection);
            }

            usersgroup.Dispose();

            usersgroups?.Dispose();

            da.Dispose();
        }

        /// <summary>
        /// Vista or later only. The key columns AssetID and DeviceID match volumes by their volume
        /// id.
        /// </summary>
        public void LSVolume(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            if (myScanningAsset.OkToScan(section) && myScanningAsset.IsVistaOrLater)
            {
                GetWMI("select Automount,BlockSize,Capacity,Compressed,DeviceID,DirtyBitSet,DriveLetter,DriveType,ErrorCleared,ErrorDescription,ErrorMethodology,FileSystem,FreeSpace,IndexingEnabled,Label,Name,PageFilePresent,SupportsDiskQuotas,SupportsFileBasedCompression from win32_volume", "tblVolume", myScanningAsset, section, sqlConnection, false, false, "", new List<string> { "AssetID", "DeviceID" });
            }
        }

        /// <summary>
        /// Generic path from one WQL query to one table. In normal mode it loads the asset's stored
        /// rows, fills a clone from the WMI objects, compares the two on keyColumns (or merges them
        /// when no keys are given), and saves the stored table. With onlyAddData it loads the table
        /// through TableLoader and appends scanned rows directly, with no comparison; LSUptime uses
        /// this mode. CustomScope names another namespace, with packet privacy if requested. Errors
        /// go to HandleConnectionError, and UpdateLastScan runs afterwards even when the scan
        /// failed.
        /// </summary>
        public void GetWMI(string querystr, string table, ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection, bool onlyAddData = false, bool PacketPrivacy = false, string CustomScope = "", IList<string> keyColumns = null)
        {
            DataTable dbTable = new DataTable();
            DataTable scannedTable = null;
            DbDataAdapter da = db.NewDbDataAdapter();
            // Taken before the query runs; UpdateLastScan records this value at the end.
            DateTime localTime = dateTimeService.GetDatabaseDateTime();
            // Tracks the newest event time in the uptime section. It stays null for every other
            // section, so nothing is stored for them.
            DateTime? lastScannedUptime = null;

            try
            {
                using (var query = new ManagementObjectSearcher(querystr))
                {
                    if (onlyAddData)
                    {
                        // In add-only mode scannedTable stays null. The column check further down
                        // short-circuits on onlyAddData before it touches that table.
                        TableLoader.LoadTableAdapter(table.ToLowerInvariant(), table.ToLowerInvariant(), ref da, ref dbTable, sqlConnection, false);
                    }
                    else
                    {
                        da.SelectCommand = db.NewDbCommand("select * from " + table + " where AssetID = @AssetID", sqlConnection);
                        db.AddParameterWithValue(da.SelectCommand, "@AssetID", myScanningAsset.AssetID);
                        da.Fill(dbTable);
                        // lastchanged is made nullable before cloning, so the clone inherits it
                        // and rows that leave lastchanged unset can still be added.
                        dbTable.Columns["lastchanged"].AllowDBNull = true;
                        scannedTable = dbTable.Clone();
                    }

                    query.Options.ReturnImmediately = true;
                    query.Options.Rewindable = false;
                    query.Options.Timeout = WmiUtils.GetQueryTimeoutFromSettingsOrDefaultTo15Minutes();
                    // A custom namespace gets its own scope from WmiUtils.GetScope, built from the
                    // asset's connection and options, with packet privacy when requested.
                    // Otherwise the asset's default scope is used.
                    if (!string.IsNullOrEmpty(CustomScope))
                    {
                        var scope = WmiUtils.GetScope(CustomScope, myScanningAsset.WmiInfo.OmsWMI, myScanningAsset.WmiInfo.Options, PacketPrivacy, false);
                        query.Scope = scope;
                    }
                    else
                    {
                        query.Scope = myScanningAsset.WmiInfo.OmsWMI;
                    }

                    // The collection is disposed once the loop ends, and each object is also
                    // disposed in the finally below.
                    using (var results = query.Get())
                    {
                        foreach (ManagementObject queryObj in results)
                        {
                            try
                            {
                                DataRow row;
                                if (onlyAddData)
                                {
                                    row = dbTable.NewRow();
                                }
                                else
                                {
                                    row = scannedTable.NewRow();
                                }

                                // AssetID is set on every row before any property, so rows of
                                // every section carry it.
                                row["AssetID"] = myScanningAsset.AssetID;

                                // The uptime section fills only EventTime and EventType and skips
                                // the property loop below.
                                if (section.ToLower() == "uptime")
                                {
                                    DateTime eventTime;
                                    // EventCode is read as ushort. Event 6008 carries its time in
                                    // the Data array instead of TimeGenerated, so the array is
                                    // joined with commas and parsed by event6008DataToDateTime.
                                    if ((ushort)queryObj["EventCode"] == 6008)  // The only one with a different time property, and different datatype
                                    {
                                        eventTime = event6008DataToDateTime(((Array)queryObj["Data"]).ConvertArray(",").Trim());
                                    }
                                    else
                                    {
                                        // Other events use TimeGenerated, converted by the event
                                        // log helper with the asset's Vista flag and Bias.
                                        eventTime = this.eventLogScanning.EventLogToDateTime(queryObj["TimeGenerated"].ToString(), myScanningAsset.IsVistaOrLater, myScanningAsset.Bias);
                                    }

                                    row["EventTime"] = eventTime;

                                    row["EventType"] = uptimeCodeWmiToDb((ushort)queryObj["EventCode"]);
                                    // Keeps the maximum, so after the loop lastScannedUptime holds
                                    // the newest event time in this batch.
                                    if (lastScannedUptime == null || eventTime > lastScannedUptime)
                                    {
                                        lastScannedUptime = eventTime;
                                    }
                                }
                                else
                                {
                                    foreach (PropertyData prop in queryObj.Properties)
                                    {
                                        // In normal mode only properties with a matching column
                                        // are copied. In add-only mode every property is
                                        // attempted, and a missing column throws into the catch
                                        // below, which logs it and moves on.
                                        if (onlyAddData || scannedTable.Columns.Contains(prop.Name))
                                        {
                                            try
                                            {
                                                if (queryObj[prop.Name] is Array)
                                                {
                                                    // IPAddress and IPSubnet arrays are joined with '-',
                                                    // and all other arrays with ','. Two addresses
                                                    // therefore become one text value with a dash
                                                    // between them.
                                                    if (string.Equals(prop.Name, "ipaddress", StringComparison.InvariantCultureIgnoreCase) || string.Equals(prop.Name, "ipsubnet", StringComparison.InvariantCultureIgnoreCase))
                                                    {
                                                        row[prop.Name] = ((Array)queryObj[prop.Name]).ConvertArray("-");
                                                    }
                                                    else
                                                    {
                                                        row[prop.Name] = ((Array)queryObj[prop.Name]).ConvertArray(",");
                                                    }
                                                }
                                                else if (prop.Name.ToLower().Contains("date") && !prop.Name.ToLower().Contains("productuptodate"))
                                                {
                                                    if (queryObj[prop.Name] != null)
                                                    {
                                                        row[prop.Name] = WmiUtils.WmiDateToDate(queryObj[prop.Name].ToString());
                                                    }
                                                }
                                                else if (queryObj[prop.Name] == null)
                                                {
                                                    row[prop.Name] = DBNull.Value;
                                                }
                                                else
                                                {
                                                    if (queryObj[prop.Name] is string)
                                                    {
                                                        try
                                                        {
                                                            // Strings are trimmed. If storing the trimmed text
                                                            // fails, a placeholder text is tried, then an empty
                                                            // string.
                                                            row[prop.Name] = queryObj[prop.Name].ToString().Trim();
                                                        }
                                                        catch (Exception)
                                                        {
                                                            try
                                                            {
                                                                row[prop.Name] = "Error retrieving value";
                                                            }
                                                            catch
                                                            {
                                                                row[prop.Name] = "";
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // Non-string values are stored as returned. The
                                                        // DataRow converts them to the column type or throws
                                                        // into the catch below.
                                                        row[prop.Name] = queryObj[prop.Name];
                                                    }
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                Logger.DBG(ex, "Error getting properties during get wmi scanning manager");
                                            }

                                            // The section-specific steps below run only for
                                            // non-null values. They run after the generic
                                            // assignment above, so they can read or overwrite what
                                            // it stored.
                                            if (queryObj[prop.Name] != null)
                                            {
                                                if (section.ToLower() == "network" && prop.Name.ToLower() == "macaddress")
                                                {
                                                    // Each non-null MACAddress is collected on the asset
                                                    // for IpScanner.SaveMacData, which LSNetwork calls
                                                    // after this method returns.
                                                    myScanningAsset.MacAddresses.AddLast(queryObj[prop.Name].ToString());
                                                }
                                                else if (section.ToLower() == "networkadapter" && prop.Name.ToLower() == "speed")
                                                {
                                                    try
                                                    {
                                                        // Speed is divided by 1,000,000 with integer
                                                        // division, so 100000000 is stored as 100 and
                                                        // 54000000 as 54. A value that cannot convert leaves
                                                        // the column null.
                                                        row["speed"] = Convert.ToUInt64(queryObj[prop.Name]) / 1000 / 1000;
                                                    }
                                                    catch
                                                    {
                                                        row["speed"] = DBNull.Value;
                                                    }
                                                }
                                                else if (section.ToLower() == "floppy" && prop.Name.ToLower() == "serialnumber")
                                                {
                                                    // Reads back the trimmed string stored a moment ago
                                                    // and replaces it with the result of
                                                    // FixHexadecimalSerial.
                                                    var str = row[prop.Name] as string;
                                                    row[prop.Name] = this.FixHexadecimalSerial(str);
                                                }
                                                else if (section.ToLower() == "antivirus" && table.ToLower() == "tblantivirus")
                                                {
                                                    // For productState the raw number is kept and
                                                    // decoded into the two flag columns. For example,
                                                    // 397568 is 061100 in hex, which gives enabled
                                                    // (middle byte 11) and up to date (last byte 00).
                                                    if (prop.Name.ToLower().Contains("productstate"))
                                                    {
                                                        row["productState"] = queryObj[prop.Name];
                                                        row["onAccessScanningEnabled"] = AntivirusEnabled(queryObj[prop.Name].ToString());
                                                        row["productUpToDate"] = AntivirusUpToDate(queryObj[prop.Name].ToString());
                                                    }
                                                    else if (prop.Name.ToLower().Contains("productuptodate") || prop.Name.ToLower().Contains("onaccessscanningenabled"))
                                                    {
                                                        row[prop.Name] = queryObj[prop.Name];
                                                    }
                                                }
                                            }

                                            // Applies to every AdapterRAM property, even when its
                                            // WMI value is null. The card's PNPDeviceID is read
                                            // from the WMI object, not from the row, so property
                                            // order does not matter as long as PNPDeviceID is
                                            // selected.
                                            if (section.ToLower() == "videocontroller" && prop.Name.ToLower() == "adapterram")
                                            {
                                                // vram from registry instead of wmi due to overflows. This is only needed for >2GB vram cards
                                                var videocardpnpid = queryObj.Properties["PNPDeviceId"]?.Value.ToString();
                                                const string path = @"SYSTEM\CurrentControlSet\Control\Class\{4d36e968-e325-11ce-bfc1-08002be10318}";
                                                // https://docs.microsoft.com/en-us/windows-hardware/drivers/display/scd-itemprovider-scanning#identification-using-the-registry
                                                var subkeys = WmiUtils.GetRegistryKeysWithWmi(path, myScanningAsset.WmiInfo.OmsWMI, myScanningAsset.WmiInfo.Options);
                                                // Each subkey of the display class key is checked.
                                                // The first subkey whose MatchingDeviceId appears,
                                                // case-insensitively, inside the card's PNPDeviceID
                                                // supplies qwMemorySize, which overwrites AdapterRAM
                                                // and ends the search. A failure on one subkey is
                                                // logged and the search continues.
                                                foreach (var subkey in subkeys)
                                                {
                                                    var fullKey = path + @"\" + subkey;
                                                    try
                                                    {
                                                        var pnpidToCheck = WmiUtils.GetRegistryValueWithWmi(fullKey, "MatchingDeviceId", myScanningAsset.WmiInfo.OmsWMI, myScanningAsset.WmiInfo.Options)?.ToString();

                                                        if (pnpidToCheck != null && videocardpnpid.ToLower().Contains(pnpidToCheck.ToLower()))
                                                        {
                                                            var qwMemorySize = WmiUtils.GetRegistryValueWithWmi(fullKey, "HardwareInformation.qwMemorySize", myScanningAsset.WmiInfo.OmsWMI, myScanningAsset.WmiInfo.Options, bubbleException:false);
                                                            if (qwMemorySize != null)
                                                            {
                                                                var value = Convert.ToInt64(qwMemorySize);
                                                                row[prop.Name] = value;
                                                                break;
                                                            }
                                                        }
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        Logger.DBG(ex, "Error when getting the vram from the registry for key: " + subkey);
                                                    }
                                                }
                                            }
                                        }
                                        else if (section.ToLower() == "autorun" && prop.Name.ToLower() == "user")
                                        {
                                            // These two branches run only for properties without a
                                            // matching column: an autorun User property is stored
                                            // in the username column.
                                            row["username"] = queryObj[prop.Name];
                                        }
                                        else if (section.ToLower() == "antivirus" && prop.Name.ToLower() == "antivirusenabled")
                                        {
                                            // MSFT_MpComputerStatus returns AntivirusEnabled,
                                            // which has no column of its own. Its value is stored
                                            // as onAccessScanningEnabled, with a fixed display
                                            // name.
                                            row["DisplayName"] = "Windows Defender";
                                            row["onAccessScanningEnabled"] = queryObj[prop.Name];
                                        }
                                    }

                                    if (section.ToLower() == "users")
                                    {
                                        // Users whose SID ends in -500 are flagged as
                                        // BuildInAdmin; every other user gets false.
                                        row["BuildInAdmin"] = queryObj["SID"].ToString().Right(4) == "-500";
                                    }
                                }

                                // Add-only mode appends straight to the stored table, so the save
                                // below inserts these rows.
                                if (onlyAddData)
                                {
                                    dbTable.Rows.Add(row);
                                }
                                else
                                {
                                    scannedTable.Rows.Add(row);
                                }
                            }
                            finally
                            {
                                // Each WMI object is disposed as soon as its row is built, even
                                // when building the row threw.
                                queryObj?.Dispose();
                            }
                        }
                    }

                    if (!onlyAddData)
                    {
                        // With key columns, rows are compared by key; without them,
                        // DataSetSync.MergeRows reconciles the tables.
                        if (!keyColumns.IsNullOrEmpty())
                        {
                            DataSetSync.CompareDatasets(section, dbTable, scannedTable, table, myScanningAsset, sqlConnection, keyColumns, null, null);
                        }
                        else
                        {
                            DataSetSync.MergeRows(section, dbTable, scannedTable, table, myScanningAsset, sqlConnection);
                        }
                    }

                    // The save is tagged WMI plus the section name. In add-only mode dbTable holds
                    // the newly appended rows.
                    DataTableSaver.UpdateTable(da, "WMI" + section, dbTable, sqlConnection, false);

                    if (lastScannedUptime != null)
                    {
                        // Stores the newest uptime event for the asset. LSUptime reads it on the
                        // next run to ask only for newer events. AssetID must be numeric text for
                        // int.Parse.
                        this.scanConfig.SetLastScannedUptime(int.Parse(myScanningAsset.AssetID), (DateTime)lastScannedUptime);
                    }
                }
            }
            catch (Exception ex)
            {
                this.scanningCore.HandleConnectionError(ex, myScanningAsset, section, sqlConnection);
            }

            dbTable.Dispose();
            scannedTable?.Dispose();

            da.Dispose();

            // Stamped even when the scan threw, because this call is outside the try.
            AssetExtensions.UpdateLastScan(myScanningAsset, section, localTime, sqlConnection, db);
        }

        /// <summary>
        /// Updates Table Rows with a wmi processor scan
        /// </summary>
        private void ProcessorWmiToDatabase(string querystr, ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            // Stores one tblProcessor row per Win32_Processor object, compared with stored rows on
            // AssetID and DeviceID, then writes the object count and the last processor Name to
            // tblAssets. A machine returning two processor objects gets NrProcessors 2, and
            // Processor holds the second object's Name. Properties without a matching column are
            // only logged.
            ManagementObject queryObj = null;
            DataTable processor = new DataTable();
            DataTable sqlprocessor = new DataTable();
            ManagementObjectSearcher mgmtobjSearcher = null;

            int nrprocessors = 0;
            string procname;

            DbDataAdapter da = db.NewDbDataAdapter();
            DataRow pr = null;
            DateTime localTime = dateTimeService.GetDatabaseDateTime();

            procname = "";
            nrprocessors = 0;

            try
            {
                da.SelectCommand = db.NewDbCommand("select * from tblProcessor where AssetID = @AssetID", sqlConnection);
                db.AddParameterWithValue(da.SelectCommand, "@AssetID", myScanningAsset.AssetID);
                da.Fill(processor);
                processor.Columns["lastchanged"].AllowDBNull = true;
                sqlprocessor = processor.Clone();

                mgmtobjSearcher = new ManagementObjectSearcher(querystr);
                mgmtobjSearcher.Options.ReturnImmediately = true;
                mgmtobjSearcher.Options.Rewindable = false;
                mgmtobjSearcher.Options.Timeout = WmiUtils.GetQueryTimeoutFromSettingsOrDefaultTo15Minutes();
                mgmtobjSearcher.Scope = myScanningAsset.WmiInfo.OmsWMI;

                foreach (ManagementBaseObject objMgmt2 in mgmtobjSearcher.Get())
                {
                    queryObj = (ManagementObject)objMgmt2;
                    pr = sqlprocessor.NewRow();
                    pr["AssetID"] = myScanningAsset.AssetID;
                    foreach (PropertyData prop in queryObj.Properties)
                    {
                        if (sqlprocessor.Columns.Contains(prop.Name))
                        {
                            if (queryObj[prop.Name] is Array)
                            {
                                try
                                {
                                    // Arrays are joined with commas and trimmed; the continue
                                    // skips the remaining checks for that property.
                                    pr[prop.Name] = ((Array)queryObj[prop.Name]).ConvertArray(",").Trim();
                                    continue;
                                }
                                catch (Exception ex)
                                {
                                    Logger.DBG(ex, "Error converting array during get wmi processor");
                                    continue;
                                }
                            }

                            // Any name containing date goes through WmiUtils.WmiDateToDate, and a
                            // null date leaves the column at its default.
                            if (prop.Name.ToLower().IndexOf("date") != -1)
                            {
                                try
                                {
                                    if (queryObj[prop.Name] != null)
                                    {
                                        pr[prop.Name] = WmiUtils.WmiDateToDate(queryObj[prop.Name].ToString());
                                    }

                                    continue;
                                }
                                catch (Exception ex)
                                {
                                    Logger.DBG(ex, "Error getting date during get wmi processor");
                                    continue;
                                }
                            }

                            // A null value that reaches this point is written as DBNull.
                            if (queryObj[prop.Name] == null)
                            {
                                try
                                {
                                    pr[prop.Name] = DBNull.Value;
                                    continue;
                                }
                                catch (Exception ex)
                                {
                                    Logger.DBG(ex, "Error no date during get wmi processor");
                                    continue;
                                }
                            }

                            try
                            {
                                if (queryObj[prop.Name] is string)
                                {
                                    try
                                    {
                                        // RemoveJunk is applied to every string. For Name, the
                                        // cleaned but untrimmed text is also kept for
                                        // tblAssets.Processor.
                                        pr[prop.Name] = queryObj[prop.Name].ToString().Trim().RemoveJunk();
                                        if (prop.Name == "Name")
                                        {
                                            procname = queryObj[prop.Name].ToString().RemoveJunk();
                                        }
                                    }
                                    catch (Exception)
                                    {
                                        try
                                        {
                                            pr[prop.Name] = "Error retrieving value";
                                        }
                                        catch
                                        {
                                            pr[prop.Name] = "";
                                        }
                                    }
                                }
                                else
                                {
                                    // Numeric values such as clock speeds and cache sizes are
                                    // stored as returned.
                                    pr[prop.Name] = queryObj[prop.Name];
                                }
                            }
                            catch (Exception ex)
                            {
                                Logger.DBG(ex, "Error general during get wmi processor");
                            }
                        }
                        else
                        {
                            Logger.DBG("Error during wmiprocessor tblProcessor " + prop.Name);
                        }
                    }

                    sqlprocessor.Rows.Add(pr);
                    pr = null;
                    queryObj.Dispose();
                    queryObj = null;
                    // Counts every returned object, so nrprocessors equals the number of rows
                    // added.
                    nrprocessors++;
                }

                DataSetSync.CompareDatasets(section, processor, sqlprocessor, "tblProcessor", myScanningAsset, sqlConnection, new[] { "AssetID", "DeviceID" }, null, null);
                DataTableSaver.UpdateTable(da, "WMI" + section, processor, sqlConnection, false);

                // Runs only if the comparison and save above succeeded. The count and the name go
                // to the asset row.
                this.db.ExecuteNonQuery(sqlConnection, "update tblassets set NrProcessors=@NrProcessors, Processor=@Processor where assetid=@assetid",
                                        this.db.NewDBParameter("@NrProcessors", nrprocessors),
                                        this.db.NewDBParameter("@Processor", procname),
                                        this.db.NewDBParameter("@assetid", myScanningAsset.AssetIdNumeric));
            }
            catch (Exception ex)
            {
                this.scanningCore.HandleConnectionError(ex, myScanningAsset, section, sqlConnection);
            }

            // Stamped outside the try, so a failed scan still updates the last scan time.
            AssetExtensions.UpdateLastScan(myScanningAsset, section, localTime, sqlConnection, db);

            processor.Dispose();
            sqlprocessor.Dispose();
            da.Dispose();
            mgmtobjSearcher?.Dispose();
            queryObj?.Dispose();
        }

        /// <summary>
        /// Updates Table Rows with a wmi memory scan
        /// </summary>
        public void GetWMIMemory(string querystr, ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            // Builds one tblPhysicalMemory row per memory module, merges the rows with the stored
            // ones, and writes the total memory in megabytes to tblAssets.memory. The total is the
            // sum of every Capacity, minus the Capacity of any module whose WMI MemoryType is 11.
            DataTable memo = new DataTable();
            ManagementObject queryObj = null;
            DataTable sqlmemo = new DataTable();
            ManagementObjectSearcher objMgmt2 = null;

            // iMemoSize is the running total of Capacity in bytes. singlememSize keeps the most
            // recent module's Capacity so the MemoryType check can subtract it.
            long iMemoSize;
            long singlememSize;

            DbDataAdapter da = db.NewDbDataAdapter();
            DataRow tblexsql;
            DateTime localTime = dateTimeService.GetDatabaseDateTime();

            iMemoSize = 0;
            singlememSize = 0;

            try
            {
                da.SelectCommand = db.NewDbCommand("select * from tblPhysicalMemory where AssetID = @AssetID", sqlConnection);
                db.AddParameterWithValue(da.SelectCommand, "@AssetID", myScanningAsset.AssetID);
                da.Fill(memo);
                memo.Columns["lastchanged"].AllowDBNull = true;
                sqlmemo = memo.Clone();

                objMgmt2 = new ManagementObjectSearcher(querystr);
                objMgmt2.Options.ReturnImmediately = true;
                objMgmt2.Options.Rewindable = false;
                objMgmt2.Options.Timeout = WmiUtils.GetQueryTimeoutFromSettingsOrDefaultTo15Minutes();
                objMgmt2.Scope = myScanningAsset.WmiInfo.OmsWMI;

                foreach (ManagementBaseObject objMgmt in objMgmt2.Get())
                {
                    queryObj = (ManagementObject)objMgmt;
                    tblexsql = sqlmemo.NewRow();
                    tblexsql["AssetID"] = myScanningAsset.AssetID;
                    foreach (PropertyData prop in queryObj.Properties)
                    {
                        // A positive SMBIOSMemoryType is stored in MemoryType. Zero, null or an
                        // unparsable value is ignored.
                        if (string.Equals(prop.Name, "SMBIOSMemoryType", StringComparison.InvariantCultureIgnoreCase))
                        {
                            // TryParse turns a null or non-numeric value into a failed parse, so
                            // nothing is written for it.
                            int memtype;
                            if (int.TryParse(queryObj[prop.Name]?.ToString().Trim(), out memtype))
                            {
                                if (memtype > 0)
                                {
                                    tblexsql["MemoryType"] = memtype;
                                }
                            }
                        }
                        else
                        {
                            // Properties other than SMBIOSMemoryType are copied only when
                            // tblPhysicalMemory has a column of that name.
                            if (sqlmemo.Columns.Contains(prop.Name))
                            {
                                if (queryObj[prop.Name] is Array)
                                {
                                    try
                                    {
                                        // Arrays such as TypeDetail would be stored as
                                        // comma-separated text.
                                        tblexsql[prop.Name] = ((Array)queryObj[prop.Name]).ConvertArray(",").Trim();
                                        continue;
                                    }
                                    catch (Exception ex)
                                    {
                                        Logger.DBG(ex, "Error converting to array during get wmi memory");
                                        continue;
                                    }
                                }

                                if (prop.Name.ToLower().IndexOf("date") != -1)
                                {
                                    try
                                    {
                                        if (queryObj[prop.Name] != null)
                                        {
                                            tblexsql[prop.Name] = WmiUtils.WmiDateToDate(queryObj[prop.Name].ToString());
                                        }

                                        continue;
                                    }
                                    catch (Exception ex)
                                    {
                                        Logger.DBG(ex, "Error converting to date during get wmi memory");
                                        continue;
                                    }
                                }

                                if (queryObj[prop.Name] == null)
                                {
                                    try
                                    {
                                        tblexsql[prop.Name] = DBNull.Value;
                                        continue;
                                    }
                                    catch (Exception ex)
                                    {
                                        Logger.DBG(ex, "Error no date during get wmi memory");
                                        continue;
                                    }
                                }

                                try
                                {
                                    if (queryObj[prop.Name] is string)
                                    {
                                        try
                                        {
                                            // Text values such as Manufacturer, PartNumber and
                                            // SerialNumber are stored trimmed.
                                            tblexsql[prop.Name] = queryObj[prop.Name].ToString().Trim();
                                        }
                                        catch (Exception)
                                        {
                                            try
                                            {
                                                tblexsql[prop.Name] = "Error retrieving value";
                                            }
                                            catch
                                            {
                                                tblexsql[prop.Name] = "";
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // The subtraction below uses singlememSize, so it takes
                                        // this module's value only if Capacity was read before
                                        // MemoryType for the same object.
                                        if (prop.Name == "Capacity")
                                        {
                                            singlememSize = Convert.ToInt64(queryObj[prop.Name]);
                                            iMemoSize += singlememSize;
                                        }

                                        if (string.Equals(prop.Name, "MemoryType", StringComparison.InvariantCultureIgnoreCase))
                                        {
                                            // MemoryType from WMI fills the column only when it is
                                            // still empty or 0. A positive SMBIOSMemoryType
                                            // therefore wins whichever property comes first: read
                                            // earlier, it blocks this write; read later, it
                                            // overwrites it.
                                            if (string.IsNullOrEmpty(tblexsql[prop.Name].ToString()) || tblexsql[prop.Name].ToString() == "0")
                                            {
                                                tblexsql[prop.Name] = queryObj[prop.Name];
                                            }

                                            // Whatever value was stored, a WMI MemoryType of 11
                                            // removes this module's capacity from the total.
                                            if (Convert.ToInt32(queryObj[prop.Name]) == 11)
                                            {
                                                iMemoSize -= singlememSize;
                                            }
                                        }
                                        else
                                        {
                                            tblexsql[prop.Name] = queryObj[prop.Name];
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Logger.DBG(ex, "Error getting capacity memorytype during get wmi memory");
                                }
                            }
                            else
                            {
                                Logger.DBG("Error getting wmi memory tblPhysicalMemory " + prop.Name);
                            }
                        }
                    }

                    // The row is added even when some properties failed; those columns keep their
                    // defaults.
                    sqlmemo.Rows.Add(tblexsql);
                    tblexsql = null;
                    queryObj.Dispose();
                    queryObj = null;
                }

                // No key columns here: DataSetSync.MergeRows reconciles stored and scanned module
                // rows.
                DataSetSync.MergeRows(section, memo, sqlmemo, "tblPhysicalMemory", myScanningAsset, sqlConnection);
                DataTableSaver.UpdateTable(da, "WMI" + section, memo, sqlConnection, false);

                // Converts bytes to megabytes with integer division before the cast. For example,
                // two modules of 8589934592 bytes total 17179869184, which is stored as 16384.
                this.db.ExecuteNonQuery(sqlConnection, "update tblassets set memory=@memory where assetid=@assetid",
                                        this.db.NewDBParameter("@memory", (double)(iMemoSize / 1024 / 1024)),
                                        this.db.NewDBParameter("@assetid", myScanningAsset.AssetIdNumeric));
            }
            catch (Exception ex)
            {
                this.scanningCore.HandleConnectionError(ex, myScanningAsset, section, sqlConnection);
            }

            // Stamped outside the try, so a failed memory scan still records its scan time.
            AssetExtensions.UpdateLastScan(myScanningAsset, section, localTime, sqlConnection, db);

            memo.Dispose();
            sqlmemo.Dispose();
            da.Dispose();
            objMgmt2?.Dispose();
            queryObj?.Dispose();
        }

        /// <summary>
        /// Updates Table Rows with a wmi computersystem scan
        /// </summary>
        private void ComputerSystemWmiToDatabase(string querystr, ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            // Writes Win32_ComputerSystem into tblComputersystem, compared on AssetID alone, so
            // there is one row per asset. It also passes manufacturer and model to the asset and
            // to tblAssetCustom. Manufacturer is not kept in the row, while Model is stored cut to
            // 255 characters. Properties are written by name without a column check.
            ManagementObject queryObj = null;
            DataTable compsystem = new DataTable();
            DataTable sqlcompsystem = new DataTable();
            ManagementObjectSearcher objMgmt2 = null;

            DbDataAdapter da = db.NewDbDataAdapter();
            string compManufact, compModel;
            DataRow cs;
            DateTime localTime = dateTimeService.GetDatabaseDateTime();

            compManufact = null;
            compModel = null;

            try
            {
                da.SelectCommand = db.NewDbCommand("select * from tblComputersystem where AssetID = @AssetID", sqlConnection);
                db.AddParameterWithValue(da.SelectCommand, "@AssetID", myScanningAsset.AssetID);
                da.Fill(compsystem);
                compsystem.Columns["lastchanged"].AllowDBNull = true;
                sqlcompsystem = compsystem.Clone();

                objMgmt2 = new ManagementObjectSearcher(querystr);
                objMgmt2.Options.ReturnImmediately = true;
                objMgmt2.Options.Rewindable = false;
                objMgmt2.Options.Timeout = WmiUtils.GetQueryTimeoutFromSettingsOrDefaultTo15Minutes();
                objMgmt2.Scope = myScanningAsset.WmiInfo.OmsWMI;

                foreach (ManagementBaseObject momObject in objMgmt2.Get())
                {
                    queryObj = (ManagementObject)momObject;
                    cs = sqlcompsystem.NewRow();
                    cs["AssetID"] = myScanningAsset.AssetID;

                    // Reset for each object, so a property missing from a later object does not
                    // keep the previous object's text.
                    compManufact = "";
                    compModel = "";
                    foreach (PropertyData prop in queryObj.Properties)
                    {
                        if (queryObj[prop.Name] is Array)
                        {
                            try
                            {
                                cs[prop.Name] = ((Array)queryObj[prop.Name]).ConvertArray(",").Trim();
                                continue;
                            }
                            catch (Exception ex)
                            {
                                Logger.DBG(ex, "Error converting array during get wmi company system");
                                continue;
                            }
                        }

                        // The date test looks for date after the first character of the name,
                        // ignoring case.
                        if (prop.Name.IndexOf("date", StringComparison.OrdinalIgnoreCase) > 0)
                        {
                            try
                            {
                                if (queryObj[prop.Name] != null)
                                {
                                    cs[prop.Name] = WmiUtils.WmiDateToDate(queryObj[prop.Name].ToString());
                                }

                                continue;
                            }
                            catch (Exception ex)
                            {
                                Logger.DBG(ex, "Error converting date during get wmi company system");
                                continue;
                            }
                        }

                        if (queryObj[prop.Name] is string)
                        {
                            switch (prop.Name.LCase())
                            {
                                // Manufacturer goes only into compManufact; the continue skips
                                // writing it to the row.
                                case "manufacturer":
                                    try
                                    {
                                        compManufact = queryObj[prop.Name].ToString().Trim();
                                        continue;
                                    }
                                    catch
                                    {
                                        compManufact = "";
                                        continue;
                                    }

                                case "model":
                                    try
                                    {
                                        compModel = queryObj[prop.Name].ToString().Trim();
                                        // Model is stored in the row cut to 255 characters, while
                                        // compModel keeps the full text for the asset.
                                        cs[prop.Name] = compModel.Left(255);
                                    }
                                    catch
                                    {
                                        compModel = "";
                                    }
                                    continue;

                                default:
                                    try
                                    {
                                        cs[prop.Name] = queryObj[prop.Name].ToString().Trim();
                                    }
                                    catch
                                    {
                                        try
                                        {
                                            cs[prop.Name] = "Error retrieving value";
                                        }
                                        catch
                                        {
                                            cs[prop.Name] = "";
                                        }
                                    }
                                    continue;
                            }
                        }

                        // A null value that is not a string is stored as DBNull; other values are
                        // stored as returned on the next line.
                        if (queryObj[prop.Name] == null)
                        {
                            try
                            {
                                cs[prop.Name] = DBNull.Value;
                                continue;
                            }
                            catch (Exception ex)
                            {
                                Logger.DBG(ex, "Error setting row's property during get wmi company system");
                                continue;
                            }
                        }

                        cs[prop.Name] = queryObj[prop.Name];
                    }

                    // Tabs are removed and the value trimmed before it reaches the asset and
                    // tblAssetCustom.
                    myScanningAsset.Manufacturer = compManufact.Replace("\t", "").Trim();

                    if (myScanningAsset.Manufacturer.ToLowerInvariant().Contains("lenovo"))//weird lenovo asettags overwrite model with the computersystemproduct version
                    {
                        // ComputerSystemProductVersion is set by
                        // ComputerSystemProductWmiToDatabase. If that scan has not run yet, this
                        // copies whatever value the asset already holds.
                        myScanningAsset.Model = myScanningAsset.ComputerSystemProductVersion;
                    }
                    else
                    {
                        myScanningAsset.Model = compModel.Replace("\t", "").Trim();
                    }

                    // Called once per returned object. It writes the manufacturer unless locked,
                    // and the model unless it is locked or blank.
                    this.UpdateAssetCustomFromCS(sqlConnection, myScanningAsset.Model, myScanningAsset.Manufacturer, myScanningAsset.AssetID);

                    sqlcompsystem.Rows.Add(cs);
                    cs = null;

                    if (queryObj != null)
                    {
                        queryObj.Dispose();
                        queryObj = null;
                    }
                }

                // With AssetID as the only key, the scanned row stands for the asset's single
                // stored row.
                DataSetSync.CompareDatasets(section, compsystem, sqlcompsystem, "tblComputersystem", myScanningAsset, sqlConnection, new[] { "AssetID" }, null, null);
                DataTableSaver.UpdateTable(da, "WMI" + section, compsystem, sqlConnection, false);
            }
            catch (Exception ex)
            {
                this.scanningCore.HandleConnectionError(ex, myScanningAsset, section, sqlConnection);
            }

            // Stamped outside the try, so the section records a scan time even after an error.
            AssetExtensions.UpdateLastScan(myScanningAsset, section, localTime, sqlConnection, db);

            compsystem.Dispose();
            sqlcompsystem.Dispose();
            da.Dispose();
            objMgmt2?.Dispose();
            queryObj?.Dispose();
        }

        /// <summary>
        /// Updates Table Rows with a wmi computersystemproduct scan
        /// </summary>
        private void ComputerSystemProductWmiToDatabase(string querystr, ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            // Writes Win32_ComputerSystemProduct into tblComputerSystemProduct, compared on
            // AssetID and UUID. IdentifyingNumber is not kept in the row; it becomes the asset's
            // SerialNumber. Version, with tabs removed, goes both to the row and to
            // ComputerSystemProductVersion, which ComputerSystemWmiToDatabase uses for Lenovo
            // models.
            ManagementObject queryObj = null;
            DataTable compsystemProduct = new DataTable();
            DataTable sqlcompsystemProduct = new DataTable();
            ManagementObjectSearcher objMgmt2 = null;

            DbDataAdapter da = db.NewDbDataAdapter();
            DataRow csprod;
            DateTime localTime = dateTimeService.GetDatabaseDateTime();

            try
            {
                da.SelectCommand = db.NewDbCommand("select * from tblComputerSystemProduct where AssetID = @AssetID", sqlConnection);
                db.AddParameterWithValue(da.SelectCommand, "@AssetID", myScanningAsset.AssetID);
                da.Fill(compsystemProduct);
                compsystemProduct.Columns["lastchanged"].AllowDBNull = true;
                sqlcompsystemProduct = compsystemProduct.Clone();

                objMgmt2 = new ManagementObjectSearcher(querystr);
                objMgmt2.Options.ReturnImmediately = true;
                objMgmt2.Options.Rewindable = false;
                objMgmt2.Options.Timeout = WmiUtils.GetQueryTimeoutFromSettingsOrDefaultTo15Minutes();
                objMgmt2.Scope = myScanningAsset.WmiInfo.OmsWMI;

                foreach (ManagementBaseObject momObject in objMgmt2.Get())
                {
                    queryObj = (ManagementObject)momObject;
                    csprod = sqlcompsystemProduct.NewRow();
                    csprod["AssetID"] = myScanningAsset.AssetID;
                    // Local to each object, so a missing IdentifyingNumber or Version yields empty
                    // text for that object.
                    string serial = "";
                    string version = "";
                    foreach (PropertyData prop in queryObj.Properties)
                    {
                        if (queryObj[prop.Name] is Array)
                        {
                            try
                            {
                                csprod[prop.Name] = ((Array)queryObj[prop.Name]).ConvertArray(",").Trim();
                                continue;
                            }
                            catch (Exception ex)
                            {
                                Logger.DBG(ex, "Error converting array during get wmi comp system product");
                                continue;
                            }
                        }

                        if (prop.Name.ToLower().IndexOf("date", StringComparison.Ordinal) != -1)
                        {
                            try
                            {
                                if (queryObj[prop.Name] != null)
                                {
                                    csprod[prop.Name] = WmiUtils.WmiDateToDate(queryObj[prop.Name].ToString());
                                }

                                continue;
                            }
                            catch (Exception ex)
                            {
                                Logger.DBG(ex, "Error converting date during get wmi comp system product");
                                continue;
                            }
                        }

                        if (queryObj[prop.Name] is string)
                        {
                            switch (prop.Name.LCase())
                            {
                                case "identifyingnumber":
                                    try
                                    {
                                        // The serial is captured but skipped in the row by the
                                        // continue; UpdateAssetCustomFromCSP stores it in
                                        // tblAssetCustom.
                                        serial = queryObj[prop.Name].ToString().Trim();
                                        continue;
                                    }
                                    catch
                                    {
                                        serial = "";
                                        continue;
                                    }

                                case "version":
                                    try
                                    {
                                        // Tabs inside the version are removed before storing, so
                                        // the row and the asset hold the same text.
                                        var vers = queryObj[prop.Name].ToString().Trim().Replace("\t", "");
                                        csprod[prop.Name] = vers;
                                        version = vers;
                                        continue;
                                    }
                                    catch
                                    {
                                        csprod[prop.Name] = "";
                                        version = "";
                                        continue;
                                    }

                                default:
                                    try
                                    {
                                        csprod[prop.Name] = queryObj[prop.Name].ToString().Trim();
                                    }
                                    catch
                                    {
                                        try
                                        {
                                            csprod[prop.Name] = "Error retrieving value";
                                        }
                                        catch
                                        {
                                            csprod[prop.Name] = "";
                                        }
                                    }
                                    continue;
                            }
                        }

                        if (queryObj[prop.Name] == null)
                        {
                            try
                            {
                                csprod[prop.Name] = DBNull.Value;
                                continue;
                            }
                            catch (Exception ex)
                            {
                                Logger.DBG(ex, "Error setting row property during get wmi comp system product");
                                continue;
                            }
                        }

                        // UUID and any other non-string value reach the row through this
                        // assignment.
                        csprod[prop.Name] = queryObj[prop.Name];
                    }

                    myScanningAsset.SerialNumber = serial.Replace("\t", "").Trim();
                    myScanningAsset.ComputerSystemProductVersion = version.Replace("\t", "").Trim();
                    // Called once per object, after both serial and version are known, with the
                    // scan's database time as Lastchanged.
                    this.UpdateAssetCustomFromCSP(sqlConnection, myScanningAsset, localTime);

                    sqlcompsystemProduct.Rows.Add(csprod);
                    csprod = null;

                    if (queryObj != null)
                    {
                        queryObj.Dispose();
                        queryObj = null;
                    }
                }

                // UUID is part of the key, so a changed UUID is treated as a different row from
                // the stored one.
                DataSetSync.CompareDatasets(section, compsystemProduct, sqlcompsystemProduct, "tblComputerSystemProduct", myScanningAsset, sqlConnection, new[] { "AssetID", "UUID" }, null, null);
                DataTableSaver.UpdateTable(da, "WMI" + section, compsystemProduct, sqlConnection, false);
            }
            catch (Exception ex)
            {
                this.scanningCore.HandleConnectionError(ex, myScanningAsset, section, sqlConnection);
            }

            AssetExtensions.UpdateLastScan(myScanningAsset, section, localTime, sqlConnection, db);

            compsystemProduct.Dispose();
            sqlcompsystemProduct.Dispose();
            da.Dispose();
            objMgmt2?.Dispose();
            queryObj?.Dispose();
        }

        /// <summary>
        /// Updates custom table with serial number
        /// </summary>
        public void UpdateAssetCustomFromCSP(IDbConnection sqlConnection, ScanningAsset myScanningAsset, DateTime dbDateTime)
        {
            // Works on the first tblAssetCustom row for the asset; with no row, Rows[0] throws to
            // the caller's catch. An unlocked serialnumber is overwritten even when the scan is
            // empty, and Lastchanged is set with it. SerialNumberScanned changes only for a
            // non-empty scan. Both values are cut to 100 characters, and a warning is logged when
            // the scan is longer.
            using (DataTable dt = new DataTable())
            using (DbDataAdapter adapter = db.NewDbDataAdapter())
            {
                adapter.SelectCommand = db.NewDbCommand("select custid, serialnumber, serialnumberlock, SerialNumberScanned, Lastchanged from tblAssetCustom where assetid=@assetid", sqlConnection);
                db.AddParameterWithValue(adapter.SelectCommand, "@assetid", myScanningAsset.AssetID);
                adapter.Fill(dt);

                // A null serial is treated as empty text, so Left and Length below never see null.
                var scanned = myScanningAsset.SerialNumber == null ? string.Empty : myScanningAsset.SerialNumber.Trim();

                if (!Utils.Locked(dt.Rows[0]["serialnumberLock"]))
                {
                    dt.Rows[0]["serialnumber"] = scanned.Left(100);
                    dt.Rows[0]["Lastchanged"] = dbDateTime;
                }

                if (!string.IsNullOrEmpty(scanned))
                {
                    if (scanned.Length > 100)
                    {
                        Logger.Warn("Serial number for " + myScanningAsset.AssetUnique + " will be truncated: " + scanned);
                    }
                    dt.Rows[0]["SerialNumberScanned"] = scanned.Left(100);
                }

                // The adapter saves only the columns selected above, tagged CompSystemProd.
                DataTableSaver.UpdateTable(adapter, "CompSystemProd", dt, sqlConnection, false);
            }
        }

        /// <summary>
        /// Updates custom table with model, manifacturer
        /// </summary>
        public void UpdateAssetCustomFromCS(IDbConnection sqlConnection, string model, string manufacturer, string assetId)
        {
            // Works on the first tblAssetCustom row for the asset; Rows[0] throws when the asset
            // has no custom row. The manufacturer is overwritten whenever its lock is off, even
            // with an empty value, while the model is written only when it is non-blank and
            // unlocked.
            using (DataTable dt = new DataTable())
            using (DbDataAdapter adapter = db.NewDbDataAdapter())
            {
                adapter.SelectCommand = db.NewDbCommand("select custid,manufacturer,manufacturerlock,model,modellock from tblAssetCustom where assetid=@assetid", sqlConnection);
                db.AddParameterWithValue(adapter.SelectCommand, "@assetid", assetId);
                adapter.Fill(dt);

                if (!Utils.Locked(dt.Rows[0]["manufacturerLock"]))
                {
                    dt.Rows[0]["manufacturer"] = manufacturer;
                }

                if (!string.IsNullOrWhiteSpace(model) && !Utils.Locked(dt.Rows[0]["modelLock"]))
                {
                    dt.Rows[0]["model"] = model;
                }

                // The adapter saves only the selected columns, tagged CompSystem.
                DataTableSaver.UpdateTable(adapter, "CompSystem", dt, sqlConnection, false);
            }
        }

        /// <summary>
        /// Stores local groups in tblGroups. SID and Name are not written to the row; they are
        /// cleaned and turned into a groupid from tblgroupuni, cached in scanConfig.GroupUniTable
        /// under the lowercase key of SID, a tab and the name. Rows are merged with MergeRows,
        /// since no key columns are given.
        /// </summary>
        private void GroupsWMIToDatabase(string querystr, ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            ManagementObject queryObj = null;
            DataTable groups = new DataTable();
            ManagementObjectSearcher objMgmt2 = null;
            DataTable scannedGroups = new DataTable();
            int gId;

            DbDataAdapter da = db.NewDbDataAdapter();
            DataRow gr = null;

            string name, sid;
            DateTime localTime = dateTimeService.GetDatabaseDateTime();

            name = "";
            sid = "";
            try
            {
                da.SelectCommand = db.NewDbCommand("select * from tblGroups where AssetID = @AssetID", sqlConnection);
                db.AddParameterWithValue(da.SelectCommand, "@AssetID", myScanningAsset.AssetID);
                da.Fill(groups);
                groups.Columns["lastchanged"].AllowDBNull = true;
                scannedGroups = groups.Clone();
                objMgmt2 = new ManagementObjectSearcher(querystr);
                objMgmt2.Options.ReturnImmediately = true;
                objMgmt2.Options.Rewindable = false;
                objMgmt2.Options.Timeout = WmiUtils.GetQueryTimeoutFromSettingsOrDefaultTo15Minutes();
                objMgmt2.Scope = myScanningAsset.WmiInfo.OmsWMI;

                foreach (ManagementBaseObject momObject in objMgmt2.Get())
                {
                    queryObj = (ManagementObject)momObject;
                    gr = scannedGroups.NewRow();
                    gr["AssetID"] = myScanningAsset.AssetID;


                    // Reset for each group so a missing SID or Name does not inherit the previous
                    // group's value.
                    name = "";
                    sid = "";
                    foreach (PropertyData prop in queryObj.Properties)
                    {
                        if (queryObj[prop.Name] is Array)
                        {
                            try
                            {
                                gr[prop.Name] = ((Array)queryObj[prop.Name]).ConvertArray(",").Trim();
                                continue;
                            }
                            catch (Exception ex)
                            {
                                Logger.DBG(ex, "Error converting array during get wmi groups");
                                continue;
                            }
                        }

                        if (prop.Name.ToLower().IndexOf("date") != -1)
                        {
                            try
                            {
                                if (queryObj[prop.Name] != null)
                                {
                                    gr[prop.Name] = WmiUtils.WmiDateToDate(queryObj[prop.Name].ToString());
                                }

                                continue;
                            }
                            catch (Exception ex)
                            {
                                Logger.DBG(ex, "Error converting date during get wmi groups");
                                continue;
                            }
                        }

                        // Every other property goes through ToString here, including non-strings.
                        // A null value therefore fails ToString and its column gets the
                        // placeholder text, or empty text if that also fails.
                        switch (prop.Name.LCase())
                        {
                            case "sid":
                                try
                                {
                                    sid = queryObj[prop.Name].ToString().Trim();
                                }
                                catch
                                {
                                    sid = "";
                                }
                                break;

                            case "name":
                                try
                                {
                                    name = queryObj[prop.Name].ToString().Trim();
                                }
                                catch
                                {
                                    name = "";
                                }
                                break;

                            default:
                                try
                                {
                                    gr[prop.Name] = queryObj[prop.Name].ToString().Trim();
                                }
                                catch
                                {
                                    try
                                    {
                                        gr[prop.Name] = "Error retrieving value";
                                    }
                                    catch
                                    {
                                        gr[prop.Name] = "";
                                    }
                                }
                                break;
                        }
                    }

                    // Tabs are removed before the key is built because the tab is the separator
                    // between SID and name.
                    sid = MyStrings.Trim(MyStrings.Replace(sid, "\t", ""));
                    name = MyStrings.Trim(MyStrings.Replace(name, "\t", ""));
                    // The lock covers the cache read, the database select-or-insert and the cache
                    // add, so two scans of the same group cannot both miss and then both Add the
                    // same key. A zero result counts as a cache miss.
                    lock (scanConfig.LockGroupUniTable)
                    {
                        // For example, a SID written S-1-5-X with the name Users looks up the key
                        // s-1-5-x, a tab, then users.
                        gId = Convert.ToInt32(scanConfig.GroupUniTable[(sid + "\t" + name).LCase()]);

                        if (gId == 0)
                        {
                            gId = db.GetUniqueKey(sqlConnection, "SELECT groupid FROM tblgroupuni WHERE [sid] = @sid and [name] = @name",
                                                  "INSERT INTO [tblgroupuni]([sid],[name]) VALUES (@sid,@name)",
                                                  db.NewDBParameter("@sid", sid), db.NewDBParameter("@name", name));

                            scanConfig.GroupUniTable.Add((sid + "\t" + name).LCase(), gId);
                        }
                    }

                    // The row holds only the shared id for the group, not its SID or name.
                    gr["groupid"] = gId;
                    scannedGroups.Rows.Add(gr);
                    gr = null;

                    if (queryObj != null)
                    {
                        queryObj.Dispose();
                        queryObj = null;
                    }
                }

                // No key columns: stored and scanned groups are reconciled by
                // DataSetSync.MergeRows.
                DataSetSync.MergeRows(section, groups, scannedGroups, "tblGroups", myScanningAsset, sqlConnection);
                DataTableSaver.UpdateTable(da, "WMI" + section, groups, sqlConnection, false);
            }
            catch (Exception ex)
            {
                this.scanningCore.HandleConnectionError(ex, myScanningAsset, section, sqlConnection);
            }

            AssetExtensions.UpdateLastScan(myScanningAsset, section, localTime, sqlConnection, db);

            groups.Dispose();
            scannedGroups.Dispose();
            da.Dispose();
            objMgmt2?.Dispose();
            queryObj?.Dispose();
        }

        /// <summary>
        /// Updates Table Rows with a wmi autorun scan
        /// </summary>
        private void AutorunWMIToDatabase(string querystr, ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            // Stores startup commands in tblAutorun. The location becomes a LocationID through
            // tblautorunloc, and the caption and command pair becomes an AutorunUNI through
            // tblautorununi. Each id comes through a lock-guarded cache on scanConfig keyed by
            // lowercase text, and the three strings themselves are not written to the row. Rows
            // are merged with MergeRows.
            ManagementObject queryObj = null;
            DataTable autorun = new DataTable();
            ManagementObjectSearcher objMgmt2 = null;
            DataTable sqlautorun = new DataTable();
            DataRow ar;
            string caption, command, location;
            int locationId;
            int autorunUni;
            DbDataAdapter da = db.NewDbDataAdapter();
            DateTime localTime = dateTimeService.GetDatabaseDateTime();

            caption = null;
            command = null;
            location = null;
            locationId = 0;
            autorunUni = 0;
            try
            {
                da.SelectCommand = db.NewDbCommand("select * from tblAutorun where AssetID = @AssetID", sqlConnection);
                db.AddParameterWithValue(da.SelectCommand, "@AssetID", myScanningAsset.AssetID);
                da.Fill(autorun);
                autorun.Columns["lastchanged"].AllowDBNull = true;
                sqlautorun = autorun.Clone();

                objMgmt2 = new ManagementObjectSearcher(querystr);
                objMgmt2.Options.ReturnImmediately = true;
                objMgmt2.Options.Rewindable = false;
                objMgmt2.Options.Timeout = WmiUtils.GetQueryTimeoutFromSettingsOrDefaultTo15Minutes();
                objMgmt2.Scope = myScanningAsset.WmiInfo.OmsWMI;

                foreach (ManagementBaseObject momObject in objMgmt2.Get())
                {
                    queryObj = (ManagementObject)momObject;
                    ar = sqlautorun.NewRow();
                    ar["AssetID"] = myScanningAsset.AssetID;
                    // Reset for each object, so a missing property counts as empty text, not the
                    // previous command's value.
                    caption = "";
                    command = "";
                    location = "";
                    foreach (PropertyData prop in queryObj.Properties)
                    {
                        if (queryObj[prop.Name] is Array)
                        {
                            try
                            {
                                ar[prop.Name] = ((Array)queryObj[prop.Name]).ConvertArray(",").Trim();
                                continue;
                            }
                            catch (Exception ex)
                            {
                                Logger.DBG(ex, "Error converting array during get wmi autorun");
                                continue;
                            }
                        }

                        if (prop.Name.ToLower().IndexOf("date") != -1)
                        {
                            try
                            {
                                if (queryObj[prop.Name] != null)
                                {
                                    ar[prop.Name] = WmiUtils.WmiDateToDate(queryObj[prop.Name].ToString());
                                }

                                continue;
                            }
                            catch (Exception ex)
                            {
                                Logger.DBG(ex, "Error converting date during get wmi autorun");
                                continue;
                            }
                        }

                        if (queryObj[prop.Name] == null)
                        {
                            try
                            {
                                ar[prop.Name] = DBNull.Value;
                                continue;
                            }
                            catch (Exception ex)
                            {
                                Logger.DBG(ex, "Error setting row property during get wmi autorun");
                                continue;
                            }
                        }

                        try
                        {
                            if (queryObj[prop.Name] is string)
                            {
                                switch (prop.Name.LCase())
                                {
                                    case "caption":
                                        try
                                        {
                                            caption = queryObj[prop.Name].ToString().Trim();
                                        }
                                        catch
                                        {
                                            caption = "";
                                        }
                                        break;

                                    case "command":
                                        try
                                        {
                                            command = queryObj[prop.Name].ToString().Trim();
                                        }
                                        catch
                                        {
                                            command = "";
                                        }
                                        break;

                                    case "location":
                                        try
                                        {
                                            location = queryObj[prop.Name].ToString().Trim();
                                        }
                                        catch
                                        {
                                            location = "";
                                        }
                                        break;

                                    default:
                                        try
                                        {
                                            ar[prop.Name] = queryObj[prop.Name].ToString().Trim();
                                        }
                                        catch
                                        {
                                            try
                                            {
                                                ar[prop.Name] = "Error retrieving value";
                                            }
                                            catch
                                            {
                                                ar[prop.Name] = "";
                                            }
                                        }

                                        break;
                                }

                                // Every string property ends here, captured or written, so the
                                // generic assignment below sees only non-strings.
                                continue;
                            }

                            ar[prop.Name] = queryObj[prop.Name];
                        }
                        catch (Exception ex)
                        {
                            Logger.DBG(ex, "Error general during get wmi autorun");
                        }
                    }

                    // Tabs are removed from all three values because the tab separates caption and
                    // command in the cache key.
                    location = MyStrings.Trim(MyStrings.Replace(location, "\t", ""));
                    caption = MyStrings.Trim(MyStrings.Replace(caption, "\t", ""));
                    command = MyStrings.Trim(MyStrings.Replace(command, "\t", ""));
                    // Location keys are lowercased, so two locations that differ only in case
                    // share one cached id.
                    lock (scanConfig.LockAutorunLocTable)
                    {
                        locationId = Convert.ToInt32(scanConfig.AutorunLocTable[location.LCase()]);
                        if (locationId == 0)
                        {
                            locationId = db.GetUniqueKey(sqlConnection, "SELECT LocationID FROM tblautorunloc WHERE Location = @Location",
                                                         "INSERT INTO [tblautorunloc]([Location]) VALUES (@Location)",
                                                         db.NewDBParameter("@Location", location));

                            scanConfig.AutorunLocTable.Add(location.LCase(), locationId);
                        }
                    }

                    ar["LocationID"] = locationId;
                    lock (scanConfig.LockAutorunUniTable)
                    {
                        // The key is the caption, a tab and the command, so a different command
                        // under the same caption gets its own AutorunUNI.
                        autorunUni = Convert.ToInt32(scanConfig.AutorunUniTable[(caption + "\t" + command).LCase()]);
                        if (autorunUni == 0)
                        {
                            autorunUni = db.GetUniqueKey(sqlConnection, "SELECT AutorunUNI FROM tblautorununi WHERE Caption = @Caption AND [Command] = @Command",
                                                         "INSERT INTO tblautorununi(Caption, [Command]) VALUES (@Caption, @Command)",
                                                         db.NewDBParameter("@Command", command), db.NewDBParameter("@Caption", caption));

                            scanConfig.AutorunUniTable.Add((caption + "\t" + command).LCase(), autorunUni);
                        }
                    }

                    // The row stores only the two ids; caption, command and location live in the
                    // lookup tables.
                    ar["AutorunUNI"] = autorunUni;
                    sqlautorun.Rows.Add(ar);
                    ar = null;

                    if (queryObj != null)
                    {
                        queryObj.Dispose();
                        queryObj = null;
                    }
                }

                // No key columns: stored and scanned autorun rows are reconciled by
                // DataSetSync.MergeRows.
                DataSetSync.MergeRows(section, autorun, sqlautorun, "tblAutorun", myScanningAsset, sqlConnection);
                DataTableSaver.UpdateTable(da, "WMI" + section, autorun, sqlConnection, false);
            }
            catch (Exception ex)
            {
                this.scanningCore.HandleConnectionError(ex, myScanningAsset, section, sqlConnection);
            }

            AssetExtensions.UpdateLastScan(myScanningAsset, section, localTime, sqlConnection, db);

            autorun.Dispose();
            sqlautorun.Dispose();
            da.Dispose();
            objMgmt2?.Dispose();
            queryObj?.Dispose();
        }

        /// <summary>
        /// Updates Table Rows with a wmi boot configuration scan
        /// </summary>
        private void BootConfigurationWMIToDB(string querystr, ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            // Stores boot configuration in tblbootconfiguration, replacing its five text fields
            // with a bootconfigurationuniID. The five values are cleaned, joined with tabs,
            // lowercased and hashed with SHA-1. The hash is both the cache key and the lookup key
            // in tblbootconfigurationuni, which also receives the plain values when a new row is
            // inserted.
            ManagementObject queryObj = null;
            DataTable bootconfig = new DataTable();
            ManagementObjectSearcher objMgmt2 = null;
            DataTable sqlbootconfig = new DataTable();
            DataRow boot;
            string caption, bootdirectory, configurationpath, scratchdirectory, temp;
            int bootconfigurationuni;
            string hash;
            DbDataAdapter da = db.NewDbDataAdapter();
            DateTime localTime = dateTimeService.GetDatabaseDateTime();

            Sha1Hasher hasher = new Sha1Hasher();
            caption = null;
            bootdirectory = null;
            configurationpath = null;
            scratchdirectory = null;
            temp = null;
            hash = "";
            bootconfigurationuni = 0;

            try
            {
                da.SelectCommand = db.NewDbCommand("select * from tblbootconfiguration where AssetID = @AssetID", sqlConnection);
                db.AddParameterWithValue(da.SelectCommand, "@AssetID", myScanningAsset.AssetID);
                da.Fill(bootconfig);
                bootconfig.Columns["lastchanged"].AllowDBNull = true;
                sqlbootconfig = bootconfig.Clone();
                objMgmt2 = new ManagementObjectSearcher(querystr);
                objMgmt2.Options.ReturnImmediately = true;
                objMgmt2.Options.Rewindable = false;
                objMgmt2.Options.Timeout = WmiUtils.GetQueryTimeoutFromSettingsOrDefaultTo15Minutes();
                objMgmt2.Scope = myScanningAsset.WmiInfo.OmsWMI;

                foreach (ManagementBaseObject momObject in objMgmt2.Get())
                {
                    queryObj = (ManagementObject)momObject;
                    boot = sqlbootconfig.NewRow();
                    boot["AssetID"] = myScanningAsset.AssetID;
                    // Reset for each object, so a property the object lacks counts as empty text
                    // in the hash.
                    caption = "";
                    bootdirectory = "";
                    configurationpath = "";
                    scratchdirectory = "";
                    temp = "";
                    foreach (PropertyData prop in queryObj.Properties)
                    {
                        if (queryObj[prop.Name] is Array)
                        {
                            try
                            {
                                boot[prop.Name] = ((Array)queryObj[prop.Name]).ConvertArray(",").Trim();
                                continue;
                            }
                            catch (Exception ex)
                            {
                                Logger.DBG(ex, "Error converting array during get wmi boot configuration");
                                continue;
                            }
                        }

                        if (prop.Name.ToLower().IndexOf("date") != -1)
                        {
                            try
                            {
                                if (queryObj[prop.Name] != null)
                                {
                                    boot[prop.Name] = WmiUtils.WmiDateToDate(queryObj[prop.Name].ToString());
                                }

                                continue;
                            }
                            catch (Exception ex)
                            {
                                Logger.DBG(ex, "Error converting date during get wmi boot configuration");
                                continue;
                            }
                        }

                        try
                        {
                            if (queryObj[prop.Name] is string)
                            {
                                // The five hashed names are captured into locals and kept out of
                                // the row; any other string goes to its column.
                                switch (prop.Name.LCase())
                                {
                                    case "caption":
                                        try
                                        {
                                            caption = queryObj[prop.Name].ToString().Trim();
                                        }
                                        catch
                                        {
                                            caption = "";
                                        }
                                        break;

                                    case "bootdirectory":
                                        try
                                        {
                                            bootdirectory = queryObj[prop.Name].ToString().Trim();
                                        }
                                        catch
                                        {
                                            bootdirectory = "";
                                        }
                                        break;

                                    case "scratchdirectory":
                                        try
                                        {
                                            scratchdirectory = queryObj[prop.Name].ToString().Trim();
                                        }
                                        catch
                                        {
                                            scratchdirectory = "";
                                        }
                                        break;

                                    case "tempdirectory":
                                        try
                                        {
                                            temp = queryObj[prop.Name].ToString().Trim();
                                        }
                                        catch
                                        {
                                            temp = "";
                                        }
                                        break;

                                    case "configurationpath":
                                        try
                                        {
                                            configurationpath = queryObj[prop.Name].ToString().Trim();
                                        }
                                        catch
                                        {
                                            configurationpath = "";
                                        }
                                        break;

                                    default:
                                        try
                                        {
                                            boot[prop.Name] = queryObj[prop.Name].ToString().Trim();
                                        }
                                        catch
                                        {
                                            try
                                            {
                                                boot[prop.Name] = "Error retrieving value";
                                            }
                                            catch
                                            {
                                                boot[prop.Name] = "";
                                            }
                                        }
                                        break;
                                }

                                continue;
                            }

                            // For non-string values of the five captured names, null resets the
                            // captured value to empty text and a non-null value is ignored.
                            // Nothing is written to the row.
                            switch (prop.Name.LCase())
                            {
                                case "caption":
                                    if (queryObj[prop.Name] != null)
                                    {
                                        continue;
                                    }

                                    caption = "";
                                    continue;

                                case "bootdirectory":
                                    if (queryObj[prop.Name] != null)
                                    {
                                        continue;
                                    }

                                    bootdirectory = "";
                                    continue;

                                case "scratchdirectory":
                                    if (queryObj[prop.Name] != null)
                                    {
                                        continue;
                                    }

                                    scratchdirectory = "";
                                    continue;

                                case "tempdirectory":
                                    if (queryObj[prop.Name] != null)
                                    {
                                        continue;
                                    }

                                    temp = "";
                                    continue;

                                case "configurationpath":
                                    if (queryObj[prop.Name] != null)
                                    {
                                        continue;
                                    }

                                    configurationpath = "";
                                    continue;
                            }

                            // Any other non-string property is stored as returned, or as DBNull
                            // when null.
                            if (queryObj[prop.Name] == null)
                            {
                                boot[prop.Name] = DBNull.Value;
                                continue;
                            }

                            boot[prop.Name] = queryObj[prop.Name];
                        }
                        catch (Exception ex)
                        {
                            Logger.DBG(ex, "Error general during get wmi boot configuration");
                        }
                    }

                    //if only one is different a new bootconfiguration id needs to be created
                    bootdirectory = MyStrings.Trim(MyStrings.Replace(bootdirectory, "\t", ""));
                    caption = MyStrings.Trim(MyStrings.Replace(caption, "\t", ""));
                    configurationpath = MyStrings.Trim(MyStrings.Replace(configurationpath, "\t", ""));
                    scratchdirectory = MyStrings.Trim(MyStrings.Replace(scratchdirectory, "\t", ""));
                    temp = MyStrings.Trim(MyStrings.Replace(temp, "\t", ""));
                    // The text is lowercased before hashing, so values that differ only in letter
                    // case produce the same id.
                    hash = hasher.GetSHA1((bootdirectory + "\t" + caption + "\t" + configurationpath + "\t" + scratchdirectory + "\t" + temp).LCase());

                    // The lock covers the lookup, the insert and the cache add, so concurrent
                    // scans of identical configurations resolve to one id without a duplicate
                    // cache key.
                    lock (this.scanConfig.LockBootConfigurationUniTable)
                    {
                        bootconfigurationuni = Convert.ToInt32(this.scanConfig.BootConfigurationUniTable[hash]);
                        if (bootconfigurationuni == 0)
                        {
                            bootconfigurationuni = db.GetUniqueKey(sqlConnection, "SELECT bootconfigurationuniID FROM tblbootconfigurationuni WHERE hash = @hash",
                                                                   "INSERT INTO [tblbootconfigurationuni]([hash],BootDirectory,[Caption],ConfigurationPath,ScratchDirectory,TempDirectory) VALUES (@hash,@BootDirectory,@Caption,@ConfigurationPath,@ScratchDirectory,@TempDirectory)",
                                                                   db.NewDBParameter("@hash", hash),
                                                                   db.NewDBParameter("@BootDirectory", bootdirectory),
                                                                   db.NewDBParameter("@Caption", caption),
                                                                   db.NewDBParameter("@ConfigurationPath", configurationpath),
                                                                   db.NewDBParameter("@ScratchDirectory", scratchdirectory),
                                                                   db.NewDBParameter("@TempDirectory", temp));

                            this.scanConfig.BootConfigurationUniTable.Add(hash, bootconfigurationuni);
                        }
                    }

                    boot["bootconfigurationuniID"] = bootconfigurationuni;
                    sqlbootconfig.Rows.Add(boot);
                    boot = null;

                    if (queryObj != null)
                    {
                        queryObj.Dispose();
                        queryObj = null;
                    }
                }

                // No key columns: stored and scanned boot rows are reconciled by
                // DataSetSync.MergeRows.
                DataSetSync.MergeRows(section, bootconfig, sqlbootconfig, "tblbootconfiguration", myScanningAsset, sqlConnection);
                DataTableSaver.UpdateTable(da, "WMI" + section, bootconfig, sqlConnection, false);
            }
            catch (Exception ex)
            {
                this.scanningCore.HandleConnectionError(ex, myScanningAsset, section, sqlConnection);
            }

            AssetExtensions.UpdateLastScan(myScanningAsset, section, localTime, sqlConnection, db);

            bootconfig.Dispose();
            sqlbootconfig.Dispose();
            da.Dispose();
            objMgmt2?.Dispose();
            queryObj?.Dispose();
        }

        /// <summary>
        /// Updates Table Rows with a wmi services scan
        /// </summary>
        private void GetWMIServices(string querystr, ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            // Stores services in tblServices, keyed by AssetID and ServiceuniqueID. Caption, Name,
            // PathName and StartName are hashed together into a ServiceuniqueID from
            // tblservicesuni. State and StartMode become stateid and startid, and Started becomes
            // a boolean. Two services that differ in any of the four texts get different ids.
            ManagementObject queryObj = null;
            DataTable services = new DataTable();
            ManagementObjectSearcher objMgmt2 = null;
            DataTable sqlservices = new DataTable();
            DataRow srv1;
            string caption, name, pathname, startname;
            int serviceuniqueid;
            string hash;
            DbDataAdapter da = db.NewDbDataAdapter();
            DateTime localTime = dateTimeService.GetDatabaseDateTime();

            Sha1Hasher hasher = new Sha1Hasher();
            caption = null;
            name = null;
            pathname = null;
            startname = null;
            serviceuniqueid = 0;

            try
            {
                da.SelectCommand = db.NewDbCommand("select * from tblServices where AssetID = @AssetID", sqlConnection);
                db.AddParameterWithValue(da.SelectCommand, "@AssetID", myScanningAsset.AssetID);
                da.Fill(services);
                services.Columns["lastchanged"].AllowDBNull = true;
                sqlservices = services.Clone();
                objMgmt2 = new ManagementObjectSearcher(querystr);
                objMgmt2.Options.ReturnImmediately = true;
                objMgmt2.Options.Rewindable = false;
                objMgmt2.Options.Timeout = WmiUtils.GetQueryTimeoutFromSettingsOrDefaultTo15Minutes();
                objMgmt2.Scope = myScanningAsset.WmiInfo.OmsWMI;

                foreach (ManagementBaseObject momObject in objMgmt2.Get())
                {
                    queryObj = (ManagementObject)momObject;
                    srv1 = sqlservices.NewRow();
                    srv1["AssetID"] = myScanningAsset.AssetID;
                    // Reset for each service so missing text counts as empty in the hash instead
                    // of the previous service's value.
                    caption = "";
                    name = "";
                    pathname = "";
                    startname = "";
                    foreach (PropertyData prop in queryObj.Properties)
                    {
                        if (queryObj[prop.Name] is Array)
                        {
                            try
                            {
                                srv1[prop.Name] = ((Array)queryObj[prop.Name]).ConvertArray(",").Trim();
                                continue;
                            }
                            catch (Exception ex)
                            {
                                Logger.DBG(ex, "Error converting array during get wmi services");
                                continue;
                            }
                        }

                        if (prop.Name.LCase().InStr("date") != -1)
                        {
                            try
                            {
                                if (queryObj[prop.Name] != null)
                                {
                                    srv1[prop.Name] = WmiUtils.WmiDateToDate(queryObj[prop.Name].ToString());
                                }

                                continue;
                            }
                            catch (Exception ex)
                            {
                                Logger.DBG(ex, "Error converting date during get wmi services");
                                continue;
                            }
                        }

                        try
                        {


                            if (queryObj[prop.Name] is string)
                            {

                                switch (prop.Name.LCase())
                                {
                                    case "caption":
                                        try
                                        {
                                            caption = queryObj[prop.Name].ToString().Trim();
                                        }
                                        catch
                                        {
                                            caption = "";
                                        }
                                        break;

                                    case "name":
                                        try
                                        {
                                            name = queryObj[prop.Name].ToString().Trim();
                                        }
                                        catch
                                        {
                                            name = "";
                                        }
                                        break;

                                    case "pathname":
                                        try
                                        {
                                            pathname = queryObj[prop.Name].ToString().Trim();
                                        }
                                        catch
                                        {
                                            pathname = "";
                                        }
                                        break;

                                    case "startname":
                                        try
                                        {
                                            startname = queryObj[prop.Name].ToString().Trim();
                                        }
                                        catch
                                        {
                                            startname = "";
                                        }
                                        break;

                                    // When Started arrives as text, True or False parse directly;
                                    // otherwise a number above 0 means started, and anything else
                                    // gives false.
                                    case "started":

                                        try
                                        {
                                            srv1["started"] = bool.Parse(queryObj[prop.Name].ToString());
                                        }
                                        catch
                                        {
                                            try
                                            {
                                                srv1["started"] = int.Parse(queryObj[prop.Name].ToString()) > 0;
                                            }
                                            catch
                                            {
                                                srv1["started"] = false;
                                            }
                                        }
                                        break;

                                    case "state":

                                        // State names map to stateid 1 stopped, 2 start pending, 3
                                        // stop pending, 4 running, 5 continue pending, 6 pause
                                        // pending and 7 paused; unknown and any other text give 8.
                                        // Matching is case-insensitive after trimming.
                                        switch (queryObj[prop.Name].ToString().Trim().ToLowerInvariant())
                                        {
                                            case "stopped":
                                                srv1["stateid"] = 1;
                                                break;

                                            case "start pending":
                                                srv1["stateid"] = 2;
                                                break;

                                            case "stop pending":
                                                srv1["stateid"] = 3;
                                                break;

                                            case "running":
                                                srv1["stateid"] = 4;
                                                break;

                                            case "continue pending":
                                                srv1["stateid"] = 5;
                                                break;

                                            case "pause pending":
                                                srv1["stateid"] = 6;
                                                break;

                                            case "paused":
                                                srv1["stateid"] = 7;
                                                break;

                                            case "unknown":
                                                srv1["stateid"] = 8;
                                                break;

                                            default:
                                                srv1["stateid"] = 8;
                                                break;
                                        }

                                        break;

                                    case "startmode":
                                        // StartMode maps to startid 1 boot, 2 system, 3 auto, 4
                                        // manual and 5 disabled; unknown or unlisted text gives 6.
                                        switch (queryObj[prop.Name].ToString().Trim().ToLowerInvariant())
                                        {
                                            case "boot":
                                                srv1["startid"] = 1;
                                                break;

                                            case "system":
                                                srv1["startid"] = 2;
                                                break;

                                            case "auto":
                                                srv1["startid"] = 3;
                                                break;

                                            case "manual":
                                                srv1["startid"] = 4;
                                                break;
                                            case "disabled":
                                                srv1["startid"] = 5;
                                                break;

                                            case "unknown":
                                                srv1["startid"] = 6;
                                                break;
                                            default:
                                                srv1["startid"] = 6;
                                                break;
                                        }

                                        break;


                                    default:

                                        try
                                        {
                                            srv1[prop.Name] = queryObj[prop.Name].ToString().Trim();
                                        }
                                        catch
                                        {
                                            try
                                            {
                                                srv1[prop.Name] = "Error retrieving value";
                                            }
                                            catch
                                            {
                                                srv1[prop.Name] = "";
                                            }
                                        }
                                        break;
                                }

                                continue;
                            }

                            // For non-string values, null captured texts become empty, a null
                            // State gives stateid 8, and a null StartMode gives startid 6.
                            switch (prop.Name.LCase())
                            {
                                case "caption":
                                    if (queryObj[prop.Name] != null)
                                    {
                                        continue;
                                    }

                                    caption = "";
                                    continue;

                                case "name":
                                    if (queryObj[prop.Name] != null)
                                    {
                                        continue;
                                    }

                                    name = "";
                                    continue;

                                case "pathname":
                                    if (queryObj[prop.Name] != null)
                                    {
                                        continue;
                                    }

                                    pathname = "";
                                    continue;

                                case "startname":
                                    if (queryObj[prop.Name] != null)
                                    {
                                        continue;
                                    }

                                    startname = "";
                                    continue;

                                case "state":
                                    if (queryObj[prop.Name] != null)
                                    {
                                        continue;
                                    }

                                    srv1["stateid"] = 8;
                                    continue;

                                case "startmode":
                                    if (queryObj[prop.Name] != null)
                                    {
                                        continue;
                                    }

                                    srv1["startid"] = 6;
                                    continue;

                                case "started":
                                    if (queryObj[prop.Name] == null)
                                    {
                                        srv1["started"] = false;
                                        continue;
                                    }

                                    // Started is parsed from its text as in the string branch, and
                                    // null means false. For example, a boolean true prints as True
                                    // and parses to true, while a value of 1 also gives true.
                                    srv1["started"] = bool.TryParse(queryObj[prop.Name].ToString(), out var result) ? result : int.TryParse(queryObj[prop.Name].ToString(), out var intValue) && intValue > 0;
                                    continue;
                            }

                            if (queryObj[prop.Name] == null)
                            {
                                srv1[prop.Name] = DBNull.Value;
                                continue;
                            }

                            srv1[prop.Name] = queryObj[prop.Name];
                        }
                        catch (Exception ex)
                        {
                            Logger.DBG(myScanningAsset, ex);
                        }
                    }

                    if (srv1["Started"] == null)
                    {
                        srv1["Started"] = false;
                    }

                    caption = MyStrings.Trim(MyStrings.Replace(caption, "\t", ""));
                    name = MyStrings.Trim(MyStrings.Replace(name, "\t", ""));
                    // PathName is cut to 1000 characters before hashing, so the hash matches the
                    // path stored in tblservicesuni, and two paths that differ only after 1000
                    // characters share one id.
                    pathname = MyStrings.Trim(MyStrings.Replace(pathname, "\t", "")).Left(1000);
                    startname = MyStrings.Trim(MyStrings.Replace(startname, "\t", ""));
                    // The lock covers hashing, the cache read, the database select-or-insert and
                    // the cache add, so two scans of the same service cannot both insert it into
                    // the cache.
                    lock (scanConfig.LockServiceUniTable)
                    {
                        // The four values are joined with tabs and lowercased before hashing, so
                        // services that differ only in letter case share one ServiceuniqueID.
                        hash = hasher.GetSHA1((caption + "\t" + name + "\t" + pathname + "\t" + startname).LCase());
                        serviceuniqueid = Convert.ToInt32(scanConfig.ServiceUniTable[hash]);
                        if (serviceuniqueid == 0)
                        {
                            serviceuniqueid = db.GetUniqueKey(sqlConnection, "SELECT ServiceuniqueID FROM tblservicesuni WHERE hash=@hash",
                                                              "INSERT INTO [tblservicesuni]([hash],[Caption], [Name], [Pathname], [startname]) VALUES  (@hash, @Caption, @Name, @Pathname, @Startname)",
                                                              db.NewDBParameter("@hash", hash), db.NewDBParameter("@Caption", caption), db.NewDBParameter("@Name", name),
                                                              db.NewDBParameter("@Pathname", pathname.Left(1000)), db.NewDBParameter("@Startname", startname));

                            scanConfig.ServiceUniTable.Add(hash, serviceuniqueid);
                        }
                    }

                    srv1["ServiceuniqueID"] = serviceuniqueid;
                    sqlservices.Rows.Add(srv1);
                    srv1 = null;
                    if (queryObj != null)
                    {
                        queryObj.Dispose();
                        queryObj = null;
                    }
                }

                // Keyed on ServiceuniqueID, so changing any of the four hashed texts makes the
                // service a new row, and the stored row no longer matches a scanned one.
                DataSetSync.CompareDatasets(section, services, sqlservices, "tblServices", myScanningAsset, sqlConnection, new[] { "AssetID", "ServiceuniqueID" }, null, null);
                DataTableSaver.UpdateTable(da, "WMI" + section, services, sqlConnection, false);
            }
            catch (Exception ex)
            {
                this.scanningCore.HandleConnectionError(ex, myScanningAsset, section, sqlConnection);
            }

            AssetExtensions.UpdateLastScan(myScanningAsset, section, localTime, sqlConnection, db);

            services.Dispose();
            sqlservices.Dispose();
            da.Dispose();
            objMgmt2?.Dispose();
            queryObj?.Dispose();
        }

        /// <summary>
        /// Updates Table Rows with a wmi quickfix scan
        /// </summary>
        private void QuickFixEngineeringWmiToDatabase(string querystr, ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            // Stores hotfixes in tblQuickFixEngineering, keyed by AssetID and QFEID. InstalledBy
            // becomes InstalledbyID through tblQuickFixEngineeringInstalledBy. Description,
            // FixComments, HotFixID and ServicePackInEffect are hashed into a QFEID from
            // tblQuickFixEngineeringUni. InstalledOn stays in the row as the text produced by
            // GetDateFromFileTime.
            ManagementObject queryObj = null;
            DataTable quickfix = new DataTable();
            ManagementObjectSearcher objMgmt2 = null;
            DataTable sqlqfe = new DataTable();
            DataRow qfe;
            string description, fixComments, hotFixID, installedBy, servicePackInEffect, hash;
            int qfeID, installedByID;
            DbDataAdapter da = db.NewDbDataAdapter();
            DateTime localTime = dateTimeService.GetDatabaseDateTime();

            qfe = null;
            description = null;
            fixComments = null;
            hotFixID = null;
            installedBy = null;
            servicePackInEffect = null;
            qfeID = 0;
            installedByID = 0;
            Sha1Hasher hasher = new Sha1Hasher();
            try
            {
                da.SelectCommand = db.NewDbCommand("select * from tblQuickFixEngineering where AssetID = @AssetID", sqlConnection);
                db.AddParameterWithValue(da.SelectCommand, "@AssetID", myScanningAsset.AssetID);
                da.Fill(quickfix);
                quickfix.Columns["lastchanged"].AllowDBNull = true;
                sqlqfe = quickfix.Clone();
                objMgmt2 = new ManagementObjectSearcher(querystr);
                objMgmt2.Options.ReturnImmediately = true;
                objMgmt2.Options.Rewindable = false;
                objMgmt2.Options.Timeout = WmiUtils.GetQueryTimeoutFromSettingsOrDefaultTo15Minutes();
                objMgmt2.Scope = myScanningAsset.WmiInfo.OmsWMI;

                foreach (ManagementBaseObject momObject in objMgmt2.Get())
                {
                    queryObj = (ManagementObject)momObject;
                    qfe = sqlqfe.NewRow();
                    qfe["AssetID"] = myScanningAsset.AssetID;
                    // Reset for each hotfix so missing text counts as empty in the hash and the
                    // InstalledBy key.
                    description = "";
                    fixComments = "";
                    hotFixID = "";
                    installedBy = "";
                    servicePackInEffect = "";
                    foreach (PropertyData prop in queryObj.Properties)
                    {
                        if (queryObj[prop.Name] is Array)
                        {
                            try
                            {
                                qfe[prop.Name] = ((Array)queryObj[prop.Name]).ConvertArray(",").Trim();
                                continue;
                            }
                            catch (Exception ex)
                            {
                                Logger.DBG(ex, "Error converting array during get wmi quickfix");
                                continue;
                            }
                        }

                        if (prop.Name.LCase().InStr("date") != -1)
                        {
                            try
                            {
                                if (queryObj[prop.Name] != null)
                                {
                                    qfe[prop.Name] = WmiUtils.WmiDateToDate(queryObj[prop.Name].ToString());
                                }

                                continue;
                            }
                            catch (Exception ex)
                            {
                                Logger.DBG(ex, "Error converting date during get wmi quickfix");
                                continue;
                            }
                        }

                        // A null property is stored as empty text here rather than DBNull, so the
                        // hashed fields read as empty.
                        if (queryObj[prop.Name] == null)
                        {
                            try
                            {
                                qfe[prop.Name] = "";
                                continue;
                            }
                            catch (Exception ex)
                            {
                                Logger.DBG(ex, "Error general during get wmi quickfix");
                                continue;
                            }
                        }

                        try
                        {
                            if (queryObj[prop.Name] is string)
                            {
                                switch (prop.Name.LCase())
                                {
                                    case "installedby":
                                        try
                                        {
                                            installedBy = queryObj[prop.Name].ToString().Trim();
                                        }
                                        catch
                                        {
                                            installedBy = "";
                                        }
                                        break;

                                    case "installedon":
                                        // InstalledOn does not contain the word date, so it
                                        // reaches this case. GetDateFromFileTime returns empty
                                        // text when neither of its formats parses.
                                        qfe[prop.Name] = GetDateFromFileTime(queryObj[prop.Name].ToString().Trim());
                                        break;

                                    case "description":
                                        try
                                        {
                                            description = queryObj[prop.Name].ToString().Trim();
                                        }
                                        catch
                                        {
                                            description = "";
                                        }
                                        break;

                                    case "fixcomments":
                                        try
                                        {
                                            fixComments = queryObj[prop.Name].ToString().Trim();
                                        }
                                        catch
                                        {
                                            fixComments = "";
                                        }
                                        break;

                                    case "hotfixid":
                                        try
                                        {
                                            hotFixID = queryObj[prop.Name].ToString().Trim();
                                        }
                                        catch
                                        {
                                            hotFixID = "";
                                        }
                                        break;

                                    case "servicepackineffect":
                                        try
                                        {
                                            servicePackInEffect = queryObj[prop.Name].ToString().Trim();
                                        }
                                        catch
                                        {
                                            servicePackInEffect = "";
                                        }
                                        break;

                                    default:
                                        try
                                        {
                                            qfe[prop.Name] = queryObj[prop.Name].ToString().Trim();
                                        }
                                        catch
                                        {
                                            try
                                            {
                                                qfe[prop.Name] = "Error retrieving value";
                                            }
                                            catch
                                            {
                                                qfe[prop.Name] = "";
                                            }
                                        }
                                        break;
                                }

                                continue;
                            }

                            // Non-string values are stored as returned; any failure is skipped by
                            // the empty catch without logging.
                            qfe[prop.Name] = queryObj[prop.Name];
                        }
                        catch
                        {
                        }
                    }

                    installedBy = MyStrings.Trim(MyStrings.Replace(installedBy, "\t", ""));
                    description = MyStrings.Trim(MyStrings.Replace(description, "\t", ""));
                    fixComments = MyStrings.Trim(MyStrings.Replace(fixComments, "\t", ""));
                    hotFixID = MyStrings.Trim(MyStrings.Replace(hotFixID, "\t", ""));
                    servicePackInEffect = MyStrings.Trim(MyStrings.Replace(servicePackInEffect, "\t", ""));

                    // An empty InstalledBy also gets its own id, because empty text is a valid
                    // cache and table key.
                    lock (scanConfig.LockQFEinstalledByTable)
                    {
                        installedByID = Convert.ToInt32(scanConfig.QFEinstalledByTable[installedBy.LCase()]);

                        if (installedByID == 0)
                        {
                            installedByID = db.GetUniqueKey(sqlConnection, "SELECT installedbyID FROM tblQuickFixEngineeringInstalledBy WHERE installedby = @installedby",
                                                            "INSERT INTO tblQuickFixEngineeringInstalledBy(installedby) VALUES (@installedby)",
                                                            db.NewDBParameter("@installedby", installedBy));

                            scanConfig.QFEinstalledByTable.Add(installedBy.LCase(), installedByID);
                        }
                    }

                    qfe["InstalledbyID"] = installedByID;
                    // The four descriptive fields are joined with tabs and lowercased before
                    // hashing, so the same hotfix on many assets shares one QFEID.
                    hash = hasher.GetSHA1((description + "\t" + fixComments + "\t" + hotFixID + "\t" + servicePackInEffect).LCase());
                    lock (scanConfig.LockQFEtable)
                    {
                        qfeID = Convert.ToInt32(scanConfig.QFEtable[hash]);
                        if (qfeID == 0)
                        {
                            qfeID = db.GetUniqueKey(sqlConnection, "SELECT QFEID FROM tblQuickFixEngineeringUni WHERE [hash] = @hash",
                                                    " INSERT INTO tblQuickFixEngineeringUni([hash], [Description], FixComments, HotFixID, ServicePackInEffect) "
                                                    + "VALUES (@hash, @Description, @FixComments, @HotFixID, @ServicePackInEffect)", db.NewDBParameter("@hash", hash),
                                                    db.NewDBParameter("@Description", description), db.NewDBParameter("@FixComments", fixComments),
                                                    db.NewDBParameter("@HotFixID", hotFixID), db.NewDBParameter("@ServicePackInEffect", servicePackInEffect));

                            scanConfig.QFEtable.Add(hash, qfeID);
                        }
                    }

                    qfe["QFEID"] = qfeID;
                    sqlqfe.Rows.Add(qfe);
                    qfe = null;
                    if (queryObj != null)
                    {
                        queryObj.Dispose();
                        queryObj = null;
                    }
                }

                // Keyed on QFEID, so a change to any of the four hashed fields counts as a
                // different hotfix.
                DataSetSync.CompareDatasets(section, quickfix, sqlqfe, "tblQuickFixEngineering", myScanningAsset, sqlConnection, new[] { "AssetID", "QFEID" }, null, null);
                DataTableSaver.UpdateTable(da, "WMI" + section, quickfix, sqlConnection, false);
            }
            catch (Exception ex)
            {
                this.scanningCore.HandleConnectionError(ex, myScanningAsset, section, sqlConnection);
            }

            AssetExtensions.UpdateLastScan(myScanningAsset, section, localTime, sqlConnection, db);

            quickfix.Dispose();
            sqlqfe.Dispose();
            da.Dispose();
            objMgmt2?.Dispose();
            queryObj?.Dispose();
        }

        /// <summary>
        /// Parses a WMI datetime of the form yyyyMMddHHmmss.ffffff followed by a sign and a
        /// three-digit minute offset, then shifts it by the difference between computerOffset and
        /// that offset. Asterisks are read as zeros first. For example, with offset text +060 and
        /// computerOffset 120, the result moves 60 minutes later. If parsing stops early, the
        /// fields not yet parsed stay zero, and a zero year, month or day makes the DateTime
        /// constructor throw.
        /// </summary>
        public DateTime WMIDateToDateEventlog(string s, int computerOffset)
        {
            int sysTimezoneOffsetTmp;
            int year = 0, month = 0, day = 0, hh = 0, mm = 0, ss = 0;
            int eventlogTimezoneOffset = 0;
            sysTimezoneOffsetTmp = 0;

            s = s.Replace('*', '0');

            try
            {
                year = int.Parse(s.Left(4));
                month = int.Parse(s.Substring(4, 2));
                day = int.Parse(s.Substring(6, 2));
                hh = int.Parse(s.Substring(8, 2));
                mm = int.Parse(s.Substring(10, 2));
                ss = int.Parse(s.Substring(12, 2));
                // Index 21 starts the sign and three digits after the fractional part; int.Parse
                // accepts the leading sign.
                eventlogTimezoneOffset = int.Parse(s.Substring(21, 4));
            }
            catch (Exception ex)
            {
                Logger.DBG(ex, "Error converting wmidate to date eventlog");
            }

            var result = new DateTime(year, month, day, hh, mm, ss);
            if (computerOffset != eventlogTimezoneOffset)
            {
                result = result.AddMinutes(computerOffset - eventlogTimezoneOffset);
            }

            return result;
        }

        /// <summary>
        /// Returns true when the query runs against the scope without throwing. Callers use it to
        /// check whether a class accepts certain properties. Reading Count forces the forward-only
        /// query to execute, and any exception gives false.
        /// </summary>
        public static bool WMIQueryValid(string querystr, ManagementScope scope)
        {
            var v = false;
            try
            {
                var objMgmt2 = new ManagementObjectSearcher(querystr);
                objMgmt2.Options.ReturnImmediately = true;
                objMgmt2.Options.Rewindable = false;
                objMgmt2.Options.Timeout = WmiUtils.GetQueryTimeoutFromSettingsOrDefaultTo15Minutes();
                objMgmt2.Scope = scope;

                using (objMgmt2)
                {
                    using (var result = objMgmt2.Get())
                    {
                        var x = result.Count; // force query to really execute
                    }
                }
                
                v = true;
            }
            catch (Exception)
            {
            }

            return v;
        }

        /// <summary>
        /// Formats a time as yyyyMMddHHmmss.000000 plus a signed three-digit offset for WQL
        /// comparisons. An offset of 60 gives +060, -300 gives -300, and blank or non-numeric text
        /// gives +000. A negative value gets its sign from the D3 format.
        /// </summary>
        public static string DateToWmiDateEventlog(DateTime localTime, string offset)
        {
            string temp = localTime.ToString("yyyyMMddHHmmss") + ".000000";
            int o;
            if (string.IsNullOrWhiteSpace(offset) || !int.TryParse(offset, out o))
            {
                o = 0;
            }

            if (o >= 0)
            {
                temp += "+";
            }

            temp += o.ToString("D3");
            return temp;
        }


        /// <summary>
        /// Hands SQL Server discovery to sqlServerManager with the asset's WMI scope and options,
        /// along with the license flag for whether SQL Server scanning is allowed. The license is
        /// cast to ISqlServerScanningPermission, which throws if it does not implement that
        /// interface. This method catches nothing, so the last scan is stamped only when the call
        /// returns normally.
        /// </summary>
        public void LSSQLServer(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            if (!myScanningAsset.OkToScan(section))
            {
                return;
            }

            DateTime localTime = dateTimeService.GetDatabaseDateTime();

            using (var context = new DatabaseContext(sqlConnection))
            {
                sqlServerManager.ScanSqlServersOfAsset(myScanningAsset.AssetIdNumeric, ((ISqlServerScanningPermission)scanConfig.LicenseCache.License).IsSqlServerScanningAllowed(), myScanningAsset.WmiInfo.OmsWMI, myScanningAsset.WmiInfo.Options, context);
            }

            AssetExtensions.UpdateLastScan(myScanningAsset, section, localTime, sqlConnection, db);
        }

        /// <summary>
        /// Works like LSSQLServer for cluster nodes, and also passes the asset's domain. Exceptions
        /// are not caught here, so the section is stamped only after a normal return.
        /// </summary>
        public void LSWindowsCluster(ScanningAsset myScanningAsset, string section, IDbConnection connection)
        {
            if (!myScanningAsset.OkToScan(section))
            {
                return;
            }

            var localTime = dateTimeService.GetDatabaseDateTime();

            using (var context = new DatabaseContext(connection))
            {
                windowsClusterNodeManager.ScanAndSaveWindowsClusterNodeOfAsset(myScanningAsset.AssetIdNumeric, ((IWindowsClusterScanningPermission)scanConfig.LicenseCache.License).IsWindowsClusterScanningAllowed(), myScanningAsset.Domain, myScanningAsset.WmiInfo.OmsWMI, myScanningAsset.WmiInfo.Options, context: context);
            }

            AssetExtensions.UpdateLastScan(myScanningAsset, section, localTime, connection, db);
        }

        /// <summary>
        /// Builds a DateTime from the comma-separated Data values of event 6008. It reads only
        /// entries 0, 2, 6, 8, 10 and 12: entry 0 plus 1792 is the year, and the others are month,
        /// day, hour, minute and second. Odd entries and those after 12 are ignored, and int.Parse
        /// accepts the spaces left by splitting on commas.
        /// </summary>
        public static DateTime event6008DataToDateTime(string dataString)
        {
            // dataString is different then normal wmi date time
            // 6008, 12, 4, 2020, 11, 32, 26, 8, 15, 1527, 19, 50, 15, 0, 2
            string[] numbers = dataString.Split(',');
            int year = 1792 + int.Parse(numbers[0]);
            int month = int.Parse(numbers[2]);
            int day = int.Parse(numbers[6]);
            int hour = int.Parse(numbers[8]);
            int minute = int.Parse(numbers[10]);
            int second = int.Parse(numbers[12]);

            return new DateTime(year, month, day, hour, minute, second);
        }

        /// <summary>
        /// Looks up the stored EventType byte; for example, 6008 gives 5 and 12 gives 1. A code
        /// that is not in UptimeEventCodeWmiToDb throws KeyNotFoundException.
        /// </summary>
        public static byte uptimeCodeWmiToDb(ushort wmiCode)
        {
            return UptimeEventCodeWmiToDb[wmiCode];
        }

        /// <summary>
        /// Appends power events newer than the last recorded uptime event to tbluptime. The
        /// starting point is the value GetWMI stored through SetLastScannedUptime, or three months
        /// before the database time when there is none. GetWMI runs in add-only mode, so nothing is
        /// compared or deleted. Windows 2000 assets are skipped.
        /// </summary>
        public void LSUptime(ScanningAsset myScanningAsset, IDbConnection sqlConnection)
        {
            if (myScanningAsset.IsWin2000)
            {
                return;
            }

            DateTime dbNow = dateTimeService.GetDatabaseDateTime();

            DateTime lastScannedUptime;
            var currentlyScannedUptime = scanConfig.GetLastScannedUptime(int.Parse(myScanningAsset.AssetID), sqlConnection, db);
            lastScannedUptime = currentlyScannedUptime ?? dateTimeService.GetDatabaseDateTime().AddMonths(-3);

            // Selects events 42, 1, 6005, 6006, 6008, 12 and 13 from the System log, each tied to
            // its source, and every one of these codes is in UptimeEventCodeWmiToDb. The filter
            // uses a strict greater-than, so the newest event from the previous run is not
            // appended again.
            string temp = "select EventCode, TimeGenerated, Data from Win32_NTLogEvent where " +
                          "(((eventcode = '42') " +
                          "and Logfile='System' and sourcename = 'Microsoft-Windows-Kernel-Power') " +    // Sleep (Win7)
                          "or ((eventcode = '1') " +
                          "and Logfile='System' and sourcename = 'Microsoft-Windows-Power-Troubleshooter') " + // UnSleep (Win7)
                          "or ((eventcode = '6005' or eventcode = '6006' or eventcode = '6008' ) " +
                          "and Logfile='System' and sourcename = 'eventlog') " + // Generic shutdown event (Win7)
                          "or ((eventcode = '13' or eventcode = '12') " +
                          "and Logfile='System' and sourcename = 'Microsoft-Windows-Kernel-General'))" +
                          "and TimeGenerated > '" + DateToWmiDateEventlog(lastScannedUptime, myScanningAsset.Bias) + "'";
            // The section name UPTIME is lowercased inside GetWMI to select the event branch.
            this.GetWMI(temp, "tbluptime", myScanningAsset, "UPTIME", sqlConnection, true);
        }

        /// <summary>
        /// Vista or later only. Reads drive protection status from the volume encryption namespace
        /// with packet privacy requested. No key columns are given, so the rows are merged.
        /// </summary>
        public void GetWmiEncryptableVolume(ScanningAsset myScanningAsset, IDbConnection sqlConnection)
        {
            if (!myScanningAsset.IsVistaOrLater || !myScanningAsset.OkToScan("ENCRYPTABLEVOLUME"))
            {
                return;
            }

            this.GetWMI("select DriveLetter, ProtectionStatus from Win32_EncryptableVolume", "tblEncryptableVolume", myScanningAsset, "ENCRYPTABLEVOLUME", sqlConnection, false, true, @"root\cimv2\Security\MicrosoftVolumeEncryption");
        }

        /// <summary>
        /// Vista or later only. Reads every Win32_TPM property from the TPM namespace with packet
        /// privacy; only properties that match tblTpm columns are kept.
        /// </summary>
        public void GetWmiTpm(ScanningAsset myScanningAsset, IDbConnection sqlConnection)
        {
            if (!myScanningAsset.IsVistaOrLater || !myScanningAsset.OkToScan("TPM"))
            {
                return;
            }

            this.GetWMI("select * from Win32_TPM", "tblTpm", myScanningAsset, "TPM", sqlConnection, false, true, @"root\cimv2\Security\MicrosoftTPM");
        }

        /// <summary>
        /// Formats productState as six hex digits and reports enabled when the middle byte is 10 or
        /// 11. For example, 397568 is 061100, whose middle byte 11 means enabled, while 262144 is
        /// 040000, whose middle byte 00 means not enabled. Text that is not a number throws
        /// FormatException.
        /// </summary>
        public static bool AntivirusEnabled(string s)
        {
            //https://msdn.microsoft.com/en-us/library/cc233347.aspx
            var hex = (Convert.ToInt32(s)).ToString("X6");
            var substring = hex.Substring(2, 2);
            if (substring == "10" || substring == "11")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reports up to date when the last two hex digits are 00: 397568 (061100) is up to date,
        /// and 397584 (061110) is not.
        /// </summary>
        public static bool AntivirusUpToDate(string s)
        {
            //https://msdn.microsoft.com/en-us/library/cc233347.aspx
            var hex = (Convert.ToInt32(s)).ToString("X6");
            if (hex.Substring(hex.Length - 2) == "00")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Picks the source by version and product type. Vista-or-later servers and domain
        /// controllers read Defender status; other Vista-or-later assets read SecurityCenter2
        /// productState; earlier systems read the two SecurityCenter flags directly. GetWMI then
        /// applies the antivirus handling for whichever columns arrive.
        /// </summary>
        public void GetWmiAntivirus(ScanningAsset myScanningAsset, IDbConnection sqlConnection)
        {
            if (!myScanningAsset.OkToScan("ANTIVIRUS"))
            {
                return;
            }

            string query = string.Empty;
            string scope = string.Empty;
            if (myScanningAsset.IsVistaOrLater)
            {
                if (myScanningAsset.WindowsProductType == 2 || myScanningAsset.WindowsProductType == 3) // 1 = Workstation, 2 = Domain Controller, 3 = Server
                {
                    query = "Select AntivirusEnabled from MSFT_MpComputerStatus";
                    scope = "root\\Microsoft\\Windows\\Defender";
                }
                else
                {
                    query = "select displayname, productstate from AntiVirusProduct";
                    scope = "root\\securitycenter2";
                }
            }
            else
            {
                query = "select displayname,productUpToDate, onAccessScanningEnabled from AntiVirusProduct";
                scope = "root\\securitycenter";
            }

            this.GetWMI(query, "tblantivirus", myScanningAsset, "ANTIVIRUS", sqlConnection, false, false, scope);
        }

        /// <summary>
        /// Records the asset's shares and their permissions in two steps. First, each Win32_Share
        /// gets a shareUniqueId and the shares are merged into tblShares. Then every access entry
        /// of every share's security descriptor is tied, by share name, to the saved shareId and
        /// compared into tblSharePermissions on ShareID and trustee. The shares must be saved first
        /// because the permissions need their shareId.
        /// </summary>
        private void GetWmiShareSharePermissions(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            ManagementObjectCollection readPermissions = null;
            ManagementObjectCollection writePermissions = null;

            DbDataAdapter da = null;
            DataTable dbShares = null, dbSharesLastChanged = null;
            DateTime dbDateTime = dateTimeService.GetDatabaseDateTime();
            try
            {
                readPermissions = WmiUtils.GetForwardOnlyObjectCollection("select * FROM Win32_LogicalShareSecuritySetting", myScanningAsset.WmiInfo.OmsWMI);

                var permissions = new List<Dictionary<string, object>>();

                foreach (ManagementObject sharePermission in readPermissions)
                {
                    try
                    {
                        // GetSecurityDescriptor returns the descriptor, whose DACL holds the
                        // share's access entries. A share whose descriptor cannot be read is
                        // skipped by the outer catch.
                        var info = sharePermission.InvokeMethod("GetSecurityDescriptor", null, new System.Management.InvokeMethodOptions())["Descriptor"] as System.Management.ManagementBaseObject;
                        foreach (var obj in info["DACL"] as System.Management.ManagementBaseObject[])
                        {
                            try
                            {
                                Dictionary<string, object> dict = new Dictionary<string, object>();
                                var trustee = obj["Trustee"] as System.Management.ManagementBaseObject;
                                var accessMask = int.Parse(obj["AccessMask"].ToString());

                                // Bit 0 (1) is read, bit 1 (2) is write and bit 18 (262144) is
                                // full. For example, AccessMask 3 gives read and write without
                                // full, and 262147 gives all three.
                                int read = (int)Math.Pow(2, 0);
                                int write = (int)Math.Pow(2, 1);
                                int full = (int)Math.Pow(2, 18);

                                // The trustee is stored as domain, a backslash, then name; a
                                // missing domain leaves a leading backslash before the name.
                                dict["trustee"] = trustee["Domain"]?.ToString() + @"\" + trustee["Name"]?.ToString();
                                dict["readAccess"] = (accessMask & read) == read;
                                dict["writeAccess"] = (accessMask & write) == write;
                                dict["fullAccess"] = (accessMask & full) == full;
                                // AceType is stored in denyAccess exactly as returned.
                                dict["denyAccess"] = obj["AceType"];

                                // The share name is kept only to find the shareId later, and it is
                                // removed once a match is found.
                                dict["name"] = sharePermission["Name"];

                                permissions.Add(dict);
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                    finally
                    {
                        sharePermission.Dispose();
                    }
                }

                IEnumerable<Dictionary<string, object>> shareRecords;
                using (writePermissions = WmiUtils.GetForwardOnlyObjectCollection("select Caption,Name,Path,Type FROM Win32_Share", myScanningAsset.WmiInfo.OmsWMI))
                {
                    shareRecords = WmiUtils.ManagementObjectToDictionary(writePermissions);
                }

                foreach (var share in shareRecords)
                {
                    share["AssetID"] = myScanningAsset.AssetID;
                    // Caption, Name, Path and Type are cleaned and hashed into a tblsharesuni id;
                    // a null field counts as empty text.
                    share["shareUniqueId"] = this.AddToShareUnique((share["Caption"] ?? string.Empty).ToString(), (share["Name"] ?? string.Empty).ToString(), (share["Path"] ?? string.Empty).ToString(), (share["Type"] ?? string.Empty).ToString(), sqlConnection);
                }

                da = db.NewDbDataAdapter();
                // Returns the asset's stored tblShares rows at index 0 and a clone filled from the
                // share dictionaries at index 1.
                var resultTables = this.SetupSqlTableFromDictionaryEnumerable(shareRecords, "tblShares", "AssetId", myScanningAsset.AssetID, null, null, sqlConnection, da);
                dbShares = resultTables[0];
                dbSharesLastChanged = resultTables[1];

                DataSetSync.MergeRows(section, dbShares, dbSharesLastChanged, "tblShares", myScanningAsset, sqlConnection);
                DataTableSaver.UpdateTable(da, "WMI" + section, dbShares, sqlConnection, false);

                dbShares.Dispose();
                dbSharesLastChanged.Dispose();

                da.Dispose();

                // Reloads the shares just saved, joined with tblSharesUni for their names, so each
                // permission can be tied to its shareId.
                using (var shares = db.ExecuteDataset(sqlConnection, "select * from tblShares join tblSharesUni on tblShares.ShareUniqueID = tblSharesUni.ShareUniqueID where AssetId = @AssetId", db.NewDBParameter("@AssetId", myScanningAsset.AssetID)))
                {
                    foreach (var permission in permissions)
                    {
                        foreach (DataRow share in shares.Rows)
                        {
                            try
                            {
                                // Share names are compared ignoring case, and the first match
                                // wins. A permission with no matching share keeps its name key and
                                // gets no shareId.
                                if (share["Name"].ToString().ToLower().Equals(permission["name"].ToString().ToLower()))
                                {
                                    permission["shareId"] = share["shareId"].ToString();
                                    permission.Remove("name");
                                    break;
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }

                da = db.NewDbDataAdapter();
                // Stored permissions are found by joining tblSharePermissions to tblShares on
                // shareId and filtering by assetId.
                resultTables = this.SetupSqlTableFromDictionaryEnumerable(permissions, "tblSharePermissions", "assetId", myScanningAsset.AssetID, "tblShares", "shareId", sqlConnection,
                    da);
                dbShares = resultTables[0];
                dbSharesLastChanged = resultTables[1];

                DataSetSync.CompareDatasets("SHAREPERMISSIONS", dbShares, dbSharesLastChanged, "tblSharePermissions", myScanningAsset, sqlConnection, new[] { "ShareID", "trustee" }, null, null);
                DataTableSaver.UpdateTable(da, "SHAREPERMISSIONS", dbShares, sqlConnection, false);


                // Stamped only after both saves succeed, because this call is inside the try.
                AssetExtensions.UpdateLastScan(myScanningAsset, section, dbDateTime, sqlConnection, db);
            }
            catch (Exception ex)
            {
                this.scanningCore.HandleConnectionError(ex, myScanningAsset, section, sqlConnection);
            }
            finally
            {
                readPermissions?.Dispose();

                writePermissions?.Dispose();

                dbShares?.Dispose();

                dbSharesLastChanged?.Dispose();

                da?.Dispose();
            }
        }

        /// <summary>
        /// Returns the shared id for one share's caption, name, path and type. The four values have
        /// tabs removed and are trimmed, then joined with tabs, lowercased and hashed. The hash is
        /// both the cache key in ShareUniTable and the lookup key in tblsharesuni. A blank type is
        /// inserted as null but hashed as empty text.
        /// </summary>
        private int AddToShareUnique(string caption, string name, string path, string type, IDbConnection sqlConnection)
        {
            caption = MyStrings.Trim(MyStrings.Replace(caption, "\t", ""));
            name = MyStrings.Trim(MyStrings.Replace(name, "\t", ""));
            path = MyStrings.Trim(MyStrings.Replace(path, "\t", ""));
            type = MyStrings.Trim(MyStrings.Replace(type, "\t", ""));

            int shareUniqueId;

            var hasher = new Sha1Hasher();
            // The lock covers the cache read, the database select-or-insert and the cache add, so
            // two scans of the same share cannot both Add its hash.
            lock (this.scanConfig.LockShareUniTable)
            {
                var hash = hasher.GetSHA1((caption + "\t" + name + "\t" + path + "\t" + type).LCase());
                shareUniqueId = Convert.ToInt32(this.scanConfig.ShareUniTable[hash]);

                if (shareUniqueId == 0)
                {
                    shareUniqueId = db.GetUniqueKey(sqlConnection, "SELECT shareuniqueid FROM tblsharesuni WHERE hash = @hash",
                                                    "INSERT INTO [tblsharesuni]([hash],caption,[name],path,[type]) VALUES (@hash,@caption,@name,@path,@type)",
                                                    db.NewDBParameter("@hash", hash), db.NewDBParameter("@caption", caption), db.NewDBParameter("@name", name),
                                                    db.NewDBParameter("@path", path), db.NewDBParameter("@type", string.IsNullOrWhiteSpace(type) ? null : type));

                    this.scanConfig.ShareUniTable.Add(hash, shareUniqueId);
                }
            }
            return shareUniqueId;
        }

        /// <summary>
        /// Workstations on Vista or later only. The filter keeps just the most recent assessment,
        /// and with AssetID as the only key there is one row per asset.
        /// </summary>
        public void GetWmiWinSat(ScanningAsset myScanningAsset, IDbConnection sqlConnection)
        {
            if (!myScanningAsset.IsVistaOrLater || myScanningAsset.WindowsProductType != (int)WindowType.Workstation || !myScanningAsset.OkToScan("WINSAT"))
            {
                return;
            }

            this.GetWMI("select * from win32_winsat where timetaken='MostRecentAssessment'", "tblWinSAT", myScanningAsset, "WINSAT", sqlConnection, false, false, "", new List<string>() { "AssetID" });
        }

        /// <summary>
        /// Returns a date as text. It first tries DateTime.TryParse in the current culture, then
        /// reads the string as a hexadecimal FILETIME, a count of 100-nanosecond intervals since
        /// 1601 UTC, converted to local time. Any failure, including invalid hex, gives empty text.
        /// </summary>
        public string GetDateFromFileTime(string date)
        {
            try
            {
                // Solution 1: The date is already in the correct format, most of the time.
                if (DateTime.TryParse(date, out var dateTime))
                {
                    return dateTime.ToString();
                }

                // Solution 2: When this doesn't work, the date is possibly a hexadecimal file time
                return DateTime.FromFileTime(long.Parse(date, NumberStyles.HexNumber)).ToString();
            }
            catch
            {
                return string.Empty;
            }
        }


        /// <summary>
        /// Rewrites disk serials in four recognised shapes. A 40-character hex string is decoded
        /// two digits per character and then swapped pairwise. If the hex starts or ends with 0202,
        /// it is swapped once before decoding, so 0202 becomes 2020, which decodes to two spaces
        /// that the final Trim removes. On any exception, including a null serial, the input is
        /// returned as it stands.
        /// </summary>
        public string FixHexadecimalSerial(string serial)
        {
            try
            {
                if (serial.Length == 40 && serial.All(e => (e >= '0' && e <= '9') || (e >= 'a' && e <= 'f') || (e >= 'A' && e <= 'F')))
                {
                    if (serial.StartsWith("0202") || serial.EndsWith("0202"))
                    {
                        serial = this.HandleWmiSerial(serial).Trim();
                    }

                    var newSerial = "";
                    // Each pair of hex digits becomes one character: 31323334 decodes to 1234, and
                    // the swap after the loop turns it into 2143.
                    for (int i = 0; i < serial.Length - 1; i += 2)
                    {
                        string toProcess = serial.Substring(i, 2);
                        var serialtemp = Convert.ToInt32(toProcess, 16);
                        char temp = (char)serialtemp;
                        newSerial = newSerial + temp;
                    }

                    serial = this.HandleWmiSerial(newSerial).Trim();
                }

                // Serials that start with W -D, match DW.- or are eight characters matching 2W.A
                // are swapped pairwise; for example, 2WXA1234 becomes W2AX2143.
                if (serial.StartsWith("W -D"))
                {
                    serial = HandleWmiSerial(serial).Trim();
                }

                if (System.Text.RegularExpressions.Regex.IsMatch(serial, @"^DW.-"))
                {
                    serial = this.HandleWmiSerial(serial).Trim();
                }

                if (serial.Length == 8 && System.Text.RegularExpressions.Regex.IsMatch(serial, @"^2W.A"))
                {
                    serial = this.HandleWmiSerial(serial).Trim();
                }

                return serial;
            }
            catch
            {
                return serial;
            }
        }

        /// <summary>
        /// Swaps each adjacent pair of characters and leaves a final odd character in place, so
        /// AB12C becomes BA21C. The result is trimmed.
        /// </summary>
        private string HandleWmiSerial(string str)
        {
            var resultstring = "";

            for (int i = 0; i < str.Length - 1; i += 2)
            {
                resultstring += str[i + 1].ToString();
                resultstring += str[i].ToString();
            }

            if (str.Length % 2 == 1)
            {
                resultstring += str[str.Length - 1].ToString();
            }

            return resultstring.Trim();
        }

        /// <summary>
        /// Reads SystemSKU from MS_SystemInformation in root\wmi, stores it on the asset and writes
        /// it to tblAssetCustom unless LockSystemSKU is set. Blank text becomes null. The finally
        /// block stamps the section even when no record is found and the method returns early, or
        /// when an error is only logged.
        /// </summary>
        public void GetWmiMsSystemInformation(ScanningAsset myScanningAsset, IDbConnection sqlConnection)
        {
            if (!myScanningAsset.OkToScan("MSSYSTEMINFORMATION"))
            {
                return;
            }

            DateTime localTime = dateTimeService.GetDatabaseDateTime();

            try
            {
                var scope = WmiUtils.GetScope(@"root\wmi", myScanningAsset.WmiInfo.OmsWMI, myScanningAsset.WmiInfo.Options);

                using (var records = WmiUtils.GetForwardOnlyObjectCollection("select SystemSKU from MS_SystemInformation", scope))
                {
                    // Only the first record is used; an empty result returns through the finally
                    // block.
                    var record = WmiUtils.ManagementObjectToDictionary(records).FirstOrDefault();

                    if (record == null)
                    {
                        return;
                    }

                    string systemSku = record["SystemSKU"] as string;
                    if (string.IsNullOrWhiteSpace(systemSku))
                    {
                        systemSku = null;
                    }

                    myScanningAsset.SystemSKU = systemSku;
                    
                    // The WHERE clause leaves a locked value untouched; a null or zero
                    // LockSystemSKU counts as unlocked.
                    this.db.ExecuteNonQuery(sqlConnection, "UPDATE tblAssetCustom SET SystemSKU = @SystemSKU WHERE AssetId = @AssetId AND (LockSystemSKU IS NULL OR LockSystemSKU=0)", 
                        this.db.NewDBParameter("@SystemSKU", myScanningAsset.SystemSKU), this.db.NewDBParameter("@AssetId", myScanningAsset.AssetID));
                }
            }
            catch (Exception ex)
            {
                Logger.DBG(myScanningAsset, ex);
            }
            finally
            {
                AssetExtensions.UpdateLastScan(myScanningAsset, "MSSYSTEMINFORMATION", localTime, sqlConnection, this.db);
            }
        }

        /// <summary>
        /// Stores installed optional features, those with installstate 1, in tblFeature as
        /// featuniid references to tblfeatureUni, merged with the stored rows. Only assets whose
        /// WindowsVersion is at least WinServer2008r2 are scanned.
        /// </summary>
        public void LSFeature(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            // Win8/2012 and later only
            if (myScanningAsset.WindowsVersion < WinOsVersion.WinServer2008r2)
            {
                return;
            }
            if (!myScanningAsset.OkToScan(section))
            {
                return;
            }
            DateTime dbDateTime = dateTimeService.GetDatabaseDateTime();

            DataTable featuresLastChanged = new DataTable();
            DbDataAdapter da = db.NewDbDataAdapter();

            try
            {
                // Lets fetch whats there already
                da.SelectCommand = db.NewDbCommand("SELECT * FROM tblFeature where AssetID =@AssetID", sqlConnection);
                db.AddParameterWithValue(da.SelectCommand, "@AssetID", myScanningAsset.AssetID);
                da.Fill(featuresLastChanged);
                // features is an empty clone that collects this scan's rows; featuresLastChanged
                // holds the stored rows and is the table that is saved.
                DataTable features = featuresLastChanged.Clone();

                // And the latest
                using (var result = WmiUtils.GetForwardOnlyObjectCollection("select caption, name from win32_optionalfeature where installstate = 1", myScanningAsset.WmiInfo.OmsWMI))
                {
                    foreach (ManagementBaseObject feature in result)
                    {
                        DataRow features1 = features.NewRow();
                        features1["AssetID"] = myScanningAsset.AssetID;
                        // Tabs are removed from name and caption because the tab separates them in
                        // the cache key.
                        string name = MyStrings.Trim(MyStrings.Replace(feature["name"].ToString(), "\t", ""));
                        string caption = MyStrings.Trim(MyStrings.Replace(feature["caption"].ToString(), "\t", ""));

                        int featureId;
                        lock (scanConfig.LockFeatureUniTable)
                        {
                            featureId = Convert.ToInt32(scanConfig.FeatureUniTable[(name + "\t" + caption).LCase()]);
                            // On a cache miss the database is asked while the lock is held. Only
                            // positive ids are cached and only rows with a positive id are added,
                            // so a failed lookup drops that feature from the scan instead of
                            // storing 0.
                            if (featureId == 0)
                            {
                                featureId = db.GetUniqueKey(sqlConnection, "SELECT featuniid FROM tblfeatureUni WHERE featureName = @name AND featureCaption = @caption", "INSERT INTO [tblFeatureUni]([featureName], [featureCaption]) VALUES (@name, @caption)",db.NewDBParameter("@name", name), db.NewDBParameter("@caption", caption));
                                if (featureId > 0)
                                {
                                    scanConfig.FeatureUniTable.Add((name + "\t" + caption).LCase(), featureId);
                                }
                            }
                        }

                        if (featureId > 0)
                        {
                            features1["featuniid"] = featureId;
                            features.Rows.Add(features1);
                        }
                    }
                }

                DataSetSync.MergeRows(section, featuresLastChanged, features, "tblfeature", myScanningAsset, sqlConnection);
                // Saved with the plain section name as the tag, not WMI plus the section name.
                DataTableSaver.UpdateTable(da, section, featuresLastChanged, sqlConnection, false);
            }
            catch (Exception ex)
            {
                scanningCore.HandleConnectionError(ex, myScanningAsset, section, sqlConnection);
            }

            // Stamped outside the try, so the section records a scan time even after an error.
            AssetExtensions.UpdateLastScan(myScanningAsset, section, dbDateTime, sqlConnection, db);

            da.Dispose();
        }

        /// <summary>
        /// Joins Win32_USBControllerDevice links to Win32_PnPEntity devices to list USB-attached
        /// devices, compared with stored rows on AssetID and DeviceID. Assets whose WindowsVersion
        /// is below WinVista are skipped.
        /// </summary>
        public void LSUSBDevices(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection)
        {
            // Win7/2008R2 and later
            if (myScanningAsset.WindowsVersion < WinOsVersion.WinVista)
            {
                return;
            }

            if (!myScanningAsset.OkToScan(section))
            {
                return;
            }

            DataTable sqlUsbDevices, usbDevices = null;

            DbDataAdapter da = null;
            DataRow usbDevice;
            DateTime dbDateTime = dateTimeService.GetDatabaseDateTime();

            sqlUsbDevices = new DataTable();
            try
            {
                da = db.NewDbDataAdapter();
                da.SelectCommand = db.NewDbCommand("SELECT * FROM tblUSBDevices where AssetID =@AssetID", sqlConnection);
                db.AddParameterWithValue(da.SelectCommand, "@AssetID", myScanningAsset.AssetID);
                da.Fill(sqlUsbDevices);
                usbDevices = sqlUsbDevices.Clone();

                ManagementObjectCollection devices = WmiUtils.GetForwardOnlyObjectCollection("Select dependent From Win32_USBControllerDevice", myScanningAsset.WmiInfo.OmsWMI);
                using (ManagementObjectCollection winDevices = devices)
                {
                    ManagementObjectCollection wmiDevices = WmiUtils.GetForwardOnlyObjectCollection("Select DeviceID, Name,Manufacturer From Win32_PnPEntity", myScanningAsset.WmiInfo.OmsWMI);
                    using (wmiDevices)
                    {

                        IEnumerable<Dictionary<string, object>> dreadDevices = WmiUtils.ManagementObjectToDictionary(winDevices);
                        IEnumerable<Dictionary<string, object>> wriDevices = WmiUtils.ManagementObjectToDictionary(wmiDevices);

                        foreach (var writedDevice in wriDevices)
                        {
                            // Every link is checked against every device, so the work grows with
                            // links times devices, and a device listed under two links yields two
                            // rows.
                            foreach (var readDevice in dreadDevices)
                            {
                                // Dependent is an object path ending in DeviceID="...". The text
                                // after the first equals sign has its quotes removed and doubled
                                // backslashes halved, then is compared case-insensitively with the
                                // plain DeviceID. For example, a path ending in
                                // DeviceID="USB\\ROOT_HUB\\4&1" becomes usb\root_hub\4&1.
                                if (readDevice["Dependent"].ToString().Split('=')[1].Replace("\"", "").Replace("\\\\", "\\").ToLowerInvariant() == writedDevice["DeviceID"].ToString().ToLowerInvariant())
                                {
                                    usbDevice = usbDevices.NewRow();
                                    usbDevice["AssetID"] = myScanningAsset.AssetID;
                                    usbDevice["Name"] = (string)writedDevice["Name"];
                                    usbDevice["Manufacturer"] = (string)writedDevice["Manufacturer"];
                                    // Only the third backslash-separated part of the DeviceID is
                                    // stored, such as 4&1 from USB\ROOT_HUB\4&1. IDs with fewer
                                    // than three parts store empty text.
                                    string[] dev = writedDevice["DeviceID"].ToString().Split('\\');
                                    if (dev.Count() > 2)
                                    {
                                        usbDevice["DeviceID"] = dev[2];
                                    }
                                    else
                                    {
                                        usbDevice["DeviceID"] = "";
                                    }

                                    usbDevices.Rows.Add(usbDevice);
                                }
                            }
                        }
                    }
                }

                // Compared on AssetID and DeviceID, so the shortened instance part decides whether
                // a stored device matches.
                DataSetSync.CompareDatasets(section, sqlUsbDevices, usbDevices, "tblUSBDevices", myScanningAsset, sqlConnection, new List<string>() { "AssetID", "DeviceID" }, null, null);
                DataTableSaver.UpdateTable(da, section, sqlUsbDevices, sqlConnection, false);
            }
            catch (Exception ex)
            {
                scanningCore.HandleConnectionError(ex, myScanningAsset, section, sqlConnection);
            }

            sqlUsbDevices.Dispose();
            usbDevices?.Dispose();
            AssetExtensions.UpdateLastScan(myScanningAsset, section, dbDateTime, sqlConnection, db);

            da.Dispose();
        }

        /// <summary>
        /// Returns the stored rows at index 0 and a same-schema table built from the dictionaries
        /// at index 1. Without a join table, the select filters inputTableName by networkFilter.
        /// With one, it joins networkFilterTable on networkFilterCol; for permissions it reads
        /// tblSharePermissions joined to tblShares on shareId where assetId matches. Only
        /// dictionary keys that name a column are copied, and a value the column rejects is logged
        /// and left unset.
        /// </summary>
        private DataTable[] SetupSqlTableFromDictionaryEnumerable(IEnumerable<Dictionary<string, object>> input, string inputTableName, string networkFilter, string filterValue, string networkFilterTable, string networkFilterCol, IDbConnection sqlConnection, DbDataAdapter sqlData)
        {
            DataTable dbTable = new DataTable();

            // Table and column names are concatenated into the SQL text, and only the filter value
            // is passed as a parameter.
            var sql = string.IsNullOrWhiteSpace(networkFilterTable) || string.IsNullOrWhiteSpace(networkFilterCol) ? "select * from " + inputTableName + " where " + networkFilter + " = @filterValue" : "select " + inputTableName + ".* from " + inputTableName + " join " + networkFilterTable + " on " + inputTableName + "." + networkFilterCol + " = " + networkFilterTable + "." + networkFilterCol + " where " + networkFilter + " = @filterValue";
            
            sqlData.SelectCommand = db.NewDbCommand(sql, sqlConnection);
            db.AddParameterWithValue(sqlData.SelectCommand, "@filterValue", filterValue);
            sqlData.Fill(dbTable);

            DataTable scannedTable = dbTable.Clone();

            // lastchanged is made nullable on the scanned clone only, after cloning, so scanned
            // rows can leave it empty while the stored table keeps its schema.
            scannedTable.Columns["lastchanged"].AllowDBNull = true;

            foreach (Dictionary<string, object> item in input)
            {
                DataRow row = scannedTable.NewRow();

                foreach (string key in item.Keys.Where(e => scannedTable.Columns.Contains(e)))
                {
                    try
                    {
                        row[key] = item[key];
                    }
                    catch (Exception ex)
                    {
                        Logger.DBG(ex, "Error setting dictionary to datatable in scanning utils");
                    }
                }

                scannedTable.Rows.Add(row);
            }

            return new[] { dbTable, scannedTable };
        }
    }
}
