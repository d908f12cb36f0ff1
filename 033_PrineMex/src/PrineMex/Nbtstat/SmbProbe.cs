using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using PrineMex.Logging;

namespace PrineMex.Nbtstat
{
    /// <summary>
    /// What a host's SMB server tells an anonymous client, before any login: its names from the NTLM
    /// challenge of an SMB2 session setup (TCP 445), and its operating system and LAN manager from
    /// an SMB1 session setup over a NetBIOS session (TCP 139). Empty when the host does not answer so.
    /// </summary>
    public static class SmbProbe
    {
        /// <summary>
        /// In milliseconds. It applies to the connect wait and to each socket send and receive.
        /// </summary>
        private const int Timeout = 3000;

        private static readonly byte[] NtlmSignature = Encoding.ASCII.GetBytes("NTLMSSP\0");

        /// <summary>
        /// ComputerName and Domain (NetBIOS), DnsComputerName and DnsDomain, from the server's NTLM
        /// challenge (its target information).
        /// </summary>
        public static Dictionary<string, string> GetNetBiosInformation(IPAddress address, int port = 445)
        {
            // Filled as entries are read, so an exception partway through still returns the names
            // found before it.
            var result = new Dictionary<string, string>();
            try
            {
                using (var client = Connect(address, port))
                {
                    var stream = client.GetStream();
                    // SMB2 negotiate with message id 0 and body size 36. The dialect count of 4
                    // must match the four dialects appended, and the client GUID is new on each
                    // call.
                    Send(stream, Smb2(0, 0, Le16(36), Le16(4), Le16(1), Le16(0), Le32(0), Guid.NewGuid().ToByteArray(), new byte[8],
                        Le16(0x0202), Le16(0x0210), Le16(0x0300), Le16(0x0302)));
                    // The reply is read only to stay in step with the framing; its content is not
                    // used.
                    Receive(stream);
                    // NTLM negotiate: Unicode, request target, sign, NTLM, always sign, extended session security, target info, 128, key exchange, 56.
                    var negotiate = Concat(NtlmSignature, Le32(1), Le32(0xE0888215), new byte[16]);
                    // SPNEGO token around the negotiate message. Der writes a one-byte length, so
                    // each piece must stay under 128 bytes; the negotiate is 8 + 4 + 4 + 16 = 32.
                    var spnego = Der(0x60, Concat(new byte[] { 6, 6, 0x2B, 6, 1, 5, 5, 2 }, Der(0xA0, Der(0x30, Concat(
                        Der(0xA0, Der(0x30, new byte[] { 6, 10, 0x2B, 6, 1, 4, 1, 0x82, 0x37, 2, 2, 10 })), Der(0xA2, Der(0x04, negotiate)))))));
                    // Session setup with message id 1. The blob offset 88 counts from the SMB2
                    // header: 64 header bytes plus the 24 fixed bytes of this request.
                    Send(stream, Smb2(1, 1, Le16(25), new byte[] { 0, 1 }, Le32(0), Le32(0), Le16(88), Le16(spnego.Length), new byte[8], spnego));
                    var answer = Receive(stream);
                    var c = IndexOf(answer, NtlmSignature);
                    // Anything but an NTLM challenge (message type 2) yields no names.
                    if (c < 0 || BitConverter.ToInt32(answer, c + 8) != 2) return result;
                    // Target info has a 16-bit length at +40 and a 32-bit offset at +44, both
                    // counted from the signature.
                    int infoLength = BitConverter.ToUInt16(answer, c + 40), info = c + BitConverter.ToInt32(answer, c + 44);
                    var names = new[] { null, "ComputerName", "Domain", "DnsComputerName", "DnsDomain" };
                    // Walks id, length and value entries, stopping at id 0 or at the end of the
                    // target info. Values are UTF-16, and ids of 5 and up are skipped. A length
                    // that runs past the buffer makes GetString throw, which ends the walk.
                    for (var p = info; p + 4 <= Math.Min(answer.Length, info + infoLength);)
                    {
                        int id = BitConverter.ToUInt16(answer, p), length = BitConverter.ToUInt16(answer, p + 2);
                        if (id == 0) break;
                        if (id < names.Length) result[names[id]] = Encoding.Unicode.GetString(answer, p + 4, length);
                        p += 4 + length;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.DBG(ex, "SMB2 session setup with " + address);
            }

            return result;
        }

        /// <summary>
        /// NativeOs and NativeLm, as the server names them in its answer to an anonymous SMB1 session
        /// setup (NT LM 0.12), over a NetBIOS session to the name given (else *SMBSERVER).
        /// </summary>
        public static Dictionary<string, string> GetSmbOsInformation(IPAddress address, string name, int port = 139)
        {
            var result = new Dictionary<string, string>();
            try
            {
                using (var client = Connect(address, port))
                {
                    var stream = client.GetStream();
                    // Only the first label of a DNS name is kept, upper-cased. NetbiosName then
                    // cuts it to 15 characters.
                    var called = string.IsNullOrWhiteSpace(name) ? "*SMBSERVER" : name.Split('.')[0].ToUpperInvariant();
                    // NetBIOS session request of type 0x81. Its length is 68 = two encoded names
                    // of 34 bytes each.
                    var request = Concat(new byte[] { 0x81, 0, 0, 68 }, NetbiosName(called, 0x20), NetbiosName("SCANNER", 0));
                    stream.Write(request, 0, request.Length);
                    // Reads only the 4-byte header. Anything but a positive response (0x82) ends
                    // the probe.
                    if (ReadExactly(stream, 4)[0] != 0x82) return result;
                    // SMB1 negotiate offering the one dialect. The reply is read only to stay in
                    // step.
                    Send(stream, Smb1(0x72, new byte[0], Concat(new byte[] { 2 }, Encoding.ASCII.GetBytes("NT LM 0.12\0"))));
                    Receive(stream);
                    // Session setup AndX, no further command, anonymous (empty passwords and names), Unicode and NT status.
                    var words = Concat(new byte[] { 0xFF, 0 }, Le16(0), Le16(0xFFFF), Le16(2), Le16(0), Le32(0), Le16(0), Le16(0), Le32(0), Le32(0x44));
                    // 13 words (26 bytes). The nine zero bytes are the byte part, holding the
                    // empty strings.
                    Send(stream, Smb1(0x73, words, new byte[9]));
                    var answer = Receive(stream);
                    // Needs a zero status (offset 5) and at least 3 words. The word count sits at
                    // offset 32, right after the 32-byte header.
                    if (answer.Length < 36 || BitConverter.ToUInt32(answer, 5) != 0 || answer[32] < 3) return result;
                    // Strings start after the count byte, the words and the 2-byte byte count.
                    // With 4 words that is 33 + 8 + 2 = 43.
                    var bytes = 33 + answer[32] * 2 + 2;
                    var unicode = (BitConverter.ToUInt16(answer, 10) & 0x8000) != 0;
                    // With 4 words, the fourth word is the security blob length, and the blob is
                    // skipped too.
                    if (answer[32] == 4) bytes += BitConverter.ToUInt16(answer, 33 + 6);
                    // Unicode strings start on an even offset, so a pad byte may come first.
                    if (unicode && bytes % 2 == 1) bytes++;
                    var strings = (unicode ? Encoding.Unicode : Encoding.ASCII).GetString(answer, bytes, answer.Length - bytes).Split('\0');
                    if (strings.Length > 0) result["NativeOs"] = strings[0];
                    if (strings.Length > 1) result["NativeLm"] = strings[1];
                }
            }
            catch (Exception ex)
            {
                Logger.DBG(ex, "SMB1 session setup with " + address);
            }

            return result;
        }

        private static TcpClient Connect(IPAddress address, int port)
        {
            // These timeouts make a blocked Read or Write throw an IOException after 3 seconds.
            var client = new TcpClient(address.AddressFamily) { ReceiveTimeout = Timeout, SendTimeout = Timeout };
            // A connect that does not finish in time is disposed and thrown as TimeoutException.
            // The caller logs it and returns an empty result.
            if (!client.ConnectAsync(address, port).Wait(Timeout))
            {
                client.Dispose();
                throw new TimeoutException($"No connection to {address}:{port}");
            }

            return client;
        }

        /// <summary>
        /// The header is 64 bytes: 4+2+2+4+2+2+4+4+8+4+4+8+16. One credit is asked for, and the
        /// session id and signature stay zero.
        /// </summary>
        private static byte[] Smb2(ushort command, ulong messageId, params byte[][] body) =>
            Concat(new byte[] { 0xFE, (byte)'S', (byte)'M', (byte)'B' }, Le16(64), Le16(0), Le32(0), Le16(command), Le16(1), Le32(0), Le32(0),
                BitConverter.GetBytes(messageId), Le32(0xFEFF), Le32(0), new byte[8], new byte[16], Concat(body));

        /// <summary>
        /// The header is 32 bytes before the word count byte, and the process id is cut to 16 bits.
        /// The word count is words.Length / 2, so words must have an even length.
        /// </summary>
        private static byte[] Smb1(byte command, byte[] words, byte[] bytes) =>
            Concat(new byte[] { 0xFF, (byte)'S', (byte)'M', (byte)'B', command }, Le32(0), new byte[] { 0x18 }, Le16(0xC001), new byte[12], Le16(0xFFFF),
                Le16((ushort)System.Diagnostics.Process.GetCurrentProcess().Id), Le16(0), Le16(1), new[] { (byte)(words.Length / 2) }, words, Le16(bytes.Length), bytes);

        // A NetBIOS name in its first-level encoding (RFC 1001), 15 characters and the type.
        private static byte[] NetbiosName(string name, byte type)
        {
            // 15 characters, padded or cut, plus the type byte make 16 bytes. Each byte splits
            // into two nibbles added to 'A', giving 32 letters; for example, 'S' (0x53) gives
            // "FD".
            var raw = Encoding.ASCII.GetBytes(name.PadRight(15).Substring(0, 15) + (char)type);
            // With the length byte 32 and a closing zero, the name is 34 bytes.
            return Concat(new byte[] { 32 }, raw.SelectMany(b => new[] { (byte)('A' + (b >> 4)), (byte)('A' + (b & 15)) }).ToArray(), new byte[] { 0 });
        }

        private static void Send(Stream stream, byte[] message)
        {
            // A zero byte, then the length in 24 bits, high byte first. For example, 300 bytes
            // gives 00 00 01 2C. The length must fit in 24 bits.
            var framed = Concat(new byte[] { 0, (byte)(message.Length >> 16), (byte)(message.Length >> 8), (byte)message.Length }, message);
            stream.Write(framed, 0, framed.Length);
        }

        private static byte[] Receive(Stream stream)
        {
            var header = ReadExactly(stream, 4);
            // Reads exactly the payload length the header gives. The first header byte is not
            // looked at.
            return ReadExactly(stream, (header[1] << 16) | (header[2] << 8) | header[3]);
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            var buffer = new byte[count];
            // Read may return fewer bytes than asked. A zero read means the peer closed, and it
            // throws.
            for (int read = 0, n; read < count; read += n)
                if ((n = stream.Read(buffer, read, count - read)) == 0) throw new EndOfStreamException();
            return buffer;
        }

        /// <summary>
        /// Short-form DER: the length is one byte, so the content must be under 128 bytes.
        /// </summary>
        private static byte[] Der(byte tag, byte[] content) => Concat(new[] { tag, (byte)content.Length }, content);

        /// <summary>
        /// The value is cut to 16 bits.
        /// </summary>
        private static byte[] Le16(int value) => BitConverter.GetBytes((ushort)value);

        private static byte[] Le32(uint value) => BitConverter.GetBytes(value);

        private static byte[] Concat(params byte[][] parts) => parts.SelectMany(p => p).ToArray();

        private static int IndexOf(byte[] data, byte[] pattern)
        {
            // Returns the first match, or -1.
            for (var i = 0; i + pattern.Length <= data.Length; i++)
                if (!pattern.Where((b, j) => data[i + j] != b).Any()) return i;
            return -1;
        }
    }
}
