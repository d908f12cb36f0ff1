using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Security;

namespace PrineMex.Utilities.Strings;

public static class StringHelpers
{
    public static bool CaseInsensitiveEquals(this string text, string other) => string.Equals(text, other, StringComparison.OrdinalIgnoreCase);

    public static bool CaseInsensitiveContains(this string text, string value) =>
        text != null && value != null && text.IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0;

    public static bool CaseInsensitiveContains(this IEnumerable<string> items, string value) => items?.Any(i => i.CaseInsensitiveEquals(value)) == true;

    /// <summary>
    /// Decodes the entities of XML text (&amp;lt; &amp;amp; &amp;#13; ...).
    /// </summary>
    public static string XMLDecode(this string text) => WebUtility.HtmlDecode(text);

    /// <summary>
    /// Drops control and zero-width characters, which WMI and the registry can leave in text.
    /// </summary>
    public static string RemoveInvisibleChars(this string text) =>
        text == null ? null : new string(text.Where(c => !char.IsControl(c) && char.GetUnicodeCategory(c) != UnicodeCategory.Format).ToArray());

    public static string RemoveJunk(this string text) => text.RemoveInvisibleChars()?.Trim();

    public static string SecureStringToString(this SecureString secure)
    {
        if (secure == null) return "";
        var ptr = Marshal.SecureStringToGlobalAllocUnicode(secure);
        try
        {
            return Marshal.PtrToStringUni(ptr);
        }
        finally
        {
            Marshal.ZeroFreeGlobalAllocUnicode(ptr);
        }
    }

    /// <summary>
    /// An ADSI path without its "LDAP://server/" prefix.
    /// </summary>
    public static string FixAdsiPath(this string adsiPath)
    {
        adsiPath = (adsiPath ?? "").Trim();
        if (!adsiPath.StartsWith("LDAP://", StringComparison.OrdinalIgnoreCase)) return adsiPath;
        adsiPath = adsiPath.Substring(7);
        var slash = adsiPath.IndexOf('/');
        return slash < 0 || adsiPath.IndexOf('=') < slash ? adsiPath : adsiPath.Substring(slash + 1);
    }

    /// <summary>
    /// "corp.local" from "cn=x,dc=corp,dc=local"; a path without "dc=" as it is.
    /// </summary>
    public static string GetDnsDomainFromAdsiPath(this string adsiPath)
    {
        adsiPath = adsiPath.FixAdsiPath();
        var index = adsiPath.IndexOf("dc=", StringComparison.OrdinalIgnoreCase);
        return index < 0 ? adsiPath : adsiPath.Substring(index + 3).Trim().Replace(",dc=", ".");
    }

    /// <summary>
    /// "dc=corp,dc=local" from "corp.local"; blank gives "".
    /// </summary>
    public static string ConvertDnsToAdsi(this string dnsName) => string.IsNullOrWhiteSpace(dnsName) ? string.Empty : "dc=" + dnsName.Replace(".", ",dc=");

    /// <summary>
    /// Whether the text matches an SQL LIKE pattern (% any text, _ one character), whatever the case.
    /// </summary>
    public static bool Like(this string text, string pattern) =>
        text != null && System.Text.RegularExpressions.Regex.IsMatch(text, "^" + System.Text.RegularExpressions.Regex.Escape(pattern).Replace("%", ".*").Replace("_", ".") + "$",
            System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline);
}
