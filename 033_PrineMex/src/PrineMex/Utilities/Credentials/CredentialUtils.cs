using System.Net;

namespace PrineMex.Utilities.Credentials;

public static class CredentialUtils
{
    /// <summary>
    /// "DOMAIN\user", or the user name alone when the credential has no domain.
    /// </summary>
    public static string GetUsernameWithDomain(this NetworkCredential credential) =>
        credential == null ? null : string.IsNullOrEmpty(credential.Domain) ? credential.UserName : credential.Domain + "\\" + credential.UserName;
}
