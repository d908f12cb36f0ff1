using System.Collections.Generic;
using System.Linq;
using SnmpSharpNet;

namespace PrineMex.Domain;

/// <summary>
/// The base of the SNMP scanners' providers (<c>SnmpRequestProvider</c> for v1 and v2c,
/// <c>SnmpV3Provider</c> for v3): a provider sends a PDU; single values and walks are built on it.
/// </summary>
public abstract class SnmpProvider
{
    public abstract SnmpVersion Version { get; }

    /// <summary>
    /// How long a request waits for its answer, in milliseconds.
    /// </summary>
    public int Timeout { get; set; } = 4000;

    public abstract bool Valid { get; }

    /// <summary>
    /// Sends pdu (Get, GetNext or GetBulk) and gives the answer's values by OID; null when none came.
    /// </summary>
    public abstract Dictionary<Oid, AsnType> Get(Pdu pdu, string optionalSuffix = "");

    public abstract Dictionary<Oid, AsnType> GetBulk(string root, int expectedSize = 20);

    /// <summary>
    /// The value of one OID; null when the agent gave none.
    /// </summary>
    public AsnType Get(string oid, string optionalSuffix = "")
    {
        var result = Get(new FixedPdu { VbList = { oid } }, optionalSuffix);
        return result != null && result.TryGetValue(new Oid(oid), out var value) ? value : null;
    }

    public Dictionary<Oid, AsnType> Walk(string root, string optionalSuffix = "", int rowsPerRequest = 20) =>
        Walk(new Oid(root), optionalSuffix, rowsPerRequest);

    /// <summary>
    /// Every value under root, in the agent's order: GetBulk requests in v2c when more than one row a
    /// request is asked for, GetNext requests otherwise (v1 has no GetBulk, and v3 agents differ in
    /// how they take it). It ends at the first OID outside root, the end of the MIB, or an OID seen before.
    /// </summary>
    public Dictionary<Oid, AsnType> Walk(Oid root, string optionalSuffix, int rowsPerRequest)
    {
        var rows = new Dictionary<Oid, AsnType>();
        var type = Version == SnmpVersion.Ver2 && rowsPerRequest > 1 ? PduType.GetBulk : PduType.GetNext;
        for (var next = root; ;)
        {
            var answer = Get(new FixedPdu(type) { VbList = { next } }, optionalSuffix);
            if (answer == null || answer.Count == 0) return rows;
            foreach (var e in answer)
            {
                if (e.Value == null || e.Value is EndOfMibView || e.Key.Length <= root.Length ||
                    !e.Key.Take(root.Length).SequenceEqual(root) || rows.ContainsKey(e.Key))
                    return rows;
                rows.Add(e.Key, e.Value);
                next = e.Key;
            }
        }
    }
}

/// <summary>
/// A request PDU of the SNMP scanners: a Get unless another type is given.
/// </summary>
public class FixedPdu : Pdu
{
    public FixedPdu()
    {
    }

    public FixedPdu(PduType type) : base(type)
    {
    }

    public FixedPdu(VbCollection vbs) : base(vbs)
    {
    }
}
