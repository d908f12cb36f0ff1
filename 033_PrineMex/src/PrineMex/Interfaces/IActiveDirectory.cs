/*
 * Contract for directory lookups of computers and users, domain controller enumeration,
 * NetBIOS-to-domain validation and paged LDAP searches. Several members take a caller-owned
 * Hashtable of domains that are not available. Several report problems through out or ref error
 * strings.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.DirectoryServices.Protocols;
using PrineMex.BaseClasses;
using PrineMex.Domain.Scanning;
using PrineMex.Logging;

namespace PrineMex.Interfaces;

public interface IActiveDirectory
{
    void ComputerLookup(string assetName, string assetDomain, string assetId, Hashtable domainsNotAvailableList,
        IDbConnection sqlConnection);

    void ComputerLookupAsync(IScanningAsset scanningAsset);

    /// <summary>
    /// extraParameters is passed by ref, so an implementation may replace the dictionary itself and
    /// not only its entries; multipleUsers defaults to false.
    /// </summary>
    void UserLookup(string adUserName, string adUserDomain, Hashtable domainsNotAvailableList,
        IDbConnection sqlConnection, ref Dictionary<string, object> extraParameters, bool multipleUsers = false);

    void UserLookup(string adUsername, string adUserDomain, IDbConnection sqlcon);

    /// <summary>
    /// error is an out parameter, so an implementation must assign it on every normal return.
    /// </summary>
    void EnqueueScheduleUserAdsiPath(string adsiPath, string domainNetbiosName, IDbConnection sqlcon, out string error);

    List<ActiveScanWindowsInfo> EnumerateDomainControllers(global::PrineMex.Utilities.BaseClasses.Domain myDomain, out string error,
        LogSection logSection);

    string GetComputerFqdn(IScanningAsset myScanningAsset, LogSection logSection);

    /// <summary>
    /// This method and both ValidateNetbiosForDomainByDns overloads return a bool and carry an
    /// error string by ref, which the caller must initialize before the call.
    /// </summary>
    bool ValidateNetbiosForDomainByAssetName(string assetName, string netbios, ref string error,
        LogSection logSection);

    bool ValidateNetbiosForDomainByDns(string dns, string netbios, string username, string password, ref string error,
        LogSection logSection);

    void GetCurrentDomainInformation(LogSection logSection);

    /// <summary>
    /// Collects the matching entries for the given base DN, filter and attribute list into a single
    /// List.
    /// </summary>
    List<SearchResultEntry> PerformPagedSearch(LdapConnection connection, string baseDN, string filter,
        string[] attributes, string adsiDomainName, bool checkDomain);

    bool ObjectDisabledInAD(string name, string domain, Hashtable domainsNotAvailableList, LogSection logSection);

    bool ObjectExistsInAD(string name, string domain, Hashtable domainsNotAvailableList, LogSection logSection);

    bool GetDomainCanBeContacted(string netbiosDomain, Hashtable domainsTable, LogSection logSection);

    /// <summary>
    /// Overload that adds connectionDns ahead of the other ValidateNetbiosForDomainByDns arguments.
    /// </summary>
    bool ValidateNetbiosForDomainByDns(string connectionDns, string dns, string netbios, string username,
        string password, ref string error,
        LogSection logSection);
}
