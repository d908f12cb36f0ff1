// Stand-in for the SnmpSharpNet library: the SNMP value types and their BER encoding.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SnmpSharpNet
{
    /// <summary>
    /// A value of a variable binding, as the agent sent it
    /// </summary>
    public abstract class AsnType
    {
    }

    public class Integer32 : AsnType
    {
        internal int V;

        public static explicit operator int(Integer32 value) => value.V;

        public override string ToString() => V.ToString();
    }

    public class Counter32 : AsnType
    {
        internal uint V;

        public override string ToString() => V.ToString();
    }

    public class Gauge32 : AsnType
    {
        internal uint V;

        public override string ToString() => V.ToString();
    }

    public class Counter64 : AsnType
    {
        internal ulong V;

        public override string ToString() => V.ToString();
    }

    /// <summary>
    /// Hundredths of a second, as the agent counts them
    /// </summary>
    public class TimeTicks : AsnType
    {
        internal uint V;

        public long Milliseconds => V * 10L;

        public override string ToString() => V.ToString();
    }

    public class IpAddress : AsnType
    {
        internal byte[] B;

        public override string ToString() => string.Join(".", B);
    }

    /// <summary>
    /// Bytes; shown as text when they are text (trailing NULs allowed), else as hex bytes split by spaces ("00 1A 2B")
    /// </summary>
    public class OctetString : AsnType
    {
        private static readonly Encoding Utf8 = new UTF8Encoding(false, true);
        internal byte[] B = new byte[0];

        public void Set(string value) => B = Encoding.UTF8.GetBytes(value ?? string.Empty);

        public override string ToString()
        {
            try
            {
                var s = Utf8.GetString(B);
                var t = s.TrimEnd('\0');
                if (t.Length > 0 && !t.Any(c => char.IsControl(c) && c != '\t' && c != '\r' && c != '\n'))
                {
                    return s;
                }
            }
            catch (ArgumentException)
            {
            }

            return BitConverter.ToString(B).Replace('-', ' ');
        }
    }

    /// <summary>
    /// An empty value; the exceptions of SNMP v2c and v3 (no such object or instance, end of the MIB) are kinds of it
    /// </summary>
    public class Null : AsnType
    {
        public override string ToString() => "Null";
    }

    public class NoSuchObject : Null
    {
    }

    public class NoSuchInstance : Null
    {
    }

    public class EndOfMibView : Null
    {
    }

    /// <summary>
    /// An object identifier: its arcs, written "1.3.6.1.2.1.1.5.0" (a leading dot is allowed)
    /// </summary>
    public class Oid : AsnType, IEnumerable<uint>
    {
        private readonly uint[] arcs;

        public Oid(string oid) => arcs = (oid ?? string.Empty).Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries).Select(uint.Parse).ToArray();

        internal Oid(uint[] arcs) => this.arcs = arcs;

        public int Length => arcs.Length;

        public uint[] ToArray() => (uint[])arcs.Clone();

        public override string ToString() => string.Join(".", arcs);

        public override bool Equals(object obj) => obj is Oid o && arcs.SequenceEqual(o.arcs);

        public override int GetHashCode() => arcs.Aggregate(17, (h, a) => h * 31 + (int)a);

        public IEnumerator<uint> GetEnumerator() => ((IEnumerable<uint>)arcs).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        internal byte[] Encode()
        {
            var bytes = new List<byte>();
            var first = new[] { arcs.Length == 0 ? 0 : arcs[0] * 40 + (arcs.Length > 1 ? arcs[1] : 0) };
            foreach (var a in first.Concat(arcs.Skip(2)))
            {
                var b = new List<byte> { (byte)(a & 0x7F) };
                for (var x = a >> 7; x > 0; x >>= 7)
                {
                    b.Insert(0, (byte)(x & 0x7F | 0x80));
                }

                bytes.AddRange(b);
            }

            return Ber.Tlv(6, bytes.ToArray());
        }

        internal static Oid Decode(byte[] c)
        {
            var l = new List<uint>();
            uint v = 0;
            foreach (var b in c)
            {
                v = v << 7 | (uint)(b & 0x7F);
                if (b >= 0x80)
                {
                    continue;
                }

                if (l.Count == 0)
                {
                    l.Add(v < 80 ? v / 40 : 2);
                    l.Add(v < 80 ? v % 40 : v - 80);
                }
                else
                {
                    l.Add(v);
                }

                v = 0;
            }

            return new Oid(l.ToArray());
        }
    }

    /// <summary>
    /// Basic Encoding Rules: type, length and content of each element
    /// </summary>
    internal static class Ber
    {
        internal static byte[] Tlv(int tag, params byte[][] parts)
        {
            var c = parts.SelectMany(p => p).ToArray();
            var r = new List<byte> { (byte)tag };
            if (c.Length < 128)
            {
                r.Add((byte)c.Length);
            }
            else
            {
                var n = BitConverter.GetBytes(c.Length).Reverse().SkipWhile(b => b == 0).ToArray();
                r.Add((byte)(0x80 | n.Length));
                r.AddRange(n);
            }

            r.AddRange(c);
            return r.ToArray();
        }

        internal static byte[] Int(long v)
        {
            var b = new List<byte>();
            do
            {
                b.Insert(0, (byte)v);
                v >>= 8;
            }
            while (!(v == 0 && b[0] < 0x80 || v == -1 && b[0] >= 0x80));
            return Tlv(2, b.ToArray());
        }

        internal static byte[] Str(byte[] b) => Tlv(4, b);

        /// <summary>
        /// A big-endian integer; signed for INTEGER, unsigned for the counters, gauges and time ticks
        /// </summary>
        internal static long Num(byte[] c, bool signed = true)
        {
            long v = signed && c.Length > 0 && c[0] >= 0x80 ? -1 : 0;
            foreach (var b in c)
            {
                v = v << 8 | b;
            }

            return v;
        }

        internal static (int Tag, byte[] C) Read(byte[] b, ref int p)
        {
            int tag = b[p++], len = b[p++];
            if (len > 127)
            {
                var n = len & 0x7F;
                for (len = 0; n-- > 0;)
                {
                    len = len << 8 | b[p++];
                }
            }

            var c = new byte[len];
            Array.Copy(b, p, c, 0, len);
            p += len;
            return (tag, c);
        }

        internal static (int Tag, byte[] C) Read(byte[] b)
        {
            var p = 0;
            return Read(b, ref p);
        }

        internal static List<(int Tag, byte[] C)> Seq(byte[] b)
        {
            var l = new List<(int, byte[])>();
            for (var p = 0; p < b.Length;)
            {
                l.Add(Read(b, ref p));
            }

            return l;
        }

        internal static AsnType Value((int Tag, byte[] C) e)
        {
            switch (e.Tag)
            {
                case 0x02: return new Integer32 { V = (int)Num(e.C) };
                case 0x05: return new Null();
                case 0x06: return Oid.Decode(e.C);
                case 0x40: return new IpAddress { B = e.C };
                case 0x41: return new Counter32 { V = (uint)Num(e.C, false) };
                case 0x42: return new Gauge32 { V = (uint)Num(e.C, false) };
                case 0x43: return new TimeTicks { V = (uint)Num(e.C, false) };
                case 0x46: return new Counter64 { V = (ulong)Num(e.C, false) };
                case 0x80: return new NoSuchObject();
                case 0x81: return new NoSuchInstance();
                case 0x82: return new EndOfMibView();
                default: return new OctetString { B = e.C };
            }
        }

        /// <summary>
        /// A request or message id
        /// </summary>
        internal static int Id() => Guid.NewGuid().GetHashCode() & 0x7FFFFFFF;
    }
}
