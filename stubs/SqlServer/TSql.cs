// Stand-in for Microsoft SQL Server: turns the T-SQL that the project sends into statements that SQLite runs.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Stubs.SqlServer
{
    /// <summary>
    /// Splits a batch into statements and rewrites, in each, what SQLite does not take as written.
    /// Rules see the code only: string literals stand as placeholders (\x01n\x02) and comments are
    /// gone. A rule is a pattern and its rewrite; add one for each construct a job sends.
    /// </summary>
    internal static class TSql
    {
        private static readonly List<KeyValuePair<Regex, MatchEvaluator>> Rules = new List<KeyValuePair<Regex, MatchEvaluator>>
        {
            // SELECT TOP n ... becomes SELECT ... LIMIT n
            Rule(@"^(SELECT\s+(?:DISTINCT\s+)?)TOP\s*\(?\s*(\d+|@\w+)\s*\)?\s+([\s\S]*)$", m => $"{m.Groups[1]}{m.Groups[3]} LIMIT {m.Groups[2]}"),

            // + beside a string literal joins strings
            Rule(@"\s*\+\s*(?=\x01)|(?<=\x02)\s*\+\s*", m => " || "),

            // (MAX) sizes, the dbo schema, GETDATE(), SCOPE_IDENTITY() and @@IDENTITY, TRAN
            Rule(@"\(\s*MAX\s*\)", m => string.Empty),
            Rule(@"(?:\[dbo\]|\bdbo)\s*\.\s*", m => string.Empty),
            Rule(@"\bGETDATE\s*\(\s*\)", m => "datetime('now', 'localtime')"),
            Rule(@"\bSCOPE_IDENTITY\s*\(\s*\)|@@IDENTITY\b", m => "last_insert_rowid()"),
            Rule(@"\bTRAN\b", m => "TRANSACTION"),

            // an IDENTITY(1,1) primary key column becomes SQLite's own counter (other IDENTITY columns are not taken)
            Rule(@"\b(?:int|integer)\s+IDENTITY\s*\(\s*1\s*,\s*1\s*\)\s*(?:NOT\s+NULL\s+)?PRIMARY\s+KEY\b", m => "INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL"),
            Rule(@"\bIDENTITY\s*\(", m => throw new SqlError(102, 16, "The stand-in takes IDENTITY only as IDENTITY(1,1) on an int PRIMARY KEY column.")),

            // parameter names, matched without regard to case
            Rule(@"@\w+", m => m.Value.ToLowerInvariant()),
        };

        internal static List<string> Translate(string batch)
        {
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

            return code.Split(';')
                .Select(statement => Rules.Aggregate(statement.Trim(), (text, rule) => rule.Key.Replace(text, rule.Value)))
                .Where(statement => statement.Length > 0)
                .Select(statement => Regex.Replace(statement, @"\x01(\d+)\x02", m => literals[int.Parse(m.Groups[1].Value)]))
                .ToList();
        }

        private static KeyValuePair<Regex, MatchEvaluator> Rule(string pattern, MatchEvaluator rewrite)
        {
            return new KeyValuePair<Regex, MatchEvaluator>(new Regex(pattern, RegexOptions.IgnoreCase), rewrite);
        }
    }
}
