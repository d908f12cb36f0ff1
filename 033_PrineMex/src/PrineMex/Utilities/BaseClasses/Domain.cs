using System.Security;
using PrineMex.Utilities.Credentials;

namespace PrineMex.Utilities.BaseClasses;

/// <summary>
/// An Active Directory domain being scanned: its names, the credentials to try on it, and the
/// one in use.
/// </summary>
public class Domain
{
    public string NetbiosName { get; set; }
    public string DnsName { get; set; }
    public string ADSIName { get; set; }
    public string Username { get; set; }
    public SecureString Password { get; set; }
    public KeyRing credentials { get; set; } = new KeyRing();
}
