using System.Collections.Generic;
using System.DirectoryServices;
using PrineMex.Domain.ActiveDirectory;
using PrineMex.Logging;
using Ralvorix.EF.Toolkit;

namespace PrineMex.IBL.ActiveDirectory;

/// <summary>
/// The stored directory users (tblADusers) that the cleanup checks against the directory.
/// </summary>
public interface IAdUserManager
{
    /// <summary>
    /// Every stored user, less those of the domains given (which could not be reached).
    /// </summary>
    List<AdUser> GetAll(IDbContext context, List<string> domainsNotAvailable);

    void RemoveBy(string username, string userdomain, IDbContext context);

    List<string> GetAllUserDomains(IDbContext context);
}

/// <summary>
/// The stored directory groups (tblADGroups) with their objects.
/// </summary>
public interface IAdGroupManager
{
    List<AdGroup> GetAll(IDbContext context);

    void Remove(AdGroup group, IDbContext context);
}

/// <summary>
/// Computers that a directory scan finds and that are not Windows machines.
/// </summary>
public interface IAdComputerManager
{
    /// <summary>
    /// The asset of the address (found by MAC address, else by IP address, else made), gives its id.
    /// </summary>
    int AddNonWindowsComputer(string ipAddress, string mac, string computerName, string domain, IDbContext context);
}

/// <summary>
/// Opens the directory: an ADSI entry on a server (and path below it), or the domain itself.
/// </summary>
public interface ILdapConnectionCreator
{
    DirectoryEntry GetDirectoryEntry(LogSection logSection, string server, string domain, string username, string password, string path = null,
        AuthenticationTypes authenticationTypes = AuthenticationTypes.Secure);

    /// <summary>
    /// The domain's root entry, bound with the credential given or the service's own account.
    /// </summary>
    DirectoryEntry GetPrincipalContext(LogSection logSection, string domain, string username = null, string password = null);

    /// <summary>
    /// A bound LDAP connection to the server, with the credential given or anonymously.
    /// </summary>
    System.DirectoryServices.Protocols.LdapConnection GetLdapConnection(LogSection logSection, string server, System.Net.NetworkCredential credential,
        System.DirectoryServices.Protocols.AuthType authType);
}
