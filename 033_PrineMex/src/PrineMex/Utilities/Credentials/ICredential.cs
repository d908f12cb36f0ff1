using System.Security;

namespace PrineMex.Utilities.Credentials;

/// <summary>
/// A stored scanning credential (tsysCredentials) as the scanners try it on an asset.
/// </summary>
public interface ICredential
{
    int Id { get; }
    string DisplayName { get; }
    CredentialType Type { get; }
    string Username { get; }
    SecureString Password { get; }
    SshCredentialSubType SshSubType { get; }
    SecureString SSHKey { get; }

    /// <summary>
    /// SNMPv3: the privacy password, and the security flags and context of the user.
    /// </summary>
    SecureString Password2 { get; }
    byte Flags { get; }
    string Context { get; }
}

/// <summary>
/// The kinds of credential the scanners use; a family groups the kinds that one way of scanning tries.
/// </summary>
public enum CredentialType
{
    Windows, ActiveDirectory, Snmp, Snmpv3, Ssh, SshKeyfile, UnixPassword, VMwareEsxi, VMwareVCenter, XendCredential
}

/// <summary>
/// The ways of scanning that credentials are tried for; WMI is the Windows family.
/// </summary>
public enum CredentialFamily
{
    Windows, WMI = Windows, ActiveDirectory, Active_Directory = ActiveDirectory, ScanADsi = ActiveDirectory, Snmp, Ssh, Vmware
}

public enum SshCredentialSubType
{
    Password, SshKey
}
