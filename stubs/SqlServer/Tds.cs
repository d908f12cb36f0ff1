// Stand-in for Microsoft SQL Server: the TDS packets and tokens that SqlClient exchanges with it.
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Stubs.SqlServer
{
    /// <summary>
    /// Reads the client's messages from TDS packets, and gathers the server's tokens into one reply
    /// that <see cref="Send"/> splits into packets of the size agreed at login
    /// </summary>
    internal class Tds
    {
        /// <summary>
        /// Every character or binary column that is not max is declared with a length of 8000,
        /// whatever its declared size, whereas SQL Server sends each column's own declared length.
        /// </summary>
        internal static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        private static readonly DateTime DateTimeBase = new DateTime(1900, 1, 1);
        private readonly Stream stream;
        private readonly MemoryStream reply = new MemoryStream();

        internal Tds(Stream stream)
        {
            this.stream = stream;
            this.W = new BinaryWriter(this.reply, Encoding.Unicode);
        }

        internal BinaryWriter W { get; }

        internal int PacketSize { get; set; } = 4096;

        internal long Mark => this.reply.Length;

        /// <summary>
        /// One client message: its packet type, the status of its first packet and its data; null when the client has gone
        /// </summary>
        internal Tuple<byte, byte, byte[]> Read()
        {
            var message = new MemoryStream();
            var header = new byte[8];
            byte type = 0, status = 0;

            do
            {
                if (!this.ReadFully(header))
                {
                    return null;
                }

                status = message.Length == 0 ? header[1] : status;
                type = header[0];
                var body = new byte[((header[2] << 8) | header[3]) - 8];

                if (!this.ReadFully(body))
                {
                    return null;
                }

                message.Write(body, 0, body.Length);
            }
            while ((header[1] & 0x01) == 0);

            return Tuple.Create(type, status, message.ToArray());
        }

        /// <summary>
        /// Sends the reply gathered so far as tabular-result packets
        /// </summary>
        internal void Send()
        {
            var data = this.reply.ToArray();
            var size = this.PacketSize - 8;
            var packets = new MemoryStream();
            byte id = 1;

            for (var at = 0; at == 0 || at < data.Length; at += size)
            {
                var length = Math.Min(size, data.Length - at);
                var last = at + length >= data.Length;
                // Every packet header carries the same fixed process id, where SQL Server puts the
                // session's own.
                packets.Write(new byte[] { 0x04, (byte)(last ? 0x01 : 0x00), (byte)((length + 8) >> 8), (byte)(length + 8), 0x00, 0x33, id++, 0x00 }, 0, 8);
                packets.Write(data, at, length);
            }

            packets.WriteTo(this.stream);
            this.reply.SetLength(0);
        }

        internal void Undo(long mark) => this.reply.SetLength(mark);

        /// <summary>
        /// Clears the more-follows bit of the DONE token written at the given place, the batch's last
        /// </summary>
        internal void NoMore(long done) => this.reply.GetBuffer()[done + 1] &= 0xFE;

        internal void Done(ushort status, ushort command, long rows, byte token = 0xFD)
        {
            this.W.Write(token);
            this.W.Write(status);
            this.W.Write(command);
            this.W.Write(rows);
        }

        internal void Error(int number, byte severity, string message)
        {
            this.Token(0xAA, w =>
            {
                w.Write(number);
                w.Write((byte)1);
                w.Write(severity);
                UsVarChar(w, message);
                BVarChar(w, "127.0.0.1");
                BVarChar(w, string.Empty);
                w.Write(1);
            });
        }

        /// <summary>
        /// An environment change; database, language and packet size carry text, the others bytes
        /// </summary>
        internal void EnvChange(byte type, object newValue, object oldValue)
        {
            this.Token(0xE3, w =>
            {
                w.Write(type);
                foreach (var value in new[] { newValue, oldValue })
                {
                    var bytes = value as byte[] ?? Encoding.Unicode.GetBytes((string)value);
                    w.Write((byte)(value is string text ? text.Length : bytes.Length));
                    w.Write(bytes);
                }
            });
        }

        internal void LoginAck()
        {
            this.Token(0xAD, w =>
            {
                w.Write((byte)1);
                w.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
                BVarChar(w, "SQL Server stand-in");
                w.Write(new byte[] { 15, 0, 0x07, 0xD0 });
            });
        }

        internal void Result(Result result, DataTable keyInfo = null)
        {
            this.W.Write((byte)0x81);
            this.W.Write((ushort)result.Columns.Count);

            for (var i = 0; i < result.Columns.Count; i++)
            {
                // Nullable unless the browse mode's key information says NOT NULL; updatable unknown (not read-only)
                var column = result.Columns[i];
                this.W.Write(0u);
                this.W.Write((ushort)(keyInfo?.Rows[i]["AllowDBNull"] is false ? 0x0008 : 0x0009));
                this.W.Write(column.Type);

                if (column.Type == 0xE7 || column.Type == 0xA5)
                {
                    this.W.Write((ushort)(column.Plp ? 0xFFFF : 8000));
                    this.W.Write(column.Type == 0xE7 ? Collation : new byte[0]);
                }
                else if (column.Type == 0x6A)
                {
                    this.W.Write(new byte[] { 17, 38, column.Scale });
                }
                else if (column.Type != 0x28)
                {
                    this.W.Write(column.Size);
                }

                BVarChar(this.W, column.Name);
            }

            if (keyInfo != null)
            {
                this.BrowseInfo(keyInfo.Rows.Cast<DataRow>().ToList());
            }

            foreach (var row in result.Rows)
            {
                this.W.Write((byte)0xD1);
                for (var i = 0; i < row.Length; i++)
                {
                    this.Value(result.Columns[i], row[i]);
                }
            }
        }

        /// <summary>
        /// Browse mode: the base tables (TABNAME), then each column's table, its expression, key, hidden and
        /// different-name bits, and its base name when that differs (COLINFO)
        /// </summary>
        private void BrowseInfo(System.Collections.Generic.List<DataRow> columns)
        {
            var tables = columns.Select(c => c["BaseTableName"] as string).Where(t => !string.IsNullOrEmpty(t)).Distinct().ToList();
            this.Token(0xA4, w => tables.ForEach(t =>
            {
                w.Write((byte)1);
                UsVarChar(w, t);
            }));
            this.Token(0xA5, w =>
            {
                for (var i = 0; i < columns.Count; i++)
                {
                    var table = tables.IndexOf(columns[i]["BaseTableName"] as string) + 1;
                    var baseName = columns[i]["BaseColumnName"] as string;
                    var renamed = table > 0 && !string.IsNullOrEmpty(baseName) && baseName != columns[i]["ColumnName"] as string;
                    w.Write((byte)(i + 1));
                    w.Write((byte)table);
                    w.Write((byte)((table == 0 ? 0x04 : 0) | (columns[i]["IsKey"] is true ? 0x08 : 0) | (columns[i]["IsHidden"] is true ? 0x10 : 0) | (renamed ? 0x20 : 0)));
                    if (renamed)
                    {
                        BVarChar(w, baseName);
                    }
                }
            });
        }

        private static void BVarChar(BinaryWriter w, string text)
        {
            w.Write((byte)text.Length);
            w.Write(Encoding.Unicode.GetBytes(text));
        }

        private static void UsVarChar(BinaryWriter w, string text)
        {
            w.Write((ushort)text.Length);
            w.Write(Encoding.Unicode.GetBytes(text));
        }

        private void Token(byte token, Action<BinaryWriter> body)
        {
            var data = new MemoryStream();
            body(new BinaryWriter(data));
            this.W.Write(token);
            this.W.Write((ushort)data.Length);
            this.W.Write(data.ToArray());
        }

        private void Value(Column column, object value)
        {
            var w = this.W;

            if (value == null || value is DBNull)
            {
                if (column.Plp)
                {
                    w.Write(ulong.MaxValue);
                }
                else if (column.Type == 0xE7 || column.Type == 0xA5)
                {
                    w.Write((ushort)0xFFFF);
                }
                else
                {
                    w.Write((byte)0);
                }

                return;
            }

            switch (column.Type)
            {
                case 0x26:
                    w.Write(column.Size);
                    w.Write(BitConverter.GetBytes(Convert.ToInt64(value, CultureInfo.InvariantCulture)), 0, column.Size);
                    break;
                case 0x68:
                    w.Write((byte)1);
                    w.Write(value is string flag ? (byte)(flag == "1" || flag.Equals("true", StringComparison.OrdinalIgnoreCase) ? 1 : 0) : Convert.ToByte(value));
                    break;
                case 0x6D:
                    w.Write(column.Size);
                    if (column.Size == 4)
                    {
                        w.Write(Convert.ToSingle(value, CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        w.Write(Convert.ToDouble(value, CultureInfo.InvariantCulture));
                    }

                    break;
                case 0x6A:
                    var number = Convert.ToDecimal(value, CultureInfo.InvariantCulture);
                    var scaled = decimal.Round(Math.Abs(number), column.Scale, MidpointRounding.AwayFromZero);
                    var bits = decimal.GetBits(decimal.Truncate(scaled * (decimal)Math.Pow(10, column.Scale)));
                    w.Write((byte)17);
                    w.Write((byte)(number < 0 ? 0 : 1));
                    w.Write(bits[0]);
                    w.Write(bits[1]);
                    w.Write(bits[2]);
                    w.Write(0);
                    break;
                case 0x6F:
                    var time = ToDateTime(value);
                    w.Write((byte)8);
                    w.Write((time.Date - DateTimeBase).Days);
                    w.Write((uint)Math.Round(time.TimeOfDay.Ticks * 300.0 / TimeSpan.TicksPerSecond));
                    break;
                case 0x28:
                    w.Write((byte)3);
                    w.Write(BitConverter.GetBytes((ToDateTime(value) - DateTime.MinValue).Days), 0, 3);
                    break;
                case 0x2A:
                    var moment = ToDateTime(value);
                    w.Write((byte)8);
                    w.Write(BitConverter.GetBytes(moment.TimeOfDay.Ticks), 0, 5);
                    w.Write(BitConverter.GetBytes((moment.Date - DateTime.MinValue).Days), 0, 3);
                    break;
                case 0x24:
                    w.Write((byte)16);
                    w.Write((value is Guid guid ? guid : value is byte[] raw ? new Guid(raw) : new Guid(value.ToString())).ToByteArray());
                    break;
                default:
                    var bytes = value as byte[] ?? (column.Type == 0xA5 ? Encoding.UTF8 : Encoding.Unicode).GetBytes(Convert.ToString(value, CultureInfo.InvariantCulture));
                    if (column.Plp)
                    {
                        w.Write((ulong)bytes.Length);
                        w.Write(bytes.Length == 0 ? new byte[0] : BitConverter.GetBytes(bytes.Length));
                        w.Write(bytes);
                        w.Write(0u);
                    }
                    else
                    {
                        w.Write((ushort)bytes.Length);
                        w.Write(bytes);
                    }

                    break;
            }
        }

        private static DateTime ToDateTime(object value)
        {
            return value is DateTime time ? time : DateTime.Parse(value.ToString(), CultureInfo.InvariantCulture);
        }

        private bool ReadFully(byte[] buffer)
        {
            for (int at = 0, read; at < buffer.Length; at += read)
            {
                if ((read = this.stream.Read(buffer, at, buffer.Length - at)) == 0)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
