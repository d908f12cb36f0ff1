using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace PrineMex.Utilities.Hashing;

/// <summary>
/// Looks a name (an order reference, a domain) up in a list of hashes without the list holding
/// the names: a hash is the SHA-256 of the trimmed, lower-case name, in lower-case hex.
/// </summary>
public static class Hash
{
    public static string Of(string value)
    {
        using (var sha = SHA256.Create())
        {
            return string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(value.Trim().ToLowerInvariant())).Select(b => b.ToString("x2")));
        }
    }

    public static bool ContainsHash(IEnumerable<string> hashes, string value) => !string.IsNullOrWhiteSpace(value) && hashes.Contains(Of(value));

    public static bool LicenseHashMatch(IEnumerable<string> hashes, string orderReference) => ContainsHash(hashes, orderReference);
}
