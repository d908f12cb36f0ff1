using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.DirectoryServices.Protocols;
using System.Linq;
using System.Net;
using PrineMex.IBL.ActiveDirectory;
using PrineMex.Logging;
using PrineMex.Utilities.BaseClasses;
using PrineMex.Utilities.Credentials;
using PrineMex.Utilities.Strings;

namespace PrineMex.BL.ActiveDirectory;

/// <summary>
/// Opens ADSI entries and LDAP connections. There is no directory on a machine without Active
/// Directory: the calls fail there and the callers' own error handling takes over.
/// </summary>
public class LdapConnectionCreator : ILdapConnectionCreator
{
    public DirectoryEntry GetDirectoryEntry(LogSection logSection, string server, string domain, string username, string password, string path = null,
        AuthenticationTypes authenticationTypes = AuthenticationTypes.Secure)
    {
        // A server given as a whole ADSI path ("LDAP://dc/cn=...") is used as it is.
        var adsiPath = server != null && server.StartsWith("LDAP://", StringComparison.OrdinalIgnoreCase) ? server
            : "LDAP://" + server + (string.IsNullOrEmpty(path) ? "" : "/" + path);
        Logger.LogSection(logSection, LogLevel.DebugDetail, "Directory entry " + adsiPath + " as " + (username ?? "the service account"), LoggingType.AD);
        return string.IsNullOrEmpty(username) ? new DirectoryEntry(adsiPath) : new DirectoryEntry(adsiPath, WithDomain(username, domain), password, authenticationTypes);
    }

    public DirectoryEntry GetPrincipalContext(LogSection logSection, string domain, string username = null, string password = null) =>
        GetDirectoryEntry(logSection, domain, domain, username, password);

    /// <summary>
    /// A bound LDAP connection to the server (its port 389), with the credential given or anonymously.
    /// </summary>
    public LdapConnection GetLdapConnection(LogSection logSection, string server, NetworkCredential credential, AuthType authType)
    {
        Logger.LogSection(logSection, LogLevel.DebugDetail, "LDAP connection to " + server + " as " + (credential?.GetUsernameWithDomain() ?? "anonymous"), LoggingType.AD);
        var connection = credential == null || string.IsNullOrEmpty(credential.UserName)
            ? new LdapConnection(new LdapDirectoryIdentifier(server)) { AuthType = authType }
            : new LdapConnection(new LdapDirectoryIdentifier(server), credential, authType == AuthType.Anonymous ? AuthType.Negotiate : authType);
        connection.SessionOptions.ProtocolVersion = 3;
        try
        {
            connection.Bind();
            return connection;
        }
        catch
        {
            connection.Dispose();
            throw;
        }
    }

    private static string WithDomain(string username, string domain) =>
        string.IsNullOrEmpty(domain) || username.Contains("\\") || username.Contains("@") ? username : domain + "\\" + username;
}

/// <summary>
/// An LDAP connection to a domain controller: with the first of the credentials that binds (those
/// that fail are added to the list of incorrect ones, and the domain gets the one that worked), or
/// with the one credential given. <see cref="Connection"/> is null when none bound.
/// </summary>
public sealed class LsLdapConnection : IDisposable
{
    public LsLdapConnection(ILdapConnectionCreator creator, global::PrineMex.Utilities.BaseClasses.Domain domain, string domainNetbios, string server, List<ICredential> credentials,
        List<ICredential> incorrectCredentials, IScanConfig scanConfig, LogSection logSection, ScanningErrorType errorType, ref string error,
        ref NetworkCredential networkCredential, ref string selectedUser, bool secure = false, AuthType authType = AuthType.Anonymous)
    {
        foreach (var credential in credentials ?? new List<ICredential>())
        {
            var network = new NetworkCredential(credential.Username, credential.Password);
            if (!network.UserName.Contains("\\") && !network.UserName.Contains("@")) network.Domain = domainNetbios;
            try
            {
                Connection = creator.GetLdapConnection(logSection, server, network, authType);
                networkCredential = network;
                selectedUser = credential.DisplayName;
                error = string.Empty;
                if (domain != null)
                {
                    domain.Username = network.GetUsernameWithDomain();
                    domain.Password = credential.Password;
                }

                return;
            }
            catch (Exception ex)
            {
                incorrectCredentials?.Add(credential);
                error = ex.Message;
                Logger.LogSection(logSection, LogLevel.Debug, "LDAP connection to " + server + " with " + credential.DisplayName + " failed: " + ex.Message, LoggingType.AD);
            }
        }

        if (credentials == null || credentials.Count == 0)
        {
            error = "No credentials for domain " + domainNetbios;
        }

        DbLogging.LogToDB(errorType, server + ": " + error, scanConfig?.ThisServer);
    }

    public LsLdapConnection(ILdapConnectionCreator creator, global::PrineMex.Utilities.BaseClasses.Domain domain, string server, NetworkCredential credential, string selectedUser, LogSection logSection,
        ref Exception error, ref AuthType? authType, AuthType preferredAuthType)
    {
        credential ??= domain == null ? null : new NetworkCredential(domain.Username, domain.Password);
        try
        {
            Connection = creator.GetLdapConnection(logSection, server, credential, authType ?? preferredAuthType);
            authType = Connection.AuthType;
        }
        catch (Exception ex)
        {
            error = ex;
            Logger.LogSection(logSection, LogLevel.Debug, "LDAP connection to " + server + " as " + selectedUser + " failed: " + ex.Message, LoggingType.AD);
        }
    }

    public LdapConnection Connection { get; }

    public void Dispose() => Connection?.Dispose();
}

/// <summary>
/// What the directory scans log at their end.
/// </summary>
public static class AdMethods
{
    /// <summary>
    /// A scan that found nothing records why: the credentials the domain refused, or that none could be tried.
    /// </summary>
    public static void LdapScanConclusion(global::PrineMex.Utilities.BaseClasses.Domain domain, List<ICredential> incorrectCredentials, ScanningErrorType errorType, IScanConfig scanConfig, ref string error)
    {
        if (incorrectCredentials?.Count > 0)
        {
            error = "Invalid credentials, scanned by " + string.Join(", ", incorrectCredentials.Select(c => c.DisplayName));
        }
        else if (string.IsNullOrEmpty(error))
        {
            error = "Domain " + domain?.NetbiosName + " could not be contacted";
        }

        DbLogging.LogToDB(errorType, domain?.NetbiosName + ": " + error, scanConfig?.ThisServer);
    }
}
