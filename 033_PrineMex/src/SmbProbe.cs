using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using PrineMex.Nbtstat;

/// <summary>
/// What a Windows host's file sharing tells of it without a login: its NetBIOS names (a node status request), and
/// the system and LAN manager its SMB1 server names in an anonymous session setup (TCP 445). A host that does not
/// answer gives nothing.
/// </summary>
internal static class SmbProbe
{
    public static Dictionary<string, string> GetNetBiosInformation(IPAddress address)
    {
        var info = NbtstatProbe.NetbiosProbe(address);
        var result = new Dictionary<string, string>();
        if (!string.IsNullOrWhiteSpace(info?.ComputerName)) result["ComputerName"] = info.ComputerName;
        if (!string.IsNullOrWhiteSpace(info?.DomainName)) result["Domain"] = info.DomainName;
        return result;
    }

    public static Dictionary<string, string> GetSmbOsInformation(IPAddress address, string name)
    {
        var result = new Dictionary<string, string>();
        try
        {
            using (var tcp = new TcpClient())
            {
                if (!tcp.ConnectAsync(address, 445).Wait(3000)) return result;
                var stream = tcp.GetStream();
                stream.ReadTimeout = 3000;
                var negotiate = Exchange(stream, Packet(0x72, new byte[0], Encoding.ASCII.GetBytes("\u0002NT LM 0.12\0")));
                if (negotiate == null || negotiate.Length < 37 + 17 || negotiate[32] != 17) return result;
                var sessionKey = BitConverter.ToUInt32(negotiate, 33 + 15);
                var words = new List<byte> { 0xFF, 0, 0, 0 };
                words.AddRange(BitConverter.GetBytes((ushort)4356));
                words.AddRange(BitConverter.GetBytes((ushort)1));
                words.AddRange(BitConverter.GetBytes((ushort)0));
                words.AddRange(BitConverter.GetBytes(sessionKey));
                words.AddRange(new byte[12]);
                var setup = Exchange(stream, Packet(0x73, words.ToArray(), Encoding.ASCII.GetBytes("\0\0Unix\0Samba\0")));
                if (setup == null || setup.Length < 35) return result;
                var byteStart = 33 + setup[32] * 2 + 2;
                var texts = Encoding.ASCII.GetString(setup, byteStart, setup.Length - byteStart).Split('\0');
                if (texts.Length > 0 && texts[0].Length > 0) result["NativeOs"] = texts[0];
                if (texts.Length > 1 && texts[1].Length > 0) result["NativeLm"] = texts[1];
            }
        }
        catch (Exception ex) when (ex is SocketException || ex is System.IO.IOException || ex is AggregateException || ex is ArgumentException)
        {
        }

        return result;
    }

    /// <summary>
    /// An SMB1 request (no Unicode, no extended security) of the command, its parameter words and its bytes.
    /// </summary>
    private static byte[] Packet(byte command, byte[] words, byte[] bytes)
    {
        var smb = new List<byte> { 0xFF, (byte)'S', (byte)'M', (byte)'B', command, 0, 0, 0, 0, 0x18, 0x01, 0x00 };
        smb.AddRange(new byte[20]);
        smb.Add((byte)(words.Length / 2));
        smb.AddRange(words);
        smb.AddRange(BitConverter.GetBytes((ushort)bytes.Length));
        smb.AddRange(bytes);
        return new byte[] { 0, 0, (byte)(smb.Count >> 8), (byte)smb.Count }.Concat(smb).ToArray();
    }

    /// <summary>
    /// Sends the request and gives the SMB message of the answer (without its 4-byte header); null when it is none
    /// or an error.
    /// </summary>
    private static byte[] Exchange(NetworkStream stream, byte[] request)
    {
        stream.Write(request, 0, request.Length);
        var header = Read(stream, 4);
        var answer = Read(stream, header[1] << 16 | header[2] << 8 | header[3]);
        return answer.Length >= 33 && answer[0] == 0xFF && BitConverter.ToUInt32(answer, 5) == 0 ? answer : null;
    }

    private static byte[] Read(NetworkStream stream, int count)
    {
        var buffer = new byte[count];
        for (var read = 0; read < count;)
        {
            var got = stream.Read(buffer, read, count - read);
            if (got == 0) throw new System.IO.IOException("The SMB server closed the connection.");
            read += got;
        }

        return buffer;
    }
}
