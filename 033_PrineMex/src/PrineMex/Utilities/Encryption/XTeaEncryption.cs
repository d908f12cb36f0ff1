using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace PrineMex.Utilities.Encryption;

/// <summary>
/// Stored secrets under the XTEA block cipher (64-bit blocks, 128-bit key, 32 cycles), chained
/// (CBC) from a random first block: the text is its UTF-8 bytes after a 4-byte length, padded with
/// zeros to whole blocks, and the result is Base64 of that first block and the cipher blocks.
/// The static key is the one every installation of this build shares (the product's own is not
/// part of this source), so secrets stored with it by one service or console are read by another;
/// a key of this installation is kept in a file by <see cref="CredentialEncryptionManager"/>.
/// </summary>
public class XTeaEncryption : IPasswordEncoder
{
    private const uint Delta = 0x9E3779B9;
    private static readonly uint[] StaticKey = { 0x52616C76, 0x6F726978, 0x50726E4D, 0x65785354 };
    private static readonly XTeaEncryption Static = new XTeaEncryption(true);
    private readonly uint[] key;

    public XTeaEncryption(bool useStaticKey)
    {
        if (!useStaticKey) throw new ArgumentException("Give the key of this installation.", nameof(useStaticKey));
        key = StaticKey;
    }

    /// <param name="key">16 bytes.</param>
    public XTeaEncryption(byte[] key)
    {
        if (key == null || key.Length != 16) throw new ArgumentException("An XTEA key has 16 bytes.", nameof(key));
        this.key = Enumerable.Range(0, 4).Select(i => BitConverter.ToUInt32(key, i * 4)).ToArray();
        KeyHash = HashOf(key);
    }

    /// <summary>
    /// The hash recorded beside the secrets this key stores; null for the static key.
    /// </summary>
    public int? KeyHash { get; }

    public static int HashOf(byte[] key) => (int)FnvHasher.ComputeHash(Convert.ToBase64String(key));

    public string EncodePassword(string password)
    {
        if (string.IsNullOrEmpty(password)) return password;
        byte[] text = Encoding.UTF8.GetBytes(password);
        var plain = new byte[(text.Length + 4 + 7) / 8 * 8];
        BitConverter.GetBytes(text.Length).CopyTo(plain, 0);
        text.CopyTo(plain, 4);
        var output = new byte[plain.Length + 8];
        using (var random = RandomNumberGenerator.Create()) random.GetBytes(output, 0, 8);
        for (var i = 0; i < plain.Length; i += 8)
        {
            for (var j = 0; j < 8; j++) output[i + 8 + j] = (byte)(plain[i + j] ^ output[i + j]);
            Block(output, i + 8, true);
        }

        return Convert.ToBase64String(output);
    }

    public string DecodePassword(string encoded)
    {
        if (string.IsNullOrEmpty(encoded)) return encoded;
        byte[] input = Convert.FromBase64String(encoded);
        if (input.Length < 16 || input.Length % 8 != 0) throw new CryptographicException("Not a stored secret.");
        var plain = new byte[input.Length - 8];
        for (var i = 0; i < plain.Length; i += 8)
        {
            Array.Copy(input, i + 8, plain, i, 8);
            Block(plain, i, false);
            for (var j = 0; j < 8; j++) plain[i + j] ^= input[i + j];
        }

        int length = BitConverter.ToInt32(plain, 0);
        if (length < 0 || length > plain.Length - 4) throw new CryptographicException("The secret was stored with another key.");
        return Encoding.UTF8.GetString(plain, 4, length);
    }

    public string DecodePassword(string encoded, int? keyHash)
    {
        if (keyHash == KeyHash) return DecodePassword(encoded);
        if (keyHash == null) return Static.DecodePassword(encoded);
        throw new CryptographicException($"The secret was stored with another key (hash {keyHash}).");
    }

    private void Block(byte[] data, int offset, bool encrypt)
    {
        uint v0 = BitConverter.ToUInt32(data, offset), v1 = BitConverter.ToUInt32(data, offset + 4);
        unchecked
        {
            if (encrypt)
            {
                for (uint i = 0, sum = 0; i < 32; i++)
                {
                    v0 += ((v1 << 4) ^ (v1 >> 5)) + v1 ^ sum + key[sum & 3];
                    sum += Delta;
                    v1 += ((v0 << 4) ^ (v0 >> 5)) + v0 ^ sum + key[(sum >> 11) & 3];
                }
            }
            else
            {
                for (uint i = 0, sum = Delta * 32; i < 32; i++)
                {
                    v1 -= ((v0 << 4) ^ (v0 >> 5)) + v0 ^ sum + key[(sum >> 11) & 3];
                    sum -= Delta;
                    v0 -= ((v1 << 4) ^ (v1 >> 5)) + v1 ^ sum + key[sum & 3];
                }
            }
        }

        BitConverter.GetBytes(v0).CopyTo(data, offset);
        BitConverter.GetBytes(v1).CopyTo(data, offset + 4);
    }
}

/// <summary>
/// The service's encoders. With a key file (UseFileEncryption, forced on for a single scanning
/// server) stored credentials are encoded with this installation's own key, read from the file
/// beside the program and made there when missing; without one they stay under the static key.
/// </summary>
public class CredentialEncryptionManager : ICredentialEncryptionManager
{
    public CredentialEncryptionManager(bool useFile, string keyFile = null)
    {
        StaticKeyEncryption = new XTeaEncryption(true);
        if (!useFile)
        {
            CredentialEncryption = StaticKeyEncryption;
            return;
        }

        keyFile ??= Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Credentials.key");
        if (!File.Exists(keyFile))
        {
            var key = new byte[16];
            using (var random = RandomNumberGenerator.Create()) random.GetBytes(key);
            File.WriteAllBytes(keyFile, key);
        }

        var encryption = new XTeaEncryption(File.ReadAllBytes(keyFile));
        CredentialEncryption = encryption;
        CredentialEncryptionHash = encryption.KeyHash;
    }

    public IPasswordEncoder StaticKeyEncryption { get; }

    public IPasswordEncoder CredentialEncryption { get; }

    public int? CredentialEncryptionHash { get; }
}
