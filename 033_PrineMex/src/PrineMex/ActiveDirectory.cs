/*
 * Finds computers, users, groups and domain controllers in Active Directory and stores what it
 * finds in the database through ADObject. A domain's DNS name comes first from the
 * domain-controller cache table, then from static per-process dictionaries, then from a principal
 * context. Each Active Directory credential stored for a domain is tried in turn, and the first
 * one that works is recorded with the credential manager. Computer lookups are queued and drained
 * by a single background thread, which also starts the lookup for the asset's user. Scheduled OU
 * scans page through LDAP and save objects before their relations, passing domain controllers,
 * password ages and per-controller last logons along as extra parameters.
 */
using PrineMex.BL;
using PrineMex.BL.ActiveDirectory;
using PrineMex.BL.DatabaseCache;
using PrineMex.Domain;
using PrineMex.Domain.Enums;
using PrineMex.Domain.Scanning;
using PrineMex.DL.Infrastructure;
using PrineMex.IBL.ActiveDirectory;
using PrineMex.IBL.DatabaseCache;
using PrineMex.Logging;
using PrineMex.Utilities;
using PrineMex.Utilities.Credentials;
using PrineMex.Utilities.ELinq;
using PrineMex.Utilities.Strings;
using PrineMex.Utilities.Threading;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.DirectoryServices;
using System.DirectoryServices.Protocols;
using System.Globalization;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using PrineMex.AD;
using PrineMex.BaseClasses;
using PrineMex.Interfaces;
using PrineMex.Win32;

namespace PrineMex
{
    /// <summary>
    /// All caches, the lookup queue and the worker thread are static, so every instance shares
    /// them. Only the injected services are held per instance.
    /// </summary>
    public class ActiveDirectory : IActiveDirectory
    {
        readonly IScanConfig scanConfig;
        readonly PrineMex.Utilities.Data.IDB db;
        readonly IDateTimeService dateTimeService;
        readonly ILdapConnectionCreator ldapConnectionCreator;

        /// <summary>
        /// Each of the four dependencies is required. The first null argument, checked in
        /// declaration order, throws ArgumentNullException.
        /// </summary>
        public ActiveDirectory(IScanConfig scanConfig, PrineMex.Utilities.Data.IDB db, IDateTimeService dateTimeService, ILdapConnectionCreator ldapConnectionCreator)
        {
            this.scanConfig = scanConfig ?? throw new System.ArgumentNullException(nameof(scanConfig));
            this.db = db ?? throw new System.ArgumentNullException(nameof(db));
            this.dateTimeService = dateTimeService ?? throw new System.ArgumentNullException(nameof(dateTimeService));
            this.ldapConnectionCreator = ldapConnectionCreator ?? throw new System.ArgumentNullException(nameof(ldapConnectionCreator));
        }

        #region Lookups
        static readonly Hashtable adUserLookupList = new Hashtable();
        static readonly object lockerAdUserLookupList = new object();
        #endregion

        #region Computer lookup

        /// <summary>
        /// Same throttle as the user table, for computers: a lowercased "domain\name" key maps to
        /// the database time of the last lookup. ComputerLookupWithValidate reads and writes it
        /// under lockerComputerLookupList.
        /// </summary>
        static readonly Hashtable computerLookupList = new Hashtable();
        static readonly object lockerComputerLookupList = new object();

        static readonly object lockerNetbiosDomains = new object();
        /// <summary>
        /// Maps a NetBIOS domain name, compared case-insensitively, to the lowercased domain name a
        /// principal context reported for it. Failures are not stored, so they are retried on every
        /// call. Nothing in this class removes entries.
        /// </summary>
        static readonly Dictionary<string, string> dicNetbiosDomains =
            new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
        static readonly object lockerDomainDns = new object();
        /// <summary>
        /// Maps a lowercased DNS domain with any ":port" removed to the NetBIOS name read from its
        /// crossRef object. Only non-empty names are added, so a failed lookup runs again on the
        /// next call.
        /// </summary>
        static readonly Dictionary<string, string> dicDomainDns =
            new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);

        // Computer lookups
        internal string FindLdapPath(string assetName, string assetDomain, Hashtable domainsNotAvailableList, out string ldapConnectionDns, out string domainCredentialUserName, out string domainCredentialPassword, out string domainNetbios, LogSection logSection)
        {
            // Tries each Active Directory credential for assetDomain in list order, advancing the
            // counter when DNS resolution comes back empty or an exception is thrown. The first
            // credential whose search runs is marked correct and ends the loop, even when the
            // search finds nothing; in that case the result is null and no later credential is
            // tried. The out values describe the last credential attempted. The connection DNS can
            // also be non-null when the path returned is null.
            int counter = 0;
            ldapConnectionDns = null;
            domainNetbios = null;

            domainCredentialUserName = null;
            domainCredentialPassword = null;

            // With an empty credential list the loop body never runs, so the method returns null
            // and all out values stay null.
            List<ICredential> allDomainCredentials = scanConfig.CredentialManager.GetAllCredentialsForDomain(assetDomain).Get(CredentialFamily.ActiveDirectory);
            for (; counter != allDomainCredentials.Count;)
            {
                try
                {
                    domainCredentialUserName = allDomainCredentials[counter].Username;
                    domainCredentialPassword = allDomainCredentials[counter].Password.SecureStringToString();
                    // DisplayName is handed back as the NetBIOS domain. Callers such as the user
                    // lookup pass it on to the extra-parameter connection.
                    domainNetbios = allDomainCredentials[counter].DisplayName;

                    //  get LDAP path
                    ldapConnectionDns = domainsNotAvailableList == null
                        ? ResolveDomainName(assetDomain, domainCredentialUserName, domainCredentialPassword, logSection)
                        : ResolveDomainWithCredentials(assetDomain, domainsNotAvailableList, logSection);

                    // A null domainsNotAvailableList makes ResolveDomainName resolve with this
                    // credential only. A table instead makes ResolveDomainWithCredentials try
                    // every credential itself and record the domain as unreachable. An empty
                    // result moves on to the next credential without binding.
                    if (string.IsNullOrEmpty(ldapConnectionDns))
                    {
                        ++counter;
                        continue; // try next
                    }

                    // An exactly empty username becomes null for both values, so the directory
                    // entry is requested without explicit credentials.
                    if (domainCredentialUserName == string.Empty)
                    {
                        domainCredentialUserName = null;
                        domainCredentialPassword = null;
                    }

                    using (DirectoryEntry searchRoot = ldapConnectionCreator.GetDirectoryEntry(logSection, ldapConnectionDns, assetDomain, domainCredentialUserName, domainCredentialPassword))
                    using (DirectorySearcher dirSearcher = new DirectorySearcher(searchRoot))
                    {
                        // The name is uppercased, and backslash, parentheses and asterisk are
                        // escaped as LDAP filter hex escapes so they match literally. For example,
                        // computer "pc(1)" with the "$" suffix the caller adds becomes
                        // "(sAMAccountName=PC\281\29$)".
                        dirSearcher.Filter = "(sAMAccountName=" + assetName.ToUpper().Replace("\\", "\\5c").Replace("(", "\\28").Replace(")", "\\29").Replace("*", "\\2a") +
                                             ")";
                        dirSearcher.SearchScope = System.DirectoryServices.SearchScope.Subtree;

                        // FindOne returns null when nothing matches. The credential is still
                        // recorded as correct, because binding and searching both worked.
                        SearchResult searchResult = dirSearcher.FindOne();
                        scanConfig.CredentialManager.SetCorrectCredentialForDomain(assetDomain, CredentialFamily.ActiveDirectory, allDomainCredentials[counter].Id);

                        return searchResult?.Path;
                    }
                }
                catch (Exception ex)
                {
                    ++counter;
                    // The failure is logged only when the last credential throws, and only if its
                    // message contains neither of the two listed codes. Earlier failures stay
                    // silent.
                    if (counter == allDomainCredentials.Count && !ex.Message.ToLowerInvariant().Contains("0x80072116") && !ex.Message.ToLowerInvariant().Contains("0x80005000"))
                    {
                        Logger.Info("Get LDAP Path '" + assetDomain + "\\" + assetName + "': " + ex.Message);
                    }
                }
                finally
                {
                    // This runs on every exit, including the return above. Because out parameters
                    // write straight to the caller's variables, a whitespace-only username always
                    // reaches the caller as null, along with a null password.
                    if (String.IsNullOrWhiteSpace(domainCredentialUserName))
                    {
                        domainCredentialUserName = null;
                        domainCredentialPassword = null;
                    }
                }
            }

            // Reached when no credential yielded a DNS name, when every attempt threw, or when the
            // list was empty.
            return null;
        }

        /// <summary>
        /// Only domain members are queued. Under the queue lock the single worker thread is started
        /// the first time, and an asset whose AssetUnique is already waiting is not enqueued again.
        /// Queuing the same asset twice before the worker reaches it therefore gives one lookup.
        /// </summary>
        public void ComputerLookupAsync(IScanningAsset scanningAsset)
        {
            if (!scanningAsset.PartOfDomain) { return; }

            lock (lockerComputerLookup)
            {
                // The thread is created once per process. AdLookupRun never returns, so it is
                // never started again.
                if (thrAsyncComputerLookup == null)
                {
                    thrAsyncComputerLookup = new Thread(AdLookupRun) { IsBackground = true, Name = "Lookup AD async" };
                    thrAsyncComputerLookup.Start();
                }

                // A linear scan of the queue. Deduplication holds only for entries still waiting;
                // an asset already dequeued can be queued again.
                if (qComputerLookup.All(e => e.AssetUnique != scanningAsset.AssetUnique))
                {
                    qComputerLookup.Enqueue(scanningAsset);
                }
            }
        }
        static Thread thrAsyncComputerLookup = null;
        static readonly Queue<IScanningAsset> qComputerLookup = new Queue<IScanningAsset>();
        static readonly object lockerComputerLookup = new object();
        /// <summary>
        /// Maps a domain to the database time until which its assets are skipped. Only the lookup
        /// thread reads or writes it here, so it has no lock. Entries expire through
        /// CleanBadDomainControllers.
        /// </summary>
        static readonly Dictionary<string, DateTime> badDomainControllers = new Dictionary<string, DateTime>(StringComparer.InvariantCultureIgnoreCase);


