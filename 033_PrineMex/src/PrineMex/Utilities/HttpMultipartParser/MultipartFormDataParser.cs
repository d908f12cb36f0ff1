using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace PrineMex.Utilities.HttpMultipartParser;

/// <summary>
/// A form part with a value.
/// </summary>
public class ParameterPart
{
    public string Name { get; set; }
    public string Data { get; set; }
}

/// <summary>
/// A form part with a file (a filename in its Content-Disposition).
/// </summary>
public class FilePart
{
    public string Name { get; set; }
    public string FileName { get; set; }
    public MemoryStream Data { get; set; }
}

/// <summary>
/// A multipart/form-data body (RFC 7578), read whole from the stream: the boundary is its first
/// line; each part's name and filename come from its Content-Disposition, values as UTF-8.
/// </summary>
public class MultipartFormDataParser
{
    public MultipartFormDataParser(Stream stream)
    {
        var body = new MemoryStream();
        stream.CopyTo(body);
        var text = Encoding.GetEncoding("ISO-8859-1").GetString(body.ToArray());
        var boundary = text.Substring(0, Math.Max(text.IndexOf("\r\n", StringComparison.Ordinal), 0));
        if (!boundary.StartsWith("--")) throw new InvalidDataException("No multipart boundary");
        foreach (var part in text.Split(new[] { boundary }, StringSplitOptions.None).Skip(1).TakeWhile(p => !p.StartsWith("--")))
        {
            var split = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
            if (split < 0) continue;
            var headers = part.Substring(0, split);
            var content = Encoding.GetEncoding("ISO-8859-1").GetBytes(part.Substring(split + 4, Math.Max(part.Length - split - 6, 0)));
            string Attribute(string name) => Regex.Match(headers, "[; ]" + name + "=\"([^\"]*)\"", RegexOptions.IgnoreCase) is var m && m.Success ? m.Groups[1].Value : null;
            var partName = Attribute("name");
            if (Attribute("filename") is string fileName)
                Files.Add(new FilePart { Name = partName, FileName = fileName, Data = new MemoryStream(content) });
            else if (partName != null)
                Parameters[partName] = new ParameterPart { Name = partName, Data = Encoding.UTF8.GetString(content) };
        }
    }

    public Dictionary<string, ParameterPart> Parameters { get; } = new Dictionary<string, ParameterPart>();

    public List<FilePart> Files { get; } = new List<FilePart>();
}
