using System.IO;
using Newtonsoft.Json;
using PrineMex.Domain.AutoUpdater;
using PrineMex.Utilities.Encryption;

namespace PrineMex.Utilities.JSON;

public static class JsonHelper
{
    /// <summary>
    /// The result an auto-update left in its file: JSON encrypted as DataEncryption encrypts.
    /// </summary>
    public static AutoUpdateResult ReadEncryptedJsonContentFromFile(string filePath) =>
        JsonConvert.DeserializeObject<AutoUpdateResult>(new DataEncryption().Decrypt(File.ReadAllText(filePath)));
}
