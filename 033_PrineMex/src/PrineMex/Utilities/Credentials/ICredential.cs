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
/// The numbers are tsysCredentials.Credtype's, as the service's own SQL names them (1 Windows, 2 SNMP,
/// 3 SSH, 4 VMware, 5 SNMPv3, 6 an SSH key); the kinds it does not number follow.
/// </summary>
public enum CredentialType
{
    Windows = 1, Snmp, Ssh, VMwareEsxi, Snmpv3, SshKeyfile, ActiveDirectory, UnixPassword, VMwareVCenter, XendCredential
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
