using System.IO;
using System.IO.Compression;
using System.Text;

namespace PrineMex.Utilities.Zipping;

public static class ZippingUtils
{
    /// <summary>
    /// The text's UTF-8 bytes, gzipped, in a stream positioned at its start.
    /// </summary>
    public static MemoryStream GZipStringToMemoryStream(string text)
    {
        var output = new MemoryStream();
        // leaveOpen is true, so disposing the GZipStream writes the gzip trailer but keeps output
        // open for the caller.
        using (var gzip = new GZipStream(output, CompressionMode.Compress, true))
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text ?? string.Empty);
            gzip.Write(bytes, 0, bytes.Length);
        }

        // The stream is rewound so a reader starts at the gzip header, not at the end.
        output.Position = 0;
        return output;
    }

    /// <summary>
    /// The bytes gzipped, as the agents' files travel.
    /// </summary>
    public static byte[] Compress(this byte[] data)
    {
        if (data == null) return null;
        var output = new MemoryStream();
        using (var gzip = new GZipStream(output, CompressionMode.Compress, true))
        {
            gzip.Write(data, 0, data.Length);
        }

        // The bytes are read only after the gzip stream is disposed, because the trailer is
        // written then.
        return output.ToArray();
    }

    public static byte[] Decompress(this byte[] data)
    {
        using (var gzip = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
        using (var output = new MemoryStream())
        {
            gzip.CopyTo(output);
            return output.ToArray();
        }
    }
}
