using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace PrineMex.Utilities.Xml;

public static class XmlUtils
{
    /// <summary>
    /// The text without the characters XML 1.0 does not allow (control characters other than tab and line breaks,
    /// lone surrogates).
    /// </summary>
    public static string CleanInvalidXmlChars(string text)
    {
        if (string.IsNullOrEmpty(text)) return text;
        var clean = new StringBuilder(text.Length);
        for (var i = 0; i < text.Length; i++)
        {
            var c = text[i];
            if (char.IsHighSurrogate(c) && i + 1 < text.Length && char.IsLowSurrogate(text[i + 1]))
            {
                clean.Append(c).Append(text[++i]);
            }
            else if (c == '\t' || c == '\n' || c == '\r' || c >= 0x20 && c <= 0xD7FF || c >= 0xE000 && c <= 0xFFFD)
            {
                clean.Append(c);
            }
        }

        return clean.ToString();
    }

    private static readonly ConcurrentDictionary<(Type, string), XmlSerializer> Serializers = new ConcurrentDictionary<(Type, string), XmlSerializer>();

    /// <summary>
    /// The object that the node's XML serializes (the node's name is the root's).
    /// </summary>
    public static T DeserializeXml<T>(XmlNode node)
    {
        // A serializer made with a root attribute is not cached by the framework, and each makes an assembly of its own.
        var serializer = Serializers.GetOrAdd((typeof(T), node.Name), key => new XmlSerializer(key.Item1, new XmlRootAttribute(key.Item2)));
        using (var reader = new StringReader(node.OuterXml))
        {
            return (T)serializer.Deserialize(reader);
        }
    }

    /// <summary>
    /// The items of the scan file's sections of a name: each element under the section, its fields by element
    /// name, each value in the field's first attribute (as the push scan reads the other sections).
    /// </summary>
    public static IEnumerable<Dictionary<string, string>> SectionItems(XmlDocument document, string section) =>
        (document.GetElementsByTagName("Details").Cast<XmlNode>().FirstOrDefault()?.ChildNodes.Cast<XmlNode>() ?? Enumerable.Empty<XmlNode>())
        .Where(s => string.Equals(s.Name, section, StringComparison.OrdinalIgnoreCase))
        .SelectMany(s => s.ChildNodes.Cast<XmlNode>())
        .Select(item => item.ChildNodes.Cast<XmlNode>().Where(f => f.Attributes?.Count > 0)
            .GroupBy(f => f.Name, StringComparer.OrdinalIgnoreCase)
            .ToDictionary(g => g.Key, g => g.First().Attributes[0].InnerText.Trim(), StringComparer.OrdinalIgnoreCase));
}
