using System.Security.Cryptography;
using System.Text;

namespace PrineMex.Utilities.Hashing;

/// <summary>
/// The SHA-1 of a text (its UTF-8 bytes) as 40 hex digits, by which the scanners store texts once.
/// </summary>
public class Sha1Hasher
{
    private readonly SHA1 sha1 = SHA1.Create();

    public string GetSHA1(string text)
    {
        lock (sha1)
        {
            var hash = sha1.ComputeHash(Encoding.UTF8.GetBytes(text ?? ""));
            var hex = new StringBuilder(40);
            foreach (var b in hash) hex.Append(b.ToString("x2"));
            return hex.ToString();
        }
    }
}
