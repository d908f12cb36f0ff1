using System;
using System.Collections.Generic;
using System.Text;

namespace PrineMex.Utilities.X500;

/// <summary>
/// An X.500 distinguished name as a certificate gives it ("CN=host, O=\"Org, Inc.\", C=NL"): its
/// relative names in the given order, each "type=value" without the spaces around the parts.
/// A part without a type throws <see cref="FormatException"/>.
/// </summary>
public class DistinguishedName
{
    public DistinguishedName(string name)
    {
        var part = new StringBuilder();
        var quoted = false;
        for (var i = 0; i < name.Length; i++)
        {
            var c = name[i];
            if (c == '\\' && i + 1 < name.Length)
                part.Append(c).Append(name[++i]);
            else if (c == '"')
            {
                quoted = !quoted;
                part.Append(c);
            }
            else if ((c == ',' || c == ';') && !quoted)
                Add(part);
            else
                part.Append(c);
        }

        if (quoted)
            throw new FormatException("Unclosed quote in " + name);
        Add(part);
    }

    public List<string> RdnList { get; } = new List<string>();

    private void Add(StringBuilder part)
    {
        var rdn = part.ToString();
        part.Clear();
        var equals = rdn.IndexOf('=');
        if (equals <= 0 || rdn.Substring(0, equals).Trim().Length == 0)
            throw new FormatException("No attribute type in '" + rdn + "'");
        RdnList.Add(rdn.Substring(0, equals).Trim() + "=" + rdn.Substring(equals + 1).Trim());
    }
}
