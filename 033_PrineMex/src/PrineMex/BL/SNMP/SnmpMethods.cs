using SnmpSharpNet;

namespace PrineMex.BL.SNMP;

public static class SnmpMethods
{
    /// <summary>
    /// An SNMP value as text; null when there is none (no answer, or noSuchObject, noSuchInstance or endOfMibView).
    /// </summary>
    public static string GetSnmpString(this AsnType value) => value == null || value is Null ? null : value.ToString();
}
