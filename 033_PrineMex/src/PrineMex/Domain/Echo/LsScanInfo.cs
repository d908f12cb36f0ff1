using System;
using System.IO;
using System.Xml;
using PrineMex.Domain.Enums;

namespace PrineMex.Domain.Echo;

/// <summary>
/// A scan file that an agent (LsAgent) or the push client sent: its data and what is known of its asset.
/// </summary>
public class LsScanInfo
{
    public string DecompressedData { get; set; }
    public bool FromLsAgent { get; set; }
    public LsAgentScanSource AgentScanSource { get; set; }

    /// <summary>
    /// The agent's key for its asset.
    /// </summary>
    public Guid AssetId { get; set; }

    public string AssetUnique { get; set; }
    public int AssetType { get; set; }
    public string LsAgentVersion { get; set; }
    public DateTime ScanDate { get; set; }

    /// <summary>
    /// The asset's unique key from the Windows scan file's header (RALVORIX/AssetUnique), as
    /// written there (XML-name-encoded); null when the file has none.
    /// </summary>
    public string GetComputerUniqueFromXml() => HeaderValue("AssetUnique");

    public string GetLsAgentVersionFromXml() => HeaderValue("LsAgentVersion");

    /// <summary>
    /// A header element holds its value in its first attribute; the file is read only up to it.
    /// </summary>
    private string HeaderValue(string element)
    {
        try
        {
            using var reader = XmlReader.Create(new StringReader(DecompressedData ?? ""), new XmlReaderSettings { CheckCharacters = false });
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element && reader.Name == element && reader.MoveToFirstAttribute()) return reader.Value.Trim();
            }
        }
        catch (XmlException)
        {
        }
        return null;
    }
}
