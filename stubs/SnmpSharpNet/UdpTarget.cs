// Stand-in for the SnmpSharpNet library: SNMP v3 with the user-based security model (RFC 3414; AES as RFC 3826) over UDP to the agent's port 161.
using System;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Threading;

namespace SnmpSharpNet
{
    public enum AuthenticationDigests
    {
        None,
        MD5,
        SHA1,
    }

    public enum PrivacyProtocols
    {
        None,
        DES,
        AES128,
        AES192,
        AES256,
        TripleDES,
    }

    /// <summary>
    /// A v3 user's settings, and the agent's engine (id, boots and time) that discovery learns
    /// </summary>
    public class SecureAgentParameters
    {
        private int time;
        private DateTime timeSet = DateTime.UtcNow;

        public OctetString SecurityName { get; } = new OctetString();

        public AuthenticationDigests Authentication { get; set; }

        public OctetString AuthenticationSecret { get; } = new OctetString();

        public PrivacyProtocols Privacy { get; set; }

        public OctetString PrivacySecret { get; } = new OctetString();

        public OctetString ContextName { get; } = new OctetString();

        internal byte[] EngineId { get; set; } = new byte[0];

        internal int Boots { get; set; }

        internal int Time
        {
            get => time + (int)(DateTime.UtcNow - timeSet).TotalSeconds;
            set
            {
                time = value;
                timeSet = DateTime.UtcNow;
            }
        }
    }

    public class SnmpV3Packet
    {
        public Pdu Pdu { get; internal set; }
    }

    public static class SNMPV3ReportError
    {
        private static readonly string[] Names =
        {
            "unsupported security level", "not in time window", "unknown user name", "unknown engine id", "wrong digest", "decryption error",
        };

        /// <summary>
        /// What the agent's report says went wrong, from its usmStats counter
        /// </summary>
        public static string TranslateError(SnmpV3Packet packet)
        {
            var vb = packet.Pdu.VbList[0];
            var i = Array.IndexOf(Enumerable.Range(1, 6).Select(n => $"1.3.6.1.6.3.15.1.1.{n}.0").ToArray(), vb?.Oid.ToString());
            return i < 0 ? "report " + vb : Names[i];
        }
    }

    public class UdpTarget : IDisposable
    {
        private static long salt = DateTime.UtcNow.Ticks;
        private readonly IPAddress peer;

        public UdpTarget(IPAddress peer) => this.peer = peer;

        /// <summary>
        /// How long a request waits for its answer, in milliseconds; a request is sent once
        /// </summary>
        public int Timeout { get; set; } = 2000;

        /// <summary>
        /// Learns the agent's engine id, boots and time, then checks the user's settings with an empty Get at the user's
        /// security level: true when the agent answers it, or reports only that the time was out of its window
        /// </summary>
        public bool Discovery(SecureAgentParameters param)
        {
            param.EngineId = new byte[0];
            Send(new Pdu(), param, false, false);
            if (param.EngineId.Length == 0)
            {
                return false;
            }

            var pdu = Request(new Pdu(), param).Pdu;
            return pdu.Type == PduType.Response || pdu.VbList[0]?.Oid.ToString() == "1.3.6.1.6.3.15.1.1.2.0";
        }

        /// <summary>
        /// Sends pdu at the user's security level; the answer, or the agent's report
        /// </summary>
        public SnmpV3Packet Request(Pdu pdu, SecureAgentParameters param)
        {
            var auth = param.Authentication != AuthenticationDigests.None;
            return Send(pdu, param, auth, auth && param.Privacy != PrivacyProtocols.None);
        }

        public void Dispose()
        {
        }