        /// <summary>
        /// Runs forever on the background thread, using invariant culture for formatting and
        /// parsing. Each pass takes one asset off the queue under the lock. It then resolves and
        /// stores the asset's FQDN if missing, runs the throttled computer lookup and, when the
        /// asset has a user, the throttled user lookup.
        /// </summary>
        void AdLookupRun()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            new ThreadExceptionHandler();
            while (true)
            {
                try
                {
                    IScanningAsset scanningAsset = null;
                    // Dequeuing takes the same lock as ComputerLookupAsync, so enqueue and dequeue
                    // never interleave.
                    lock (lockerComputerLookup)
                    {
                        if (qComputerLookup.Count > 0)
                        {
                            scanningAsset = qComputerLookup.Dequeue();
                        }
                    }

                    // no asset to scan sleep and continue to the next loop iteration
                    if (scanningAsset == null)
                    {
                        // An empty queue is polled once per second.
                        Thread.Sleep(1000);
                        continue;
                    }

                    // clean bad domain controller
                    CleanBadDomainControllers(scanningAsset.FQDN);

                    // Just before this, badDomainControllers drops entries whose expiry has passed
                    // and entries whose domain key appears in this asset's FQDN.
                    Logger.LogSection(LogSection.CSADLookAheadDetail, LogLevel.DebugDetail, scanningAsset, string.Format(@"Asset is part of domain {0}: {1}", scanningAsset.Domain, scanningAsset.PartOfDomain), LoggingType.AD);

                    // An asset whose domain is still blocked is dropped entirely, user lookup
                    // included, and is not requeued. A later ComputerLookupAsync call has to bring
                    // it back.
                    if (!scanningAsset.PartOfDomain || badDomainControllers.ContainsKey(scanningAsset.Domain))
                    {
                        continue;
                    }

                    // Get FQDN for computer
                    using (IDbConnection sqlConnection = db.NewDbConnection(scanConfig.ConnectionString))
                    {
                        // The FQDN is looked up only when missing. A failure blocks the whole
                        // domain for five minutes. A success is saved to tblAssets with
                        // parameters, so later scans already have it.
                        if (string.IsNullOrEmpty(scanningAsset.FQDN))
                        {
                            scanningAsset.FQDN = GetComputerFqdn(scanningAsset, LogSection.CSADLookAheadDetail);
                            if (string.IsNullOrEmpty(scanningAsset.FQDN))
                            {
                                // Example: at database time 10:00 the domain is blocked until
                                // 10:05. After that, CleanBadDomainControllers removes the entry
                                // on the next dequeued asset.
                                badDomainControllers[scanningAsset.Domain] = dateTimeService.GetDatabaseDateTime().AddMinutes(5);
                            }
                            else
                            {
                                db.ExecuteNonQuery(sqlConnection,
                                    "UPDATE tblAssets SET FQDN=@fqdn WHERE AssetID=@AssetID",
                                    db.NewDBParameter("@fqdn", scanningAsset.FQDN),
                                    db.NewDBParameter("@AssetID", scanningAsset.AssetID));
                            }
                        }

                        // The connection is opened here, before the computer and user lookups
                        // write through it.
                        db.OpenConn(sqlConnection);

                        Logger.LogSection(LogSection.CSADLookAheadDetail, LogLevel.DebugDetail, scanningAsset, @"Starting Computer Lookup: " + scanningAsset.AssetName, LoggingType.AD);
                        // Workgroup domains and the 20-hour throttle are handled inside. The
                        // Hashtable argument of the full lookup is null there, so FindLdapPath
                        // resolves the domain per credential.
                        ComputerLookupWithValidate(scanningAsset.AssetName, scanningAsset.Domain, scanningAsset.AssetID, sqlConnection);

                        // Only an exactly empty UserName is skipped. A null or blank name still
                        // reaches UserLookup, which returns when the name or domain is null or
                        // whitespace.
                        if (scanningAsset.UserName != string.Empty)
                        {
                            Logger.LogSection(LogSection.CSADLookAheadDetail_User, LogLevel.DebugDetail, scanningAsset, @"Starting User Lookup: " + scanningAsset.UserName, LoggingType.AD);
                            UserLookup(scanningAsset.UserName, scanningAsset.UserDomain, sqlConnection);
                        }
                    }
                }
                catch (Exception exception)
                {
                    // Any failure for one asset is logged and the loop carries on, so one bad
                    // asset cannot stop the worker thread.
                    Logger.Info(@"Error in async AD lookup: " + exception.Message + "\r\n" + exception.StackTrace);
                }
            }
        }

        /// <summary>
        /// Skips the domains "workgroup" and "mshome" in any casing, then applies the 20-hour
        /// computer throttle before the full ComputerLookup.
        /// </summary>
        void ComputerLookupWithValidate(string compname, string domain, string assetid, IDbConnection sqlConnection)
        {
            if (string.Equals(domain, "workgroup", StringComparison.InvariantCultureIgnoreCase)
                || string.Equals(domain, "mshome", StringComparison.InvariantCultureIgnoreCase))
            {
                Logger.LogSection(LogSection.CSADLookAheadDetail, LogLevel.DebugDetail, @"Domain = " + domain +
                                  ", workgroup and mshome domains are skipped", LoggingType.AD);
                return;
            }

            // The key is built with LCase, so the same computer in different casing maps to one
            // entry.
            string computerKey = (domain + "\\" + compname).LCase();
            lock (lockerComputerLookupList)
            {
                // The timestamp is stored before the lookup runs. A failed lookup therefore also
                // suppresses retries for 20 hours, and two callers at once cannot both pass.
                // Example: last lookup at 08:00, now 05:00 the next day, which is 21 hours later
                // and at least 20, so the lookup runs again.
                if (!computerLookupList.ContainsKey(computerKey) ||
                    Convert.ToDateTime(computerLookupList[computerKey]) <= dateTimeService.GetDatabaseDateTime().AddHours(-20))
                {
                    computerLookupList[computerKey] = dateTimeService.GetDatabaseDateTime();
                }
                else
                {
                    Logger.LogSection(LogSection.CSADLookAheadDetail, LogLevel.DebugDetail, string.Format("{0} skipped, last AD scan was {1}", computerKey, Convert.ToDateTime(computerLookupList[computerKey])),
                        LoggingType.AD);
                    return;
                }
            }
            ComputerLookup(compname, domain, assetid, null, sqlConnection);
        }

        /// <summary>
        /// Copies the keys first, because removing from a Dictionary while enumerating its keys
        /// throws. A key is removed when its expiry is before database time, or when the asset's
        /// FQDN contains it, ignoring case. For example, FQDN "pc1.corp.local" clears key "corp" at
        /// once.
        /// </summary>
        private void CleanBadDomainControllers(string assetFQDN)
        {
            string[] keys = new string[badDomainControllers.Keys.Count];
            badDomainControllers.Keys.CopyTo(keys, 0);
            foreach (string key in keys)
            {
                if ((assetFQDN ?? string.Empty).ToLowerInvariant().Contains(key.ToLowerInvariant()) ||
                    badDomainControllers[key] < dateTimeService.GetDatabaseDateTime())
                {
                    badDomainControllers.Remove(key);
                }
            }
        }

        /// <summary>
        /// Searches for the computer account under assetName plus "$", binds to the object found
        /// with the credential that found it, builds the computer object and writes its row and
        /// then its relations. Every failure is logged here and not rethrown.
        /// </summary>
        public void ComputerLookup(string assetName, string assetDomain, string assetId, Hashtable domainsNotAvailableList, IDbConnection sqlConnection)
        {
            try
            {
                Logger.LogSection(LogSection.CSADLookAheadDetail, LogLevel.DebugDetail, @"Getting LdapPath for computer " + assetName, LoggingType.AD);

                string ldapPath = FindLdapPath(assetName + "$",
                    assetDomain,
                    domainsNotAvailableList,
                    out string connectionDns,
                    out string userName,
                    out string passwd,
                    out string domainNetbios,
                    LogSection.CSADLookAheadDetail);

                // A path that is null, empty or whitespace means no credential found the account;
                // nothing is written.
                if (string.IsNullOrWhiteSpace(ldapPath))
                {
                    Logger.LogSection(LogSection.CSADLookAheadDetail, LogLevel.DebugDetail, @"LdapPath not found for " + assetName, LoggingType.AD);
                    return;
                }

                // The server row is read before binding, because relation writing needs its
                // settings.
                var myThisServer = scanConfig.TsysAsServersCache.ThisServer;

                Logger.LogSection(LogSection.CSADLookAheadDetail, LogLevel.DebugDetail, @"LdapPath found for " + assetName + @": " + ldapPath, LoggingType.AD);

                using (DirectoryEntry searchRoot = ldapConnectionCreator.GetDirectoryEntry(LogSection.CSADLookAheadDetail, ldapPath, assetDomain, userName, passwd))
                {
                    Logger.LogSection(LogSection.CSADLookAheadDetail, LogLevel.DebugDetail, @"Creating AD Computer: " + ldapPath, LoggingType.AD);
                    // CreateAdComputer gets the asset id, so the stored directory data is tied to
                    // that asset.
                    ADObject adObject = ADObject.CreateAdComputer(searchRoot, assetDomain, assetId);
                    if (adObject == null)
                    {
                        Logger.LogSection(LogSection.CSADLookAheadDetail, LogLevel.DebugDetail, @"Computer null!", LoggingType.AD);
                        return;
                    }
                    // The object row is written first. The relations then use the same credential,
                    // so their own directory lookups can bind.
                    adObject.WriteToDb(sqlConnection, dateTimeService.GetDatabaseDateTime());

                    adObject.WriteRelationsToDb(ldapConnectionCreator, userName, passwd, myThisServer, sqlConnection, LogSection.CSADLookAheadDetail);
                }
            }
            catch (Exception ex)
            {
                Logger.Info(@"Active directory computer lookup for " + assetDomain + @"\" + assetName + @"$ : " + ex.Message + "\r\n" + ex.StackTrace);
            }
        }
        #endregion
        #region User lookup
        /// <summary>
        /// Full user lookup. It finds the user's LDAP path, fills extraParameters with domain-wide
        /// data, optionally merges last logons from other domain controllers, then binds to the
        /// user object and saves it and its relations. extraParameters is passed by ref, so a
        /// caller looking up many users can fetch the domain data once and reuse it. multipleUsers
        /// widens the last-logon search from the single user to the whole domain.
        /// </summary>
        public void UserLookup(string adUserName, string adUserDomain, Hashtable domainsNotAvailableList, IDbConnection sqlConnection, ref Dictionary<string, object> extraParameters, bool multipleUsers = false)
        {
            try
            {
                // The server row decides below whether last logons are collected and whether
                // disabled users are saved.
                var myThisServer = scanConfig.TsysAsServersCache.ThisServer;

                Logger.LogSection(LogSection.CSADLookAheadDetail_User, LogLevel.DebugDetail, @"Getting LdapPath for user: " + adUserName, LoggingType.AD);

                string ldapPath = FindLdapPath(adUserName, adUserDomain, domainsNotAvailableList, out string connectionDns, out string userName, out string passwd, out string domainNetbios, LogSection.CSADLookAheadDetail_User);

                if (string.IsNullOrEmpty(ldapPath))
                {
                    Logger.LogSection(LogSection.CSADLookAheadDetail_User, LogLevel.DebugDetail, "LdapPath not found for " + adUserName, LoggingType.AD);

                    return;
                }

                Logger.LogSection(LogSection.CSADLookAheadDetail_User, LogLevel.DebugDetail, "LdapPath found for " + adUserName + ": " + ldapPath, LoggingType.AD);

                // extract dns path
                var index = ldapPath.IndexOf("dc=", StringComparison.InvariantCultureIgnoreCase);
                if (index > -1)
                {
                    string dnsPath = ldapPath.Substring(index);

                    // A domain controller cached for the NetBIOS domain wins. Otherwise the DNS
                    // domain is taken from the path, for example "corp.local".
                    TsysDomainControllersCachedRow cachedDomainController = this.scanConfig.TsysDomainControllers.GetData(adUserDomain.Trim());
                    string domainControllerDns = cachedDomainController != null ? cachedDomainController.DomainControllerDns : dnsPath.GetDnsDomainFromAdsiPath().Trim();
                    // The credential's user name loses any domain prefix, so "CORP\svc" becomes
                    // "svc". A null user name or password becomes empty.
                    PrineMex.Utilities.BaseClasses.Domain domain = new PrineMex.Utilities.BaseClasses.Domain
                    {
                        DnsName = domainControllerDns,
                        NetbiosName = adUserDomain.Trim().ToLowerInvariant(),
                        ADSIName = dnsPath.GetDnsDomainFromAdsiPath().Trim().ConvertDnsToAdsi().ToLower(),
                        Username = (userName ?? string.Empty).Split('\\').LastOrDefault(),
                        Password = (passwd ?? string.Empty).StringToSecureString()
                    };

                    var networkCredential = new NetworkCredential(domain.Username, domain.Password);
                    // Extra data is fetched only when the caller passed an empty dictionary. The
                    // Replace affects only uppercase "DC=", so "DC=corp,DC=local" becomes
                    // "dc=corp,dc=local".
                    extraParameters = extraParameters.Count == 0 ? GetExtraAdUserParameters(dnsPath.Replace("DC=", "dc="), domainControllerDns, domain, networkCredential, domainNetbios, AuthType.Anonymous) : extraParameters;

                    // Last logons are gathered only when the scanning server has ScanLastLogon
                    // enabled.
                    if (myThisServer.ScanLastLogon)
                    {
                        // removes empty logon dc's
                        if (extraParameters.ContainsKey(ExtraAdUserParameter.LogonDomainControllers.GetDescription()) && ((Dictionary<string, List<long>>)extraParameters[ExtraAdUserParameter.LogonDomainControllers.GetDescription()]).Count <= 1)
                        {
                            // A stored logon map with zero or one entries is discarded, so it is
                            // rebuilt below.
                            extraParameters.Remove(ExtraAdUserParameter.LogonDomainControllers.GetDescription());
                        }

                        // The map is rebuilt only when none is stored and a domain controller list
                        // exists. With an empty list nothing is fetched.
                        if (!extraParameters.ContainsKey(ExtraAdUserParameter.LogonDomainControllers.GetDescription()) && extraParameters.ContainsKey(ExtraAdUserParameter.DomainControllers.GetDescription()))
                        {
                            List<Tuple<string, bool>> dcs = (List<Tuple<string, bool>>)extraParameters[ExtraAdUserParameter.DomainControllers.GetDescription()];
                            if (dcs.Count > 0)
                            {
                                if (multipleUsers)
                                {
                                    // An empty firstConnectionDC means no domain controller is
                                    // left out of the merge.
                                    Dictionary<string, List<long>> logonDCs = GetLogonDomainControllersForDomain(dnsPath.Replace("DC=", "dc="), dcs, domain.NetbiosName, string.Empty);

                                    extraParameters.Add(ExtraAdUserParameter.LogonDomainControllers.GetDescription(), logonDCs);
                                }
                                else
                                {
                                    var indexOfServerAndPartition = ldapPath.LastIndexOf("/", StringComparison.InvariantCultureIgnoreCase) + 1;

                                    // LastIndexOf returns -1 when there is no slash, and the +1
                                    // turns that into 0. So 0 means the path has no server part,
                                    // and the merge is skipped.
                                    if (indexOfServerAndPartition > 0)
                                    {
                                        string serverAndPartition = ldapPath.Substring(indexOfServerAndPartition);

                                        Dictionary<string, List<long>> logonDCs = GetLogonDomainControllersForDomain(serverAndPartition, dcs, domain.NetbiosName, string.Empty);

                                        extraParameters.Add(ExtraAdUserParameter.LogonDomainControllers.GetDescription(), logonDCs);
                                    }
                                }
                            }
                        }
                    }
                }

                // Binds to the user's own object with the credential FindLdapPath settled on.
                // CreateAdObject receives the extra parameters gathered above.
                using (DirectoryEntry obDirSearch = ldapConnectionCreator.GetDirectoryEntry(LogSection.CSADLookAheadDetail_User, ldapPath, adUserDomain, userName, passwd))
                {
                    Logger.LogSection(LogSection.CSADLookAheadDetail_User, LogLevel.DebugDetail, "Creating ADUser for " + userName, LoggingType.AD);
                    ADObject adObject = ADObject.CreateAdObject(obDirSearch, adUserDomain, myThisServer, extraParameters);
                    if (adObject == null)
                    {
                        Logger.LogSection(LogSection.CSADLookAheadDetail_User, LogLevel.DebugDetail, "User is null!", LoggingType.AD);
                        return;
                    }

                    // When the server setting SADDUSER is off, a disabled account is logged and
                    // not written at all.
                    if (!myThisServer.SADDUSER && !adObject.IsEnabled)
                    {
                        Logger.LogSection(LogSection.Critical, LogLevel.DebugDetail, adObject.DistinguishedName + " is disabled in Active Directory, but setting prevents scanning of disabled users.", LoggingType.AD);
                        return;
                    }

                    adObject.WriteToDb(sqlConnection, dateTimeService.GetDatabaseDateTime());

                    adObject.WriteRelationsToDb(ldapConnectionCreator, userName, passwd, myThisServer, sqlConnection, LogSection.CSADLookAheadDetail_User);
                }
            }
            catch (Exception ex)
            {
                // Failures whose message contains this code are dropped silently; all others are
                // logged as errors.
                if (!ex.Message.ToLower().Contains("0x80072116"))
                {
                    Logger.LogSection(LogSection.Critical, LogLevel.Error, ex, "User lookup " + adUserDomain + "\\" + adUserName, LoggingType.AD);
                }
            }
        }

        /// <summary>
        /// Throttled entry point used by the background thread. A null or blank user or domain
        /// returns at once. A user looked up less than 20 hours ago is skipped, and the timestamp
        /// is set before the lookup starts. Each call passes a fresh dictionary, so domain-wide
        /// extra data is fetched again per user.
        /// </summary>
        public void UserLookup(string adUsername, string adUserDomain, IDbConnection sqlConnection)
        {
            if (string.IsNullOrWhiteSpace(adUsername) || string.IsNullOrWhiteSpace(adUserDomain)) return;

            string userName = (adUserDomain + "\\" + adUsername).LCase();
            lock (lockerAdUserLookupList)
            {
                if (!adUserLookupList.ContainsKey(userName) ||
                    Convert.ToDateTime(adUserLookupList[userName]) <= dateTimeService.GetDatabaseDateTime().AddHours(-20))
                {
                    adUserLookupList[userName] = dateTimeService.GetDatabaseDateTime();
                }
                else
                {
                    return;
                }
            }

            Dictionary<string, object> extraParameters = new Dictionary<string, object>();

            UserLookup(adUsername, adUserDomain, null, sqlConnection, ref extraParameters);
        }

        /// <summary>
        /// Despite the name, the scan runs synchronously. It connects to the domain, checks that
        /// the NetBIOS name fits the DNS domain, then pages through groups and users under adsiPath
        /// and writes each one. Relations for everything saved are written in a single pass at the
        /// end. Problems are reported through error and LdapScanConclusion, not thrown.
        /// </summary>
        public void EnqueueScheduleUserAdsiPath(string adsiPath, string domainNetbiosName, IDbConnection sqlConnection, out string error)
        {
            error = string.Empty;

            Logger.LogSection(LogSection.Critical, LogLevel.DebugDetail,
                "Scanning scheduled user adsi " + adsiPath + " on domain " + domainNetbiosName, 
                LoggingType.AD);

            List<ADObject> lstADObjects = new List<ADObject>();
            // This list is handed to the connection as its incorrectCredentials argument, and
            // later to LdapScanConclusion.
            List<ICredential> correctCredentials = new List<ICredential>();

            Dictionary<string, object> extraParameters = new Dictionary<string, object>();

            int dnsPathIndex = adsiPath.IndexOf("dc=", StringComparison.InvariantCultureIgnoreCase);
            // dnsPath is empty when the path contains no "dc=". Domain controller and password-age
            // data are then not fetched.
            string dnsPath = dnsPathIndex > -1 ? adsiPath.Substring(dnsPathIndex) : "";

            NetworkCredential networkCredential = new NetworkCredential();

            string connectionDns = string.Empty;
            // connectionAuth stays Anonymous and is passed on unchanged to the extra-parameter
            // connection.
            AuthType connectionAuth = AuthType.Anonymous;

            var logonDomainControllers = new Dictionary<string, List<long>>();
            // Starts as true, so failing before the searches counts as having nothing to save and
            // reaches LdapScanConclusion.
            bool noDataToSave = true;
            try
            {
                ITsysASServersCachedRow myThisServer = scanConfig.TsysAsServersCache.ThisServer;

                TsysDomainControllersCachedRow cachedDomainController = this.scanConfig.TsysDomainControllers.GetData(domainNetbiosName.Trim());
                string dnsDomain = adsiPath.GetDnsDomainFromAdsiPath();
                // A domain controller cached for this NetBIOS name becomes the connection target.
                // Otherwise the DNS domain taken from the path is used.
                bool skipDnsValidation = cachedDomainController != null;
                string domainControllerDns = skipDnsValidation ? cachedDomainController.DomainControllerDns : dnsDomain;

                // No user name or password is set on this domain object here. Later binds and the
                // relation pass read them from it.
                PrineMex.Utilities.BaseClasses.Domain myDomain = new PrineMex.Utilities.BaseClasses.Domain
                {
                    DnsName = dnsDomain,
                    NetbiosName = domainNetbiosName.Trim(),
                    ADSIName = adsiPath.GetDnsDomainFromAdsiPath().Trim().ConvertDnsToAdsi().ToLower()
                };

                List<ICredential> credentials = scanConfig.CredentialManager.GetAllCredentialsForDomain(
                    myDomain.NetbiosName).Get(CredentialFamily.ActiveDirectory);

                bool validatedDomain;
                // The connection receives every Active Directory credential for the domain.
                // Through ref arguments it reports the error, the credential it used and the DNS
                // it connected to, which the NetBIOS check and the extra-data fetch use.
                using (LsLdapConnection ldapConnection = new LsLdapConnection(this.ldapConnectionCreator,
                    myDomain,
                    domainNetbiosName,
                    domainControllerDns,
                    credentials,
                    incorrectCredentials: correctCredentials,
                    scanConfig,
                    LogSection.Critical, ScanningErrorType.ReadSchedule, ref error, ref networkCredential,
                    ref connectionDns, false, AuthType.Anonymous))
                {
                    // with the selected credentials, make LDAP connection and validate the NetBios
                    validatedDomain = ValidateNetbiosForDomainByDns(domainControllerDns, dnsDomain, domainNetbiosName,
                        networkCredential.GetUsernameWithDomain(), networkCredential.Password, ref error,
                        LogSection.Critical);


                    // The NetBIOS name stored for dnsDomain in the configuration partition must
                    // equal domainNetbiosName, ignoring case. On a mismatch or failure nothing is
                    // searched, and the conclusion below records the error.
                    if (validatedDomain)
                    {
                        Logger.LogSection(LogSection.Critical, LogLevel.DebugDetail,
                            "Looking for groups in adsi " + adsiPath + " on domain " + domainNetbiosName,
                            LoggingType.AD);
                        // With checkDomain set, only entries whose DN from its first "dc=" equals
                        // ADSIName are kept. Objects from other domains under the same base are
                        // dropped.
                        List<SearchResultEntry> groups = PerformPagedSearch(ldapConnection.Connection,
                            adsiPath,
                            "(objectCategory=group)", new[] { "cn", "sAMAccountName" }, myDomain.ADSIName,
                            true);
                        Logger.LogSection(LogSection.Critical, LogLevel.DebugDetail,
                            $@"Found {groups.Count} groups in adsi {adsiPath} on domain {domainNetbiosName}",
                            LoggingType.AD);

                        Logger.LogSection(LogSection.Critical, LogLevel.DebugDetail,
                            "Looking for users in adsi " + adsiPath + " on domain " + domainNetbiosName,
                            LoggingType.AD);
                        // The user filter is copied verbatim into the per-controller logon search.
                        // lastLogon is requested so it can be checked below.
                        List<SearchResultEntry> users = PerformPagedSearch(ldapConnection.Connection,
                            adsiPath,
                            "(&(objectCategory=person)(objectSid=*)(!samAccountType:1.2.840.113556.1.4.804:=3))", new[] { "cn", "sAMAccountName", "lastLogon" }, myDomain.ADSIName,
                            true);
                        Logger.LogSection(LogSection.Critical, LogLevel.DebugDetail,
                            $@"Found {users.Count} users in adsi {adsiPath} on domain {domainNetbiosName}",
                            LoggingType.AD);

                        // Nothing is saved and the database connection is never opened when both
                        // searches come back empty.
                        noDataToSave = groups.IsNullOrEmpty() && users.IsNullOrEmpty();

                        if (!noDataToSave)
                        {
                            // fetch dc's
                            if (!string.IsNullOrEmpty(dnsPath) && networkCredential != null)
                            {
                                // Domain controllers and password ages are fetched only when the
                                // path had a DNS part and a credential object exists.
                                extraParameters = GetExtraAdUserParameters(dnsPath, domainControllerDns, myDomain,
                                    networkCredential, connectionDns, connectionAuth);
                            }

                            // merges all users lastlogons for each dc (some users logons are only on writeable dcs)
                            if (myThisServer.ScanLastLogon)
                            {
                                // This literal must equal the key GetExtraAdUserParameters stores
                                // the domain controller list under. Otherwise this branch is
                                // skipped and an empty logon map is stored.
                                if (extraParameters.ContainsKey("domainControllers"))
                                {
                                    List<Tuple<string, bool>> dcs = (List<Tuple<string, bool>>)extraParameters["domainControllers"];
                                    // True when every list entry naming the connected controller
                                    // is writable, and also when no entry names it. Example: list
                                    // [(dc1, writable), (dc2, read-only)] connected to dc2 gives
                                    // false; connected to dc3 it gives true.
                                    bool hasWriteableDcs = dcs.All(e => e.Item1 != domainControllerDns ||
                                                                        (e.Item1 == domainControllerDns && e.Item2));
                                    // True when at least one user returned a lastLogon that is
                                    // neither empty nor "0".
                                    bool entriesHaveLastLogon = users.Any(e => e.Attributes.Contains("lastLogon") &&
                                        !string.IsNullOrEmpty(e.Attributes["lastLogon"][0].ToString()) &&
                                        e.Attributes["lastLogon"][0].ToString() != "0");

                                    // Other controllers are queried when the connected one is
                                    // writable or unlisted, or when no user had a logon. A
                                    // read-only controller that already returned logons skips the
                                    // extra queries.
                                    if (hasWriteableDcs || !entriesHaveLastLogon)
                                    {
                                        logonDomainControllers = GetLogonDomainControllersForDomain(adsiPath, dcs, myDomain.NetbiosName, domainControllerDns);
                                    }
                                }

                                // The logon map is stored even when empty, which tells
                                // CreateAdObject that no merge data exists.
                                extraParameters.Add(ExtraAdUserParameter.LogonDomainControllers.GetDescription(), logonDomainControllers);
                            }

                            // if found something to process
                            db.OpenConn(sqlConnection);

                            // process groups
                            List<Tuple<string, Exception>> skippedGroups = new List<Tuple<string, Exception>>();
                            // Each group is bound through its own directory entry. A failing group
                            // is collected in skippedGroups and does not stop the loop.
                            foreach (SearchResultEntry group in groups)
                            {
                                try
                                {
                                    DirectoryEntry obDirSearch = CreateDirectoryEntry(group, domainControllerDns, myDomain, LogSection.Critical);
                                    // Groups get no extra parameters; those only concern users.
                                    var tmpADObject = ADObject.CreateAdObject(obDirSearch, myDomain.NetbiosName, myThisServer,null);
                                    if (tmpADObject == null)
                                    {
                                        continue;
                                    }
                                    Logger.LogSection(LogSection.Critical, LogLevel.DebugDetail,
                                        "Saving group " + tmpADObject.DistinguishedName + " from adsi " + adsiPath +
                                        " on domain " + domainNetbiosName, LoggingType.AD);
                                    tmpADObject.WriteToDb(sqlConnection, dateTimeService.GetDatabaseDateTime());

                                    // Only objects actually written enter lstADObjects, so the
                                    // relation pass never refers to an object that was not saved.
                                    lstADObjects.Add(tmpADObject);
                                }
                                catch (Exception ex)
                                {
                                    skippedGroups.Add(new Tuple<string, Exception>(
                                        group.DistinguishedName, ex));
                                }
                            }

                            // Failures are logged in batches after the loop, with runs of
                            // identical messages folded together.
                            LogSkippedEntries("group", skippedGroups, adsiPath, myDomain.ToString());

                            // process users
                            var skippedUsers = new List<Tuple<string, Exception>>();
                            foreach (SearchResultEntry user in users)
                            {
                                try
                                {
                                    // The entry is bound again through the connected controller's
                                    // DNS, so every attribute ADObject needs can be read, not only
                                    // those the paged search requested.
                                    DirectoryEntry currentResult = CreateDirectoryEntry(user, domainControllerDns, myDomain, LogSection.Critical);
                                    var obADObjectUser = ADObject.CreateAdObject(currentResult, myDomain.NetbiosName,
                                        myThisServer, extraParameters);

                                    if (obADObjectUser == null)
                                    {
                                        continue;
                                    }

                                    // Same rule as the single-user lookup: a disabled account is
                                    // left out when SADDUSER is off.
                                    if (!myThisServer.SADDUSER && !obADObjectUser.IsEnabled)
                                    {
                                        Logger.LogSection(LogSection.Critical, LogLevel.DebugDetail, user.DistinguishedName + " is disabled in Active Directory, but setting prevents scanning of disabled users.", LoggingType.AD);
                                        continue;
                                    }

                                    Logger.LogSection(LogSection.Critical, LogLevel.DebugDetail,
                                        "Saving user " + obADObjectUser.DistinguishedName + " from adsi " + adsiPath +
                                        " on domain " + domainNetbiosName, LoggingType.AD);

                                    obADObjectUser.WriteToDb(sqlConnection, dateTimeService.GetDatabaseDateTime());

                                    lstADObjects.Add(obADObjectUser);
                                }
                                catch (Exception ex)
                                {
                                    skippedUsers.Add(new Tuple<string, Exception>(user.DistinguishedName, ex));
                                }
                            }

                            LogSkippedEntries("user", skippedUsers, adsiPath, myDomain.ToString());

                            // The relation pass that follows covers every group and user saved
                            // above in one call, using the domain object's user name and password.
                            Logger.LogSection(LogSection.Critical, LogLevel.DebugDetail,
                                $@"Parsed {lstADObjects.Count} users and groups from adsi {adsiPath} on domain {domainNetbiosName}",
                                LoggingType.AD);

                            //now process the object => write rows in database
                            ADObject.WriteRelationsToDb(lstADObjects, ldapConnectionCreator,
                                myDomain.Username, myDomain.Password.SecureStringToString(), myThisServer,
                                sqlConnection, LogSection.Critical);

                            Logger.LogSection(LogSection.Critical, LogLevel.DebugDetail,
                                "Saved relations from adsi " + adsiPath + " on domain " + domainNetbiosName,
                                LoggingType.AD);
                        }
                        else
                        {
                            Logger.LogSection(LogSection.Critical, LogLevel.DebugDetail, @"No data to save.", LoggingType.AD);
                        }

                        // Closing here covers the normal path; the close after the catch also
                        // covers exceptions.
                        db.CloseConn(sqlConnection);
                    }
                }
                // write error if domain can't be contacted
                if (!validatedDomain || noDataToSave || lstADObjects.Count == 0)
                {
                    // The conclusion runs when validation failed, when nothing was found, or when
                    // nothing was written, for example because every user was disabled or skipped.
                    // It receives the error text by ref and may change it.
                    AdMethods.LdapScanConclusion(myDomain, correctCredentials, ScanningErrorType.ReadSchedule, scanConfig,
                        ref error);
                }
            }
            catch (Exception ex)
            {
                Logger.Info(
                    "Enqueue schedule user adsi path " + adsiPath + " : " + ex.Message + "\r\n" + ex.StackTrace);

                // Any exception replaces earlier error text with its own message.
                error = ex.Message;
            }

            // This also runs after an exception was caught, so the connection does not stay open
            // on that path.
            db.CloseConn(sqlConnection);
            Logger.LogSection(LogSection.Critical, LogLevel.DebugDetail, "Done scanning scheduled user adsi " + adsiPath + " on domain " + domainNetbiosName, LoggingType.AD);
        }

        /// <summary>
        /// Logs each run of consecutive entries that share an exception message as one error. The
        /// text names the first entry of the run and adds a count when the run is longer than one.
        /// Example: messages A, A, B, A give three lines, for A (2 occurrences), B and A. The inner
        /// loop moves the outer index past the run.
        /// </summary>
        private static void LogSkippedEntries(string entryType, List<Tuple<string, Exception>> skippedEntries, string adsiPath, string domain)
        {
            for (int i = 0; i < skippedEntries.Count; i++)
            {
                // log all writing exceptions: combine exceptions with same message to prevent flooding
                string errorText = "Could not scan " + entryType + " " + skippedEntries[i].Item1 + " in OU " + adsiPath + " on domain " + domain + ".";

                Exception ex = skippedEntries[i].Item2;

                int count = 1;
                for (; i < skippedEntries.Count - 1 && skippedEntries[i + 1].Item2.Message == ex.Message; i++)
                {
                    ++count;
                }

                Logger.LogSection(LogSection.Critical, LogLevel.Error, ex, errorText + (count == 1 ? "" : $@"{Environment.NewLine}{count} occurrences.{Environment.NewLine}"), LoggingType.AD);
            }
        }

        /// <summary>
        /// Binds to one search result through the given DNS with the domain object's credentials. A
        /// "/" in the DN is escaped as "\/" because an ADsPath uses "/" to separate the server from
        /// the DN. The caller owns and must dispose the returned entry.
        /// </summary>
        internal DirectoryEntry CreateDirectoryEntry(SearchResultEntry entry, string connectionDns, PrineMex.Utilities.BaseClasses.Domain myDomain, LogSection logSection)
        {
            DirectoryEntry entryWithLastLogon = null;
            try
            {
                entryWithLastLogon = ldapConnectionCreator.GetDirectoryEntry(logSection, connectionDns, myDomain.NetbiosName, myDomain.Username, myDomain.Password.SecureStringToString(), entry.DistinguishedName.Replace("/", "\\/"));

                return entryWithLastLogon;
            }
            catch
            {
                entryWithLastLogon?.Dispose();

                throw;
            }
        }

        private string GetAdTimeString(DateTime dateTime)
        {
            return string.Format("{0:yyyyMMdd}000000.0Z", dateTime);
        }


        #region Validate netbios for domain / find correct credential

        /// <summary>
        /// FindLdapPath is used only to learn a reachable DNS name and a working credential for the
        /// domain. The path it returns is discarded. The netbios value then has to match what the
        /// directory reports for that DNS name.
        /// </summary>
        public bool ValidateNetbiosForDomainByAssetName(string assetName, string netbios, ref string error, LogSection logSection)
        {
            bool validatedNetbios = false;

            FindLdapPath(assetName, netbios, null, out string connectionDns, out string usernameCredential, out string passwordCredential, out string domainNetbios, logSection);

            if (!string.IsNullOrEmpty(connectionDns))
            {
                validatedNetbios = ValidateNetbiosForDomainByDns(connectionDns, netbios, usernameCredential, passwordCredential, ref error, logSection);
            }

            // A generic error is set only when the check failed without a more specific message.
            if (!validatedNetbios && string.IsNullOrEmpty(error))
            {
                error = "No potentially correct credentials";
            }

            return validatedNetbios;
        }

        /// <summary>
        /// Gets the dns property of a RootDSE result entry and connects with domain netbios
        /// </summary>
        public bool ValidateNetbiosForDomainByDns(string dns, string netbios, string username, string password, ref string error, LogSection logSection)
        {
            // Uses the same DNS name both as the connection target and as the domain to look up.
            return ValidateNetbiosForDomainByDns(dns, dns, netbios, username, password, ref error, logSection);
        }

        /// <summary>
        /// Blank user names and passwords become null before connecting. The method returns true
        /// only when the NetBIOS name read for dns equals netbios, ignoring case. When the name
        /// cannot be read, it returns false and leaves error unchanged.
        /// </summary>
        public bool ValidateNetbiosForDomainByDns(string connectionDns, string dns, string netbios, string username, string password, ref string error, LogSection logSection)
        {
            if (string.IsNullOrWhiteSpace(username))
            {
                username = null;
            }
            if (string.IsNullOrWhiteSpace(password))
            {
                password = null;
            }

            string domainNetbiosFromDns = GetNetbiosNameFromDns(connectionDns, dns, logSection, username, password);

            if (string.IsNullOrEmpty(domainNetbiosFromDns))
            {
                Logger.LogSection(logSection, LogLevel.DebugDetail, @"Could not retrieve NetBIOS domain from DNS " + dns, LoggingType.AD);

                return false;
            }

            if (!domainNetbiosFromDns.CaseInsensitiveEquals(netbios))
            {
                error = "NetBIOS domain " + netbios + " defined in the scanning target does not match NetBIOS domain " + domainNetbiosFromDns + " detected during scanning.";
                Logger.LogSection(logSection, LogLevel.Error, error, LoggingType.AD);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the NetBIOS name for domainDns, or empty. It checks the static cache first.
        /// Otherwise it reads the configuration naming context from the RootDSE of
        /// ldapConnectionDns and searches the Partitions container for the matching crossRef
        /// object. Every exception ends in an empty result.
        /// </summary>
        internal string GetNetbiosNameFromDns(string ldapConnectionDns,
            string domainDns,
            LogSection logSection,
            string username,
            string password)
        {
            string dcNetbiosDomainName = string.Empty;

            Logger.LogSection(logSection,
                LogLevel.Debug,
                $@"(GetNetbiosNameFromDns): Connecting to {ldapConnectionDns}; Getting entry (dnsRoot={domainDns})",
                LoggingType.AD);

            if (string.IsNullOrWhiteSpace(domainDns))
            {
                Logger.LogSection(logSection,
                    LogLevel.Error,
                    "(GetNetbiosNameFromDns): domainDns has no value",
                    LoggingType.AD);

                return dcNetbiosDomainName;
            }

            #region Cache

            // remove port, if present
            var i = domainDns.IndexOf(":", StringComparison.InvariantCulture);
            // Removes a port so that "corp.local:389" and "corp.local" share the cache key
            // "corp.local".
            if (i != -1)
            {
                domainDns = domainDns.Substring(0, i);
            }

            // find cached entry
            lock (lockerDomainDns)
            {
                if (dicDomainDns.ContainsKey(domainDns.ToLowerInvariant()))
                {
                    dcNetbiosDomainName = dicDomainDns[domainDns.ToLowerInvariant()];
                }
            }

            // A cached name is returned without connecting. Only successes are cached, so a
            // failing domain is queried again on every call.
            if (!string.IsNullOrWhiteSpace(dcNetbiosDomainName))
            {
                Logger.LogSection(logSection,
                    LogLevel.Debug,
                    "(GetNetbiosNameFromDns): Returning netbios " + dcNetbiosDomainName + " from cache (key: " + domainDns + ")",
                    LoggingType.AD);

                return dcNetbiosDomainName;
            }

            #endregion

            #region Lookup in DC

            try
            {
                string configurationNamingContext;
                // RootDSE is read with the supplied credentials and no domain. Indexing [0] throws
                // when the attribute is missing, which the catch below turns into an empty result.
                using (DirectoryEntry rootDse = ldapConnectionCreator.GetDirectoryEntry(logSection, ldapConnectionDns, null, username, password, "RootDse"))
                {
                    // get ConfigurationNamingContext
                    configurationNamingContext = rootDse.Properties["configurationNamingContext"][0].ToString();
                }

                if (string.IsNullOrWhiteSpace(configurationNamingContext))
                {
                    Logger.LogSection(logSection, LogLevel.Error,
                        "(GetNetbiosNameFromDns): Could not get ConfigurationNamingContext from container RootDse",
                        LoggingType.AD);
                }
                else
                {
                    dcNetbiosDomainName = GetAndCacheNetbios(ldapConnectionDns, domainDns, logSection, username, password, configurationNamingContext);
                }
            }
            catch (Exception ex)
            {
                Logger.LogSection(logSection, LogLevel.Error, ex, @"(GetNetbiosNameFromDns): Exception occurred", LoggingType.AD);

                dcNetbiosDomainName = string.Empty;
            }
            return dcNetbiosDomainName;
            #endregion
        }

        /// <summary>
        /// Searches one level below "cn=Partitions," plus the configuration naming context for a
        /// crossRef whose dnsRoot is domainDns and that has a netBIOSName. For example,
        /// "CN=Configuration,DC=corp,DC=local" gives the base
        /// "cn=Partitions,CN=Configuration,DC=corp,DC=local". A usable name is cached.
        /// </summary>
        private string GetAndCacheNetbios(string ldapConnectionDns, string domainDns, LogSection logSection, string username, string password,
            string configurationNamingContext)
        {
            string dcNetbiosDomainName = string.Empty;

            SearchResult result;
            using (DirectoryEntry directoryEntry = ldapConnectionCreator.GetDirectoryEntry(logSection, ldapConnectionDns, null, username, password, "cn=Partitions," + configurationNamingContext))
            using (var directorySearcher =
                new DirectorySearcher(directoryEntry)
                {
                    Filter = "(&(objectclass=crossRef)(dnsRoot=" + domainDns.Replace("\\", "\\5c").Replace("(", "\\28").Replace(")", "\\29").Replace("*", "\\2a") + ")(netBIOSName=*))",
                    SearchScope = System.DirectoryServices.SearchScope.OneLevel
                })
            {
                // Only netBIOSName is loaded, which is the one value read from the result.
                directorySearcher.PropertiesToLoad.Add("netBIOSName");
                result = directorySearcher.FindOne();
            }

            if (result == null)
            {
                Logger.LogSection(logSection, LogLevel.Error,
                    "(GetAndCacheNetbios): No result found with dnsRoot=" + domainDns,
                    LoggingType.AD);
            }
            else
            {
                // Add result to cache
                dcNetbiosDomainName = result.Properties["netBIOSName"][0].ToString();

                // A byte array's ToString gives "System.Byte[]". That text, like a blank value,
                // counts as no name and is not cached.
                if (string.IsNullOrWhiteSpace(dcNetbiosDomainName) ||
                    string.Equals(dcNetbiosDomainName, "system.byte[]",
                        StringComparison.InvariantCultureIgnoreCase))
                {
                    dcNetbiosDomainName = string.Empty;
                }
                else
                {
                    lock (lockerDomainDns)
                    {
                        // Another thread may have cached the same domain since the first check, so
                        // the first value stored wins and this one is not added.
                        if (!dicDomainDns.ContainsKey(domainDns.ToLowerInvariant()))
                        {
                            dicDomainDns.Add(domainDns.ToLowerInvariant(), dcNetbiosDomainName);
                        }
                    }
                }
            }

            return dcNetbiosDomainName;
        }

        /// <summary>
        /// Resolves in this order: the cached domain-controller row, the static dictionary, then a
        /// principal context. Only an exactly empty username uses the overload without credentials;
        /// null goes to the overload with credentials. Any exception returns empty, and nothing is
        /// cached, so the next call tries again.
        /// </summary>
        internal string ResolveDomainName(string domainNetbiosName, string username, string password, LogSection logSection)
        {
            // get the dns name from the DB
            TsysDomainControllersCachedRow cachedDomainController = this.scanConfig.TsysDomainControllers.GetData(domainNetbiosName);
            if (cachedDomainController != null)
            {
                return cachedDomainController.DomainControllerDns;
            }

            // can be null or empty if domain is not valid or there is no connection with the DC (due to fw misconfigurations, for example)
            lock (lockerNetbiosDomains)
            {
                // The cache key is only the NetBIOS name, so a value stored under one credential
                // is returned for every later credential.
                if (dicNetbiosDomains.ContainsKey(domainNetbiosName)) return dicNetbiosDomains[domainNetbiosName];
            }

            try
            {
                var domainName = (username == string.Empty ? ldapConnectionCreator.GetPrincipalContext(logSection, domainNetbiosName) :
                    ldapConnectionCreator.GetPrincipalContext(logSection, domainNetbiosName, username, password)).Name;

                lock (lockerNetbiosDomains)
                {
                    if (!dicNetbiosDomains.ContainsKey(domainNetbiosName))
                    {
                        dicNetbiosDomains.Add(domainNetbiosName, domainName.ToLowerInvariant());
                    }
                }

                // The caller gets the name as returned, while the cache keeps its lowercase form,
                // so the first and later calls can differ in case.
                return domainName;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns a cached DNS name when one exists. Otherwise it tries each credential's
        /// principal context, marks the first that works as correct and returns its domain name.
        /// When the last credential fails, the lowercased NetBIOS name goes into
        /// domainsNotAvailableList, which must then be non-null. With no credentials it returns
        /// empty and records nothing.
        /// </summary>
        internal string ResolveDomainWithCredentials(string domainNetbiosName, Hashtable domainsNotAvailableList, LogSection logSection)
        {
            // get correct dns entry (can be null)
            TsysDomainControllersCachedRow cachedDomainController = this.scanConfig.TsysDomainControllers.GetData(domainNetbiosName);
            if (cachedDomainController != null)
            {
                return cachedDomainController.DomainControllerDns;
            }

            var credentialsList = scanConfig.CredentialManager.GetAllCredentialsForDomain(domainNetbiosName).Get(CredentialFamily.ActiveDirectory);
            int i;
            for (i = 0; i < credentialsList.Count; i++)
            {
                try
                {
                    string username = credentialsList[i].Username;
                    string password = credentialsList[i].Password.SecureStringToString();

                    string domainName = (string.IsNullOrEmpty(username) ?
                        ldapConnectionCreator.GetPrincipalContext(logSection, domainNetbiosName) :
                        ldapConnectionCreator.GetPrincipalContext(logSection, domainNetbiosName, username, password)).Name;
                    scanConfig.CredentialManager.SetCorrectCredentialForDomain(domainNetbiosName, CredentialFamily.ActiveDirectory, credentialsList[i].Id);
                    return domainName;
                }
                catch (Exception e)
                {
                    // if error on all credentials, then add domain to dictionary
                    if (i == credentialsList.Count - 1)
                    {
                        // Only the last credential's failure is logged and recorded. Earlier
                        // failures just move on to the next credential.
                        Logger.DBG(e, "AD cleanup " + domainNetbiosName);
                        // log unreachable domain for this server
                        if (!domainsNotAvailableList.ContainsKey(domainNetbiosName.ToLowerInvariant()))
                        {
                            domainsNotAvailableList.Add(domainNetbiosName.ToLowerInvariant(), string.Empty);
                        }
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Has the side effects of ResolveDomainWithCredentials: it may mark a correct credential
        /// or add the domain to domainsTable.
        /// </summary>
        public bool GetDomainCanBeContacted(string netbiosDomain, Hashtable domainsTable, LogSection logSection)
        {
            return !string.IsNullOrEmpty(ResolveDomainWithCredentials(netbiosDomain, domainsTable, logSection));
        }

        /// <summary>
        /// Example: "corp.local" gives "dc=corp,dc=local". A null or whitespace name gives empty.
        /// </summary>
        public static string ConvertDnsToAdsi(string dnsName)
        {
            if (!string.IsNullOrWhiteSpace(dnsName)) return "dc=" + dnsName.Replace(".", ",dc=");
            return string.Empty;
        }

        /// <summary>
        /// After FixAdsiPath, keeps the text after the first "dc=" and turns each ",dc=" into a
        /// dot, so "OU=Staff,dc=corp,dc=local" gives "corp.local". A path without "dc=" is returned
        /// as FixAdsiPath left it.
        /// </summary>
        public static string GetDnsDomainFromAdsiPath(string adsiPath)
        {
            adsiPath = adsiPath.FixAdsiPath();
            int index = adsiPath.IndexOf("dc=", StringComparison.OrdinalIgnoreCase);
            if (index < 0) return adsiPath;
            adsiPath = adsiPath.Substring(index + 3).Trim();
            return adsiPath.Replace(",dc=", ".");
        }

        /// <summary>
        /// First loops over the domain's credentials until one can read the configuration naming
        /// context from rootDSE, and records it as correct. It then validates the NetBIOS name over
        /// an LDAP connection and pages through nTDSDSA objects under CN=Sites. Each hit is
        /// filtered by allowed site and domain and turned into the host name, NetBIOS name and
        /// container of its computer account. Errors go to the error out value and the database
        /// log; partial results can come back with an error set.
        /// </summary>
        public List<ActiveScanWindowsInfo> EnumerateDomainControllers(PrineMex.Utilities.BaseClasses.Domain myDomain, out string error,
            LogSection logSection)
        {
            var DCs = new List<ActiveScanWindowsInfo>();
            error = string.Empty;
            string configNamingContext = string.Empty;

            var errors = new List<ICredential>();
            Exception error1 = null;
            try
            {
                TsysDomainControllersCachedRow cachedDomainController = this.scanConfig.TsysDomainControllers.GetData(myDomain.NetbiosName.Trim());
                string domainControllerDns = cachedDomainController != null ? cachedDomainController.DomainControllerDns : myDomain.DnsName.GetDnsDomainFromAdsiPath().Trim();

                var correctCredentials = myDomain.credentials.Get(CredentialFamily.ActiveDirectory);
                bool succesfullyConnected = false;

                int i;
                for (i = 0; i < correctCredentials.Count; i++)
                {
                    // myDomain is changed in place: an exactly empty username clears both values,
                    // otherwise the credential's values are copied. The caller's domain object is
                    // left holding the last credential tried.
                    if (correctCredentials[i].Username == string.Empty)
                    {
                        myDomain.Username = null;
                        myDomain.Password = null;
                    }
                    else
                    {
                        myDomain.Username = correctCredentials[i].Username;
                        myDomain.Password = correctCredentials[i].Password;
                    }

                    try
                    {
                        //get rootdse
                        using (
                            DirectoryEntry rootDse = ldapConnectionCreator.GetDirectoryEntry(logSection, domainControllerDns,
                                myDomain.NetbiosName, myDomain.Username,
                                myDomain.Password.SecureStringToString(), "rootDSE"))
                        {
                            configNamingContext = rootDse.Properties["configurationNamingContext"][0].ToString();
                        }

                        // break keeps i pointing at the working credential, which is used after
                        // the loop.
                        succesfullyConnected = true;
                        break;
                    }
                    catch (System.Runtime.InteropServices.COMException ex)
                    {
                        // An unreachable server ends the whole enumeration at once with an empty
                        // list. Other credentials are not tried, since they would hit the same
                        // server.
                        if (ex.Message.CaseInsensitiveContains("is not operational") || ex.Message.CaseInsensitiveContains("server is unavailable"))
                        {
                            DbLogging.LogToDB(ScanningErrorType.DomainControllers, domainControllerDns + @" " + ex.Message, scanConfig.ThisServer);
                            error = ex.Message;
                            return new List<ActiveScanWindowsInfo>();
                        }

                        // Credentials rejected for user name or password are collected once each
                        // for the error message. Other failures are only logged, and the loop
                        // moves to the next credential.
                        if (ex.Message.ToLowerInvariant().Contains("unknown user name or bad password") ||
                            ex.Message.ToLowerInvariant().Contains("the user name or password is incorrect"))
                        {
                            if (!errors.Contains(correctCredentials[i]))
                                errors.Add(correctCredentials[i]);
                        }
                        else
                        {
                            Logger.Info(ex, $"Exception during enumerate domain controllers (Error code: {ex.ErrorCode}, HResult: {ex.HResult}");
                        }

                        continue;
                    }
                    catch (Exception ex)
                    {
                        if (ex.Message.CaseInsensitiveContains("is not operational") || ex.Message.CaseInsensitiveContains("server is unavailable"))
                        {
                            DbLogging.LogToDB(ScanningErrorType.DomainControllers, domainControllerDns + @" " + ex.Message, scanConfig.ThisServer);
                            error = ex.Message;
                            return new List<ActiveScanWindowsInfo>();
                        }

                        if (ex.Message.ToLowerInvariant().Contains("unknown user name or bad password") ||
                            ex.Message.ToLowerInvariant().Contains("the user name or password is incorrect"))
                        {
                            if (!errors.Contains(correctCredentials[i]))
                                errors.Add(correctCredentials[i]);
                        }
                        else
                        {
                            Logger.Info(ex, @"Exception during enumerate domain controllers");
                        }

                        continue;
                    }
                }

                // write error if domain can't be contacted
                if (!succesfullyConnected)
                {
                    // The error lists the rejected credentials through their string form. When no
                    // credential was rejected, for example because every failure was of another
                    // kind, error stays empty with an empty list.
                    if (errors.Count > 0)
                    {
                        DbLogging.LogToDB(ScanningErrorType.DomainControllers, domainControllerDns + @": invalid credentials, scanned by " + String.Join(@", ", errors), scanConfig.ThisServer);
                        error = @"Invalid credentials, scanned by " + String.Join(", ", errors);
                    }

                    return new List<ActiveScanWindowsInfo>();
                }

                scanConfig.CredentialManager.SetCorrectCredentialForDomain(myDomain.NetbiosName, CredentialFamily.ActiveDirectory,
                    correctCredentials[i].Id);

                var dcServers = new List<SearchResultEntry>();
                AuthType? connectionAuth = AuthType.Anonymous;
                // This connection overload reports failures through error1 and the negotiated auth
                // type through connectionAuth; it does not throw.
                using (
                    var connection = new LsLdapConnection(ldapConnectionCreator, myDomain, domainControllerDns, null,
                        correctCredentials[i].DisplayName, LogSection.DomainControllerScanning, ref error1, ref connectionAuth, AuthType.Anonymous))
                {
                    // Search only when the connection has no error and the NetBIOS name matches.
                    // Otherwise dcServers stays empty and the else branch below picks an error
                    // message.
                    if (error1 == null &&
                        ValidateNetbiosForDomainByDns(domainControllerDns, myDomain.DnsName, myDomain.NetbiosName, myDomain.Username, myDomain.Password.SecureStringToString(), ref error, LogSection.DomainControllerScanning))
                    {
                        // checkDomain is false because configuration-partition DNs are not under
                        // the domain's own "dc=" suffix.
                        dcServers = PerformPagedSearch(connection.Connection, "CN=Sites," + configNamingContext,
                            "(objectClass=nTDSDSA)", new[] { "ADsPath" }, myDomain.ADSIName, false);
                    }
                }

                if (dcServers?.Count > 0)
                {
                    // An empty allowed-site list means no site filter.
                    List<string> allowedSites = scanConfig.GetAllowedSites(myDomain.NetbiosName);

                    foreach (var dc in dcServers)
                    {
                        try
                        {
                            using (DirectoryEntry currentResult = ldapConnectionCreator.GetDirectoryEntry(logSection,
                                domainControllerDns, myDomain.NetbiosName, myDomain.Username,
                                myDomain.Password.SecureStringToString(), dc.DistinguishedName, AuthenticationTypes.Secure))
                            {
                                // An nTDSDSA object sits under its server, which sits under the
                                // Servers container and then the site. So three Parent steps reach
                                // the site, and Substring(3) drops the "CN=" prefix. Example:
                                // "CN=Branch1" gives "Branch1".
                                string siteName = currentResult.Parent.Parent.Parent.Name.Substring(3);
                                Logger.LogSection(LogSection.DomainControllerScanning, LogLevel.DebugDetail,
                                    @"Found DC " + dc.DistinguishedName + " in site " + siteName, LoggingType.AD);

                                if (allowedSites.Count > 0 && !allowedSites.Contains(siteName, StringComparer.OrdinalIgnoreCase))
                                {
                                    Logger.LogSection(LogSection.DomainControllerScanning, LogLevel.DebugDetail,
                                        @"Skipping " + dc.DistinguishedName + ", site filtered", LoggingType.AD);
                                    continue;
                                }

                                // The parent of the nTDSDSA object is the server object, which
                                // holds ServerReference.
                                using (DirectoryEntry ntDsDsa = ldapConnectionCreator.GetDirectoryEntry(logSection,
                                    currentResult.Parent.Path, myDomain.NetbiosName, myDomain.Username,
                                    myDomain.Password.SecureStringToString(), null, AuthenticationTypes.Secure))
                                {
                                    try
                                    {
                                        if (ntDsDsa.Properties["ServerReference"].Count == 0)
                                        {
                                            Logger.LogSection(LogSection.DomainControllerScanning, LogLevel.DebugDetail,
                                                @"" + dc.DistinguishedName + " No ServerReference value", LoggingType.AD);
                                        }
                                        else
                                        {
                                            // ServerReference is the DN of the domain controller's
                                            // computer account. "/" is escaped so the DN can be
                                            // used as a bind path.
                                            var serverRef = ntDsDsa.Properties["ServerReference"][0].ToString().Replace("/", "\\/");
                                            var index = serverRef.IndexOf("dc=", StringComparison.OrdinalIgnoreCase);
                                            // Keeps the controller only when the reference's
                                            // suffix from the first "dc=" equals ADSIName,
                                            // ignoring case. Controllers of other domains in the
                                            // same forest are skipped. Example: "CN=DC1,OU=Domain
                                            // Controllers,DC=corp,DC=local" matches
                                            // "dc=corp,dc=local".
                                            if (index >= 0 &&
                                                String.Equals(serverRef.Substring(index), myDomain.ADSIName,
                                                    StringComparison.InvariantCultureIgnoreCase))
                                            {
                                                var dns = string.Empty;
                                                using (var computer = ldapConnectionCreator.GetDirectoryEntry(logSection,
                                                    domainControllerDns, myDomain.NetbiosName, myDomain.Username,
                                                    myDomain.Password.SecureStringToString(), serverRef,
                                                    AuthenticationTypes.Secure))
                                                {
                                                    string fqdn = string.Empty;
                                                    int idx = computer.Path.IndexOf(',');
                                                    if (idx != -1)
                                                        fqdn = computer.Path.Substring(idx + 1);
                                                    // FQDN stays empty unless the host name is
                                                    // non-empty. A missing attribute or CN throws, and
                                                    // the catch below logs it as having no
                                                    // ServerReference value.
                                                    if (computer.Properties["Dnshostname"][0].ToString() != string.Empty)
                                                        dns = computer.Properties["Dnshostname"][0].ToString();
                                                    ActiveScanWindowsInfo info = new ActiveScanWindowsInfo
                                                    {
                                                        Netbiosname = computer.Properties["CN"][0].ToString(),
                                                        Domain = myDomain.NetbiosName,
                                                        FQDN = dns,
                                                        OU = fqdn
                                                    };
                                                    DCs.Add(info);
                                                }
                                            }
                                            else
                                            {
                                                Logger.LogSection(LogSection.DomainControllerScanning, LogLevel.DebugDetail,
                                                    @"" + dc.DistinguishedName + " ServerReference " + serverRef + " not in domain " + myDomain.ADSIName, LoggingType.AD);
                                            }
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        Logger.LogSection(LogSection.DomainControllerScanning, LogLevel.DebugDetail, e,
                                            @"" + dc.DistinguishedName + " No ServerReference value", LoggingType.AD);
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // For an unreachable controller, the failure is logged to the
                            // database, error is set to the latest such controller, and the loop
                            // goes on to the next one. Other exceptions are only logged.
                            if (ex.Message.IndexOf("server is not operational", StringComparison.OrdinalIgnoreCase) > 0)
                            {
                                try
                                {
                                    DbLogging.LogToDB(ScanningErrorType.DomainControllers, myDomain.DnsName + @" " + dc.DistinguishedName.Trim() + @" " + ex.Message, scanConfig.ThisServer);
                                    error = dc.DistinguishedName.Trim() + @" " + ex.Message;
                                    continue;
                                }
                                catch (Exception e)
                                {
                                    Logger.DBG(e, @"Enum domain controller log to db for domain: " + myDomain);
                                    continue;
                                }
                            }
                            Logger.Info(ex, @"Enum domain controller domain: " + myDomain);
                        }
                    }
                }
                else
                {
                    // When no controllers were found and no error was set yet, "Access denied" is
                    // chosen for a connection error whose message contains neither listed phrase.
                    // Otherwise "No credentials for this domain" is used.
                    if (String.IsNullOrEmpty(error))
                    {
                        if (error1 != null && error1.Message != null && !error1.Message.ToLowerInvariant().Contains("a local error occurred") && !error1.Message.ToLowerInvariant().Contains("credential is invalid"))
                        {
                            error = "Access denied";
                        }
                        else
                        {
                            error = "No credentials for this domain";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The connection's own error, when recorded, is preferred over the exception that
                // reached this catch.
                if (error1 == null)
                {
                    error1 = ex;
                }

                DbLogging.LogToDB(ScanningErrorType.DomainControllers, myDomain.DnsName + @" " + error1.Message + "\r\n" + error1.StackTrace, scanConfig.ThisServer);
                error = error1.Message;
            }

            return DCs;
        }

        /// <summary>
        /// Tries each credential in turn: it resolves the domain, searches for the computer account
        /// (name plus "$"), and stops at the first search that does not throw, recording that
        /// credential. It then binds to the found path with the same user name and password and
        /// reads DNSHostname. Workgroup assets, no match or any exception give empty.
        /// </summary>
        public string GetComputerFqdn(IScanningAsset myScanningAsset, LogSection logSection)
        {
            if (String.Equals(myScanningAsset.Domain, "workgroup",
                StringComparison.InvariantCultureIgnoreCase))
                return string.Empty;
            int index;
            List<ICredential> correctCredentials;
            string username, password;
            DirectorySearcher pathSearcher;
            string ldapPath = string.Empty;
            SearchResult result = null;
            index = 0;
            try
            {
                correctCredentials = scanConfig.CredentialManager.GetAllCredentialsForDomain(myScanningAsset.Domain).Get(CredentialFamily.ActiveDirectory);
                username = string.Empty;
                password = string.Empty;
                for (; index < correctCredentials.Count; index++)
                {
                    // Unlike FindLdapPath, whitespace-only user names also count as no
                    // credentials.
                    if (string.IsNullOrWhiteSpace(correctCredentials[index].Username))
                    {
                        username = null;
                        password = null;
                    }
                    else
                    {
                        username = correctCredentials[index].Username;
                        password = correctCredentials[index].Password.SecureStringToString();
                    }

                    // With no cached row, ResolveDomainName returns the first name cached for the
                    // domain under any credential. Only the principal-context path depends on this
                    // credential.
                    string ldapConnectionDns = ResolveDomainName(myScanningAsset.Domain, username, password, logSection);
                    if (string.IsNullOrEmpty(ldapConnectionDns))
                    {
                        continue;
                    }

                    using (DirectoryEntry rootDN = ldapConnectionCreator.GetDirectoryEntry(logSection, ldapConnectionDns, myScanningAsset.Domain, username, password))
                    using (pathSearcher = new DirectorySearcher(rootDN))
                    {
                        // Example: asset "pc(1)" gives "(sAMAccountName=PC\281\29$)".
                        pathSearcher.Filter = @"(sAMAccountName=" + myScanningAsset.AssetName.ToUpper().Replace("\\", "\\5c").Replace("(", "\\28").Replace(")", "\\29").Replace("*", "\\2a") + @"$)";
                        pathSearcher.SearchScope = System.DirectoryServices.SearchScope.Subtree;
                        try
                        {
                            result = pathSearcher.FindOne();
                            scanConfig.CredentialManager.SetCorrectCredentialForDomain(
                                myScanningAsset.Domain, CredentialFamily.ActiveDirectory, correctCredentials[index].Id);
                            break;
                        }
                        catch
                        {
                        }
                    }
                }

                try
                {
                    if (result != null)
                    {
                        ldapPath = result.Path;
                    }
                }
                catch (Exception e)
                {
                    Logger.DBG(e, @"Error getting LDAP name during get computer fqdn");
                }
                // No credential found the account, or none resolved the domain.
                if (ldapPath == string.Empty)
                {
                    return string.Empty;
                }
                using (DirectoryEntry ldapEntry =
                    ldapConnectionCreator.GetDirectoryEntry(logSection, ldapPath, myScanningAsset.Domain,
                        username, password, null))
                {
                    // The value is null when the attribute has no value. The caller checks for
                    // null or empty.
                    return (string)ldapEntry.Properties[@"DNSHostname"].Value;
                }
            }
            catch
            {
            }

            return string.Empty;
        }
        #endregion
        #region GetCurrentDomainInfo

        /// <summary>
        /// Finds the local machine's NetBIOS domain through a chain of fallbacks. First it tries
        /// the computer's domain and its crossRef with the process's own credentials, then a
        /// Windows API call, then the Winlogon DefaultDomainName registry value. The DNS domain
        /// falls back to the IP configuration. The results, including the domain-membership flag
        /// and a local user when the machine is not domain-joined, are stored on scanConfig.
        /// </summary>
        public void GetCurrentDomainInformation(LogSection logSection)
        {
            string domainName;
            string domainDns = string.Empty;
            try
            {
                // Throws when the machine is not domain-joined. The catch then leaves the domain
                // empty, so the next fallback runs.
                domainDns = System.DirectoryServices.ActiveDirectory.Domain.GetComputerDomain().ToString();
                domainName = GetNetbiosNameFromDns(domainDns, domainDns, logSection, null, null);
            }
            catch
            {
                domainName = string.Empty;
            }

            if (domainName == string.Empty)
            {
                domainName = Winapi.GetCurrentNetBiosDomainAPI();
            }

            if (domainName == string.Empty)
            {
                try
                {
                    var regLocalMachine = Microsoft.Win32.Registry.LocalMachine;
                    var regVal = regLocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion\Winlogon");
                    if (regVal != null)
                    {

                        try
                        {
                            // A missing value makes GetValue return null. ToString then throws,
                            // and the inner catch turns that into an empty domain.
                            domainName = regVal.GetValue(@"DefaultDomainName").ToString();
                        }
                        catch
                        {
                            domainName = string.Empty;
                        }
                        regVal.Close();
                    }
                    regLocalMachine.Close();
                }
                catch (Exception e)
                {
                    Logger.Info(e, @"Error during get current domain information");
                    domainName = string.Empty;
                }
            }

            if (domainDns == string.Empty)
            {
                try
                {
                    domainDns = IPGlobalProperties.GetIPGlobalProperties().DomainName;
                }
                catch
                {
                }
            }

            var isInDomain = Winapi.IsInDomain();
            // The current user is looked up only for machines outside a domain.
            var currentUser = isInDomain ? string.Empty : GetCurrentUser();

            // The NetBIOS domain is stored lowercased; the DNS domain is stored as found.
            scanConfig.CurrentDomain = domainName.ToLower();
            scanConfig.CurrentDnsDomain = domainDns;
            scanConfig.IsDomain = isInDomain;
            scanConfig.CurrentUser = currentUser;
        }

        /// <summary>
        /// Tries three WMI sources in turn, each only while no user has been found yet: the
        /// computer system's UserName, the owner of explorer.exe processes, then the accounts
        /// linked to logon sessions of types 2 and 11. The result is returned as ".\name", or
        /// empty.
        /// </summary>
        private static string GetCurrentUser()
        {
            string currentUser = string.Empty;
            try
            {
                ObjectQuery query = new ObjectQuery("Select UserName from Win32_ComputerSystem");
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(query))
                {
                    foreach (var o in searcher.Get())
                    {
                        ManagementObject queryObj = (ManagementObject)o;
                        // Only the first returned object is examined. A missing value, or one
                        // containing the fixed marker string, stops this source.
                        if (queryObj?["Username"] == null) break;
                        if (queryObj["Username"].ToString().ToLowerInvariant().Contains("__vmware_user__")) break;
                        currentUser = queryObj["UserName"].ToString();
                        break;
                    }
                }
            }
            catch
            {
                currentUser = string.Empty;
            }

            if (string.IsNullOrWhiteSpace(currentUser))
            {
                try
                {
                    ObjectQuery query = new ObjectQuery("Select handle from win32_process where name ='explorer.exe'");
                    using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(query))
                    {
                        // GetOwner fills the array with user and domain, and only the user part is
                        // kept. With several explorer.exe processes, the last one enumerated wins.
                        foreach (ManagementObject proc in searcher.Get())
                        {
                            var processOwner = new string[2];
                            proc.InvokeMethod("GetOwner", processOwner);
                            currentUser = processOwner[0] ?? string.Empty;
                        }
                    }
                }
                catch
                {
                    currentUser = string.Empty;
                }
            }

            // get the user through logon sessions
            if (string.IsNullOrWhiteSpace(currentUser))
            {
                try
                {
                    ObjectQuery query = new ObjectQuery("Select LogonID from Win32_LogonSession Where LogonType = 2 or LogonType = 11");
                    using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(query))
                    {
                        foreach (var o in searcher.Get())
                        {
                            ManagementObject queryObj = (ManagementObject)o;
                            using (ManagementObjectSearcher searcher2 =
                                new ManagementObjectSearcher(
                                    "Associators of {Win32_LogonSession.LogonId=" + queryObj["LogonId"] +
                                    "} Where AssocClass=Win32_LoggedOnUser Role=Dependent"))
                            {
                                searcher2.Options.ReturnImmediately = true;
                                searcher2.Options.Rewindable = false;
                                foreach (var queryObj2 in searcher2.Get())
                                {
                                    // Every associated account overwrites the previous one, so the
                                    // last session enumerated decides.
                                    currentUser = ((ManagementObject) queryObj2)["caption"].ToString();
                                }
                            }
                        }
                    }
                }
                catch
                {
                    currentUser = string.Empty;
                }
            }

            try
            {
                if (string.IsNullOrWhiteSpace(currentUser))
                {
                    return string.Empty;
                }
                // Any domain prefix is replaced by ".", so "CORP\ann" gives ".\ann" and "ann" also
                // gives ".\ann".
                if (currentUser.Contains("\\"))
                    return @"." + currentUser.Substring(currentUser.IndexOf(@"\", StringComparison.Ordinal));
                return @".\" + currentUser;
            }
            catch
            {
                return string.Empty;
            }
        }
        #endregion
        #region Misc
        /// <summary>
        /// Adds the IP domain to the host name unless the name already contains it, so "pc1" with
        /// "corp.local" gives "pc1.corp.local". An empty domain is always contained, so the bare
        /// host name is returned.
        /// </summary>
        public string GetFqdn()
        {
            string domain = IPGlobalProperties.GetIPGlobalProperties().DomainName;
            string hostName = Dns.GetHostName();
            if (!hostName.Contains(domain))
                return hostName + @"." + domain;
            return hostName;
        }

        /// <summary>
        /// Returns a list of SearchResultEntry objects
        /// </summary>
        /// <param name="connection">An ldapconnection to perform the search on</param>
        /// <param name="baseDN">The dn path</param>
        /// <param name="filter">Filter. If filter is null, then the default (objectClass=*) is applied.</param>
        /// <param name="attributes">The list of attributes to retrieve. if this is null, then all attributes will be retrieved.</param>
        public List<SearchResultEntry> PerformPagedSearch(LdapConnection connection, string baseDN, string filter,
            string[] attributes, string adsiDomainName, bool checkDomain)
        {
            // Paged search: LDAP version 3, a three-minute timeout, a domain-scope option and
            // pages of 500 entries. The same request is sent again with each returned cookie until
            // the server sends an empty one.
            connection.SessionOptions.ProtocolVersion = 3;
            connection.Timeout = new TimeSpan(0, 3, 0);           
            var results = new List<SearchResultEntry>();
            var request = new SearchRequest(baseDN, filter, System.DirectoryServices.Protocols.SearchScope.Subtree, attributes)
            {
                Scope = System.DirectoryServices.Protocols.SearchScope.Subtree
            };

            // The domain-scope option asks the server not to return referrals to other domains.
            var searchOptions = new SearchOptionsControl(SearchOption.DomainScope);
            request.Controls.Add(searchOptions);

            var pageRequestControl = new PageResultRequestControl(500);
            request.Controls.Add(pageRequestControl);

            SearchResponse searchResponse;
            try
            {
                do
                {
                    // Send the paged search request
                    searchResponse = connection.SendRequest(request) as SearchResponse;

                    // Keep current page cookie to resend the same request for retrieving next page
                    foreach (PageResultResponseControl subResponse in searchResponse.Controls.OfType<PageResultResponseControl>())
                    {
                        // Only the first paging response control is used. Its cookie makes the
                        // next send fetch the following page.
                        pageRequestControl.Cookie = subResponse.Cookie;
                        break;
                    }

                    // Receive response data for this one page
                    foreach (SearchResultEntry entry in searchResponse.Entries)
                    {
                        // With checkDomain, an entry is kept only when its DN from the first "dc="
                        // equals adsiDomainName, ignoring case. Example: with "dc=corp,dc=local",
                        // "CN=Ann,OU=Staff,DC=corp,DC=local" is kept,
                        // "CN=Bob,DC=child,DC=corp,DC=local" is dropped, and a DN without "dc=" is
                        // dropped.
                        if (checkDomain)
                        {
                            var i = entry.DistinguishedName.IndexOf("dc=", StringComparison.OrdinalIgnoreCase);
                            if (i < 0) continue;
                            if (String.Equals(entry.DistinguishedName.Substring(i), adsiDomainName, StringComparison.InvariantCultureIgnoreCase))
                            {
                                results.Add(entry);
                            }
                        }
                        else
                        {
                            results.Add(entry);
                        }
                    }
                } while (pageRequestControl.Cookie.Length != 0);
            }
            catch (Exception ex)
            {
                // A failure on any page is logged to the database, and the pages already collected
                // are returned.
                DbLogging.LogToDB(ScanningErrorType.LdapSearch, "Path: " + baseDN + " Domain: " + adsiDomainName + " " + ex.Message, scanConfig.ThisServer);
            }

            return results;
        }
        /// <summary>
        /// Returns true only when a search with a working credential finds the account and its
        /// userAccountControl has the ADS_UF_ACCOUNTDISABLE bit set. An unreachable domain, a
        /// missing account, unreadable flags or failure of every credential all give false.
        /// adObjectDisabled is set after any successful search and only ends the loop.
        /// </summary>
        public bool ObjectDisabledInAD(string name, string domain, Hashtable domainsNotAvailableList, LogSection logSection)
        {
            int labelCounter = 0;
            List<ICredential> correctCredentials;
            DirectorySearcher pathSearcher;
            SearchResult result;
            bool adObjectDisabled = false;

            labelCounter = 0;

            try
            {
                string ldapConnectionDns = ResolveDomainWithCredentials(domain, domainsNotAvailableList, logSection);

                // return if (calculated) domain entry is empty (LdapPath)
                if (ldapConnectionDns == string.Empty)
                {
                    // ResolveDomainWithCredentials returns empty, not null, on failure, so this
                    // comparison catches every unreachable domain.
                    return false;
                }

                // get all credentials for this domain
                correctCredentials =
                    scanConfig.CredentialManager.GetAllCredentialsForDomain(domain).Get(CredentialFamily.ActiveDirectory);

                while (!adObjectDisabled && labelCounter < correctCredentials.Count)
                {
                    string username, password;
                    if (correctCredentials[labelCounter].Username == string.Empty)
                    {
                        username = null;
                        password = null;
                    }
                    else
                    {
                        username = correctCredentials[labelCounter].Username;
                        password = correctCredentials[labelCounter].Password.SecureStringToString();
                    }

                    try
                    {
                        using (DirectoryEntry rootDN = ldapConnectionCreator.GetDirectoryEntry(logSection, ldapConnectionDns, domain, username, password))
                        using (pathSearcher = new DirectorySearcher(rootDN))
                        {
                            string sAMName = name.Replace("\\", "\\5c").Replace("(", "\\28").Replace(")", "\\29").Replace("*", "\\2a");
                            pathSearcher.Filter = @"(sAMAccountName=" + sAMName.ToUpperInvariant() + @")";
                            pathSearcher.SearchScope = System.DirectoryServices.SearchScope.Subtree;

                            // The name is escaped before uppercasing, so the hex escapes are
                            // unaffected by the case change.
                            result = pathSearcher.FindOne();

                            // we found working credentials
                            adObjectDisabled = true;

                            // cache successful credentials
                            scanConfig.CredentialManager.SetCorrectCredentialForDomain(domain, CredentialFamily.ActiveDirectory,
                                correctCredentials[labelCounter].Id);
                        }

                        // Once the flag is set, continue ends the loop, so a missing account falls
                        // through to return false.
                        try
                        {
                            // can be null if object does not exist (anymore)
                            if (result == null) continue;

                            if (result.Properties["userAccountControl"].Count > 0 &&
                                (int.Parse(result.Properties["userAccountControl"][0].ToString()) &
                                 (int)ADS_UF_FLAG.ADS_UF_ACCOUNTDISABLE) != 0)
                            {
                                return true;
                            }
                        }
                        catch (Exception e)
                        {
                            Logger.DBG(e, @"Error getting UAC during object disabled in AD");
                        }
                    }
                    catch (Exception e)
                    {
                        // Only a failed bind or search moves to the next credential. The error is
                        // logged when the last one fails.
                        labelCounter++;
                        if (labelCounter == correctCredentials.Count)
                        {
                            Logger.Info(e, @"Error getting credential during object disabled in ad " + domain + @"\" + name);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Info(ex, @"Error during object disabled in ad " + domain + @"\" + name);
            }

            return false;
        }

        /// <summary>
        /// Leans toward true: an unreachable domain, every credential failing, or any exception all
        /// report that the object exists. false comes only from a successful search that found no
        /// account with that name.
        /// </summary>
        public bool ObjectExistsInAD(string name, string domain, Hashtable domainsNotAvailableList, LogSection logSection)
        {
            int labelCounter = 0;
            List<ICredential> correctCredentials;
            DirectorySearcher pathSearcher;
            SearchResult result;
            bool searchSucceeded = false;

            try
            {
                string ldapConnectionDns = ResolveDomainWithCredentials(domain, domainsNotAvailableList, logSection);

                if (string.IsNullOrWhiteSpace(ldapConnectionDns))
                {
                    // return if domain entry is empty (LdapPath)
                    return true;
                }

                // get all credentials for this domain
                correctCredentials =
                    scanConfig.CredentialManager.GetAllCredentialsForDomain(domain).Get(CredentialFamily.ActiveDirectory);

                while (!searchSucceeded && labelCounter != correctCredentials.Count)
                {
                    string username, password;

                    if (string.IsNullOrWhiteSpace(correctCredentials[labelCounter].Username))
                    {
                        username = null;
                        password = null;
                    }
                    else
                    {
                        username = correctCredentials[labelCounter].Username;
                        password = correctCredentials[labelCounter].Password.SecureStringToString();
                    }

                    try
                    {
                        using (DirectoryEntry rootDN = ldapConnectionCreator.GetDirectoryEntry(logSection, ldapConnectionDns, domain, username, password))
                        using (pathSearcher = new DirectorySearcher(rootDN))
                        {
                            string sAMName = name.Replace("\\", "\\5c").Replace("(", "\\28").Replace(")", "\\29").Replace("*", "\\2a");
                            pathSearcher.Filter = @"(sAMAccountName=" + sAMName.ToUpper() + @")";
                            pathSearcher.SearchScope = System.DirectoryServices.SearchScope.Subtree;
                            result = pathSearcher.FindOne();
                            searchSucceeded = true;
                            scanConfig.CredentialManager.SetCorrectCredentialForDomain(domain, CredentialFamily.ActiveDirectory,
                                correctCredentials[labelCounter].Id);
                            try
                            {
                                // Returns from inside the using blocks, so both directory objects
                                // are disposed and the working credential is already recorded.
                                return result != null;
                            }
                            catch (Exception e)
                            {
                                Logger.DBG(e, @"Error returning AD result during object exists in AD");
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        labelCounter++;
                        if (labelCounter == correctCredentials.Count)
                        {
                            Logger.Info(e, @"Error looking up samaccountname during exists in AD " + domain + @"\" + name);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Info(ex, @"Exists in AD " + domain + @"\" + name);
            }

            return true;
        }

        #endregion
        #region Extra AD

        /// <summary>
        /// Opens one connection to connectionDns and returns a dictionary keyed by
        /// ExtraAdUserParameter descriptions. It holds the list of domain controllers under
        /// "ou=Domain Controllers" as (host, writable) pairs, and the domain's minimum and maximum
        /// password ages in days. An age attribute that is missing leaves its key out.
        /// </summary>
        private Dictionary<string, object> GetExtraAdUserParameters(string dnsPath, string connectionDns, PrineMex.Utilities.BaseClasses.Domain myDomain, NetworkCredential networkCredential, string connectionDns2, AuthType connectionAuth)
        {
            Logger.LogSection(LogSection.Critical, LogLevel.DebugDetail,
                "Fetching extra AD data from domain controller " + connectionDns + ".", LoggingType.AD);

            Dictionary<string, object> extraParameters = new Dictionary<string, object>();

            Exception connectionException = null;
            AuthType? authType = connectionAuth;
            using (LsLdapConnection connection = new LsLdapConnection(this.ldapConnectionCreator, null, connectionDns, networkCredential, connectionDns2, LogSection.Critical, ref connectionException, ref authType, connectionAuth))
            {
                // fetch domain controllers
                Logger.LogSection(LogSection.Critical, LogLevel.DebugDetail,
                    "Fetching domain controllers.", LoggingType.AD);

                List<SearchResultEntry> domainControllers = PerformPagedSearch(connection.Connection,
                    "ou=Domain Controllers," + dnsPath, "(objectCategory=computer)",
                    new[] { "cn", "sAMAccountName", "msDS-isRODC", "dNSHostName" }, myDomain.ADSIName, true);

                // create bool value for readonly dc's, useful for skipping logon lookups
                List<Tuple<string, bool>> dcs = new List<Tuple<string, bool>>();
                List<string> extraParameterValues = new List<string>();
                foreach (SearchResultEntry dc in domainControllers)
                {
                    // A controller is writable unless msDS-IsRodc is present and parses as true. A
                    // value that does not parse counts as writable.
                    bool writeable = !(dc.Attributes.Contains("msDS-IsRodc") && bool.TryParse(dc.Attributes["msDS-IsRodc"][0].ToString(), out bool readOnly) && readOnly);
                    // Without dNSHostname, the CN value is cut from the DN. Example:
                    // "CN=DC1,OU=Domain Controllers,..." with the comma at index 6 gives
                    // Substring(3, 3) = "DC1".
                    string fqdn = dc.Attributes.Contains("dNSHostName") ? dc.Attributes["dNSHostName"][0].ToString() : dc.DistinguishedName.Substring(3, dc.DistinguishedName.IndexOf(',') - 3);
                    dcs.Add(new Tuple<string, bool>(fqdn, writeable));
                    extraParameterValues.Add(fqdn + @": " + (writeable ? @"writable" : @"read only"));
                }

                extraParameters.Add(ExtraAdUserParameter.DomainControllers.GetDescription(), dcs);
                Logger.LogSection(LogSection.Critical, LogLevel.DebugDetail,
                    string.Format(@"Found {0} domain controllers. ", dcs.Count) + string.Join(@", ", extraParameterValues), LoggingType.AD);

                // fetch minimum and maximum password age
                Logger.LogSection(LogSection.Critical, LogLevel.DebugDetail,
                    "Fetching password age restrictions.", LoggingType.AD);

                List<SearchResultEntry> domainPwPolicies = PerformPagedSearch(connection.Connection,
                    dnsPath, "(&(objectCategory=domain)(minPwdAge=*)(maxPwdAge=*))",
                    new[] { "cn", "sAMAccountName", "minPwdAge", "maxPwdAge" }, myDomain.ADSIName, true);

                // Only the first matching domain object is read.
                if (domainPwPolicies.Count > 0)
                {
                    if (domainPwPolicies[0].Attributes.Contains("minpwdage"))
                    {
                        long minAge = long.Parse(domainPwPolicies[0].Attributes["minpwdage"][0].ToString());
                        // Password ages are negative counts of 100-nanosecond units, and one day
                        // is 86,400 s × 10,000,000 = 864,000,000,000 units. Example:
                        // -36,288,000,000,000 / -864,000,000,000 = 42 days. A zero age stays 0.
                        extraParameters.Add(ExtraAdUserParameter.PasswordMinAge.GetDescription(), minAge == 0 ? 0 : (int)(minAge / -864000000000));
                        Logger.LogSection(LogSection.Critical, LogLevel.DebugDetail,
                            "Successfully fetched minimum password age.", LoggingType.AD);
                    }

                    if (domainPwPolicies[0].Attributes.Contains("maxpwdage"))
                    {
                        long maxAge = long.Parse(domainPwPolicies[0].Attributes["maxpwdage"][0].ToString());
                        extraParameters.Add(ExtraAdUserParameter.PasswordMaxAge.GetDescription(), maxAge == 0 ? 0 : (int)(maxAge / -864000000000));
                        Logger.LogSection(LogSection.Critical, LogLevel.DebugDetail,
                            "Successfully fetched maximum password age.", LoggingType.AD);
                    }
                }
            }

            return extraParameters;
        }

        /// <summary>
        /// Queries every listed domain controller except firstConnectionDC, read-only ones
        /// included, and gathers each user's lastLogon from every controller that reported it.
        /// Example: Ann with 100 on dc1 and 250 on dc2 gives Ann → [100, 250]. Values are appended
        /// in controller order and are not reduced here.
        /// </summary>
        private Dictionary<string, List<long>> GetLogonDomainControllersForDomain(string dnsPath, List<Tuple<string, bool>> domainControllers, string domain, string firstConnectionDC)
        {
            Logger.LogSection(LogSection.Critical, LogLevel.DebugDetail,
                "Fetching last logons for users in " + dnsPath + @".", LoggingType.AD);

            Dictionary<string, List<long>> lastLogonList = new Dictionary<string, List<long>>();

            foreach (var dc in domainControllers)
            {
                // skip initial dc connection, because those lastlogons have already been retrieved with the
                // users retrieved through that connection
                if (dc.Item1 == firstConnectionDC)
                {
                    continue;
                }

                Logger.LogSection(LogSection.Critical, LogLevel.DebugDetail,
                    $@"Fetching last logons for domain controller {dc}.", LoggingType.AD);

                // actually last logon
                Dictionary<string, long> tempLogons = GetLogonDomainControllersForDomain(dnsPath, dc.Item1, domain);

                Logger.LogSection(LogSection.Critical, LogLevel.DebugDetail,
                    $@"{tempLogons.Count} user logons found.", LoggingType.AD);

                foreach (KeyValuePair<string, long> kvp in tempLogons)
                {
                    try
                    {
                        if (lastLogonList.ContainsKey(kvp.Key))
                        {
                            lastLogonList[kvp.Key].Add(kvp.Value);
                        }
                        else
                        {
                            lastLogonList.Add(kvp.Key, new List<long> { kvp.Value });
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.LogSection(LogSection.Critical, LogLevel.Error, ex,
                            $@"Error adding logon value {kvp.Value} to dictionary.", LoggingType.AD);
                    }
                }
            }

            return lastLogonList;
        }

        /// <summary>
        /// Connects to one domain controller with the domain's credentials, pages through users
        /// under dnsPath and maps each DN to its lastLogon as a long. When the same DN appears
        /// twice, the larger value is kept. A failed connection gives an empty map, and a value
        /// that does not parse is logged and skipped.
        /// </summary>
        private Dictionary<string, long> GetLogonDomainControllersForDomain(string dnsPath, string dcDns, string domain)
        {
            Dictionary<string, long> lastLogonList = new Dictionary<string, long>();
            // This domain object carries the controller's DNS as DnsName, so the connection goes
            // to that controller and not to the domain in general.
            PrineMex.Utilities.BaseClasses.Domain myDomain = new PrineMex.Utilities.BaseClasses.Domain
            {
                DnsName = dcDns,
                NetbiosName = domain.Trim(),
                ADSIName = dnsPath.GetDnsDomainFromAdsiPath().Trim().ConvertDnsToAdsi().ToLower()
            };

            List<ICredential> credentials =
                scanConfig.CredentialManager.GetAllCredentialsForDomain(myDomain.NetbiosName)
                    .Get(CredentialFamily.ActiveDirectory);

            List<ICredential> correctCredentials = new List<ICredential>();

            var selectedUser = string.Empty;
            var networkCredential = new NetworkCredential();
            string error = string.Empty;

            using (var connection = new LsLdapConnection(this.ldapConnectionCreator, myDomain, domain, dcDns, credentials, incorrectCredentials: correctCredentials, scanConfig, LogSection.Critical, ScanningErrorType.ReadSchedule, ref error, ref networkCredential, ref selectedUser, false, AuthType.Anonymous))
            {
                // A null connection means no credential worked on this controller, and it then
                // adds no logons.
                if (connection.Connection != null)
                {
                    List<SearchResultEntry> users = PerformPagedSearch(connection.Connection,
                        dnsPath,
                        "(&(objectCategory=person)(objectSid=*)(!samAccountType:1.2.840.113556.1.4.804:=3))", new[] { "cn", "sAMAccountName", "lastLogon" }, myDomain.ADSIName,
                        true);

                    foreach (SearchResultEntry result in users)
                    {
                        string lastLogon = result.Attributes.Contains("lastLogon")
                            ? result.Attributes["lastLogon"][0].ToString()
                            : null;

                        if (lastLogon != null)
                        {
                            try
                            {
                                var timeValue = Convert.ToInt64(lastLogon);
                                if (lastLogonList.ContainsKey(result.DistinguishedName))
                                {
                                    if (timeValue > lastLogonList[result.DistinguishedName])
                                    {
                                        lastLogonList[result.DistinguishedName] = timeValue;
                                    }
                                }
                                else
                                {
                                    lastLogonList.Add(result.DistinguishedName, timeValue);
                                }
                            }
                            catch (Exception ex)
                            {
                                Logger.LogSection(LogSection.Critical, LogLevel.Error, ex, $@"Trying to add logon {lastLogon} with user {result.DistinguishedName}.", LoggingType.AD);
                            }
                        }
                    }
                }
            }

            return lastLogonList;
        }

        #endregion
        #endregion
    }
}
