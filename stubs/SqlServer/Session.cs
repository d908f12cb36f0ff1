// Stand-in for Microsoft SQL Server: one client connection, from its login to its SQL batches and procedure calls.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace Stubs.SqlServer
{
    /// <summary>
    /// Serves one connection: PRELOGIN (no encryption), LOGIN7 with the user and password of the
    /// settings, SQL batches, sp_executesql, transaction manager requests and ATTENTION. Each
    /// database is the SQLite file [name].sqlite in the data folder; master is made when first used.
    /// </summary>
    internal class Session
    {
        private static readonly (string Text, int Number)[] SqliteErrors =
        {
            ("no such table", 208), ("no such column", 207), ("syntax error", 102), ("UNIQUE constraint", 2627),
            ("already exists", 2714), ("NOT NULL constraint", 515), ("Insufficient parameters", 137),
        };

        private readonly TcpClient client;
        private readonly Tds tds;
        private readonly string folder;
        private readonly string user;
        private readonly string password;
        private SqliteConnection db;
        private string database;
        private string loginDatabase;
        private long transaction;
        private bool formatOnly;
        private bool browse;
        private long mark;
        private long done;

        internal Session(TcpClient client, string folder, string user, string password)
        {
            this.client = client;
            this.tds = new Tds(client.GetStream());
            this.folder = folder;
            this.user = user;
            this.password = password;
        }

        internal void Run()
        {
            try
            {
                for (var message = this.tds.Read(); message != null; message = this.tds.Read())
                {
                    if (message.Item1 != 0x12 && message.Item1 != 0x10 && this.db == null)
                    {
                        return;
                    }

                    if ((message.Item2 & 0x08) != 0 && this.database != this.loginDatabase)
                    {
                        this.Open(this.loginDatabase);
                    }

                    var data = new BinaryReader(new MemoryStream(message.Item3), Encoding.Unicode);
                    switch (message.Item1)
                    {
                        case 0x12: // VERSION 15.0.2000, ENCRYPTION 2 (not supported), INSTOPT 0, THREADID empty, MARS 0
                            // Encryption is refused in every answer, unlike SQL Server, which can
                            // negotiate TLS, so a client that requires encryption cannot log in
                            // here.
                            this.tds.W.Write(new byte[] { 0, 0, 26, 0, 6, 1, 0, 32, 0, 1, 2, 0, 33, 0, 1, 3, 0, 34, 0, 0, 4, 0, 34, 0, 1, 0xFF });
                            this.tds.W.Write(new byte[] { 15, 0, 0x07, 0xD0, 0, 0, 2, 0, 0 });
                            break;
                        case 0x10:
                            if (!this.Login(message.Item3))
                            {
                                this.tds.Send();
                                return;
                            }

                            break;
                        case 0x01:
                            SkipHeaders(data);
                            this.Execute(Encoding.Unicode.GetString(data.ReadBytes(message.Item3.Length)), new List<SqliteParameter>(), false);
                            break;
                        case 0x03:
                            SkipHeaders(data);
                            this.Call(data);
                            break;
                        case 0x0E:
                            SkipHeaders(data);
                            this.Transaction(data.ReadUInt16());
                            break;
                        case 0x06:
                            this.tds.Done(0x20, 0, 0);
                            break;
                    }

                    this.tds.Send();
                }
            }
            catch (Exception e)
            {
                if (!(e is IOException))
                {
                    Console.Error.WriteLine(e);
                }
            }
            finally
            {
                this.db?.Dispose();
                this.client.Close();
            }
        }

        private static void SkipHeaders(BinaryReader data)
        {
            data.ReadBytes(data.ReadInt32() - 4);
        }

        private bool Login(byte[] login)
        {
            string Field(int at) => Encoding.Unicode.GetString(login, BitConverter.ToUInt16(login, at), BitConverter.ToUInt16(login, at + 2) * 2);
            var given = login.Skip(BitConverter.ToUInt16(login, 44)).Take(BitConverter.ToUInt16(login, 46) * 2)
                .Select(b => (byte)(((b ^ 0xA5) << 4 & 0xF0) | (b ^ 0xA5) >> 4)).ToArray();
            var name = Field(40);
            this.tds.PacketSize = Math.Max(512, Math.Min(32767, BitConverter.ToInt32(login, 8)));

            try
            {
                if (name != this.user || Encoding.Unicode.GetString(given) != this.password)
                {
                    throw new SqlError(18456, 14, $"Login failed for user '{name}'.");
                }

                this.Open(Field(68).Length > 0 ? Field(68) : "master");
            }
            catch (SqlError e)
            {
                this.tds.Error(e.Number, e.Severity, e.Message);
                this.tds.Done(0x02, 0, 0);
                return false;
            }

            this.loginDatabase = this.database;
            this.tds.EnvChange(1, this.database, "master");
            this.tds.EnvChange(7, Tds.Collation, new byte[0]);
            this.tds.LoginAck();
            this.tds.EnvChange(4, this.tds.PacketSize.ToString(), "4096");
            this.tds.Done(0, 0, 0);
            return true;
        }

        private string File(string name)
        {
            if (name.Length == 0 || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || name.StartsWith("."))
            {
                throw new SqlError(911, 16, $"Database '{name}' does not exist. Make sure that the name is entered correctly.");
            }

            return Path.Combine(this.folder, name.ToLowerInvariant() + ".sqlite");
        }

        private void Open(string name)
        {
            var file = this.File(name);

            if (name != "master" && !System.IO.File.Exists(file))
            {
                throw new SqlError(4060, 11, $"Cannot open database \"{name}\" requested by the login. The login failed.");
            }

            this.db?.Dispose();
            this.db = new SqliteConnection($"Data Source={file};Default Timeout=30");
            this.db.Open();
            Catalog.Attach(this.db);
            this.database = name;
        }

        /// <summary>
        /// Runs each statement of a batch or procedure call, answering its rows or row count; an error ends the batch
        /// </summary>
        private void Execute(string batch, List<SqliteParameter> parameters, bool inProc)
        {
            this.done = -1;
            this.mark = this.tds.Mark;
            try
            {
                this.Run(TSql.Parse(batch, this.database), parameters, inProc);
            }
            catch (Exception e)
            {
                this.tds.Undo(this.mark);
                var error = e as SqlError;
                var message = e is SqliteException ? e.Message.Substring(e.Message.IndexOf('\n') + 1) : e.Message;
                // SQLite errors other than those listed get number 50000 here, where SQL Server
                // would give each error its own number.
                var number = error?.Number ?? SqliteErrors.Where(known => message.Contains(known.Text)).Select(known => known.Number).FirstOrDefault();
                this.tds.Error(number == 0 ? 50000 : number, error?.Severity ?? 16, message);
                this.tds.Done(0x02, 0, 0, inProc ? (byte)0xFE : (byte)0xFD);
                return;
            }

            if (inProc)
            {
                this.tds.Done(0, 0, 0, 0xFE);
            }
            else if (this.done >= 0)
            {
                this.tds.NoMore(this.done);
            }
            else
            {
                this.tds.Done(0, 0, 0);
            }
        }

        /// <summary>
        /// Runs statements, blocks, declarations (variables start as NULL) and IF, whose condition chooses the branch
        /// </summary>
        private void Run(IEnumerable<TSql.Node> nodes, List<SqliteParameter> parameters, bool inProc)
        {
            foreach (var node in nodes)
            {
                switch (node)
                {
                    case TSql.Statement statement:
                        // SqlClient's key-info reads (SqlCommandBuilder) set FMTONLY and NO_BROWSETABLE, not always after a ';'
                        foreach (var part in Regex.Split(statement.Sql, @"(?=\bSET\s+(?:FMTONLY|NO_BROWSETABLE)\s)", RegexOptions.IgnoreCase).Where(p => p.Trim().Length > 0))
                        {
                            this.Statement(part.Trim(), parameters, inProc);
                        }

                        break;
                    case TSql.Block block:
                        this.Run(block.Nodes, parameters, inProc);
                        break;
                    case TSql.Declare declare:
                        parameters.AddRange(declare.Names.Where(n => parameters.All(p => p.ParameterName != n)).Select(n => new SqliteParameter(n, DBNull.Value)));
                        break;
                    case TSql.If test:
                        this.mark = this.tds.Mark;
                        TSql.Node branch;
                        using (var command = this.Command($"SELECT CASE WHEN {test.Condition} THEN 1 ELSE 0 END", parameters))
                        {
                            branch = Convert.ToInt64(command.ExecuteScalar()) == 1 ? test.Then : test.Else;
                        }

                        this.Run(branch == null ? new TSql.Node[0] : new[] { branch }, parameters, inProc);
                        break;
                }
            }
        }

        private SqliteCommand Command(string sql, List<SqliteParameter> parameters)
        {
            if (Regex.IsMatch(sql, @"\bsys\s*\.", RegexOptions.IgnoreCase))
            {
                Catalog.Refresh(this.db, this.folder, Regex.IsMatch(sql, @"\bsys\s*\.\s*(partitions|allocation_units)\b", RegexOptions.IgnoreCase));
            }

            var command = new SqliteCommand(sql, this.db);
            command.Parameters.AddRange(parameters.ToArray());
            return command;
        }

        /// <summary>
        /// One statement: its rows or row count, then a DONE that says more follows (the batch's last one is told apart at its end)
        /// </summary>
        private void Statement(string statement, List<SqliteParameter> parameters, bool inProc)
        {
            this.mark = this.tds.Mark;
            var token = inProc ? (byte)0xFF : (byte)0xFD;
            var special = Regex.Match(statement, @"^(USE|CREATE\s+DATABASE)\s+\[?([^\]\s]+)\]?$", RegexOptions.IgnoreCase);
            var option = Regex.Match(statement, @"^SET\s+(FMTONLY|NO_BROWSETABLE)\s+(ON|OFF)$", RegexOptions.IgnoreCase);
            var assigned = new List<string>();
            var query = !Regex.IsMatch(statement, @"^SELECT\s+@\w+\s*=(?!=)", RegexOptions.IgnoreCase) ? statement
                : Regex.Replace(statement, @"(?<=^SELECT\s+|,\s*)(@\w+)\s*=(?!=)", m =>
                {
                    assigned.Add(m.Groups[1].Value);
                    return string.Empty;
                }, RegexOptions.IgnoreCase);

            if (special.Success && special.Groups[1].Value.ToUpperInvariant() == "USE")
            {
                var previous = this.database;
                this.Open(special.Groups[2].Value);
                this.tds.EnvChange(1, this.database, previous);
            }
            else if (special.Success)
            {
                var file = this.File(special.Groups[2].Value);
                if (System.IO.File.Exists(file))
                {
                    throw new SqlError(1801, 16, $"Database '{special.Groups[2].Value}' already exists. Choose a different database name.");
                }

                SqliteConnection.CreateFile(file);
            }
            else if (option.Success)
            {
                var on = option.Groups[2].Value.ToUpperInvariant() == "ON";
                this.formatOnly = option.Groups[1].Value.ToUpperInvariant() == "FMTONLY" ? on : this.formatOnly;
                this.browse = option.Groups[1].Value.ToUpperInvariant() == "NO_BROWSETABLE" ? on : this.browse;
            }
            else
            {
                using (var command = this.Command(query, parameters))
                using (var reader = command.ExecuteReader(this.browse ? CommandBehavior.KeyInfo : CommandBehavior.Default))
                {
                    // Browse mode answers each column's base table and key; FMTONLY the columns alone
                    var keyInfo = this.browse ? reader.GetSchemaTable() : null;
                    var result = Result.Read(reader);
                    if (this.formatOnly)
                    {
                        result.Rows.Clear();
                    }

                    var rows = result.Columns.Count > 0;
                    var counted = rows || Regex.IsMatch(statement, @"^(INSERT|UPDATE|DELETE)\b", RegexOptions.IgnoreCase);

                    // SELECT @v = ...: each variable takes its value from the last row, and no rows are answered
                    if (assigned.Count > 0)
                    {
                        for (var i = 0; i < assigned.Count && result.Rows.Count > 0; i++)
                        {
                            parameters.First(p => p.ParameterName == assigned[i]).Value = result.Rows.Last()[i];
                        }
                    }
                    else if (rows)
                    {
                        this.tds.Result(result, keyInfo);
                    }

                    this.done = this.tds.Mark;
                    this.tds.Done((ushort)(0x01 | (counted ? 0x10 : 0)), (ushort)(rows ? 0xC1 : 0xC3), rows ? result.Rows.Count : result.RecordsAffected, token);
                    return;
                }
            }

            this.done = this.tds.Mark;
            this.tds.Done(0x01, 0, 0, token);
        }

        /// <summary>
        /// An RPC: sp_executesql (ProcID 10), whose first two parameters are the statement and the parameter declarations
        /// </summary>
        private void Call(BinaryReader data)
        {
            var nameLength = data.ReadUInt16();
            var procedure = nameLength == 0xFFFF ? data.ReadUInt16().ToString() : new string(data.ReadChars(nameLength));
            data.ReadUInt16();

            // Only a call by ProcID 10 is served; sp_executesql sent by name gets error 2812 here,
            // where SQL Server runs it.
            if (procedure != "10")
            {
                this.tds.Error(2812, 16, $"Could not find stored procedure '{procedure}'.");
                this.tds.Done(0x02, 0, 0, 0xFE);
                return;
            }

            var values = new List<SqliteParameter>();
            while (data.BaseStream.Position < data.BaseStream.Length)
            {
                var name = new string(data.ReadChars(data.ReadByte()));
                data.ReadByte();
                values.Add(new SqliteParameter(name.ToLowerInvariant(), Parameter.Read(data) ?? DBNull.Value));
            }

            // SET options made in the call end with it, as they do in a procedure
            var options = (this.formatOnly, this.browse);
            // The declarations in the second parameter are never read here, while SQL Server
            // checks the passed parameters against them.
            this.Execute((string)values[0].Value, values.Skip(2).ToList(), true);
            (this.formatOnly, this.browse) = options;
        }

        /// <summary>
        /// A transaction manager request: begin (5), commit (7) or rollback (8), each answered with its descriptor
        /// </summary>
        private void Transaction(ushort request)
        {
            var id = BitConverter.GetBytes(request == 5 ? ++this.transaction : this.transaction);
            // Only begin, commit and rollback are served; other requests, such as a save point,
            // get an error here, unlike SQL Server.
            var sql = request == 5 ? "BEGIN" : request == 7 ? "COMMIT" : request == 8 ? "ROLLBACK" : null;
            try
            {
                if (sql == null)
                {
                    throw new NotSupportedException($"Transaction manager request {request} is not supported.");
                }

                using (var command = new SqliteCommand(sql, this.db))
                {
                    command.ExecuteNonQuery();
                }

                this.tds.EnvChange((byte)(request == 5 ? 8 : request == 7 ? 9 : 10), request == 5 ? id : new byte[0], request == 5 ? new byte[0] : id);
                this.tds.Done(0, 0, 0);
            }
            catch (Exception e)
            {
                this.tds.Error(3902, 16, e.Message.Substring(e.Message.IndexOf('\n') + 1));
                this.tds.Done(0x02, 0, 0);
            }
        }
    }

    /// <summary>
    /// An error that SQL Server answers with its own number and severity
    /// </summary>
    internal class SqlError : Exception
    {
        internal SqlError(int number, byte severity, string message)
            : base(message)
        {
            this.Number = number;
            this.Severity = severity;
        }

        internal int Number { get; }

        internal byte Severity { get; }
    }
}
