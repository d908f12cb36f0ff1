using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace PrineMex.Utilities.Credentials;

/// <summary>
/// The credentials that apply to an asset or a domain, in the order they are to be tried.
/// </summary>
public class KeyRing : IEnumerable<ICredential>
{
    private readonly List<ICredential> credentials = new List<ICredential>();

    /// <summary>
    /// The family a kind of credential is tried in; none for a Citrix (XenServer) credential.
    /// </summary>
    public static CredentialFamily? FamilyOf(CredentialType type) => type switch
    {
        CredentialType.Windows => CredentialFamily.Windows,
        CredentialType.ActiveDirectory => CredentialFamily.ActiveDirectory,
        CredentialType.Snmp or CredentialType.Snmpv3 => CredentialFamily.Snmp,
        CredentialType.Ssh or CredentialType.SshKeyfile or CredentialType.UnixPassword => CredentialFamily.Ssh,
        CredentialType.VMwareEsxi or CredentialType.VMwareVCenter => CredentialFamily.Vmware,
        _ => null
    };

    public List<ICredential> Get(CredentialFamily family) => credentials.Where(c => FamilyOf(c.Type) == family).ToList();

    public List<ICredential> Get(CredentialType type) => credentials.Where(c => c.Type == type).ToList();

    public void Add(ICredential credential) => credentials.Add(credential);

    public void Add(IEnumerable<ICredential> items) => AddAll(items);

    public void AddAll(IEnumerable<ICredential> items)
    {
        foreach (var item in items ?? Enumerable.Empty<ICredential>()) Add(item);
    }

    public void ClearAll() => credentials.Clear();

    public IEnumerator<ICredential> GetEnumerator() => credentials.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    public override string ToString() => string.Join(", ", credentials);
}
