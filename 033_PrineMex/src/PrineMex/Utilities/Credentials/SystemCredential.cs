using System.Security;

namespace PrineMex.Utilities.Credentials;

/// <summary>
/// A stored credential (tsysCredentials) as the credential manager gives it to the scanners.
/// </summary>
public class SystemCredential : ICredential
{
    public int Id { get; set; }
    public string DisplayName { get; set; }
    public CredentialType Type { get; set; }
    public string Username { get; set; }
    public SecureString Password { get; set; }
    public SshCredentialSubType SshSubType { get; set; }
    public SecureString SSHKey { get; set; }
    public SecureString Password2 { get; set; }
    public byte Flags { get; set; }
    public string Context { get; set; }

    public override string ToString() => DisplayName;
}
