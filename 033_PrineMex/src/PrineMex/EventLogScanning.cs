/*
 * Turns scheduled event-log scan targets into queued assets, then reads Windows event-log entries
 * from scanned assets over WMI into the tblntlog table. EventLogSchedule walks the due rows of the
 * log schedule. It queues a single computer directly, or hands an Active Directory path to
 * EnqueueEventLogAdsiPath, which queues one asset per enabled computer object. For a scanned
 * asset, LsEventLog reads the time-zone bias with GetBias, builds a WQL filter from the server's
 * event-type settings and the last stored event time, and passes it to GetEventLog. GetEventLog
 * maps each event onto a row, resolves log file, user, source and message to ids through shared
 * locked caches, saves the rows, and runs each event through CheckAlertEvent and CheckOperator,
 * which put matching alerts on a shared concurrent queue.
 */
namespace PrineMex
{
    #region using

    using global::PrineMex.Helper;
    using global::PrineMex.Interfaces;
    using Ralvorix.Scanning;
    using Ralvorix.Scanning.Extensions;
    using PrineMex.BL;
    using PrineMex.BL.ActiveDirectory;
    using PrineMex.BL.DatabaseCache;
    using PrineMex.Domain;
    using PrineMex.Domain.Scanning;
    using PrineMex.IBL.ActiveDirectory;
    using PrineMex.Logging;
    using PrineMex.Utilities;
    using PrineMex.Utilities.BaseClasses;
    using PrineMex.Utilities.Credentials;
    using PrineMex.Utilities.Data;
    using PrineMex.Utilities.Hashing;
    using PrineMex.Utilities.Strings;
    using PrineMex.Utilities.Threading;
    using PrineMex.Utilities.Wmi;
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Diagnostics;
    using System.DirectoryServices.Protocols;
    using System.Globalization;
    using System.Linq;
    using System.Management;
    using System.Net;
    using System.Threading;
    #endregion

    /// <summary>
    /// All fields are readonly injected dependencies, so the mutable state this class touches lives
    /// in the scan configuration's caches and in the alert queue.
    /// </summary>
    public sealed class EventLogScanning : IEventLogScanning
    {
        #region Readonly fields

