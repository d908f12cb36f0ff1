using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace PrineMex.Utilities.Encryption;

public interface IDataEncryption
{
    string Encrypt(string plaintext);

    string Decrypt(string encrypted);
}

/// <summary>
/// AES-256 of texts (Unicode, given back as Base64) under the default key, with the key's first 16 bytes reversed
/// as the IV, as the log gatherer encrypts. The product's own default key is not in the source: a key is made per
/// run, so what is encrypted with it (values written to the log) cannot be read back after the run.
/// </summary>
public sealed class DataEncryption : IDataEncryption
{
    private static readonly byte[] DefaultKey = Encoding.Unicode.GetBytes(Guid.NewGuid().ToString("N"));

    public string Encrypt(string plaintext) => Convert.ToBase64String(Transform(Encoding.Unicode.GetBytes(plaintext), true));

    public string Decrypt(string encrypted) => Encoding.Unicode.GetString(Transform(Convert.FromBase64String(encrypted), false));

    private static byte[] Transform(byte[] data, bool encrypt)
    {
        using (var aes = Aes.Create())
        {
            aes.Key = DefaultKey.Take(32).ToArray();
            aes.IV = DefaultKey.Take(16).Reverse().ToArray();
            using (var transform = encrypt ? aes.CreateEncryptor() : aes.CreateDecryptor())
            {
                return transform.TransformFinalBlock(data, 0, data.Length);
            }
        }
    }
}
