using System.Text;

namespace PrineMex.Utilities.Sql;

public static partial class SqlUtils
{
    /// <summary>
    /// The script without its comments (-- to the end of the line, and /* */, which may nest); text in quotes or
    /// brackets is kept as it is, and the line breaks stay.
    /// </summary>
    public static string RemoveComments(string script)
    {
        var result = new StringBuilder(script.Length);
        for (var i = 0; i < script.Length; i++)
        {
            var c = script[i];
            var next = i + 1 < script.Length ? script[i + 1] : '\0';
            if (c == '\'' || c == '"' || c == '[')
            {
                var close = c == '[' ? ']' : c;
                var end = script.IndexOf(close, i + 1);
                while (end >= 0 && end + 1 < script.Length && script[end + 1] == close)
                {
                    end = script.IndexOf(close, end + 2);
                }

                end = end < 0 ? script.Length - 1 : end;
                result.Append(script, i, end - i + 1);
                i = end;
            }
            else if (c == '-' && next == '-')
            {
                while (i + 1 < script.Length && script[i + 1] != '\n' && script[i + 1] != '\r')
                {
                    i++;
                }
            }
            else if (c == '/' && next == '*')
            {
                var depth = 0;
                for (; i < script.Length; i++)
                {
                    if (script[i] == '/' && i + 1 < script.Length && script[i + 1] == '*')
                    {
                        depth++;
                        i++;
                    }
                    else if (script[i] == '*' && i + 1 < script.Length && script[i + 1] == '/' && --depth == 0)
                    {
                        i++;
                        break;
                    }
                    else if (script[i] == '\n')
                    {
                        result.Append('\n');
                    }
                }
            }
            else
            {
                result.Append(c);
            }
        }

        return result.ToString();
    }

    /// <summary>
    /// The SQL Server release of a product version ("15.0.2000.5" is SQL Server 2019), or the version itself when
    /// it is none that is known.
    /// </summary>
    public static string GetSqlServerVersion(string productVersion)
    {
        var parts = (productVersion ?? string.Empty).Split('.');
        int.TryParse(parts[0], out var major);
        var release = major switch
        {
            8 => "2000", 9 => "2005", 10 => parts.Length > 1 && parts[1] == "50" ? "2008 R2" : "2008", 11 => "2012", 12 => "2014",
            13 => "2016", 14 => "2017", 15 => "2019", 16 => "2022", _ => null,
        };
        return release == null ? "SQL Server " + productVersion : "SQL Server " + release;
    }

    /// <summary>
    /// Whether SQL Server's datetime holds the date (1 January 1753 to 31 December 9999).
    /// </summary>
    public static bool IsValidSqlDate(System.DateTime date) => date >= new System.DateTime(1753, 1, 1) && date <= System.DateTime.MaxValue;

    /// <summary>
    /// The service pack of SQL Server 2016 (13.x) by its build ("13.0.5026.0" is SP2): "0" for the release, none
    /// ("") for other versions, which name their updates otherwise.
    /// </summary>
    public static string GenerateSpLevelForSqlServer2016(string version)
    {
        var parts = (version ?? string.Empty).Split('.');
        if (parts.Length < 3 || parts[0] != "13" || !int.TryParse(parts[2], out var build)) return string.Empty;
        return build >= 6300 ? "3" : build >= 5026 ? "2" : build >= 4001 ? "1" : "0";
    }
}
