// Stand-in for Microsoft SQL Server: turns the T-SQL that the project sends into statements that SQLite runs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Stubs.SqlServer
{
    /// <summary>
    /// Splits a batch into statements and rewrites, in each, what SQLite does not take as written.
    /// Rules see the code only: string literals stand as placeholders (\x01n\x02) and comments are
    /// gone. A rule is a pattern and its rewrite; add one for each construct a job sends. The
    /// control flow (IF ... ELSE, BEGIN ... END, DECLARE) is parsed into nodes that Session runs.
    /// </summary>
    internal static class TSql
    {
        [ThreadStatic]
        private static string database;

        private static readonly List<KeyValuePair<Regex, MatchEvaluator>> Rules = new List<KeyValuePair<Regex, MatchEvaluator>>
        {
            // + beside a string literal joins strings
            Rule(@"\s*\+\s*(?=\x01)|(?<=\x02)\s*\+\s*", m => " || "),

            // (MAX) sizes, the dbo schema, GETDATE(), GETUTCDATE(), SCOPE_IDENTITY() and @@IDENTITY, TRAN, LEN, TRUNCATE TABLE
            Rule(@"\(\s*MAX\s*\)", m => string.Empty),
            Rule(@"(?:\[dbo\]|\bdbo)\s*\.\s*", m => string.Empty),
            Rule(@"\bGETDATE\s*\(\s*\)", m => "datetime('now', 'localtime')"),
            Rule(@"\bGETUTCDATE\s*\(\s*\)", m => "datetime('now')"),
            Rule(@"\bSCOPE_IDENTITY\s*\(\s*\)|@@IDENTITY\b", m => "last_insert_rowid()"),
            Rule(@"\bTRAN\b", m => "TRANSACTION"),
            Rule(@"\bLEN\s*\(", m => "length("),
            Rule(@"^TRUNCATE\s+TABLE\b", m => "DELETE FROM"),

            // DATEADD(day, n or @p, a date): the date moved by the days, as text in the form dates are kept in
            Rule(@"\bDATEADD\s*\(\s*day\s*,\s*([-+]?\s*\d+|@\w+)\s*,\s*((?>[^()]+|\((?<open>)|\)(?<-open>))*(?(open)(?!)))\)",
                m => $"strftime('%Y-%m-%d %H:%M:%f', {m.Groups[2].Value.Trim()}, ({m.Groups[1]}) || ' days')"),

            // the catalog: DB_NAME(), OBJECT_ID(name[, type]) from sys.all_objects, IDENT_CURRENT(table) from SQLite's counters
            Rule(@"\bDB_NAME\s*\(\s*\)", m => "'" + database.Replace("'", "''") + "'"),
            Rule(@"\bOBJECT_ID\s*\(\s*(\x01\d+\x02)\s*(?:,\s*(\x01\d+\x02)\s*)?\)", m => $"(SELECT object_id FROM sys.all_objects WHERE name = {m.Groups[1]}"
                + (m.Groups[2].Success ? $" AND type = rtrim({m.Groups[2]}))" : ")")),
            Rule(@"\bIDENT_CURRENT\s*\(\s*(@\w+|\x01\d+\x02)\s*\)", m => $"(SELECT seq FROM sqlite_sequence WHERE name = {m.Groups[1]} COLLATE NOCASE)"),

            // an IDENTITY(1,1) primary key column becomes SQLite's own counter (other IDENTITY columns are not taken)
            Rule(@"\b(?:int|integer)\s+IDENTITY\s*\(\s*1\s*,\s*1\s*\)\s*(?:NOT\s+NULL\s+)?PRIMARY\s+KEY\b", m => "INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL"),
            Rule(@"\bIDENTITY\s*\(", m => throw new SqlError(102, 16, "The stand-in takes IDENTITY only as IDENTITY(1,1) on an int PRIMARY KEY column.")),

            // ==== What the scanning service's start asks of the server ====
            // SERVERPROPERTY: the stand-in's own version (it speaks the TDS of SQL Server 2012 and later), engine (2, a
            // standard edition), edition and name; others NULL. TYPE_ID: no user types (CREATE TYPE is answered with an error).
            Rule(@"\bSERVERPROPERTY\s*\(\s*(\x01\d+\x02)\s*\)", m => $"(CASE upper({m.Groups[1]}) WHEN 'PRODUCTVERSION' THEN '16.0.1000.6' WHEN 'ENGINEEDITION' THEN 2 "
                + "WHEN 'EDITION' THEN 'SQL Server stand-in (SQLite)' WHEN 'SERVERNAME' THEN '" + Environment.MachineName.Replace("'", "''") + "' END)"),
            Rule(@"\bTYPE_ID\s*\(\s*\x01\d+\x02\s*\)", m => "NULL"),
            // ==== end of the start's block ====

            // parameter and variable names, matched without regard to case
            Rule(@"@\w+", m => m.Value.ToLowerInvariant()),
        };

        private static readonly Regex Word = new Regex(@"\G[A-Za-z_]\w*");
        private static readonly Regex TopPattern = new Regex(@"\bSELECT\s+(DISTINCT\s+)?TOP\s*\(?\s*(\d+|@\w+)\s*\)?\s+", RegexOptions.IgnoreCase);

        /// <summary>
        /// The statements and control flow of a batch, each statement translated
        /// </summary>
        internal static List<Node> Parse(string batch, string current)
        {
            database = current;
            var literals = new List<string>();
            var code = Regex.Replace(batch, @"(?:(?<!\w)N)?('(?:[^']|'')*')|(\[[^\]]*\])|--[^\n]*|/\*[\s\S]*?\*/", m =>
            {
                if (m.Groups[1].Success)
                {
                    literals.Add(m.Groups[1].Value);
                    return $"\x01{literals.Count - 1}\x02";
                }

                return m.Groups[2].Success ? m.Value : " ";
            });

            string Sql(string text) => Regex.Replace(Top(Rules.Aggregate(text.Trim(), (s, rule) => rule.Key.Replace(s, rule.Value))), @"\x01(\d+)\x02",
                m => literals[int.Parse(m.Groups[1].Value)]);

            var at = 0;
            var nodes = new List<Node>();
            while (Skip(code, ref at) < code.Length)
            {
                nodes.Add(ParseNode(code, ref at, Sql));
            }

            return nodes.Where(n => !(n is Statement s) || s.Sql.Length > 0).ToList();
        }

        /// <summary>
        /// SELECT TOP n, at the start or in a subquery, becomes SELECT ... LIMIT n at the end of its query
        /// </summary>
        private static string Top(string sql)
        {
            for (var m = TopPattern.Match(sql); m.Success; m = TopPattern.Match(sql))
            {
                var end = m.Index + m.Length;
                for (var depth = 0; end < sql.Length && (sql[end] != ')' || depth-- > 0); end++)
                {
                    depth += sql[end] == '(' ? 1 : 0;
                }

                sql = sql.Substring(0, m.Index) + "SELECT " + m.Groups[1].Value + sql.Substring(m.Index + m.Length, end - m.Index - m.Length).TrimEnd()
                    + " LIMIT " + m.Groups[2].Value + sql.Substring(end);
            }

            return sql;
        }

        private static Node ParseNode(string code, ref int at, Func<string, string> sql)
        {
            var keyword = Keyword(code, Skip(code, ref at));
            switch (keyword)
            {
                case "IF":
                    at += 2;
                    var condition = Condition(code, ref at);
                    var then = ParseNode(code, ref at, sql);
                    Node otherwise = null;
                    if (Keyword(code, Skip(code, ref at)) == "ELSE")
                    {
                        at += 4;
                        otherwise = ParseNode(code, ref at, sql);
                    }

                    return new If { Condition = sql(condition), Then = then, Else = otherwise };
                case "BEGIN":
                    at += 5;
                    var block = new Block();
                    while (Keyword(code, Skip(code, ref at)) != "END")
                    {
                        if (at >= code.Length)
                        {
                            throw new SqlError(102, 16, "Incorrect syntax near 'BEGIN': END is missing.");
                        }

                        block.Nodes.Add(ParseNode(code, ref at, sql));
                    }

                    at += 3;
                    return block;
                case "DECLARE":
                    var declared = code.Substring(at, End(code, at + 7) - at);
                    at += declared.Length;
                    if (declared.Contains("="))
                    {
                        throw new SqlError(102, 16, "The stand-in does not take a value in DECLARE.");
                    }

                    return new Declare { Names = Regex.Matches(declared, @"@\w+").Cast<Match>().Select(m => m.Value.ToLowerInvariant()).ToList() };
                case "ELSE":
                case "END":
                    throw new SqlError(156, 15, $"Incorrect syntax near the keyword '{keyword}'.");
                default:
                    var end = End(code, at);
                    var text = code.Substring(at, end - at);
                    at = end < code.Length && code[end] == ';' ? end + 1 : end;
                    return new Statement { Sql = sql(text) };
            }
        }

        /// <summary>
        /// The condition of an IF: [NOT] [EXISTS] (...), joined by AND or OR
        /// </summary>
        private static string Condition(string code, ref int at)
        {
            var start = Skip(code, ref at);
            while (true)
            {
                for (var word = Keyword(code, at); word == "NOT" || word == "EXISTS"; word = Keyword(code, Skip(code, ref at)))
                {
                    at += word.Length;
                }

                if (Skip(code, ref at) >= code.Length || code[at] != '(')
                {
                    throw new SqlError(102, 16, "The stand-in takes an IF condition only in parentheses.");
                }

                var depth = 0;
                do
                {
                    depth += code[at] == '(' ? 1 : code[at] == ')' ? -1 : 0;
                }
                while (++at < code.Length && depth > 0);

                var next = Keyword(code, Skip(code, ref at));
                if (next != "AND" && next != "OR")
                {
                    return code.Substring(start, at - start);
                }

                at += next.Length;
            }
        }

        /// <summary>
        /// Where a statement ends: at a ';' or a control keyword outside parentheses and CASE
        /// </summary>
        private static int End(string code, int at)
        {
            var depth = 0;
            var cases = 0;
            for (; at < code.Length; at++)
            {
                var c = code[at];
                if (c == '(' || c == ')')
                {
                    depth += c == '(' ? 1 : -1;
                    continue;
                }

                if (depth == 0 && c == ';')
                {
                    return at;
                }

                if (depth > 0 || (at > 0 && (char.IsLetterOrDigit(code[at - 1]) || "@_.[".IndexOf(code[at - 1]) >= 0)))
                {
                    continue;
                }

                var word = Keyword(code, at);
                if (word == "CASE" || (word == "END" && cases > 0))
                {
                    cases += word == "CASE" ? 1 : -1;
                }
                else if (cases == 0 && word != null && (word == "IF" || word == "ELSE" || word == "END" || word == "DECLARE"
                                                        || (word == "BEGIN" && !Regex.IsMatch(code.Substring(at), @"^BEGIN\s+TRAN", RegexOptions.IgnoreCase))))
                {
                    return at;
                }

                at += word?.Length - 1 ?? 0;
            }

            return at;
        }

        private static string Keyword(string code, int at)
        {
            var m = at < code.Length ? Word.Match(code, at) : Match.Empty;
            return m.Success ? m.Value.ToUpperInvariant() : null;
        }

        private static int Skip(string code, ref int at)
        {
            while (at < code.Length && (char.IsWhiteSpace(code[at]) || code[at] == ';'))
            {
                at++;
            }

            return at;
        }

        private static KeyValuePair<Regex, MatchEvaluator> Rule(string pattern, MatchEvaluator rewrite)
        {
            return new KeyValuePair<Regex, MatchEvaluator>(new Regex(pattern, RegexOptions.IgnoreCase), rewrite);
        }

        internal abstract class Node
        {
        }

        internal sealed class Statement : Node
        {
            internal string Sql { get; set; }
        }

        internal sealed class Block : Node
        {
            internal List<Node> Nodes { get; } = new List<Node>();
        }

        internal sealed class If : Node
        {
            internal string Condition { get; set; }

            internal Node Then { get; set; }

            internal Node Else { get; set; }
        }

        internal sealed class Declare : Node
        {
            internal List<string> Names { get; set; }
        }
    }
}
