using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Ralvorix.GatherLogs.Encryption
{
    /// <summary>
    /// Class to Encrypt string with a specified key
    /// </summary>
    internal partial class DataEncryption
    {
        #region ClassVars

        private static readonly Encoding Unicode = Encoding.Unicode;

        private AesCryptoServiceProvider aes;

        private string key;
        #endregion

        #region Constructor

        /// <summary>
        /// Initialize the AES encryption with the default key
        /// </summary>
        public DataEncryption()
        {
            // The parameterless Init must run first, because the next call reads the key field,
            // which this constructor does not set itself.
            Init();
            Init(Unicode.GetBytes(key));
        }

        /// <summary>
        /// Initialize the AES encryption with a user key
        /// </summary>
        public DataEncryption(byte[] key)
        {
            Init(key);
        }
        #endregion

        #region Public methods

        /// <summary>
        /// This will give you the encryption result as a string, you also don't
        /// actually need to convert your plain text data to byte arrays
        /// </summary>
        public string Encrypt(string plaintext)
        {
            // The plaintext is encoded as UTF-16, two bytes per character, and the result is
            // base64. Decrypting must use the same encoding.
            return Convert.ToBase64String(Encrypt(Unicode.GetBytes(plaintext)));
        }

        /// <summary>
        /// This will give you the encryption result as a byte array
        /// </summary>
        public byte[] Encrypt(byte[] plaintext)
        {
            // A new encryptor is made per call, so one instance can encrypt many values in turn.
            using (var encryptor = aes.CreateEncryptor(aes.Key, aes.IV))
            using (var memoryStream = new MemoryStream())
            using (var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
            {
                cryptoStream.Write(plaintext, 0, plaintext.Length);
                // FlushFinalBlock writes the last padded block. Without it, ToArray would return
                // truncated ciphertext.
                cryptoStream.FlushFinalBlock();

                return memoryStream.ToArray();
            }
        }

        public void Dispose()
        {
            this.aes?.Dispose();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Use the a user key to initialize all the required fields
        /// </summary>
        private void Init(byte[] key)
        {
            // Fewer than 32 bytes throws. Longer keys are accepted, but only the first 32 bytes
            // are used. With UTF-16, a 16-character string gives exactly 32 bytes.
            if (key.Length < 32)
                throw new ArgumentException(
                    "Strong encryption key must be 256-bit or more!", "key");

            aes = new AesCryptoServiceProvider
            {
                BlockSize = 128,        /* 128-bit block size per AES specification */
                KeySize = 256,          /* 256-bit key size */
                Key = key.Take(32).ToArray(), /* our 256 bit key is the first 32 bytes */
                IV = key.Take(16).Reverse().ToArray(), /* our IV is the first 16 bytes reversed */
                Padding = PaddingMode.PKCS7     /* recommended padding mode by MSDN */
            };
        }
        #endregion
    }
}