        private SnmpV3Packet Send(Pdu pdu, SecureAgentParameters p, bool auth, bool priv)
        {
            byte[] engine = p.EngineId, privParams = new byte[0];
            int boots = p.Boots, time = p.Time;
            var scoped = Ber.Tlv(0x30, Ber.Str(engine), Ber.Str(p.ContextName.B), pdu.Encode());
            if (priv)
            {
                var n = BitConverter.GetBytes(Interlocked.Increment(ref salt)).Reverse();
                privParams = (p.Privacy == PrivacyProtocols.DES ? Be(boots).Concat(n.Skip(4)) : n).ToArray();
                scoped = Ber.Str(Crypt(true, p, engine, boots, time, privParams, scoped));
            }

            var msg = Ber.Tlv(0x30, Ber.Int(3),
                Ber.Tlv(0x30, Ber.Int(Ber.Id()), Ber.Int(65507), Ber.Str(new[] { (byte)((auth ? 1 : 0) | (priv ? 2 : 0) | 4) }), Ber.Int(3)),
                Ber.Str(Ber.Tlv(0x30, Ber.Str(engine), Ber.Int(boots), Ber.Int(time), Ber.Str(p.SecurityName.B), Ber.Str(new byte[auth ? 12 : 0]), Ber.Str(privParams))),
                scoped);
            if (auth)
            {
                // The digest goes where its 12 zero bytes stand, computed over the whole message with them in place.
                var at = Enumerable.Range(0, msg.Length - 14).First(i => msg[i] == 4 && msg[i + 1] == 12 && msg.Skip(i + 2).Take(12).All(b => b == 0)) + 2;
                using (var hmac = p.Authentication == AuthenticationDigests.MD5 ? (HMAC)new HMACMD5(Key(p, p.AuthenticationSecret, engine)) : new HMACSHA1(Key(p, p.AuthenticationSecret, engine)))
                {
                    Array.Copy(hmac.ComputeHash(msg), 0, msg, at, 12);
                }
            }

            var answer = Ber.Seq(Ber.Read(SimpleSnmp.Exchange(peer, Timeout, msg)).C);
            var usm = Ber.Seq(Ber.Read(answer[2].C).C);
            if (usm[0].C.Length > 0)
            {
                p.EngineId = usm[0].C;
                p.Boots = (int)Ber.Num(usm[1].C);
                p.Time = (int)Ber.Num(usm[2].C);
            }

            var sp = answer[3];
            if (sp.Tag == 4)
            {
                sp = Ber.Read(Crypt(false, p, usm[0].C, (int)Ber.Num(usm[1].C), (int)Ber.Num(usm[2].C), usm[5].C, sp.C));
            }

            return new SnmpV3Packet { Pdu = Pdu.Decode(Ber.Seq(sp.C)[2]) };
        }

        private static byte[] Be(int v) => BitConverter.GetBytes(v).Reverse().ToArray();

        private static HashAlgorithm Hash(SecureAgentParameters p) => p.Authentication == AuthenticationDigests.MD5 ? (HashAlgorithm)MD5.Create() : SHA1.Create();

        /// <summary>
        /// The user's key for this engine: the password hashed over a megabyte of its repeats, then with the engine id
        /// </summary>
        private static byte[] Key(SecureAgentParameters p, OctetString password, byte[] engine)
        {
            var pw = password.B;
            var buf = new byte[1048576];
            for (var i = 0; pw.Length > 0 && i < buf.Length; i++)
            {
                buf[i] = pw[i % pw.Length];
            }

            using (var h = Hash(p))
            {
                var ku = h.ComputeHash(buf);
                return h.ComputeHash(ku.Concat(engine).Concat(ku).ToArray());
            }
        }

        /// <summary>
        /// Encrypts or decrypts a scoped PDU: DES in CBC mode, its IV the key's second half with the salt; AES in CFB mode,
        /// its IV the engine's boots and time with the salt. A key shorter than AES-192 or AES-256 needs is lengthened by its own hash.
        /// </summary>
        private static byte[] Crypt(bool encrypt, SecureAgentParameters p, byte[] engine, int boots, int time, byte[] salt, byte[] data)
        {
            var k = Key(p, p.PrivacySecret, engine);
            if (p.Privacy == PrivacyProtocols.DES)
            {
                using (var des = DES.Create())
                {
                    des.Padding = PaddingMode.None;
                    var iv = k.Skip(8).Take(8).Select((b, i) => (byte)(b ^ salt[i])).ToArray();
                    Array.Resize(ref data, (data.Length + 7) / 8 * 8);
                    var t = encrypt ? des.CreateEncryptor(k.Take(8).ToArray(), iv) : des.CreateDecryptor(k.Take(8).ToArray(), iv);
                    return t.TransformFinalBlock(data, 0, data.Length);
                }
            }

            if (p.Privacy == PrivacyProtocols.TripleDES)
            {
                throw new NotSupportedException("TripleDES privacy is not part of the SnmpSharpNet stand-in");
            }

            var size = p.Privacy == PrivacyProtocols.AES256 ? 32 : p.Privacy == PrivacyProtocols.AES192 ? 24 : 16;
            using (var h = Hash(p))
            {
                while (k.Length < size)
                {
                    k = k.Concat(h.ComputeHash(k)).ToArray();
                }
            }

            using (var aes = Aes.Create())
            {
                aes.Mode = CipherMode.ECB;
                aes.Padding = PaddingMode.None;
                var e = aes.CreateEncryptor(k.Take(size).ToArray(), null);
                var iv = Be(boots).Concat(Be(time)).Concat(salt).ToArray();
                var r = new byte[data.Length];
                for (var i = 0; i < data.Length; i += 16)
                {
                    var stream = e.TransformFinalBlock(iv, 0, 16);
                    for (var j = 0; j < 16 && i + j < data.Length; j++)
                    {
                        r[i + j] = (byte)(data[i + j] ^ stream[j]);
                    }

                    Array.Copy(encrypt ? r : data, i, iv, 0, Math.Min(16, data.Length - i));
                }

                return r;
            }
        }
    }
}
