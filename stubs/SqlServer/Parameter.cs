// Stand-in for Microsoft SQL Server: reads the typed parameters of an RPC into values that SQLite stores.
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace Stubs.SqlServer
{
    /// <summary>
    /// Reads one parameter's TYPE_INFO and value. Dates are stored as text that sorts and that
    /// SQLite's date functions read, bits as 0 or 1, GUIDs as text, decimals as numbers.
    /// </summary>
    internal static class Parameter
    {
        internal static object Read(BinaryReader data)
        {
            var type = data.ReadByte();
            switch (type)
            {
                case 0x26: // INTN
                case 0x68: // BITN
                case 0x6D: // FLTN
                case 0x24: // GUIDN
                case 0x6F: // DATETIMN
                    data.ReadByte();
                    return Fixed(type, data.ReadBytes(data.ReadByte()));
                case 0x6A: // DECIMALN
                case 0x6C: // NUMERICN
                    data.ReadBytes(2);
                    var scale = data.ReadByte();
                    var number = data.ReadBytes(data.ReadByte());
                    // Decimals become double here, so digits beyond its precision are lost, unlike
                    // SQL Server, which keeps the exact decimal value.
                    return number.Length == 0 ? null
                        : (object)(double)new decimal(BitConverter.ToInt32(number, 1), BitConverter.ToInt32(number, 5), BitConverter.ToInt32(number, 9), number[0] == 0, scale);
                case 0x28: // DATEN
                    var date = data.ReadBytes(data.ReadByte());
                    return date.Length == 0 ? null : Text(DateTime.MinValue.AddDays(Unsigned(date, 0, 3)));
                case 0x2A: // DATETIME2N
                    var digits = data.ReadByte();
                    var moment = data.ReadBytes(data.ReadByte());
                    return moment.Length == 0 ? null
                        : Text(DateTime.MinValue.AddDays(Unsigned(moment, moment.Length - 3, 3)).AddTicks(Unsigned(moment, 0, moment.Length - 3) * (long)Math.Pow(10, 7 - digits)));
                case 0xE7: // NVARCHAR
                case 0xEF: // NCHAR
                case 0xA7: // BIGVARCHAR
                case 0xAF: // BIGCHAR
                    var maxLength = data.ReadUInt16();
                    // The five collation bytes are skipped, so non-Unicode text is always read as
                    // Latin-1, unlike SQL Server, which uses the code page of the collation sent.
                    data.ReadBytes(5);
                    var text = maxLength == 0xFFFF ? Plp(data) : Var(data);
                    return text == null ? null : (type == 0xE7 || type == 0xEF ? Encoding.Unicode : Encoding.GetEncoding("iso-8859-1")).GetString(text);
                case 0xA5: // BIGVARBINARY
                case 0xAD: // BIGBINARY
                    return data.ReadUInt16() == 0xFFFF ? Plp(data) : Var(data);
                case 0x63: // NTEXT
                case 0x23: // TEXT
                case 0x22: // IMAGE
                    data.ReadBytes(type == 0x22 ? 4 : 9);
                    var length = data.ReadInt32();
                    var bytes = length < 0 ? null : data.ReadBytes(length);
                    return bytes == null || type == 0x22 ? bytes : (object)(type == 0x63 ? Encoding.Unicode : Encoding.GetEncoding("iso-8859-1")).GetString(bytes);
                default:
                    throw new NotSupportedException($"Parameter type 0x{type:X2} is not supported.");
            }
        }

        private static object Fixed(byte type, byte[] value)
        {
            if (value.Length == 0)
            {
                return null;
            }

            switch (type)
            {
                case 0x26:
                    return value.Length == 1 ? value[0] : value.Length == 2 ? BitConverter.ToInt16(value, 0)
                        : value.Length == 4 ? BitConverter.ToInt32(value, 0) : (object)BitConverter.ToInt64(value, 0);
                case 0x68:
                    return value[0] != 0 ? 1 : 0;
                case 0x6D:
                    return value.Length == 4 ? BitConverter.ToSingle(value, 0) : BitConverter.ToDouble(value, 0);
                case 0x24:
                    return new Guid(value).ToString();
                default:
                    return Text(value.Length == 4
                        ? new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(value, 0)).AddMinutes(BitConverter.ToUInt16(value, 2))
                        : new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(value, 0)).AddTicks(BitConverter.ToUInt32(value, 4) * TimeSpan.TicksPerSecond / 300));
            }
        }

        private static string Text(DateTime time) => time.ToString("yyyy-MM-dd HH:mm:ss.fff");

        /// <summary>
        /// A little-endian unsigned integer of up to 7 bytes, as dates and times are written
        /// </summary>
        private static long Unsigned(byte[] bytes, int at, int length)
        {
            return bytes.Skip(at).Take(length).Reverse().Aggregate(0L, (total, b) => (total << 8) | b);
        }

        private static byte[] Var(BinaryReader data)
        {
            var length = data.ReadUInt16();
            return length == 0xFFFF ? null : data.ReadBytes(length);
        }

        private static byte[] Plp(BinaryReader data)
        {
            if (data.ReadUInt64() == ulong.MaxValue)
            {
                return null;
            }

            var value = new MemoryStream();
            for (var chunk = data.ReadUInt32(); chunk != 0; chunk = data.ReadUInt32())
            {
                value.Write(data.ReadBytes((int)chunk), 0, (int)chunk);
            }

            return value.ToArray();
        }
    }
}
