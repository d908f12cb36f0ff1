using System;
using System.Collections.Generic;
using System.Linq;

namespace PrineMex.Domain.Scanning.IpScanning;

/// <summary>
/// The connection-oriented DCE/RPC messages (v5.0, little-endian NDR) that ask a host's endpoint
/// mapper (TCP 135) what it serves: a bind to the endpoint mapper interface, then ept_lookup calls.
/// </summary>
public static class DceRpcMessages
{
    public enum ResponseCodes : uint
    {
        Success = 0,

        /// <summary>
        /// ept_lookup has no more entries (EPT_S_NOT_REGISTERED).
        /// </summary>
        NoMoreEntries = 0x16C9A0D6
    }

    private static readonly Guid EndpointMapper = new Guid("e1af8308-5d1f-11c9-91a4-08002b14a0fa");
    private static readonly Guid Ndr = new Guid("8a885d04-1ceb-11c9-9fe8-08002b104860");

    /// <summary>
    /// A bind to the endpoint mapper interface (v3.0) in the NDR transfer syntax (v2).
    /// </summary>
    public static byte[] GetBindMessage(int callId) => Message(11, callId,
        U16(4280), U16(4280), U32(0), new byte[] { 1, 0, 0, 0 }, U16(0), new byte[] { 1, 0 },
        EndpointMapper.ToByteArray(), U16(3), U16(0), Ndr.ToByteArray(), U32(2));

    /// <summary>
    /// ept_lookup (opnum 2) of every element, all versions, one entry a call; contextHandle is the
    /// entry handle of the previous answer, none (zeros) for the first call.
    /// </summary>
    public static byte[] GetLookupRequestMessage(int callId, byte[] contextHandle)
    {
        var stub = Join(U32(0), U32(0), U32(0), U32(1), contextHandle ?? new byte[20], U32(1));
        return Message(0, callId, U32((uint)stub.Length), U16(0), U16(2), stub);
    }

    private static byte[] Message(byte type, int callId, params byte[][] body)
    {
        var content = Join(body);
        return Join(new byte[] { 5, 0, type, 3, 0x10, 0, 0, 0 }, U16((ushort)(16 + content.Length)), U16(0), U32((uint)callId), content);
    }

    private static byte[] Join(params byte[][] parts) => parts.SelectMany(p => p).ToArray();
    private static byte[] U16(ushort v) => BitConverter.GetBytes(v);
    private static byte[] U32(uint v) => BitConverter.GetBytes(v);
}

/// <summary>
/// The answer to one ept_lookup call: its entry handle for the next call, its status, and the
/// interface UUID of the entry it gives (from the first floor of the entry's tower).
/// </summary>
public class EpmLookupResponse
{
    public EpmLookupResponse(IList<byte> data)
    {
        var d = data.ToArray();
        IsResponse = d.Length >= 52 && d[0] == 5 && d[2] == 2;
        if (!IsResponse) return;
        Handle = d.Skip(24).Take(20).ToArray();
        ResponseCode = (DceRpcMessages.ResponseCodes)BitConverter.ToUInt32(d, d.Length - 4);
        try
        {
            // entries: max, offset, count; object UUID, tower pointer, annotation (offset, length, text); the tower (max, length, floors)
            var p = 48 + 12 + 16 + 4;
            p += 8 + (int)BitConverter.ToUInt32(d, p + 4);
            p = (p + 3) & ~3;
            p += 8 + 2;
            if (d[p + 2] == 13) UUID = new Guid(d.Skip(p + 3).Take(16).ToArray());
        }
        catch (Exception)
        {
        }
    }

    public bool IsResponse { get; }
    public DceRpcMessages.ResponseCodes ResponseCode { get; }
    public byte[] Handle { get; }
    public Guid UUID { get; }
}
