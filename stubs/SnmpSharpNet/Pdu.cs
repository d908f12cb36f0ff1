// Stand-in for the SnmpSharpNet library: the protocol data unit, its variable bindings and the SNMP constants.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace SnmpSharpNet
{
    public enum PduType
    {
        Get = 0xA0,
        GetNext = 0xA1,
        Response = 0xA2,
        GetBulk = 0xA5,
        Report = 0xA8,
    }

    /// <summary>
    /// The message versions, as numbered on the wire: v1, v2c and v3
    /// </summary>
    public enum SnmpVersion
    {
        Ver1 = 0,
        Ver2 = 1,
        Ver3 = 3,
    }

    public static class SnmpConstants
    {
        public const int ErrNoError = 0;
        public const int ErrTooBig = 1;
    }

    public static class SnmpError
    {
        private static readonly string[] Names =
        {
            "noError", "tooBig", "noSuchName", "badValue", "readOnly", "genErr", "noAccess", "wrongType", "wrongLength",
            "wrongEncoding", "wrongValue", "noCreation", "inconsistentValue", "resourceUnavailable", "commitFailed",
            "undoFailed", "authorizationError", "notWritable", "inconsistentName",
        };

        /// <summary>
        /// The name of an error status of a response
        /// </summary>
        public static string ErrorMessage(int errorStatus) => errorStatus >= 0 && errorStatus < Names.Length ? Names[errorStatus] : "error " + errorStatus;
    }

    /// <summary>
    /// A variable binding: an object identifier and its value (Null in a request)
    /// </summary>
    public class Vb
    {
        internal Vb(Oid oid, AsnType value)
        {
            Oid = oid;
            Value = value;
        }

        public Oid Oid { get; }

        public AsnType Value { get; }

        public override string ToString() => $"{Oid}: {Value}";
    }

    public class VbCollection : IEnumerable<Vb>
    {
        private readonly List<Vb> list = new List<Vb>();

        public int Count => list.Count;

        /// <summary>
        /// The binding at index; null when there is none
        /// </summary>
        public Vb this[int index] => index >= 0 && index < list.Count ? list[index] : null;

        public void Add(Vb vb) => list.Add(vb);

        public void Add(Oid oid) => list.Add(new Vb(oid, new Null()));

        public void Add(string oid) => Add(new Oid(oid));

        public void Clear() => list.Clear();

        public IEnumerator<Vb> GetEnumerator() => list.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Pdu
    {
        /// <summary>
        /// How many rows a GetBulk asks for after each binding
        /// </summary>
        internal const int MaxRepetitions = 20;

        public Pdu()
        {
        }

        public Pdu(PduType type) => Type = type;

        public Pdu(VbCollection vbs)
        {
            foreach (var vb in vbs)
            {
                VbList.Add(vb);
            }
        }

        public PduType Type { get; set; } = PduType.Get;

        public VbCollection VbList { get; private set; } = new VbCollection();

        public int ErrorStatus { get; private set; }

        public int ErrorIndex { get; private set; }

        public IEnumerator<Vb> GetEnumerator() => VbList.GetEnumerator();

        public object Clone()
        {
            var p = (Pdu)MemberwiseClone();
            p.VbList = new Pdu(VbList).VbList;
            return p;
        }

        internal byte[] Encode()
        {
            var bulk = Type == PduType.GetBulk;
            return Ber.Tlv((int)Type, Ber.Int(Ber.Id()), Ber.Int(bulk ? 0 : ErrorStatus), Ber.Int(bulk ? MaxRepetitions : ErrorIndex),
                Ber.Tlv(0x30, VbList.Select(vb => Ber.Tlv(0x30, vb.Oid.Encode(), Ber.Tlv(5))).ToArray()));
        }

        internal static Pdu Decode((int Tag, byte[] C) e)
        {
            var f = Ber.Seq(e.C);
            var pdu = new Pdu((PduType)e.Tag) { ErrorStatus = (int)Ber.Num(f[1].C), ErrorIndex = (int)Ber.Num(f[2].C) };
            foreach (var vb in Ber.Seq(f[3].C))
            {
                var v = Ber.Seq(vb.C);
                pdu.VbList.Add(new Vb(Oid.Decode(v[0].C), Ber.Value(v[1])));
            }

            return pdu;
        }
    }
}