        /// <summary>
        /// Supplies license state, schedule rows, domain controller rows, credentials, the server's
        /// event-type switches, ignore rules, alert definitions, and the id caches with their lock
        /// objects that GetEventLog shares across scans.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly IScanConfig scanConfig;

[DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly IDB db;

[DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly IActiveDirectory activeDirectory;

[DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly IScanningBase scanningCore;

[DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly IScanProgressManager scanProgressManager;

[DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly IDateTimeService dateTimeService;

[DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly IAssetFactory assetFactory;

/// <summary>
/// Filled by CheckAlertEvent with one EventAlert per alert definition an event satisfies; this
/// class only enqueues and never dequeues.
/// </summary>
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ConcurrentQueue<EventAlert> eventAlertWaitQueue;

/// <summary>
/// Passed to LsLdapConnection in EnqueueEventLogAdsiPath to open the directory connection used for
/// the computer search.
/// </summary>
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ILdapConnectionCreator ldapConnectionCreator;

        #endregion

        #region Constructors

        public EventLogScanning(
            IScanConfig scanConfig,
            IDB db,
            IActiveDirectory activeDirectory,
            IScanningBase scanningCore,
            IScanProgressManager scanProgressManager,
            IDateTimeService dateTimeService,
            IAssetFactory assetFactory,
            ConcurrentQueue<EventAlert> eventAlertWaitQueue,
            ILdapConnectionCreator ldapConnectionCreator)
        {
            // Every dependency is required, so a null argument throws here at construction rather
            // than surfacing later inside a scan.
            this.scanConfig = scanConfig ?? throw new ArgumentNullException("scanConfig");
            this.db = db ?? throw new ArgumentNullException("db");
            this.activeDirectory = activeDirectory ?? throw new ArgumentNullException("activeDirectory");
            this.scanningCore = scanningCore ?? throw new ArgumentNullException("scanningCore");
            this.scanProgressManager = scanProgressManager ?? throw new ArgumentNullException("scanProgressManager");
            this.dateTimeService = dateTimeService ?? throw new ArgumentNullException("dateTimeService");
            this.assetFactory = assetFactory ?? throw new ArgumentNullException("assetFactory");
            this.eventAlertWaitQueue = eventAlertWaitQueue ?? throw new ArgumentNullException("eventAlertWaitQueue");
            this.ldapConnectionCreator = ldapConnectionCreator ??
                       throw new ArgumentNullException("ldapConnectionCreator");
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Runs one pass over the event-log schedule on a single database connection. It queues the
        /// targets that are due and stamps each handled row with the scan time and any error text.
        /// </summary>
        public void EventLogSchedule()
        {
            // Makes culture-sensitive string, number and date conversions done on this thread
            // independent of the machine's regional settings.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            new ThreadExceptionHandler();

            // Declared outside the loop so both catch blocks can attach the asset being built to
            // the log entry. It is reset to null once queued, so later failures log without an
            // asset.
            ScanningAsset myassetschedule = null;

            using (IDbConnection sqlcon = this.db.NewDbConnection(this.scanConfig.ConnectionString))
            {
                try
                {
                    // Without a license nothing is scanned and no schedule row is updated; the
                    // finally block still closes the connection.
                    if (!this.scanConfig.LicenseCache.HasLicense)
                    {
                        return;
                    }

                    Logger.LogSection(LogSection.EventLogSchedule, LogLevel.INF, "Starting eventlog scan");

                    foreach (TsysLogScheduleCachedRow schedule in this.scanConfig.TsysLogSchedule.GetData())
                    {
                        // A failure on one schedule row is logged and the loop moves on, so one
                        // bad target does not stop the rest from being scanned or stamped.
                        try
                        {
                            string error = string.Empty;

                            if (!schedule.ScanNow)
                            {
                                // A row is due when ScanNow is set, when it was never scanned, or
                                // once its interval has passed. For example, last scanned at 10:00
                                // with a two-hour interval, the row is skipped until database time
                                // passes 12:00.
                                if (schedule.LastScanned.HasValue &&
                                    schedule.LastScanned.Value + schedule.Interval > this.dateTimeService.GetDatabaseDateTime())
                                {
                                    continue;
                                }
                            }

                            Logger.LogSection(
                                LogSection.EventLogSchedule,
                                LogLevel.INF,
                                "Scanning " + schedule.ScanTarget + " in domain " + schedule.NetbiosDomain + ", type:" +
                                schedule.ScanType + ", last scan: " + schedule.LastScanned + ", insterval: " +
                                schedule.Interval + ", scan now: " + schedule.ScanNow);

                            // Type 1 names a single computer, which is queued directly without a
                            // directory lookup.
                            if (schedule.ScanType == 1)
                            {
                                myassetschedule = this.assetFactory.Create();

                                // The name is cut to 15 characters, the NetBIOS name limit, so a
                                // longer target becomes its first 15 characters.
                                myassetschedule.AssetName = MyStrings.Left(schedule.ScanTarget, 15);
                                myassetschedule.Domain = schedule.NetbiosDomain;
                                // The unique key has the form domain\name\siteId; the event alerts
                                // built later use only domain\name.
                                myassetschedule.AssetUnique = myassetschedule.Domain + "\\" +
                                                              myassetschedule.AssetName + "\\" +
                                                              this.scanConfig.SiteId;
                                myassetschedule.LoggedOn = this.dateTimeService.GetDatabaseDateTime();
                                myassetschedule.ScanMethod = ScanMethod.InventoryEventLogScanning;
                                myassetschedule.ScanMethodDescription = myassetschedule.Domain + "\\" +
                                                                        myassetschedule.AssetName;

                                // An empty name or a name the domain check rejects is not queued,
                                // but the schedule row is still stamped below, with whatever text
                                // the check wrote into error.
                                if (myassetschedule.AssetName != string.Empty &&
                                    this.activeDirectory.ValidateNetbiosForDomainByAssetName(
                                        myassetschedule.AssetName, myassetschedule.Domain, ref error, LogSection.EventLogSchedule))
                                {
                                    this.scanProgressManager.AddComputerToQueue(myassetschedule, true);
                                }

                                myassetschedule = null;
                            }
                            else if (schedule.ScanType == 2)
                            {
                                // Type 2 names a directory path whose computer objects are all
                                // queued; errors from the lookup come back through error.
                                this.EnqueueEventLogAdsiPath(
                                    schedule.ScanTarget,
                                    schedule.NetbiosDomain,
                                    ref error);
                            }

                            // Runs for every due row whatever its type, so ScanNow is cleared and
                            // LastScanned advanced even when nothing was queued. The error text is
                            // cut to 250 characters.
                            this.db.ExecuteNonQuery(
                                sqlcon,
                                "UPDATE tsyslogschedule SET LastScanned = @LastScanned, ScanNow = 0, ErrorText = @ErrorText where ScheduleID = @ScheduleId",
                                this.db.NewDBParameter("@LastScanned", this.dateTimeService.GetDatabaseDateTime()),
                                this.db.NewDBParameter("@ScheduleId", schedule.Id),
                                this.db.NewDBParameter("@ErrorText", MyStrings.Left(error, 250)));

                            // Records when the schedule was last processed; the timestamp comes
                            // from the repository's current-date SQL rather than from a parameter.
                            this.db.ExecuteNonQuery(
                                sqlcon,
                                "UPDATE tsysupdate SET LogSchedule=" + this.scanConfig.SqlRepository.GetCurrentDateSql);
                        }
                        catch (Exception ex)
                        {
                            if (myassetschedule == null)
                            {
                                Logger.Info(ex, "Error updating tsyslogschedule during event log schedule");
                            }
                            else
                            {
                                Logger.Info(
                                    myassetschedule,
                                    ex,
                                    "Error updating tsyslogschedule during event log schedule");
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Reached only by failures outside the per-row handler, such as reading the
                    // schedule data itself.
                    if (myassetschedule == null)
                    {
                        Logger.Info(ex);
                    }
                    else
                    {
                        Logger.Info(myassetschedule, ex, "Error during event log schedule");
                    }
                }
                finally
                {
                    this.db.CloseConn(sqlcon);
                }
            }
        }

        /// <summary>
        /// Expands a directory path into queued assets for every enabled computer object under it.
        /// A placeholder domain object carries the DNS, NetBIOS and ADSI names the LDAP connection
        /// and search need, and failures are reported through error and the log rather than thrown.
        /// </summary>
        public void EnqueueEventLogAdsiPath(string AdsiPath, string domainNetbiosname, ref string error)
        {
            ScanningAsset myassettobescanned;

            // Creating a dummy Domain object
            var dummyDomain = new global::PrineMex.Utilities.BaseClasses.Domain();
            // Stays empty when the domain check fails, which sends control to the LDAP conclusion
            // branch instead of the per-computer loop.
            var loSearchResults = new List<SearchResultEntry>();
            var attrs = new[] { "cn", "DNShostname" };
            // Setting the return variables to empty/cleared values
            myassettobescanned = null;
            // Collects the credentials the LDAP connection tries, so LdapScanConclusion can report
            // on them when nothing was found.
            var testedCredentials = new List<ICredential>();
            var credential = new NetworkCredential();
            try
            {
                // A cached domain controller row for the NetBIOS name supplies the DNS name.
                // Without one, the DNS domain is derived from the directory path itself.
                var tsysDomainControllers =
                    this.scanConfig.TsysDomainControllers.GetData(domainNetbiosname.Trim());

                // Finding the Dns server
                string dnsDomain = tsysDomainControllers != null
                    ? tsysDomainControllers.DomainControllerDns
                    : StringHelpers.GetDnsDomainFromAdsiPath(AdsiPath).Trim();
                dummyDomain.DnsName = dnsDomain;
                // The DNS form of the path is kept separately because the domain check needs it
                // and the search base needs its ADSI conversion.
                string adsiPath =
                    StringHelpers.GetDnsDomainFromAdsiPath(AdsiPath);
                // Setting the Netbios name to the given domain
                dummyDomain.NetbiosName = domainNetbiosname.Trim();

                // Converting Dns name to ADSI
                dummyDomain.ADSIName =
                    StringHelpers.ConvertDnsToAdsi(adsiPath.Trim()).ToLower();

                // Only Active Directory credentials stored for this domain are offered to the
                // connection, and the same set is attached to every queued asset.
                var creds = this.scanConfig.CredentialManager.GetAllCredentialsForDomain(dummyDomain.NetbiosName)
                    .Get(CredentialFamily.Active_Directory);
                var unusedDomainSid = string.Empty;
                // The constructor reports back through its ref arguments: credential receives the
                // credential that is then used for the domain check, and error receives any
                // connection problem.
                var ldapConnection = new LsLdapConnection(
                    this.ldapConnectionCreator,
                    dummyDomain,
                    dummyDomain.NetbiosName,
                    dummyDomain.DnsName,
                    creds,
                    testedCredentials,
                    this.scanConfig,
                    LogSection.EventLogSchedule,
                    ScanningErrorType.ActiveDirectoryDomainControllerScan,
                    ref error,
                    ref credential,
                    ref unusedDomainSid);
                // The connection is disposed as soon as the search finishes; the loop over results
                // below no longer needs it.
                using (ldapConnection)
                {
                    // The search runs only after the NetBIOS name is confirmed for the DNS domain
                    // with the chosen credential's user name and password.
                    if (this.activeDirectory.ValidateNetbiosForDomainByDns(
                        dnsDomain,
                        adsiPath.Trim(),
                        dummyDomain.NetbiosName,
                        CredentialUtils.GetUsernameWithDomain(credential),
                        credential.Password,
                        ref error,
                        LogSection.EventLogSchedule))
                    {
                        // The LDAP filter selects computer objects and uses the bitwise-AND
                        // matching rule to exclude any whose userAccountControl has the
                        // disabled-account bit (2) set. Only cn and DNShostname are requested.
                        loSearchResults = this.activeDirectory.PerformPagedSearch(
                            ldapConnection.Connection,
                            AdsiPath,
                            "(&(objectCategory=computer)(!userAccountControl:1.2.840.113556.1.4.803:=2))",
                            attrs,
                            dummyDomain.ADSIName,
                            true);
                    }
                }

                // The null-conditional check treats a null result like an empty one, so either
                // leads to the conclusion branch.
                if (loSearchResults?.Count > 0)
                {
                    // Looping through the search results, which contain an entry
                    // for each computer object in a given directory
                    foreach (var oResult in loSearchResults)
                    {
                        // A failure on one entry is logged with its stack trace and the loop
                        // continues with the next computer.
                        try
                        {
                            // Getting the FQDN hostname
                            string fqdn;

                            try
                            {
                                // A computer without a DNShostname value gets an empty FQDN
                                // instead of being skipped.
                                fqdn = MyStrings.LCase(oResult.Attributes["DNShostname"][0].ToString());
                            }
                            catch
                            {
                                fqdn = string.Empty;
                            }

                            // Add new assets to a list
                            myassettobescanned = this.assetFactory.Create();

                            // The common name is cut to 15 characters, as for single-computer
                            // schedules.
                            myassettobescanned.AssetName = MyStrings.Left(oResult.Attributes["cn"][0].ToString(), 15);
                            myassettobescanned.Domain = domainNetbiosname;
                            myassettobescanned.AssetUnique = myassettobescanned.Domain + "\\" +
                                                             myassettobescanned.AssetName + "\\" +
                                                             this.scanConfig.SiteId;
                            myassettobescanned.LoggedOn = this.dateTimeService.GetDatabaseDateTime();

                            myassettobescanned.FQDN = fqdn;
                            // Clears whatever credentials the factory attached so the asset
                            // carries only the domain's Active Directory credentials.
                            myassettobescanned.Credentials.ClearAll();
                            myassettobescanned.Credentials.Add(creds);

                            myassettobescanned.ScanMethod = ScanMethod.InventoryEventLogScanning;
                            myassettobescanned.ScanMethodDescription = AdsiPath;

                            // The OU is everything after the first comma of the distinguished
                            // name. For example, CN=PC1,OU=Sales,DC=corp,DC=local gives
                            // OU=Sales,DC=corp,DC=local. Without a comma, IndexOf returns -1, plus
                            // one gives 0, and OU is left unset.
                            int iFoundAt = oResult.DistinguishedName.IndexOf(",", StringComparison.Ordinal) + 1;

                            if (iFoundAt > 0)
                            {
                                myassettobescanned.OU = oResult.DistinguishedName.Substring(iFoundAt);
                            }

                            // Assets from a path are queued with false, while single-computer
                            // schedules pass true.
                            if (myassettobescanned.AssetName != string.Empty)
                            {
                                this.scanProgressManager.AddComputerToQueue(myassettobescanned, false);
                            }
                        }
                        catch (Exception e)
                        {
                            Logger.Info(e.Message + "\r\n" + e.StackTrace);
                        }

                        if (myassettobescanned != null)
                        {
                            myassettobescanned = null;
                        }
                    }
                }
                else
                {
                    // With no results, this helper records the outcome for the domain from the
                    // credentials that were tried, writing into error.
                    AdMethods.LdapScanConclusion(
                        dummyDomain,
                        testedCredentials,
                        ScanningErrorType.ActiveDirectoryDomainControllerScan,
                        this.scanConfig,
                        ref error);
                }
            }
            catch (Exception ex)
            {
                var showIt = dummyDomain.DnsName;

                // IndexOf plus one equals zero only when the text is absent. So "server is not
                // operational" errors are logged with the message alone, and every other error
                // also gets its stack trace.
                if ((ex.Message?.ToLower() ?? string.Empty).IndexOf(
                        "is not operational",
                        StringComparison.OrdinalIgnoreCase) +
                    1
                    == 0)
                {
                    Logger.Info("Error during enqueue event log adsi path " + showIt + " " + ex.Message + "\r\n" + ex.StackTrace);
                }
                else
                {
                    Logger.Info("Error during enqueue event log adsi path " + showIt + " " + ex.Message);
                }


            }
        }

        /// <summary>
        /// Converts a WMI DMTF time string such as yyyyMMddHHmmss.ffffff+UUU into a DateTime. It
        /// reads only the first 14 digits and, for Vista or later, adds the asset's bias in
        /// minutes.
        /// </summary>
        public DateTime EventLogToDateTime(string s, bool vistaOrLater, string bias)
        {
            int year = 0, month = 0, day = 0, hour = 0, minute = 0, second = 0;

            // Try to replace * with 0
            s = s.Replace('*', '0');

            try
            {
                // Fixed positions: 0 to 3 year, 4 to 5 month, 6 to 7 day, 8 to 9 hour, 10 to 11
                // minute, 12 to 13 second. A parse failure is only logged, leaving the later
                // fields at zero.
                year = int.Parse(MyStrings.Left(s, 4));
                month = int.Parse(s.Substring(4, 2));
                day = int.Parse(s.Substring(6, 2));
                hour = int.Parse(s.Substring(8, 2));
                minute = int.Parse(s.Substring(10, 2));
                second = int.Parse(s.Substring(12, 2));
            }
            catch (Exception ex)
            {
                Logger.DBG(ex, "Error converting event log to datetime");
            }

            var datetemp = new DateTime(year, month, day, hour, minute, second);

            if (vistaOrLater)
            {
                // Adds the bias in minutes, with blank meaning zero. For example, a time of
                // 12:00:00 with bias "+60" becomes 13:00:00, because int.Parse accepts the leading
                // plus. The result is formatted to text and parsed back under the current culture.
                datetemp =
                    DateTime.Parse(Convert.ToString(datetemp.AddMinutes(string.IsNullOrWhiteSpace(bias) ? 0 : int.Parse(bias))));
            }

            return datetemp;
        }

        /// <summary>
        /// Builds the DMTF string used as the lower bound of the WQL TimeGenerated filter. It is
        /// the inverse of EventLogToDateTime for the same bias.
        /// </summary>
        public static string EventlogToDmtfDateTime(DateTime dtmDate, bool vistaOrLater, string strbias)
        {
            // DateTime.MinValue stands for no time and yields an empty string.
            if (dtmDate == DateTime.MinValue)
            {
                return string.Empty;
            }

            var retTime = string.Empty;

            try
            {
                // For Vista or later, a numeric bias is subtracted. For example, 12:00 with "+60"
                // becomes 11:00. A bias that does not parse leaves the time unchanged.
                if (vistaOrLater && int.TryParse(strbias, out var lBias))
                {
                    dtmDate = dtmDate.AddMinutes(-lBias);
                }

                // Vista or later gets the fixed suffix .999999-000 after the shifted time. Older
                // systems keep the local time and get the bias text itself as the offset, so 12:00
                // with "+60" ends in .999999+60.
                retTime = $"{dtmDate:yyyyMMddHHmmss}.999999{(vistaOrLater ? "-000" : strbias)}";
            }
            catch (Exception ex)
            {
                Logger.DBG(ex, "Error converting eventlog to dmtf datetime");
            }

            return retTime;
        }

        /// <summary>
        /// Scans one asset's event logs from the last recorded event onward. It builds the WQL
        /// query that GetEventLog runs and stores.
        /// </summary>
        public void LsEventLog(ScanningAsset myScanningAsset, string section, IDbConnection sqlcon)
        {
            // Runs first so the asset's Bias reflects the target's current time zone before it is
            // used both to build the query and to convert the returned times.
            this.GetBias(myScanningAsset);

            // Assets queued by the event-log schedule are always scanned. Others go ahead only
            // when OkToScan allows this section.
            if (myScanningAsset.ScanMethod != ScanMethod.InventoryEventLogScanning &&
                !myScanningAsset.OkToScan(section))
            {
                return;
            }

            // Windows 2000 assets are never queried for events.
            if (myScanningAsset.IsWin2000)
            {
                return;
            }

            // Type 0 is always excluded. Each server switch that is off adds one more exclusion.
            // For example, with warnings and information off the filter is " eventtype <> 0 and
            // eventtype <> 2 and eventtype <> 3 ".
            var query = " eventtype <> 0";

            // 1 = Error
            // 2 = Warning
            // 3 = Information
            // 4 = Security Audit Success
            // 5 = Security Audit Failure
            if (!this.scanConfig.TsysAsServersCache.ThisServer.EVwarning)
            {
                query += " and eventtype <> 2";
            }

            if (!this.scanConfig.TsysAsServersCache.ThisServer.EVinfo)
            {
                query += " and eventtype <> 3";
            }

            if (!this.scanConfig.TsysAsServersCache.ThisServer.EVsuccess)
            {
                query += " and eventtype <> 4";
            }

            if (!this.scanConfig.TsysAsServersCache.ThisServer.EVfailure)
            {
                query += " and eventtype <> 5";
            }

            query += " ";

            DateTime lastScanTime;
            string bias;

            // Section 64 holds the event-log scan time. When it exists, the stored time of the
            // last event read is preferred, falling back to that section's last scan.
            if (myScanningAsset.SectionLastScannedTimes.ContainsKey(64))
            {
                lastScanTime = this.scanConfig.GetLastScannedEvent(int.Parse(myScanningAsset.AssetID), sqlcon, this.db) ??
                               myScanningAsset.SectionLastScannedTimes[64].LastScan;
                bias = myScanningAsset.Bias;
            }
            else
            {
                // An asset never scanned in this section only gets the events of the last day by
                // database time.
                lastScanTime = this.dateTimeService.GetDatabaseDateTime().AddDays(-1);

                bias = myScanningAsset.Bias;
            }

            // The trailing space added to the query keeps "and TimeGenerated" separate from the
            // last exclusion.
            this.GetEventLog(
                "select Eventcode,Eventtype,Logfile,Message,Sourcename,TimeGenerated,user from Win32_NTLogEvent where" +
                query + "and TimeGenerated > '" +
                EventlogToDmtfDateTime(lastScanTime, myScanningAsset.IsVistaOrLater, bias) + "'",
                myScanningAsset,
                section,
                sqlcon);
        }

        /// <summary>
        /// Sets the asset's Bias from the CurrentTimeZone value of the target's
        /// Win32_OperatingSystem, which WMI gives in minutes from UTC. It keeps the text form that
        /// the DMTF conversions expect.
        /// </summary>
        public void GetBias(ScanningAsset myScanningAsset)
        {
            var mos1 = new ManagementObjectSearcher("Select CurrentTimeZone From Win32_OperatingSystem");

            try
            {
                mos1.Options.ReturnImmediately = true;
                mos1.Options.Rewindable = false;
                mos1.Options.Timeout = WmiUtils.GetQueryTimeoutFromSettingsOrDefaultTo15Minutes();
                mos1.Scope = myScanningAsset.WmiInfo.OmsWMI;

                // Only the first returned object is used; the break after it ends the loop.
                foreach (var mgmtBase in mos1.Get())
                {
                    using (var currentObject = (ManagementObject)mgmtBase)
                    {
                        if (currentObject["CurrentTimeZone"].ToString() != string.Empty)
                        {
                            // Positive offsets get an explicit plus sign, so 60 becomes "+60".
                            // Negative ones already carry a minus, as in -300, and zero stays "0".
                            if (Convert.ToInt32(currentObject["CurrentTimeZone"]) > 0)
                            {
                                myScanningAsset.Bias = "+" + currentObject["CurrentTimeZone"];
                            }
                            else
                            {
                                myScanningAsset.Bias = currentObject["CurrentTimeZone"].ToString();
                            }
                        }
                        else
                        {
                            // An empty value is treated as no offset.
                            myScanningAsset.Bias = "0";
                        }

                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                // On a WMI failure the error is logged and Bias keeps whatever value it had before
                // the call.
                Logger.Info(ex, "Bias " + myScanningAsset.AssetUnique);
            }
            finally
            {
                mos1?.Dispose();
            }
        }

        /// <summary>
        /// Runs the WQL query against the asset, turns each event into a tblntlog row with lookup
        /// ids, saves the rows, and remembers the newest event time for the next scan. It records
        /// the section's scan time even when the query fails.
        /// </summary>
        public void GetEventLog(
            string Querystr,
            ScanningAsset myScanningAsset,
            string section,
            IDbConnection sqlcon)
        {
            var dtb_loTable = new DataTable();
            DataRow dr_loRow;

            // Captured before the query so the section's last-scan time reflects when this scan
            // started.
            var totaltime = this.dateTimeService.GetDatabaseDateTime();

            var myadap = this.db.NewDbDataAdapter();

            try
            {
                // Loads the tblntlog table into dtb_loTable through myadap, so rows added here can
                // be saved with the same adapter afterwards.
                TableLoader.LoadTableAdapter("tblntlog", "tblntlog", ref myadap, ref dtb_loTable, sqlcon, false);

                // Tracks the newest TimeGenerated seen. It stays null when no event was read, and
                // then the stored last event time is not changed.
                DateTime? lasteventtime = null;

                int rowCount = 0;
                var sha1Hasher = new Sha1Hasher();

                // These values live outside the loop and are reassigned from each event's
                // properties before the lookups below use them.
                var eventMessage = string.Empty;
                int logfileid = 0, sourcenameid = 0, messageid = 0, loguserid = 0;
                var messagehash = string.Empty;
                var logfile = string.Empty;
                var loguser = string.Empty;
                var sourcename = string.Empty;

                rowCount = 0;
                try
                {
                    using (var allcoll = new ManagementObjectSearcher(Querystr))
                    {
                        allcoll.Options.ReturnImmediately = true;
                        allcoll.Options.Rewindable = false;
                        // Allows up to 30 minutes for the WMI query, instead of the settings value
                        // that GetBias uses.
                        allcoll.Options.Timeout = new TimeSpan(0, 30, 0);
                        allcoll.Scope = myScanningAsset.WmiInfo.OmsWMI;

                        foreach (ManagementObject currentObject in allcoll.Get())
                        {
                            try
                            {
                                rowCount++;
                                // The count rises before the ignore check, so ignored events also
                                // count toward the limit of 1000 objects read per scan.
                                if (rowCount > 1000)
                                {
                                    break;
                                }

                                var alertrow = new EventLogScanning.EvAlert();
                                // A row is created for every event, but an ignored event's row is
                                // never added to the table.
                                dr_loRow = dtb_loTable.NewRow();
                                dr_loRow["AssetID"] = myScanningAsset.AssetID;

                                if (this.IgnoreEvent(currentObject))
                                {
                                    continue;
                                }

                                foreach (PropertyData propertyData in currentObject.Properties)
                                {
                                    switch (propertyData.Name.ToLower())
                                    {
                                        case "timegenerated":
                                            try
                                            {
                                                if (currentObject[propertyData.Name] != null)
                                                {
                                                    // The bias converts the WMI time into the value that
                                                    // is stored and compared with the latest event time.
                                                    var lastevent = this.EventLogToDateTime(
                                                        currentObject[propertyData.Name].ToString(),
                                                        myScanningAsset.IsVistaOrLater,
                                                        myScanningAsset.Bias);
                                                    dr_loRow[propertyData.Name] = lastevent;

                                                    if (!lasteventtime.HasValue || lastevent > lasteventtime.Value)
                                                    {
                                                        lasteventtime = lastevent;
                                                    }
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                Logger.DBG(ex, "Error setting last event during get event log");
                                            }

                                            break;
                                        case "message":
                                            try
                                            {
                                                // Messages are trimmed and cut to 3900 characters. A
                                                // null message or a read failure becomes an empty
                                                // string.
                                                eventMessage =
                                                    currentObject[propertyData.Name] == null
                                                        ? string.Empty
                                                        : MyStrings.Left(
                                                            currentObject[propertyData.Name].ToString().Trim(),
                                                            3900);
                                            }
                                            catch (Exception)
                                            {
                                                eventMessage = string.Empty;
                                            }

                                            alertrow.Message = eventMessage;
                                            break;
                                        case "sourcename":
                                            try
                                            {
                                                sourcename =
                                                    currentObject[propertyData.Name] == null
                                                        ? string.Empty
                                                        : currentObject[propertyData.Name].ToString().Trim();

                                                alertrow.Sourcename = sourcename;
                                            }
                                            catch
                                            {
                                                sourcename = string.Empty;
                                                alertrow.Sourcename = sourcename;
                                            }

                                            break;
                                        case "user":
                                            try
                                            {
                                                loguser =
                                                    currentObject[propertyData.Name] == null
                                                        ? string.Empty
                                                        : currentObject[propertyData.Name].ToString().Trim();
                                                alertrow.User = loguser;
                                            }
                                            catch
                                            {
                                                loguser = string.Empty;
                                                alertrow.User = loguser;
                                            }

                                            break;
                                        case "logfile":
                                            try
                                            {
                                                logfile = currentObject[propertyData.Name] == null
                                                    ? string.Empty
                                                    : currentObject[propertyData.Name].ToString().Trim();
                                                alertrow.Logfile = logfile;
                                            }
                                            catch
                                            {
                                                logfile = string.Empty;
                                                alertrow.Logfile = logfile;
                                            }

                                            break;
                                        case "type":
                                            // Maps the type text to the numbers used in the
                                            // eventtype filter; a text with no case here leaves
                                            // the column as it was.
                                            switch (MyStrings.LCase(currentObject[propertyData.Name].ToString().Trim()))
                                            {
                                                case "error":
                                                    dr_loRow["eventtype"] = 1;
                                                    break;
                                                case "warning":
                                                    dr_loRow["eventtype"] = 2;
                                                    break;
                                                case "security audit failure":
                                                    dr_loRow["eventtype"] = 5;
                                                    break;
                                            }

                                            alertrow.Eventtype = dr_loRow["eventtype"].ToString();
                                            break;
                                        default:
                                            try
                                            {
                                                // Only string values are trimmed. Other WMI values
                                                // are stored as returned, into the column named like
                                                // the property.
                                                if (currentObject[propertyData.Name] is string)
                                                {
                                                    try
                                                    {
                                                        dr_loRow[propertyData.Name] = currentObject[
                                                                propertyData.Name]
                                                            .ToString().Trim();
                                                    }
                                                    catch
                                                    {
                                                        dr_loRow[propertyData.Name] = currentObject[propertyData.Name];
                                                    }
                                                }
                                                else
                                                {
                                                    dr_loRow[propertyData.Name] = currentObject[propertyData.Name];
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                Logger.DBG(ex, "Error setting myrow field during get event log");
                                            }

                                            break;
                                    }
                                }

                                // Each lookup checks the shared cache and, on a miss, selects or
                                // inserts the database key and caches it. The lock keeps
                                // concurrent scans from both missing and both adding the same key.
                                lock (this.scanConfig.LockNTLogFileTable)
                                {
                                    // Keys are lower-cased, so log names differing only in case
                                    // share one id. A missing key converts to 0, which means not
                                    // cached yet.
                                    logfileid = Convert.ToInt32(this.scanConfig.NTLogFileTable[MyStrings.LCase(logfile)]);
                                    if (logfileid == 0)
                                    {
                                        logfileid = this.db.GetUniqueKey(
                                            sqlcon,
                                            "SELECT logfileid FROM tblntlogfile WHERE logfile = @logfile",
                                            "INSERT INTO tblntlogfile(logfile) VALUES (@logfile)",
                                            this.db.NewDBParameter("@logfile", logfile));

                                        this.scanConfig.NTLogFileTable.Add(MyStrings.LCase(logfile), logfileid);
                                    }
                                }

                                dr_loRow["logfileid"] = logfileid;

                                lock (this.scanConfig.LockNTLogUserTable)
                                {
                                    loguserid = Convert.ToInt32(this.scanConfig.NTLogUserTable[MyStrings.LCase(loguser)]);
                                    if (loguserid == 0)
                                    {
                                        loguserid = this.db.GetUniqueKey(
                                            sqlcon,
                                            "SELECT loguserid FROM tblntloguser WHERE loguser = @loguser",
                                            "INSERT INTO tblntloguser(loguser) VALUES (@loguser)",
                                            this.db.NewDBParameter("@loguser", loguser));

                                        this.scanConfig.NTLogUserTable.Add(MyStrings.LCase(loguser), loguserid);
                                    }
                                }

                                dr_loRow["loguserid"] = loguserid;

                                lock (this.scanConfig.LockNTLogSourceTable)
                                {
                                    sourcenameid = Convert.ToInt32(this.scanConfig.NTLogSourceTable[MyStrings.LCase(sourcename)]);
                                    if (sourcenameid == 0)
                                    {
                                        sourcenameid = this.db.GetUniqueKey(
                                            sqlcon,
                                            "SELECT sourcenameid FROM tblntlogsource WHERE sourcename = @sourcename",
                                            "INSERT INTO tblntlogsource(sourcename) VALUES (@sourcename)",
                                            this.db.NewDBParameter("@sourcename", sourcename));

                                        this.scanConfig.NTLogSourceTable.Add(MyStrings.LCase(sourcename), sourcenameid);
                                    }
                                }

                                dr_loRow["sourcenameid"] = sourcenameid;

                                // Messages are identified by the SHA-1 of their lower-cased text.
                                // Two messages that differ only in case share one id and the text
                                // first stored.
                                messagehash = sha1Hasher.GetSHA1(MyStrings.LCase(eventMessage));

                                lock (this.scanConfig.LockNTLogMessageTable)
                                {
                                    messageid = Convert.ToInt32(this.scanConfig.NTLogMessageTable[messagehash]);
                                    if (messageid == 0)
                                    {
                                        messageid = this.db.GetUniqueKey(
                                            sqlcon,
                                            "SELECT messageid FROM tblntlogmessage WHERE [hash] = @hash",
                                            "INSERT INTO tblntlogmessage([hash],[message]) VALUES (@hash,@message)",
                                            this.db.NewDBParameter("@hash", messagehash),
                                            this.db.NewDBParameter("@message", eventMessage));

                                        this.scanConfig.NTLogMessageTable.Add(messagehash, messageid);
                                    }
                                }

                                dr_loRow["messageid"] = messageid;

                                // Eventcode and Eventtype are read back from the finished row, so
                                // alerts see the same values that are saved.
                                alertrow.Eventcode = dr_loRow["eventcode"].ToString();
                                alertrow.Eventtype = dr_loRow["Eventtype"].ToString();
                                alertrow.Timegenerated = Convert.ToDateTime(dr_loRow["Timegenerated"]);

                                dtb_loTable.Rows.Add(dr_loRow);

                                // Alert matching runs only when at least one mail configuration
                                // has event alerts enabled.
                                if (this.scanConfig.TsysMailConfig.GetData().Any(e => e.SendEventAlerts.GetValueOrDefault()))
                                {
                                    this.CheckAlertEvent(
                                        myScanningAsset,
                                        alertrow);
                                }
                            }
                            finally
                            {
                                // Each WMI object is disposed after use, including ignored ones
                                // and those past the limit.
                                currentObject?.Dispose();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failure during the WMI read is only logged. The rows gathered before it
                    // are still saved below.
                    Logger.DBG(myScanningAsset, ex);
                }

                // Writes the rows added in the loop through the adapter filled at the start.
                DataTableSaver.UpdateTable(myadap, "RstEvents", dtb_loTable, sqlcon, false);

                if (lasteventtime != null)
                {
                    // The stored time becomes the lower bound of the next LsEventLog query for
                    // this asset.
                    this.scanConfig.SetLastScannedEvent(int.Parse(myScanningAsset.AssetID), lasteventtime.Value);
                }
            }
            catch (Exception ex)
            {
                // Failures loading or saving the table go to the shared connection-error handling
                // for this asset and section.
                this.scanningCore.HandleConnectionError(ex, myScanningAsset, section, sqlcon);
            }

            // Runs after success and after a handled failure alike, stamping the time captured
            // when the scan started.
            myScanningAsset.UpdateLastScan(section, totaltime, sqlcon, this.db);

            myadap?.Dispose();
        }

        /// <summary>
        /// Tests one event against every configured alert and enqueues an EventAlert for each
        /// match. Failures are logged against the asset instead of thrown.
        /// </summary>
        public void CheckAlertEvent(
            ScanningAsset myScanningAsset,
            EventLogScanning.EvAlert alertRow)
        {
            var didTriggered = false;

            try
            {
                foreach (var eventAlert in this.scanConfig.EventAlerts)
                {
                    // Filters combine with AND: an alert starts as matched, and any failed filter
                    // or unknown compare code clears it. An alert with no filters matches every
                    // event.
                    didTriggered = true;

                    foreach (var filter in eventAlert.Filters)
                    {
                        switch (filter.Compare)
                        {
                            case 1:
                                // "Assetname"
                                if (this.CheckOperator(
                                    filter.TheOperator,
                                    filter.Comparevalue,
                                    myScanningAsset.AssetName) == false)
                                {
                                    didTriggered = false;
                                }

                                break;
                            case 2:
                                // "Eventcode"
                                if (this.CheckOperator(
                                    filter.TheOperator,
                                    filter.Comparevalue,
                                    alertRow.Eventcode) == false)
                                {
                                    didTriggered = false;
                                }

                                break;
                            case 3:
                                // "Eventtype"
                                if (this.CheckOperator(
                                    filter.TheOperator,
                                    filter.Comparevalue,
                                    alertRow.Eventtype) == false)
                                {
                                    didTriggered = false;
                                }

                                break;
                            // "File"
                            case 4:
                                if (this.CheckOperator(
                                    filter.TheOperator,
                                    filter.Comparevalue,
                                    alertRow.Logfile) == false)
                                {
                                    didTriggered = false;
                                }

                                break;
                            case 5:
                                // "Sourcename"
                                if (this.CheckOperator(
                                    filter.TheOperator,
                                    filter.Comparevalue,
                                    alertRow.Sourcename) == false)
                                {
                                    didTriggered = false;
                                }

                                break;
                            case 6:
                                // "User"
                                if (this.CheckOperator(
                                    filter.TheOperator,
                                    filter.Comparevalue,
                                    alertRow.User) == false)
                                {
                                    didTriggered = false;
                                }

                                break;
                            case 7:
                                // "Domain"
                                if (this.CheckOperator(
                                    filter.TheOperator,
                                    filter.Comparevalue,
                                    myScanningAsset.Domain) == false)
                                {
                                    didTriggered = false;
                                }

                                break;
                            case 8:
                                // "Message"
                                if (this.CheckOperator(
                                    filter.TheOperator,
                                    filter.Comparevalue,
                                    alertRow.Message) == false)
                                {
                                    didTriggered = false;
                                }

                                break;
                            // A compare code outside 1 to 8 never matches, so such an alert never
                            // fires.
                            default:
                                didTriggered = false;
                                break;
                        }

                        // Stops at the first failed filter, since the alert can no longer match.
                        if (!didTriggered)
                        {
                            break;
                        }
                    }

                    if (didTriggered)
                    {
                        // Each matching alert is queued separately, so one event can produce
                        // several alerts.
                        this.eventAlertWaitQueue.Enqueue(
                            new EventAlert
                            {
                                Alertname = eventAlert.Alertname,
                                AssetUnique =
                                    myScanningAsset.Domain + "\\" + myScanningAsset.AssetName,
                                Eventcode = alertRow.Eventcode,
                                Eventtype = alertRow.Eventtype,
                                Logfile = alertRow.Logfile,
                                MailRecipients = eventAlert.MailRecipients,
                                Message = alertRow.Message,
                                Sourcename = alertRow.Sourcename,
                                Timegenerated = alertRow.Timegenerated,
                                User = alertRow.User
                            });
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Info(myScanningAsset, ex, "Error checking alert event during event log scanning");
            }
        }

        /// <summary>
        /// Applies one filter operator to a value. compareValue is the filter's text and compareTo
        /// is the event or asset value. It returns whether the event passes.
        /// </summary>
        public bool CheckOperator(int theOperator, string compareValue, string compareTo)
        {
            var useIt = true;

            switch (theOperator)
            {
                // Operators 1 and 2 compare whole values, ignoring case under the current culture.
                case 1:

                    // "="
                    if (string.Equals(
                        compareValue,
                        compareTo,
                        StringComparison.CurrentCultureIgnoreCase) == false)
                    {
                        useIt = false;
                    }

                    break;
                case 2:

                    // "!="
                    if (string.Equals(
                        compareValue,
                        compareTo,
                        StringComparison.CurrentCultureIgnoreCase))
                    {
                        useIt = false;
                    }

                    break;
                // Operators 3 and 4 test for a substring with an ordinal, case-sensitive search.
                // For example, "Disk" is not found in "disk full", so operator 3 fails and
                // operator 4 passes. IndexOf returns -1 when the text is absent, and adding one
                // maps that to 0.
                case 3:

                    // "contains"
                    if (compareTo.IndexOf(compareValue, StringComparison.Ordinal) + 1 <= 0)
                    {
                        useIt = false;
                    }

                    break;
                case 4:

                    // "does not contain"
                    if (compareTo.IndexOf(compareValue, StringComparison.Ordinal) + 1 > 0)
                    {
                        useIt = false;
                    }

                    break;
                // An unknown operator never passes.
                default:
                    useIt = false;
                    break;
            }

            return useIt;
        }

        /// <summary>
        /// Reads the event code and source name from the WMI object, converting database-null
        /// values through FixDbNull, and applies the ignore rules.
        /// </summary>
        public bool IgnoreEvent(ManagementObject objMgmt)
        {
            return this.IgnoreEvent(Utils.FixDbNull<ushort>(objMgmt["eventcode"]), Utils.FixDbNull<string>(objMgmt["sourcename"]));
        }

        /// <summary>
        /// An event is ignored when a rule's source name matches it, ignoring case, and the rule's
        /// code is the event's code or 0. A code of 0 ignores every event from that source.
        /// </summary>
        public bool IgnoreEvent(int eventCode, string sourceName)
        {
            return this.scanConfig
                .TsysEventIgnore
                .GetData()
                .Where(
                    e =>
                        string.Equals(e.SourceName, sourceName, StringComparison.InvariantCultureIgnoreCase))
                .Any(e => e.EventCode == 0 || e.EventCode == eventCode);
        }

        #endregion

        /// <summary>
        /// Carries the values of one event that alerts are matched against and then copied into the
        /// queued EventAlert.
        /// </summary>
        public class EvAlert
        {
            #region Fields

            /// <summary>
            /// Strings start empty so filters compare against an empty value rather than null when
            /// an event lacks a property.
            /// </summary>
            public string Eventcode = string.Empty;

            public string Eventtype = string.Empty;

            public string Logfile = string.Empty;

            public string Message = string.Empty;

            public string Sourcename = string.Empty;

            /// <summary>
            /// Set from the saved row's TimeGenerated after the property loop.
            /// </summary>
            public DateTime Timegenerated;

            public string User = string.Empty;

            #endregion
        }
    }
}
